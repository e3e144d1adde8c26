using Models.Attributes;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// A member card, keyed by vipid. vipno is a separate member number, and both are limited to 20
    /// characters. mobile allows 11 characters. Balances and totals are decimal and start at 0 on a
    /// new instance. writtenflag and validflag use 1 and 2 as their values, so the int default 0
    /// matches neither until set. status carries DefaultValue("1"), but that attribute assigns
    /// nothing by itself. Until something applies it, a new instance reads 0, which the comment
    /// calls deleted. sex 0 already means unknown, so leaving it unset is consistent.
    /// </summary>
    [Model.Attributes.LastUpdateDateTime("2024-10-09 12:30:00")]
    public class t_vip_info : BaseModel
    {

        
        /// <summary>
        /// 门店ID
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 总店标识
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 会员授权标记
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [Model.Attributes.PrimaryKey]
        public string vipid { get; set; }
        /// <summary>
        /// 会员名
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }
        /// <summary>
        /// 会员号
        /// </summary>
        [MaxLength(20)]
        public string vipno { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        [MaxLength(20)]
        public string typeid { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        [MaxLength(11)]
        public string mobile { get; set; }
        /// <summary>
        /// 性别: 0.未知 1.男 2.女
        /// </summary>
        public int sex { get; set; }
        /// <summary>
        /// 开卡门店
        /// </summary>
        public int bsid { get; set; }
        /// <summary>
        /// 卡识别码
        /// </summary>
        [MaxLength(20)]
        public string rfcode { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        [MaxLength(20)]
        public string password { get; set; }
        /// <summary>
        /// 记账标记1.允许挂账2.不允许
        /// </summary>
        public int writtenflag { get; set; }
        /// <summary>
        /// 记账额度
        /// </summary>
        public decimal writtenamt { get; set; }
        /// <summary>
        /// 有效期标记1.有效期2.终身 
        /// </summary>
        public int validflag { get; set; }
        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime? validdate { get; set; }
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime? birthday { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(50)]
        public string remark { get; set; }
        /// <summary>
        /// 就诊卡号(医院要求项)
        /// </summary>
        [MaxLength(20)]
        public string jscardid { get; set; }
        /// <summary>
        /// 储值现金余额
        /// </summary>
        public decimal nowmoney { get; set; }
        /// <summary>
        /// 当前积分
        /// </summary>
        public decimal nowpoint { get; set; }
        /// <summary>
        /// 累计充值现金
        /// </summary>
        public decimal alladdmoney { get; set; }
        /// <summary>
        /// 累计消费现金
        /// </summary>
        public decimal allsalemoney { get; set; }
        /// <summary>
        /// 会员卡状态
        /// </summary>
        public int cardstatus { get; set; }
        /// <summary>
        /// 领卡员工 
        /// </summary>
        public int usesid { get; set; }
        /// <summary>
        /// 最后消费时间 
        /// </summary>
        public DateTime? lastsaledate { get; set; }

        /// <summary>
        /// 状态0删除1正常
        /// </summary>
        [DefaultValue("1")]
        [Model.Attributes.Default]
        public int status { get; set; }
        /// <summary>
        /// 本金
        /// </summary>
        public decimal capitalmoney { get; set; }
        /// <summary>
        /// 赠送金
        /// </summary>
        public decimal givemoney { get; set; }
        /// <summary>
        /// 欠款
        /// </summary>
        public decimal arrearages { get; set; }
        /// <summary>
        /// 图片URL
        /// </summary>
        [MaxLength(200)]
        public string imageurl { get; set; }
    }
}
