namespace Models.DtoModels
{
    /// <summary>
    /// New members and the fees they paid.
    /// </summary>
    public class DataReport9
    {
        /// <summary>
        /// 新会员数
        /// </summary>
        public int vipaddnum { get; set; }
        /// <summary>
        /// 新会员会费金额
        /// </summary>
        public decimal vipaddamt { get; set; }
    }
}
