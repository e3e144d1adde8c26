/*
 * Declares web API queries for service records and messages by date range and status codes, plus
 * marking one message read and counting messages. Each call returns a BusinessResult.
 */
using Models.ClientModels;
using Models.DtoModels;

namespace ComBusinessLayer.IWebApiBusiness
{
    public interface IApiServiceBusiness
    {
        #region 服务流水
        BusinessResult GetServiceList(string startdate, string enddate, int servicestatus);
        #endregion

        #region 消息
        BusinessResult GetMsgList(string startdate, string enddate, int msgtype, int readflag);
        /// <summary>
        /// 设置消息为已读
        /// </summary>
        /// <param name="messageid"></param>
        /// <returns></returns>
        BusinessResult SetMsgToread(string messageid);
        BusinessResult GetMsgCount();
        #endregion
    }
}
