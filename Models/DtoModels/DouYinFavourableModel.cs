using System.Collections.Generic;

namespace Models.DtoModels
{
    /// <summary>
    /// 抖音套餐商品明细
    /// </summary>
    [System.Serializable]
    public class DouYinFavourableModel : NotificationObject
    {
        /// <summary>
        /// 抖音券code
        /// </summary>
        public string code
        {
            get;
            set;
        }
        /// <summary>
        ///套餐商品名
        /// </summary>
        public string name
        {
            get;
            set;
        }

        /// <summary>
        ///套餐类型查询为6
        /// </summary>
        public int dytype
        {
            get;
            set;
        }

        /// <summary>
        /// 套餐金额
        /// </summary>
        public decimal productprice
        {
            // productprice, payamt and dealprice are three separate amounts; none is derived from
            // another here.
            get;
            set;
        }

        /// <summary>
        ///适用门店
        /// </summary>
        public string usescope
        {
            get;
            set;
        }

        public int itemlimit
        {
            get;
            set;
        }

        /// <summary>
        /// 商品明细列表
        /// </summary>
        public List<DouYinProdInfoModel> prolist;

        
        /// <summary>
        ///验券校验码
        /// </summary>
        public string verify_token
        {
            get;
            set;
        }
        /// <summary>
        ///抖音订单号
        /// </summary>
        public string order_id
        {
            get;
            set;
        }
        /// <summary>
        ///行券编号列表
        /// </summary>
        public string[] certificates
        {
            // An array here, while DouYinCertificateModel.certificates is a List<string>; convert
            // when building that request.
            get;
            set;
        }
        /// <summary>
        ///是否允许线上退货 抖音要有其它平台的券回退
        /// </summary>
        public int onlinepayokflag
        {
            get;
            set;
        }

        /// <summary>
        /// 需要输入的内容 (这里抖音已没有此板块，故未用到)
        /// </summary>
        public string inputtext
        {
            get;
            set;
        }
        /// <summary>
        ///需要输入的内容类型  0 不需要输入 1 券码，2 手机号，3 身份证号，4 车牌号，5 微信号，6 电子邮件，7 自定义
        /// </summary>
        public int inputtype
        {
            // The default 0 means no input is needed.
            get;
            set;
        }
        /// <summary>
        ///支付金额
        /// </summary>
        public decimal payamt
        {
            get;
            set;
        }


        /// <summary>
        ///不知道是啥
        /// </summary>
        public int count
        {
            get;
            set;
        }
        /// <summary>
        ///不知道是啥 抖音验券和核销接口的返回参数
        /// </summary>
        public System.Nullable<double> counptime
        {
            // Nullable, so a missing value stays null rather than 0.
            get;
            set;
        }


        /// <summary>
        ///抖音实际付款
        /// </summary>
        public decimal dealprice
        {
            get;
            set;
        }
        /// <summary>
        ///抖音使用开始时间
        /// </summary>
        public string usestarttime
        {
            // usestarttime, useendtime, starttime and endtime are unparsed strings.
            get;
            set;
        }
        /// <summary>
        ///抖音使用结束时间
        /// </summary>
        public string useendtime
        {
            get;
            set;
        }
        /// <summary>
        ///抖音开始时间
        /// </summary>
        public string starttime
        {
            get;
            set;
        }
        /// <summary>
        ///抖音结束时间
        /// </summary>
        public string endtime
        {
            get;
            set;
        }
        /// <summary>
        ///不知道是啥，接口的参数
        /// </summary>
        public string counptype
        {
            get;
            set;
        }
        
        /// <summary>
        /// 使用数量 (改进之前默认传1)
        /// </summary>
        private int m_useQty=1;
        /// <summary>
        /// Starts at 1 and raises a change notice. No bound is applied, so 0 or a negative value is
        /// accepted.
        /// </summary>
        public int useQty
        {
            get { return m_useQty; }
            set
            {
                m_useQty = value;
                RaisePropertyChanged("useQty");
            }
        }


