/*
 * A member card record for the marketing module: identity, card type, balances, points, validity,
 * card state and branch name. Some fields keep a backing field and raise change notifications; the
 * rest are plain auto-properties. Two read-only properties, cardstatusText and validDateText, turn
 * the numeric cardstatus and validflag/validdate values into display text. Only validflag's setter
 * also announces validDateText.
 */
using Models.DBModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
#nullable enable

namespace Models.DtoModels
{
    /// <summary>
    /// 会员信息 营销模块
    /// </summary>
    [Serializable]
    public class t_vip_infoDto : BaseModel
    {
        /// <summary>
        /// spid, sid and the other auto-properties raise no notification, so a bound view sees
        /// their changes only when it reads them again.
        /// </summary>
        public int spid { get; set; }
        public int sid { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string vipid { get; set; }
        /// <summary>
        /// MaxLength is a data annotation. The setter itself stores a string of any length, and the
        /// limit applies only where a validator or mapper reads the attribute.
        /// </summary>
        private string m_name;
        /// <summary>
        /// 名称
        /// </summary>
        [MaxLength(30)]
        public string name { get { return m_name; } set { m_name = value; RaisePropertyChanged("name"); } }
        private string m_vipno;
        /// <summary>
        /// 会员卡号
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string vipno { get { return m_vipno; } set { m_vipno = value; RaisePropertyChanged("vipno"); } }
        /// <summary>
        /// 类型
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string typeid { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        [MaxLength(11)]
        public string mobile { get; set; }

        public int sex { get; set; }

        /// <summary>
        /// 校区编号
        /// </summary>
        public int bsid { get; set; }
        /// <summary>
        /// rfcode alone goes through SetPropertyValue, with the field passed by reference along
        /// with its name, rather than assigning and raising directly.
        /// </summary>
        private string m_rfcode = null;
        /// <summary>
        /// rfcode
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string rfcode { get { return m_rfcode; } set { this.SetPropertyValue(ref m_rfcode, value, "rfcode"); } }
        /// <summary>
        /// 密码
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string password { get; set; }
        private int m_writtenflag;
        /// <summary>
        /// 是否挂账
        /// </summary>
        public int writtenflag { get { return m_writtenflag; } set { m_writtenflag = value; RaisePropertyChanged("writtenflag"); } }
        /// <summary>
        /// 挂账额度
        /// </summary>
        public decimal writtenamt { get; set; }
        /// <summary>
        /// Also raises validDateText, since that text depends on validflag.
        /// </summary>
        private int m_validflag;
        /// <summary>
        /// 有效标识  1 设置有效期  0 永久有效
        /// </summary>
        public int validflag { get { return m_validflag; } set { m_validflag = value; RaisePropertyChanged("validflag"); RaisePropertyChanged("validDateText"); } }
        /// <summary>
        /// Raises only validdate, so validDateText is not announced when only the date changes.
        /// </summary>
        private DateTime? m_validdate;
        /// <summary>
        /// 到期日期
        /// </summary>
        public DateTime? validdate { get { return m_validdate; } set { m_validdate = value; RaisePropertyChanged("validdate"); } }
        /// <summary>
        /// 生日
        /// </summary>
        public DateTime? birthday { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(50)]
        public string remark { get; set; }
        /// <summary>
        /// 技师卡
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string jscardid { get; set; }
        /// <summary>
        /// nowmoney and nowpoint notify on set; the related totals, capitalmoney and givemoney are
        /// plain and do not.
        /// </summary>
        private decimal m_nowmoney;
        /// <summary>
        /// 余额
        /// </summary>
        public decimal nowmoney { get { return m_nowmoney; } set { m_nowmoney = value; RaisePropertyChanged("nowmoney"); } }
        private decimal m_nowpoint;
        /// <summary>
        /// 积分
        /// </summary>
        public decimal nowpoint { get { return m_nowpoint; } set { m_nowpoint = value; RaisePropertyChanged("nowpoint"); } }
        /// <summary>
        /// 累计充值金额
        /// </summary>
        public decimal alladdmoney { get; set; }
        /// <summary>
        /// 累计消费金额
        /// </summary>
        public decimal allsalemoney { get; set; }
        /// <summary>
        /// Raises only cardstatus; cardstatusText, which reads it, is not announced.
        /// </summary>
        private int m_cardstatus;
        /// <summary>
        /// 卡状态  0 停用  1 正常  2 挂失 3 作废  4 过期
        /// </summary>
        public int cardstatus { get { return m_cardstatus; } set { m_cardstatus = value; RaisePropertyChanged("cardstatus"); } }
        /// <summary>
        /// 启用门店
        /// </summary>
        public int usesid { get; set; }
        /// <summary>
        /// 最后消费时间
        /// </summary>
        public DateTime? lastsaledate { get; set; }
        /// <summary>
        /// 流程状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 本金
        /// </summary>
        public decimal capitalmoney { get; set; }
        /// <summary>
        /// 赠金
        /// </summary>
        public decimal givemoney { get; set; }

        private string m_typename;
        /// <summary>
        /// 类型名称
        /// </summary>
        [MaxLength(30)]
        public string typename { get { return m_typename; } set { m_typename = value; RaisePropertyChanged("typename"); } }
        /// <summary>
        /// Starts null. Assigning a new list raises CardNumList, but adding to or removing from the
        /// same List does not notify.
        /// </summary>
        private List<MemberCardNumDto> m_CardNumList;
        /// <summary>
        /// 关联卡
        /// </summary>
        public virtual List<MemberCardNumDto> CardNumList
        {
            get { return m_CardNumList; }
            set { m_CardNumList = value; RaisePropertyChanged("CardNumList"); }
        }
        /// <summary>
        /// 欠款金额
        /// </summary>
        public decimal arrearages { get; set; }
        /// <summary>
        /// bname and typename notify on set; their MaxLength limits of 50 and 30 exist only as
        /// annotations.
        /// </summary>
        private string m_bname;
        /// <summary>
        /// 门店名称
        /// </summary>
        [MaxLength(50)]
        public string bname { get { return m_bname; } set { m_bname = value; RaisePropertyChanged("bname"); } }
        /// <summary>
        /// Maps cardstatus to the labels in its doc: 0 停用, 1 正常, 2 挂失, 3 作废 and 4 过期. Any other
        /// value, such as 5 or -1, yields 异常.
        /// </summary>
        public string cardstatusText
        {
            get
            {
                switch (cardstatus)
                {
                    case 0:
                        return "停用";
                    case 1:
                        return "正常";
                    case 2:
                        return "挂失";
                    case 3:
                        return "作废";
                    case 4:
                        return "过期";
                    default:
                        return "异常";
                }
            }

        }
        /// <summary>
        /// 技师信息
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string jscardinfo { get; set; }

        /// <summary>
        /// 校验类型   0或null 与系统一致    1 密码强制为 1234 
        /// </summary>
        [MaxLength(LenDefine.IDLen)]
        public string passwordcheck { get; set; }

        /// <summary>
        /// Display text for the expiry. validflag 0 gives 永久有效 whatever validdate holds. Otherwise
        /// it returns an empty string when validdate is null, or else the date as yyyy-MM-dd with
        /// the time part dropped.
        /// </summary>
        public string validDateText
        {
            get
            {
                // Only 0 counts as permanent; any other flag value, not just 1, takes the date
                // branch.
                if (validflag == 0)
                {
                    return "永久有效";
                }
                else
                {
                    if (validdate == null)
                    {
                        return "";
                    }
                    else
                    {
                        return validdate.Value.ToString("yyyy-MM-dd");
                    }
                }

            }
        }
        /// <summary>
        /// VIP会员充值核验密码
        /// </summary>
        public string? VipPassword { get; set; }

        public int readbyfaceflag { get; set; }

        /// <summary>
        /// imageurl raises its notification on set, unlike the plain readbyfaceflag above.
        /// </summary>
        private string m_imageurl;
        public string imageurl
        {
            get { return m_imageurl; }
            set
            {
                m_imageurl = value;
                RaisePropertyChanged("imageurl");
            }
        }
    }
}
