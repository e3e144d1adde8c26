/*
 * Member lookup window with two modes set by the view model. In Search mode the user types a code
 * and Enter runs a query; in Select mode Enter confirms the highlighted member. ActionFocus moves
 * focus to the input box or the first grid row to suit the mode, both on load and whenever the
 * view model calls it. Rows whose cardstatus is not Normal are painted red.
 */
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VelmeVel.ViewModel.MemberManageFolder;
using Models.DtoModels;
using SeviceLayer.WXPayManage;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class MemberSelectView : BaseWindow
    {
        MemberSelectViewModel vm;

        /// <summary>
        /// The optional checkMember handler goes straight to the view model.
        /// </summary>
        public MemberSelectView(MemberSelectCheckHandler checkMember = null)
        {
            InitializeComponent();

            this.DataContext = vm = new MemberSelectViewModel(checkMember);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            vm._focusAction = ActionFocus;

            vm.OwnerWindow = this;
            this.Loaded += MemberSelectView_Loaded;
        }

        /// <summary>
        /// Starts from a ready member list and code; here focus is set only by the Loaded handler.
        /// </summary>
        public MemberSelectView(List<t_vip_infoDto> list, string code)
        {
            InitializeComponent();
            this.DataContext = vm = new MemberSelectViewModel(list, code);
            vm._closeAction = this.Close;
            vm._OkcloseAction = OkClose;
            this.Loaded += MemberSelectView_Loaded;
        }

        private void ActionFocus()
        {
            if (vm.enumMemberSelectType == EnumMemberSelectType.Search)
            {
                this.txtInput.Focus();
            }
            else if (vm.enumMemberSelectType == EnumMemberSelectType.Select && dataGrid.Items.Count > 0)
            {
                dataGrid.SelectedIndex = 0;
                ViewModelHelper.DataGridHelper.FocusFirstRow(this.dataGrid);
            }
        }
        private void MemberSelectView_Loaded(object sender, RoutedEventArgs e)
        {
            ActionFocus();
        }

        private void dataGridCardNum_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // In Select mode Enter always confirms. In any other mode it searches when a code
                // has been typed, and confirms when the input is blank or whitespace.
                if(vm.enumMemberSelectType == EnumMemberSelectType.Select)
                {
                    vm.ActionOKCommand();
                    e.Handled = true;
                    return;
                }

                if (!string.IsNullOrWhiteSpace(vm.InputCode))
                {
                    vm.ActionSearchQueryCommand();
                }
                else
                {
                    vm.ActionOKCommand();
                }

                // Marking Enter handled stops the grid from also moving to the next row.
                e.Handled = true;
            }
        }

        private void dataGridCardNum_LoadingRow(object sender, DataGridRowEventArgs e)
        {

            DataGridRow dr = e.Row;
            var model = e.Row.Item as t_vip_infoDto;
            if (model != null)
            {
                if (model.cardstatus!=(int)MemberStatus.Normal)
                {
                    dr.Background = Brushes.Red;
                }
            }
        }

        private void txtInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (vm != null && vm.enumMemberSelectType == EnumMemberSelectType.Search)
                {
                    vm.ActionSearchQueryCommand();
                    e.Handled = true;
                }
            }
        }
    }
}
