/*
 * Defines a bindable line item with a selection flag, code, name, price and status, each notifying
 * through BaseModel's RaisePropertyChanged. Also defines a plain summary type that groups such
 * items under one product id, together with a table count and amount. The summary type has no base
 * class and raises no notifications, so later changes to it don't reach bound views.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class t_bi_memodataDto : BaseModel
    {
        private bool m_IsSelected;
        private int m_spid;
        private string m_code;
        private string m_name;
        private decimal m_price;
        private int m_status;

        /// <summary>
        /// Virtual so a derived type can override selection handling; this setter notifies on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// spid协会
        /// </summary>
        public int spid
        {
            get { return m_spid; }
            set { m_spid = value; RaisePropertyChanged("spid"); }
        }
        /// <summary>
        /// 编码
        /// </summary>
        public string code
        {
            get { return m_code; }
            set { m_code = value; RaisePropertyChanged("code"); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string name
        {
            get { return m_name; }
            set { m_name = value; RaisePropertyChanged("name"); }
        }
        public decimal price
        {
            get { return m_price; }
            set { m_price = value; RaisePropertyChanged("price"); }
        }
        /// <summary>
        /// 状态1可用0不可用
        /// </summary>
        public int status
        {
            get { return m_status; }
            set { m_status = value; RaisePropertyChanged("status"); }
        }
        /// <summary>
        /// qty and configid are plain auto-properties without change notification, unlike the
        /// members above.
        /// </summary>
        public decimal qty { get; set; }
        public string configid { get; set; }
    }
    /// <summary>
    /// 计费汇总视图
    /// </summary>
    public class t_bi_memodataTotalDto
    {
        /// <summary>
        /// 商品编码
        /// </summary>
        public string productid { get; set; }
        /// <summary>
        /// 客桌数
        /// </summary>
        public decimal Purchaseqty { get; set; }
        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal Amt { get; set; }
        /// <summary>
        /// 明细
        /// </summary>
        public System.Collections.Generic.List<t_bi_memodataDto> memodatalist { get; set; }
    }
}
