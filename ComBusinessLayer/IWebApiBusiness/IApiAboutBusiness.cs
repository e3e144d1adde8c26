using Models.ClientModels;
using Models.DtoModels;
using System;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 预约接口类
    /// </summary>
    public interface IApiAboutBusiness
    {
        /// <summary>
        /// 获取列表表头
        /// </summary>
        /// <param name="roomname"></param>
        /// <param name="mobile"></param>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <param name="onstatus"></param>
        /// <param name="roomid"></param>
        /// <param name="status"></param>
        /// <param name="aboutfalg">预约标识 0：表示全部，1：只是在线预约</param>
        /// <param name="iswait">预约管理第一页传 "1"，其它传空</param>
        /// <returns></returns>
        BusinessResult GetAboutMasterList(string roomname, string mobile, DateTime? startDateTime, DateTime? endDateTime, int pageindex, int pagesize, string onstatus = "",string roomid="",string status = "",string aboutfalg="",string iswait="");


        /// <summary>
        /// Looks up one booking by billid. UpdateAboutStatus takes the same billid.
        /// </summary>
        BusinessResult GetAboutByBillId(string billid);

        /// <summary>
        /// 保存预约信息
        /// </summary>
        /// <param name="aboutmaster"></param>
        /// <returns></returns>
        BusinessResult UpdateAbout(t_about_masterDto aboutmaster);

        /// <summary>
        /// 更新单据状态
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        BusinessResult UpdateAboutStatus(string billid,string status);
        /// <summary>
        /// 获取我的预约单据
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        BusinessResult GetFindAboutMe(string userid);
        /// <summary>
        /// 检查是否为房间添加过预约
        /// </summary>
        /// <returns></returns>
        BusinessResult GetAboutExistByRoomid();
    }
}
