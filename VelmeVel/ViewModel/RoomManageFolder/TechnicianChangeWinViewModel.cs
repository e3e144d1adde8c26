/*
 * Dialog view models for room operations: changing a room's technician, returning a clock or set
 * meal, returning a project and returning a product, plus a card-mode subclass of the
 * send-technician view model. The technician-change model does all its loading in its constructor:
 * it reads technician levels and the full technician list once, checks the clock way stored on the
 * room record, and sets several paired Visibility properties from the room record and the store
 * flags in CommBusiness. After that, ClockWayCommand only re-filters the technician list already
 * in memory, and the OK commands hand closing back to BaseViewModel. The three return models copy
 * their constructor arguments into bound properties and add little logic of their own.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight.Command;
using VelmeVel.ViewModelHelper;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// View model for changing the technician on a room or hand card; every list and visibility is
    /// fixed in the constructor, and later changes come only from the bound setters and
    /// ClockWayCommand.
    /// </summary>
    public class RoomReplaceTechnicianViewModel : BaseViewModel
    {
        /// <summary>
        /// The room record passed to the constructor; when its tid is blank the constructor writes
        /// "1" into its ctype before reading it.
        /// </summary>
        public RoomDetailsDto SelectroomDetailsDto { get; set; }
        #region 跟页面绑定的属性
        string m_NewTechnician;
        /// <summary>
        /// 技师
        /// </summary>
        public string NewTechnician
        {
            get { return m_NewTechnician; }
            set
            {
                m_NewTechnician = value;
                RaisePropertyChanged(() => NewTechnician);
            }
        }
        /// <summary>
        /// After construction, index 0 holds a placeholder entry whose name is localized text and
        /// whose tlid this code never sets; the constructor selects that entry.
        /// </summary>
        ObservableCollection<t_technician_levelDto> m_TechnicianLeveList = null;
        /// <summary>
        /// 技师等级列表
        /// </summary>
        public ObservableCollection<t_technician_levelDto> TechnicianLeveList
        {
            get { return m_TechnicianLeveList; }
            set
            {
                m_TechnicianLeveList = value;
                RaisePropertyChanged(() => TechnicianLeveList);
            }
        }
        /// <summary>
        /// Holds anonymous objects with id and name members, so the view has to bind to those
        /// member names; the entry with id "" is the unselected choice.
        /// </summary>
        ObservableCollection<object> m_TechnicianSexList = null;
        /// <summary>
        /// 技师性别列表
        /// </summary>
        public ObservableCollection<object> TechnicianSexList
        {
            get { return m_TechnicianSexList; }
            set
            {
                m_TechnicianSexList = value;
                RaisePropertyChanged(() => TechnicianSexList);
            }
        }
        /// <summary>
        /// Four clock ways, all unchecked at first; the constructor checks only the entry whose
        /// enum value, as a string, equals the room's ctype, and nothing in this class unchecks it
        /// again.
        /// </summary>
        private ObservableCollection<ClockWay> m_ClockWays = new ObservableCollection<ClockWay>()
        {
            new ClockWay(){ClockName="轮钟",ClockWayEnum=ClockWayEnum.轮钟,IsChecked=false},
            new ClockWay(){ClockName="点钟",ClockWayEnum=ClockWayEnum.点钟,IsChecked=false},
            new ClockWay(){ClockName="Call钟",ClockWayEnum=ClockWayEnum.Call钟,IsChecked=false},
            new ClockWay(){ClockName="选钟",ClockWayEnum=ClockWayEnum.选钟,IsChecked=false},
        };
        /// <summary>
        /// 钟方式
        /// </summary>
        public ObservableCollection<ClockWay> ClockWays
        {
            get { return m_ClockWays; }
            set
            {
                m_ClockWays = value;
                RaisePropertyChanged(() => ClockWays);
            }
        }
        /// <summary>
        /// Starts Collapsed, while LunVisibility starts at default(Visibility), which is Visible;
        /// every later assignment in this class sets the two to opposite values.
        /// </summary>
        private System.Windows.Visibility m_TechnicianVisibility=System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 技师可用性
        /// </summary>
        public System.Windows.Visibility TechnicianVisibility
        {
            get { return m_TechnicianVisibility; }
            set
            {
                m_TechnicianVisibility = value;
                RaisePropertyChanged(() => TechnicianVisibility);
            }
        }
        /// <summary>
        /// A filtered copy of TechnicianList; each filter builds a new collection and assigns it
        /// here rather than editing the current one.
        /// </summary>
        ObservableCollection<t_technician_infoDto> m_DisplayTechnicianList = null;
        /// <summary>
        /// 技师列表
        /// </summary>
        public ObservableCollection<t_technician_infoDto> DisplayTechnicianList
        {
            get { return m_DisplayTechnicianList; }
            set
            {
                m_DisplayTechnicianList = value;
                RaisePropertyChanged(() => DisplayTechnicianList);
            }
        }
        private Visibility m_LunVisibility;
        /// <summary>
        /// 轮钟可用性
        /// </summary>
        public Visibility LunVisibility
        {
            get { return m_LunVisibility;}
            set
            {
                m_LunVisibility = value;
                RaisePropertyChanged(() => LunVisibility);
            }
        }
        /// <summary>
        /// 总技师列表
        /// </summary>
        public List<t_technician_infoDto> TechnicianList
        {
            // Assigned only in the constructor through the private setter; it is never null
            // afterwards and is the source for every filter and for the SelectTid lookup.
            get;
            private set;
        }

       
        t_technician_infoDto m_SelectTechnician = null;
        /// <summary>
        /// 选中的技师
        /// </summary>
        public t_technician_infoDto SelectTechnician
        {
            get { return m_SelectTechnician; }
            set
            {
                m_SelectTechnician = value;
                // A null value leaves NewTechnician holding the previous name, so clearing the
                // selection does not clear the shown name.
                if (value != null)
                {
                    NewTechnician = value.displayname;
                }
                RaisePropertyChanged(() => SelectTechnician);
            }
        }
        string m_SelectTid = null;
        /// <summary>
        /// 选中技师ID
        /// </summary>
        public string SelectTid
        {
            get { return m_SelectTid; }
            set
            {
                m_SelectTid = value;
                // Looks up by userid in the full list, not in DisplayTechnicianList, so a
                // technician hidden by the current filter can still be selected; with an unknown
                // id, for example "x", SelectTechnician becomes null and NewTechnician keeps its
                // old value.
                SelectTechnician = TechnicianList.FirstOrDefault(i => i.userid == value);
                RaisePropertyChanged(() => SelectTid);
            }
        }
        string m_SelectSexId = null;
        /// <summary>
        /// 选中的性别
        /// </summary>
        public string SelectSexId
        {
            get { return m_SelectSexId; }
            set
            {
                m_SelectSexId = value;
                RaisePropertyChanged(() => SelectSexId);
            }
        }
       string m_SelectTlid = null;
        /// <summary>
        /// 选中的技师等级
        /// </summary>
        public string SelectTlid
        {
            get { return m_SelectTlid; }
            set
            {
                m_SelectTlid = value;
                RaisePropertyChanged(() => SelectTlid);
            }
        }
       
        public ICommand ClockWayCommand
        {
            get
            {
                // Each read of this property builds a new RelayCommand; the view supplies the
                // ClockWayEnum of the chosen entry as the command parameter.
                return new RelayCommand<ClockWayEnum>(ActionClockWayCommand);
            }
        }
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }
        /// <summary>
        /// Every branch of the constructor that sets this also sets KXQTVisibility to the opposite
        /// value.
        /// </summary>
        private System.Windows.Visibility m_BKXQTVisibility;
        /// <summary>
        /// 不可修改技师可用性
        /// </summary>
        public System.Windows.Visibility BKXQTVisibility
        {
            get { return m_BKXQTVisibility; }
            set
            {
                m_BKXQTVisibility = value;
                RaisePropertyChanged(() => BKXQTVisibility);
            }
        }
        private System.Windows.Visibility m_KXQTVisibility;

        public System.Windows.Visibility KXQTVisibility
        {
            get { return m_KXQTVisibility; }
            set { 
                m_KXQTVisibility = value;
                RaisePropertyChanged(() => KXQTVisibility);
            }
        }
        string m_SelectCtye;
        /// <summary>
        /// 选中的钟方式
        /// </summary>
        public string SelectCtye
        {
            get { return m_SelectCtye; }
            set { 
                m_SelectCtye = value;
                RaisePropertyChanged(() => SelectCtye);
            }
        }
        /// <summary>
        /// Only the chescardflag == 1 path in the constructor changes this, to Collapsed; otherwise
        /// it stays at default(Visibility), which is Visible.
        /// </summary>
        private System.Windows.Visibility m_CtypeVisibitity;

        public System.Windows.Visibility CtypeVisibitity
        {
            get { return m_CtypeVisibitity; }
            set { 
                m_CtypeVisibitity = value;
                RaisePropertyChanged(() => CtypeVisibitity);
            }
        }


        #endregion

        #region 其他字段
        /// <summary>
        /// Field initializers run before the constructor body, so both business objects are ready
        /// when the constructor calls them.
        /// </summary>
        ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        IApiUserBusiness apiUserBusiness = new ApiUserBusiness();
        #endregion

        public RoomReplaceTechnicianViewModel(RoomDetailsDto selectroomDetailsDto)
        {
            // A hand card id takes priority over a room id; when both are blank, neither mode
            // visibility is set here.
            if(!string.IsNullOrWhiteSpace(selectroomDetailsDto.handcardid))
            {
                HandModeVisibility = Visibility.Visible;
                RoomModeVisibility = Visibility.Collapsed;
            }
            else if (!string.IsNullOrWhiteSpace(selectroomDetailsDto.roomid))
            {
                HandModeVisibility = Visibility.Collapsed;
                RoomModeVisibility = Visibility.Visible;
            }
            this.SelectroomDetailsDto = selectroomDetailsDto;
            // A null level list leaves TechnicianLeveList null, and then neither the placeholder
            // insert nor SelectTlid runs.
            List<t_technician_levelDto> TechnicianLeveList1 = technicianBusiness.GetTechnicianLevelList();
            TechnicianLeveList = TechnicianLeveList1?.ToObservableCollection();
            
            if (TechnicianLeveList != null)
            {
                // The inserted placeholder becomes the default choice, which is why the line below
                // selects FirstOrDefault.
                TechnicianLeveList.Insert(0, new  t_technician_levelDto() { name = LangHelper.GetXmlLocalizedString(Constants.T_technicianLv, "") });
            }



            // Once the insert above has run this count is at least 1, so whenever the list is
            // non-null SelectTlid takes the placeholder's tlid.
            if (TechnicianLeveList!=null&&TechnicianLeveList.Count>0)
            {
                SelectTlid = TechnicianLeveList.FirstOrDefault().tlid;

            }

            // TechnicianList is assigned only on success. On failure it is an empty list, and the
            // lines below, the SelectTid setter and the clock-way filters all read it.
            BusinessResult businessResult = apiUserBusiness.GetUserList(selectroomDetailsDto.projectId, 1);
            if (businessResult.Success)
            {
                TechnicianList = businessResult.Data as List<t_technician_infoDto>;
            }
            if (TechnicianList == null)
            {
                TechnicianList = new List<t_technician_infoDto>();
            }
            DisplayTechnicianList = TechnicianList.ToObservableCollection();

            TechnicianSexList = new ObservableCollection<object>(){
                new{ id = "", name = "技师性别"},
                new{ id = "1", name = "男"},
                new{ id = "2", name = "女"}
            };
            // Selects the placeholder sex entry whose id is "".
            SelectSexId = "";
            // A room with no technician is treated as ctype "1", so the clock way whose enum value
            // is 1 gets checked below.
            if (string.IsNullOrWhiteSpace(selectroomDetailsDto.tid))
            {
                selectroomDetailsDto.ctype = "1";
            }
            foreach (var item in ClockWays)
            {
                // Example: ctype "2" checks the entry whose enum value is 2, and because ctype is
                // not "1" the technician picker is shown and the rotation panel is hidden; if no
                // entry matches, nothing is checked and both visibilities keep their initial
                // values.
                if (((int)item.ClockWayEnum).ToString() == selectroomDetailsDto.ctype)
                {
                    item.IsChecked = true;
                    // The rotation panel replaces the technician picker only when ctype is "1" and
                    // chescardflag is 0.
                    if (selectroomDetailsDto.ctype== "1"&&
                        CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                        {
                        LunVisibility = System.Windows.Visibility.Visible;
                        TechnicianVisibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        LunVisibility = System.Windows.Visibility.Collapsed;
                        TechnicianVisibility = System.Windows.Visibility.Visible;
                    }
                    SelectCtye = item.ClockName;

                }
            }

            // With this switch at 0, KXQTVisibility is shown whether or not the room already has a
            // technician, and the visibilities set by the loop above are kept.
            if (CommBusiness.ChangeTheTechnicianAfterClock == 0)//0 关闭改钟功能，1启用改钟功能
            {
                KXQTVisibility = System.Windows.Visibility.Visible;
                BKXQTVisibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // When the switch is on, a room with no technician under chescardflag 0 shows
                // KXQTVisibility and the rotation panel; every other room shows BKXQTVisibility
                // and the technician picker, which overrides what the loop set.
                if (string.IsNullOrWhiteSpace(selectroomDetailsDto.tid) && CommBusiness.systemParam.StoreInfo.chescardflag == 0)//没钟
                {
                    KXQTVisibility = System.Windows.Visibility.Visible;
                    BKXQTVisibility = System.Windows.Visibility.Collapsed;

                    LunVisibility = System.Windows.Visibility.Visible;
                    TechnicianVisibility = System.Windows.Visibility.Collapsed;
                    // Both branches reset the displayed list to every technician, so no status
                    // filter applies until ClockWayCommand runs.
                    DisplayTechnicianList = TechnicianList.ToObservableCollection();

                }
                else
                {
                    KXQTVisibility = System.Windows.Visibility.Collapsed;
                    BKXQTVisibility = System.Windows.Visibility.Visible;

                    LunVisibility = System.Windows.Visibility.Collapsed;
                    TechnicianVisibility = System.Windows.Visibility.Visible;
                    DisplayTechnicianList = TechnicianList.ToObservableCollection();
                }
            }
            // Must come after TechnicianList is assigned, because this setter searches that list;
            // it also fills NewTechnician when the room's current technician is found.
            SelectTid = selectroomDetailsDto.tid;

            // Runs last, so under chescardflag 1 it overrides every visibility set above: the
            // clock-way choice is hidden and the technician picker is always shown.
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                KXQTVisibility = System.Windows.Visibility.Collapsed;
                BKXQTVisibility = System.Windows.Visibility.Visible;

                CtypeVisibitity = System.Windows.Visibility.Collapsed;
                LunVisibility = System.Windows.Visibility.Collapsed;
                TechnicianVisibility = System.Windows.Visibility.Visible;
            }
        }

        private void ActionOkCommand()
        {
            // Closing is handed to BaseOKClose in the base class; nothing here checks the
            // selection first.
            BaseOKClose();
        }

        /// <summary>
        /// Rebuilds DisplayTechnicianList from TechnicianList according to the chosen clock way,
        /// reading each technician's tstatus against TechnicianStateEnum.
        /// </summary>
        private void ActionClockWayCommand(ClockWayEnum clockWay)
        {
          
            // Rotation shows its own panel and returns early, so DisplayTechnicianList keeps
            // whatever filter was applied last.
            if (clockWay == ClockWayEnum.轮钟)
            {
                LunVisibility = Visibility.Visible;
                TechnicianVisibility = Visibility.Collapsed;
                return;
            }
            else
            {
                LunVisibility = Visibility.Collapsed;
                TechnicianVisibility = Visibility.Visible;
            }
            if (clockWay==ClockWayEnum.Call钟)
            {
                /* tstatus说明:[Flat integer] - NULL 技师状态，技师状态:0空闲、1服务中、2点钟、3到钟、4休息中、5休息锁钟，6接钟 */
                DisplayTechnicianList = TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.服务中
                || i.tstatus == (int)TechnicianStateEnum.点钟
                || i.tstatus == (int)TechnicianStateEnum.到钟
                || i.tstatus == (int)TechnicianStateEnum.接钟
                || i.tstatus == (int)TechnicianStateEnum.休息锁钟
                )?.ToObservableCollection();
            }
            else 
            {
            /* tstatus说明:[Flat integer] - NULL 技师状态，技师状态:0空闲、1服务中、2点钟、3到钟、4休息中、5休息锁钟，6接钟 */
                if (CommBusiness.dclockservicetid == 1)
                {
                    // When CommBusiness.dclockservicetid is 1, this adds resting-locked and
                    // taking-clock technicians to the idle and resting ones; example: statuses 0,
                    // 4, 5 and 6 pass while 1, 2 and 3 do not.
                    DisplayTechnicianList = TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲
                    || i.tstatus == (int)TechnicianStateEnum.休息中
                    || i.tstatus == (int)TechnicianStateEnum.休息锁钟
                    || i.tstatus == (int)TechnicianStateEnum.接钟
                    )?.ToObservableCollection();
                }
                else
                {
                    // Otherwise only idle and resting technicians are offered.
                    DisplayTechnicianList = TechnicianList.Where(i => i.tstatus == (int)TechnicianStateEnum.空闲
                        || i.tstatus == (int)TechnicianStateEnum.休息中
                  )?.ToObservableCollection();
                }
            }
        }
    }
    /// <summary>
    /// 房间退钟信息
    /// </summary>
    public class RoomReturnClockViewModel : BaseViewModel
    {
        #region 页面属性
        string m_Tname = null;
        /// <summary>
        /// 技师名字
        /// </summary>
        public string TName
        {
            get { return m_Tname; }
            set
            {
                m_Tname = value;
                RaisePropertyChanged(() => TName);
            }
        }
        string m_RoomName;
        /// <summary>
        /// 房间名
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged(() => RoomName);
            }
        }
        string m_HandCardNo;
        /// <summary>
        /// 手牌号
        /// </summary>
        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set
            {
                m_HandCardNo = value;
                RaisePropertyChanged(() => HandCardNo);
            }
        }
        string m_ProjectName;
        /// <summary>
        /// 项目名
        /// </summary>
        public string ProjectName
        {
            get { return m_ProjectName; }
            set
            {
                m_ProjectName = value;
                RaisePropertyChanged(() => ProjectName);
            }
        }
        private string m_Status;
        /// <summary>
        /// 状态
        /// </summary>
        public string Status
        {
            get { return m_Status; }
            set
            {
                m_Status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        /// <summary>
        /// Starts with a default reason text, so confirming without editing it keeps that text as
        /// the cause.
        /// </summary>
        string m_Cause = "不想要了";
        /// <summary>
        /// 原因
        /// </summary>
        public string Cause
        {
            get { return m_Cause; }
            set
            {
                m_Cause = value;
                RaisePropertyChanged(() => Cause);
            }
        }
        string m_TTCMsg;
        /// <summary>
        /// 退套餐消息
        /// </summary>
        public string TTCMsg
        {
            get { return m_TTCMsg; }
            set
            {
                m_TTCMsg = value;
                RaisePropertyChanged(() => TTCMsg);
            }
        }
        Visibility m_TZVisibility;
        /// <summary>
        /// 退钟可见性
        /// </summary>
        public Visibility TZVisibility
        {
            get { return m_TZVisibility; }
            set
            {
                m_TZVisibility = value;
                RaisePropertyChanged(() => TZVisibility);
            }
        }
        private Visibility m_TTCVisibility = Visibility.Collapsed;
        /// <summary>
        /// 退套餐可见性
        /// </summary>
        public Visibility TTCVisibility
        {
            get { return m_TTCVisibility; }
            set
            {
                m_TTCVisibility = value;
                RaisePropertyChanged(() => TTCVisibility);
            }
        }


        /// <summary>
        /// Copied from the room record; nothing in this class reads it.
        /// </summary>
        public string billid { get; set; }
        /// <summary>
        /// 确定命令
        /// </summary>
        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }
        #endregion


        #region 自定义方法
        public RoomReturnClockViewModel(RoomDetailsDto roomDetailsDto,string msg)
        {
            TName = roomDetailsDto.Technician;
            RoomName = roomDetailsDto.roomname;
            HandCardNo = roomDetailsDto.handcardno;
            billid = roomDetailsDto.billid;
            // A bed name is added in parentheses; example: room "A01" with bed "2" becomes
            // "A01(2)".
            if (!string.IsNullOrWhiteSpace(roomDetailsDto.bedname))
            {
                RoomName += "(" + roomDetailsDto.bedname + ")";
            }
            ProjectName = roomDetailsDto.Name;
            //状态:0未处理、1服务中、2处理完成
            if (roomDetailsDto.State==0)
            {
                Status = "未处理";
            }
            else if (roomDetailsDto.State == 1 && roomDetailsDto.StartDateTime != null)
            {
                // The elapsed minutes are truncated by the int cast; example: a start 95.6 minutes
                // ago shows 95; State 1 with no StartDateTime falls through to the completed text.
                Status = string.Format("服务中(已服务{0}分钟)", (int)(DateTime.Now - roomDetailsDto.StartDateTime).Value.TotalMinutes);
            }
            else
            {
                Status = "服务完成";
            }

            // A set-meal record switches the title and panels to set-meal return, and msg is used
            // only in this branch.
            if (roomDetailsDto.setmealflag == 1)
            {
                //是否套餐(1是，0否)
                WinTitle = "退套餐";
                TZVisibility = System.Windows.Visibility.Collapsed;
                TTCVisibility = Visibility.Visible;
                TTCMsg = msg;
            }
            else
            {
                WinTitle = "退钟";
                TZVisibility = Visibility.Visible;
                TTCVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 确定操作
        /// </summary>
        private void ActionOkCommand()
        {
             // Closing goes through the base class's _OkcloseAction; this method adds nothing to
             // that.
             _OkcloseAction();
        }
        #endregion
    }
    /// <summary>
    /// 房间退项目
    /// </summary>
    public class RoomReturnProjectViewModel : BaseViewModel
    {
        #region 页面属性
        string m_ProductName;
        /// <summary>
        /// 退项目或加工人
        /// </summary>
        public string ProductName
        {
            get { return m_ProductName; }
            set
            {
                m_ProductName = value;
                RaisePropertyChanged(() => ProductName);
            }
        }
        string m_RoomName;
        /// <summary>
        /// 房间名
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged(() => RoomName);
            }
        }
        string m_Cause = "不想要了";
        /// <summary>
        /// 原因
        /// </summary>
        public string Cause
        {
            get { return m_Cause; }
            set
            {
                m_Cause = value;
                RaisePropertyChanged(() => Cause);
            }
        }
        string m_HandCardNo = "";
        /// <summary>
        /// 手牌号
        /// </summary>
        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set
            {
                m_HandCardNo = value;
                RaisePropertyChanged(() => HandCardNo);
            }
        }
        /// <summary>
        /// Both quantities start from the constructor's qty; this class does not compare Qty with
        /// MaxQty, so any limit comes from whatever binds MaxQty.
        /// </summary>
        decimal m_Qty = 0;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get { return m_Qty; }
            set
            {
                m_Qty = value;
                RaisePropertyChanged(() => Qty);
            }
        }
        decimal m_MaxQty = 0;
        /// <summary>
        /// 最大数量
        /// </summary>
        public decimal MaxQty
        {
            get { return m_MaxQty; }
            set
            {
                m_MaxQty = value;
                RaisePropertyChanged(() => MaxQty);
            }
        }
        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

       
        #endregion

        #region 自定义方法
        /// <summary>
        /// Example: qty 3 sets Qty and MaxQty to 3, and the reason starts as the default text.
        /// </summary>
        public RoomReturnProjectViewModel(string roomName,string productName,string handCardNo,decimal qty)
        {
            RoomName = roomName;
            ProductName = productName;
            HandCardNo = handCardNo;
            Qty = qty;
            MaxQty = qty;
        }
        /// <summary>
        /// 确定操作
        /// </summary>
        private void ActionOkCommand()
        {
             _OkcloseAction();
        }
        #endregion
    }
    /// <summary>
    /// 房间退商品
    /// </summary>
    public class RoomReturnProcutViewModel : BaseViewModel
    {
        #region 页面属性
        string m_ProductName;
        /// <summary>
        /// 退项目或加工人
        /// </summary>
        public string ProductName
        {
            get { return m_ProductName; }
            set
            {
                m_ProductName = value;
                RaisePropertyChanged(() => ProductName);
            }
        }
        string m_RoomName;
        /// <summary>
        /// 房间名
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged(() => RoomName);
            }
        }
        string m_Cause = "不想要了";
        /// <summary>
        /// 原因
        /// </summary>
        public string Cause
        {
            get { return m_Cause; }
            set
            {
                m_Cause = value;
                RaisePropertyChanged(() => Cause);
            }
        }
        string m_HandCardNo = "";
        /// <summary>
        /// 手牌号
        /// </summary>
        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set
            {
                m_HandCardNo = value;
                RaisePropertyChanged(() => HandCardNo);
            }
        }
        decimal m_Qty = 0;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get { return m_Qty; }
            set
            {
                m_Qty = value;
                RaisePropertyChanged(() => Qty);
            }
        }
        decimal m_MaxQty = 0;
        /// <summary>
        /// 最大数量
        /// </summary>
        public decimal MaxQty
        {
            get { return m_MaxQty; }
            set
            {
                m_MaxQty = value;
                RaisePropertyChanged(() => MaxQty);
            }
        }
        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }
        
        #endregion

        #region 自定义方法
        /// <summary>
        /// Works the same way as the project-return constructor: both quantities take qty, and
        /// HandCardNo takes the argument even if it is null, replacing the "" initializer.
        /// </summary>
        public RoomReturnProcutViewModel(string roomName, string productName, string handCardNo,decimal qty)
        {
            RoomName = roomName;
            ProductName = productName;
            HandCardNo = handCardNo;
            Qty = qty;
            MaxQty = qty;
        }
        /// <summary>
        /// 确定操作
        /// </summary>
        private void ActionOkCommand()
        {
             _OkcloseAction();
        }
        #endregion
    }
    /// <summary>
    /// 通过卡号发钟
    /// </summary>
    public class RoomSendTechnicianByCardModeViewModel : RoomSendTechnicianViewModel
    {
        /// <summary>
        /// Passes every argument unchanged to the base constructor; handcardinfo defaults to null
        /// and isHandCardMode to false.
        /// </summary>
        public RoomSendTechnicianByCardModeViewModel(Action close, t_room_infoDto room, t_handcard_infoDto handcardinfo = null, bool isHandCardMode = false)
            : base(close, room, handcardinfo, isHandCardMode)
        {
        }


    }

}
