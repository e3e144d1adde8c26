/*
 * Holds totals for a summary row as observable properties. Every setter stores its value and then
 * raises PropertyChanged through NotificationObject, so a bound view refreshes each total as soon
 * as it is assigned. The amount names match the fields of t_salemaster_sumdata with a ttl prefix,
 * plus a quantity and a row title. Nothing here computes a total; each value is assigned from
 * outside.
 */
namespace Models.DtoModels
{
    /// <summary>
    /// 合计实体模型
    /// </summary>
    public class SumModel : NotificationObject
    {
        #region Fields

        /// <summary>
        /// Defaults to 合计 (total), so a summary row has a label even if Title is never set.
        /// </summary>
        private string m_Title = "合计";

        private decimal m_ttlretailamt;

        private decimal m_ttldiscountamt;

        private decimal m_ttlamt;

        private decimal m_ttlroundamt;

        private decimal m_ttlpayment;

        private decimal m_ttlchangeamt;

        private decimal m_ttlpreferentialamt;

        private decimal m_qty;

        #endregion Fields

        #region Properties

        /// <summary>
        /// 合计
        /// </summary>
        public string Title
        {
            get
            {
                return this.m_Title;
            }
            set
            {
                this.m_Title = value;
                // The string passed to RaisePropertyChanged must equal the property name exactly,
                // or bindings on Title miss the change; every setter in this class follows that
                // pattern.
                RaisePropertyChanged("Title");
            }
        }

        public decimal ttlretailamt
        {
            get
            {
                return this.m_ttlretailamt;
            }
            set
            {
                this.m_ttlretailamt = value;
                RaisePropertyChanged("ttlretailamt");
            }
        }

        /// <summary>
        //优惠金额
        /// </summary>
        public decimal ttldiscountamt
        {
            get
            {
                return this.m_ttldiscountamt;
            }
            // Kept apart from ttlpreferentialamt, which carries the same label; each has its own
            // field and its own change notification.
            set
            {
                this.m_ttldiscountamt = value;
                RaisePropertyChanged("ttldiscountamt");
            }
        }

        /// <summary>
        //金额
        /// </summary>
        public decimal ttlamt
        {
            get
            {
                return this.m_ttlamt;
            }
            set
            {
                this.m_ttlamt = value;
                RaisePropertyChanged("ttlamt");
            }
        }

        //抹零
        public decimal ttlroundamt
        {
            get
            {
                return this.m_ttlroundamt;
            }
            set
            {
                this.m_ttlroundamt = value;
                RaisePropertyChanged("ttlroundamt");
            }
        }

        //实收金额
        public decimal ttlpayment
        {
            get
            {
                return this.m_ttlpayment;
            }
            set
            {
                this.m_ttlpayment = value;
                RaisePropertyChanged("ttlpayment");
            }
        }

        //找零金额
        public decimal ttlchangeamt
        {
            get
            {
                return this.m_ttlchangeamt;
            }
            set
            {
                this.m_ttlchangeamt = value;
                RaisePropertyChanged("ttlchangeamt");
            }
        }

        //优惠金额
        public decimal ttlpreferentialamt
        {
            get
            {
                return this.m_ttlpreferentialamt;
            }
            set
            {
                this.m_ttlpreferentialamt = value;
                RaisePropertyChanged("ttlpreferentialamt");
            }
        }

        //数量
        public decimal qty
        {
            get
            {
                return this.m_qty;
            }
            // Quantity is a decimal, so fractional amounts such as 1.5 add up without rounding.
            set
            {
                this.m_qty = value;
                RaisePropertyChanged("qty");
            }
        }

        #endregion Properties
    }
}
