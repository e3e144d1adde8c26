/*
 * Drives a message center window with two working tabs: a room-service tab and a system-notice
 * tab. The room-service tab lists service calls for a date range and lets the user deliver or
 * revoke the selected calls. The system-notice tab lists messages and marks one of them as read.
 * Changing TabSelectedIndex runs InitTabItem, which builds each tab's query conditions and
 * dropdown lists on the tab's first visit. The delivery and revoke actions call the room web API,
 * reload the list and broadcast a refresh message for the main window. A reminder-popup flag is
 * read from a stored parameter and saved back to it.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MainManageFolder
{
    public class MessageManageViewModel : BaseViewModel
    {
        #region TabItem 公用
        int m_TabSelectedIndex;

        public int TabSelectedIndex
        {
            get { return m_TabSelectedIndex; }
            set {
                // The index is stored and the tab's data loaded before the change is raised, so
                // bindings see a filled tab; assigning the same index again reloads that tab.
                m_TabSelectedIndex = value;
                this.InitTabItem(value);
                RaisePropertyChanged(() => TabSelectedIndex);
            }
        }
        #endregion


        #region 客房服务
        // 查询条件
        queryConditionDto m_queryCond;
        public queryConditionDto queryCond
        {
            get { return m_queryCond; }
            set { m_queryCond = value; RaisePropertyChanged(() => queryCond); }
        }

        // 服务类型
        ObservableCollection<object> m_CallServiceTypeList = new ObservableCollection<object>();

        public ObservableCollection<object> CallServiceTypeList
        {
            get { return m_CallServiceTypeList; }
            set { m_CallServiceTypeList = value; RaisePropertyChanged("CallServiceTypeList"); }
        }
        ObservableCollection<t_room_order_serviceDto> m_CallServiceList = new ObservableCollection<t_room_order_serviceDto>();

        public ObservableCollection<t_room_order_serviceDto> CallServiceList
        {
            get { return m_CallServiceList; }
            set { m_CallServiceList = value; RaisePropertyChanged(() => CallServiceList); }
        }

        //呼叫弹窗
        string m_WhetherToRemindFlag="1";

        public virtual string WhetherToRemindFlag
        {
            get { return m_WhetherToRemindFlag; }
            set { m_WhetherToRemindFlag = value; RaisePropertyChanged("WhetherToRemindFlag"); }
        }

        // 服务仓储
        IApiServiceBusiness apiServiceBusiness = new ApiServiceBusiness();
        IServiceBusiness serviceBusiness = new ServiceBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();



        #region 命令
        public ICommand CallServiceSearchCommand
        {
            get
            {
                return new RelayCommand(ActionCallServiceSearchCommand);
            }
        }
        public ICommand CallServiceDistributionCommand
        {
            get
            {
                return new RelayCommand(ActionCallServiceDistributionCommand);
            }
        }
        public ICommand CallServiceCancelCommand
        {
            get
            {
                return new RelayCommand(ActionCallServiceCancelCommand);
            }
        }
        public ICommand PrintClickCommand
        {
            get
            {
                return new RelayCommand(ActionPrintClickCommand);
            }
        }
        #endregion
        #endregion

        #region 系统通知
        // 查询条件
        queryConditionDto m_queryCondSysMsg;
        public queryConditionDto queryCondSysMsg
        {
            get { return m_queryCondSysMsg; }
            set { m_queryCondSysMsg = value; RaisePropertyChanged(() => queryCondSysMsg); }
        }


        // 消息类型
        ObservableCollection<object> m_SystemMsgTypeList = new ObservableCollection<object>();

        public ObservableCollection<object> SystemMsgTypeList
        {
            get { return m_SystemMsgTypeList; }
            set { m_SystemMsgTypeList = value; RaisePropertyChanged("SystemMsgTypeList"); }
        }

        // 是否已读
        ObservableCollection<object> m_SystemMsgStateList = new ObservableCollection<object>();

        public ObservableCollection<object> SystemMsgStateList
        {
            get { return m_SystemMsgStateList; }
            set { m_SystemMsgStateList = value; RaisePropertyChanged("SystemMsgStateList"); }
        }

        // 消息
        ObservableCollection<t_msginfoDto> m_SystemMsgList = new ObservableCollection<t_msginfoDto>();

        public ObservableCollection<t_msginfoDto> SystemMsgList
        {
            get { return m_SystemMsgList; }
            set { m_SystemMsgList = value; RaisePropertyChanged(() => SystemMsgList); }
        }

        //设为已读按钮显示
        Visibility m_YDVisibility = Visibility.Collapsed;

        public Visibility YDVisibility
        {
            get { return m_YDVisibility; }
            set { m_YDVisibility = value; RaisePropertyChanged(() => YDVisibility); }
        }



        // 消息列表 - 选中消息
        t_msginfoDto m_SelectMsginfoDto;

        public t_msginfoDto SelectMsginfoDto
        {
            get { return m_SelectMsginfoDto; }
            set
            {
                m_SelectMsginfoDto = value;
                // A null selection leaves YDVisibility unchanged, so the mark-as-read button keeps
                // its previous state; readflag 1 hides the button and any other value shows it.
                if (value != null)
                {
                    if (value.readflag == 1)
                    {
                        YDVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        YDVisibility = Visibility.Visible;
                    }
                }

                RaisePropertyChanged(() => SelectMsginfoDto);
            }
        }


        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        #region 命令
        public ICommand SystemMsgSearchCommand
        {
            get
            {
                return new RelayCommand(ActionSystemMsgSearchCommand);
            }
        }

        public ICommand SystemMsgReadCommand
        {
            get
            {
                return new RelayCommand(ActionSystemMsgReadCommand);
            }
        }

        public ICommand RoomReminderCommand
        {
            get
            {
                return new RelayCommand(ActionRoomReminderCommand);
            }
        }
        #endregion
        #endregion

        public MessageManageViewModel()
        {
            this.WinTitle = "消息中心";

            //初始化一次。。
            TabSelectedIndex = 0;
        }

        /// <summary>
        /// 切换tabItem。。
        /// </summary>
        /// <param name="index"></param>
        void InitTabItem(int index)
        {
            switch (index)
            {
                case 0:
                    initCallService();
                    break;
                case 1:
                    initSystemMsg();
                    break;
                // Index 2 is accepted but loads nothing.
                case 2:
                    break;
            }
        }
        #region 客房服务方法
        /// <summary>
        /// 客房服务
        /// </summary>
        void initCallService()
        {
            // Conditions and dropdown items are built only on the first visit, so later visits
            // keep the user's filters and only reload the list.
            if (queryCond == null)
            {
                queryCond = new queryConditionDto();
                queryCond.startTime = DateTime.Today;
                // Today plus one day minus one second is the last second of today, so the range
                // runs from 00:00:00 to 23:59:59 on the same date.
                queryCond.endTime = DateTime.Today.AddDays(1).AddSeconds(-1);
                // Type 0 matches the id of the undelivered entry in the list below, so the tab
                // opens filtered to services not yet delivered.
                this.queryCond.type = 0;

                #region 服务类型
                List<object> resN = new List<object>();
                // The ids are the type codes used in queryCond.type: -1 is the entry for all
                // types, 1 for delivered and 0 for not delivered.
                resN.Add(new { id = -1, name = "全部类型" });
                resN.Add(new { id = 1, name = "已配送" });
                resN.Add(new { id = 0, name = "未配送" });
                CallServiceTypeList = BaseHelper.ToObservableCollection(resN);

                #endregion
            }

            string wh = paramBusiness.GetParameter("WhetherToRemindFlag");
            // A blank or missing stored value falls back to "1".
            this.WhetherToRemindFlag = string.IsNullOrWhiteSpace(wh)?"1":wh;
            // The list is searched again on every visit to the tab, not only on the first.
            ActionCallServiceSearchCommand();
        }
        #endregion

        #region 客房服务动作
        private void ActionCallServiceSearchCommand()
        {
            // Both ends of the range are sent as full date-time strings down to the second, so the
            // end-of-day bound set in initCallService is kept.
            var result = apiServiceBusiness.GetServiceList(queryCond.startTime.ToString("yyyy-MM-dd HH:mm:ss"),queryCond.endTime.ToString("yyyy-MM-dd HH:mm:ss"),this.queryCond.type);
            if(result.Success)
            {
                // The as cast yields null when Data is of another type; the delivery and revoke
                // actions check for a null list before they use it.
                this.CallServiceList = result.Data as ObservableCollection<t_room_order_serviceDto>;
            }
            else
            {
                CMessageBox.Show(result.Message);
            }
        }

        private void ActionCallServiceDistributionCommand()
        {
            #region 检查数据是否有效
            if (this.CallServiceList == null || !this.CallServiceList.Any(c => c.IsSelected))
            {
                CMessageBox.Show("请选择要配送的服务");
                return;
            }
            #endregion

            if (CMessageBox.Show("请确认配送服务", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            var injectRes = this.CallServiceList.Where(c => c.IsSelected).ToList();

            //配送api
            var result = apiRoomBusiness.ToService(injectRes?.FirstOrDefault()?.roomid, this.CallServiceList.Where(i => i.IsSelected).Select(i => i.onlyid).ToList(), injectRes?.FirstOrDefault()?.handcardid);
            if(result.Success)
            {
                CMessageBox.ShowSuccess("配送成功");

                //发送消息提示更新主页。
                MsgBusiness.UpdateMsgCount?.Invoke();
            }
            else
            {
                CMessageBox.Show(result.Message);
            }

            // The list is reloaded after success and after failure alike, so it shows the server's
            // current state.
            this.ActionCallServiceSearchCommand();

            //通知主界面刷新。
            Messenger.Default.Send("", "UpdateRoonInfoMsg");
        }

        private void ActionCallServiceCancelCommand()
        {
            #region 检查数据是否有效
            if (this.CallServiceList == null || !this.CallServiceList.Any(c => c.IsSelected))
            {
                CMessageBox.Show("请选择要撤销的服务");
                return;
            }
            #endregion

            if (CMessageBox.Show("请确认撤销服务", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            var injectRes = this.CallServiceList.Where(c => c.IsSelected).ToList();
            // This works like delivery: it uses the first selected row's room and hand card with
            // all selected onlyids, but it does not update the message count on success.
            var result = apiRoomBusiness.DelService(injectRes?.FirstOrDefault()?.roomid, injectRes.Select(i => i.onlyid).ToList(), injectRes?.FirstOrDefault()?.handcardid);
            if (result.Success)
            {
                CMessageBox.ShowSuccess("撤销配送成功");
            }
            else
            {
                CMessageBox.Show(result.Message);
            }

            this.ActionCallServiceSearchCommand();

            //通知主界面刷新。
            Messenger.Default.Send("", "UpdateRoonInfoMsg");
        }


        /// <summary>
        /// 打印通知设置
        /// </summary>
        private void ActionPrintClickCommand()
        {
            // The flag is saved as a MemoryParam scoped to the current SID and SPID, under the
            // same code that initCallService reads back.
            t_bi_parameter param = new t_bi_parameter
            {
                code = "WhetherToRemindFlag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = this.WhetherToRemindFlag,
            };
            paramBusiness.UpdateParameter(param);
        }
        #endregion


        #region 系统通知方法
        void initSystemMsg()
        {
            // Only the filters and dropdowns are set up here; no search runs until the search
            // command is invoked.
            if (queryCondSysMsg == null)
            {
                queryCondSysMsg = new queryConditionDto();
                queryCondSysMsg.startTime = DateTime.Today;
                queryCondSysMsg.endTime = DateTime.Today.AddDays(1).AddSeconds(-1);

                #region 初始化下拉菜单
                List<object> resM = new List<object>();
                resM.Add(new { id = -1, name = "全部类型" });
                resM.Add(new { id = 1, name = "更新提醒" });
                resM.Add(new { id = 2, name = "续费提醒" });
                resM.Add(new { id = 3, name = "平台通知" });
                SystemMsgTypeList = BaseHelper.ToObservableCollection(resM);

                List<object> resS = new List<object>();
                resS.Add(new { id = -1, name = "全部类型" });
                resS.Add(new { id = 0, name = "未读" });
                resS.Add(new { id = 1, name = "已读" });
                SystemMsgStateList = BaseHelper.ToObservableCollection(resS);

                // A value of -1 for both fields selects the all-types entry of each dropdown.
                queryCondSysMsg.type = -1;
                queryCondSysMsg.readflag = -1;
                #endregion
            }

            
        }

        private void ActionSystemMsgSearchCommand()
        {
            // Unlike the service search, the dates are sent without a time part, so the range is
            // passed as whole days.
            var result = apiServiceBusiness.GetMsgList(this.queryCondSysMsg.startTime.ToString("yyyy-MM-dd"), this.queryCondSysMsg.endTime.ToString("yyyy-MM-dd"), this.queryCondSysMsg.type, this.queryCondSysMsg.readflag);
            if(result.Success)
            {
                // On a failed query the previous list stays in place.
                this.SystemMsgList = result.Data as ObservableCollection<t_msginfoDto>;
            }
            // The no-data notice also appears when a failed query leaves the list null or empty.
            if (SystemMsgList == null || SystemMsgList.Count == 0)
            {
                CMessageBox.Show("暂无数据");
            }
        }

        /// <summary>
        /// 设置消息 已读
        /// </summary>
        private void ActionSystemMsgReadCommand()
        {
            if (SelectMsginfoDto == null)
            {
                return;
            }

            // The message id is sent as a string, and a successful update reruns the current
            // search so that the list shows the new read state.
            if(apiServiceBusiness.SetMsgToread(this.SelectMsginfoDto.id.ToString()).Success)
            {
                this.ActionSystemMsgSearchCommand();
            }
        }

        private void ActionRoomReminderCommand()
        {
            // Blank content from the reminder dialog skips the API call; success shows no message,
            // and only failures are reported.
            string content = CMessageBox.RoomReminderShow();

            if (!string.IsNullOrWhiteSpace(content))
            {
                BusinessResult result = apiRoomBusiness.bzqYXXErrErr(content);
                if (!result.Success)
                {
                    CMessageBox.Show(result.Message);
                }
            }
        }
        #endregion
    }
}
