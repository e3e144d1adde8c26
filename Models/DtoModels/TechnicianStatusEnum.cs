namespace Models.DtoModels
{
    /// <summary>
    /// 技师状态（tstatus：0空闲 1休息 2请假 3圈牌 4预约 5未上钟 6服务中）
    /// </summary>
    public enum TechnicianStatusEnum
    {
        /// <summary>
        /// 休息
        /// </summary>
        休息 = 1,
        /// <summary>
        /// 请假
        /// </summary>
        请假 = 2,
    }
}
