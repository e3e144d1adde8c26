using System;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// One balance movement for a member. Unlike most records here it does not derive from
    /// BaseModel, and its key is the Identity id.
    /// </summary>
    public class t_vip_money_detail_pc
    {
        /// <summary>
        /// ID
        /// </summary>
        [Identity]
        public int id { get; set; }
        /// <summary>
        /// 门店
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 总店
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 会员标识
        /// </summary>
        [MaxLength(20)]
        public string vipid { get; set; }
        /// <summary>
        /// 会员名
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }
        /// <summary>
        /// 会员号
        /// </summary>
        [MaxLength(20)]
        public string vipno { get; set; }
        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal rramt { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal giveamt { get; set; }
        /// <summary>
        /// 类型; 0充值 1.赠送 2.消费记录
        /// </summary>
        public int itype { get; set; }
        /// <summary>
        /// 支付方式ID
        /// </summary>
        [MaxLength(20)]
        public string payid { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        [MaxLength(20)]
        public string payname { get; set; }
        /// <summary>
        /// 操作员标识
        /// </summary>
        [MaxLength(20)]
        public string operid { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        [MaxLength(30)]
        public string opername { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createtime
        {
            get { return m_createtime; }
            set { m_createtime = value; }
        }
        /// <summary>
        /// Captured once, in local time, when the instance is constructed, not when the row is
        /// written. A record built early and saved later keeps the earlier time. Assigning
        /// createtime replaces it.
        /// </summary>
        private DateTime m_createtime = System.DateTime.Now;
    }
}
