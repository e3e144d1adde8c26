namespace Models.DtoModels
{
    /// <summary>
    /// Parameters for writing off a gift coupon. qty is carried as text, not as a number.
    /// </summary>
    public class GiftWriteOffParmDto
    {
        /// <summary>
        /// 礼券Id
        /// </summary>
        public string giftid { get; set; }
        /// <summary>
        /// 礼券编号
        /// </summary>
        public string giftcode { get; set; }
        /// <summary>
        /// 使用数量
        /// </summary>
        public string qty { get; set; }
        /// <summary>
        /// 挂账单索引
        /// </summary>
        public string id { get; set; }
    }
}
