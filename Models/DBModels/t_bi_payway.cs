using Model.Attributes;
using Models.Attributes;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace Models.DBModels
{
    /// <summary>
    /// (t_bi_payway)付款方式
    /// </summary>
    [LastUpdateDateTime("2024-12-12 15:31:00")]
    public class t_bi_payway : BaseModel
    {
        #region   Properties
        /// <summary>
        /// 组织机构
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 组织机构数据
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 付款方式ID
        /// </summary>
        [PrimaryKey]
        [MaxLength(20)]
        [Unique()]
        public string payid { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 汇率
        /// </summary>
        public decimal rate { get; set; }
        /// <summary>
        /// 交款标记
        /// </summary>
        public int handoverflag { get; set; }
        /// <summary>
        /// 积分折扣标记
        /// </summary>
        public int pointflag { get; set; }
        /// <summary>
        /// 停用标志
        /// </summary>
        public int stopflag { get; set; }
        /// <summary>
        /// 付款类型
        /// </summary>
        public int paytype { get; set; }

        /// <summary>
        /// 开钱箱标志
        /// </summary>
        public int opencashflag { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int isort { get; set; }
        /// <summary>
        /// 使用状态
        /// </summary>
        [Default]
        [DefaultValue("1")]
        public int status { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(100)]
        public string remark { get; set; }

        /// <summary>
        /// 会员加款
        /// </summary>
        public int vipaddflag { get; set; }

        /// <summary>
        /// 会员消费找零结论方式
        /// </summary>
        public int changeflag { get; set; }

        /// <summary>
        /// D菜单支付方式启用状态（1=启用 0=停用）
        /// </summary>
        public int fuseflag { get; set; }

        /// <summary>
        /// H5支付方式启用状态（1=启用 0=停用）
        /// </summary>
        public int buseflag { get; set; }

        /// <summary>
        /// 银行id
        /// </summary>
        public int bankid { get; set; }

        /// <summary>
        /// 是否记入账户
        /// </summary>
        public int actualflag { get; set; }
        #endregion
    }
}
