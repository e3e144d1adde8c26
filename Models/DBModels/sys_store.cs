using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// A registered store. The key is id, an int, while spid is a separate column with the same
    /// label. status, vertype and miniverflag are nullable and carry DefaultValue("1"). The
    /// attribute assigns nothing by itself, so a new instance reads null until the default is
    /// applied, and readers must handle null as well as the listed values. code allows only 4
    /// characters and account 10. The default is given as the string "1", so whatever applies it
    /// has to convert it to int.
    /// </summary>
    [Model.Attributes.LastUpdateDateTime("2024-06-03 19:31:00")]
    public class sys_store:BaseModel
    {
        /// <summary>
        /// 门店标识
        /// </summary>
        [Unique]
        [Model.Attributes.PrimaryKey]
        public int id { get; set; }
        /// <summary>
        /// 门店标识
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 数据库标识
        /// </summary>
        public int dbid { get; set; }
        /// <summary>
        /// 数据库名称
        /// </summary>
        [MaxLength(50)]
        public string dbname { get; set; }
        /// <summary>
        /// 账号
        /// </summary>
        [MaxLength(10)]
        public string account { get; set; }
        /// <summary>
        /// 代码
        /// </summary>
        [MaxLength(4)]
        public string code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [MaxLength(50)]
        public string name { get; set; }
        /// <summary>
        /// 客房省
        /// </summary>
        [MaxLength(60)]
        public string daprovince { get; set; }
        /// <summary>
        /// 客房市
        /// </summary>
        [MaxLength(60)]
        public string dacity { get; set; }
        /// <summary>
        /// 客房县区
        /// </summary>
        [MaxLength(60)]
        public string dacounty { get; set; }
        /// <summary>
        /// 客房区域
        /// </summary>
        [MaxLength(30)]
        public string areaid { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        [MaxLength(30)]
        public string linkman { get; set; }
        /// <summary>
        /// 联系地址
        /// </summary>
        [MaxLength(100)]
        public string linkaddr { get; set; }
        /// <summary>
        /// 联系电话
        /// </summary>
        [MaxLength(50)]
        public string linkmobile { get; set; }
        /// <summary>
        /// 加价标记
        /// </summary>
        public int distprice { get; set; }
        /// <summary>
        /// 加价比率
        /// </summary>
        public decimal distpricerate { get; set; }
        /// <summary>
        /// 停用标记接口停用标记：0正常使用，1接口停用
        /// </summary>
        public int stopflag { get; set; }
        /// <summary>
        /// 注册类型注册类型1.正式用户2体验用户
        /// </summary>
        [DefaultValue("1")]
        [Model.Attributes.Default]
        public int? vertype { get; set; }
        /// <summary>
        /// 注册时间
        /// </summary>
        public DateTime? registtime { get; set; }
        /// <summary>
        /// 有效时间
        /// </summary>
        public DateTime? validtime { get; set; }
        /// <summary>
        /// 行业类型
        /// </summary>
        [MaxLength(30)]
        public string trade { get; set; }
        /// <summary>
        /// 传真
        /// </summary>
        [MaxLength(30)]
        public string fax { get; set; }
        /// <summary>
        /// 邮件
        /// </summary>
        [MaxLength(30)]
        public string email { get; set; }
        /// <summary>
        /// 状态0删除1正常2待审核
        /// </summary>
        [DefaultValue("1")]
        [Model.Attributes.Default]
        public int? status { get; set; }
        /// <summary>
        /// 最后一次营业时间
        /// </summary>
        public DateTime? lastworkdate { get; set; }
        /// <summary>
        /// 最后登陆时间
        /// </summary>
        public DateTime? lastlogindate { get; set; }
        /// <summary>
        /// 微型点菜验证标志
        /// </summary>
        [DefaultValue("1")]
        [Model.Attributes.Default]
        public int? miniverflag { get; set; }
        /// <summary>
        /// 体验账户账号是否禁用
        /// </summary>
        public int demoaccount { get; set; }
        /// <summary>
        /// 门店图片
        /// </summary>
        [MaxLength(200)]
        public string imgurl { get; set; }
        /// <summary>
        /// 主机编号
        /// </summary>
        public string terminalsn { get; set; }
        /// <summary>
        /// 主机秘钥
        /// </summary>
        private string m_terminalkey = null;
        /// <summary>
        /// Plain backing field that starts null. Unlike paytype, assigning it raises no change
        /// notification.
        /// </summary>
        public string terminalkey
        {
            get { return m_terminalkey; }
            set { m_terminalkey = value; }
        }
        /// <summary>
        /// 末端收款方式：0都不开启 1开启微信 2开启支付宝 3开启微信和支付宝 4开启储值卡
        /// </summary>
        private int m_paytype = 0;
        /// <summary>
        /// Starts at 0, meaning no terminal payment. The setter raises the change notification on
        /// every assignment, even when the value is unchanged. It passes the name as a literal
        /// string, so renaming the property means updating "paytype" too. Value 3 is WeChat and
        /// Alipay together, while 4 stands alone in the listed values.
        /// </summary>
        public int paytype
        {
            get { return m_paytype; }
            set { m_paytype = value; RaisePropertyChanged("paytype"); }
        }
        /// <summary>
        /// 是否开启会员功能
        /// </summary>
        public int vipflag { get; set; }
        /// <summary>
        /// 是否开启抖音电影验券
        /// </summary>
        public int douyinverstatus { get; set; }
        /// <summary>
        /// 抖音门店标识
        /// </summary>
        [MaxLength(100)]
        public string shopid { get; set; }
        /// <summary>
        /// 手机登录准入关  12.1.1015
        /// </summary>
        public int chescardflag { get; set; }
    }
}
