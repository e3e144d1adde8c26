/*
 * Bundles the report sections shown on a first page view, one property per report plus a
 * string-to-decimal map for other figures. DataReport1 is the only part with logic: each time one
 * of its three commission totals is assigned, it recomputes all three rates against billnosumamt
 * and then raises a change notification. DataReport2 is a plain pair of figures.
 */
using System;
using System.Collections.Generic;

namespace Models.DtoModels
{
   public  class FirstPageDataViewDto
    {
        /// <summary>
        /// 各个提成指标
        /// </summary>
        public DataReport1 Report1 { get; set; }

        /// <summary>
        /// 账单平均消费
        /// </summary>
        public DataReport2 Report2 { get; set; }
        /// <summary>
        /// 技师有效率
        /// </summary>
        public DataReport4 Report4 { get; set; }

        /// <summary>
        /// 钟龄分布
        /// </summary>
        public List<DataReport5> Report5List { get; set; }

        /// <summary>
        /// 项目分布明细
        /// </summary>
        public List<DataReport6> Report6List { get; set; }

        /// <summary>
        /// 待收账单
        /// </summary>
        public DataReport7 Report7 { get; set; }

        /// <summary>
        /// 营业明细
        /// </summary>
        public DataReport8 Report8 { get; set; }


        /// <summary>
        /// 房态信息
        /// </summary>
        public DataReport9 Report9 { get; set; }

        /// <summary>
        /// 技师上钟数
        /// </summary>
        public DataReport10 Report10 { get; set; }

        /// <summary>
        /// 其它
        /// </summary>
        public Dictionary<string, decimal> HomeData { get; set; }
    }


    /// <summary>
    /// 各个提成指标
    /// </summary>
    public class DataReport1: NotificationObject
    {
        /// <summary>
        /// 账单总额
        /// </summary>
        public decimal billnosumamt { get; set; }

        /// <summary>
        /// Backing field for projectrramt; the setter routes through calcProfitRate so the rates
        /// stay in step with the totals.
        /// </summary>
        private decimal m_projectrramt;

        /// <summary>
        /// 项目提总额
        /// </summary>
        public decimal projectrramt
        {
            get
            {
                return m_projectrramt;
            }
            set
            {
                m_projectrramt = value;
                // Rates are recomputed before the notification, so a view reacting to it already
                // sees the new rate values. The rate properties themselves raise no notification.
                calcProfitRate();
                RaisePropertyChanged("projectrramt");
            }
        }

        /// <summary>
        /// 项目提率
        /// </summary>
        public decimal projectrate { get; set; }

        private decimal m_productrramt;

        /// <summary>
        /// 商品提总额
        /// </summary>
        public decimal productrramt
        {
            get
            {
                return m_productrramt;
            }
            set
            {
                m_productrramt = value;
                calcProfitRate();
                RaisePropertyChanged("productrramt");
            }
        }

        /// <summary>
        /// 商品提率
        /// </summary>
        public decimal productrate { get; set; }

        private decimal m_viprrramt;
        /// <summary>
        /// 会员充值提成额
        /// </summary>
        public decimal viprrramt
        {
            get
            {
                return m_viprrramt;
            }
            set
            {
                m_viprrramt = value;
                calcProfitRate();
                RaisePropertyChanged("viprrramt");
            }
        }


        /// <summary>
        /// 推广提成率
        /// </summary>
        public decimal viprate { get; set; }

        /// <summary>
        /// 账单数
        /// </summary>
        public int billcnt { get; set; }

        /// <summary>
        /// 退单金额
        /// </summary>
        public decimal refundamt { get; set; }

        /// <summary>
        /// 计算提成率
        /// </summary>
        private void calcProfitRate()
        {
            // billnosumamt is read here, not pushed: assigning it later does not recompute the
            // rates, so it must be set before the three totals. With a zero total, every rate is
            // set to 100 instead of dividing by zero.
            if (billnosumamt == 0)
            {
                viprate = 100;
                productrate = 100;
                projectrate = 100;
                return;
            }
            // Example: projectrramt 250 and billnosumamt 800 give 250/800 = 0.3125, which stays
            // 0.3125 after rounding to four places and becomes 31.25 after multiplying by 100. A
            // ratio of 1/3 rounds to 0.3333 and becomes 33.33. Math.Round on decimal rounds half
            // to even by default.
            projectrate = Math.Round(projectrramt / billnosumamt, 4)*100;
            productrate = Math.Round(productrramt / billnosumamt, 4)*100;
            viprate = Math.Round(viprrramt / billnosumamt, 4) * 100;
        }
    
    }

    /// <summary>
    /// 账单平均消费
    /// </summary>
    public class DataReport2
    { 
        /// <summary>
        /// 客人数
        /// </summary>
        public decimal persons { get; set; }

        /// <summary>
        /// 账单平均消费
        /// </summary>
        public decimal billavg { get; set; }
    }

}
