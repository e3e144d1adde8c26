/*
 * Backs a confirmation dialog for one room or hand-card entry. The constructor picks which mode's
 * fields are visible and seeds EndDateTime with the current time. The OK command plays a reminder
 * voice for the entry's tcode when the system setting enables it, then closes through BaseOKClose.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 钟下界
    /// </summary>
    public class RoomDownClockViewModel : BaseViewModel
    {
        /// <summary>
        /// 接收房间详情
        /// </summary>
        public RoomDetailsDto SelectroomDetailsDto { get; set; }

        private DateTime m_EndDateTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDateTime
        {
            get { return m_EndDateTime; }
            set
            {
                m_EndDateTime = value;
                this.RaisePropertyChanged(() => this.EndDateTime);
            }
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        public RoomDownClockViewModel(RoomDetailsDto selectroomDetailsDto)
        {
            // A hand-card id takes precedence over a room id. With neither, both visibility
            // properties are left unchanged.
            if (!string.IsNullOrWhiteSpace(selectroomDetailsDto.handcardid))
            {
                RoomModeVisibility = Visibility.Collapsed;
                HandModeVisibility = Visibility.Visible;
            }
            else if (!string.IsNullOrWhiteSpace(selectroomDetailsDto.roomid))
            {
                RoomModeVisibility = Visibility.Visible;
                HandModeVisibility = Visibility.Collapsed;
            }
            SelectroomDetailsDto = selectroomDetailsDto;
            EndDateTime = DateTime.Now;
        }

        private void ActionOkCommand()
        {
            string voice = CommBusiness.systemParam.IsEnableLowerBellRemindVoice;
            if (!string.IsNullOrWhiteSpace(voice) && voice.Equals("1"))
            {
                int playvoicecount = 0;
                // A PlayVoiceCount that isn't an integer falls back to a single play.
                playvoicecount = int.TryParse(CommBusiness.systemParam.PlayVoiceCount, out playvoicecount) ? playvoicecount : 1;

                PlayVoice.PlayReminderVoice(PlayVoice.VoiceWavFileEnum.XiaTongZhi, "", "", SelectroomDetailsDto.tcode, "", playvoicecount, "");
            }

            // Closes whether or not the voice is enabled.
            BaseOKClose();
        }
    }
}
