using Models.Attributes;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// A staff account, keyed by userid of at most 20 characters. t_user_scheduling.userid and
    /// tlid, the team-leader user id, use the same width. code allows 10 characters, mobile 15 and
    /// icard 18. clockflag has no default, so a new instance reads 0, which its comment calls
    /// disabled. servicetype and status are nullable, so readers see null before a value is set.
    /// The DefaultValue on status assigns nothing by itself. usercard has no length limit and holds
    /// several card ids in one string.
    /// </summary>
    [Model.Attributes.LastUpdateDateTime("2022-08-11 16:05:00")]
    public class sys_user:BaseModel
    {
        /// <summary>
        /// 总店标识
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 门店标识
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 用户标识
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [Model.Attributes.PrimaryKey]
        public string userid { get; set; }
        /// <summary>
        /// 代码
        /// </summary>
        [MaxLength(10)]
        public string code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }
        /// <summary>
        /// 角色标识
        /// </summary>
        [MaxLength(20)]
        public string roleid { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        [MaxLength(15)]
        public string mobile { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        [MaxLength(20)]
        public string pwd { get; set; }
        /// <summary>
        /// 停用标记
        /// </summary>
        public int stopflag { get; set; }
        /// <summary>
        /// RFID标识
        /// </summary>
        [MaxLength(50)]
        public string rfid { get; set; }
        /// <summary>
        /// 最后一次登录时间
        /// </summary>
        public DateTime? lastlogin { get; set; }
        /// <summary>
        /// 最后一次登录IP
        /// </summary>
        [MaxLength(50)]
        public string lastip { get; set; }
        /// <summary>
        /// 登录次数
        /// </summary>
        public int logincount { get; set; }
        /// <summary>
        /// 状态0删除1正常
        /// </summary>
        [DefaultValue("1")]
        [Model.Attributes.Default]
        public int? status { get; set; }
        /// <summary>
        /// 员工照片
        /// </summary>
        [MaxLength(200)]
        public string imgurl { get; set; }
        /// <summary>
        /// 部门标识
        /// </summary>
        [MaxLength(20)]
        public string branchid { get; set; }
        /// <summary>
        /// 职务标识
        /// </summary>
        [MaxLength(20)]
        public string jobid { get; set; }
        /// <summary>
        /// 性别0.暂不设置 1.男 2.女
        /// </summary>
        [DefaultValue("")]
        [Model.Attributes.Default]
        public int? sex { get; set; }
        /// <summary>
        /// 身份证
        /// </summary>
        [MaxLength(18)]
        public string icard { get; set; }
        /// <summary>
        /// 入职时间
        /// </summary>
        public DateTime? entrytime { get; set; }
        /// <summary>
        /// 出生年月
        /// </summary>
        public DateTime? birthtime { get; set; }
        /// <summary>
        /// 预览单授权账单折扣权限(预留)
        /// </summary>
        public decimal viewrepamtrate { get; set; }
        /// <summary>
        /// 考勤组标识
        /// </summary>
        [MaxLength(20)]
        public string attendancegroupid { get; set; }
        /// <summary>
        /// 冗余字段，部门名称（查询部门名称用，不用存，无db对应字段）
        /// </summary>
        [MaxLength(50)]
        public string branchname { get; set; }
        /// <summary>
        /// 同步标志
        /// </summary>
        public int tflag { get; set; }
        /// <summary>
        /// 同步状态
        /// </summary>
        public int tstatus { get; set; }
        /// <summary>
        /// 打卡标记1启用0停用
        /// </summary>
        public int clockflag { get; set; }
        /// <summary>
        /// 服务员种类：1服务员（公共单）2营业员（个人单）
        /// </summary>
        public int? servicetype { get; set; }
        /// <summary>
        /// 领班用户标识
        /// </summary>
        [MaxLength(20)]
        public string tlid { get; set; }
        /// <summary>
        /// 加钟 （预留）
        /// </summary>
        public int addwork { get; set; }
        /// <summary>
        /// 员工照片  改为头像地址
        /// </summary>
        [MaxLength(200)]
        public string headimg { get; set; }
        /// <summary>
        /// 账本佣金限制
        /// </summary>
        public decimal dsc { get; set; }
        /// <summary>
        /// 卡券ID(用。分割)
        /// </summary>
        public string usercard { get; set; }
    }
}
