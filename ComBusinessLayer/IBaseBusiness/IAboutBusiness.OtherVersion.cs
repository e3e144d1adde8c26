/*
 * Declares the booking operations: saving a booking master, listing bookings by room name, phone
 * and a date range, and updating status by billid.
 */
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IAboutBusiness
    {
        bool SaveAboutMaster(t_about_masterDto masterDto);


        /// <summary>
        /// 查询预约列表
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="Phone"></param>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <returns></returns>
        List<t_about_masterDto> GetAboutList(string roomName, string Phone, DateTime startDateTime, DateTime endDateTime);

        /// <summary>
        /// Only the bill id is passed, so the implementation decides the new status value.
        /// </summary>
        bool UpdateAboutStatus(string billid);


    }
}
