/*
 * Card-mode consumption order window: the constructor builds its view model from the option and
 * the optional room list, room and hand card, then hands it the window's close methods, the window
 * itself and a focus callback so the view model can close the window and send the caret back to
 * the product search box. A fuzzy box filters the view model's referee list into a drop-down list
 * box, and picking an entry writes its display name back into the box. Enter in the product box
 * runs the view model's product search, and loading the window focuses that box.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModel.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using SeviceLayer;
using StyleCommon.BaseControls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// CardModeConsumptionOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class CardModeConsumptionOrderView : BaseWindow
    {
        CardModeConsumptionOrderViewModel vm;

        public CardModeConsumptionOrderView(int option, ObservableCollection<RoomDetailsDto> roomDetailsDtos=null,t_room_infoDto selectroom=null, t_handcard_infoDto selecthandcard = null)
        {
            InitializeComponent();
            // The view model is created and bound first; the later lines only fill in its
            // callbacks, so none of them can be called during construction.
            this.DataContext = vm = new CardModeConsumptionOrderViewModel(option, roomDetailsDtos, selectroom, selecthandcard);
            //这样可以使每个界面的操做一致。？
            vm._OkcloseAction = base.OkClose;
            vm._closeAction = this.Close;
            vm.OwnerWindow = this;
            // Passed as a delegate so the view model can put the caret back in the product box,
            // for example after a search.
            vm.TextBoxFocus = TextBoxFocus;
        }

        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Matching is a case-insensitive substring test on name or code; an empty box matches
            // every entry, because Contains("") is true, so focusing an empty box shows the whole
            // list.
            var lst = vm.RefereesList.Where(i => i.name.ToLower().Contains(FuzzyTextBox.Text.ToLower()) || i.code.ToLower().Contains(FuzzyTextBox.Text.ToLower())).ToList();
            if (lst.Count > 0)
            {
                listBox.ItemsSource = lst;
                listBox.Visibility = Visibility.Visible;
            }
            else
            {
                listBox.Visibility = Visibility.Collapsed;
            }
        }
        private void FuzzyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            listBox.Visibility = Visibility.Collapsed;
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting Text raises TextChanged, which can reopen the list, so the list is collapsed
            // only after the text is written; a selection that is not a t_technician_infoDto, null
            // included, clears the box.
            FuzzyTextBox.Text = ((ListBox)sender).SelectedItem is t_technician_infoDto model ?
                                           model.displayname :
                                            string.Empty;
            ((ListBox)sender).Visibility = Visibility.Collapsed;
        }

        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Reuses the filter handler to open the list on focus; the handler reads only
            // FuzzyTextBox, so null arguments are fine.
            FuzzyTextBox_TextChanged(null, null);
            // SelectAll is queued at ContextIdle so it runs after the focus change has been
            // processed; selecting at once could be undone by the mouse click that gave the focus.
            if ((sender as TextBox) is TextBox) { Dispatcher.BeginInvoke(new Action(() => { FuzzyTextBox.SelectAll(); }), System.Windows.Threading.DispatcherPriority.ContextIdle); }
        }
        /// <summary>
        /// 光标再次移动到商品搜索框
        /// </summary>
        public void TextBoxFocus()
        {
            this.productTextBox.Focus();
            this.productTextBox.SelectAll();
        }
        private void productTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Only Enter starts a search; other keys reach the text box as usual.
                vm.ActionSearchProductCommand();
            }
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            TextBoxFocus();
        }
    }
}
