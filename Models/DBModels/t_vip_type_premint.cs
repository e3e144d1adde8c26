namespace Models.DBModels
{
    /// <summary>
    /// 会员类型充值方式
    /// </summary>
    public class t_vip_type_premint : BaseModel 
    {
        /// <summary>
        /// spid is the store and sid the head office, as in the other records here.
        /// </summary>
        public int spid { get; set; }
        public int sid { get; set; }
        /// <summary>
        /// 标识
        /// </summary>
        public string typeid { get; set; }
        /// <summary>
        /// 充值方式标识
        /// </summary>
        public string itemid { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }
    }
}
