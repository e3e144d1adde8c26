/*
 * Shows how long a customer has waited and, on confirmation, may play a clock reminder before
 * closing. The constructor picks hand-card or room display mode and computes the waiting text
 * once; OkCommand reads system parameters to decide on the voice.
 */
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 新增客房钟
    /// </summary>
    public class RoomOnClockViewModel : BaseViewModel
    {
        public RoomDetailsDto SelectroomDetailsDto { get; set; }
        private string m_WaitingTime;
        /// <summary>
        /// 顾客等待时间
        /// </summary>
        public string WaitingTime
        {
            get { return m_WaitingTime; }
            set
            {
                m_WaitingTime = value;
                RaisePropertyChanged(() => this.WaitingTime);
            }
        }
        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(this.ActionOkCommand); }
        }
        public RoomOnClockViewModel(RoomDetailsDto selectroomDetailsDto)
        {
            // A hand card id wins over a room id; if both are blank, neither visibility is set
            // here.
            if (!string.IsNullOrWhiteSpace(selectroomDetailsDto.handcardid))
            {
                this.RoomModeVisibility = Visibility.Collapsed;
                this.HandModeVisibility = Visibility.Visible;
            }
            else if (!string.IsNullOrWhiteSpace(selectroomDetailsDto.roomid))
            {
                this.RoomModeVisibility = Visibility.Visible;
                this.HandModeVisibility = Visibility.Collapsed;
            }
            this.SelectroomDetailsDto = selectroomDetailsDto;
            // Minutes since OrderDateTime, rounded by the "#0" format: 12.6 minutes gives "13分钟".
            // The text is not refreshed later.
            this.WaitingTime = (DateTime.Now - selectroomDetailsDto.OrderDateTime).TotalMinutes.ToString("#0") + "分钟";
        }

        private void ActionOkCommand()
        {
            var IsEnableClockUpRemindVoice = CommBusiness.systemParam.IsEnableClockUpRemindVoice;
            // 是否开启提醒上钟语音
            if (!string.IsNullOrWhiteSpace(IsEnableClockUpRemindVoice) && IsEnableClockUpRemindVoice.Equals("1"))
            {
                int voicecount;
                //读取上钟提醒次数
                voicecount = int.TryParse(CommBusiness.systemParam.PlayVoiceCount, out voicecount) ? voicecount : 1;
                PlayVoice.PlayReminderVoice(PlayVoice.VoiceWavFileEnum.AddClock, "", "", this.SelectroomDetailsDto.tcode, "", voicecount);
            }
            // Closes whether or not a voice was played.
            base.BaseOKClose();
        }
    }
}
