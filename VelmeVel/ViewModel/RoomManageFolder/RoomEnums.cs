namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 房间明细(项目)状态 RoomDetailsDto.State：0已派工未上钟、1上钟中、2已下钟(已结齐钟)、-1派工失败
    /// </summary>
    public enum RoomState
    {
        Repair = -1,
        FreeTime = 0,
        Using = 1,
        Priced = 2,
        已结齐钟 = 2
    }

    /// <summary>
    /// 房间状态 roomstatus：4开台
    /// </summary>
    public enum EnumStatus
    {
        OPEN = 4
    }

    /// <summary>
    /// 手牌状态 handcardstatus：1占用
    /// </summary>
    public enum HandCardStatus
    {
        占用 = 1
    }

    /// <summary>
    /// 结单 ClockBill 的 opentype：1房间、2手牌
    /// </summary>
    public enum EnumOperationType
    {
        RoomTransfer = 1,
        HandTransfer = 2
    }

    /// <summary>
    /// 手牌停用标志 stopflag：0启用、1停用
    /// </summary>
    public enum EnumDisable
    {
        Invoke = 0,
        Disable = 1
    }

    /// <summary>
    /// 开关灯状态：0关、1开
    /// </summary>
    public enum EnumOpenCloseLight
    {
        Close = 0
    }

    /// <summary>
    /// 开关灯状态：0关、1开
    /// </summary>
    public static class OpenClose
    {
        public const int close = 0;
        public const int open = 1;
    }

    /// <summary>
    /// 锁控返回码：0成功
    /// </summary>
    public static class DELPHIERRCODE
    {
        public const int ERRCODE_SUCCESS = 0;
    }

    /// <summary>
    /// 技师状态 TechnicianChangeState：0空闲
    /// </summary>
    public enum TechnicianWorkStatus
    {
        空闲 = 0
    }

    /// <summary>
    /// 技师状态 tstatus：0空闲、1服务中、2点钟、3到钟、4休息中、5休息锁钟、6接钟
    /// </summary>
    public enum TechnicianStateEnum
    {
        空闲 = 0,
        服务中 = 1,
        点钟 = 2,
        到钟 = 3,
        休息中 = 4,
        休息锁钟 = 5,
        接钟 = 6
    }

    /// <summary>
    /// 预约参数
    /// </summary>
    public static class ParameterModel
    {
        /// <summary>
        /// 预约状态 t_about_master.status：2已取消、3已入客、4已完成
        /// </summary>
        public static class AboutStatus
        {
            public const int Cancel = 2;
            public const int InGuest = 3;
            public const int Complete = 4;
        }
    }
}
