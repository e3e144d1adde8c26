/*
 * Shows how long the order on a chosen room has been running and closes on OK; the wait is worked
 * out once in the constructor and does not update while the dialog is open.
 */
using Models.DtoModels;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomOnClockViewModel : BaseViewModel
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="selectroomDetailsDto"></param>
        public RoomOnClockViewModel(RoomDetailsDto selectroomDetailsDto)
        {
            SelectroomDetailsDto = selectroomDetailsDto;
            // Minutes since the order time, rounded to a whole number by the "#0" format, with a
            // minutes suffix. Example: 90.6 minutes gives "91分钟"; an order time in the future
            // gives a negative number.
            WaitingTime = (DateTime.Now - selectroomDetailsDto.OrderDateTime).TotalMinutes.ToString("#0") + "分钟";
        }

        /// <summary>
        /// 选择的项目
        /// </summary>
        public RoomDetailsDto SelectroomDetailsDto { get; set; }

        public string WaitingTime
        {
            get { return m_WaitingTime; }
            set
            {
                m_WaitingTime = value;
                RaisePropertyChanged(() => WaitingTime);
            }
        }

        private string m_WaitingTime;

        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void ActionOkCommand()
        {
            // Only closes through the base class; this method sends nothing.
            BaseOKClose();
        }
    }
}
