namespace Models.DtoModels
{
    /// <summary>
    /// 技师性别要求（1男 0女 -1不限）
    /// </summary>
    public enum TechnicianSexEnum
    {
        /// <summary>
        /// 保密：不限性别
        /// </summary>
        保密 = -1,
    }
}
