/*
 * Holds one staff member's scheduling data for display: identity, counts of each kind of clock,
 * times, paging state, a list of order details, and a large set of Visibility flags that decide
 * which action buttons a view shows. Most properties store into a private field and call
 * RaisePropertyChanged with their own name. A few setters derive other state: endtime and
 * ordertime write the sytime text, IsGiving rewrites IsGivingText, paytype can set IsGiving, pages
 * sets PageVisibility, and SelectUserPGDetails calls Visibility(RoomDetailsDto) to recompute the
 * order buttons. VisibilityStateButtom sets the attendance buttons from an instance's clockflag
 * and tstatus.
 */
using Models.DtoModels;
using System;
using System.Windows;
using System.Collections.ObjectModel;

namespace Models.WebApiDto
{
    /// <summary>
    /// Two properties are written by more than one path: sytime by endtime and ordertime, and
    /// OptionsVisibility by the SelectUserPGDetails setter and by Visibility. The order in which
    /// these are assigned therefore decides the final value.
    /// </summary>
    public class UserInfoDto : NotificationObject
    {
        #region 是否选中技师
        /// <summary>
        /// An auto-property with no notification. VisibilityStateButtom compares it with the int
        /// value of YesNoEnum.否 to choose a fixed button set before it looks at tstatus.
        /// </summary>
        public int clockflag { get; set; }
        #endregion
        #region 员工详情属性
        /// <summary>
        /// 排钟对象ID
        /// </summary>
        private string m_shiftid;
        public string shiftid
        {
            get { return m_shiftid; }
            set
            {
                // Like every notifying setter here, it raises on each assignment, including one
                // that repeats the current value.
                m_shiftid = value;
                this.RaisePropertyChanged("shiftid");
            }
        }

        /// <summary>
        /// 员工号
        /// </summary>
        private string m_code;
        public string code
        {
            get { return m_code; }
            set
            {
                m_code =value;
                this.RaisePropertyChanged("code");
            }
        }

        /// <summary>
        /// 员工姓名
        /// </summary>
        private string m_workname;
        public string workname
        {
            get { return m_workname; }
            set
            {
                m_workname = value;
                this.RaisePropertyChanged("workname");
            }
        }

        /// <summary>
        /// 点钟时间
        /// </summary>
        private DateTime? m_workshift;
        public DateTime? workshift
        {
            get
            {
                return m_workshift;
            }
            set
            {
                m_workshift = value;
                this.RaisePropertyChanged("workshift");
            }
        }

        /// <summary>
        /// 轮钟时间
        /// </summary>
        private DateTime? m_closingtime;
        public DateTime? closingtime
        {
            get
            {
                return m_closingtime;
            }
            set
            {
                m_closingtime = value;
                this.RaisePropertyChanged("closingtime");
            }
        }

        /// <summary>
        /// 轮钟数量
        /// </summary>
        private int m_lunzhongnums;
        /// <summary>
        /// Read by dongdingnum's getter, but this setter raises only "lunzhongnums". A view bound
        /// to dongdingnum sees the new count only after dongdingnum itself is assigned or read
        /// again.
        /// </summary>
        public int lunzhongnums
        {
            get
            {
                return m_lunzhongnums;
            }
            set
            {
                m_lunzhongnums = value;
                this.RaisePropertyChanged("lunzhongnums");
            }
        }

        /// <summary>
        /// 选钟数量
        /// </summary>
        private int m_xuanzhongnums;
        /// <summary>
        /// Feeds dongdingnum1 the same way lunzhongnums feeds dongdingnum, with the same need to
        /// raise dongdingnum1 separately.
        /// </summary>
        public int xuanzhongnums
        {
            get
            {
                return m_xuanzhongnums;
            }
            set
            {
                m_xuanzhongnums = value;
                this.RaisePropertyChanged("xuanzhongnums");
            }

        }

        /// <summary>
        /// 加钟号数量
        /// </summary>
        private int m_addzhongnums;
        public int addzhongnums
        {
            get
            {
                return m_addzhongnums;
            }
            set
            {
                m_addzhongnums = value;
                this.RaisePropertyChanged("addzhongnums");
            }
        }


        /// <summary>
        /// call钟数量
        /// </summary>
        private int m_callzhongnums;
        public int callzhongnums
        {
            get
            {
                return m_callzhongnums;
            }
            set
            {
                m_callzhongnums = value;
                this.RaisePropertyChanged("callzhongnums");
            }
        }


        private int m_spid;
        public int spid
        {
            get
            {
                return m_spid;
            }
            set
            {
                m_spid = value;
                this.RaisePropertyChanged("spid");
            }
        }



       



        /// <summary>
        /// 我的信息用户Id
        /// </summary>
        private string m_userid;

        /// <summary>
        /// 我的息用户Id
        /// </summary>
        public string userid
        {
            get { return m_userid; }
            set { m_userid = value; RaisePropertyChanged("userid"); }
        }

