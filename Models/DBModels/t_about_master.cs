using System;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 预约主表
    /// </summary>
    [LastUpdateDateTime("2022-08-11 16:06:00")]
    public class t_about_master:BaseModel
    {
        /// <summary>
        /// 账套ID
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 公司
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        ///  单据ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        [Unique]
        [PrimaryKey]
        public string billid { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string billno { get; set; }
        /// <summary>
        /// 客户姓名
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string name { get; set; }
        /// <summary>
        /// 客户手机
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string mobile { get; set; }
        /// <summary>
        /// 客户类型
        /// </summary>
        public int custtype { get; set; }
        /// <summary>
        /// 客户数量
        /// </summary>
        public int qty { get; set; }
        /// <summary>
        /// 技师ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string refid { get; set; }

        /// <summary>
        /// 预约到店时间
        /// </summary>
        public DateTime tostoretime { get; set; }

        /// <summary>
        /// 预留时长
        /// </summary>
        public int reservemin { get; set; }

        /// <summary>
        /// remark has no MaxLength, unlike the other strings. billid is marked Unique and
        /// PrimaryKey, and detail and room rows point to it. arrivetime stays null until it is set,
        /// so null means no arrival has been recorded. reservemin is a whole number with no range
        /// check.
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 业务状态  0已预约 1有效预约 2已取消 3已关闭 4 已超时
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 实际到店时间
        /// </summary>
        public DateTime? arrivetime { get; set; }
    }
}
