/*
 * Holds one technician's row in a technician list for data binding. It combines roster data
 * (shift, job, clock and leave times), current service data (room, item, minutes, remaining time)
 * and several counters, each raising a change notification under its property name. Each row also
 * carries an observable list of order rows and one selected order. Eight Visibility properties,
 * all Collapsed at first, decide which buttons a view shows. The Visibility method sets seven of
 * them from the tstatus of the instance passed to it. No setter updates another property, so
 * Visibility must be called again after tstatus changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Models.DtoModels
{
    /// <summary>
    ///  技师列表信息
    /// </summary>
    public class TechnicianListDetailDto : BaseModel
    {
        /// <summary>
        /// sid and spid are plain auto-properties and raise no change notification, unlike the rest
        /// of the class.
        /// </summary>
        public int sid { get; set; }
        public int spid { get; set; }

        //排钟顺序号
        private int m_isort;
        /// <summary>
        /// The class only stores this order number; it does not sort or renumber other rows when it
        /// changes.
        /// </summary>
        public int isort
        {
            get { return m_isort; }
            set { m_isort = value; RaisePropertyChanged("isort"); }
        }

        //工牌编号
        private int m_iworksort;
        public int iworksort
        {
            get { return m_iworksort; }
            set { m_iworksort = value; RaisePropertyChanged("iworksort"); }
        }


        //工号姓名
        private string m_codeandname;
        /// <summary>
        /// Holds the number and name already combined as one string. Nothing here builds it from
        /// code or splits it back apart.
        /// </summary>
        public string codeandname
        {
            get { return m_codeandname; }
            set { m_codeandname = value; RaisePropertyChanged("codeandname"); }
        }


        private string m_servicername;
        public string servicername
        {
            get { return m_servicername; }
            set { m_servicername = value; RaisePropertyChanged("servicername"); }
        }

        //当前班次
        private string m_shiftid = "-1";
        public string shiftid
        {
            get { return m_shiftid; }
            set { m_shiftid = value; RaisePropertyChanged("shiftid"); }
        }

        //技师头像
        private string m_imgurl="";
        public string imgurl
        {
            get { return m_imgurl; }
            set { m_imgurl = value; RaisePropertyChanged("imgurl"); }
        }


        private string m_workname;
        public string workname
        {
            get { return m_workname; }
            set { m_workname = value; RaisePropertyChanged("workname"); }
        }

        private string m_techlevelname;
        public string techlevelname
        {
            get { return m_techlevelname; }
            set { m_techlevelname = value; RaisePropertyChanged("techlevelname"); }
        }

        private string m_techSpecItem;
        public string techSpecItem
        {
            get { return m_techSpecItem; }
            set { m_techSpecItem = value; RaisePropertyChanged("techSpecItem"); }
        }

        /// <summary>
        /// These DateTime fields are not nullable, so a time that was never assigned reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        private DateTime m_workshift;
        public DateTime workshift
        {
            get { return m_workshift; }
            set { m_workshift = value; RaisePropertyChanged("workshift"); }
        }

        private DateTime m_closingtime;
        public DateTime closingtime
        {
            get { return m_closingtime; }
            set { m_closingtime = value; RaisePropertyChanged("closingtime"); }
        }

        /// <summary>
        /// The clock-in, clock-out and leave start and end times are stored as given. Nothing here
        /// checks that an end time follows its start.
        /// </summary>
        private DateTime m_onclockintime;
        public DateTime onclockintime
        {
            get { return m_onclockintime; }
            set { m_onclockintime = value; RaisePropertyChanged("onclockintime"); }
        }

        private DateTime m_offclockintime;
        public DateTime offclockintime
        {
            get { return m_offclockintime; }
            set { m_offclockintime = value; RaisePropertyChanged("offclockintime"); }
        }

        private DateTime m_leavestarttime;
        public DateTime leavestarttime
        {
            get { return m_leavestarttime; }
            set { m_leavestarttime = value; RaisePropertyChanged("leavestarttime"); }
        }


        private DateTime m_leaveendtime;
        public DateTime leaveendtime
        {
            get { return m_leaveendtime; }
            set { m_leaveendtime = value; RaisePropertyChanged("leaveendtime"); }
        }

        private int m_sex;
        public int sex
        {
            get { return m_sex; }
            set { m_sex = value; RaisePropertyChanged("sex"); }
        }

        private DateTime m_workdate;
        public DateTime workdate
        {
            get { return m_workdate; }
            set { m_workdate = value; RaisePropertyChanged("workdate"); }
        }

        private int m_tstatus;
        public int tstatus
        {
            get { return m_tstatus; }
            set { m_tstatus = value; RaisePropertyChanged("tstatus"); }
        }

        /// <summary>
        /// Unlike the other status numbers, servicetype is nullable, so it starts as null and can
        /// be set back to null.
        /// </summary>
        private int? m_servicetype;
        public int? servicetype
        {
            get { return m_servicetype; }
            set { m_servicetype = value; RaisePropertyChanged("servicetype"); }
        }




        /// <summary>
        /// Defaults to "-1" like shiftid, while jobname defaults to an empty string.
        /// </summary>
        private string m_jobid = "-1";
        public string jobid
        {
            get { return m_jobid; }
            set { m_jobid = value; RaisePropertyChanged("jobid"); }
        }


        private string m_jobname = "";
        public string jobname
        {
            get { return m_jobname; }
            set { m_jobname = value; RaisePropertyChanged("jobname"); }
        }

        private string m_code;
        public string code
        {
            get { return m_code; }
            set { m_code = value; RaisePropertyChanged("code"); }
        }

        private string m_userid;
        public string userid
        {
            get { return m_userid; }
            set { m_userid = value; RaisePropertyChanged("userid"); }
        }


        private string m_roomname;

        public string roomname
        {
            get { return m_roomname; }
            set { m_roomname = value; RaisePropertyChanged("roomname"); }
        }


        private string m_serveritemname = "";
        public string serveritemname
        {
            get { return m_serveritemname; }
            set { m_serveritemname = value; RaisePropertyChanged("serveritemname"); }
        }

        /// <summary>
        /// Held as decimal, so fractional minutes are kept exactly as assigned.
        /// </summary>
        private decimal m_calmin;
        public decimal calmin
        {
            get { return m_calmin; }
            set { m_calmin = value; RaisePropertyChanged("calmin"); }
        }



        private DateTime m_startservicetime;
        public DateTime startservicetime
        {
            get { return m_startservicetime; }
            set { m_startservicetime = value; RaisePropertyChanged("startservicetime"); }
        }



        /// <summary>
        /// Kept as preformatted text and not computed from startservicetime or calmin. Code that
        /// updates those values must also update this one.
        /// </summary>
        private string m_shengyutimelen="";
        public string shengyutimelen
        {
            get { return m_shengyutimelen; }
            set { m_shengyutimelen = value; RaisePropertyChanged("shengyutimelen"); }
        }



        /// <summary>
        /// Starts with both counters in the display text at zero. Like shengyutimelen, it is not
        /// derived from the numeric counters below and changes only when assigned.
        /// </summary>
        private string m_dongdingnum="动:0  定:0";
        public string dongdingnum
        {
            get { return m_dongdingnum; }
            set { m_dongdingnum = value; RaisePropertyChanged("dongdingnum"); }
        }

        private int m_statuid;
        public int statuid
        {
            get { return m_statuid; }
            set { m_statuid = value; RaisePropertyChanged("statuid"); }
        }


        private int m_addwork;
        public int addwork
        {
            get { return m_addwork; }
            set { m_addwork = value; RaisePropertyChanged("addwork"); }
        }

        /// <summary>
        /// Each counter below is stored on its own. None of them is summed or checked against
        /// another here.
        /// </summary>
        private decimal m_lunzhongnums;
        public decimal lunzhongnums
        {
            get { return m_lunzhongnums; }
            set { m_lunzhongnums = value; RaisePropertyChanged("lunzhongnums"); }
        }

        private decimal m_dianzhongnums;
        public decimal dianzhongnums
        {
            get { return m_dianzhongnums; }
            set { m_dianzhongnums = value; RaisePropertyChanged("dianzhongnums"); }
        }


        private decimal m_xuanzhongnums;
        public decimal xuanzhongnums
        {
            get { return m_xuanzhongnums; }
            set { m_xuanzhongnums = value; RaisePropertyChanged("xuanzhongnums"); }
        }



        private decimal m_callzhongnums;
        public decimal callzhongnums
        {
            get { return m_callzhongnums; }
            set { m_callzhongnums = value; RaisePropertyChanged("callzhongnums"); }
        }


        private decimal m_addzhongnums;
        public decimal addzhongnums
        {
            get { return m_addzhongnums; }
            set { m_addzhongnums = value; RaisePropertyChanged("addzhongnums"); }
        }


        /// <summary>
        /// pregetnums and waitnums are int, while the counters above are decimal.
        /// </summary>
        private int m_pregetnums;
        public int pregetnums
        {
            get { return m_pregetnums; }
            set { m_pregetnums = value; RaisePropertyChanged("pregetnums"); }
        }




        private int m_waitnums;
        public int waitnums
        {
            get { return m_waitnums; }
            set { m_waitnums = value; RaisePropertyChanged("waitnums"); }
        }

        /// <summary>
        /// Created empty with the instance, so it is not null by default. Assigning a new
        /// collection replaces it and notifies. Adding or removing items raises only the
        /// collection's own change events.
        /// </summary>
        private ObservableCollection<t_technician_orderDto> m_TechnicianSaleList = new ObservableCollection<t_technician_orderDto>();

        public ObservableCollection<t_technician_orderDto> TechnicianSaleList
        {
            get { return m_TechnicianSaleList; }
            set { m_TechnicianSaleList = value; RaisePropertyChanged("TechnicianSaleList"); }
        }




        /// <summary>
        /// Not tied to TechnicianSaleList. A row that is not in the list is accepted, and replacing
        /// the list does not clear this selection.
        /// </summary>
        private t_technician_orderDto m_SelectTechnicianDetail;

        public t_technician_orderDto SelectTechnicianDetail
        {
            get { return m_SelectTechnicianDetail; }
            set
            {
                m_SelectTechnicianDetail = value;
                RaisePropertyChanged("SelectTechnicianDetail");
            }
        }

        #region 界面按钮显示

        /// <summary>
        /// Every button visibility starts Collapsed, so all buttons stay hidden until Visibility is
        /// called with a handled status.
        /// </summary>
        private Visibility m_CJYYVisibility = System.Windows.Visibility.Collapsed;

        public Visibility CJYYVisibility
        {
            get { return m_CJYYVisibility; }
            set { m_CJYYVisibility = value; RaisePropertyChanged("CJYYVisibility"); }
        }


        private Visibility m_QPVisibility = System.Windows.Visibility.Collapsed;

        public Visibility QPVisibility
        {
            get { return m_QPVisibility; }
            set { m_QPVisibility = value; RaisePropertyChanged("QPVisibility"); }
        }

        private Visibility m_SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;

        public Visibility SHANGBANDKVisibility
        {
            get { return m_SHANGBANDKVisibility; }
            set { m_SHANGBANDKVisibility = value; RaisePropertyChanged("SHANGBANDKVisibility"); }
        }

        private Visibility m_QXQPVisibility = System.Windows.Visibility.Collapsed;

        public Visibility QXQPVisibility
        {
            get { return m_QXQPVisibility; }
            set { m_QXQPVisibility = value; RaisePropertyChanged("QXQPVisibility"); }
        }


        private Visibility m_QingJiaVisibility = System.Windows.Visibility.Collapsed;

        public Visibility QingJiaVisibility
        {
            get { return m_QingJiaVisibility; }
            set { m_QingJiaVisibility = value; RaisePropertyChanged("QingJiaVisibility"); }
        }


        private Visibility m_XBDKVisibility = System.Windows.Visibility.Collapsed;

        public Visibility XBDKVisibility
        {
            get { return m_XBDKVisibility; }
            set { m_XBDKVisibility = value; RaisePropertyChanged("XBDKVisibility"); }
        }



        private Visibility m_QXQingJiaVisibility = System.Windows.Visibility.Collapsed;

        public Visibility QXQingJiaVisibility
        {
            get { return m_QXQingJiaVisibility; }
            set { m_QXQingJiaVisibility = value; RaisePropertyChanged("QXQingJiaVisibility"); }
        }

        /// <summary>
        /// No case of the Visibility method sets SWKXVisibility, so it changes only when assigned
        /// directly.
        /// </summary>
        private Visibility m_SWKXVisibility = System.Windows.Visibility.Collapsed;

        public Visibility SWKXVisibility
        {
            get { return m_SWKXVisibility; }
            set { m_SWKXVisibility = value; RaisePropertyChanged("SWKXVisibility"); }
        }
        #endregion

        /// <summary>
        /// Reads the status from the argument, not from this instance, then sets seven visibility
        /// properties on this instance. Pass the row itself to apply its own status. A null
        /// argument, or a tstatus outside 0 to 6, leaves every property as it was. CJYYVisibility
        /// becomes Visible in every handled case.
        /// </summary>
        public void Visibility(TechnicianListDetailDto value)
        {
            if (value != null)
            {
                // Every case assigns all seven properties, so the result does not depend on the
                // previous state. Example: tstatus 1 shows CJYY, QP and SHANGBANDK, and hides
                // QXQP, QingJia, XBDK and QXQingJia.
                switch (value.tstatus)
                {
                    // Shows QingJia and XBDK, as cases 3 to 6 do, but also shows QP. Only this
                    // case and case 1 show QP.
                    case 0://空闲
                        CJYYVisibility = System.Windows.Visibility.Visible;
                        QPVisibility = System.Windows.Visibility.Visible;
                        SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                        QXQPVisibility = System.Windows.Visibility.Collapsed;
                        QingJiaVisibility = System.Windows.Visibility.Visible;
                        XBDKVisibility = System.Windows.Visibility.Visible;
                        QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                        break;
                    // Together with case 2, the only case that shows SHANGBANDKVisibility. Both
                    // cases hide QingJia and XBDK.
                    case 1://工作
                        CJYYVisibility = System.Windows.Visibility.Visible;
                        QPVisibility = System.Windows.Visibility.Visible;
                        SHANGBANDKVisibility = System.Windows.Visibility.Visible;
                        QXQPVisibility = System.Windows.Visibility.Collapsed;
                        QingJiaVisibility = System.Windows.Visibility.Collapsed;
                        XBDKVisibility = System.Windows.Visibility.Collapsed;
                        QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                        break;
                    // The only case that shows QXQingJiaVisibility.
                    case 2://预约
                        CJYYVisibility = System.Windows.Visibility.Visible;
                        QPVisibility = System.Windows.Visibility.Collapsed;
                        SHANGBANDKVisibility = System.Windows.Visibility.Visible;
                        QXQPVisibility = System.Windows.Visibility.Collapsed;
                        QingJiaVisibility = System.Windows.Visibility.Collapsed;
                        XBDKVisibility = System.Windows.Visibility.Collapsed;
                        QXQingJiaVisibility = System.Windows.Visibility.Visible;
                        break;
                    // Cases 3 and 4 give the same result: QXQP is shown along with QingJia and
                    // XBDK.
                    case 3://休牌
                        CJYYVisibility = System.Windows.Visibility.Visible;
                        QPVisibility = System.Windows.Visibility.Collapsed;
                        SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                        QXQPVisibility = System.Windows.Visibility.Visible;
                        QingJiaVisibility = System.Windows.Visibility.Visible;
                        XBDKVisibility = System.Windows.Visibility.Visible;
                        QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                        break;
                    case 4://假休
                        CJYYVisibility = System.Windows.Visibility.Visible;
                        QPVisibility = System.Windows.Visibility.Collapsed;
                        SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                        QXQPVisibility = System.Windows.Visibility.Visible;
                        QingJiaVisibility = System.Windows.Visibility.Visible;
                        XBDKVisibility = System.Windows.Visibility.Visible;
                        QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                        break;
                    // Cases 5 and 6 give the same result: only CJYY, QingJia and XBDK are shown.
                    case 5://离职
                        CJYYVisibility = System.Windows.Visibility.Visible;
                        QPVisibility = System.Windows.Visibility.Collapsed;
                        SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                        QXQPVisibility = System.Windows.Visibility.Collapsed;
                        QingJiaVisibility = System.Windows.Visibility.Visible;
                        XBDKVisibility = System.Windows.Visibility.Visible;
                        QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                        break;
                    case 6://下钟(可见信息多点)
                        CJYYVisibility = System.Windows.Visibility.Visible;
                        QPVisibility = System.Windows.Visibility.Collapsed;
                        SHANGBANDKVisibility = System.Windows.Visibility.Collapsed;
                        QXQPVisibility = System.Windows.Visibility.Collapsed;
                        QingJiaVisibility = System.Windows.Visibility.Visible;
                        XBDKVisibility = System.Windows.Visibility.Visible;
                        QXQingJiaVisibility = System.Windows.Visibility.Collapsed;
                        break;
                }


            }
        }
    }




}