        /// <summary>
        ///抖音券的平台类别, 0=抖音券，1=美团券，3=快手券
        ///</summary>
        public int businesstype
        {
            // 2 is not a listed code; businesstypeName shows it as 抖音券.
            get;
            set;
        }

        /// <summary>
        /// 抖音券的平台类别名 1 美团，3 快手，其他为抖音
        /// </summary>
        public virtual string businesstypeName
        {
            get
            {
                // The default branch covers 0 and every unlisted code, so unknown platforms
                // display as 抖音券. The property raises no notice when businesstype changes.
                switch (businesstype)
                {
                    case 1:
                        return "美团券";
                    case 3:
                        return "快手券";
                    default:
                        return "抖音券";
                }
            }
        }
    }

    [System.Serializable]
    public class DouYinProdInfoModel : NotificationObject
    {
        /// <summary>
        ///商品套餐商品id
        /// </summary>
        public string itemid
        {
            get;
            set;
        }
        /// <summary>
        ///商品套餐商品名称
        /// </summary>
        public string itemname
        {
            get;
            set;
        }

        /// <summary>
        /// 不知道是干嘛的 , 对应抖音接口中数据group_id
        /// </summary>
        public string productgroupid
        {
            get;
            set;
        }

        /// <summary>
        /// 不知道是干嘛的 , 对应抖音接口中数据group_name
        /// </summary>
        public string productgroupname
        {
            get;
            set;
        }

        /// <summary>
        ///加项数量
        /// </summary>
        public int signtype
        {
            get;
            set;
        }
        /// <summary>
        /// 加项明细
        /// </summary>
        private List<DouYinProdInfoSignDetailModel> m_detail;
        /// <summary>
        /// 加项结果集
        /// </summary>
        public List<DouYinProdInfoSignDetailModel> detail
        {
            // Null until assigned. The setter raises a notice when the whole list is replaced, not
            // for edits inside it.
            get { return m_detail; }
            set
            {
                m_detail = value;
                RaisePropertyChanged("detail");
            }
        }

        /// <summary>
        ///可替换的商品数量 （接口暂时未返回参数）
        /// </summary>
        public int SaleDetailCount
        {
            // Defaults to 0.
            get;
            set;
        }
    }

    [System.Serializable]
    public class DouYinProdInfoSignDetailModel : NotificationObject
    {
        /// <summary>
        ///抖音套餐组ID
        /// </summary>
        public string productgroupid
        {
            get;
            set;
        }
        /// <summary>
        ///加项商品ID
        /// </summary>
        public string productid
        {
            get;
            set;
        }

        /// <summary>
        ///抖音数据 价格
        /// </summary>
        public decimal price
        {
            get;
            set;
        }

        /// <summary>
        /// 该字段是否选中
        /// </summary>
        private bool m_IsSelected;
        /// <summary>
        /// Starts false and raises a notice, unlike most members of this class.
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        ///抖音数据 数量
        /// </summary>
        public decimal qty
        {
            // Decimal quantity beside a decimal price; no total is computed here.
            get;
            set;
        }

        /// <summary>
        ///商品套餐商品名称
        /// </summary>
        public string productname
        {
            get;
            set;
        }
        /// <summary>
        /// 是否可以替换商品
        /// </summary>
        private bool m_SaleFlag;
        /// <summary>
        /// Starts false and raises a notice.
        /// </summary>
        public bool SaleFlag
        {
            get { return m_SaleFlag; }
            set
            {
                m_SaleFlag = value;
                RaisePropertyChanged("SaleFlag");
            }
        }

        /// <summary>
        ///标准商品名称
        /// </summary>
        public string id
        {
            get;
            set;
        }

        /// <summary>
        /// 备注数列表
        /// </summary>
        public List<t_bi_memodataDto> memodatalist
        {
            // Both memo lists are null until assigned; nothing here keeps the selected list a
            // subset of memodatalist.
            get;
            set;
        }

        /// <summary>
        /// 选中的备注数据
        /// </summary>
        public List<t_bi_memodataDto> selectmemodatalist
        {
            get;
            set;
        }
    }
}
