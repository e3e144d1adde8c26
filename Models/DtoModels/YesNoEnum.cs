namespace Models.DtoModels
{
    /// <summary>
    /// 是否标志（0否 1是）
    /// </summary>
    public enum YesNoEnum
    {
        /// <summary>
        /// 否
        /// </summary>
        否 = 0,
    }
}
