using Models.ClientModels;
using Models.DtoModels.LDModelDto;
using System;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Every date is a non-nullable DateTime, so both ends of a range must always be supplied.
    /// Results come back wrapped in BusinessResult.
    /// </summary>
    public interface IApiLDServiceBusiness
    {

        /// <summary>
        /// 查询我的提成
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="userid"></param>
        /// <param name="startdate"></param>
        /// <param name="enddate"></param>
        /// <param name="selecttype"></param>
        /// <returns></returns>
        BusinessResult FindMeCommission(int page, int pagesize, string userid, DateTime startdate, DateTime enddate, int selecttype);

        /// <summary>
        ///  查询售卡人的确认信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="startdate"></param>
        /// <param name="enddate"></param>
        /// <returns></returns>
        BusinessResult FindMeByCommission(string userid, DateTime startdate, DateTime enddate);

        /// <summary>
        /// 根据手牌和单号查询实际操作记录
        /// </summary>
        /// <param name="snnum"></param>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        BusinessResult GetHandCardBillByNoOrSnnum(string snnum, string handcardid = "");

        /// <summary>
        /// 提交项目服务确认
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        BusinessResult SetProductAndProject(LDProductAndProjectOrderDto order);

        /// <summary>
        /// 查询技师销售金额
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="userid"></param>
        /// <param name="startdate"></param>
        /// <param name="enddate"></param>
        /// <returns></returns>
        BusinessResult GetMeByCommissionSum(int page, int pagesize, string userid, DateTime startdate, DateTime enddate);
    }
}
