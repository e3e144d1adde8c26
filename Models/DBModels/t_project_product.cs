using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;
namespace Models.DBModels
{
    /// <summary>
    /// (t_project_product)套餐商品配比
    /// </summary>
    public class t_project_product : BaseModel
    {
        #region   Properties

        /// <summary>
        /// 组织机构
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// qty is decimal, so a fractional quantity such as 1.5 is kept exactly.
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 项目编号
        /// </summary>
        [MaxLength(20)]
        public string projectid { get; set; }
        /// <summary>
        /// 商品编号
        /// </summary>
        [MaxLength(20)]
        public string productid { get; set; }
        /// <summary>
        /// 产品数量
        /// </summary>
        public decimal qty { get; set; }
        #endregion
    }
}
