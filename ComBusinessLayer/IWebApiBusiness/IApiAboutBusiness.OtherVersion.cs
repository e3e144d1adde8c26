using Models.ClientModels;
using Models.DtoModels;
using System;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Booking queries and updates. Every call returns a BusinessResult instead of throwing.
    /// </summary>
    public interface IApiAboutBusiness
    {
        #region 预约

        /// <summary>
        /// 获取预约单列表
        /// </summary>
        /// <returns></returns>
        BusinessResult GetAboutMasterList(string roomname, string mobile, DateTime? startDateTime, DateTime? endDateTime, int pageindex, int pagesize, string onstatus = "", string roomid = "", string status = "", string aboutfalg = "");
        // 获取预约单详情
        BusinessResult GetAboutByBillId(string billid);
        //修改预约单
        BusinessResult UpdateAbout(t_about_masterDto aboutmaster);

        /// <summary>
        /// status is passed as a string, not an enum.
        /// </summary>
        BusinessResult UpdateAboutStatus(string billid, string status);

        //查找指定用户的预约
        BusinessResult GetFindAboutMe(string userid);
        /// <summary>
        /// 获取存在的预约单及明细
        /// </summary>
        /// <returns></returns>
        BusinessResult GetAboutExistByRoomid();

        #endregion 预约
    }
}
