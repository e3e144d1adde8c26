using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
#nullable enable

namespace Models.DtoModels
{
    /// <summary>
    /// 会员类型 营销模块
    /// </summary>
    [Serializable]
    public class t_vip_typeDto:BaseModel
    {
        /// <summary>
        /// Every flag in this type is a plain int or string with no range check; the legends in the
        /// property comments are the only rule. discountflag starts at 1, so a new instance has
        /// discounting on until set otherwise. All other numeric flags start at 0.
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// roomfeedis is a string, unlike its sibling flags, so compare it with "0" and "1" as
        /// text; null matches neither. usepoints and usepointtomoney are read as a pair. For
        /// example, 100 and 1 means 100 points offset 1 unit of money.
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 类型ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        [Unique]
        [PrimaryKey]
        public string typeid { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }
        /// <summary>
        /// 售价
        /// </summary>
        public decimal sellmoney { get; set; }
        /// <summary>
        /// 最低充值金额
        /// </summary>
        public decimal lowsetaddmoney { get; set; }
        /// <summary>
        /// 余额
        /// </summary>
        public decimal nowmoney { get; set; }
        /// <summary>
        /// 折扣方案ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string discounttypeid { get; set; }
        /// <summary>
        /// 是否允许转账
        /// </summary>
        public int viptransferflag { get; set; }
        /// <summary>
        /// 允许赠送账户
        /// </summary>
        public int vipaddvalueflag { get; set; }
        /// <summary>
        /// 限制次数
        /// </summary>
        public int restricttimes { get; set; }
        /// <summary>
        /// 是否重置时间 1重置
        /// </summary>
        public int validityflag { get; set; }
        /// <summary>
        /// 是否启用次卡
        /// </summary>
        public int addmoneyrechargeflag { get; set; }
        /// <summary>
        /// 是否有积分
        /// </summary>
        public int vippointflag { get; set; }
        /// <summary>
        /// 状态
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
        /// 积分类型   0 全部消费计算  1 项目消费使用时计算
        /// </summary>
        public int pointflag { get; set; }
        /// <summary>
        /// 积分计算方式   0固定积分  1 按消费金额百分比
        /// </summary>
        public int pointtype { get; set; }
        /// <summary>
        /// 消费金额/基数
        /// </summary>
        public decimal saleamtbase { get; set; }
        /// <summary>
        /// 实际积分/百分比
        /// </summary>
        public decimal point { get; set; }
        /// <summary>
        /// 是否按生日赠送积分   0 否    1  按3个月   2 按月
        /// </summary>
        public int birthdaybase { get; set; }
        /// <summary>
        /// 房费是否折扣   0 折扣计算  1 不折扣
        /// </summary>
        public string roomfeedis { get; set; }
        /// <summary>
        /// 是否允许积分抵扣   0 否 1 是
        /// </summary>
        public int usepointflag { get; set; }
        /// <summary>
        /// 抵扣设置  XX积分
        /// </summary>
        public decimal usepoints { get; set; }
        /// <summary>
        /// 抵扣设置 XX 元
        /// </summary>
        public decimal usepointtomoney { get; set; }
        /// <summary>
        /// 抵扣使用比例类型  0 按实付比例  1 按消费比例  2 按应收金额
        /// </summary>
        public int usepointlimittype { get; set; }
        /// <summary>
        /// 抵扣类型基数
        /// </summary>
        public decimal usepointlimitamt { get; set; }
        /// <summary>
        /// 抵扣设置
        /// </summary>
        public decimal usepointlimitset { get; set; }
        /// <summary>
        /// 抵扣最低积分
        /// </summary>
        public decimal usepointmin { get; set; }
        /// <summary>
        /// 消费赠送  0 未设置 1 按消费金额   2 按实付
        /// </summary>
        public int saleamtflag { get; set; }
        /// <summary>
        /// 阶梯赠送
        /// </summary>
        public int saleruledoubleflag { get; set; }
        /// <summary>
        /// 赠送规则 1 单次达到设定金额赠送一次  2 满设定金额赠送一次，  3 按比例赠送  4 每次赠送
        /// </summary>
        public int saleruleflag { get; set; }
        /// <summary>
        /// 消费满xx
        /// </summary>
        public decimal salebaseamt { get; set; }
        /// <summary>
        /// 赠送xx
        /// </summary>
        public decimal saleuseamt { get; set; }
        /// <summary>
        /// 客房费
        /// </summary>
        public int saleroomfree { get; set; }
        /// <summary>
        /// 本金比例
        /// </summary>
        public decimal capitalrate { get; set; }
        /// <summary>
        /// 赠金比例
        /// </summary>
        public decimal giverate { get; set; }
        /// <summary>
        /// 是否折扣
        /// </summary>
        public int discountflag { get; set; } = 1;
    }
}
