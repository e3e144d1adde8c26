using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// Flat display row for one technician on the schedule board; it declares no key column. Every
    /// time member is a non-nullable DateTime, so an unset time reads as DateTime.MinValue, never
    /// null, and has to be checked as such. closingtime is an estimate computed from the expected
    /// end-time setting, so it can differ from offclockintime. tstatus codes follow its
    /// description: 1 leave, 2 clocked off, 3 rest, 4 not yet on duty, 5 on duty, 6 权牌. The clock
    /// totals are decimals, so a fractional total such as 1.5 is held exactly. shengyutimelen and
    /// dongdingnum are strings of up to 30 characters and need parsing before any arithmetic.
    /// Members and types match t_bi_technician_detail_all one for one, so code copying between the
    /// two by property name keeps working only while both stay identical.
    /// </summary>
    public class t_bi_technician_detail : BaseModel
    {
        //(t_bi_technician_detail)排期设置-排钟设置
        #region Field

        /// <summary>
        /// 额外索引
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 额外索引
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 额外索引
        /// </summary>
        public int isort { get; set; }

        /// <summary>
        /// 额外索引
        /// </summary>
        public int iworksort { get; set; }

        /// <summary>
        /// 编码加姓名
        /// </summary>
        [MaxLength(50)]
        public string codeandname { get; set; }

        /// <summary>
        /// 技师服务名称
        /// </summary>
        [MaxLength(30)]
        public string servicername { get; set; }

        /// <summary>
        /// 技师工种名称
        /// </summary>
        [MaxLength(30)]
        public string workname { get; set; }

        /// <summary>
        /// 技师等级名称
        /// </summary>
        [MaxLength(30)]
        public string techlevelname { get; set; }

        /// <summary>
        /// 技师特色项目
        /// </summary>
        [MaxLength(300)]
        public string techSpecItem { get; set; }

        /// <summary>
        /// 班次ID
        /// </summary>
        [MaxLength(20)]
        public string shiftid { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        [MaxLength(200)]
        public string imgurl { get; set; }

        /// <summary>
        /// 工作班次
        /// </summary>
        public DateTime workshift { get; set; }

        /// <summary>
        /// 宾客下钟时间(非真实下钟时间，受预计下钟时间参数控制，这个只是根据预计下钟时间计算出来的)
        /// </summary>
        public DateTime closingtime { get; set; }

        /// <summary>
        /// 上钟时间
        /// </summary>
        public DateTime onclockintime { get; set; }

        /// <summary>
        /// 下钟时间
        /// </summary>
        public DateTime offclockintime { get; set; }

        /// <summary>
        /// 请假开始时间
        /// </summary>
        public DateTime leavestarttime { get; set; }

        /// <summary>
        /// 请假结束时间
        /// </summary>
        public DateTime leaveendtime { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int sex { get; set; }

        /// <summary>
        /// 工作日期
        /// </summary>
        public DateTime workdate { get; set; }

        /// <summary>
        /// 技师状态(4=未上钟 5=已上钟 6权牌【钟性质表里的顺序】  1=请假  2=下钟 3=休息------手牌表里没有上钟=）)
        /// </summary>
        public int tstatus { get; set; }

        /// <summary>
        /// 服务类型
        /// </summary>
        public int servicetype { get; set; }

        /// <summary>
        /// 技师工种
        /// </summary>
        [MaxLength(20)]
        public string jobid { get; set; }

        /// <summary>
        /// 工种名称
        /// </summary>
        [MaxLength(20)]
        public string jobname { get; set; }

        /// <summary>
        /// 技师编号
        /// </summary>
        [MaxLength(20)]
        public string code { get; set; }

        /// <summary>
        /// 技师ID
        /// </summary>
        [MaxLength(20)]
        public string userid { get; set; }

        /// <summary>
        /// 房间
        /// </summary>
        [MaxLength(20)]
        public string roomno { get; set; }

        /// <summary>
        /// 服务项目
        /// </summary>
        [MaxLength(30)]
        public string serveritemname { get; set; }

        /// <summary>
        /// 服务开始时间
        /// </summary>
        public DateTime startservicetime { get; set; }

        /// <summary>
        /// 剩余时长
        /// </summary>
        [MaxLength(30)]
        public string shengyutimelen { get; set; }

        /// <summary>
        /// 咚钉声数量
        /// </summary>
        [MaxLength(30)]
        public string dongdingnum { get; set; }

        /// <summary>
        /// 上钟状态
        /// </summary>
        public int statuid { get; set; }

        /// <summary>
        /// 加钟状态(0=正常订单 1=加钟订单)
        /// </summary>
        public int addwork { get; set; }

        /// <summary>
        /// 轮钟总数
        /// </summary>
        public decimal lunzhongnums { get; set; }

        /// <summary>
        /// 点钟总数
        /// </summary>
        public decimal dianzhongnums { get; set; }

        /// <summary>
        /// 选钟总数
        /// </summary>
        public decimal xuanzhongnums { get; set; }

        /// <summary>
        /// 呼钟总数
        /// </summary>
        public decimal callzhongnums { get; set; }

        /// <summary>
        /// 加钟总数
        /// </summary>
        public decimal addzhongnums { get; set; }

        /// <summary>
        /// 加钟总数
        /// </summary>
        public int pregetnums { get; set; }

        /// <summary>
        /// 请假状态(0=未请假  1=已请假)
        /// </summary>
        public int waitnums { get; set; }


        #endregion
    }
}