        private int m_sid;
        public int sid
        {
            get { return m_sid; }
            set { m_sid = value; RaisePropertyChanged("sid"); }
        }


        /// <summary>
        /// 打钟状态
        /// </summary>
        private int m_statuid;

        /// <summary>
        /// 打钟状态
        /// </summary>
        public int statuid
        {
            get { return m_statuid; }
            set { m_statuid = value; RaisePropertyChanged("statuid"); }
        }


        /// <summary>
        /// 头像图片
        /// </summary>
        private string m_imgurl;
        public string imgurl
        {
            get { return m_imgurl; }
            set { m_imgurl = value; RaisePropertyChanged("imgurl"); }
        }

        /// <summary>
        /// 房间
        /// </summary>
        private string m_roomname;
        public string roomname
        {
            get { return m_roomname; }
            set { m_roomname = value; RaisePropertyChanged("roomname"); }
        }


        /// <summary>
        /// 帮钟编号(牌号+姓名)
        /// </summary>
        private string m_codeandname;

        /// <summary>
        /// 帮钟编号(牌号+姓名)
        /// </summary>
        public string codeandname
        {
            get { return m_codeandname; }
            set { m_codeandname = value; RaisePropertyChanged("codeandname"); }
        }

        /// <summary>
        /// 服务身份
        /// </summary>
        private string m_servicername;
        public string servicername
        {
            get { return m_servicername; }
            set { m_servicername = value; RaisePropertyChanged("servicername"); }
        }

        /// <summary>
        /// 演示项目
        /// </summary>
        private string m_projectname;
        public string projectname
        {
            get { return m_projectname; }
            set { m_projectname = value; RaisePropertyChanged("projectname"); }
        }

        /// <summary>
        /// 上班时间
        /// </summary>
        private DateTime? m_workdate;

        /// <summary>
        /// 上班时间
        /// </summary>
        public DateTime? workdate
        {
            get { return m_workdate; }
            set { m_workdate = value; RaisePropertyChanged("workdate"); }
        }

        /// <summary>
        /// 性别
        /// </summary>
        private int m_sex;
        public int sex
        {
            get { return m_sex; }
            set { m_sex = value; RaisePropertyChanged("sex"); }
        }


        private string m_iWorkSort;

        /// <summary>
        /// 值越小越靠前
        /// </summary>
        public string iWorkSort
        {
            get { return m_iWorkSort; }
            set { m_iWorkSort = value; RaisePropertyChanged("iWorkSort"); }
        }


        /// <summary>
        /// Nullable int here, while Visibility tests the selected RoomDetailsDto's ctype against
        /// the string "5"; nothing in this class links the two.
        /// </summary>
        private int? m_ctype;
        public int? ctype
        {
            get { return m_ctype; }
            set { m_ctype = value; RaisePropertyChanged("ctype"); }
        }

        /// <summary>
        /// 点钟数量
        /// </summary>
        private decimal m_dianzhongnums;
        /// <summary>
        /// Decimal, so dongdingnum prints any fraction: a value of 2.5 appears with its fraction
        /// rather than rounded.
        /// </summary>
        public decimal dianzhongnums
        {
            get { return m_dianzhongnums; }
            set { m_dianzhongnums = value; RaisePropertyChanged("dianzhongnums"); }
        }


        /// <summary>
        /// 技术等级
        /// </summary>
        private string m_techlevelname;
        public string techlevelname
        {
            get { return m_techlevelname; }
            set { m_techlevelname = value; RaisePropertyChanged("techlevelname"); }
        }


        /// <summary>
        /// isort is a plain auto-property with no notification, separate from the string iWorkSort
        /// above.
        /// </summary>
        public int isort { get; set; }



        /// <summary>
        /// 钟类型
        /// </summary>
        private int m_tstatus;
        /// <summary>
        /// tstatus selects the case in VisibilityStateButtom when clockflag does not match
        /// YesNoEnum.否. Values outside 0 to 6 select no case.
        /// </summary>
        public int tstatus
        {
            get { return m_tstatus; }
            set { 
                m_tstatus = value;
                this.RaisePropertyChanged("tstatus"); 
            
            }
        }



        private string m_techSpecItem;
        public string techSpecItem
        {
            get { return m_techSpecItem; }
            set { m_techSpecItem = value; RaisePropertyChanged("techSpecItem"); }
        }


      

        /// <summary>
        /// 员工佣金
        /// </summary>
        private string m_yycount;

        /// <summary>
        /// 员工佣金
        /// </summary>
        public string yycount
        {
            get { return m_yycount; }
            set { m_yycount = value; RaisePropertyChanged("yycount"); }
        }

        /// <summary>
        /// 员工点单
        /// </summary>
        private string m_ddcount;
        public string ddcount
        {
            get { return m_ddcount; }
            set { m_ddcount = value; RaisePropertyChanged("ddcount"); }
        }

