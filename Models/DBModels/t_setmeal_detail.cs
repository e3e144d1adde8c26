using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 套餐明细实体
    /// </summary>
    public class t_setmeal_detail : BaseModel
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
        /// 套餐ID
        /// </summary>
        [MaxLength(20)]
        public string mbillid { get; set; }

        /// <summary>
        /// 项目ID
        /// </summary>
        [MaxLength(20)]
        public string projectid { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        [MaxLength(20)]
        public string productid { get; set; }

        /// <summary>
        /// 项目数量或者产品数量	当type为0时值为项目默认开台钟长 数量
        /// </summary>
        public decimal qty { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int type { get; set; }


        /// <summary>
        /// 排序
        /// </summary>
        public int isort { get; set; }
    }
}
