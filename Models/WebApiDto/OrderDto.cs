/*
 * Defines three binding models. UserPGDetails is a row whose properties mostly store into a
 * private m_ field and then call the inherited RaisePropertyChanged with the property's own name.
 * PricingRoomAmtDto is a name, amount and minutes triple, and RoomNavigationDto holds three plain
 * counters. The types hold data only: they share no state, do not call each other and need no
 * order of calls. Only properties with an explicit setter raise notifications, so auto-properties
 * such as tid, sid and projectid, and all of PricingRoomAmtDto, change silently.
 */
using Models.DtoModels;
using System;
using System.Windows;

namespace Models.WebApiDto
{
    /// <summary>
    /// The notifying setters here pass the name as a string literal, so renaming a property means
    /// changing its literal too, or listeners keyed on the old name stop hearing it.
    /// </summary>
    public class UserPGDetails : NotificationObject
    {
        #region 属性

        /// <summary>
        /// 项目
        /// </summary>
        private string m_projectname;
        public string projectname
        {
            get { return m_projectname; }
            // No equality check comes before the call, so every assignment notifies, even one that
            // writes the value already held.
            set { m_projectname = value; RaisePropertyChanged("projectname"); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime? m_createtime;
        public DateTime? createtime
        {
            get { return m_createtime; }
            set { m_createtime = value; RaisePropertyChanged("createtime"); }
        }
        /// <summary>
        /// 床位
        /// </summary>
        private string m_bedid;
        public string bedid
        {
            get { return m_bedid; }
            set { m_bedid = value; RaisePropertyChanged("bedid"); }
        }

        /// <summary>
        /// 服务结束时间
        /// </summary>
        private DateTime? m_endtime;
        public DateTime? endtime
        {
            get { return m_endtime; }
            set { m_endtime = value; RaisePropertyChanged("endtime"); }
        }

        /// <summary>
        /// 实价
        /// </summary>
        private decimal m_amt;

        /// <summary>
        /// 实价
        /// </summary>
        public decimal amt
        {
            get { return m_amt; }
            set { m_amt = value; RaisePropertyChanged("amt"); }
        }

        /// <summary>
        /// 手牌ID
        /// </summary>
        private string m_handcardid;

        /// <summary>
        /// 手牌ID
        /// </summary>
        public string handcardid
        {
            get { return m_handcardid; }
            set { m_handcardid = value; RaisePropertyChanged("handcardid"); }
        }

        /// <summary>
        /// 钟
        /// </summary>
        private decimal m_JMin;
        public decimal JMin
        {
            get { return m_JMin; }
            set { m_JMin = value; RaisePropertyChanged("JMin"); }
        }
        /// <summary>
        /// 开始服务时间
        /// </summary>
        private DateTime? m_starttime;
        public DateTime? starttime
        {
            get { return m_starttime; }
            set { m_starttime = value; RaisePropertyChanged("starttime"); }
        }

        /// <summary>
        /// 技师第三方编号
        /// </summary>
        private int m_spid;
        public int spid
        {
            get { return m_spid; }
            set { m_spid = value; RaisePropertyChanged("spid"); }
        }
        /// <summary>
        /// 房间
        /// </summary>
        private string m_roomid;
        public string roomid
        {
            get { return m_roomid; }
            set { m_roomid = value; RaisePropertyChanged("roomid"); }
        }

        /// <summary>
        /// tid, like sid and projectid, is an auto-property: writes to it raise no notification.
        /// </summary>
        public string tid { get; set; }
        /// <summary>
        /// 技师牌号
        /// </summary>
        private string m_refname;


        public string refname
        {
            get { return m_refname; }
            set { m_refname = value; RaisePropertyChanged("refname"); }
        }

        public int sid { get; set; }

        /// <summary>
        /// 创建人第三方
        /// </summary>
        private string m_createname;
        public string createname
        {
            get { return m_createname; }
            set { m_createname = value; RaisePropertyChanged("createname"); }
        }

        /// <summary>
        /// 手牌编号
        /// </summary>
        private string m_handcardno;

        /// <summary>
        /// 手牌编号
        /// </summary>
        public string handcardno
        {
            get { return m_handcardno; }
            set { m_handcardno = value; RaisePropertyChanged("handcardno"); }
        }

        /// <summary>
        /// 房间名称
        /// </summary>
        private string m_roomname;
        public string roomname
        {
            get { return m_roomname; }
            set { m_roomname = value; RaisePropertyChanged("roomname"); }
        }

        /// <summary>
        /// 标准分钟数
        /// </summary>
        private decimal m_min;
        /// <summary>
        /// JMin and min are decimal, so fractional minutes such as 22.5 are stored exactly as
        /// given.
        /// </summary>
        public decimal min
        {
            get { return m_min; }
            set { m_min = value; RaisePropertyChanged("min"); }
        }

        /// <summary>
        /// 水牌类型0是普通房间，1是水牌房间
        /// </summary>
        private int m_ctyp;

        /// <summary>
        /// 水牌类型0是普通房间，1是水牌房间
        /// </summary>
        public int ctype
        {
            // The backing field is m_ctyp, while the property and its notification both use ctype.
            // Any int is accepted; the setter does not limit it to the two values listed above.
            get { return m_ctyp; }
            set { m_ctyp = value; RaisePropertyChanged("ctype"); }
        }


        /// <summary>
        /// 订单或账单id
        /// </summary>
        private string m_billid;


        public string billid
        {
            get { return m_billid; }
            set { m_billid = value; RaisePropertyChanged("billid"); }
        }

        private decimal m_qty;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty
        {
            get { return m_qty; }
            set { m_qty = value; RaisePropertyChanged("qty"); }
        }
        /// <summary>
        /// 床位名称
        /// </summary>
        private string m_bedname;
        public string bedname
        {
            get { return m_bedname; }
            set { m_bedname = value; RaisePropertyChanged("bedname"); }
        }

        public string projectid { get; set; }
        /// <summary>
        /// 服务状态
        /// </summary>
        private int m_status;
        public int status
        {
            get { return m_status; }
            set { m_status = value; RaisePropertyChanged("status"); }
        }

        /// <summary>
        /// 订单还是账单
        /// </summary>
        private int m_type;

        /// <summary>
        ///  订单还是账单
        /// </summary>
        public int Type
        {
            get { return m_type; }
            // This setter uses the capitalised name "Type", unlike most names in this class, and
            // listeners must match it exactly.
            set { m_type = value; this.RaisePropertyChanged("Type"); }
        }

        /// <summary>
        /// 挂单还是账单
        /// </summary>
        private int m_paytype;

        /// <summary>
        /// 挂单还是账单
        /// </summary>
        public int paytype
        {
            get { return m_paytype; }
            set { m_paytype = value; RaisePropertyChanged("paytype"); }
        }

        /// <summary>
        /// Starts true, so a freshly built row counts as selected until IsSelected is set to false.
        /// </summary>
        private bool m_IsSelected = true;

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { m_IsSelected = value; RaisePropertyChanged("IsSelected"); }
        }
        #endregion
    }



    /// <summary>
    /// 开房操作
    /// </summary>
    public class PricingRoomAmtDto : NotificationObject
    {
        /// <summary>
        /// PricingRoomAmtDto derives from NotificationObject, yet its three auto-properties never
        /// call RaisePropertyChanged, so changes after construction are not announced. amt here is
        /// double, while UserPGDetails uses decimal.
        /// </summary>
        public string name { get; set; }
        public double amt { get; set; }
        public int min { get; set; }



    }

    public class RoomNavigationDto
    {
        /// <summary>
        /// RoomNavigationDto has no base type and no notifications; each count starts at 0 until
        /// assigned.
        /// </summary>
        public int xfcount { get; set; }
        public int fwcount { get; set; }
        public int yycount { get; set; }
    }
}
