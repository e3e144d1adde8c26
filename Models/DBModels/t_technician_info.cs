using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 技师信息实体
    /// </summary>
    public class t_technician_info : BaseModel
    {
        /// <summary>
        /// 店铺ID
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 加盟商ID
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 技师ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string tid { get; set; }

        /// <summary>
        /// 技师编号
        /// </summary>
        [MaxLength(4)]
        public string code { get; set; }


        /// <summary>
        /// 技师姓名
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        [MaxLength(20)]
        public string roleid { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        [MaxLength(15)]
        public string mobile { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        [MaxLength(20)]
        public string pwd { get; set; }

        /// <summary>
        /// 停用标记(1.启用 0.停用)
        /// </summary>
        public int stopflag { get; set; }

        /// <summary>
        /// RFID
        /// </summary>
        [MaxLength(50)]
        public string rfid { get; set; }

        /// <summary>
        /// 最后登陆时间
        /// </summary>
        public DateTime lastlogin { get; set; }

        /// <summary>
        /// 最后登陆ip
        /// </summary>
        [MaxLength(50)]
        public string lastip { get; set; }

        /// <summary>
        /// 登陆次数
        /// </summary>
        public int logincount { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        [MaxLength(200)]
        public string imgurl { get; set; }

        /// <summary>
        /// 部门ID
        /// </summary>
        [MaxLength(20)]
        public string branchid { get; set; }

        /// <summary>
        /// 岗位ID
        /// </summary>
        [MaxLength(20)]
        public string jobid { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int sex { get; set; }

        /// <summary>
        /// 身份证
        /// </summary>
        [MaxLength(18)]
        public string icard { get; set; }

        /// <summary>
        /// 入职时间
        /// </summary>
        public DateTime entrytime { get; set; }

        /// <summary>
        /// 生日
        /// </summary>
        public DateTime birthtime { get; set; }

        /// <summary>
        /// 考勤组ID
        /// </summary>
        [MaxLength(20)]
        public string attendancegroupid { get; set; }

        /// <summary>
        /// 技师等级ID
        /// </summary>
        [MaxLength(20)]
        public string tlid { get; set; }

        /// <summary>
        /// 技师状态(0.空闲)(9.开始开台)
        /// </summary>
        public int tstatus { get; set; }
    }
}
