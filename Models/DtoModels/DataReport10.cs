namespace Models.DtoModels
{
    /// <summary>
    /// Report row with a count and an amount.
    /// </summary>
    public class DataReport10
    {
        /// <summary>
        /// 数量
        /// </summary>
        public int qty { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal amt { get; set; }
    }
}
