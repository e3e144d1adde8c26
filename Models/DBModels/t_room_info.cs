using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 门店房间信息实体
    /// </summary>
    [LastUpdateDateTime("2025-07-10 16:30:00")]
    public class t_room_info : BaseModel
    {
        /// <summary>
        /// 加盟商ID
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 店铺ID
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 合作商ID
        /// </summary>
        public int bsid { get; set; }

        /// <summary>
        /// 房间ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string roomid { get; set; }

        /// <summary>
        /// 房间名
        /// </summary>
        [MaxLength(20)]
        public string name { get; set; }

        /// <summary>
        /// 房间类型ID
        /// </summary>
        [MaxLength(20)]
        public string roomtypeid { get; set; }

        /// <summary>
        /// 楼层ID
        /// </summary>
        [MaxLength(20)]
        public string floorid { get; set; }

        /// <summary>
        /// 主床数
        /// </summary>
        public int bedqty { get; set; }

        /// <summary>
        /// 启用金额(设置房间房间类型启用金额)
        /// </summary>
        public decimal startamt { get; set; }

        /// <summary>
        /// 锁号
        /// </summary>
        [MaxLength(50)]
        public string locknum { get; set; }

        /// <summary>
        /// 控卡序列号
        /// </summary>
        [MaxLength(50)]
        public string ctnum { get; set; }

        /// <summary>
        /// 灯控制序号
        /// </summary>
        public int lightno { get; set; }

        /// <summary>
        /// PLC对应端口
        /// </summary>
        public int portno { get; set; }

        /// <summary>
        /// 智能灯编号
        /// </summary>
        [MaxLength(40)]
        public string lampnum { get; set; }

        /// <summary>
        /// 智能灯端口号
        /// </summary>
        [MaxLength(10)]
        public string lampport { get; set; }

        /// <summary>
        /// 闲时标记(1 是)
        /// </summary>
        public int nortimeflag { get; set; }

        /// <summary>
        /// 自动计费标记(1 需要自动计费)
        /// </summary>
        public int automaticflag { get; set; }

        /// <summary>
        /// 房间状态(0.未启用 1.计费中 2.暂停 3.维修 4.锁定 5.结账 6.停止使用)
        /// </summary>
        public int roomstatus { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }

        /// <summary>
        /// 停用标记(1 启用 0停用)
        /// </summary>
        [DefaultValue("0")]
        [Default]
        public int stopflag { get; set; }

        /// <summary>
        /// 操作闭锁(1.操作中, 操作完成返回1)
        /// </summary>
        private int m_isupflag = 1;

        /// <summary>
        /// 操作闭锁(1.操作中, 操作完成返回1)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int isupflag
        {
            // A new room reads 1 here because the backing field starts at 1 to agree with
            // DefaultValue("1"). The isupflag on the hand card record starts at 0 instead, so the
            // two records begin in different states.
            get
            {
                return m_isupflag;
            }
            // Any int is stored as given, with no range check and no side effect, so this behaves
            // like an auto-property initialised to 1. If the default changes, keep the field
            // initializer and the DefaultValue attribute equal, or new objects and the declared
            // default will disagree.
            set
            {
                m_isupflag= value;
            }
        }

    }
}
