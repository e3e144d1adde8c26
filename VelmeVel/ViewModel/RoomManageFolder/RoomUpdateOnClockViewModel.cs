/*
 * View model for a dialog that sets a new start time for a room detail line. It keeps the chosen
 * line and NewStartDatetime, which starts at the current time. OK only calls BaseOKClose and
 * leaves the caller to read both values.
 */
using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using VelmeVel.ViewModelHelper;
using System;

using System.Windows.Input;
using System.Windows.Controls;
using VelmeVel.Update;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomUpdateOnClockViewModel : BaseViewModel
    {
        public RoomDetailsDto SelectroomDetailsDto { get; set; }

        private DateTime m_NewStartDatetime=DateTime.Now;
        /// <summary>
        /// 上钟时间
        /// </summary>
        public DateTime NewStartDatetime
        {
            get { return m_NewStartDatetime; }
            set
            {
                m_NewStartDatetime = value;
                RaisePropertyChanged(()=>NewStartDatetime);
            }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        public RoomUpdateOnClockViewModel(RoomDetailsDto selectroomDetailsDto)
        {
            SelectroomDetailsDto = selectroomDetailsDto;
            // The clock is read again at construction, overriding the value from the field
            // initializer, so the default is the moment the dialog is built.
            NewStartDatetime = DateTime.Now;
        }
       
        /// <summary>
        /// No check is made that the new time differs from the old start or lies in any range.
        /// </summary>
        private void ActionOkCommand()
        {
            BaseOKClose();
        }

    }
}
