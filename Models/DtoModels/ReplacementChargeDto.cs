/*
 * Holds one pricing mode record: its type, start and add-on prices, caps, time windows and audit
 * fields. All are plain auto-properties except name, which raises a change notification through
 * NotificationObject. No pricing is computed here; the numbers are stored for other code to apply.
 */
namespace Models.DtoModels
{
    /// <summary>
    /// 计价模式
    /// </summary>
    public class ReplacementChargeDto : NotificationObject
    {
        /// <summary>
        /// 模式类型
        /// </summary>
        public int modetype
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get;
            set;
        }

        /// <summary>
        /// 服务员Id
        /// </summary>
        public int spid
        {
            get;
            set;
        }

        /// <summary>
        /// 起步价格
        /// </summary>
        public decimal startprice
        {
            get;
            set;
        }
        /// <summary>
        /// 加价价格
        /// </summary>
        public decimal addprice
        {
            get;
            set;
        }
 
        /// <summary>
        /// 收银员Id
        /// </summary>
        public int sid
        {
            get;
            set;
        }

        /// <summary>
        /// 模式类型名
        /// </summary>
        public string modetypename
        {
            get;
            set;
        }

        /// <summary>
        /// 封顶最大时长
        /// </summary>
        public decimal maxhour
        {
            get;
            set;
        }
        /// <summary>
        /// exceedminstatistics, exceedminstatistics1, exceedmin and exceedmin1 are four separate
        /// decimals; nothing here relates them.
        /// </summary>
        public decimal exceedminstatistics
        {
            get;
            set;
        }
        /// <summary>
        /// addpricestarttime and addpriceendtime are strings, so no time format is checked and
        /// comparing them needs parsing.
        /// </summary>
        public string addpriceendtime
        {
            get;
            set;
        }
        public string createid
        {
            get;
            set;
        }
        public decimal exceedmin1
        {
            get;
            set;
        }
        public decimal starthour
        {
            get;
            set;
        }
        public int id
        {
            get;
            set;
        }
        /// <summary>
        /// PAGE_ROW_NUMBER is stored like any other field; the class itself does no paging.
        /// </summary>
        public int PAGE_ROW_NUMBER
        {
            get;
            set;
        }
        public string createtime
        {
            get;
            set;
        }
        public decimal mprice
        {
            get;
            set;
        }
        public string pricingmodeid
        {
            get;
            set;
        }
        public decimal addpricemin
        {
            get;
            set;
        }
        public int exceedtype
        {
            get;
            set;
        }



        /// <summary>
        /// 封顶金额
        /// </summary>
        public decimal maxamt
        {
            // maxamt and maxhour are 0 when not supplied. The class gives 0 no special meaning
            // such as no cap; how it is read is left to callers.
            get;
            set;
        }
        public string createname
        {
            get;
            set;
        }
        /// <summary>
        /// automaticflag, exceedtype and status are unchecked ints; any value assigned is kept.
        /// </summary>
        public int automaticflag
        {
            get;
            set;
        }
        public string updateid
        {
            get;
            set;
        }
        public decimal exceedmin
        {
            get;
            set;
        }
        public decimal exceedminstatistics1
        {
            get;
            set;
        }
        public decimal mmin
        {
            get;
            set;
        }

        /// <summary>
        /// 名字
        /// </summary>
        private string m_name;
        /// <summary>
        /// name is the only property that notifies, so a bound view refreshes on a rename but not
        /// when prices or other fields change.
        /// </summary>
        public string name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                // The notification fires on every assignment, including when the value is
                // unchanged.
                RaisePropertyChanged("name");
            }
        }
        public string updatename
        {
            get;
            set;
        }
        public string addpricestarttime
        {
            get;
            set;
        }
        public int status
        {
            get;
            set;
        }
    }
}
