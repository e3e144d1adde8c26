using System;

namespace Models.DtoModels


{
    public class t_room_pricingmode_timeDto : BaseModel
    {
        /// <summary>
        /// 收银员
        /// </summary>
        public Int32 sid
        {
            get; set;
        }

        /// <summary>
        /// 服务员
        /// </summary>
        public Int32 spid
        {
            get; set;
        }
        /// <summary>
        /// 计价模式分时主键
        /// </summary>
        public string pricingmodeid
        {
            get; set;
        }


        /// <summary>
        /// 开始时间
        /// </summary>
        public string starttime
        {
            // starttime and endtime are strings; no format or ordering is checked here.
            get; set;
        }


        /// <summary>
        /// 结束时间
        /// </summary>
        public string endtime
        {
            get; set;
        }
        /// <summary>
        /// 免费时长
        /// </summary>
        public Int32 min
        {
            // Free time held as whole minutes.
            get; set;
        }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal price
        {
            get; set;
        }
        /// <summary>
        /// 周日单价
        /// </summary>
        public decimal weekprice
        {
            // Held beside price; which of the two applies is not decided in this class.
            get; set;
        }
        /// <summary>
        /// 序号
        /// </summary>
        public Int32 isort
        {
            get; set;
        }
    }
}
