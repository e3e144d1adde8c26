/*
 * Keeps one room's record together with the display state derived from it, and many setters raise
 * a change notification through RaisePropertyChanged so a WPF view bound to the object refreshes.
 * Setters cascade: assigning RoomDetailsList or SourceRoomDetailsList runs DisplayTName, which
 * sets DActualPrice, TotalCount and TechnicianName, and DActualPrice then formats ActualPrice.
 * Charging time flows from pricinglist through UpdatePricingminss into pricingminss. That setter
 * lazily creates a one-second System.Timers.Timer and sets ChargingTime, and each tick changes
 * ChargingTime, which rebuilds ChargingTimeDisplay and calls RefreshTimerExpired to fire the
 * reminder and close-light callbacks. Setters read other fields at the moment they run, so order
 * matters: set SystemDateTime and pricingflag before pricinglist, roomid before roomidlist, and
 * roomstatus before wxopenpricingtime.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using Model.Attributes;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using Models.WebApiDto;

namespace Models.DtoModels
{
    /// <summary>
    /// 房间信息表
    /// </summary>
    [Model.Attributes.Table("t_room_info")]
    [Serializable]
    public class t_room_infoDto
        : BaseModel
    {
        #region 系统属性
        /// <summary>
        /// 当前服务器时间
        /// </summary>
        public DateTime SystemDateTime { get; set; }
        #endregion

        #region 服务-大厅布局

        /// <summary>
        /// 房间按摩项目
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 房间服务信息表ID
        /// </summary>
        public int sid { get; set; }

        #endregion

        #region 新电控
        /// <summary>
        /// 床位信息表ID
        /// </summary>
        public int bsid { get; set; }

        /// <summary>
        /// 光控箱编号
        /// </summary>
        private string m_lampnum = "0";
        /// <summary>
        /// 光控箱编号
        /// </summary>
        public string lampnum
        {
            // The backing field starts at "0", so an unassigned box number reads as "0" rather
            // than null.
            get { return m_lampnum; }
            set { m_lampnum = value; RaisePropertyChanged("lampnum"); }
        }

        /// <summary>
        /// 光控箱口号
        /// </summary>
        private string m_lampport = "0";
        /// <summary>
        /// 光控箱口号
        /// </summary>
        public string lampport
        {
            // Like lampnum, this starts at "0" until a value is assigned.
            get { return m_lampport; }
            set { m_lampport = value; RaisePropertyChanged("lampport"); }
        }

        /// <summary>
        /// 灯光开启时间
        /// </summary>
        public DateTime? openlighttime { get; set; }


        /// <summary>
        /// 灯光关闭时间
        /// </summary>
        public DateTime? closelighttime { get; set; }


        /// <summary>
        ///开灯
        /// </summary>
        public int hasopenflag { get; set; }


        /// <summary>
        ///关灯
        /// </summary>
        public int hascloseflag { get; set; }
        #endregion

        #region 标准属性
        /// <summary>
        /// The roomidlist setter compares each entry's roomid against this value, so assign it
        /// before roomidlist.
        /// </summary>
        public string roomid { get; set; }

        private string m_name;
        public string name
        {
            get { return m_name; }
            set { m_name = value; RaisePropertyChanged("name"); }
        }

        public string roomtypeid { get; set; }

        public string roomtypename { get; set; }

        public string floorid { get; set; }

        /// <summary>
        /// The BedList setter overwrites this whenever it receives a non-null list, so a direct
        /// assignment lasts only until the next BedList assignment.
        /// </summary>
        private int m_bedqty;
        public int bedqty
        {
            get { return m_bedqty; }
            set { m_bedqty = value; RaisePropertyChanged("bedqty"); }
        }

        private decimal m_guestqty;
        public decimal guestqty
        {
            get { return m_guestqty; }
            set { m_guestqty = value; RaisePropertyChanged("guestqty"); }
        }

        public decimal startamt { get; set; }

        public string locknum { get; set; }

        public string ctnum { get; set; }

        private int m_roomstatus;
        public int roomstatus
        {
            get { return m_roomstatus; }
            set
            {
                // Every status assignment resets isupflag to 0, even when the status value does
                // not change.
                m_roomstatus = value;
                isupflag = 0;
                // Status 4 shows the RoomJFGNVisibility element. Any other status hides it and
                // clears IsTimerExpired, so an expiry from a previous session does not carry over.
                // This also undoes the Visible that the wxopenpricingtime setter sets for status
                // 5, so assign roomstatus before wxopenpricingtime.
                if (value == 4)
                {
                    RoomJFGNVisibility = Visibility.Visible;
                }
                else
                {
                    RoomJFGNVisibility = Visibility.Collapsed;
                    IsTimerExpired = false;
                }
                RaisePropertyChanged("roomstatus");
            }
        }

        /// <summary>
        /// Starts Collapsed. It is changed only by the roomstatus and wxopenpricingtime setters.
        /// </summary>
        private Visibility m_RoomJFGNVisibility = Visibility.Collapsed;
        public Visibility RoomJFGNVisibility
        {
            get { return m_RoomJFGNVisibility; }
            set
            { m_RoomJFGNVisibility = value; RaisePropertyChanged("RoomJFGNVisibility"); }
        }

        public int? status { get; set; }

        /// <summary>
        /// 离线临时字段
        /// </summary>
        public int isupflag { get; set; }

        /// <summary>
        /// Display text that is normally written by the DActualPrice setter, so a direct assignment
        /// is replaced the next time DActualPrice is set.
        /// </summary>
        private string m_ActualPrice;
        /// <summary>
        /// 实时计费金额
        /// </summary>
        public string ActualPrice
        {
            get { return m_ActualPrice; }
            set
            {
                m_ActualPrice = value;

                RaisePropertyChanged("ActualPrice");
            }
        }

        private decimal m_DActualPrice;
        /// <summary>
        /// 实时计费金额
        /// </summary>
        public decimal DActualPrice
        {
            get { return m_DActualPrice; }
            set
            {
                m_DActualPrice = value;
                // When the selected skin has currentBillingAmount set, the room fee is added into
                // the shown amount. For example, DActualPrice 12.5 with RoomFeeamt 30 gives
                // "￥42.50". The sum is taken only at this moment, so changing RoomFeeamt or
                // SelectRoomCardSkin later does not refresh ActualPrice until DActualPrice is
                // assigned again.
                if (SelectRoomCardSkin != null && SelectRoomCardSkin.currentBillingAmount == true)
                {
                    this.ActualPrice = "￥" + (value + this.RoomFeeamt).ToString("#0.00");
                }
                else if (this.RoomDetailsList == null || (this.RoomDetailsList.Count == 0 && value == decimal.Zero))
                {
                    // The text is blank when there is no detail list, or when the list is empty
                    // and the amount is zero. A non-empty list whose total is 0 still shows
                    // "￥0.00".
                    this.ActualPrice = "";
                }
                else
                {
                    // The format "#0.00" always gives two decimals and at least one integer digit,
                    // so 0.5 becomes "￥0.50".
                    this.ActualPrice = "￥" + value.ToString("#0.00");
                }


                RaisePropertyChanged("DActualPrice");
            }
        }

        private decimal m_RoomFeeamt;
        /// <summary>
        /// 房费
        /// </summary>
        public decimal RoomFeeamt
        {
            get { return m_RoomFeeamt; }
            set
            {
                m_RoomFeeamt = value;
                // Zero and negative fees display as blank text, while 30 displays as "￥30.00". The
                // raw value stays in RoomFeeamt for the DActualPrice sum.
                if (value <= 0)
                {
                    this.DisplayRoomFeeamt = "";
                }
                else
                {
                    this.DisplayRoomFeeamt = "￥" + value.ToString("#0.00");
                }
                RaisePropertyChanged("RoomFeeamt");
            }
        }

        private string m_DisplayRoomFeeamt;
        /// <summary>
        /// 展示时候
        /// </summary>
        public string DisplayRoomFeeamt
        {
            get { return m_DisplayRoomFeeamt; }
            set
            {
                m_DisplayRoomFeeamt = value;
                RaisePropertyChanged("DisplayRoomFeeamt");
            }
        }

        private string m_TotalCount;
        /// <summary>
        /// 下单总数
        /// </summary>
        public string TotalCount
        {
            get { return m_TotalCount; }
            set
            {
                // A count of "0", which DisplayTName produces when all Count values sum to zero,
                // is stored as blank text. Any other string is stored as given.
                if (value == "0")
                {
                    m_TotalCount = "";
                }
                else
                {
                    m_TotalCount = value;
                }

                RaisePropertyChanged("TotalCount");
            }
        }

        private ObservableCollection<RoomDetailsDto> m_RoomDetailsList;
        public ObservableCollection<RoomDetailsDto> RoomDetailsList
        {
            get { return m_RoomDetailsList; }
            set
            {
                // The list is stored before DisplayTName runs because the DActualPrice setter
                // reached from there tests RoomDetailsList to decide whether the price is blank.
                m_RoomDetailsList = value;

                DisplayTName(value);
                RaisePropertyChanged("RoomDetailsList");
            }
        }
        /// <summary>
        /// 显示员工
        /// </summary>
        /// <param name="value"></param>
        public void DisplayTName(ObservableCollection<RoomDetailsDto> value)
        {
            // A null list leaves price, count and technician text exactly as they were.
            if (value != null)
            {
                #region 

                // The amount is recomputed only when the room has no group of linked rooms
                // (roomidlist null or with at most one entry), or when
                // CheckParameter.TwinroomsShowAmt is 0. Otherwise DActualPrice keeps its previous
                // value. For example, rows with ActualPrice 50 (IsGiving false) and 20 (IsGiving
                // true) give 50.
                if (roomidlist == null || roomidlist.Count <= 1 || CheckParameter.TwinroomsShowAmt == 0)
                {
                    DActualPrice = value.Where(i => i.IsGiving == false).Sum(I => I.ActualPrice);
                }

                // Count is summed over every row, including given rows. A zero total becomes blank
                // text through the TotalCount setter.
                TotalCount = value.Sum(i => i.Count).ToString();

                // Only rows with type 0 supply the technician text. When POSpcusercodeShow is 1 it
                // uses tcode, otherwise it uses Technician.
                if (value.Where(i => i.type == 0).Count() == 1)
                {
                    if (POSpcusercodeShow == 1)
                    {
                        TechnicianName = value.Where(i => i.type == 0).FirstOrDefault().tcode;
                    }
                    else
                    {
                        TechnicianName = value.Where(i => i.type == 0).FirstOrDefault().Technician;
                    }
                }
                else if (value.Where(i => i.type == 0).Count() > 1)
                {
                    // With several type-0 rows, rows whose projectId equals either listed id are
                    // left out and the rest are joined with commas, for example "A01,A02". The
                    // single-row branch above does not apply this projectId filter.
                    if (POSpcusercodeShow == 1)
                    {
                        TechnicianName = string.Join(",", value.Where(i => i.type == 0 && i.projectId != "00000000000000000001" && i.projectId != "00000000000000000002").Select(i => i.tcode));
                    }
                    else
                    {
                        TechnicianName = string.Join(",", value.Where(i => i.type == 0 && i.projectId != "00000000000000000001" && i.projectId != "00000000000000000002").Select(i => i.Technician));
                    }
                }
                else
                {
                    // A list with no type-0 rows clears the technician text.
                    TechnicianName = "";
                }
                #endregion
            }
        }

        /// <summary>
        /// Starts as an empty collection. Its setter also runs DisplayTName, so price, count and
        /// technician reflect whichever of the two detail lists was assigned last. The blank-price
        /// test inside DActualPrice still looks at RoomDetailsList, not at this list.
        /// </summary>
        private ObservableCollection<RoomDetailsDto> m_SourceRoomDetailsList = new ObservableCollection<RoomDetailsDto>();
        public ObservableCollection<RoomDetailsDto> SourceRoomDetailsList
        {
            get { return m_SourceRoomDetailsList; }
            set
            {
                m_SourceRoomDetailsList = value;
                DisplayTName(value);
                RaisePropertyChanged("SourceRoomDetailsList");
            }
        }

        /// <summary>
        /// Starts as an empty collection rather than null, so bindings can read it before any
        /// assignment.
        /// </summary>
        private ObservableCollection<RoomInfoDetailsDto> m_RoomInfoDetailsDtoList = new ObservableCollection<RoomInfoDetailsDto>();
        /// <summary>
        /// 订单信息明细
        /// </summary>
        public ObservableCollection<RoomInfoDetailsDto> RoomInfoDetailsDtoList
        {
            get { return m_RoomInfoDetailsDtoList; }
            set { m_RoomInfoDetailsDtoList = value; RaisePropertyChanged("RoomInfoDetailsDtoList"); }
        }


        private List<t_sale_serviceDto> m_SourceRoomServiceList;
        public List<t_sale_serviceDto> SourceRoomServiceList
        {
            get { return m_SourceRoomServiceList; }
            set
            {
                m_SourceRoomServiceList = value;

                RaisePropertyChanged("SourceRoomServiceList");
            }
        }

        private ObservableCollection<t_sale_serviceDto> m_ServiceList;
        public ObservableCollection<t_sale_serviceDto> ServiceList
        {
            get { return m_ServiceList; }
            set
            {
                m_ServiceList = value;

                RaisePropertyChanged("ServiceList");
            }
        }

        private ObservableCollection<t_room_bedDto> m_BedList;
        public ObservableCollection<t_room_bedDto> BedList
        {
            get { return m_BedList; }
            set
            {
                m_BedList = value;
                // A null list leaves bedqty unchanged. Otherwise bedqty becomes the number of beds
                // whose bedstatus is not 2, so statuses {0, 1, 2} give 2.
                if (value != null)
                {
                    bedqty = value.Where(i => i.bedstatus != 2).Count();
                }

                RaisePropertyChanged("BedList");
            }
        }
        private DateTime? m_OpenRoomDateTime;
        /// <summary>
        /// 开房时间
        /// </summary>
        public DateTime? OpenRoomDateTime
        {
            get { return m_OpenRoomDateTime; }
            set
            {
                m_OpenRoomDateTime = value; RaisePropertyChanged("OpenRoomDateTime");
            }
        }

        private string m_TechnicianName;
        /// <summary>
        /// 技师编号/姓名
        /// </summary>
        public string TechnicianName
        {
            get { return m_TechnicianName; }
            set { m_TechnicianName = value; RaisePropertyChanged("TechnicianName"); }
        }


        private ObservableCollection<AlRoomDto> m_roomidlist;
        /// <summary>
        /// 关并其他房间编号
        /// </summary>
        public ObservableCollection<AlRoomDto> roomidlist
        {
            get { return m_roomidlist; }
            set
            {
                m_roomidlist = value;
                // Shows the twin-room indicator when at least one entry names a room other than
                // this one. This setter only turns the indicator on: a later list holding only
                // this room, or a null list, leaves it Visible. The number of entries also decides
                // whether DisplayTName recomputes the amount.
                if (value != null && value.Count(i => i.roomid != this.roomid) > 0)
                {
                    IsTwinRoomsVisibilitity = Visibility.Visible;
                }
                RaisePropertyChanged("roomidlist");
            }
        }

        private ObservableCollection<AlRoomDto> m_DispalyRoomidlist;

        /// <summary>
        /// Starts Collapsed and is only switched to Visible by the roomidlist setter.
        /// </summary>
        private Visibility m_IsTwinRoomsVisibilitity = Visibility.Collapsed;

        public Visibility IsTwinRoomsVisibilitity
        {
            get { return m_IsTwinRoomsVisibilitity; }
            set
            {
                m_IsTwinRoomsVisibilitity = value;
                RaisePropertyChanged("IsTwinRoomsVisibilitity");
            }
        }
        public ObservableCollection<AlRoomDto> DispalyRoomidlist
        {
            get { return m_DispalyRoomidlist; }
            set
            {
                m_DispalyRoomidlist = value;
                RaisePropertyChanged("DispalyRoomidlist");
            }
        }

        /// <summary>
        /// 是否显示当前关联房间
        /// </summary>
        private Visibility m_AlRoomVisibility;
        /// <summary>
        /// 是否显示当前关联房间
        /// </summary>
        public Visibility AlRoomVisibility
        {
            // Its backing field has the default Visibility value, which is Visible, unlike most
            // visibility fields here that start Collapsed.
            get { return m_AlRoomVisibility; }
            set { m_AlRoomVisibility = value; RaisePropertyChanged("AlRoomVisibility"); }
        }



        private ObservableCollection<t_about_masterDto> m_AboutMasterList;
        /// <summary>
        /// 操作职位
        /// </summary>
        public ObservableCollection<t_about_masterDto> AboutMasterList
        {
            get { return m_AboutMasterList; }
            set { m_AboutMasterList = value; RaisePropertyChanged("AboutMasterList"); }
        }




        private int m_nightflag;
        public int nightflag
        {
            get { return m_nightflag; }
            // RestTest is also raised because its text is computed from nightflag.
            set { m_nightflag = value; RaisePropertyChanged("nightflag"); RaisePropertyChanged("RestTest"); }
        }
        public string RestTest
        {
            get
            {
                // CheckParameter.chescardflag 1 selects the "台" wording and any other value
                // selects the "房" wording. Within each branch, nightflag 1 gives the cancel label.
                if (CheckParameter.chescardflag == 1)
                {
                    if (nightflag == 1)
                    {
                        return "取消过夜台";
                    }
                    return "过夜台";

                }
                else
                {
                    if (nightflag == 1)
                    {
                        return "取消过夜房";
                    }
                    return "过夜房";
                }
            }
            set
            {
                // The assigned value is discarded. Assigning anything only raises a notification
                // so bindings read the getter again, for example after CheckParameter.chescardflag
                // changes.
                RaisePropertyChanged("RestTest");
            }
        }
        /// <summary>
        /// 卡皮肤
        /// </summary>
        private t_appearancesettingDto m_SelectRoomCardSkin;
        /// <summary>
        /// 卡皮肤
        /// </summary>
        public t_appearancesettingDto SelectRoomCardSkin
        {
            get { return m_SelectRoomCardSkin; }
            // The DActualPrice setter reads this skin, but changing it does not reformat
            // ActualPrice until DActualPrice is set again.
            set { m_SelectRoomCardSkin = value; RaisePropertyChanged("SelectRoomCardSkin"); }
        }






        /// <summary>
        /// 会员编号 
        /// </summary>
        public string vipno { get; set; }
        #region RTB宽计时方式
        /// <summary>
        /// This visibility and the others in this region start Collapsed. They are switched by the
        /// pricingmodeflag, modetype, ChargingTime and pricingminss setters.
        /// </summary>
        private Visibility m_ChargeStartVisibility = Visibility.Collapsed;
        /// <summary>
        /// 开始计时按钮
        /// </summary>
        public Visibility ChargeStartVisibility
        {
            get { return m_ChargeStartVisibility; }
            set
            { m_ChargeStartVisibility = value; RaisePropertyChanged("ChargeStartVisibility"); }
        }

        private Visibility m_FixedDurationVisibility = Visibility.Collapsed;
        public Visibility FixedDurationVisibility
        {
            get { return m_FixedDurationVisibility; }
            set
            { m_FixedDurationVisibility = value; RaisePropertyChanged("FixedDurationVisibility"); }
        }

        private Visibility m_ChargePauseCommandVisibility = Visibility.Collapsed;
        /// <summary>
        /// 暂停
        /// </summary>
        public Visibility ChargePauseCommandVisibility
        {
            get { return m_ChargePauseCommandVisibility; }
            set { m_ChargePauseCommandVisibility = value; RaisePropertyChanged("ChargePauseCommandVisibility"); }
        }

        private Visibility m_ChargeEndCommandVisibility = Visibility.Collapsed;
        /// <summary>
        /// 结束计时
        /// </summary>
        public Visibility ChargeEndCommandVisibility
        {
            get { return m_ChargeEndCommandVisibility; }
            set { m_ChargeEndCommandVisibility = value; RaisePropertyChanged("ChargeEndCommandVisibility"); }
        }

        private Visibility m_ChargeProceedCommandVisibility = Visibility.Collapsed;
        /// <summary>
        /// 继续计时按钮
        /// </summary>
        public Visibility ChargeProceedCommandVisibility
        {
            get { return m_ChargeProceedCommandVisibility; }
            set { m_ChargeProceedCommandVisibility = value; RaisePropertyChanged("ChargeProceedCommandVisibility"); }
        }

        private Visibility m_ChargeTextVisibility = Visibility.Collapsed;
        /// <summary>
        /// 倒计时文字
        /// </summary>
        public Visibility ChargeTextVisibility
        {
            get { return m_ChargeTextVisibility; }
            set { m_ChargeTextVisibility = value; RaisePropertyChanged("ChargeTextVisibility"); }
        }

        private int m_ChargingTime;
        /// <summary>
        /// 房费计时时间/秒数
        /// </summary>
        public int ChargingTime
        {
            get { return m_ChargingTime; }
            set
            {
                m_ChargingTime = value;


                // In mode "4" every ChargingTime change forces pause and end to show and hides
                // start, reminder settings, countdown text and period countdown. Because the timer
                // writes ChargingTime each second, these values are reapplied on every tick in
                // that mode.
                if (!string.IsNullOrWhiteSpace(this.modetype) && this.modetype.Equals("4"))
                {
                    this.PeriodCountDownVisibility = Visibility.Collapsed;
                    this.ChargeStartVisibility = Visibility.Collapsed;
                    this.ChargePauseCommandVisibility = Visibility.Visible;
                    this.ChargeEndCommandVisibility = Visibility.Visible;
                    this.ReminderSettingsVisibility = Visibility.Collapsed;
                    this.ChargeTextVisibility = Visibility.Collapsed;
                }

                // 赋值计时时间
                TimeSpan ts = new TimeSpan(0, 0, value);
                // Whole days are folded into the hour count so the display never wraps at 24
                // hours.
                int hour = 0;
                if (ts.Days > 0)
                {
                    hour = ts.Days * 24;
                }
                // For example, 90061 seconds is 1 day 1:01:01, so hour is 24 and the text is
                // "25:1:1". The parts are not zero-padded.
                this.ChargingTimeDisplay = (hour + ts.Hours).ToString() + ":" + ts.Minutes.ToString() + ":" + ts.Seconds.ToString();
                // The expiry and callback check runs after every change, including each timer
                // tick.
                this.RefreshTimerExpired();
                // Raises notifications for the start and end charging-time bindings so they are
                // read again alongside the new elapsed time.
                RaisePropertyChanged("StartChargingTime");
                RaisePropertyChanged("EndChargingTime");
            }
        }

        /// <summary>
        /// 刷新倒计时结束状态
        /// </summary>
        public void RefreshTimerExpired()
        {
            // This check runs only for modes other than "4". In mode "4" the Elapsed handler
            // counts down and stops the timer itself.
            if (string.IsNullOrWhiteSpace(this.modetype) || !this.modetype.Equals("4"))
            {
                // The division is decimal, so the equality holds only on an exact minute. With
                // Duration 60 the close-light callback fires at ChargingTime 3600 and receives
                // this room. The next tick gives 60.0166, so it fires once per pass through that
                // second.
                if ((ChargingTime / 60m) == m_Duration && this.TimingAutoCloseLightFlag == 1)
                {
                    ActionRoomCloseLight?.Invoke(this);
                }

                // With Duration 60 and LeadTime 5 this matches at ChargingTime 3300. The reminder
                // callback needs TimingReminderFlag 1, but IsTimerExpired is set whether or not
                // the reminder runs.
                if ((ChargingTime / 60m) == (m_Duration - m_LeadTime))
                {
                    if (this.TimingReminderFlag == 1)
                    {
                        ActionRoomKeepTime?.Invoke();
                    }
                    this.IsTimerExpired = true;
                }
                else if (pricingflag == 1 && Duration > 0 && ((ChargingTime / 60m) >= (m_Duration - m_LeadTime)))
                {
                    // This covers counting that starts beyond the reminder point, for example a
                    // pricinglist restore at 3400 seconds, where the exact match never happens. It
                    // applies only while pricingflag is 1 and Duration is positive.
                    this.IsTimerExpired = true;
                }
            }
        }

        /// <summary>
        /// Both callbacks are invoked from RefreshTimerExpired. When a timer tick triggers them
        /// they run on a thread-pool thread, because the timer's Elapsed event is raised there when
        /// no SynchronizingObject is set.
        /// </summary>
        public Action ActionRoomKeepTime { get; set; }
        public Action<t_room_infoDto> ActionRoomCloseLight { get; set; }

        private DateTime m_StartChargingTime;
        /// <summary>
        /// 计费开始时间
        /// </summary>
        public DateTime StartChargingTime
        {
            get { return m_StartChargingTime; }
            set
            {
                m_StartChargingTime = value; RaisePropertyChanged("StartChargingTime");
            }
        }



        private string m_ChargingTimeDisplay;
        /// <summary>
        /// 房费计时时间
        /// </summary>
        public string ChargingTimeDisplay
        {
            get { return m_ChargingTimeDisplay; }
            set { m_ChargingTimeDisplay = value; RaisePropertyChanged("ChargingTimeDisplay"); }
        }

        private string m_TimingConditionText;
        /// <summary>
        /// 计时状态说明
        /// </summary>
        public string TimingConditionText
        {
            get { return m_TimingConditionText; }
            set { m_TimingConditionText = value; RaisePropertyChanged("TimingConditionText"); }
        }

        private int m_pricingmodeflag;
        /// <summary>
        /// 启动计费
        /// </summary>
        public int pricingmodeflag
        {
            get { return m_pricingmodeflag; }
            set
            {
                m_pricingmodeflag = value;
                if (value == 1)
                {
                    // With value 1, the start button appears only when a mode is set,
                    // wxopenpricingtime is null and pricingflag is not 1. The fixed-duration
                    // button appears only for mode "3" with pricingflag not 1. If these conditions
                    // fail, nothing in this branch collapses the buttons, so an earlier Visible
                    // stays.
                    if (!string.IsNullOrWhiteSpace(modetype))
                    {
                        if (this.wxopenpricingtime == null && this.pricingflag != 1)
                        {
                            this.ChargeStartVisibility = Visibility.Visible;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(this.modetype) && this.modetype.Equals("3") && this.pricingflag != 1)
                        this.FixedDurationVisibility = Visibility.Visible;
                }
                else
                {
                    // Any value other than 1 hides both the start and the fixed-duration buttons.
                    this.FixedDurationVisibility = this.ChargeStartVisibility = Visibility.Collapsed;
                }
                RaisePropertyChanged("pricingmodeflag");
            }
        }

        /// <summary>
        /// Despite its summary, value 1 is treated as running: pricingminss starts the timer only
        /// for 1, and UpdatePricingminss sets 1 for a single open start. Assigning it raises no
        /// notification.
        /// </summary>
        private int m_pricingflag ;
        /// <summary>
        /// 是否暂停计费
        /// </summary>
        public int pricingflag
        {
            get
            {
                return m_pricingflag;
            }
            set
            {
                m_pricingflag = value;
            }
        }

        /// <summary>
        /// 计费与否
        /// </summary>
        public Visibility JFFSVisibility
        {
            get
            {
                // Derived from pricingflag on every read. Because pricingflag raises nothing,
                // assign any value to JFFSVisibility to make bindings read it again.
                return pricingflag == 1 ? Visibility.Visible : Visibility.Collapsed;
            }
            set
            {
                RaisePropertyChanged("JFFSVisibility");
            }
        }

        /// <summary>
        /// 1是显示代码，否则显示名称
        /// </summary>
        public int POSpcusercodeShow { get; set; }

        private List<DateTime> m_pricinglist;
        /// <summary>
        /// 计费区间
        /// </summary>
        public List<DateTime> pricinglist
        {
            get { return m_pricinglist; }
            set
            {
                // The list is stored first and then converted to elapsed seconds. Set
                // SystemDateTime and pricingflag beforehand, because UpdatePricingminss reads
                // both.
                m_pricinglist = value;
                UpdatePricingminss(value);
                RaisePropertyChanged("StartChargingTime");
                RaisePropertyChanged("EndChargingTime");
            }
        }


        public void UpdatePricingminss(List<DateTime> value)
        {
            // A non-empty list takes its first entry as the charging start time.
            if (value != null && value.Count > 0)
            {
                this.StartChargingTime = value.FirstOrDefault();
            }
            if (value != null && value.Count == 1)
            {
                DateTime t = value.FirstOrDefault();
                TimeSpan ts = SystemDateTime - t;
                this.pricingflag = 1;
                // A single entry is an open interval: seconds from it to SystemDateTime, with
                // pricingflag forced to 1. Zero is raised to 1 so the pricingminss setter, which
                // acts only on positive values, still starts the timer. For example, 10:00 with
                // SystemDateTime 10:02:30 gives 150.
                this.pricingminss = ((int)ts.TotalSeconds == 0 ? 1 : (int)ts.TotalSeconds);
            }
            else if (value != null && value.Count > 1)
            {
                DateTime? valuetime1 = null;
                DateTime? valuetime2 = null;
                // Resetting to 0 only stores the value, because the setter ignores non-positive
                // values.
                this.pricingminss = 0;
                for (int i = 0; i < value.Count; i++)
                {
                    // Even indices are starts and odd indices are ends, and each odd index closes
                    // a pair with the previous entry. Every running total passes through the
                    // pricingminss setter, so ChargingTime and the buttons update once per pair
                    // and the final value wins.
                    if (i % 2 == 0)
                    {
                        valuetime1 = value[i];
                    }
                    if (i % 2 != 0)
                    {
                        valuetime2 = value[i];
                        if (valuetime1 != null && valuetime2 != null)
                        {
                            this.pricingminss = this.pricingminss + (int)(valuetime2 - valuetime1).Value.TotalSeconds;
                        }
                    }
                }
                // 判断是否最后一条开始计时
                if (this.pricingflag == 1)
                {
                    // While running, the seconds from the last entry to SystemDateTime are added,
                    // whatever that entry's index. For example, [10:00, 10:30, 11:00] at 11:10
                    // with pricingflag 1 gives 1800 + 600 = 2400. pricingflag here is its previous
                    // value, because this branch does not set it.
                    DateTime t = value.LastOrDefault();
                    TimeSpan ts = SystemDateTime - t;
                    this.pricingminss = this.pricingminss + (int)ts.TotalSeconds;
                }
            }
        }


        private int m_pricingminss;
        /// <summary>
        /// 房间累计计费时间
        /// </summary>
        public int pricingminss
        {
            get
            {
                return m_pricingminss;
            }
            set
            {
                m_pricingminss = value;
                // Values of zero or below are only stored: the timer is not stopped and no button
                // changes.
                if (value > 0)
                {
                    // 开启倒计时主进程
                    if (DateTimedispatcherTimer == null)
                    {
                        // Creates the timer on first need only, so one timer per room is reused.
                        // The setup matches StartTiming, with a 1000 ms interval so each Elapsed
                        // event is one second of ChargingTime.
                        DateTimedispatcherTimer = new System.Timers.Timer();
                        DateTimedispatcherTimer.Elapsed += DateTimedispatcherTimer_Elapsed;
                        DateTimedispatcherTimer.Interval = 1000;
                    }
                    // 设置计时时间
                    this.ChargingTime = value;
                    // 设置计时时间框可见
                    this.ChargeStartVisibility = Visibility.Collapsed;
                    // Shows the running-timer controls. The pause/proceed pair is then chosen by
                    // pricingflag below.
                    this.ChargePauseCommandVisibility = Visibility.Visible;
                    this.ChargeEndCommandVisibility = Visibility.Visible;
                    this.ChargeTextVisibility = Visibility.Visible;
                    this.ReminderSettingsVisibility = Visibility.Visible;

                    // pricingflag 1 starts ticking. Any other value shows the proceed button and
                    // leaves the timer as it is, so an already running timer is not stopped here.
                    if (pricingflag == 1)
                    {
                        this.ChargePauseCommandVisibility = Visibility.Visible;
                        this.ChargeProceedCommandVisibility = Visibility.Collapsed;
                        this.TimingConditionText = "（计时中）";
                        DateTimedispatcherTimer.Start();
                    }
                    else
                    {
                        this.ChargePauseCommandVisibility = Visibility.Collapsed;
                        this.ChargeProceedCommandVisibility = Visibility.Visible;
                        this.TimingConditionText = "（暂停中）";
                    }
                }
            }
        }

        /// <summary>
        /// 计费具体时间计时
        /// </summary>
        private void DateTimedispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.ChargingTime += 1;
        }
        private void DateTimedispatcherTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Mode "4" counts down and stops the timer once ChargingTime reaches 0 or below; for
            // example, 1 becomes 0 and the timer stops. Other modes count up with no upper limit,
            // and the ChargingTime setter handles expiry. This handler runs on a thread-pool
            // thread, as do the setters it triggers.
            if (!string.IsNullOrWhiteSpace(this.modetype) && this.modetype.Equals("4"))
            {
                this.ChargingTime -= 1;
                if (this.ChargingTime <= 0)
                {
                    this.DateTimedispatcherTimer.Stop();
                    return;
                }
            }
            else
            {
                this.ChargingTime += 1;
            }
        }
        /// <summary>
        /// 开始计费
        /// </summary>
        public void StartTiming()
        {
            // Creates the timer the same way as the pricingminss setter, so timing can start
            // before any positive pricingminss is assigned.
            if (DateTimedispatcherTimer == null)
            {
                DateTimedispatcherTimer = new System.Timers.Timer();
                DateTimedispatcherTimer.Elapsed += DateTimedispatcherTimer_Elapsed;
                DateTimedispatcherTimer.Interval = 1000;
            }
            DateTimedispatcherTimer.Start();
        }

        /// <summary>
        /// 暂停计费
        /// </summary>
        public void PauseTiming()
        {
            // The timer must already exist, created by StartTiming or a positive pricingminss.
            // Calling this first throws NullReferenceException.
            DateTimedispatcherTimer.Stop();
        }

        /// <summary>
        /// 继续计费
        /// </summary>
        public void ProceedTiming()
        {
            // Has the same precondition as PauseTiming. Starting an already running timer leaves
            // it running.
            DateTimedispatcherTimer.Start();
        }



        /// <summary>
        /// This one timer is shared by the pricingminss setter, StartTiming, PauseTiming and
        /// ProceedTiming.
        /// </summary>
        private System.Timers.Timer DateTimedispatcherTimer;

        private int m_Duration;
        /// <summary>
        /// 设定时长
        /// </summary>
        public int Duration
        {
            // Compared in minutes against ChargingTime / 60 in RefreshTimerExpired.
            get { return m_Duration; }
            set
            {
                m_Duration = value;
                RaisePropertyChanged("Duration");
            }
        }

        private int m_LeadTime;
        /// <summary>
        /// 提前提示时间
        /// </summary>
        public int LeadTime
        {
            // Minutes before Duration at which RefreshTimerExpired fires the reminder and marks
            // the timer as expired.
            get { return m_LeadTime; }
            set
            {
                m_LeadTime = value;
                RaisePropertyChanged("LeadTime");
            }
        }

        private int m_TimingReminderFlag;
        /// <summary>
        /// 提醒开关
        /// </summary>
        public int TimingReminderFlag
        {
            // Only value 1 lets RefreshTimerExpired invoke ActionRoomKeepTime. IsTimerExpired is
            // still set without it.
            get { return m_TimingReminderFlag; }
            set
            {
                m_TimingReminderFlag = value;
                RaisePropertyChanged("TimingReminderFlag");
            }
        }

        private int m_TimingAutoCloseLightFlag;
        /// <summary>
        /// 自动关灯开关
        /// </summary>
        public int TimingAutoCloseLightFlag
        {
            // Only value 1 lets RefreshTimerExpired invoke ActionRoomCloseLight when ChargingTime
            // reaches Duration.
            get { return m_TimingAutoCloseLightFlag; }
            set
            {
                m_TimingAutoCloseLightFlag = value;
                RaisePropertyChanged("TimingAutoCloseLightFlag");
            }
        }
        #endregion

        #region 宽计时

        private Visibility m_ServiceButtomVisibility;
        /// <summary>
        /// 服务按钮可见性
        /// </summary>
        public Visibility ServiceButtomVisibility
        {
            // Its backing field starts at the default Visibility value, which is Visible.
            get { return m_ServiceButtomVisibility; }
            set { m_ServiceButtomVisibility = value; RaisePropertyChanged("ServiceButtomVisibility"); }
        }

        private DateTime? m_wxopenpricingtime;
        /// <summary>
        /// 微秒计费时间（异步）
        /// </summary>
        public DateTime? wxopenpricingtime
        {
            get { return m_wxopenpricingtime; }
            set
            {
                m_wxopenpricingtime = value;
                // Null hides the related element. A non-null time shows it, and for roomstatus 5
                // also shows RoomJFGNVisibility. This setter raises no change notification for
                // wxopenpricingtime itself. The pricingmodeflag and modetype setters read this
                // value to hide the start button, so assign it before them.
                if (value == null)
                {
                    this.WxopenpricingVisibility = Visibility.Collapsed;
                }
                else
                {
                    if (this.roomstatus == 5)
                    {
                        if (wxopenpricingtime != null)
                        {
                            RoomJFGNVisibility = Visibility.Visible;
                        }
                    }

                    this.WxopenpricingVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 微秒计费时间（异步）
        /// </summary>
        public double? wxopenpricingmin { get; set; }


        private Visibility m_WxopenpricingVisibility;

        /// <summary>
        /// 微秒计费录入时间倒计时
        /// </summary>
        public Visibility WxopenpricingVisibility
        {
            get { return m_WxopenpricingVisibility; }
            set { m_WxopenpricingVisibility = value; RaisePropertyChanged("WxopenpricingVisibility"); }
        }


        private int m_WxopenpricingMinText;
        /// <summary>
        /// 微秒计费时间文本
        /// </summary>
        public int WxopenpricingMinText
        {
            get { return m_WxopenpricingMinText; }
            set { m_WxopenpricingMinText = value; RaisePropertyChanged("WxopenpricingMinText"); }
        }

        /// <summary>
        /// fromroomid来自房间id
        /// </summary>
        public string roomhandcardid { get; set; }


        /// <summary>
        /// 关联手牌卡
        /// </summary>
        public string snnum { get; set; }




        private Visibility m_LFActualPriceVisibility;
        /// <summary>
        /// 显示自定义价格
        /// </summary>
        public Visibility LFActualPriceVisibility
        {
            // Its backing field starts at the default Visibility value, which is Visible.
            get { return m_LFActualPriceVisibility; }
            set
            { m_LFActualPriceVisibility = value; RaisePropertyChanged("LFActualPriceVisibility"); }
        }


        /// <summary>
        /// Starts as "1". Besides the values in the summary, the code branches on "3" for the
        /// fixed-duration button and "4" for the countdown behaviour in ChargingTime,
        /// RefreshTimerExpired and the Elapsed handler.
        /// </summary>
        private string m_modetype = "1";
        /// <summary>
        /// 计费方式 类别：1钟数计费，2酒店计费
        /// </summary>
        public string modetype
        {
            get { return m_modetype; }
            set
            {
                m_modetype = value;
                // Recomputes both buttons from the current pricingflag, pricingmodeflag and
                // wxopenpricingtime. For example, pricingmodeflag 1, pricingflag 0, no wx time and
                // value "3" make both Visible. Unlike the pricingmodeflag setter, this one
                // collapses the buttons when the conditions fail.
                ChargeStartVisibility = (pricingflag == 1 || pricingmodeflag != 1 || wxopenpricingtime != null) ? Visibility.Collapsed : Visibility.Visible;
                FixedDurationVisibility = (value != null && value.Equals("3") && pricingmodeflag == 1 && pricingflag != 1) ? Visibility.Visible : Visibility.Collapsed;

                RaisePropertyChanged("modetype");
            }
        }




        public int nortimeflag { get; set; }

        private PricingRoomAmtDto m_SelectPricingRoomAmt;
        /// <summary>
        /// 选中的计费方式，在点击计费方式时更新改值。
        /// </summary>
        public PricingRoomAmtDto SelectPricingRoomAnt
        {
            get { return m_SelectPricingRoomAmt; }
            set
            {
                // Stored without any change notification, so bindings do not see a new selection
                // until they read the property again.
                m_SelectPricingRoomAmt = value;
            }
        }

        private bool m_IsTimerExpired;
        /// <summary>
        /// 是否倒计时已结束
        /// </summary>
        public bool IsTimerExpired
        {
            get { return m_IsTimerExpired; }
            set
            {
                // RefreshTimerExpired sets this to true, and in this class only a roomstatus other
                // than 4 resets it to false.
                m_IsTimerExpired = value;
                RaisePropertyChanged("IsTimerExpired");
            }
        }



        /// <summary>
        /// 计费方式ID
        /// </summary>
        public string pricingmodeid { get; set; }

        /// <summary>
        /// 计费方式最低消费
        /// </summary>
        public decimal mmin { get; set; }
        #endregion

        #region 实时倒计时计时


        private string m_CountDownSecondDisplayText;
        /// <summary>
        /// 倒计时文字
        /// </summary>
        public string CountDownSecondDisplayText
        {
            get { return m_CountDownSecondDisplayText; }
            set { m_CountDownSecondDisplayText = value; RaisePropertyChanged("CountDownSecondDisplayText"); }
        }

        private Visibility m_ReminderSettingsVisibility = Visibility.Collapsed;
        /// <summary>
        /// 时间设置
        /// </summary>
        public Visibility ReminderSettingsVisibility
        {
            // Shown by a positive pricingminss and hidden on every ChargingTime change in mode
            // "4".
            get { return m_ReminderSettingsVisibility; }
            set { m_ReminderSettingsVisibility = value; RaisePropertyChanged("ReminderSettingsVisibility"); }
        }

        private Visibility m_PeriodCountDownVisibility;
        /// <summary>
        /// 时长倒计时可见性
        /// </summary>
        public Visibility PeriodCountDownVisibility
        {
            get { return m_PeriodCountDownVisibility; }
            set
            {
                // Its backing field starts at the default Visibility value, which is Visible. In
                // mode "4" each ChargingTime change collapses it.
                m_PeriodCountDownVisibility = value;
                RaisePropertyChanged("PeriodCountDownVisibility");
            }
        }

        private Visibility m_RealTimeCountDownVisibility = Visibility.Collapsed;
        /// <summary>
        /// 实时倒计时可见性
        /// </summary>
        public Visibility RealTimeCountDownVisibility
        {
            get { return m_RealTimeCountDownVisibility; }
            set
            {
                // Starts Collapsed, and no code in this class changes it.
                m_RealTimeCountDownVisibility = value;
                RaisePropertyChanged("RealTimeCountDownVisibility");
            }
        }
        #endregion



        private ReplacementChargeDto m_PricingInfo;
        /// <summary>
        /// 计费信息属性
        /// </summary>
        public ReplacementChargeDto PricingInfo
        {
            get { return m_PricingInfo; }
            set { m_PricingInfo = value; RaisePropertyChanged("PricingInfo"); }
        }
        /// <summary>
        /// 是否是返岗
        /// </summary>
        public int returnbillflag { get; set; }


        /// <summary>
        /// 是否是关台
        /// </summary>
        public int modetype4 { get; set; }


        private string m_memo;
        /// <summary>
        /// 房间备注
        /// </summary>
        public string memo
        {
            get { return m_memo; }
            set { m_memo = value; RaisePropertyChanged("memo"); }
        }
        #endregion
    }
}
