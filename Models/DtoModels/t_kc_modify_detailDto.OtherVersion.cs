/*
 * Holds one line of a stock adjustment bill: the product, the quantities at the outgoing and
 * incoming counters and in stock, the adjusted qty and modifyqty, prices, and an in or out flag.
 * Only qty and modifyqty notify when they change. Setting qty also announces modifyqty.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class t_kc_modify_detailDto : BaseModel
    {
        #region ctor

        #endregion

        #region field
        #endregion
        #region prop
        public int sid { get; set; }
        public int spid { get; set; }
        public int bsid { get; set; }

        #region 库存调整单号
        public string mbillid { get; set; }
        #endregion

        //商品名称
        public string productid { get; set; }
        public string barcode { get; set; }
        public string name { get; set; }
        public decimal outcounterqty { get; set; }
        public decimal incounterqty { get; set; }
        public decimal stockqty { get; set; }
        /// <summary>
        /// Setting qty leaves m_modifyqty untouched. It only tells listeners to re-read modifyqty,
        /// which returns its own unchanged value.
        /// </summary>
        public decimal qty { get { return m_qty; } set { m_qty = value;RaisePropertyChanged("qty");RaisePropertyChanged("modifyqty"); } }
       

        private decimal m_qty;
        private decimal m_modifyqty;
        #region 调整数量
        public decimal modifyqty
        {
            get { return m_modifyqty; }
            set
            {
                m_modifyqty = value;
                RaisePropertyChanged("modifyqty");
            }
        }
        #endregion

        #region 成本价
        public decimal costprice { get; set; }
        #endregion

        #region 零售价
        public decimal saleprice { get; set; }
        #endregion

        #region 零售金额
        /// <summary>
        /// amt is stored as given. Nothing here computes it from qty and saleprice.
        /// </summary>
        public decimal amt { get; set; }
        #endregion

        #region 出库标志 1出库 2入库
        /// <summary>
        /// outflag is a plain int, so any value, including the default 0, is accepted.
        /// </summary>
        public int outflag { get; set; }
        #endregion

        #region 排序
        public int isort { get; set; }
        #endregion

        #region 备注
        public string remark { get; set; }
        #endregion

        //调整前进价
        public decimal oldinprice { get; set; }
        #endregion
    }
}
