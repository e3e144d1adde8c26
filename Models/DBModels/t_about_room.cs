using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// One room per row for a booking. billid matches t_about_master.billid and repeats when a
    /// booking holds several rooms. roomname is capped at 30 characters.
    /// </summary>
    public class t_about_room:BaseModel
    {
        /// <summary>
        /// 账套ID
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 公司
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        ///  单据ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string billid { get; set; }
        /// <summary>
        /// 房态ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string roomid { get; set; }
        /// <summary>
        /// 房间名称
        /// </summary>
        [MaxLength(30)]
        public string roomname { get; set; }
    }
}
