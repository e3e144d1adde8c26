/*
 * Holds one room detail line and an end time that starts at the current moment for the user to
 * adjust; OK saves nothing itself and only calls BaseOKClose, so the chosen EndDateTime stays on
 * this object.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomDownClockViewModel : BaseViewModel
    {

        public RoomDetailsDto SelectroomDetailsDto { get; set; }

        private DateTime m_EndDateTime;
        public DateTime EndDateTime
        {
            get { return m_EndDateTime; }
            set { m_EndDateTime = value; RaisePropertyChanged(() => EndDateTime); }
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        public RoomDownClockViewModel(RoomDetailsDto selectroomDetailsDto)
        {
            SelectroomDetailsDto = selectroomDetailsDto;
            EndDateTime = DateTime.Now;
        }

        private void ActionOkCommand()
        {
            BaseOKClose();
        }

    }
}
