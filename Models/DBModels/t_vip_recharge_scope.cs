using System;

namespace Models.DBModels
{
    /// <summary>
    /// 会员储值规则
    /// </summary>
    public class t_vip_recharge_scope:BaseModel
    {

        
        /// <summary>
        /// 门店ID
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// 总店标识
        /// </summary>
        public int sid { get; set; }
        /// <summary>
        /// 会员类型
        /// </summary>
        public string typeid { get; set; }
        /// <summary>
        /// 金额开始值
        /// </summary>
        public decimal frommoney { get; set; }
        /// <summary>
        /// 金额结束值
        /// </summary>
        public decimal tomoney { get; set; }
        /// <summary>
        /// 赠送方式1.现金2.积分
        /// </summary>
        public int rechargetype { get; set; }
        /// <summary>
        /// 赠送额度
        /// </summary>
        public decimal rechargeset { get; set; }
        /// <summary>
        /// 积分赠送比率
        /// </summary>
        public decimal rechargpoint { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 停用标识
        /// </summary>
        public int stopflag { get; set; }
        /// <summary>
        /// 状态0删除1正常
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 启用日期起
        /// </summary>
        public DateTime begintime { get; set; }
        /// <summary>
        /// 启用日期止
        /// </summary>
        public DateTime endtime { get; set; }
        /// <summary>
        /// 修改预存充值方式标记0否1是
        /// </summary>
        public int modpreamtflag { get; set; }
    }
}
