using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 门店房间类型实体
    /// </summary>
    public class t_bi_room_type : BaseModel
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
        /// 房间类型ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string roomtypeid { get; set; }

        /// <summary>
        /// 房间类型名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }
    }
}
