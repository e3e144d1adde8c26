namespace Models.DtoModels
{
    /// <summary>
    /// BaseModel
    /// </summary>
    public class t_room_timingreminderDto:BaseModel
    {
        /// <summary>
        /// Per-room reminder settings. LeadTime and Duration are in minutes, each flag uses 1 for
        /// on, and these auto-properties raise no change notification.
        /// </summary>
        public int sid { get; set; }
        public int spid { get; set; }
          /// <summary>
        /// 关联台位
        /// </summary>
        public string roomid { get; set; }
          /// <summary>
        /// 提前提醒时间(单位:分钟)
        /// </summary>
        public int LeadTime { get; set; }
          /// <summary>
        /// 持续时间(单位:分钟)
        /// </summary>
        public int Duration { get; set; }
          /// <summary>
        /// 1.开启提醒
        /// </summary>
        public int TimingReminderFlag { get; set; }
          /// <summary>
        /// 1.开启自动关灯
        /// </summary>
        public int TimingAutoCloseLightFlag { get; set; }
    }
}
