/*
 * Backs a technician leave management window: it loads leave types, queries leave records by
 * technician code, date range and type, and offers commands to ask for leave, cancel a leave and
 * confirm. Every query goes through qryhLeaveList, which calls apiUserBusiness.LeaveUsergetList
 * and fills TechLeaveList; asking for and cancelling leave both re-run the search with the current
 * filters once they succeed. CurrUserAskLeaveDto is shared by the LeaveTime text, the
 * ask-for-leave dialog, cancellation and OK. ActionOkCommand picks insert or cancel from
 * iCurrOperType, which the constructor sets to 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.TechnicianManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;

namespace VelmeVel.ViewModel.TechnicianManageFolder
{
    public class TechnicianLeaveManageViewModel :BaseViewModel
    {

        public TechnicianListDetailDto TechnicianListDetailDto { get; set; }

        private string m_LeaveTime;

        public string LeaveTime
        {
            get { return m_LeaveTime; }
            set
            {
                // The assigned value is ignored; the text is rebuilt from CurrUserAskLeaveDto, so
                // that object must be set before any assignment. The getter does not recompute, so
                // the text only changes when something assigns LeaveTime. Example: start 08:00 and
                // end 20:30 give 12.5 hours, shown as "12.50小时".
                m_LeaveTime = (CurrUserAskLeaveDto.endtime - CurrUserAskLeaveDto.starttime).TotalHours.ToString("0.00")+"小时";
                RaisePropertyChanged(() => this.LeaveTime);
            }
        }
        
        private string m_WinTitle;

        public string WinTitle
        {
            get { return m_WinTitle; }
            set
            {
                m_WinTitle = value;
                RaisePropertyChanged(() => this.WinTitle);
            }
        }

        private List<t_technician_infoDto> m_TechnicianList;

        public List<t_technician_infoDto> TechnicianList
        {
            get { return m_TechnicianList; }
            set
            {
                m_TechnicianList = value;
                RaisePropertyChanged("TechnicianList");
            }
        }


        private ObservableCollection<object> m_DisPlayTechnicianList;

        public ObservableCollection<object> DisPlayTechnicianList
        {
            get { return m_DisPlayTechnicianList; }
            set
            {
                m_DisPlayTechnicianList = value;
                RaisePropertyChanged("DisPlayTechnicianList");
            }

        }



        private string m_SelectTid;

        public string SelectTid
        {
            get { return m_SelectTid; }
            set { m_SelectTid = value; RaisePropertyChanged("SelectTid"); }
        }



        private object m_SelectTechnician;

        public object SelectTechnician
        {
            get { return m_SelectTechnician; }
            // The selection handler runs with the new value before listeners are notified of the
            // change.
            set { m_SelectTechnician = value; ActionSelectTechnicianCommand(value); RaisePropertyChanged("SelectTechnician"); }
        }

        private ObservableCollection<object> m_DisPlayLeaveTypeList;

        public ObservableCollection<object> DisPlayLeaveTypeList
        {
            get { return m_DisPlayLeaveTypeList; }
            set
            {
                m_DisPlayLeaveTypeList = value;
                RaisePropertyChanged("DisPlayLeaveTypeList");
            }

        }

        private List<t_bi_leavetypeDto> m_LeaveTypeList;

        public List<t_bi_leavetypeDto> LeaveTypeList
        {
            get { return m_LeaveTypeList; }
            set
            {
                m_LeaveTypeList = value;
                RaisePropertyChanged("LeaveTypeList");
            }
        }

        private string m_TechnicianCode;

        public string TechnicianCode
        {
            get { return m_TechnicianCode; }
            set
            {
                m_TechnicianCode = value;
                RaisePropertyChanged("TechnicianCode");
            }
        }

        private DateTime m_QryStartTime;

        public DateTime QryStartTime
        {
            get { return m_QryStartTime; }
            set
            {
                m_QryStartTime = value;
                RaisePropertyChanged("QryStartTime");
            }
        }

        private DateTime m_QryEndTime;

        public DateTime QryEndTime
        {
            get { return m_QryEndTime; }
            set
            {
                m_QryEndTime = value;
                RaisePropertyChanged("QryEndTime");
            }
        }

        private object m_SelectLeaveType;

        public object SelectLeaveType
        {
            get { return m_SelectLeaveType; }
            set { m_SelectLeaveType = value; RaisePropertyChanged("SelectLeaveType"); }
        }


        /// <summary>
        /// Type id filter passed to the leave query; the constructor sets it to empty, matching the
        /// id of the entry inserted at the head of LeaveTypeList.
        /// </summary>
        private string m_leavetypeid;
        public string leavetypeid
        {
            get { return m_leavetypeid; }
            set
            {
                m_leavetypeid = value;
                RaisePropertyChanged("leavetypeid");
            }
        }


        private ObservableCollection<UserAskLeaveDto> m_TechLeaveList;

        public ObservableCollection<UserAskLeaveDto> TechLeaveList
        {
            get { return m_TechLeaveList; }
            set
            {
                m_TechLeaveList = value;
                RaisePropertyChanged("TechLeaveList");
            }
        }

        private UserAskLeaveDto m_CurrUserAskLeaveDto;

        public UserAskLeaveDto CurrUserAskLeaveDto
        {
            get { return m_CurrUserAskLeaveDto; }
            set
            {
                m_CurrUserAskLeaveDto = value;
                RaisePropertyChanged(() => this.CurrUserAskLeaveDto);
            }
        }


        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }
        
        /// <summary>
        /// 查询
        /// </summary>
        public ICommand SearchLeaveListCommand
        {
            get { return new RelayCommand(ActionSearchLeaveListCommand); }
        }

        /// <summary>
        /// 请假
        /// </summary>
        public ICommand AskForLeaveCommand
        {
            get { return new RelayCommand(ActionAskForLeaveCommand); }
        }

        /// <summary>
        /// 取消请假
        /// </summary>
        public ICommand CancelAskForLeaveCommand
        {
            get { return new RelayCommand(ActionCancelAskForLeaveCommand); }
        }

        IApiUserBusiness apiUserBusiness;
        ITechnicianBusiness technicianBusiness;
        /// <summary>
        /// 构造函数
        /// </summary>
        public TechnicianLeaveManageViewModel()
        {
            // The default query range is the whole current day, from 00:00:00 to 23:59:59, because
            // the end is the next midnight minus one second.
            QryStartTime = DateTime.Now.Date;
            QryEndTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            apiUserBusiness = new ApiUserBusiness();
            technicianBusiness = new TechnicianBusiness();
            // Type 1 makes ActionOkCommand insert a leave record rather than cancel one.
            iCurrOperType = 1;

            
            LeaveTypeList = technicianBusiness.GetLeaveTypeList();
            // The leading entry is added only when the service returned a list; otherwise
            // DisPlayLeaveTypeList below stays null.
            if (LeaveTypeList!=null)
            {
                LeaveTypeList.Insert(0,new t_bi_leavetypeDto()
                {
                    name="全部",
                    leavetypeid="",
                });
            }
            DisPlayLeaveTypeList = LeaveTypeList?.ToObservableCollection<object>();
            leavetypeid = "";

            // The draft leave starts now and ends 24 hours later. SelectTid has not been assigned
            // yet at this point, so userid starts null.
            CurrUserAskLeaveDto = new UserAskLeaveDto();
            CurrUserAskLeaveDto.starttime = DateTime.Now;
            CurrUserAskLeaveDto.endtime = DateTime.Now.AddHours(24);
            CurrUserAskLeaveDto.userid = SelectTid;
            // The first load passes an empty code and type id with today's range rather than
            // TechnicianCode, which is still unset here.
            qryhLeaveList("",QryStartTime,QryEndTime,"");
        }

        /// <summary>
        /// 选择技师
        /// </summary>
        private void ActionSelectTechnicianCommand(object selectTechnician)
        {

        }

        /// <summary>
        /// 根据条件查找
        /// </summary>
        private void ActionSearchLeaveListCommand()
        {
            // Uses whatever the filter bindings hold at the moment the command runs.
            qryhLeaveList(TechnicianCode, QryStartTime, QryEndTime,leavetypeid);
        }

        private void qryhLeaveList(string tmpTechnicianCode, DateTime tmpQryStartTime, DateTime tmpQryEndTime,string tmpleavetypeid)
        {
            // Cleared first so the grid empties during the call and stays empty when the call
            // fails.
            TechLeaveList = null;
            BusinessResult tmpBusinessResult = apiUserBusiness.LeaveUsergetList(tmpTechnicianCode, tmpQryStartTime, tmpQryEndTime, tmpleavetypeid, "");
            if (tmpBusinessResult.Success)
            {
                // Data is cast directly to a List of UserAskLeaveDto, so the service must return
                // that exact type on success.
                List<UserAskLeaveDto> list = (List<UserAskLeaveDto>)tmpBusinessResult.Data;
                foreach (var item in list)
                {
                    // The shared setting decides the shown name: when it equals 1 each row shows
                    // its usercode, otherwise its name.
                    if (CommBusiness.POSpcusercodeShow == 1)
                    {
                        item.displayname = item.usercode;
                    }
                    else
                    {
                        item.displayname = item.name;
                    }
                }
                TechLeaveList = list?.ToObservableCollection();
            }

        }

        /// <summary>
        /// 请假
        /// </summary>
        private void ActionAskForLeaveCommand()
        {
            // Passes the shared draft record and mode 1 to the dialog, owned by OwnerWindow so it
            // stays above this window.
            Window win = new TechnicianAskForLeave(CurrUserAskLeaveDto,1);
            win.Owner = OwnerWindow;
            win.ShowDialog();
            // DialogResult is a nullable bool; only an explicit false skips the refresh, so a
            // dialog closed without a result still re-runs the search.
            if (win.DialogResult == false) return;
            ActionSearchLeaveListCommand();
        }

        /// <summary>
        /// 取消请假
        /// </summary>
        private void ActionCancelAskForLeaveCommand()
        {
            // Three guards run in order: a record must be selected, its status must be neither 0
            // nor 2, and the user must answer Yes.
            if (CurrUserAskLeaveDto == null)
            {
                CMessageBox.Show("请先选择要操作的记录！");
                return;
            }
            if (CurrUserAskLeaveDto.status == 0 || CurrUserAskLeaveDto.status == 2)
            {
                CMessageBox.Show("此请假记录已经取消或者结束，无法继续操作！");
                return;
            }
            CMessageBoxResult cMessageBoxResult = CMessageBox.ShowAnswer("您确定取消请假？", "取消请假");
            if (cMessageBoxResult != CMessageBoxResult.Yes) return;

            // The selected record is replaced by a new one that carries only the user id, so the
            // cancel request sends that id alone and the selection no longer holds the old fields.
            CurrUserAskLeaveDto = new UserAskLeaveDto() { userid = CurrUserAskLeaveDto.userid };
            // On failure nothing is shown and the list is not refreshed.
            if (apiUserBusiness.CanceluserLeaveInsert(CurrUserAskLeaveDto).Success)
            {
                CMessageBox.Show("取消请假成功");
                ActionSearchLeaveListCommand();
            }
        }

        /// <summary>
        /// 提交信息，并关闭窗口
        /// </summary>
        private void ActionOkCommand()
        {
            // Any type other than 1 or 2 sends nothing and only closes. A failed call keeps the
            // window open.
            bool tmpOk = true;
            // The two checks are independent; tmpOk keeps its initial true unless one of them
            // calls the service.
            if (iCurrOperType == 1)
            {
                tmpOk = apiUserBusiness.userLeaveInsert(CurrUserAskLeaveDto).Success;
            }  
            if (iCurrOperType == 2)
            {
                tmpOk = apiUserBusiness.CanceluserLeaveInsert(CurrUserAskLeaveDto).Success;
            }           
            if (!tmpOk)
            {
                CMessageBox.Show("操作失败！");
                return;
            }
            // Reached only after a successful call or when no call was made.
            BaseOKClose();
        }

        /// <summary>
        /// Public so the caller can switch the confirm action: 1 inserts a leave and 2 cancels one.
        /// </summary>
        public int iCurrOperType;
    }
}
