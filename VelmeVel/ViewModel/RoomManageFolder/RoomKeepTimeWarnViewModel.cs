/*
 * Edits one room's timing-reminder settings. The constructor loads the stored values for the room
 * id into bindable properties. OkCommand checks them, sends them to the web API and then writes
 * them through the room business layer. Saving counts as done, with a message and the base close
 * action, only when UpdateRoomKeepTimeWarn returns true.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomKeepTimeWarnViewModel : BaseViewModel
    {
        /// <summary>
        /// 时长
        /// </summary>
        public int Duration
        {
            get { return m_Duration; }
            set
            {
                m_Duration = value;
                RaisePropertyChanged("Duration");
            }
        }

        /// <summary>
        /// 提前提醒
        /// </summary>
        public int LeadTime
        {
            // When saving, this must not exceed Duration.
            get { return m_LeadTime; }
            set
            {
                m_LeadTime = value;
                RaisePropertyChanged("LeadTime");
            }
        }

        /// <summary>
        /// 是否开启提醒
        /// </summary>
        public int TimingReminderFlag
        {
            // An int flag that is passed unchanged into the saved DTO, like
            // TimingAutoCloseLightFlag.
            get { return m_TimingReminderFlag; }
            set
            {
                m_TimingReminderFlag = value;
                RaisePropertyChanged("TimingReminderFlag");
            }
        }

        /// <summary>
        /// 到时是否自动关灯
        /// </summary>
        public int TimingAutoCloseLightFlag
        {
            get { return m_TimingAutoCloseLightFlag; }
            set
            {
                m_TimingAutoCloseLightFlag = value;
                RaisePropertyChanged("TimingAutoCloseLightFlag");
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        /// <summary>
        /// 包厢业务层
        /// </summary>
        private IRoomBusines roomBusines = new RoomBusines();

        /// <summary>
        /// 接口层
        /// </summary>
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        /// <summary>
        /// 初始化
        /// </summary>
        public RoomKeepTimeWarnViewModel(string roomid)
        {
            // Kept so that ActionOkCommand can put it in the DTO it builds.
            m_roomid = roomid;
            var roomRemaiderSettings = roomBusines.GetRoomKeepTimeWarn(roomid);
            // With no stored settings, all four values stay 0, which passes the LeadTime check.
            if(roomRemaiderSettings != null)
            {
                Duration = roomRemaiderSettings.Duration;
                LeadTime = roomRemaiderSettings.LeadTime;
                TimingReminderFlag = roomRemaiderSettings.TimingReminderFlag;
                TimingAutoCloseLightFlag = roomRemaiderSettings.TimingAutoCloseLightFlag;
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void ActionOkCommand()
        {
            // Example: Duration 30 with LeadTime 45 is rejected with a message; equal values are
            // allowed.
            if(LeadTime > Duration)
            {
                CMessageBox.Show("提前提醒时间不能大于时长", 0, "");
                return;
            }

            t_room_timingreminderDto roomTimer = new t_room_timingreminderDto();
            roomTimer.LeadTime = LeadTime;
            roomTimer.Duration = Duration;
            roomTimer.roomid = m_roomid;
            roomTimer.TimingReminderFlag = TimingReminderFlag;
            roomTimer.TimingAutoCloseLightFlag = TimingAutoCloseLightFlag;
            // sid and spid come from the shared CommBusiness state, not from the loaded settings.
            roomTimer.sid = CommBusiness.SID;
            roomTimer.spid = CommBusiness.SPID;
            // The result of this API call is not checked. Only the UpdateRoomKeepTimeWarn result
            // decides whether the success message and _OkcloseAction run; when it returns false,
            // nothing is shown.
            apiRoomBusiness.ReminderSettings(roomTimer);

            if (roomBusines.UpdateRoomKeepTimeWarn(roomTimer))
            {
                CMessageBox.Show("保存成功", 0, "");
                _OkcloseAction();
            }
        }

        /// <summary>
        /// 时长
        /// </summary>
        private int m_Duration;

        /// <summary>
        /// 提前提醒
        /// </summary>
        private int m_LeadTime;

        /// <summary>
        /// 是否开启提醒
        /// </summary> 
        private int m_TimingReminderFlag;

        /// <summary>
        /// 到时是否自动关灯
        /// </summary> 
        private int m_TimingAutoCloseLightFlag;

        /// <summary>
        /// 包厢编号
        /// </summary>
        private string m_roomid;
    }
}
