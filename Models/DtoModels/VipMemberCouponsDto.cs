/*
 * Carries one member coupon row as plain auto-properties, plus two read-only labels computed from
 * the numeric codes usageflag and useflag; it does not derive from BaseModel, raises no change
 * notifications and is marked Serializable.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 会员优惠券列表
    /// </summary>
    [Serializable]
    public class VipMemberCouponsDto
    {
        #region Properties

        public string fid { get; set; }

        public string fno { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public string sids { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public string realamt { get; set; }

        /// <summary>
        /// 券类型 : 1.代金 2.折扣 3.兑换
        /// </summary>
        public int coupontype { get; set; }

        /// <summary>
        /// 使用状态，0.未使用，1.已使用，3.作废
        /// </summary>
        public int useflag { get; set; }

        /// <summary>
        /// 优惠券结束时间
        /// </summary>
        public DateTime validend { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 发放时间
        /// </summary>
        public DateTime disttime { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string storename { get; set; }

        /// <summary>
        /// 最低使用价格
        /// </summary>
        public decimal minamt { get; set; }

        /// <summary>
        /// 是否挂账
        /// </summary>
        public int signflag { get; set; }

        /// <summary>
        /// 面值金额
        /// </summary>
        public decimal faceamt { get; set; }

        /// <summary>
        /// 优惠券来源,1.商户派发，2.商城优惠券
        /// </summary>
        public int usageflag { get; set; }

        /// <summary>
        /// Maps the source code to a label on each read: 1 gives 商家发券, 2 gives 商城领券, 4 gives
        /// 积分兑换礼券; any other code, such as 3, yields an empty string.
        /// </summary>
        public string usageflagname
        {
            get
            {
                if (this.usageflag == 1)
                {
                    return "商家发券";
                }

                if (this.usageflag == 2)
                {
                    return "商城领券";
                }

                if (this.usageflag == 4)
                {
                    return "积分兑换礼券";
                }

                return "";
            }
        }

        /// <summary>
        /// Checks the codes -1, 0, 1, 2 and 3 one by one, so useflag 2 reads as 未领取 and 3 as 已失效;
        /// any other value, such as 4, returns an empty string and the column stays blank rather
        /// than throwing.
        /// </summary>
        public string useflagname
        {
            get
            {
                if (this.useflag == -1)
                {
                    return "作废";
                }

                if (this.useflag == 0)
                {
                    return "未使用";
                }

                if (this.useflag == 1)
                {
                    return "已使用";
                }

                if (this.useflag == 2)
                {
                    return "未领取";
                }

                if (this.useflag == 3)
                {
                    return "已失效";
                }

                return "";
            }
        }

        /// <summary>
        /// 使用范围
        /// </summary>
        public string usescope { get; set; }

        #endregion Properties
    }
}
