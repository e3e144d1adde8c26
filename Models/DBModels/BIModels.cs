using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Attr = Model.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 等级
    /// </summary>
    public class t_bi_dispatchlevel : BaseModel
    {
    /// <summary>
    /// 门店标识
    /// </summary>
    public int spid { get; set; }
    /// <summary>
    /// 总店标识
    /// </summary>
    public int sid { get; set; }
    /// <summary>
    /// 等级标识
    /// </summary>
    [MaxLength(20)]
    [Attributes.Unique]
    [Model.Attributes.PrimaryKey]
    public string dispatchlevelid { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    [MaxLength(30)]
    public string name { get; set; }
    /// <summary>
    /// 状态0删除1正常
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? status { get; set; }
    }

    /// <summary>
    /// 楼层
    /// </summary>
    public class t_bi_floor : BaseModel
    {
    /// <summary>
    /// 门店标识
    /// </summary>
    public int spid { get; set; }
    /// <summary>
    /// 总店标识
    /// </summary>
    public int sid { get; set; }
    /// <summary>
    /// 楼层标识
    /// </summary>
    [MaxLength(20)]
    [Attributes.Unique]
    [Model.Attributes.PrimaryKey]
    public string floorid { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    [MaxLength(30)]
    public string name { get; set; }
    /// <summary>
    /// 状态0删除1正常
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? status { get; set; }
    }

    /// <summary>
    /// 牌照类型
    /// </summary>
    public class t_bi_handcard_type : BaseModel
    {
    /// <summary>
    /// 门店标识
    /// </summary>
    public int spid { get; set; }
    /// <summary>
    /// 总店标识
    /// </summary>
    public int sid { get; set; }
    /// <summary>
    /// 牌照类型标识
    /// </summary>
    [MaxLength(30)]
    [Attributes.Unique]
    [Model.Attributes.PrimaryKey]
    public string handcardtypeid { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    [MaxLength(30)]
    public string name { get; set; }
    /// <summary>
    /// 状态0删除1正常
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? status { get; set; }
    }

  
    /// <summary>
    /// 锁杆类型
    /// </summary>
    public class t_bi_lock_type : BaseModel
    {
    /// <summary>
    /// 门店标识
    /// </summary>
    public int spid { get; set; }
    /// <summary>
    /// 总店标识
    /// </summary>
    public int sid { get; set; }
    /// <summary>
    /// 锁杆类型标识
    /// </summary>
    [MaxLength(20)]
    [Attributes.Unique]
    [Model.Attributes.PrimaryKey]
    public string locktypeid { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    [MaxLength(30)]
    public string name { get; set; }
    /// <summary>
    /// 状态0删除1正常
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? status { get; set; }
    }

    /// <summary>
    /// BI参数表
    /// </summary>
    [Attr.LastUpdateDateTime("2022-10-14 09:26:00")]
    public class t_bi_parameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public t_bi_parameter() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sid">公司ID</param>
        /// <param name="spid">店铺ID</param>
        /// <param name="code">参数编码</param>
        /// <param name="value">参数值</param>
        /// <param name="type">参数类型</param>
        public t_bi_parameter(int sid, int spid, string code, string value, string type = "")
        {
            // Field initializers run before this body, so only these five fields come from the
            // arguments. createtime and updatetime keep the construction-time Now, and operid,
            // opername, baktype and memo stay empty strings.
            _sid = sid;
            _spid = spid;
            // Passing null for code, value or type stores null over the initial empty string, so
            // readers cannot assume these are non-null.
            _code = code;
            _value = value;
            _type = type;
        }
        /// <summary>
        /// Unlike the other records in this file, t_bi_parameter does not derive from BaseModel and
        /// carries no key or length attributes. sid and spid have no initializer, so the
        /// parameterless constructor leaves both at 0.
        /// </summary>
        private int _sid;

        public int sid
        {
            get { return _sid; }
            set { _sid = value; }
        }

        private int _spid;

        public int spid
        {
            get { return _spid; }
            set { _spid = value; }
        }

        /// <summary>
        /// The string fields start empty rather than null. An instance from the parameterless
        /// constructor can be read without null checks until a setter is given null.
        /// </summary>
        private string _code = "";
        /// <summary>
        /// 参数编码
        /// </summary>
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _value = "";
        /// <summary>
        /// 参数值
        /// </summary>
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// DateTime.Now is read here and read again for updatetime, both in local time. The two
        /// values can differ by a few ticks, so comparing them for equality does not show that a
        /// parameter was never edited.
        /// </summary>
        private DateTime? _createtime = DateTime.Now;
        /// <summary>
        /// 参数创建时间
        /// </summary>
        public DateTime? createtime
        {
            // The setter accepts null, so a stored row can lack a creation time even though every
            // new instance has one.
            get { return _createtime; }
            set { _createtime = value; }
        }

        /// <summary>
        /// No setter here refreshes updatetime when code or value changes. Code that edits a
        /// parameter has to assign it explicitly.
        /// </summary>
        private DateTime? _updatetime = DateTime.Now;
        /// <summary>
        /// 参数更新时间
        /// </summary>
        public DateTime? updatetime
        {
            get { return _updatetime; }
            set { _updatetime = value; }
        }

        /// <summary>
        /// Neither constructor sets operid or opername. Recording who changed the parameter means
        /// assigning both.
        /// </summary>
        private string _operid = "";

        /// <summary>
        /// 参数更新人ID
        /// </summary>
        public string operid
        {
            get { return _operid; }
            set { _operid = value; }
        }

        private string _opername = "";

        /// <summary>
        /// 参数更新人
        /// </summary>
        public string opername
        {
            get { return _opername; }
            set { _opername = value; }
        }

        /// <summary>
        /// Set by the five-argument constructor. baktype and memo below are never set by either
        /// constructor and stay empty until assigned.
        /// </summary>
        private string _type = "";
        /// <summary>
        /// 类型
        /// </summary>
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _baktype = "";
        /// <summary>
        /// 备用类型
        /// </summary>
        public string baktype
        {
            get { return _baktype; }
            set { _baktype = value; }
        }

        private string _memo = "";
        /// <summary>
        /// 备注
        /// </summary>
        public string memo
        {
            get { return _memo; }
            set { _memo = value; }
        }
    }

    /// <summary>
    /// 项目类型
    /// </summary>
    [Attr.LastUpdateDateTime("2023-12-26 17:12:00")]
    public class t_bi_project_type : BaseModel
    {
    /// <summary>
    /// 门店标识
    /// </summary>
    public int spid { get; set; }
    /// <summary>
    /// 总店标识
    /// </summary>
    public int sid { get; set; }
    /// <summary>
    /// 标识
    /// </summary>
    [MaxLength(20)]
    [Attributes.Unique]
    [Model.Attributes.PrimaryKey]
    public string projecttypeid { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    [MaxLength(30)]
    public string name { get; set; }
    /// <summary>
    /// 状态0删除1正常
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? status { get; set; }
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
    }


    /// <summary>
    /// BI商品表
    /// </summary>
    [Attr.LastUpdateDateTime("2024-12-18 11:38:00")]
    public class t_bi_product : BaseModel
    {

    /// <summary>
    /// 商品ID
    /// </summary>
    [MaxLength(30)]
    [Attributes.Unique]
    [Model.Attributes.PrimaryKey]
    public string productid { get; set; }
    /// <summary>
    /// 门店标识
    /// </summary>
    public int spid { get; set; }
    /// <summary>
    /// 条码
    /// </summary>
    [MaxLength(20)]
    public string barcode { get; set; }
    /// <summary>
    /// 代码
    /// </summary>
    [MaxLength(30)]
    public string code { get; set; }
    /// <summary>
    /// 名称
    /// </summary>
    [MaxLength(60)]
    public string name { get; set; }
    /// <summary>
    /// 简称
    /// </summary>
    [MaxLength(20)]
    public string shortname { get; set; }
    /// <summary>
    /// 助记符
    /// </summary>
    [MaxLength(20)]
    public string helpcode { get; set; }
    /// <summary>
    /// 规格
    /// </summary>
    [MaxLength(20)]
    public string size { get; set; }
    /// <summary>
    /// 类别标识
    /// </summary>
    [MaxLength(20)]
    public string typeid { get; set; }
    /// <summary>
    /// 类别名称
    /// </summary>
    [MaxLength(20)]
    public string typename { get; set; }
    /// <summary>
    /// 单位
    /// </summary>
    [MaxLength(20)]
    public string unit { get; set; }
    /// <summary>
    /// 产地
    /// </summary>
    [MaxLength(30)]
    public string brandname { get; set; }
    /// <summary>
    /// 商品类型0菜1厨打
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? itemtype { get; set; }
    /// <summary>
    /// 停用标记
    /// </summary>
    public int itemstatus { get; set; }
    /// <summary>
    /// 进价
    /// </summary>
    public decimal inprice { get; set; }
    /// <summary>
    /// 售价
    /// </summary>
    public decimal sellprice { get; set; }
    /// <summary>
    /// 最小售价
    /// </summary>
    public decimal minsellprice { get; set; }
    /// <summary>
    /// 批发价
    /// </summary>
    public decimal mprice1 { get; set; }
    /// <summary>
    /// 库存标记
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? stockflag { get; set; }
    /// <summary>
    /// 最高库存
    /// </summary>
    public decimal maxstock { get; set; }
    /// <summary>
    /// 最低库存
    /// </summary>
    public decimal minstock { get; set; }
    /// <summary>
    /// 有效期
    /// </summary>
    public int validday { get; set; }
    /// <summary>
    /// 提成方式：0默认1应收提成2实收提成
    /// </summary>
    [DefaultValue("0")]
    [Model.Attributes.Default]
    public int? deducttype { get; set; }
    /// <summary>
    /// 提成
    /// </summary>
    public decimal deductvalue { get; set; }
    /// <summary>
    /// 服务员提成
    /// </summary>
    public decimal recdeductvalue { get; set; }
    /// <summary>
    /// 预览单提成
    /// </summary>
    public decimal pedeductvalue { get; set; }
    /// <summary>
    /// 营业员提成
    /// </summary>
    public decimal spadeductvalue { get; set; }
    /// <summary>
    /// 期初库存标记
    /// </summary>
    public int initstorageflag { get; set; }
    /// <summary>
    /// 期初库存
    /// </summary>
    public decimal initstorage { get; set; }
    /// <summary>
    /// 销售时变价改为是否允许打折0 允许打折1禁止打折
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? sellflag { get; set; }
    /// <summary>
    /// 修改价格标记
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? changepriceflag { get; set; }
    /// <summary>
    /// 折扣标记
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? dscflag { get; set; }
    /// <summary>
    /// 赠送标记
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? presentflag { get; set; }
    /// <summary>
    /// 打包标记
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? needtoboxflag { get; set; }
    /// <summary>
    /// 供应商ID
    /// </summary>
    [MaxLength(20)]
    public string vendorid { get; set; }
    /// <summary>
    /// 供应商名称
    /// </summary>
    [MaxLength(50)]
    public string vendorname { get; set; }
    /// <summary>
    /// 图片URL
    /// </summary>
    [MaxLength(200)]
    public string imageurl { get; set; }
    /// <summary>
    /// 状态0删除1正常
    /// </summary>
    [DefaultValue("1")]
    [Model.Attributes.Default]
    public int? status { get; set; }
    /// <summary>
    /// 排序
    /// </summary>
    public int isort { get; set; }
    /// <summary>
    /// 是否允许备注
    /// </summary>
    public int memoflag { get; set; }
    /// <summary>
    /// 是否点菜标识1手动下单2自动
    /// </summary>
    public int recordingordersflag { get; set; }
    /// <summary>
    /// 是否点厨打1是0否
    /// </summary>
    public int cookflag { get; set; }
    }
}
