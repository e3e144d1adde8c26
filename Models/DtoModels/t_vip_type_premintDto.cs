namespace Models.DtoModels
{
    public class t_vip_type_premintDto : BaseModel
    {
        #region 属性

        /// <summary>
        /// Plain auto-properties with no change notification.
        /// </summary>
        public int spid { get; set; }

        public int sid { get; set; }

        /// <summary>
        /// 会员类型
        /// </summary>
        public string typeid { get; set; }

        /// <summary>
        /// 优惠项目
        /// </summary>
        public string itemid { get; set; }

        /// <summary>
        /// 1启用 0停用
        /// </summary>
        public string status { get; set; }

        #endregion 属性
    }
}
