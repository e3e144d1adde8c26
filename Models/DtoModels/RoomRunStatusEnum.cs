namespace Models.DtoModels
{
    /// <summary>
    /// 床位运行状态（t_room_bedDto.bedstatus）
    /// </summary>
    public enum RoomRunStatusEnum
    {
        /// <summary>
        /// 空闲
        /// </summary>
        空闲 = 0,
    }
}
