/*
 * Holds the data objects for member balance and point ledgers, items ordered for a room, room
 * cards, role records, commission detail rows, room-status counters and version-service records.
 * Most classes derive from BaseModel or NotificationObject, and their setters call
 * RaisePropertyChanged so that bound views refresh. Read-only properties derive labels and amounts
 * from stored codes and numeric strings each time they are read. In RoomDetailsDto the setters
 * cascade: paytype 1 sets IsGiving, IsGiving sets IsGivingText, Discount feeds DiscountDispaly,
 * and DiscountPrice rewrites ActualPrice, with Calculate tying the prices together. Several
 * setters read other members at the moment of assignment, so the order in which a caller fills an
 * object changes what is stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Windows;

namespace Models.DtoModels
{
    /// <summary>
    /// Ledger row for balance movements. The amount fields are kept as strings and are parsed only
    /// inside the derived properties, so any value that fails decimal.TryParse counts as zero
    /// there.
    /// </summary>
    [Serializable]
    public class queryNowMoneysDto: BaseModel
    {
        public int spid { get; set; }

        public int sid { get; set; }

        public string vipid { get; set; }

        public string vipname { get; set; }

        public string vipno { get; set; }

        public string typeid { get; set; }

        public string mobile { get; set; }

        public string jscardname { get; set; }

        public string payname { get; set; }

        public string addmoney { get; set; }

        public string givemoney { get; set; }

        public string decmoney { get; set; }
        /// <summary>
        /// Backing field for the operation code. The four derived properties below all read it,
        /// which is why the setter raises a notification for each of them.
        /// </summary>
        private string m_opertype;
        public string opertype
        {
            get { return m_opertype; }
            set
            {
                m_opertype = value;
                RaisePropertyChanged(nameof(opertype));
                RaisePropertyChanged(nameof(opertypeText));
                RaisePropertyChanged(nameof(inoutType));
                RaisePropertyChanged(nameof(inoutTypeText));
            }
        }

        /// <summary>
        /// Maps operation codes "1" to "8" to fixed labels; any other code, including null, yields
        /// "未定义".
        /// </summary>
        public string opertypeText {get{
                switch (m_opertype)
                {
                    case "1":
                        return "充值";
                    case "2":
                        return "消费";
                    case "3":
                        return "签单";
                    case "4":
                        return "还款";
                    case "5":
                        return "会员转出";
                    case "6":
                        return "会员转入";
                    case "7":
                        return "兑换余额";
                    case "8":
                        return "余额调整";
                    default:
                        return "未定义";
                }
            } }


        /// <summary>
        /// Returns 1 for codes "1", "4", "6" and "7". Code "8" takes its sign from addmoney: "-50"
        /// gives -1, while "50", "0" or unparsable text gives 1, because a failed parse leaves
        /// zero. Every other code gives -1. The value is recomputed on every read.
        /// </summary>
        public int inoutType{get{
                if (m_opertype == "1" || m_opertype == "4" || m_opertype == "6" || m_opertype == "7")
                {
                    return 1;
                }
                else if(m_opertype == "8")
                {
                    decimal nbr1;
                    decimal.TryParse(this.addmoney, out nbr1);
                    if (nbr1 >= 0)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return -1;
                }
            } }

        /// <summary>
        /// Makes the same decision as inoutType, giving "收入" where inoutType returns 1 and "支出"
        /// where it returns -1. Change the two together or the number and the label will disagree.
        /// </summary>
        public string inoutTypeText {get{
                if (m_opertype == "1" || m_opertype == "4" || m_opertype == "6" || m_opertype == "7")
                {
                    return "收入";
                }
                else if (m_opertype == "8")
                {
                    decimal nbr1;
                    decimal.TryParse(this.addmoney, out nbr1);
                    if (nbr1 >= 0)
                    {
                        return "收入";
                    }
                    else
                    {
                        return "支出";
                    }
                }
                else
                {
                    return "支出";
                }
            } }

        private string m_bname;
        public string bname
        {
            get { return m_bname; }
            set {
                m_bname = value;
                RaisePropertyChanged(nameof(bname));
            }
        }

        /// <summary>
        /// Sum of addmoney and givemoney, each parsed with the current culture. For example, "100"
        /// and "20" give "120", and a null or malformed field adds zero. No notification is raised
        /// for this property when its inputs change.
        /// </summary>
        public string inAmt { get{
                decimal nbr1;
                decimal.TryParse(this.addmoney,out nbr1);
                decimal nbr2;
                decimal.TryParse(this.givemoney, out nbr2);
                return (nbr1 + nbr2).ToString();
            } }



        /// <summary>
        /// Computes addmoney plus givemoney minus decmoney, counting any failed parse as zero:
        /// "100", "20" and "30" give "90". The result comes from decimal.ToString, so its format
        /// follows the current culture.
        /// </summary>
        public string profitAmt
        {
            get
            {
                decimal nbr1;
                decimal.TryParse(this.addmoney, out nbr1);
                decimal nbr2;
                decimal.TryParse(this.givemoney, out nbr2);
                decimal nbr3;
                decimal.TryParse(this.decmoney, out nbr3);
                return (nbr1 + nbr2-nbr3).ToString();
            }
        }

        public string endmoney { get; set; }

        public string billno { get; set; }

        public string memo { get; set; }

        public string arrearages { get; set; }

        public string arrearagestotal { get; set; }
    }


    /// <summary>
    /// Ledger row for point movements, shaped like queryNowMoneysDto. Its income/expense label
    /// depends on the sign of point rather than on the operation code.
    /// </summary>
    [Serializable]
    public class queryNowPointsDto: BaseModel
    {
        public int spid { get; set; }

        public int sid { get; set; }

        public string vipid { get; set; }

        public string vipname { get; set; }

        public string vipno { get; set; }

        public string typeid { get; set; }

        public string mobile { get; set; }
        /// <summary>
        /// opertypeText also reads giftname, and giftname raises nothing. If giftname is assigned
        /// after opertype, a bound label keeps the old text until opertype is set again.
        /// </summary>
        private string m_opertype;
        public string opertype
        {
            get { return m_opertype; }
            set
            {
                m_opertype = value;
                RaisePropertyChanged(nameof(opertype));
                RaisePropertyChanged(nameof(opertypeText));
            }
        }

        /// <summary>
        /// Codes 4, 5 and 7 append giftname in parentheses, so a null giftname shows "()". Codes
        /// without a case, such as 8, fall to "未定义".
        /// </summary>
        public string opertypeText {get{
                switch (m_opertype)
                {
                    case "1":
                        return "消费积累";
                    case "2":
                        return "积分冲减";
                    case "3":
                        return "积分赠送";
                    case "4":
                        return "兑换项目("+ this.giftname + ")";
                    case "5":
                        return "兑换商品("+ this.giftname + ")";
                    case "6":
                        return "兑换余额";
                    case "7":
                        return "兑换次卡("+ this.giftname + ")";
                    case "9":
                        return "积分抵现";
                    default:
                        return "未定义";
                }
            } }

        private string m_bname;
        public string bname
        {
            get { return m_bname; }
            set
            {
                m_bname = value;
                RaisePropertyChanged(nameof(bname));
            }
        }

        /// <summary>
        /// point drives the income/expense label, so its setter also raises a notification for
        /// inoutTypeText.
        /// </summary>
        private string m_point;
        public string point
        {
            get { return m_point; }
            set
            {
                m_point = value;
                RaisePropertyChanged(nameof(point));
                RaisePropertyChanged("inoutType");
                RaisePropertyChanged(nameof(inoutTypeText));
            }
        }

        /// <summary>
        /// The sign of point decides the label: "-10" gives "支出", while "10", "0" or unparsable
        /// text gives "收入".
        /// </summary>
        public string inoutTypeText
        {
            get
            {
                decimal nbr1;
                decimal.TryParse(this.point, out nbr1);
                if (nbr1 >= 0)
                {
                    return "收入";
                }
                else
                {
                    return "支出";
                }
            }
        }

        public string endpoint { get; set; }

        public string billno { get; set; }

        public string memo { get; set; }

        public string giftname { get; set; }

        public string addpoint { get; set; }

        public string decpoint { get; set; }
    }

    /// <summary>
    /// Plain serializable record; none of its setters raise notifications.
    /// </summary>
    [Serializable]
    public class roleinfo
    {
        public Int64 id { get; set; }

        public int stopflag { get; set; }

        public int prvi { get; set; }

        public string menuid1 { get; set; }

        public string level { get; set; }

        public string showitem { get; set; }

        public string name { get; set; }

        public string menuid { get; set; }

        public int isort { get; set; }

        public string menuid3 { get; set; }

        public int type { get; set; }

        public string menuid2 { get; set; }

    }

    [Serializable]
    public class rolemap
    {
        public string name { get; set; }
    }

    /// <summary>
    /// One item ordered for a room, bed or hand card. Several setters read other members when they
    /// run, so callers need to set memodata before Name, tcode and POSpcusercodeShow before
    /// Technician, and paytype or IsGiving before Discount.
    /// </summary>
    [Serializable]
    public class RoomDetailsDto : NotificationObject
    {
        public RoomDetailsDto()
        {
        }
        public string verify_token { get; set; } = "";
        private Boolean m_IsGiving;
        public Boolean IsGiving
        {
            // Setting IsGiving also sets IsGivingText: true gives "取消赠单" and false gives "赠单".
            // DiscountDispaly is not recomputed here, so it keeps whatever was formatted when
            // Discount was last set.
            set { m_IsGiving = value; IsGivingText = value?"取消赠单":"赠单"; RaisePropertyChanged(nameof(IsGiving)); }
            get { return m_IsGiving; }
        }
        private decimal m_Count;
        public decimal Count
        {
            set { m_Count = value; RaisePropertyChanged(nameof(Count)); }
            get { return m_Count; }
        }

        public decimal SellPrice { get; set; }

        public decimal OriginalPrice { get; set; }

        /// <summary>
        /// Starts at 100, which DiscountDispaly treats as no discount. DiscountDispaly itself stays
        /// null until Discount is assigned.
        /// </summary>
        private decimal m_Discount = 100M;


        public decimal Discount
        {
            get { return m_Discount; }
            set
            {
                // Passes the number as text to DiscountDispaly, so the display string is rebuilt
                // on each assignment; for example, 85 becomes "85%".
                m_Discount = value;
                DiscountDispaly = value.ToString();
                RaisePropertyChanged(nameof(Discount));
            }
        }

        private string m_DiscountDispaly;
        public string DiscountDispaly
        {
            get { return m_DiscountDispaly; }
            set
            {
                // Text that does not parse as a decimal is ignored: nothing is stored and no
                // notification is raised. When it parses, IsGiving takes precedence and yields
                // "0.00%". Otherwise exactly 100 yields "无折扣", and any other value is stored with
                // "%" appended, so "85" becomes "85%".
                if (decimal.TryParse(value, out decimal nbr1))
                {
                    if (IsGiving)
                    {
                        m_DiscountDispaly = "0.00%";
                    }
                    else if (nbr1 == 100M)
                    {
                        m_DiscountDispaly = "无折扣";
                    }
                    else
                    {
                        m_DiscountDispaly = value;
                        m_DiscountDispaly += "%";
                    }
                    RaisePropertyChanged(nameof(DiscountDispaly));
                }
            }
        }
        private decimal m_ActualPrice;
        public decimal ActualPrice
        {
            get { return m_ActualPrice; }
            set { m_ActualPrice = value; RaisePropertyChanged(nameof(ActualPrice)); }
        }

        private decimal m_ActualTypePrice;
        public decimal ActualTypePrice
        {
            get { return m_ActualTypePrice; }
            set { m_ActualTypePrice = value; RaisePropertyChanged(nameof(ActualTypePrice)); }
        }

        private decimal m_Price;
        public decimal Price
        {
            get { return m_Price; }
            set { m_Price = value; RaisePropertyChanged(nameof(Price)); }
        }
        private decimal m_DiscountPrice;
        public decimal DiscountPrice
        {
            get
            {
                return m_DiscountPrice;
            }
            set
            {
                m_DiscountPrice = value;
                // Unless paytype is 3, assigning DiscountPrice recomputes ActualPrice as
                // OriginalPrice minus the discount, so OriginalPrice must already hold its final
                // value. With paytype 3, ActualPrice keeps its current value.
                if (this.paytype != 3)
                {
                    ActualPrice = OriginalPrice - value;
                }
                RaisePropertyChanged(nameof(DiscountPrice));
            }
        }



        /// <summary>
        /// Starts as "赠单" to match IsGiving's initial false, because the IsGiving setter, which
        /// normally keeps the two in step, has not run yet.
        /// </summary>
        private string m_IsGivingText = "赠单";
        public string IsGivingText
        {
            get { return m_IsGivingText; }
            set { m_IsGivingText = value; RaisePropertyChanged(nameof(IsGivingText)); }
        }

        /// <summary>
        /// Read by the Technician setter and by DisplayTechnician. A value of 1 switches both to
        /// the technician code in place of the assigned name.
        /// </summary>
        public int POSpcusercodeShow { get; set; }
        private string m_Technician;
        public string Technician
        {
            get { return m_Technician; }
            set
            {
                // When POSpcusercodeShow is 1, the assigned value is discarded and tcode, as it
                // stands at this moment, is stored instead, so tcode has to be set first.
                if (POSpcusercodeShow == 1)
                {
                    m_Technician = this.tcode;
                }
                else
                {
                    m_Technician = value;
                }
                RaisePropertyChanged(nameof(Technician));
            }
        }
        /// <summary>
        /// Defaults to 1; a value of 0 blanks DisplayTechnician, ctypeString and
        /// ctypeReplaceString. The setter raises no notification, so changing this flag alone does
        /// not refresh bound texts.
        /// </summary>
        private int m_tsflag = 1;
        public int tsflag
        {
            get { return m_tsflag; }
            set
            {
                m_tsflag = value;
            }
        }
        /// <summary>
        /// Builds the technician label from tcode, Technician and a clock-type suffix. When
        /// CheckParameter.chescardflag is 1 the suffix is dropped. Example: tcode "08", Technician
        /// "A", ctype "3", chescardflag not 1 and POSpcusercodeShow 0 give "08-A(点钟)"; with
        /// POSpcusercodeShow 1 the result is "08-(点钟)". An unknown ctype leaves the suffix empty.
        /// </summary>
        public string DisplayTechnician
        {
            get
            {
                if (this.tsflag == 0)
                {
                    return "";
                }

                string cttype = string.Empty;
                switch (ctype)
                {
                    case "4":
                        cttype = "(CALL钟)";
                        break;
                    case "3":
                        cttype = "(点钟)";
                        break;
                    case "5":
                        cttype = "(加钟)";
                        break;
                    case "1":
                        cttype = "(轮钟)";
                        break;
                    case "2":
                        cttype = "(选钟)";
                        break;
                    default:
                        break;
                }

                if (CheckParameter.chescardflag == 1)
                {
                    if (POSpcusercodeShow == 1)
                    {
                        return $"{tcode}";
                    }
                    else
                    {
                        return $"{tcode}-{Technician}";
                    }
                }
                else
                {
                    if (POSpcusercodeShow == 1)
                    {
                        return $"{tcode}-{cttype}";
                    }
                    else
                    {
                        return $"{tcode}-{Technician}{cttype}";
                    }
                }
            }
        }
        private DateTime? m_StartDateTime;
        public DateTime? StartDateTime
        {
            get { return m_StartDateTime; }
            set
            {
                m_StartDateTime = value;
                RaisePropertyChanged(nameof(StartDateTime));
            }
        }

        private DateTime? m_EndDateTime;
        public DateTime? EndDateTime
        {
            get { return m_EndDateTime; }
            set
            {
                m_EndDateTime = value;
                RaisePropertyChanged(nameof(EndDateTime));
            }
        }

        public DateTime OrderDateTime { get; set; }

        public string createname { get; set; }
        private string m_refname;
        public string refname
        {
            get { return m_refname; }
            set
            {
                m_refname = value;
                RaisePropertyChanged(nameof(refname));
            }
        }

        private int m_State;
        public int State
        {
            get { return m_State; }
            set
            {
                m_State = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        private String m_PsText= "配送";
        public String PsText
        {
            get { return m_PsText; }
            set
            {
                m_PsText = value;
                RaisePropertyChanged(nameof(PsText));
            }
        }
        Boolean m_IsSelected;
        /// <summary>
        /// 选中的状态
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Separate from the lowercase type property further down. C# names are case-sensitive, so
        /// the two hold independent values.
        /// </summary>
        public int Type { get; set; }

        public string bedid { get; set; }

        public string bedname { get; set; }
        String m_roomid;
        public string roomid
        {
            get { return m_roomid; }
            set
            {
                m_roomid = value;
                RaisePropertyChanged(nameof(roomid));
            }
        }

        public string roomname { get; set; }

        public int detailsType { get; set; }

        public string productId { get; set; }

        public string projectId { get; set; }

        string m_ctype;
        public string ctype
        {
            get { return m_ctype; }
            set
            {
                m_ctype = value;
                RaisePropertyChanged(nameof(ctype));
            }
        }
        public string tid { get; set; }

        public string refid { get; set; }

        public string remark { get; set; }

        Int32 m_PayStatus;
        public Int32 PayStatus
        {
            get { return m_PayStatus; }
            set
            {
                m_PayStatus = value;
                RaisePropertyChanged(nameof(PayStatus));
            }
        }

        public string saleid { get; set; }

        /// <summary>
        /// Location key that prefers bedid, then handcardid, each followed by a comma and roomid;
        /// with neither present it is just roomid. A blank or whitespace-only id counts as absent.
        /// </summary>
        public string bedidandroomid
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(bedid))
                {
                    return bedid + "," + roomid;
                }
                else if (!String.IsNullOrWhiteSpace(this.handcardid))
                {
                    return this.handcardid + "," + roomid;
                }
                else
                {
                    return roomid;
                }
            }
        }
        /// <summary>
        /// 获取项目或商品在操作的时候用到的房间ID
        /// </summary>
        public string roomorderid
        {
            // Uses the same priority as bedidandroomid and appends the item ids after a further
            // comma. productId and projectId are joined with no separator, so bedid "b1", roomid
            // "r2", productId "p3" and a null projectId give "b1,r2,p3".
            get
            {
                if (!String.IsNullOrWhiteSpace(bedid))
                {
                    return bedid + "," + roomid + "," + productId + projectId;
                }
                else if (!String.IsNullOrWhiteSpace(this.handcardid))
                {
                    return this.handcardid + "," + roomid + "," + productId + projectId;
                }
                else
                {
                    return roomid + "," + productId + projectId;
                }
            }
        }

        public string billid { get; set; }

        public string handcardid { get; set; }

        String m_handcardno;
        public string handcardno
        {
            get { return m_handcardno; }
            set
            {
                m_handcardno = value;
                RaisePropertyChanged(nameof(handcardno));
            }
        }

        public string snnum { get; set; }

        public decimal Min { get; set; }

        public decimal JMin { get; set; }

        public decimal JPrice { get; set; }

        public string tlid { get; set; }

        public string refjobid { get; set; }

        public string tcode { get; set; }

        public string reftlid { get; set; }

        public string counterid { get; set; }

        public string countername { get; set; }

        public int type { get; set; }

        public int dscflag { get; set; }

        public int presentflag { get; set; }

        public List<string> jzbillids { get; set; }

        public string refbillid { get; set; }

        public List<string> giftids { get; set; }

        public string onlyid { get; set; }

        public int addclockoutflag { get; set; }
        private string m_Name;
        /// <summary>
        /// Reading adds the "【团】" prefix when douyinflag is 1; the stored name never carries it. If
        /// memodata is non-blank when Name is assigned, the value is appended to the stored name
        /// and followed by memodata in parentheses. For example, a stored null, value "Tea" and
        /// memodata "hot" give "Tea(hot)".
        /// </summary>
        public string Name {
            get {
                if (m_douyinflag == 1)
                {
                    return "【团】"+m_Name;
                }
                else
                {
                    return m_Name;
                }
            }
            set {
                if (string.IsNullOrWhiteSpace(this.memodata))
                {
                    m_Name = value;
                }
                else
                {
                    m_Name = m_Name + value+ "("+this.memodata+")"; 
                }
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// 计算方法
        /// </summary>
        public void Calculate()
        {
            // ActualPrice and OriginalPrice each include memoaddprice once, so it cancels out of
            // DiscountPrice. Example: Count 2, Price 40, SellPrice 50 and memoaddprice 5 give
            // ActualPrice 85, OriginalPrice 105 and DiscountPrice 20. The DiscountPrice setter
            // then sets ActualPrice to 105 minus 20, the same 85, unless paytype is 3.
            ActualPrice = Count * Price+this.memoaddprice;
            // This must run before DiscountPrice is assigned, because that setter reads
            // OriginalPrice to recompute ActualPrice.
            OriginalPrice = Count * SellPrice + this.memoaddprice;
            DiscountPrice = OriginalPrice - ActualPrice;//优惠金额
        }
        /// <summary>
        /// Short clock-type tag for codes "1" to "5"; any other code gives an empty string, as does
        /// tsflag 0. The setter ignores its value and only raises a notification, so any assignment
        /// acts as a refresh request after ctype or tsflag changes.
        /// </summary>
        public string ctypeString
        {
            get
            {
                if (this.tsflag == 0)
                {
                    return "";
                }
                string rtn = string.Empty;
                switch (ctype)
                {
                    case "1"://轮钟
                        rtn = "(轮)";
                        break;
                    case "2"://选钟  
                        rtn = "(选)";
                        break;
                    case "3"://点钟  
                        rtn = "(点)";
                        break;
                    case "4"://call钟  
                        rtn = "(call)";
                        break;
                    case "5"://加钟  
                        rtn = "(加)";
                        break;
                }
                return rtn;
            }
            set
            {
                RaisePropertyChanged(nameof(ctypeString));
            }
        }
        /// <summary>
        /// Uses the same mapping as ctypeString, but with the full clock-type names and no
        /// parentheses. Its setter also only raises a notification.
        /// </summary>
        public string ctypeReplaceString
        {
            get
            {
                if (this.tsflag == 0)
                {
                    return "";
                }
                string rtn = string.Empty;
                switch (ctype)
                {
                    case "1"://轮钟
                        rtn = "轮钟";
                        break;
                    case "2"://选钟  
                        rtn = "选钟";
                        break;
                    case "3"://点钟  
                        rtn = "点钟";
                        break;
                    case "4"://call钟  
                        rtn = "call钟";
                        break;
                    case "5"://加钟  
                        rtn = "加钟";
                        break;
                }
                return rtn;
            }
            set
            {
                RaisePropertyChanged(nameof(ctypeReplaceString));
            }
        }
        int m_paytype;
        public int paytype
        {
            get { return m_paytype; }
            set
            {
                m_paytype = value;
                // Only the value 1 touches IsGiving, and only to set it true; any other paytype
                // leaves IsGiving unchanged. IsGiving affects DiscountDispaly only when Discount
                // is next assigned, so paytype should be set before Discount.
                if (value == 1)
                {
                    this.IsGiving = true;
                }
                RaisePropertyChanged(nameof(paytype));
            }
        }


        public string cardno { get; set; }

        /// <summary>
        /// 会员类型
        /// </summary>
        public string typeid { get; set; }

        public string consumptionstypeid { get; set; }

        public DateTime? validdate { get; set; }

        public int userstatus { get; set; }

        public int mpptflag { get; set; }

        public string mpptbillid { get; set; }

        public int bxxpxxflag { get; set; }

        public string memodata { get; set; }

        /// <summary>
        /// Calculate adds this amount once to both ActualPrice and OriginalPrice; it is not
        /// multiplied by Count.
        /// </summary>
        public decimal memoaddprice { get; set; }

        int m_setmealinflag;
        public int setmealinflag
        {
            get
            {
                return m_setmealinflag;
            }
            set
            {
                m_setmealinflag = value;

                RaisePropertyChanged(nameof(setmealinflag));
            }
        }

        int m_setmealflag;
        public int setmealflag
        {
            get
            {
                return m_setmealflag;
            }
            set
            {
                m_setmealflag = value;

                RaisePropertyChanged(nameof(setmealinflag));
            }
        }
        public string setmealid { get; set;}

        public string setmealbillid { get; set; }

        public long currenttimemillis { get; set; }
        int m_douyinflag;
        public int upclocktype { get; set; }

        public string projecttypeid { get; set; }

        /// <summary>
        /// Setting the flag also raises a notification for Name, because the Name getter adds its
        /// prefix based on this value.
        /// </summary>
        public int douyinflag
        {
            get
            {
                return m_douyinflag;
            }
            set
            {
                m_douyinflag = value;
                RaisePropertyChanged(nameof(douyinflag));
                RaisePropertyChanged(nameof(Name));
            }
        }
        public int usepointflag { get; set; }
        public decimal usepoints { get; set; }
        public decimal usepointtomoney { get; set; }
        public int usepointlimittype { get; set; }
        public decimal usepointlimitamt { get; set; }
        public decimal usepointlimitset { get; set; }
        decimal m_usepointratio;
        public decimal usepointratio
        {
            get
            {
                return m_usepointratio;
            }
            set
            {
                m_usepointratio = value;

                RaisePropertyChanged(nameof(usepointratio));
            }
        }
        public string producttypeid { get; set; }
        public string giftid { get; set; }
        public int giftpid { get; set; }
        public string giftcode { get; set; }


    }

    /// <summary>
    /// State of one room card. waitContent and ctypeString are computed on each read from the
    /// current clock and settings. Their setters only raise notifications, so a timer or caller can
    /// make bound views read them again.
    /// </summary>
    public class RoomInfoDetailsDto : NotificationObject
    {
        #region 属性

        public string roomid { get; set; }

        public string roomname{ get; set; }

        public int roomstatus { get; set; }

        private string m_tcode;
        public string tcode{
            get { return m_tcode; }
            set
            {
                m_tcode = value;
                RaisePropertyChanged(nameof(tcode));
            }
        }
        private string m_ctype;
        public string ctype {
            get { return m_ctype; }
            set
            {
                m_ctype = value;
                RaisePropertyChanged(nameof(ctype));
            }
        }

        public int tsflag { get; set; }

        public int addclockoutflag { get; set; }

        public string refbillid { get; set; }

        /// <summary>
        /// Blank when tsflag is 0 or CheckParameter.chescardflag is 1. Otherwise it is the short
        /// tag for ctype "1" to "5", and empty for any other code.
        /// </summary>
        public string ctypeString {
            get {
                if (this.tsflag == 0)
                {
                    return "";
                }
                string cttype = string.Empty;
                if (CheckParameter.chescardflag!=1)
                {
                    switch (this.ctype)
                    {
                        case "1":
                            cttype = "(轮)";
                            break;
                        case "2":
                            cttype = "(选)";
                            break;
                        case "3":
                            cttype = "(点)";
                            break;
                        case "4":
                            cttype = "(call)";
                            break;
                        case "5":
                            cttype = "(加)";
                            break;
                        default:
                            break;
                    }
                }
                return cttype;
                
            }
            set {
                RaisePropertyChanged(nameof(ctypeString));
            } 
        }

        public DateTime? startDateTime { get; set; }

        public Int32 State { get; set; }

        public DateTime orderDateTime { get; set; }

        public decimal Min { get; set; }

        /// <summary>
        /// State 0 shows the minutes since orderDateTime. State 1 with a startDateTime compares
        /// elapsed minutes with Min: with Min 60, 75 elapsed minutes give "超时:15′" (or "剩余:0" when
        /// addclockoutflag is 2), and 40 give "剩余:20′". Exactly 60 is not overtime and gives
        /// "剩余:0′". Any other state, or State 1 without a start time, gives an empty string. The
        /// "#0" format rounds to whole minutes.
        /// </summary>
        public string waitContent
        {
            get
            {
                if (State == 0)
                {
                    return ("等待:" + (DateTime.Now - orderDateTime).TotalMinutes.ToString("#0") + "′");
                }
                else if (startDateTime != null && State == 1)
                {
                    double result = (DateTime.Now - Convert.ToDateTime(startDateTime)).TotalMinutes;
                    if (result > Convert.ToDouble(Min))
                    {
                        if (this.addclockoutflag == 2)
                        {
                            return "剩余:0";
                        }
                        else
                        {
                            return ("超时:" + (result - Convert.ToDouble(Min)).ToString("#0") + "′");
                        }

                    }
                }
                if (startDateTime != null && State == 1)
                {
                    return ("剩余:" + (Convert.ToDouble(Min) - (DateTime.Now - Convert.ToDateTime(startDateTime)).TotalMinutes).ToString("#0") + "′");
                }

                return "";
            }
            set
            {
                RaisePropertyChanged(nameof(waitContent));
            }
        }

        private t_appearancesettingDto m_SelectRoomCardSkin;
        public t_appearancesettingDto SelectRoomCardSkin
        {
            get { return m_SelectRoomCardSkin; }
            set
            {
                m_SelectRoomCardSkin = value;
                RaisePropertyChanged(nameof(SelectRoomCardSkin));
            }
        }
        /// <summary>
        /// Public field that defaults to Collapsed and backs JFVisibitity below. The other
        /// Visibility backing fields start at the enum's default value, Visible.
        /// </summary>
        public System.Windows.Visibility m_JFVisibitity =System.Windows.Visibility.Collapsed;

        private int m_WxopenpricingMinText;
        public int WxopenpricingMinText
        {
            get { return m_WxopenpricingMinText; }
            set
            {
                m_WxopenpricingMinText = value;
                RaisePropertyChanged(nameof(WxopenpricingMinText));
            }
        }
        public double? m_wxopenpricingmin;
        public double? wxopenpricingmin
        {
            get { return m_wxopenpricingmin; }
            set
            {
                m_wxopenpricingmin = value;
                RaisePropertyChanged(nameof(wxopenpricingmin));
            }
        }
        public System.Windows.Visibility m_gdscVisibility;
        public System.Windows.Visibility gdscVisibility
        {
            get { return m_gdscVisibility; }
            set
            {
                m_gdscVisibility = value;
                RaisePropertyChanged(nameof(gdscVisibility));
            }
        }
        public System.Windows.Visibility m_ptjfVisibility;
        public System.Windows.Visibility ptjfVisibility
        {
            get { return m_ptjfVisibility; }
            set
            {
                m_ptjfVisibility = value;
                RaisePropertyChanged(nameof(ptjfVisibility));
            }
        }
        public System.Windows.Visibility m_JSVisibitity;
        public System.Windows.Visibility JSVisibitity
        {
            get { return m_JSVisibitity; }
            set
            {
                m_JSVisibitity = value;
                RaisePropertyChanged(nameof(JSVisibitity));
            }
        }
        public System.Windows.Visibility JFVisibitity
        {
            get { return m_JFVisibitity; }
            set
            {
                m_JFVisibitity = value;
                RaisePropertyChanged(nameof(JFVisibitity));
            }
        }
        private string m_KeeptimeText;
        public string KeeptimeText
        {
            get { return m_KeeptimeText; }
            set
            {
                m_KeeptimeText = value;
                RaisePropertyChanged(nameof(KeeptimeText));
            }
        }

        public string roomkeeptimetime { get; set; }
        private string m_RoomFeeamt;
        public string RoomFeeamt
        {
            get { return m_RoomFeeamt; }
            set
            {
                m_RoomFeeamt = value;
                RaisePropertyChanged(nameof(RoomFeeamt));
            }
        }
        #endregion
    }

    /// <summary>
    /// Commission detail row. displayname returns projectname when it is non-blank and otherwise
    /// falls back to productname, which may itself be null.
    /// </summary>
    [Serializable]
    public class RoyalyDetailDto : BaseModel
    {
        public int PAGE_ROW_NUMBER { get; set; }

        public string projectname { get; set; }

        public string createtime { get; set; }

        public string saleid { get; set; }

        public decimal amt { get; set; }

        public int spid { get; set; }

        public string userid { get; set; }

        public string roomid { get; set; }

        public int sid { get; set; }

        public string roomname { get; set; }

        public string ctype { get; set; }

        public string ctypename { get; set; }

        public decimal qty { get; set; }

        public decimal commission { get; set; }

        public int id { get; set; }

        public string billno { get; set; }

        public string projectid { get; set; }

        public string vipno { get; set; }

        public string name { get; set; }

        public string billamt { get; set; }

        public decimal saleductamt { get; set; }

        public string productname { get; set; }

        public string handcardno { get; set; }

        public string displayname {
            get {
                if (string.IsNullOrWhiteSpace(this.projectname))
                {
                    return this.productname;
                }
                else
                {
                    return this.projectname;

                }
            }
         }
    }


    /// <summary>
    /// Room counts by category. Each setter raises its own notification, so every bound count
    /// refreshes independently. Nothing here keeps total in step with the other counts.
    /// </summary>
    public class RoomListSumdata : BaseModel
    {
        private Int32 m_kxtotal;
        public Int32 kxtotal
        {
            get { return m_kxtotal; }
            set
            {
                m_kxtotal = value;
                RaisePropertyChanged(nameof(kxtotal));
            }
        }

        private Int32 m_total;
        public Int32 total
        {
            get { return m_total; }
            set
            {
                m_total = value;
                RaisePropertyChanged(nameof(total));
            }
        }

        private Int32 m_wxtotal;
        public Int32 wxtotal
        {
            get { return m_wxtotal; }
            set
            {
                m_wxtotal = value;
                RaisePropertyChanged(nameof(wxtotal));
            }
        }

        private Int32 m_zftotal;
        public Int32 zftotal
        {
            get { return m_zftotal; }
            set
            {
                m_zftotal = value;
                RaisePropertyChanged(nameof(zftotal));
            }
        }

        private Int32 m_yytotal;
        public Int32 yytotal
        {
            get { return m_yytotal; }
            set
            {
                m_yytotal = value;
                RaisePropertyChanged(nameof(yytotal));
            }
        }

        private Int32 m_usetotal;
        public Int32 usetotal
        {
            get { return m_usetotal; }
            set
            {
                m_usetotal = value;
                RaisePropertyChanged(nameof(usetotal));
            }
        }
        private Int32 m_xxtotal;
        public Int32 xxtotal
        {
            get { return m_xxtotal; }
            set
            {
                m_xxtotal = value;
                RaisePropertyChanged(nameof(xxtotal));
            }
        }


    }
    /// <summary>
    /// Plain serializable record with no derived members and no notifications.
    /// </summary>
    [Serializable]
    public class sys_version_serviceDto
    {
        public Int32 spid { get; set; }

        public Int32 sid { get; set; }

        public Int32 verid { get; set; }

        public Int32 status { get; set; }

        public string veridname { get; set; }

        public DateTime createtime { get; set; }

        public DateTime updateitme { get; set; }
    }

}
