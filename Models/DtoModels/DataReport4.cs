/*
 * Holds the counts for five kinds of item and keeps sumqty equal to their sum. Each of the five
 * count setters stores the new value, recomputes the total and then raises a change notification
 * for that count. A bound view therefore reads an up-to-date sumqty whenever a count changes. For
 * example, setting sumlqty to 2 and sumdqty to 3 while the other counts stay 0 gives a sumqty of
 * 5.
 */
using Models;
using Newtonsoft.Json;

namespace Models.DtoModels
{
    public class DataReport4 : NotificationObject
    {
        /// <summary>
        /// 合计
        /// </summary>
        public decimal sumqty { get; set; }
        /// <summary>
        /// 1礼券数量
        /// </summary>
        private decimal m_sumlqty { get; set; }
        public decimal sumlqty
        {
            get { return m_sumlqty; }
            set
            {
                m_sumlqty = value;
                // The total is recomputed before the notification is raised, so handlers that
                // react to the change already see the new sum.
                calcTotal();
                RaisePropertyChanged("sumlqty");
            }

        }
        /// <summary>
        ///2抵扣卡数量
        /// </summary>
        private decimal m_sumdqty { get; set; }
        public decimal sumdqty
        {
            get { return m_sumdqty; }
            set
            {
                m_sumdqty = value;
                calcTotal();
                RaisePropertyChanged("sumdqty");
            }

        }
        /// <summary>
        /// 3计次卡数量
        /// </summary>
        private decimal m_sumjqty { get; set; }
        public decimal sumjqty
        {
            get { return m_sumjqty; }
            set
            {
                m_sumjqty = value;
                calcTotal();
                RaisePropertyChanged("sumjqty");
            }

        }
        /// <summary>
        /// 4礼金数量
        /// </summary>
        private decimal m_sumcqty { get; set; }
        public decimal sumcqty
        {
            get { return m_sumcqty; }
            set
            {
                m_sumcqty = value;
                calcTotal();
                RaisePropertyChanged("sumcqty");
            }

        }
        /// <summary>
        /// 9抵扣券数量
        /// </summary>
        private decimal m_sumxqty { get; set; }
        public decimal sumxqty
        {
            get { return m_sumxqty; }
            set
            {
                m_sumxqty = value;
                calcTotal();
                RaisePropertyChanged("sumxqty");
            }

        }

        /// <summary>
        /// The total is built from the five backing values, so any value assigned directly to
        /// sumqty is replaced by the next count change.
        /// </summary>
        private void calcTotal()
        {
            sumqty = m_sumlqty + m_sumdqty + m_sumjqty + m_sumcqty + m_sumxqty;
        }

        public DataReport4()
        {
        }
    }
}
