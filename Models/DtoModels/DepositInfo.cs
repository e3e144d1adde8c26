namespace Models.DtoModels
{
    public class DepositInfo
    {
        /// <summary>
        /// 微信交易订单id
        /// </summary>
        public string wxtrade
        {
            get;
            set;
        }

        /// <summary>
        /// 退押金时间
        /// </summary>
        public string retdatetime
        {
            get;
            set;
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createtime
        {
            get;
            set;
        }

        /// <summary>
        /// 退押金时的类型，1：部分退，2全退
        /// </summary>
        public string rettype
        {
            // A string, so compare with "1" or "2", not with numbers.
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get;
            set;
        }
        /// <summary>
        /// 服务员ID
        /// </summary>
        public int spid
        {
            get;
            set;
        }
        /// <summary>
        /// 押金(这里会根据前台的参数决定能否为负数，押金在添加或是修改时必须大于0，不能是负数)
        /// </summary>
        public decimal payamt
        {
            // The sign rule in the summary is not enforced here; any decimal is accepted.
            get;
            set;
        }
        /// <summary>
        /// 收银员ID
        /// </summary>
        public int sid
        {
            get;
            set;
        }

        /// <summary>
        /// 押金名字
        /// </summary>
        public string payname
        {
            get;
            set;
        }
        /// <summary>
        /// 操作工号
        /// </summary>
        public string createname
        {
            get;
            set;
        }

        /// <summary>
        /// 已退金额
        /// </summary>
        public decimal retpayamt
        {
            // retpayamt, writeoffamt and ktamt are independent fields; nothing here checks them
            // against payamt.
            get;
            set;
        }

        /// <summary>
        /// 更新作者ID
        /// </summary>
        public string updateid
        {
            get;
            set;
        }

        /// <summary>
        /// 核销金额
        /// </summary>
        public decimal writeoffamt
        {
            get;
            set;
        }

        /// <summary>
        /// 操作号ID
        /// </summary>
        public string createid
        {
            get;
            set;
        }


        /// <summary>
        /// 账单号
        /// </summary>
        public string billid
        {
            get;
            set;
        }

        /// <summary>
        /// 0 未交到 1交到
        /// </summary>
        public int paystatus
        {
            // Defaults to 0, not handed in.
            get;
            set;
        }

        /// <summary>
        /// 主键ID
        /// </summary>
        public int id
        {
            get;
            set;
        }

        /// <summary>
        /// 支付方式 1当前都 2Wx 3Ali 4WxAuth
        /// </summary>
        public string payid
        {
            // The codes are strings, so "1" and 1 do not compare equal.
            get;
            set;
        }
        /// <summary>
        /// 非退款时商户唯一退款单号
        /// </summary>
        public string wxclientid
        {
            get;
            set;
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updatetime
        {
            get;
            set;
        }
        /// <summary>
        /// 更新作者名
        /// </summary>
        public string updatename
        {
            get;
            set;
        }
        /// <summary>
        /// 房间开台对应的手牌Id
        /// </summary>
        public string roomhandcardid
        {
            get;
            set;
        }

        /// <summary>
        /// 2:正常 4退款
        /// </summary>
        public int status
        {
            // The default 0 is neither 2 nor 4; set it before relying on it.
            get;
            set;
        }
        /// <summary>
        /// 已退款金额
        /// </summary>
        public decimal ktamt
        {
            get;
            set;
        }
    }
}
