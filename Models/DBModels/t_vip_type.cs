using Models.Attributes;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// Settings shared by all members of one type, keyed by typeid. [Serializable] only works for
    /// binary serialization if BaseModel is serializable too; the runtime rejects a type whose base
    /// is not. nowmoney here is a stored-value limit, not a balance as on t_vip_info, even though
    /// the name is the same. viptransferflag, validityflag and saleruleflag use 1 and 2 rather than
    /// 0 and 1, so a new instance holding 0 matches neither meaning until set. discountflag is the
    /// only field with an initializer. A new instance starts at 1, which its comment defines as
    /// discount not allowed, while every other flag starts at 0.
    /// </summary>
    [Serializable]
    [Model.Attributes.LastUpdateDateTime("2025-03-08 17:30:00")]
    public class t_vip_type:BaseModel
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
        /// 会员类型
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [Model.Attributes.PrimaryKey]
        public string typeid { get; set; }
        /// <summary>
        /// 会员类型名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }
        /// <summary>
        /// 售价
        /// </summary>
        public decimal sellmoney { get; set; }
        /// <summary>
        /// 最低充值
        /// </summary>
        public decimal lowsetaddmoney { get; set; }
        /// <summary>
        /// 储值余额限制
        /// </summary>
        public decimal nowmoney { get; set; }
        /// <summary>
        /// 折扣类型
        /// </summary>
        [MaxLength(20)]
        public string discounttypeid { get; set; }
        /// <summary>
        /// 积分转让标记1.允许转让2.不允许转让
        /// </summary>
        public int viptransferflag { get; set; }
        /// <summary>
        /// 加值标记
        /// </summary>
        public int vipaddvalueflag { get; set; }
        /// <summary>
        /// 次数限制
        /// </summary>
        public int restricttimes { get; set; }
        /// <summary>
        /// 有效期标记1.无限制2.限制
        /// </summary>
        public int validityflag { get; set; }
        /// <summary>
        /// 现金充值标记
        /// </summary>
        public int addmoneyrechargeflag { get; set; }
        /// <summary>
        /// 现金获取积分标记
        /// </summary>
        public int vippointflag { get; set; }
        /// <summary>
        /// 状态0删除1正常
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(100)]
        public string remark { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int isort { get; set; }
        /// <summary>
        /// 获得积分标记
        /// </summary>
        public int pointflag { get; set; }
        /// <summary>
        /// 积分获取方式
        /// </summary>
        public int pointtype { get; set; }
        /// <summary>
        /// 消费现金金额基数
        /// </summary>
        public decimal saleamtbase { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal point { get; set; }
        /// <summary>
        /// 生日月基数
        /// </summary>
        public int birthdaybase { get; set; }
        /// <summary>
        /// 寄存费用递减
        /// </summary>
        public string roomfeedis { get; set; }
        /// <summary>
        /// 积分抵现标记
        /// </summary>
        public int usepointflag { get; set; }
        /// <summary>
        /// 可用积分
        /// </summary>
        public decimal usepoints { get; set; }
        /// <summary>
        /// 积分折现金额
        /// </summary>
        public decimal usepointtomoney { get; set; }
        /// <summary>
        /// 积分抵现限制类型
        /// </summary>
        public int usepointlimittype { get; set; }
        /// <summary>
        /// 积分抵现限制金额
        /// </summary>
        public decimal usepointlimitamt { get; set; }
        /// <summary>
        /// 积分抵现限制比率
        /// </summary>
        public decimal usepointlimitset { get; set; }
        /// <summary>
        /// 积分最小抵现金额
        /// </summary>
        public decimal usepointmin { get; set; }
        /// <summary>
        /// 反结账限制
        /// </summary>
        public int salelimitflag { get; set; }
        /// <summary>
        /// 折扣计算方式
        /// </summary>
        public int saleamtflag { get; set; }
        /// <summary>
        /// 成为会员后消费是否走优惠计算
        /// </summary>
        public int saleruledoubleflag { get; set; }
        /// <summary>
        /// 获取积分活动条件1.满足所有条件才能获取 2.满足任意一条即可获取
        /// </summary>
        public int saleruleflag { get; set; }
        /// <summary>
        /// 消费金额基数
        /// </summary>
        public decimal salebaseamt { get; set; }
        /// <summary>
        /// 使用积分金额
        /// </summary>
        public decimal saleuseamt { get; set; }
        /// <summary>
        /// 寄存消费统计免费房数余额
        /// </summary>
        public int saleroomfree { get; set; }
        /// <summary>
        /// 充值本金比例
        /// </summary>
        public decimal capitalrate { get; set; }
        /// <summary>
        /// 充值赠植比例
        /// </summary>
        public decimal giverate { get; set; }
        /// <summary>
        /// 是否允许打折0允许打折 1不允许打折
        /// </summary>
        [DefaultValue(1)]
        public int discountflag { get; set; } = 1;
    }
}
