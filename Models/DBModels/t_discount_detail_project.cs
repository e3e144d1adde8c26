using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;
namespace Models.DBModels
{
    /// <summary>
    /// (t_discount_detail_project)项目折扣明细
    /// </summary>
    [LastUpdateDateTime("2025-05-05 11:15:00")]
    public class t_discount_detail_project : BaseModel
    {
        #region   Properties
        /// <summary>
        /// 额外索引
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 组织机构id
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 折扣ID
        /// </summary>
        [MaxLength(20)]
        public string mbillid { get; set; }
        /// <summary>
        /// 项目编码
        /// </summary>
        public string projectid { get; set; }
        /// <summary>
        /// 钟点修改低限折扣率
        /// </summary>
        public decimal lprice { get; set; }
        /// <summary>
        /// 小费修改低限折扣率
        /// </summary>
        public decimal xprice { get; set; }
        /// <summary>
        /// H5低限折扣
        /// </summary>
        public decimal dprice { get; set; }
        /// <summary>
        /// 完工折扣率
        /// </summary>
        public decimal cprice { get; set; }
        /// <summary>
        /// 接钟低限折扣
        /// </summary>
        public decimal jprice { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int isort { get; set; }

        /// <summary>
        /// 折扣率
        /// </summary>
        public decimal discount { get; set; }
        #endregion
    }
}
