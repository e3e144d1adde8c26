/*
 * Holds one line of a room order, such as a project or a product, with its price, discount,
 * technician, timing, bed or hand-card placement, membership and set-meal fields. Many setters
 * notify listeners through RaisePropertyChanged, and some also derive another property from the
 * value: IsGiving sets IsGivingText, Discount sets DiscountDispaly, and DiscountPrice sets
 * ActualPrice from OriginalPrice. Read-only strings such as DisplayTechnician, ctypeString,
 * bedidandroomid and roomorderid are built from the stored fields on every read. Technician, Name
 * and DiscountPrice read other fields when they are assigned, so those fields must be filled in
 * first.
 */
using System;
using System.Collections.Generic;

namespace Models.DtoModels
{
    /// <summary>
    /// 房间明细
    /// </summary>
    [Serializable]
    public class RoomDetailsDto : NotificationObject
    {
        /// <summary>
        /// 是否赠单
        /// </summary>
        private bool m_IsGiving;

        /// <summary>
        /// Each assignment also rewrites IsGivingText, true gives "取消赠单" and false gives "赠单".
        /// DiscountDispaly is not recomputed here, so its text only reflects a new IsGiving value
        /// once Discount is assigned again.
        /// </summary>
        public bool IsGiving
        {
            get { return m_IsGiving; }
            set
            {
                m_IsGiving = value;
                IsGivingText = value ? "取消赠单" : "赠单";
                RaisePropertyChanged("IsGiving");
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Count { get; set; }
        /// <summary>
        /// 实时原价格
        /// </summary>
        public decimal SellPrice { get; set; }
        /// <summary>
        /// 原价格
        /// </summary>
        public decimal OriginalPrice { get; set; }
        /// <summary>
        /// 折扣
        /// 100为无折扣
        /// </summary>
        private decimal m_Discount = 100;

        /// <summary>
        /// The m_Discount initializer of 100 bypasses this setter, so DiscountDispaly stays null
        /// until Discount or DiscountDispaly is assigned for the first time.
        /// </summary>
        public decimal Discount
        {
            get { return m_Discount; }
            set
            {
                m_Discount = value;
                DiscountDispaly = value.ToString();
                RaisePropertyChanged("Discount");
            }
        }
        /// <summary>
        /// 折扣字段
        /// </summary>
        private string m_DiscountDispaly;

        /// <summary>
        /// Turns a numeric string into display text. For example, "85" becomes "85%" and "100"
        /// becomes "无折扣", and any value becomes "0.00%" while IsGiving is true.
        /// </summary>
        public string DiscountDispaly
        {
            get { return m_DiscountDispaly; }
            set
            {
                decimal di;
                // A null or non-numeric value is ignored: the previous text is kept and no
                // notification is raised.
                if (decimal.TryParse(value, out di))
                {
                    if (IsGiving)
                    {
                        m_DiscountDispaly = "0.00%";
                    }
                    else
                    {
                        // The literal 100 is the no-discount value, matching the default of
                        // m_Discount.
                        if (di == 100)
                        {
                            m_DiscountDispaly = "无折扣";
                        }
                        else
                        {
                            // The caller's string is kept as given and only "%" is appended, so
                            // "85.50" shows as "85.50%".
                            m_DiscountDispaly = value;
                            m_DiscountDispaly += "%";
                        }

                    }

                    RaisePropertyChanged("DiscountDispaly");
                }
            }
        }
        /// <summary>
        /// 折后价格
        /// </summary>
        private decimal m_ActualPrice;

        public decimal ActualPrice
        {
            get { return m_ActualPrice; }
            set
            {
                m_ActualPrice = value;
                RaisePropertyChanged("ActualPrice");
            }
        }
        /// <summary>
        /// 金额
        /// </summary>
        private decimal m_Price;

        public decimal Price
        {
            get { return m_Price; }
            set
            {
                m_Price = value;
                RaisePropertyChanged("Price");
            }
        }
        /// <summary>
        /// 优惠金额
        /// </summary>
        private decimal m_DiscountPrice;

        public decimal DiscountPrice
        {
            get { return m_DiscountPrice; }
            set
            {
                m_DiscountPrice = value;
                // ActualPrice is derived from the OriginalPrice present at this moment, so
                // OriginalPrice must be set first. For example, OriginalPrice 198 with
                // DiscountPrice 30 gives ActualPrice 168. A later change to OriginalPrice does not
                // update ActualPrice.
                ActualPrice = OriginalPrice - value;
                RaisePropertyChanged("DiscountPrice");
            }
        }
        /// <summary>
        /// 赠单，取消赠单字段
        /// </summary>
        private string m_IsGivingText = "赠单";

        /// <summary>
        /// The initial text matches the default IsGiving value of false.
        /// </summary>
        public string IsGivingText
        {
            get { return m_IsGivingText; }
            set
            {
                m_IsGivingText = value;
                RaisePropertyChanged("IsGivingText");
            }
        }
        /// <summary>
        /// 是否显示技师的坐牌号
        /// </summary>
        public int POSpcusercodeShow { get; set; }
        /// <summary>
        /// 技师工号
        /// </summary>
        private string m_Technician;

        public string Technician
        {
            get { return m_Technician; }
            set
            {
                // When POSpcusercodeShow is 1, the assigned value is discarded and tcode is stored
                // in its place, so tcode and POSpcusercodeShow must be set before Technician.
                if (POSpcusercodeShow == 1)
                {
                    m_Technician = tcode;
                }
                else
                {
                    m_Technician = value;
                }
                RaisePropertyChanged("Technician");
            }
        }
        /// <summary>
        /// 技师（显示）
        /// </summary>
        public string DisplayTechnician
        {
            get
            {
                // A tsflag of 0 hides the technician completely. This property has no setter and
                // raises no notification, so views see a change only when they read it again.
                if (tsflag == 0)
                {
                    return "";
                }
                else
                {
                    string blockType = string.Empty;
                    // Maps the clock type code to a long label. Any code other than "1" to "5"
                    // leaves the label empty.
                    switch (ctype)
                    {
                        case "4":
                            blockType = "(CALL钟)";
                            break;
                        case "3":
                            blockType = "(点钟)";
                            break;
                        case "5":
                            blockType = "(加钟)";
                            break;
                        case "1":
                            blockType = "(轮钟)";
                            break;
                        case "2":
                            blockType = "(选钟)";
                            break;
                    }
                    // For example, with tcode "08", Technician "T1" and ctype "3", the result is
                    // "08-T1(点钟)". With POSpcusercodeShow 1 the technician part is left out,
                    // giving "08-(点钟)".
                    if (POSpcusercodeShow == 1)
                    {
                        return tcode + "-" + blockType;
                    }
                    return tcode + "-" + Technician + blockType;
                }
            }
        }
        /// <summary>
        /// 开钟时间
        /// </summary>
        private DateTime? m_StartDateTime;

        public DateTime? StartDateTime
        {
            get { return m_StartDateTime; }
            set
            {
                m_StartDateTime = value;
                RaisePropertyChanged("StartDateTime");
            }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OrderDateTime { get; set; }
        /// <summary>
        /// 提交人
        /// </summary>
        public string createname { get; set; }
        /// <summary>
        /// 下单人
        /// </summary>
        private string m_refname;

        public string refname
        {
            get { return m_refname; }
            set
            {
                m_refname = value;
                RaisePropertyChanged("refname");
            }
        }
        /// <summary>
        /// 完成时间
        /// </summary>
        private DateTime? m_EndDateTime;

        public DateTime? EndDateTime
        {
            get { return m_EndDateTime; }
            set
            {
                m_EndDateTime = value;
                RaisePropertyChanged("EndDateTime");
            }
        }
        /// <summary>
        /// 下单状态
        /// </summary>
        private int m_State;

        public int State
        {
            get { return m_State; }
            set
            {
                m_State = value;
                RaisePropertyChanged("State");
            }
        }
        /// <summary>
        /// 配送
        /// </summary>
        private string m_PsText = "配送";

        public string PsText
        {
            get { return m_PsText; }
            set
            {
                m_PsText = value;
                RaisePropertyChanged("PsText");
            }
        }
        /// <summary>
        /// 服务类型
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 床位编号
        /// </summary>
        public string bedid { get; set; }
        /// <summary>
        /// 床位名称
        /// </summary>
        public string bedname { get; set; }
        /// <summary>
        /// 房间编号
        /// </summary>
        public string roomid { get; set; }
        /// <summary>
        /// 房间名
        /// </summary>
        public string roomname { get; set; }

        private bool m_IsSelected;

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// 商品、项目类型
        /// 1-项目、2-商品
        /// </summary>
        public int detailsType { get; set; }
        /// <summary>
        /// 项目和商品Id
        /// </summary>
        public string productId { get; set; }

        /// <summary>
        /// Appended directly after productId when building roomorderid.
        /// </summary>
        public string projectId { get; set; }
        /// <summary>
        /// 钟类型
        /// </summary>
        private string m_ctype;

        public string ctype
        {
            get { return m_ctype; }
            set
            {
                m_ctype = value;
                RaisePropertyChanged("ctype");
            }
        }
        /// <summary>
        /// 技师编号
        /// </summary>
        public string tid { get; set; }
        /// <summary>
        /// 店内会员rf_vip
        /// </summary>
        public string refid { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 支付状态
        /// </summary>
        private int m_PayStatus;

        public int PayStatus
        {
            get { return m_PayStatus; }
            set
            {
                m_PayStatus = value;
                RaisePropertyChanged("PayStatus");
            }
        }
        /// <summary>
        /// SaleId
        /// </summary>
        public string saleid { get; set; }
        /// <summary>
        /// 床位编号+房间编号
        /// </summary>
        public string bedidandroomid
        {
            // Builds a placement key and takes the first non-blank value in this order: bedid,
            // then handcardid, then roomid on its own. For example, bedid "B2" with roomid "R1"
            // gives "B2,R1".
            get
            {
                if (!string.IsNullOrWhiteSpace(bedid))
                {
                    return bedid + "," + roomid;
                }
                if (!string.IsNullOrWhiteSpace(handcardid))
                {
                    return handcardid + "," + roomid;
                }
                return roomid;
            }
        }

        public string roomorderid
        {
            get
            {
                // Uses the same placement order as bedidandroomid and then adds productId and
                // projectId joined with no separator, with a null part adding nothing. For
                // example, handcardid "H5", roomid "R1", productId "P9" and a null projectId give
                // "H5,R1,P9".
                if (!string.IsNullOrWhiteSpace(bedid))
                {
                    return bedid + "," + roomid + "," + productId + projectId;
                }
                if (!string.IsNullOrWhiteSpace(handcardid))
                {
                    return handcardid + "," + roomid + "," + productId + projectId;
                }
                return roomid + "," + productId + projectId;
            }
        }
        /// <summary>
        /// 账单单号
        /// </summary>
        public string billid { get; set; }
        ///<summary>
        ///手牌
        ///</summary>
        public string handcardid { get; set; }
        ///<summary>
        ///手牌号
        ///</summary>
        private string m_handcardno;

        public string handcardno
        {
            get { return m_handcardno; }
            set
            {
                m_handcardno = value;
                RaisePropertyChanged("handcardno");
            }
        }
        /// <summary>
        /// 服务编号 
        /// </summary>
        public string snnum { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public decimal Min { get; set; }
        /// <summary>
        /// 加钟时间
        /// </summary>
        public decimal JMin { get; set; }
        /// <summary>
        /// 加钟金额
        /// </summary>
        public decimal JPrice { get; set; }
        /// <summary>
        /// 提成编号
        /// </summary>
        public string tlid { get; set; }
        /// <summary>
        /// 降点提交人工号
        /// </summary>
        public string refjobid { get; set; }
        /// <summary>
        /// 技师编号
        /// </summary>
        public string tcode { get; set; }
        /// <summary>
        /// 下单提成明细id
        /// </summary>
        public string reftlid { get; set; }
        /// <summary>
        /// 柜台编号
        /// </summary>
        public string counterid { get; set; }
        /// <summary>
        /// 柜台名称
        /// </summary>
        public string countername { get; set; }
        /// <summary>
        /// 商品类型
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// 是否参与折扣
        /// </summary>
        public int dscflag { get; set; }
        /// <summary>
        /// 是否出品
        /// </summary>
        public int presentflag { get; set; }
        /// <summary>
        /// 退卡时的结算单号
        /// </summary>
        public List<string> jzbillids { get; set; }
        /// <summary>
        /// 登钟订单，加钟订单，都是绑定登钟订单
        /// </summary>
        public string refbillid { get; set; }
        /// <summary>
        /// 会员赠送的产品，持久卡锁住了不能出服务
        /// 则在会员卡详情中赠送产品，需要登钟进行结算
        /// </summary>
        public List<string> giftids { get; set; }
        /// <summary>
        /// 标示，因为以前是以billid做为会员使用的服务表
        /// 累加到已登钟的订单上。现则不然　ｏｎｌｙｉｄ从而区分
        /// </summary>
        public string onlyid { get; set; }
        /// <summary>
        /// 感应加钟
        /// </summary>
        public int addclockoutflag { get; set; }
        /// <summary>
        /// 是否出钟标识
        /// </summary>
        public int tsflag { get; set; }
        /// <summary>
        /// 技师钟
        /// </summary>
        public string ctypeString
        {
            get
            {
                // Short form of the clock type labels used by DisplayTechnician. It is empty when
                // tsflag is 0 or the code is not one of "1" to "5".
                if (tsflag == 0)
                {
                    return "";
                }
                else
                {
                    string blockType = string.Empty;
                    switch (this.ctype)
                    {
                        case "1":
                            blockType = "(轮)";
                            break;
                        case "2":
                            blockType = "(选)";
                            break;
                        case "3":
                            blockType = "(点)";
                            break;
                        case "4":
                            blockType = "(call)";
                            break;
                        case "5":
                            blockType = "(加)";
                            break;
                    }
                    return blockType;
                }
            }
            set
            {
                // The assigned value is ignored. Assigning anything only raises a notification so
                // that views read the computed text again.
                RaisePropertyChanged("ctypeString");
            }
        }
        /// <summary>
        /// 付款类型
        /// </summary>
        private int m_paytype;

        public int paytype
        {
            get { return m_paytype; }
            set
            {
                m_paytype = value;
                RaisePropertyChanged("paytype");
            }
        }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cardno { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        public string typeid { get; set; }
        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime? validdate { get; set; }
        /// <summary>
        /// 用户
        /// </summary>
        public int userstatus { get; set; }
        /// <summary>
        /// 权限
        /// </summary>
        public int mpptflag { get; set; }
        /// <summary>
        /// 提交权限用到的单id
        /// 也要保存在数据库ss（j_mppt_valid）
        /// </summary>
        public string mpptbillid { get; set; }
        /// <summary>
        /// 标识不在上数据库临时表的项目编号，用来标识商品
        /// </summary>
        public int bxxpxxflag { get; set; }
        /// <summary>
        /// 主要作为提其备注的字段，提成打法的备注，药油的提成方案
        /// </summary>
        public string memodata { get; set; }
        /// <summary>
        /// 备注的方案加钱的
        /// 用来判断是钟是否加钱。药油可以加钱忽略成交价进行提成
        /// </summary>
        public decimal memoaddprice { get; set; }
        /// <summary>
        /// 是否含有套卡内项目
        /// </summary>
        private int m_setmealinflag;

        public int setmealinflag
        {
            get { return m_setmealinflag; }
            set
            {
                m_setmealinflag = value;
                RaisePropertyChanged("setmealinflag");
            }
        }
        /// <summary>
        /// 标记是否是套卡
        /// </summary>
        private int m_setmealflag;

        public int setmealflag
        {
            get { return m_setmealflag; }
            set
            {
                m_setmealflag = value;
                RaisePropertyChanged("setmealinflag");
            }
        }
        /// <summary>
        /// 套卡id
        /// </summary>
        public string setmealid { get; set; }
        /// <summary>
        /// 套卡单号
        /// </summary>
        public string setmealbillid { get; set; }
        /// <summary>
        /// 保定手牌后进行了临时转储
        /// </summary>
        public long currenttimemillis { get; set; }
        /// <summary>
        /// 套卡项目显示名称
        /// </summary>
        private string m_Name;

        public string Name
        {
            get { return m_Name; }
            set
            {
                // When memodata is blank, the value replaces the name.
                if (String.IsNullOrWhiteSpace(memodata))
                {
                    m_Name = value;
                }
                else
                {
                    // When memodata is not blank, the value is appended to the current name and
                    // followed by memodata in parentheses. For example, a current name "" with
                    // value "Oil" and memodata "M1" gives "Oil(M1)". Assigning the name again adds
                    // another suffix, so memodata must be set before Name.
                    m_Name = m_Name + value + "(" + memodata + ")";
                }
                RaisePropertyChanged("Name");
            }
        }
        /// <summary>
        /// 下切类型
        /// </summary>
        public int upclocktype { get; set; }
    }
}
