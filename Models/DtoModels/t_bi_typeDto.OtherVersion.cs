/*
 * Describes one node of a product type tree. typeid1 to typeid3 hold up to three ancestor ids, and
 * level is kept as a string rather than a number. Unlike the other DTOs here it declares no base
 * class, so it has no change notification.
 */
namespace Models.DtoModels
{
    public class t_bi_typeDto
    {
        #region 类型ID
        public string typeid { get; set; }
        #endregion

        #region 品牌ID
        public int spid { get; set; }
        #endregion

        #region 编号
        public string code { get; set; }
        #endregion

        public string name { get; set; }

        #region 类型级别
        public string level { get; set; }
        #endregion

        #region 父节点
        public string typeid1 { get; set; }
        #endregion

        #region 父父节点
        public string typeid2 { get; set; }
        #endregion

        #region 父父父节点
        public string typeid3 { get; set; }
        #endregion

        #region 状态
        public int? status { get; set; }
        #endregion

        #region 排序
        public int isort { get; set; }
        #endregion
    }
}
