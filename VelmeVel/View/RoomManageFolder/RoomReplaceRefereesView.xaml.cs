/*
 * Lets the user pick a technician for a room through a search box backed by
 * RoomUpdateRefereesViewModel. The view model is built with the room details, an operation string
 * and okClose as its success exit. When the room has no refid yet, the constructor preselects the
 * technician whose userid matches the signed-in user. Typing filters RefereesList into a popup
 * list, and choosing an entry copies its display name into the box.
 */
using ComBusinessLayer.BaseBusiness;
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// 更换技师
    /// </summary>
    public partial class RoomReplaceRefereesView : BaseWindow
    {
        private RoomUpdateRefereesViewModel viewModel = null;

        public RoomReplaceRefereesView(RoomDetailsDto selectroomDetailsDto,string operation)
        {
            this.InitializeComponent();

            this.DataContext = this.viewModel = new RoomUpdateRefereesViewModel(this.okClose, selectroomDetailsDto, operation);
            this.viewModel.OwnerWindow = this;

            // selectroomDetailsDto is dereferenced here, so it must not be null. The lookup can
            // only succeed if RefereesList is already filled when the view model's constructor
            // returns. With no match, both the box text and SelectReferees end up null.
            if (string.IsNullOrWhiteSpace(selectroomDetailsDto.refid))
            {
                var model = viewModel.RefereesList?.FirstOrDefault(i =>
                    i.userid == CommBusiness.systemParam.SysUserModel.userid
                );
                this.FuzzyTextBox.Text = model?.displayname;
                viewModel.SelectReferees = model;
            }
        }

        private void okClose()
        {
            // No Close call follows; for a window opened with ShowDialog, setting DialogResult is
            // itself what closes it.
            this.DialogResult = true;
        }

        /// <summary>
        /// 模糊查询Listbox_SelectionChanged（选中一行的时候）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writing Text fires FuzzyTextBox_TextChanged, which can show the list again, so the
            // collapse must come afterwards.
            this.FuzzyTextBox.Text = (((ListBox)sender).SelectedItem as t_technician_infoDto)?.displayname;
            ((ListBox)sender).Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 模糊查询文本框FuzzyTextBox_TextChanged 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuzzyTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            //根据输入弹出模糊查询结果
            string fuzzySearch = (this.FuzzyTextBox.Text ?? string.Empty).ToLower();

            //定义一个条件，过滤掉空字符串的项：
            List<t_technician_infoDto> refereesList = viewModel?.RefereesList?.Where(i =>
            {
                // A case-insensitive substring test on name, code and usercard; e.g. "zh" matches
                // a name "Zhang". An empty box matches every technician with any non-blank field,
                // because Contains("") is true.
                if (i != null && (
                    (!string.IsNullOrWhiteSpace(i.name) && i.name.ToLower().Contains(fuzzySearch)) ||
                    (!string.IsNullOrWhiteSpace(i.code) && i.code.ToLower().Contains(fuzzySearch)) ||
                    (!string.IsNullOrWhiteSpace(i.usercard) && i.usercard.ToLower().Contains(fuzzySearch))
                    )
                ) return true;
                else return false;

            }).ToList();

            if (refereesList != null && refereesList.Count > 0)
            {
                this.listBox.ItemsSource = refereesList;
                this.listBox.Visibility = Visibility.Visible;
            }
            else
            {
                this.listBox.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 模糊查询文本框FuzzyTextBox_LosFocuse 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuzzyTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.listBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 模糊查询文本框FuzzyTextBox_GotFocus 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FuzzyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Refilters on focus; the handler does not read its arguments, so nulls are passed.
            this.FuzzyTextBox_TextChanged(null, null);

            if (sender is TextBox)
            {
                // ContextIdle runs below input priority, so the select-all happens after the
                // focusing click has been processed.
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.FuzzyTextBox.SelectAll();
                }),
                DispatcherPriority.ContextIdle, null);
            }
        }
    }
}
