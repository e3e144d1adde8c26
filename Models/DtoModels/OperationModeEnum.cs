namespace Models.DtoModels
{
    /// <summary>
    /// 经营模式（CommBusiness.OperationMode 的数字串，"2" 为只用手牌、不显示房间）
    /// </summary>
    public enum OperationModeEnum
    {
        /// <summary>
        /// 美发：只用手牌
        /// </summary>
        美发 = 2,
    }
}