        /// <summary>
        /// Built from dianzhongnums and lunzhongnums on every read; for example, 3 and 2 give "点:3
        /// 轮:2" with three spaces. The setter discards the assigned value and only raises
        /// "dongdingnum", so assigning anything makes bound views read it again.
        /// </summary>
        public string dongdingnum
        {
            get
            {
                return "点:" + dianzhongnums.ToString() + "   轮:" + lunzhongnums.ToString();
            }
            set
            {
                this.RaisePropertyChanged("dongdingnum");
            }

        }
        /// <summary>
        /// Same pattern for the other three counters: xuanzhongnums 1, callzhongnums 0 and
        /// addzhongnums 2 give "选:1 call:0 加:2". Assigning any value only raises "dongdingnum1".
        /// </summary>
        public string dongdingnum1
        {
            get
            {
                return "选:" + xuanzhongnums.ToString() + " call:" + callzhongnums.ToString() + " 加:" + addzhongnums.ToString();
            }
            set
            {
                this.RaisePropertyChanged("dongdingnum1");
            }

        }

        /// <summary>
        /// 结束时间(超时时间)
        /// </summary>
        private DateTime? m_endtime;
        /// <summary>
        /// Storing an end time also rewrites sytime from the gap to DateTime.Now at that moment: a
        /// past end time gives the overdue text and a future one gives the remaining text.
        /// </summary>
        public DateTime? endtime
        {
            get
            {
                return m_endtime;
            }
            set
            {
                m_endtime = value;
                // Reads the just-stored value through the getter. Null skips the block and leaves
                // sytime as it was, for example a waiting text set earlier by ordertime.
                if (endtime.HasValue)
                {

                    // With an end of 10:30 and a current time of 10:45, the gap is -15 minutes, so
                    // this branch runs. At 10:20 the gap is 10, and the else branch gives
                    // "剩余:10′".
                    if ((value.Value - DateTime.Now).TotalMinutes < 0)
                    {
                        // Math.Abs drops the sign and "#0" rounds to a whole number, so a gap of
                        // -14.6 minutes prints "超时:15′".
                        sytime = "超时:" + Math.Abs((value.Value - DateTime.Now).TotalMinutes).ToString("#0")+"′";
                    }
                    else
                    {
                        sytime = "剩余:" + (value.Value - DateTime.Now).TotalMinutes.ToString("#0") + "′";
                    }
                }

                this.RaisePropertyChanged("endtime");
            }
        }


        /// <summary>
        /// 下单时间
        /// </summary>
        private DateTime m_ordertime;
        /// <summary>
        /// Storing the order time fills sytime with a waiting time, but only when no other text is
        /// there yet.
        /// </summary>
        public DateTime ordertime
        {
            get
            {
                return m_ordertime;
            }
            set
            {
                m_ordertime = value;

                // Because of this check, text already set by a non-null endtime is kept. Assigning
                // ordertime first and a non-null endtime after replaces the waiting text instead,
                // and a second ordertime assignment leaves the first waiting text in place.
                if (string.IsNullOrWhiteSpace(sytime))
                {

                    // An order at 10:00 set at 10:20 gives "等待:20′". An order time in the future
                    // gives a negative count such as "等待:-5′".
                    sytime = "等待:" + (DateTime.Now - value).TotalMinutes.ToString("#0") + "′";

                }

                this.RaisePropertyChanged("ordertime");
            }
        }


        /// <summary>
        /// 剩余结束时间
        /// </summary>
        private string m_sytime;
        /// <summary>
        /// Plain text computed when endtime or ordertime is assigned. Nothing here recomputes it as
        /// the clock moves, so it stays fixed until one of those is assigned again or sytime is set
        /// directly.
        /// </summary>
        public string sytime 
        { 
            get 
            {
                return m_sytime; 
            }

            set 
            {
                m_sytime = value; 
                this.RaisePropertyChanged("sytime"); 
            } 
        }

        #endregion

        #region 按钮显示与关闭


        /// <summary>
        /// 显示操作
        /// </summary>
        private Visibility m_OptionsVisibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// Values are written in full as System.Windows.Visibility in expressions, because this
        /// class also has a method named Visibility and the bare name would resolve to that method.
        /// Starts Collapsed; it is set by the SelectUserPGDetails setter and then by Visibility.
        /// </summary>
        public Visibility OptionsVisibility
        {
            get { return m_OptionsVisibility; }
            set
            {
                m_OptionsVisibility = value;
                this.RaisePropertyChanged("OptionsVisibility");
            }
        }

        /// <summary>
        /// 显示"指定"操作
        /// </summary>
        private Visibility m_SZVisibility = System.Windows.Visibility.Collapsed;
        public Visibility SZVisibility
        {
            get { return m_SZVisibility; }
            set
            {
                m_SZVisibility = value;
                this.RaisePropertyChanged("SZVisibility");
            }
        }

