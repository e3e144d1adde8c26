using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 门店商品实体
    /// </summary>
    public class t_bi_product_store : BaseModel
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
        /// 商品ID
        /// </summary>
        [MaxLength(20)]
        public string productid { get; set; }

        /// <summary>
        /// 扣卡类型(1.次数 2.档)
        /// </summary>
        public int deducttype { get; set; }

        /// <summary>
        /// 扣卡数量
        /// </summary>
        public decimal deductvalue { get; set; }

        /// <summary>
        /// 会员卡扣卡值，会员卡扣卡类型与项目的一致
        /// </summary>
        public decimal recdeductvalue { get; set; }

        /// <summary>
        /// 计次卡扣卡值，计次卡扣卡类型与项目的一致
        /// </summary>
        public decimal pedeductvalue { get; set; }

        /// <summary>
        /// 储值卡面值扣卡值，储值卡面值扣卡类型与项目的一致
        /// </summary>
        public decimal spadeductvalue { get; set; }
        /// <summary>
        /// 成本价
        /// </summary>
        public decimal inprice { get; set; }

        /// <summary>
        /// 门店销售价格
        /// </summary>
        public decimal sellprice { get; set; }

        /// <summary>
        /// 门店最低销售价格
        /// </summary>
        public decimal minsellprice { get; set; }

        /// <summary>
        /// 会员价(品牌端提交来自产品表 t_bi_product_store.mprice1)
        /// </summary>
        public decimal mprice1 { get; set; }

        /// <summary>
        /// 门店销售价是否允许改价(1.是)(0.否)
        /// </summary>
        public int sellflag { get; set; }

        /// <summary>
        /// 门店是否允许改价(1.允许)(0.禁止)
        /// </summary>
        public int changepriceflag { get; set; }

        /// <summary>
        /// 是否允许开红包(1.是 0.否)
        /// </summary>
        public int needtoboxflag { get; set; }

        /// <summary>
        /// 1.可折扣 0.不可折扣
        /// </summary>
        public int dscflag { get; set; }

        /// <summary>
        /// 是否显示主页(1.是 0.否)
        /// </summary>
        public int presentflag { get; set; }

        /// <summary>
        /// 是否库存警示为
        /// </summary>
        public int stockflag { get; set; }

        /// <summary>
        /// 司和仓库中对应该商品的最大库存
        /// </summary>
        public decimal maxstock { get; set; }

        /// <summary>
        /// 司和仓库中对应该商品的最小库存
        /// </summary>
        public decimal minstock { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }

        /// <summary>
        /// Unlike status, this field has no Default or DefaultValue marker, so a new record leaves
        /// it null. Values over 20 characters fail MaxLength validation wherever DataAnnotations
        /// validation is run, the same limit productid has.
        /// </summary>
        [MaxLength(20)]
        public string supid { get; set; }
        /// <summary>
        /// Also capped at 20, the same as supid, whereas the name fields of the other records here
        /// allow 30, so a name that fits there can fail validation here. It is set separately from
        /// supid, and nothing in this class keeps the two consistent.
        /// </summary>
        [MaxLength(20)]
        public string supname { get; set; }
    }
}
