using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 预约业务层
    /// </summary>
    public interface IAboutBusiness
    {
        /// <summary>
        /// 保存预约对象
        /// </summary>
        /// <param name="masterDto"></param>
        /// <returns></returns>
        bool SaveAboutMaster(t_about_masterDto masterDto);

        /// <summary>
        /// 根据房间 手机号模糊查询  预约单
        /// </summary>
        /// <param name="roomName">房间号</param>
        /// <param name="Phone">手机号</param>
        /// <param name="startDateTime">开始时间</param>
        /// <param name="endDateTime">结束时间</param>
        /// <returns></returns>
        List<t_about_masterDto> GetAboutList(string roomName, string Phone, DateTime startDateTime, DateTime endDateTime);
        /// <summary>
        /// 更新预约状态
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        bool UpdateAboutStatus(string billid);
    }
}
