/*
 * Confirmation dialog whose title depends on a flag passed to the constructor; OK just runs the
 * close action and leaves IsChecked on the view model.
 */
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Command;
using System.Windows;

namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// 功能描述    ：留牌界面ViewModel
    /// </summary>
    public class LeaveRoomPromptViewModel : BaseViewModel
    {
        #region 属性
        /// <summary>
        /// Checkbox state; nothing here reads it, and OK leaves it as the user set it.
        /// </summary>
        private bool m_IsChecked;
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set { m_IsChecked = value; RaisePropertyChanged("IsChecked"); }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 确定
        /// </summary>
        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }
        #endregion

        #region 构造函数
        public LeaveRoomPromptViewModel(bool ishandchardpay)
        {
            // When the flag is true a fixed title is used and the localized lookup is skipped.
            if (ishandchardpay)
            {
                WinTitle = "留牌";
                return;
            }
            WinTitle = LangHelper.GetXmlLocalizedString("Pay_RoomStay1");
        }
        #endregion

        #region 方法

        private void ActionOkCommand()
        {
            // No check is made before closing.
            this._OkcloseAction();

        }
        #endregion
    }
}