        /// <summary>
        /// 显示"选钟"操作
        /// </summary>
        private Visibility m_XZVisibility = System.Windows.Visibility.Collapsed;
        public Visibility XZVisibility
        {
            get { return m_XZVisibility; }
            set
            {
                m_XZVisibility = value;
                this.RaisePropertyChanged("XZVisibility");
            }
        }

        /// <summary>
        /// 显示"加钟"操作
        /// </summary>
        private Visibility m_JZVisibility = System.Windows.Visibility.Collapsed;
        public Visibility JZVisibility
        {
            get { return m_JZVisibility; }
            set
            {
                m_JZVisibility = value;
                this.RaisePropertyChanged("JZVisibility");
            }
        }

        /// <summary>
        /// 显示"特钟"操作
        /// </summary>
        private Visibility m_TZVisibility = System.Windows.Visibility.Collapsed;
        public Visibility TZVisibility
        {
            get { return m_TZVisibility; }
            set
            {
                m_TZVisibility = value;
                this.RaisePropertyChanged("TZVisibility");
            }
        }

        /// <summary>
        /// 显示"推介"操作
        /// </summary>
        private Visibility m_GSJVisibility = System.Windows.Visibility.Collapsed;
        public Visibility GSJVisibility
        {
            get { return m_GSJVisibility; }
            set
            {
                m_GSJVisibility = value;
                this.RaisePropertyChanged("GSJVisibility");
            }
        }


        /// <summary>
        /// 显示"换项目"操作
        /// </summary>
        private Visibility m_HXMVisibility = System.Windows.Visibility.Collapsed;
        public Visibility HXMVisibility
        {
            get { return m_HXMVisibility; }
            set
            {
                m_HXMVisibility = value;
                this.RaisePropertyChanged("HXMVisibility");
            }
        }


        /// <summary>
        /// 显示"换服务身份"操作
        /// </summary>
        private Visibility m_HSZFSVisibility = System.Windows.Visibility.Collapsed;
        public Visibility HSZFSVisibility
        {
            get { return m_HSZFSVisibility; }
            set
            {
                m_HSZFSVisibility = value;
                this.RaisePropertyChanged("HSZFSVisibility");
            }
        }

        /// <summary>
        /// 显示"换技师"操作
        /// </summary>
        private Visibility m_HJSVisibility = System.Windows.Visibility.Collapsed;
        public Visibility HJSVisibility
        {
            get { return m_HJSVisibility; }
            set
            {
                m_HJSVisibility = value;
                this.RaisePropertyChanged("HJSVisibility");
            }
        }

        /// <summary>
        /// 显示"帮接"操作
        /// </summary>
        public Visibility HTJRVisibility
        {
            get { return m_HTJRVisibility; }
            set
            {
                m_HTJRVisibility = value;
                this.RaisePropertyChanged("HTJRVisibility");
            }
        }
        /// <summary>
        /// Declared after its property; like the other button flags it starts Collapsed until
        /// Visibility sets it.
        /// </summary>
        private Visibility m_HTJRVisibility = System.Windows.Visibility.Collapsed;

        /// <summary>
        /// 显示"点牌"操作
        /// </summary>
        public Visibility ZDVisibility
        {
            get { return m_ZDVisibility; }
            set
            {
                m_ZDVisibility = value;
                this.RaisePropertyChanged("ZDVisibility");
            }
        }


        private Visibility m_ZDVisibility = System.Windows.Visibility.Collapsed;

        #endregion


        private RoomDetailsDto m_SelectUserPGDetails;
        /// <summary>
        /// Selecting a detail row recomputes the order buttons. OptionsVisibility is first preset
        /// from whether list has any rows; then, for a non-null row, Visibility overwrites it and
        /// the other order flags.
        /// </summary>
        public RoomDetailsDto SelectUserPGDetails
        {
            get
            {
                return m_SelectUserPGDetails;
            }
            set
            {
                this.m_SelectUserPGDetails = value;
                // A null or empty list gives Collapsed.
                if (list != null && list.Count > 0)
                {
                    OptionsVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    OptionsVisibility = System.Windows.Visibility.Collapsed;
                }

                // For null, Visibility is not called, so only the list check above decides
                // OptionsVisibility and every other order flag keeps its value from the previous
                // selection.
                if (value != null)
                {
                    Visibility(value);

                }
                RaisePropertyChanged("SelectUserPGDetails");
            }
        }


        /// <summary>
        /// Starts as the not-giving text, matching IsGiving's initial false.
        /// </summary>
        private string m_IsGivingText = "赠单";

        public string IsGivingText
        {
            get { return m_IsGivingText; }
            set { m_IsGivingText = value; RaisePropertyChanged("IsGivingText"); }
        }


        /// <summary>
        /// 页数>1time 显示分页页脚
        /// </summary>
        private Visibility m_PageVisibility = System.Windows.Visibility.Collapsed;
        public Visibility PageVisibility
        {
            get { return m_PageVisibility; }
            set
            {
                m_PageVisibility = value;
                this.RaisePropertyChanged("PageVisibility");
            }
        }

