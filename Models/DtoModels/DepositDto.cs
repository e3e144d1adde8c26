namespace Models.DtoModels
{
    public class DepositDto
    {
        /// <summary>
        /// 房间手牌对应Id
        /// </summary>
        public string roomhandcardid
        {
            get;
            set;
        }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string payid
        {
            get;
            set;
        }

        /// <summary>
        /// 支付名称
        /// </summary>
        public string payname
        {
            get;
            set;
        }

        /// <summary>
        /// 支付授权码
        /// </summary>
        public string auth_code
        {
            get;
            set;
        }


        /// <summary>
        /// 支付金额
        /// </summary>
        public string payamt
        {
            // A string here but a decimal on DepositInfo; this class neither parses nor checks it.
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
    }
}
