
/*
 * Links a service project to a product through projectid and productid, with a decimal quantity,
 * scoped by sid and spid. All members are plain auto-properties with no change notification.
 */
namespace Models.DtoModels
{
    public class t_project_productDto : BaseModel
    {
        #region ctor

        #endregion

        #region field
        #endregion

        #region prop
        public int sid { get; set; }
        public int spid { get; set; }

        #region 项目编号
        public string projectid { get; set; }
        #endregion
        #region 商品编号
        public string productid { get; set; }
        #endregion
        #region 数量
        public decimal qty { get; set; }
        #endregion

        #endregion
    }
}
