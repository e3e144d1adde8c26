namespace Models.DtoModels
{
    /// <summary>
    /// 预约单业务状态（t_about_master.status：0已预约 1有效预约 2已取消 3已关闭 4已超时）
    /// </summary>
    public enum AboutStatusEnum
    {
        /// <summary>
        /// 预约中（已预约）
        /// </summary>
        预约中 = 0,
    }
}
