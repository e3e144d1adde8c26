using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 门店档/档对应实体
    /// </summary>
    public class t_setmeal_master : BaseModel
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
        /// 合作商ID
        /// </summary>
        public int bsid { get; set; }

        /// <summary>
        /// 套餐ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string billid { get; set; }

        /// <summary>
        /// 套餐名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 停用(1.启用 0.停用)
        /// </summary>
        public int stopflag { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int isort { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }
    }
}
