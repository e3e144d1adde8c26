namespace Models.DtoModels
{
    /// <summary>
    /// One product's report row: amount actually received and quantity consumed.
    /// </summary>
    public class DataReport6
    {
        /// <summary>
        /// 产品ID
        /// </summary>
        public string productid { get; set; }
        /// <summary>
        /// 品名
        /// </summary>
        public string productname { get; set; }
        /// <summary>
        /// 	实收金额
        /// </summary>
        public decimal rramt { get; set; }
        /// <summary>
        /// 消耗数量
        /// </summary>
        public decimal qty { get; set; }
    }
}
