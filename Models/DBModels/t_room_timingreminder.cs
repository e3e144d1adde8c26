/*
 * Per-room timing settings: how many minutes ahead to warn, the timed length in minutes, and two
 * integer flags that switch the reminder and the automatic light-off.
 */
using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    [LastUpdateDateTime("2024-11-18 11:00:00")]
    public class t_room_timingreminder : BaseModel
    {
        public int sid { get; set; }
        public int spid { get; set; }
        public string roomid { get; set; }
        //提前时间(分钟)
        public int LeadTime { get; set; }
        //时长时长(分钟)
        public int Duration { get; set; }
        //计时提醒
        public int TimingReminderFlag { get; set; }
        //计时自动关灯
        public int TimingAutoCloseLightFlag { get; set; }


    }
}
