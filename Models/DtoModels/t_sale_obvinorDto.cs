/*
 * Shift handover records. t_sale_obvinorDto holds one operator's shift summary: login and logout
 * times, sale and return counts, and amounts. t_sale_obvinor_detailDto holds one line of that
 * summary broken down by pay way and transaction type. Both derive from NotificationObject, and
 * only some setters call RaisePropertyChanged; a setter that feeds a derived property also
 * notifies that property, as opername and opercode do for formatopername and itype does for
 * itypedesc. In the detail class, payableamt and itypedesc are computed on read from payflag,
 * saleamt and itype.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace Models.DtoModels
{
    [Serializable]
    public class t_sale_obvinorDto : NotificationObject
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }

        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public string flowid { get; set; }

        public string flowno { get; set; }

        public string operid { get; set; }

        /// <summary>
        /// Backing field for opername; formatopername reads it directly.
        /// </summary>
        private string m_opername;

        /// <summary>
        /// 操作人名称
        /// </summary>
        public string opername
        {
            get { return m_opername; }
            set { m_opername = value;
            this.RaisePropertyChanged("opername");
            this.RaisePropertyChanged("formatopername");
            }
        }

        /// <summary>
        /// Virtual, so a subclass can change the display text. Here it joins name and code as
        /// name(code); for example, opername "Cashier" and opercode "01" give "Cashier(01)". A null
        /// name yields "(01)", and because opercode starts as "", an unset code gives "Cashier()".
        /// </summary>
        public virtual string formatopername
        {
            get
            {
                return this.m_opername + "(" + this.opercode + ")";
            }
        }

        private DateTime m_logintime;

        /// <summary>
        /// 上班时间
        /// </summary>
        public DateTime logintime
        {
            get { return m_logintime; }
            set { m_logintime = value;
            this.RaisePropertyChanged("logintime");
            }
        }

        private DateTime m_logouttime;

        /// <summary>
        /// 下班时间
        /// </summary>
        public DateTime logouttime
        {
            get { return m_logouttime; }
            set { m_logouttime = value;
            this.RaisePropertyChanged("logouttime");
            }
        }

        public string machno { get; set; }

        public int salecnt { get; set; }

        public int returncnt { get; set; }

        public decimal returnamt { get; set; }

        public decimal halfdraw { get; set; }

        /// <summary>
        /// saleamt and payableamt notify on change, unlike payamt and the count fields, which are
        /// plain auto-properties.
        /// </summary>
        private decimal m_saleamt;

        /// <summary>
        /// 销售金额
        /// </summary>
        public decimal saleamt
        {
            get { return m_saleamt; }
            set { m_saleamt = value;
            this.RaisePropertyChanged("saleamt");
            }
        }
        private decimal m_payableamt;
        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal payableamt
        {
            get { return m_payableamt; }
            set { m_payableamt = value;
            this.RaisePropertyChanged("payableamt");
            }
        }
        /// <summary>
        /// 实收
        /// </summary>
        public decimal payamt { get; set; }

        public DateTime createtime { get; set; }

        /// <summary>
        /// Initialised to 1, so a new summary has appupdateflag 1; it is exposed through
        /// appupdateflag further down.
        /// </summary>
        private int m_appupdateflag = 1;

        public int upflag { get; set; }

        private string m_remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get { return m_remark; }
            set { m_remark = value;
            this.RaisePropertyChanged("remark");
            }
        }

        public decimal dutyamt { get; set; }

        public decimal discountamt { get; set; }

        public decimal presentqty { get; set; }

        public decimal presentamt { get; set; }

        public int payflag { get; set; }

        public int appupdateflag { get { return m_appupdateflag; } set { m_appupdateflag = value; } }

        /// <summary>
        /// Starts as an empty string rather than null. Setting it also notifies formatopername,
        /// because that property reads this code.
        /// </summary>
        private string m_opercode = "";
        public string opercode
        {
            get { return m_opercode; }
            set { m_opercode = value;
            this.RaisePropertyChanged("opercode");
            this.RaisePropertyChanged("formatopername");
            }
        }

        #endregion
    }

    /// <summary>
    /// Per-pay-way line of a shift handover. It carries the same flowid field as t_sale_obvinorDto.
    /// </summary>
    [Serializable]
    public class t_sale_obvinor_detailDto : NotificationObject
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }

        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public string flowid { get; set; }

        public string flowno { get; set; }

        public string paywayid { get; set; }

        public string payway { get; set; }

        public decimal saleamt { get; set; }

        /// <summary>
        /// The payable amount is derived on read: when payflag is 1 it equals saleamt, otherwise it
        /// is 0. For example, saleamt 50 gives 50 with payflag 1 and 0 with payflag 0.
        /// </summary>
        public decimal payableamt { 
            get {
                if (this.payflag == 1)
                {
                    return this.saleamt;
                }
                return 0;
            }
            // Assigning only calls RaisePropertyChanged. The value passed in is not kept, so the
            // amount read back still depends on payflag and saleamt.
            set { 
                
                this.RaisePropertyChanged("payableamt"); }
        }

        public decimal payamt { get; set; }

        private int m_itype;

        /// <summary>
        /// Setting itype also notifies itypedesc, whose text is chosen from m_itype.
        /// </summary>
        public int itype
        {
            get { return m_itype; }
            set { m_itype = value;
            this.RaisePropertyChanged("itype");
            this.RaisePropertyChanged("itypedesc");
            }
        }
        private string m_itypedesc;
        /// <summary>
        /// The getter maps itype to a label: 1 consumption, 2 member top-up, 3 member card issue, 4
        /// member card return, 5 count-card purchase, 6 count-card return, 7 member renewal, 8
        /// member balance adjustment, 9 member bonus adjustment, 10 refund detail. Any other value,
        /// including the default 0, gives an empty string.
        /// </summary>
        public string itypedesc {

            get {
                switch (m_itype)
                {
                    case 1:
                        return "消费";
                    case 2:
                        return "会员充值";
                    case 3:
                        return "会员发卡";
                    case 4:
                        return "会员退卡";
                    case 5:
                        return "购买次卡";
                    case 6:
                        return "退次卡";
                    case 7:
                        return "会员续期";
                    case 8:
                        return "会员余额调整";
                    case 9:
                        return "会员赠金调整";
                    case 10:
                        return "退款明细";
                    default:
                        return "";
                }
            }
            set { m_itypedesc = value;
            this.RaisePropertyChanged("itypedesc");
            }
        }
        public string remark { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal giveamt { get; set; }

        public int payflag { get; set; }

        /// <summary>
        /// Defaults to 1 as in the summary class, so new detail lines start with appupdateflag 1.
        /// </summary>
        private int m_appupdateflag = 1;

        public int appupdateflag { get { return m_appupdateflag; } set { m_appupdateflag = value; } }

        public int salecnt { get; set; }

        public decimal billnum { get; set; }
        #endregion

    }
}
