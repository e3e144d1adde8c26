using System.ComponentModel.DataAnnotations.Schema;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 钱箱业务接口
    /// </summary>
    public interface ICashBoxBusiness
    {
        /// <summary>
        /// 消息推送统一处理
        /// </summary>
        void PushCashBoxHandle();

    }
}
