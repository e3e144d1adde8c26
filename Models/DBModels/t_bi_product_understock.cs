using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// 门店产品未入库实体
    /// </summary>
    public class t_bi_product_understock : BaseModel
    {
        /// <summary>
        /// 加盟商ID
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 店铺ID
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        [MaxLength(20)]
        public string productid { get; set; }

        /// <summary>
        /// 最大库存
        /// </summary>
        public decimal maxstock { get; set; }

        /// <summary>
        /// 最小库存
        /// </summary>
        public decimal minstock { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime opertime { get; set; }
    }
}