        /// <summary>
        /// 是否赠单
        /// </summary>
        private bool m_IsGiving;
        public bool IsGiving
        {
            get { return m_IsGiving; }
            set
            {
                m_IsGiving = value;
                // Keeps the caption in step with the flag: true shows "取消赠单" and false shows "赠单".
                // Visibility can later overwrite IsGivingText from the selected row without
                // touching IsGiving.
                IsGivingText = value ? "取消赠单" : "赠单";
                this.RaisePropertyChanged("IsGiving");

            }
        }
        /// <summary>
        /// paystatus is an auto-property with no notification and is separate from the selected
        /// row's PayStatus that Visibility reads.
        /// </summary>
        public int paystatus { get; set; }


        private int m_paytype;
        /// <summary>
        /// 1挂单2在单
        /// </summary>
        public int paytype
        {
            get { return m_paytype; }
            set 
            { 
                m_paytype = value;
                if (value == 1) { IsGiving = true; }
            }
        }
        /// <summary>
        /// Paging starts at page 1 with 10 rows per page. pageindex and pagesize store without
        /// notifying, so a bound view does not see later changes made through these setters.
        /// </summary>
        private int m_pageindex = 1;

        public int pageindex
        {
            get { return m_pageindex; }
            set { m_pageindex = value; }
        }
        /// <summary>
        /// total is a plain auto-property with no notification.
        /// </summary>
        public int total { get; set; }
      
        private int m_pagesize= 10;

        public int pagesize
        {
            get { return m_pagesize; }
            set { m_pagesize = value; }
        }


        private int m_pages;

        /// <summary>
        /// Only the footer flag is notified: pages of 2 or more shows PageVisibility, while 0, 1 or
        /// a negative count collapses it. pages itself raises nothing.
        /// </summary>
        public int pages
        {
            get { return m_pages; }
            set 
            { 
                m_pages = value;

                if (value>1)
                {
                    PageVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    PageVisibility = System.Windows.Visibility.Collapsed;
                }
           
            }
        }

        /// <summary>
        /// 订单详情集合
        /// </summary>
        private ObservableCollection<RoomDetailsDto> m_list;

        /// <summary>
        /// Replacing the collection raises "list", but neither replacing it nor adding rows re-runs
        /// the preset in SelectUserPGDetails. OptionsVisibility therefore reflects the list as it
        /// was at the last selection.
        /// </summary>
        public ObservableCollection<RoomDetailsDto> list
        {
            get
            { 
                return m_list; 
            }
            set 
            { 
                m_list = value;
                this.RaisePropertyChanged("list");
            }
        }

        /// <summary>
        /// 员工相关信息集合
        /// </summary>
        private ObservableCollection<t_about_masterDto> m_AboutMasterList;

        /// <summary>
        /// Replacing the collection notifies; nothing in this class derives AboutVisibility from
        /// it.
        /// </summary>
        public ObservableCollection<t_about_masterDto> AboutMasterList
        {
            get { return m_AboutMasterList; }
            set { m_AboutMasterList = value; this.RaisePropertyChanged("AboutMasterList"); }
        }


        /// <summary>
        /// Unlike the other flags, this field has no initializer, so it starts at the enum's
        /// default value, which is Visible.
        /// </summary>
        private Visibility m_AboutVisibility;

        public Visibility AboutVisibility
        {
            get { return m_AboutVisibility; }
            set { m_AboutVisibility = value; this.RaisePropertyChanged("AboutVisibility"); }
        }


        /// <summary>
        /// Every path through VisibilityStateButtom with a non-null argument sets this flag
        /// Visible.
        /// </summary>
        public Visibility CJYYVisibility
        {
            get { return m_CJYYVisibility; }
            set { m_CJYYVisibility = value; this.RaisePropertyChanged("CJYYVisibility"); }
        }

        private Visibility m_CJYYVisibility = System.Windows.Visibility.Collapsed;


        public Visibility QPVisibility
        {
            get { return m_QPVisibility; }
            set { m_QPVisibility = value; this.RaisePropertyChanged("QPVisibility"); }
        }

        private Visibility m_QPVisibility = System.Windows.Visibility.Collapsed;


        public Visibility SHANGBANDKVisibility
        {
            get { return m_SHANGBANDKVisibility; }
            set { m_SHANGBANDKVisibility = value; this.RaisePropertyChanged("SHANGBANDKVisibility"); }
        }

        private Visibility m_SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;


        public Visibility QXQPVisibility
        {
            get { return m_QXQPVisibility; }
            set { m_QXQPVisibility = value; this.RaisePropertyChanged("QXQPVisibility"); }
        }

        private Visibility m_QXQPVisibility = System.Windows.Visibility.Collapsed;


        public Visibility QingJiaVisibility
        {
            get { return m_QingJiaVisibility; }
            set { m_QingJiaVisibility = value; this.RaisePropertyChanged("QingJiaVisibility"); }
        }

