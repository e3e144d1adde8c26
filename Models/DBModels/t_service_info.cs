using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 门店服务实体
    /// </summary>
    public class t_service_info : BaseModel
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
        /// 服务ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string serviceid { get; set; }

        /// <summary>
        /// 服务内容
        /// </summary>
        [MaxLength(30)]
        public string content { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }

        /// <summary>
        /// 停用标记(1.启用 0.停用)
        /// </summary>
        public int stopflag { get; set; }
    }
}
