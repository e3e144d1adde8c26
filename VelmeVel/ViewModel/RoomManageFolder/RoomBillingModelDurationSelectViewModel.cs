/*
 * Lets the user pick one pricing period from PricingRoomAmtDtoList and confirm it. OkCommand
 * closes through _OkcloseAction only once SelectPricingRoomAmt is set, and CancelCommand closes
 * through _closeAction.
 */
using VelmeVel.CommControls.CMessageBox;
using GalaSoft.MvvmLight.Command;
using Models.WebApiDto;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomBillingModelDurationSelectViewModel : BaseViewModel
    {
        #region 属性

        private PricingRoomAmtDto m_SelectPricingRoomAmt;
        public PricingRoomAmtDto SelectPricingRoomAmt
        {
            get { return m_SelectPricingRoomAmt; }
            set { m_SelectPricingRoomAmt = value; RaisePropertyChanged(() => SelectPricingRoomAmt); }
        }

        /// <summary>
        /// Get-only, so callers fill the existing collection instead of replacing it; there is no
        /// setter and no change notification for the property.
        /// </summary>
        public ObservableCollection<PricingRoomAmtDto> PricingRoomAmtDtoList { get; } = new ObservableCollection<PricingRoomAmtDto>();
        #endregion

        #region 命令
        public ICommand SelectChargeDurationCommand { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion

        #region 构造
        /// <summary>
        /// Commands are built once here, so bindings keep the same instances throughout the view
        /// model's life.
        /// </summary>
        public RoomBillingModelDurationSelectViewModel()
        {
           
            SelectChargeDurationCommand = new RelayCommand<object>(ActionSelectChargeDurationCommand,false);
            OkCommand = new RelayCommand(ActionOkCommand, false);
            CancelCommand = new RelayCommand(ActionCancelCommand, false);
        }
        #endregion

        #region 方法

        private void ActionSelectChargeDurationCommand(object obj)
        {
        }

        private void ActionOkCommand()
        {
            if (SelectPricingRoomAmt == null)
            {
                CMessageBox.Show("请选择一个时段后再点击确定", 0);
                return;
            }

            // The null-conditional call means nothing happens if no close action was supplied.
            _OkcloseAction?.Invoke();
        }

        private void ActionCancelCommand()
        {
            _closeAction?.Invoke();
        }
        #endregion
    }
}
