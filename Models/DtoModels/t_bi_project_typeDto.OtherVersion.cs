
/*
 * Describes a service project category by projecttypeid and name within spid and sid. Its status
 * is nullable, so null stands apart from the codes 0, 1 and 2.
 */
namespace Models.DtoModels
{
    public class t_bi_project_typeDto : BaseModel
    {
        #region ctor

        #endregion

        #region field
        #endregion
        #region prop
        public int spid { get; set; }
        public int sid { get; set; }

        #region 服务项目分类ID
        public string projecttypeid { get; set; }
        #endregion
        #region 服务项目分类名
        public string name { get; set; }
        #endregion
        #region 服务项目分类状态 0未启用 1启用 2停用
        public int? status { get; set; }
        #endregion
        #endregion

    }
}
