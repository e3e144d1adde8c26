/*
 * Describes a gift certificate record together with the product and project items it carries, in
 * three plain classes with no logic. ApiGiftCertificateDto holds the certificate's amounts,
 * validity window, usage flags and ids, and links to ProductItem and ProjectItem through two
 * lists. Nothing is computed or checked here: amounts and times are kept exactly as assigned, so
 * any validation or conversion falls to the code that fills or reads these objects.
 */
using System.Collections.Generic;

namespace Models.DtoModels
{
    /// <summary>
    /// 礼品劵
    /// </summary>
    public class ApiGiftCertificateDto
    {
        public string fid
        {
            get;
            set;
        }

        /// <summary>
        /// usescope1, usescope2 and usescope3 are separate int fields; nothing here ties them
        /// together or limits their values.
        /// </summary>
        public int usescope3
        {
            get;
            set;
        }

        /// <summary>
        /// validstart, validend and the other time fields are strings, so no date format is
        /// enforced and comparing them needs parsing first.
        /// </summary>
        public string validstart
        {
            get;
            set;
        }

        public int usescope2
        {
            get;
            set;
        }
        /// <summary>
        /// realamt and billamt are strings while faceamt and minamt are decimals, so combining them
        /// in arithmetic needs a parse step that can fail on empty or malformed text.
        /// </summary>
        public string realamt
        {
            get;
            set;
        }
        public int usescope1
        {
            get;
            set;
        }
        public string usespid
        {
            get;
            set;
        }
        public int coupontype
        {
            get;
            set;
        }
        /// <summary>
        /// useflag and coupontype are plain ints with no range check; any value set is kept.
        /// </summary>
        public int useflag
        {
            get;
            set;
        }
        public string disttime
        {
            get;
            set;
        }
        public string memo
        {
            get;
            set;
        }
        public string secret
        {
            get;
            set;
        }
        public string usesid
        {
            get;
            set;
        }
        public int spid
        {
            get;
            set;
        }
        /// <summary>
        /// minamt and faceamt are 0 on a new instance until assigned, since decimal auto-properties
        /// start at zero.
        /// </summary>
        public decimal minamt
        {
            get;
            set;
        }
        public int sid
        {
            get;
            set;
        }
        public string billamt
        {
            get;
            set;
        }
        public string validend
        {
            get;
            set;
        }

        public string billid
        {
            get;
            set;
        }
        public int id
        {
            get;
            set;
        }
        public string createtime
        {
            get;
            set;
        }
        public string fno
        {
            get;
            set;
        }
        public string openid
        {
            get;
            set;
        }
        public string operid
        {
            get;
            set;
        }
        public string usetime
        {
            get;
            set;
        }
        public decimal faceamt
        {
            get;
            set;
        }
        /// <summary>
        /// 产品信息
        /// </summary>
        public List<ProductItem> productlist
        {
            // productlist starts as null, not an empty list, so readers must check it before
            // iterating.
            get;
            set;
        }

        /// <summary>
        /// 项目信息
        /// </summary>
        public List<ProjectItem> projectlist
        {
            // projectlist is likewise null until assigned.
            get;
            set;
        }

        /// <summary>
        /// 操作工号名
        /// </summary>
        public string opername
        {
            get;
            set;
        }

        /// <summary>
        /// 账单编号
        /// </summary>
        public string billno
        {
            get;
            set;
        }

        /// <summary>
        /// 会员id
        /// </summary>
        public string memberid
        {
            get;
            set;
        }

        /// <summary>
        /// 礼品劵接口核销，0是核销中，1核销完成
        /// </summary>
        public int checking
        {
            // checking is 0 on a new instance, the same value the existing comment gives for the
            // in-progress state, so an unset object reads as still in progress.
            get;
            set;
        }
    }


    /// <summary>
    /// 产品
    /// </summary>
    public class ProductItem
    {
        /// <summary>
        /// 商品id
        /// </summary>
        public string productid
        {
            // Every ProductItem property is a plain auto-property; inprice, price and sellprice
            // are separate decimals and none is computed from the others.
            get;
            set;
        }

