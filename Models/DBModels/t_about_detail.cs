using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// Detail row of a booking. billid refers to t_about_master.billid and is not unique here, so
    /// one booking can carry several rows. ctype and sex are plain ints that follow the legends
    /// below, and a sex of 2 means no preference. The name fields are copies stored beside their
    /// IDs, and nothing here refreshes them. The card fields are spelled headcardid and headcardno,
    /// unlike handcardid in the order model.
    /// </summary>
    public class t_about_detail:BaseModel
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
        /// 项目ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string projectid { get; set; }
        /// <summary>
        /// 项目分类ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string tid { get; set; }

        /// <summary>
        /// 房态ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string roomid { get; set; }

        /// <summary>
        /// 预约类型  0 体验 1 房间 2 床位 3 技师
        /// </summary>
        public int ctype { get; set; }

        /// <summary>
        /// 技师等级ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string tlid { get; set; }
        /// <summary>
        /// 技师性别 0 女 1 男 2 不限
        /// </summary>
        public int sex { get; set; }
        /// <summary>
        /// 技师ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string refid { get; set; }
        /// <summary>
        /// 床位ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string bedid { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectname { get; set; }
        /// <summary>
        /// 房间名称
        /// </summary>
        public string roomname { get; set; }
        /// <summary>
        /// 床位名称
        /// </summary>
        public string bedname { get; set; }
        /// <summary>
        /// 手牌ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string headcardid { get; set; }
        /// <summary>
        /// 手牌号
        /// </summary>
        public string headcardno { get; set; }
        /// <summary>
        /// 技师等级名称
        /// </summary>
        public string tname { get; set; }

        /// <summary>
        /// 技师名称
        /// </summary>
        public string refname { get; set; }
    }
}
