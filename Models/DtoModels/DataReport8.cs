namespace Models.DtoModels
{
    /// <summary>
    /// Members present and the amount they spent.
    /// </summary>
    public class DataReport8
    {
        /// <summary>
        /// 在院会员人数
        /// </summary>
        public int vipqty { get; set; }
        /// <summary>
        /// 在院会员消费金额
        /// </summary>
        public decimal salemoney { get; set; }
    }
}
