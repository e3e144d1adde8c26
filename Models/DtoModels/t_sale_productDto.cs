/*
 * One product line sold on a bill, linked by saleid and placed by projectid, roomid, handcardid
 * and bedid, with quantity, discount, list and selling price and the paid amount. It also carries
 * referrer, counter, set-meal and daily-first-order references and the returned quantity retqty.
 * Every member is a plain auto-property, so changes raise no notification and no total is derived
 * here. amt, qty and the prices hold whatever the caller assigns.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DtoModels
{
    [Serializable]
    public class t_sale_productDto : BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        [MaxLength(20)]
        public string saleid { get; set; }

        [MaxLength(20)]
        public string projectid { get; set; }

        [MaxLength(20)]
        public string roomid { get; set; }

        [MaxLength(20)]
        public string handcardid { get; set; }

        [MaxLength(20)]
        public string productid { get; set; }

        /// <summary>
        /// qty and retqty are decimals, so fractional quantities can be held. The returnable
        /// quantity is not computed in this class, unlike ktrtnqty on the project line.
        /// </summary>
        public decimal qty { get; set; }

        public decimal discount { get; set; }

        public decimal price { get; set; }

        public decimal sellprice { get; set; }

        [MaxLength(100)]
        public string remark { get; set; }

        public string bedid { get; set; }

        /// <summary>
        /// 支付状态. 0未支付 1已支付, 2不收费划款, 3赠送划款, 4部分支付
        /// </summary>
        public int paystatus { get; set; }
        public int paytype { get; set; } //0,1

        public decimal amt { get; set; } //付款金额

        public string productname { get; set; }

        public string refjobid { get; set; }

        public string counterid { get; set; }

        public string countername { get; set; }

        [MaxLength(30)]
        public string refname { get; set; }

        [MaxLength(20)]
        public string refid { get; set; }

        [MaxLength(20)]
        public string reftlid { get; set; }

        public string handcardno { get; set; }

        public string onlyid { get; set; }

        public decimal retqty { get; set; }

        public decimal roundamt { get; set; }
        public int mpptflag { get; set; }
        public string mpptbillid { get; set; }

        public string memodata { get; set; }

        public decimal memoaddprice { get; set; }

        public string setmealbillid { get; set; }

        public int setmealinflag { get; set; }

        public decimal rprice { get; set; }

        public int douyinflag { get; set; }

        /// <summary>
        /// opentime is a non-nullable DateTime, so an unset value reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime opentime { get; set; }

        public decimal preferentialamt { get; set; }
        #endregion
    }
}