        /// <summary>
        /// 进价
        /// </summary>
        public decimal inprice
        {
            get;
            set;
        }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal discount
        {
            // discount has no range check, so the scale it uses is left to the callers.
            get;
            set;
        }

        /// <summary>
        /// 服务员id
        /// </summary>
        public int spid
        {
            // spid and sid are ints in this class, unlike the string ids used for productid and
            // typeid.
            get;
            set;
        }
        /// <summary>
        /// 收银id
        /// </summary>
        public int sid
        {
            get;
            set;
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string unit
        {
            get;
            set;
        }

        public string mbillid
        {
            get;
            set;
        }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal price
        {
            get;
            set;
        }

        /// <summary>
        /// 销售单价
        /// </summary>
        public decimal sellprice
        {
            get;
            set;
        }
        /// <summary>
        /// 商品名字
        /// </summary>
        public string name
        {
            get;
            set;
        }
        /// <summary>
        /// 排序
        /// </summary>
        public int isort
        {
            // isort is only a stored sort key; the class does not order anything itself.
            get;
            set;
        }

        /// <summary>
        /// 类型id
        /// </summary>
        public string typeid
        {
            get;
            set;
        }

        /// <summary>
        /// 主键id
        /// </summary>
        public int id
        {
            get;
            set;
        }

        /// <summary>
        /// 类型名
        /// </summary>
        public string typename
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 项目
    /// </summary>
    public class ProjectItem
    {
        /// <summary>
        /// 点价
        /// </summary>
        public decimal dprice
        {
            // ProjectItem keeps each price and commission figure as its own decimal; none is
            // derived from another, and each is 0 until assigned.
            get;
            set;
        }

        /// <summary>
        /// 项目类型名
        /// </summary>
        public string projecttypename
        {
            get;
            set;
        }

        /// <summary>
        /// 预约点价
        /// </summary>
        public decimal ydprice
        {
            get;
            set;
        }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal discount
        {
            get;
            set;
        }

        /// <summary>
        /// 加钟价
        /// </summary>
        public decimal cprice
        {
            get;
            set;
        }

        /// <summary>
        /// 预约轮钟提成
        /// </summary>
        public decimal ylprice
        {
            get;
            set;
        }

        /// <summary>
        /// 预约加钟提成
        /// </summary>
        public decimal yjprice
        {
            get;
            set;
        }

        /// <summary>
        /// 服务员id
        /// </summary>
        public int spid
        {
            get;
            set;
        }

        /// <summary>
        /// 收银id
        /// </summary>
        public int sid
        {
            get;
            set;
        }

        /// <summary>
        /// 钟单号
        /// </summary>
        public string mbillid
        {
            get;
            set;
        }

        /// <summary>
        /// 选钟单价
        /// </summary>
        public decimal xprice
        {
            get;
            set;
        }

        /// <summary>
        /// 轮钟提成
        /// </summary>
        public decimal lprice
        {
            get;
            set;
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string name
        {
            get;
            set;
        }

        /// <summary>
        /// 项目类型id
        /// </summary>
        public string projecttypeid
        {
            get;
            set;
        }

        /// <summary>
        /// 项目排序
        /// </summary>
        public int isort
        {
            get;
            set;
        }

        /// <summary>
        /// 主键id
        /// </summary>
        public int id
        {
            // id is the numeric key while projectid is a separate string identifier; no code here
            // links the two.
            get;
            set;
        }

        /// <summary>
        /// 项目id
        /// </summary>
        public string projectid
        {
            get;
            set;
        }

        /// <summary>
        /// 预约选钟提成
        /// </summary>
        public decimal yxprice
        {
            get;
            set;
        }

        /// <summary>
        /// 点钟提成
        /// </summary>
        public decimal jprice
        {
            get;
            set;
        }

        /// <summary>
        /// 预约加钟提成
        /// </summary>
        public decimal ycprice
        {
            get;
            set;
        }
    }
}
