/*
 * Heads a stock adjustment bill: bill ids, sign-off details, status, the counters involved and the
 * handler. billtype holds a numeric type code, and the read-only billtypeText maps it to a display
 * label. The billtype setter notifies for both, so a label bound to billtypeText follows the code.
 * All other members except signtime are plain auto-properties.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class t_kc_modify_masterDto : BaseModel
    {
        #region ctor

        #endregion

        #region field
        #endregion
    
        #region prop
        public int sid { get; set; }
        public int spid { get; set; }
        public int bsid { get; set; }

        #region 签核时间
        private DateTime? m_signtime;
        public DateTime? signtime
        {
            get { return m_signtime; }
            set
            {
                m_signtime = value;
                RaisePropertyChanged("signtime");
            }
        }
        #endregion
        #region 单据编号
        public string billid { get; set; }
        #endregion

        #region 单订号 
        public string billno { get; set; }
        #endregion

        #region 签核人ID
        public string signid { get; set; }
        #endregion

        #region 签核人姓名
        public string signname { get; set; }
        #endregion

        #region 单据状态 0未签核 1已签核
        /// <summary>
        /// status, signid and signname raise no change notice, so a view bound to them does not
        /// refresh when they change. Of the sign-off fields, only signtime notifies.
        /// </summary>
        public int status { get; set; }
        #endregion

        #region 类型 1调拨入 2报损出 3其它入库 4其它出库
        private int m_billtype;
        public int billtype
        {
            get { return m_billtype; }
            set {
                m_billtype = value;
                RaisePropertyChanged("billtype");
                RaisePropertyChanged("billtypeText");
            }
        }
        /// <summary>
        /// billtypeText has no setter and no field of its own; each read recomputes it from
        /// m_billtype.
        /// </summary>
        public string billtypeText
        {
            get
            {
                // Codes 1 to 5 each have a label. Every other value, including the default 0 on a
                // new instance, reads back as "未定义类型".
                switch (m_billtype)
                {
                    case 1:
                        return "货柜调拨";

                    case 2:
                        return "报损出库";
                    case 3:
                        return "其它入库";
                    case 4:
                        return "其它出库";
                    case 5:
                        return "采购入库";


                    default:
                        return "未定义类型";
                }
            }
        }
        #endregion

        #region 经手货柜 编号
        /// <summary>
        /// The counter ids and their names are separate auto-properties, and nothing here keeps
        /// each id and name in step.
        /// </summary>
        public string adjustcounterid { get; set;}
        #endregion

        #region 经手货柜 名称
        public string adjustcountername { get; set; }
        #endregion
        #region 出货柜台ID
        public string outcounterid { get; set; }
        #endregion
        #region 出货柜台名称
        public string outcountername { get; set; }
        #endregion

        #region 收货柜台ID
        public string incounterid { get; set; }
        #endregion
        #region 收货柜台名称
        public string incountername { get; set; }
        #endregion
        #region 备注 
        public string memo { get; set; }
        #endregion

        #region 经办人id
        public string handlerid { get; set; }
        #endregion
        #region 经办人 
        public string handlername { get; set; }
        #endregion

        #endregion
    }
}