        private Visibility m_QingJiaVisibility = System.Windows.Visibility.Collapsed;


        public Visibility XBDKVisibility
        {
            get { return m_XBDKVisibility; }
            set { m_XBDKVisibility = value; this.RaisePropertyChanged("XBDKVisibility"); }
        }

        private Visibility m_XBDKVisibility = System.Windows.Visibility.Collapsed;


        public Visibility QXQingJiaVisibility
        {
            get { return m_QXQingJiaVisibility; }
            set { m_QXQingJiaVisibility = value; this.RaisePropertyChanged("QXQingJiaVisibility"); }
        }

        private Visibility m_QXQingJiaVisibility = System.Windows.Visibility.Collapsed;


        public Visibility SWKXVisibility
        {
            get { return m_SWKXVisibility; }
            set { m_SWKXVisibility = value; this.RaisePropertyChanged("SWKXVisibility"); }
        }

        /// <summary>
        /// VisibilityStateButtom never writes this flag, so it stays Collapsed unless set from
        /// outside.
        /// </summary>
        private Visibility m_SWKXVisibility = System.Windows.Visibility.Collapsed;



        /// <summary>
        /// Sets seven attendance flags on this instance from the clockflag and tstatus of value,
        /// which may be this instance or another one. A null value changes nothing.
        /// </summary>
        public void VisibilityStateButtom(UserInfoDto value)
        {
            //可操作的按钮
            if (value != null)
            {
                // A matching clockflag takes precedence over tstatus: the same fixed set is
                // applied whatever tstatus holds.
                if (value.clockflag == (int)YesNoEnum.否)
                {
                    this.CJYYVisibility = System.Windows.Visibility.Visible;
                    this.QPVisibility = System.Windows.Visibility.Collapsed;
                    this.SHANGBANDKVisibility = System.Windows.Visibility.Visible;
                    this.QXQPVisibility = System.Windows.Visibility.Collapsed;
                    this.QingJiaVisibility = System.Windows.Visibility.Collapsed;
                    this.XBDKVisibility = System.Windows.Visibility.Collapsed;
                    this.QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    // Each case writes all seven flags, so the result does not depend on earlier
                    // calls. A tstatus outside 0 to 6 matches no case and leaves all seven as they
                    // were.
                    switch (value.tstatus)
                    {
                        case 0://空闲
                            this.CJYYVisibility = System.Windows.Visibility.Visible;
                            this.QPVisibility = System.Windows.Visibility.Visible;
                            this.SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                            this.QXQPVisibility = System.Windows.Visibility.Collapsed;
                            this.QingJiaVisibility = System.Windows.Visibility.Visible;
                            this.XBDKVisibility = System.Windows.Visibility.Visible;
                            this.QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                            break;
                        // This case gives exactly the same set as the clockflag branch above.
                        case 1://上班打卡
                            this.CJYYVisibility = System.Windows.Visibility.Visible;
                            this.QPVisibility = System.Windows.Visibility.Collapsed;
                            this.SHANGBANDKVisibility = System.Windows.Visibility.Visible;
                            this.QXQPVisibility = System.Windows.Visibility.Collapsed;
                            this.QingJiaVisibility = System.Windows.Visibility.Collapsed;
                            this.XBDKVisibility = System.Windows.Visibility.Collapsed;
                            this.QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 2://休假
                            this.CJYYVisibility = System.Windows.Visibility.Visible;
                            this.QPVisibility = System.Windows.Visibility.Collapsed;
                            this.SHANGBANDKVisibility = System.Windows.Visibility.Visible;
                            this.QXQPVisibility = System.Windows.Visibility.Collapsed;
                            this.QingJiaVisibility = System.Windows.Visibility.Collapsed;
                            this.XBDKVisibility = System.Windows.Visibility.Collapsed;
                            this.QXQingJiaVisibility = System.Windows.Visibility.Visible;
                            break;
                        // Cases 3 and 4 give identical sets: QXQP, QingJia and XBDK shown; QP,
                        // SHANGBANDK and QXQingJia hidden.
                        case 3://排钟
                            this.CJYYVisibility = System.Windows.Visibility.Visible;
                            this.QPVisibility = System.Windows.Visibility.Collapsed;
                            this.SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                            this.QXQPVisibility = System.Windows.Visibility.Visible;
                            this.QingJiaVisibility = System.Windows.Visibility.Visible;
                            this.XBDKVisibility = System.Windows.Visibility.Visible;
                            this.QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 4://下班打卡
                            this.CJYYVisibility = System.Windows.Visibility.Visible;
                            this.QPVisibility = System.Windows.Visibility.Collapsed;
                            this.SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                            this.QXQPVisibility = System.Windows.Visibility.Visible;
                            this.QingJiaVisibility = System.Windows.Visibility.Visible;
                            this.XBDKVisibility = System.Windows.Visibility.Visible;
                            this.QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 5://请假
                            this.CJYYVisibility = System.Windows.Visibility.Visible;
                            this.QPVisibility = System.Windows.Visibility.Collapsed;
                            this.SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                            this.QXQPVisibility = System.Windows.Visibility.Collapsed;
                            this.QingJiaVisibility = System.Windows.Visibility.Visible;
                            this.XBDKVisibility = System.Windows.Visibility.Collapsed;
                            this.QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                            break;
                        case 6://在钟
                            this.CJYYVisibility = System.Windows.Visibility.Visible;
                            this.QPVisibility = System.Windows.Visibility.Collapsed;
                            this.SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                            this.QXQPVisibility = System.Windows.Visibility.Collapsed;
                            this.QingJiaVisibility = System.Windows.Visibility.Visible;
                            this.XBDKVisibility = System.Windows.Visibility.Collapsed;
                            this.QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Marked NonSerialized, so field-based serializers that honour the attribute leave the
        /// skin setting out.
        /// </summary>
        [NonSerialized]
        private t_appearancesettingDto m_SelectUserSkin;

        public t_appearancesettingDto SelectUserSkin
        {
            get { return m_SelectUserSkin; }
            set 
            { 
                m_SelectUserSkin = value;
                this.RaisePropertyChanged("SelectUserSkin");
            }
        }

        /// <summary>
        /// 实价总和---查询划钟员工信息
        /// </summary>
        public string ActualPrice
        {
            // Stores the text as given, with no formatting or zero handling, unlike TotalCount
            // below.
            get { return m_ActualPrice; }
            set { 
                m_ActualPrice = value;
                this.RaisePropertyChanged("ActualPrice"); }
        }
        private string m_ActualPrice;

        /// <summary>
        /// 总牌数---查询划钟员工信息
        /// </summary>
        public string TotalCount
        {
            get { return m_TotalCount; }
            set {
                // Exactly "0" is stored as an empty string so a zero count shows blank; "12", " 0"
                // or null are stored unchanged.
                if(value=="0")
                {
                    m_TotalCount = "";
                }
                else
                {
                    m_TotalCount = value;
                }
                this.RaisePropertyChanged("TotalCount"); }
        }
        private string m_TotalCount;
        

        /// <summary>
        /// 显示技师编号和姓名
        /// </summary>
        public string DisplayTname
        {
            get { return m_DisplayTname; }
            set { m_DisplayTname = value;
            this.RaisePropertyChanged("DisplayTname");
            }
        }
        private string m_DisplayTname;


        /// <summary>
        /// 贷转
        /// </summary>
        public Visibility DZVisibility
        {
            get { return m_DZVisibility; }
            set
            {
                m_DZVisibility = value;
                this.RaisePropertyChanged("DZVisibility");
            }
        }

        /// <summary>
        /// Maps one order-detail row onto the twelve order-button flags. Rows with PayStatus 1
        /// start with all twelve hidden and may show four. Other rows show Options, DZ and HTJR,
        /// then set flags by State when projectId is present. A ctype of "5" then overrides part of
        /// that, and a final check can hide OptionsVisibility whatever came before.
        /// </summary>
        public void Visibility(RoomDetailsDto value)
        {
            // Null hides only OptionsVisibility; the other eleven flags keep their previous
            // values.
            if (value == null)
            {
                OptionsVisibility = System.Windows.Visibility.Collapsed;
                return;
            }
            // The caption comes from the row and overrides whatever IsGiving last wrote; IsGiving
            // itself is not changed.
            this.IsGivingText = value.IsGivingText;
            if (value.PayStatus == 1)//账单
            {
             
                    OptionsVisibility = System.Windows.Visibility.Collapsed;
                    SZVisibility = System.Windows.Visibility.Collapsed;
                    XZVisibility = System.Windows.Visibility.Collapsed;
                    JZVisibility = System.Windows.Visibility.Collapsed;
                    TZVisibility = System.Windows.Visibility.Collapsed;
                    GSJVisibility = System.Windows.Visibility.Collapsed;
                    HXMVisibility = System.Windows.Visibility.Collapsed;
                    HSZFSVisibility = System.Windows.Visibility.Collapsed;
                    HJSVisibility = System.Windows.Visibility.Collapsed;
                    ZDVisibility = System.Windows.Visibility.Collapsed;
                    DZVisibility = System.Windows.Visibility.Collapsed;
                    HTJRVisibility = System.Windows.Visibility.Collapsed;

                // Only rows with Type 0 and a State other than 2 get Options, SZ, XZ and GSJ back;
                // JZ, TZ and the rest stay hidden.
                if(value.Type==0&&value.State!=2)
                {
                    OptionsVisibility = System.Windows.Visibility.Visible;
                    SZVisibility = System.Windows.Visibility.Visible;
                    XZVisibility = System.Windows.Visibility.Visible;
                    GSJVisibility = System.Windows.Visibility.Visible;
                }
               

            }
            else   //订单
            {
                // These three are set here in every case. The rest of this branch writes only some
                // flags, so flags it does not touch keep their values from the previous row.
                OptionsVisibility = System.Windows.Visibility.Visible;
                this.DZVisibility = System.Windows.Visibility.Visible;
                this.HTJRVisibility = System.Windows.Visibility.Visible;
                // With a blank projectId, or with a State other than 0, 1 or 2, no state block
                // runs, and SZ, XZ, JZ, TZ, GSJ, HXM, HSZFS, HJS and ZD keep their values from the
                // previous row.
                if (value != null && !string.IsNullOrWhiteSpace(value.projectId))
                {
                    if (value.State == 0)//线上已下单
                    {
                        // State 0 shows SZ, TZ, HXM, HSZFS, HJS and ZD and hides XZ, JZ and GSJ,
                        // so all nine state flags are written.
                        this.SZVisibility = System.Windows.Visibility.Visible;
                        this.TZVisibility = System.Windows.Visibility.Visible;
                        this.HXMVisibility = System.Windows.Visibility.Visible;
                        this.HSZFSVisibility = System.Windows.Visibility.Visible;
                        this.HJSVisibility = System.Windows.Visibility.Visible;
                        this.XZVisibility = System.Windows.Visibility.Collapsed;
                        this.JZVisibility = System.Windows.Visibility.Collapsed;

                        this.GSJVisibility = System.Windows.Visibility.Collapsed;
                        this.ZDVisibility = System.Windows.Visibility.Visible;
                    }
                    else if (value.State == 1)//已上钟
                    {
                        // Compared with State 0, State 1 turns SZ off and XZ, JZ and GSJ on; the
                        // other five state flags stay shown.
                        this.XZVisibility = System.Windows.Visibility.Visible;
                        this.JZVisibility = System.Windows.Visibility.Visible;
                        this.TZVisibility = System.Windows.Visibility.Visible;
                        this.GSJVisibility = System.Windows.Visibility.Visible;
                        this.HXMVisibility = System.Windows.Visibility.Visible;
                        this.HSZFSVisibility = System.Windows.Visibility.Visible;
                        this.HJSVisibility = System.Windows.Visibility.Visible;
                        this.SZVisibility = System.Windows.Visibility.Collapsed;
                        this.ZDVisibility = System.Windows.Visibility.Visible;
                    }

                    //下钟 

                    else if (value.State == 2)
                    {
                        // This state keeps TZ, GSJ and ZD and hides the other six state flags.
                        this.TZVisibility = System.Windows.Visibility.Visible;
                        this.GSJVisibility = System.Windows.Visibility.Visible;
                        this.XZVisibility = System.Windows.Visibility.Collapsed;
                        this.JZVisibility = System.Windows.Visibility.Collapsed;
                        this.HXMVisibility = System.Windows.Visibility.Collapsed;
                        this.HSZFSVisibility = System.Windows.Visibility.Collapsed;
                        this.HJSVisibility = System.Windows.Visibility.Collapsed;
                        this.SZVisibility = System.Windows.Visibility.Collapsed;
                        this.ZDVisibility = System.Windows.Visibility.Visible;
                    }
                }

                //客钟不显示指定 加钟 特钟
                if (value.ctype == "5")
                {
                    // Runs after the state blocks, so for ctype "5" it overrides them. SZ, JZ,
                    // GSJ, HXM and HJS end hidden. TZ is hidden first but shown again at the end
                    // of this block, so it ends Visible, and ZD is shown. XZ and HSZFS keep what
                    // the state block set.
                    this.SZVisibility = System.Windows.Visibility.Collapsed;
                    this.JZVisibility = System.Windows.Visibility.Collapsed;
                    this.TZVisibility = System.Windows.Visibility.Collapsed;
                    this.GSJVisibility = System.Windows.Visibility.Collapsed;
                    this.HXMVisibility = System.Windows.Visibility.Collapsed;
                    this.HXMVisibility = System.Windows.Visibility.Collapsed;
                    this.HJSVisibility = System.Windows.Visibility.Collapsed;
                    this.ZDVisibility = System.Windows.Visibility.Visible;
                    this.TZVisibility = System.Windows.Visibility.Visible;

                }
            }

            // Runs for both branches and can only hide Options. For example, a PayStatus 1 row
            // with Type 0, State 0 and a blank billid first gets Options shown by the Type 0
            // check, then loses it here while SZ, XZ and GSJ stay Visible. State -1 hides Options
            // the same way.
            if (value.State == -1 || (string.IsNullOrWhiteSpace(value.billid) && value.Type == 0))
            {
                this.OptionsVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Backing field for DZVisibility, declared after the method; it starts Collapsed until
        /// Visibility or an outside assignment sets it.
        /// </summary>
        private Visibility m_DZVisibility = System.Windows.Visibility.Collapsed;
       
    }
}
