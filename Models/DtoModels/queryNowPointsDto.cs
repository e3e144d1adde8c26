/*
 * Describes one change to a member's points balance. The opertype code and the signed point string
 * are each turned into display text by a computed property. Their setters also raise notifications
 * for these computed names, so bound text stays current whenever the source value changes.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// APP-积分变动情况Dto
    /// </summary>
    [Serializable]
    public class queryNowPointsDto : BaseModel
    {
        public int spid { get; set; }
        public int sid { get; set; }
        public string vipid { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string vipname { get; set; }
        /// <summary>
        /// 会员编码
        /// </summary>
        public string vipno { get; set; }
        /// <summary>
        /// 会员类型Id
        /// </summary>
        public string typeid { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        public string mobile { get; set; }
        /// <summary>
        /// 积分变动类型
        /// 1--消费积累
        /// 2=积分冲减
        /// 3=积分赠送
        /// 4=兑换项目
        /// 5=兑换商品
        /// 6=兑换余额数
        /// 7=兑换次卡
        /// </summary>
        private string m_opertype;
        /// <summary>
        /// Assigning the code also notifies opertypeText, because that text is computed from
        /// m_opertype and has no setter of its own.
        /// </summary>
        public string opertype
        {
            get { return m_opertype; }
            set
            {
                m_opertype = value;
                RaisePropertyChanged("opertype");
                RaisePropertyChanged("opertypeText");
            }
        }
        public string opertypeText
        {
            get
            {
                // Maps codes "1" to "7" to labels. Codes are compared as exact strings, so " 1" or
                // "01" do not match.
                switch (m_opertype)
                {
                    case "1":
                        return "消费积累";
                    case "2":
                        return "积分冲减";
                    case "3":
                        return "积分赠送";
                    case "4":
                        return "兑换项目";
                    case "5":
                        return "兑换商品";
                    case "6":
                        return "兑换余额";
                    case "7":
                        return "兑换次卡";
                    default:
                        // A null or unknown code shows "未定义".
                        return "未定义";
                }
            }
        }
        /// <summary>
        /// 发生门店
        /// </summary>
        private string m_bname;
        public string bname
        {
            get { return m_bname; }
            set
            {
                m_bname = value;
                RaisePropertyChanged("bname");
            }
        }
        /// <summary>
        /// ±发生积分
        /// </summary>
        private string m_point;
        /// <summary>
        /// Also raises notifications for the names the computed income or expense text relies on.
        /// </summary>
        public string point
        {
            get { return m_point; }
            set
            {
                m_point = value;
                RaisePropertyChanged("point");
                RaisePropertyChanged("inoutType");
                RaisePropertyChanged("inoutTypeText");
            }
        }
        public string inoutTypeText
        {
            get
            {
                decimal point;
                point = 0;
                // If parsing fails, for example on null or text that is not a number, point stays
                // 0.
                decimal.TryParse(this.point, out point);
                // Zero and unparsable values count as income. For example, "-20" gives "支出" and
                // "15" gives "收入".
                if (point >= 0)
                {
                    return "收入";
                }
                else
                {
                    return "支出";
                }
            }
        }
        /// <summary>
        /// 发生后积分
        /// </summary>
        public string endpoint { get; set; }
        /// <summary>
        /// 单据号
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 对应产品/或换出产品
        /// </summary>
        public string memo { get; set; }
        /// <summary>
        /// 兑换品项添加的时候，用这夫字段接收
        /// t_exchgift .name
        /// </summary>
        public string giftname { get; set; }
        /// <summary>
        /// 积分账户明细表字段
        /// </summary>
        public string addpoint { get; set; }
        public string decpoint { get; set; }

    }
}
