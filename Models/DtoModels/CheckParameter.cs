using Models.DtoModels;

namespace Models.DtoModels
{
    /// <summary>
    /// Static, so there is one value per process; each flag reads 0, off, until assigned.
    /// </summary>
    public class CheckParameter
    {
        /// <summary>
        ///餐饮-开台指定操作员 1为开启
        /// </summary>
        public static int POSpcusercodeShow
        {
            get;
            set;
        }

        /// <summary>
        /// 双床房钟钟房显示应收金额 1：开启
        /// </summary>
        public static int TwinroomsShowAmt
        { get; set; }

        /// <summary>
        /// 扫手牌功能开启标记  1开启
        /// </summary>
        public static int chescardflag
        { get; set; }
    }
}
