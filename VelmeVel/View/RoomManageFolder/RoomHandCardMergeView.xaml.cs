/*
 * Window for merging hand cards. The view model receives the chosen hand card and the full list,
 * plus this window as its owner and OkClose and Close as its confirm and cancel exits.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// RoomHandCardMergeView.xaml 的交互逻辑
    /// </summary>
    public partial class RoomHandCardMergeView : BaseWindow
    {
        RoomHandCardMergeViewModel vm;
        public RoomHandCardMergeView(t_handcard_infoDto handcardInfo, ObservableCollection<t_handcard_infoDto> listHandcardInfo)
        {
            InitializeComponent();
            DataContext = vm = new RoomHandCardMergeViewModel(handcardInfo, listHandcardInfo);
            vm._OkcloseAction = new Action(this.OkClose);
            vm._closeAction = new Action(this.Close);
            vm.OwnerWindow = this;
        }

        /// <summary>
        /// Pressing Return in a text box keeps the focus there and selects all of its text, so the
        /// next value typed replaces the old one.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (e.Key == Key.Return)
            {
                tb.Focus();
                tb.SelectAll();
            }
        }
    }
}
