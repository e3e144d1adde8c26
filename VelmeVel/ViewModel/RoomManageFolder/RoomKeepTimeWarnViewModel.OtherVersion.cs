/*
 * Edits a room's timed-reminder settings. The constructor loads the stored duration, lead time and
 * on/off flag for the given room id through the room business object. The bound properties raise
 * change notifications. The OK command checks lead time against duration, saves a new DTO and
 * closes on success.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomKeepTimeWarnViewModel:BaseViewModel
    {
        #region ui
        private int m_Duration;
        /// <summary>
        /// 保留时长
        /// </summary>
        public int Duration
        {
            get { return this.m_Duration; }
            set { this.m_Duration = value; RaisePropertyChanged("Duration"); }
        }
        private int m_LeadTime;
        /// <summary>
        /// 提前时长
        /// </summary>

        public int LeadTime
        {
            get { return this.m_LeadTime; }
            set { this.m_LeadTime = value; RaisePropertyChanged("LeadTime"); }
        }

        private int m_TimingReminderFlag;
        /// <summary>
        /// 开启定时提醒：0关闭，1开启
        /// </summary>
        public int TimingReminderFlag
        {
            get { return this.m_TimingReminderFlag; }
            set { this.m_TimingReminderFlag = value; RaisePropertyChanged("TimingReminderFlag"); }
        }
        #endregion
        /// <summary>
        /// Room id from the constructor, reused when saving so the update targets the loaded room.
        /// </summary>
        private string m_roomid;
        public ICommand OkCommand
        {
            get
            {
                // Each read builds a new RelayCommand around ActionOkCommand.
                return new RelayCommand(ActionOkCommand);
            }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so this object is ready for the load
        /// in the constructor.
        /// </summary>
        IRoomBusines roomBusines = new RoomBusines();
        public RoomKeepTimeWarnViewModel(string roomid)
        {
            this.m_roomid = roomid;
            t_room_timingreminderDto timingreminderDto = roomBusines.GetRoomKeepTimeWarn(roomid);
            // With no stored record the three properties keep their default of 0.
            if (timingreminderDto != null)
            {
                Duration = timingreminderDto.Duration;
                LeadTime = timingreminderDto.LeadTime;
                TimingReminderFlag = timingreminderDto.TimingReminderFlag;
            }

        }
        /// <summary>
        /// 确定更新
        /// </summary>
        private void ActionOkCommand()
        {
            // Example: Duration 30 with LeadTime 40 shows the warning and saves nothing; equal
            // values pass.
            if (LeadTime > Duration)//提前提醒时间不能大于时长
            {
                CommControls.CMessageBox.CMessageBox.Show("提前提醒时间不能大于时长",0);
                return;
            }
            t_room_timingreminderDto reminderDto = new t_room_timingreminderDto() {
                LeadTime=LeadTime,
                Duration=Duration,
                roomid=m_roomid,
                TimingReminderFlag=TimingReminderFlag,
                sid=CommBusiness.SID,
                spid= CommBusiness.SPID
            
            };
            // If the update returns false, nothing is shown and the dialog stays open.
            bool isSave = roomBusines.UpdateRoomKeepTimeWarn(reminderDto);
            if (isSave)
            {
                CommControls.CMessageBox.CMessageBox.Show("保存成功",0);
                this._OkcloseAction.Invoke();
            }
        }
    }
}
