/*
 * Declares technician queries and scheduling calls: lists of technicians, levels, job types,
 * shifts, work states and leave types, plus calls that change a technician's state, dispatch or
 * cancel dispatch, and read or edit technician order rows by bill id. Most methods return Dto
 * lists. Several state-changing calls return void, so their outcome cannot be read from a return
 * value. Identifiers are mostly strings, but TechnicianCancelPaiGong takes sid and spid as int.
 */
using Models.DBModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface ITechnicianBusiness
    {
        /// <summary>
        /// 获取技师级别列表
        /// </summary>
        /// <returns></returns>
        List<t_technician_levelDto> GetTechnicianLevelList();

        /// <summary>
        /// 获取技师列表
        /// </summary>
        /// <param name="projectId">预约项目</param>
        /// <returns></returns>
        List<t_technician_infoDto> GetTechnicianList(string projectId);


        /// <summary>
        /// Takes the same projectId as GetTechnicianList(string projectId), and
        /// GetAllTechnicianList() is its parameterless overload, so callers pick between the two
        /// families by name.
        /// </summary>
        List<t_technician_infoDto> GetAllTechnicianList(string projectId);

        /// <summary>
        /// 获取技师列表
        /// </summary>
        /// <returns></returns>
        List<t_technician_infoDto> GetTechnicianList();

        /// <summary>
        /// 获取技师列表
        /// </summary>
        /// <returns></returns>
        List<t_technician_infoDto> GetTJList();

        /// <summary>
        /// 获取技师列表
        /// </summary>
        /// <param name="sjobid">类别</param>
        /// <returns></returns>
        List<t_technician_infoDto> GetTechnicianListByType(string sjobid);

        /// <summary>
        /// 获取技师类型
        /// </summary>
        /// <returns></returns>
        List<sys_jobDto> GetTechnicianType(bool bAll = false, string sTypeid = "");

        /// <summary>
        /// 判断技师是否存在
        /// </summary>
        /// <param name="tid"></param>
        /// <returns></returns>
        bool IsExistTechnicianByProject(string tid, string projectid);

        /// <summary>
        /// 根据用户ID查询技师信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        t_technician_infoDto GetTechnicianByUserID(string userid);

        /// <summary>
        /// Returns work status entries; GetWorkList next to it has no default for bAll, unlike
        /// GetTechnicianType's bAll = false, so every caller must pass the flag.
        /// </summary>
        List<WorkStatuDto> GetWorkStatuList();

        List<t_shiftDto> GetWorkList(bool bAll);

        /// <summary>
        /// Both detail methods take TechCode, WorkID, TechTypeID, StatuID and tStatus in the same
        /// order, so a caller can switch between them without reordering arguments.
        /// </summary>
        List<TechnicianListDetailDto> GetTechnicianListDetail(string TechCode, string WorkID, string TechTypeID, string StatuID, int tStatus);

        List<TechnicianListDetailDto> GetAllTechnicianListDetail(string TechCode, string WorkID, string TechTypeID, string StatuID, int tStatus);

        List<t_technician_infoDto> GetAllTechnicianList();

        /// <summary>
        /// istate is a bare int code with no enum in this interface, and both state calls key the
        /// technician by the suserid string.
        /// </summary>
        void TechnicianChangeState(string suserid, int istate);

        void TechnicianChangeWorkState(string suserid, int istate);

        void TechnicianAutoOrder();

        /// <summary>
        /// Returns bool, unlike the void state calls around it, so callers can check whether the
        /// order list was cached.
        /// </summary>
        bool CacheTechnicianProject(List<t_technician_orderDto> listtechnicianorderList);

        List<t_technician_orderDto> GetTechnicianSaleList(string userid);

        void SaveTechnicianChangeList(List<TechnicianListDetailDto> tmpList);

        /// <summary>
        /// Takes technician id, project id, sex as int, level as string and iszType; iszType also
        /// appears on TechnicianCancelPaiGong, the call that undoes a dispatch.
        /// </summary>
        List<t_sort_technicianDto> TechnicianPaiGong(string stechid, string sprojectid, int iTechSex, string sTechLevel, int iszType);

        /// <summary>
        /// Takes the t_technician_order DB model, not its Dto, while CacheTechnicianProject and
        /// GetTechnicianSaleList use t_technician_orderDto.
        /// </summary>
        bool UpdateTechnicianOrder(t_technician_order technicianOrder);

        List<t_bi_leavetypeDto> GetLeaveTypeList();
        /// <summary>
        /// Both updates find the order by billid and return void; the start time is a DateTime, and
        /// the room is a roomid string.
        /// </summary>
        void UpdateTechnicianStartClocktime(string billid, DateTime dateTime);
        void UpdateTechnicianRoom(string billid, string roomid);

        /// <summary>
        /// 删除技师排钟单号
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        void DeleteTechnicianOrder(string billid);


        /// <summary>
        /// Returns t_sale_projectDto rows for the user, where GetTechnicianSaleList returns
        /// t_technician_orderDto rows for the same userid.
        /// </summary>
        List<t_sale_projectDto> GetTechnicianSettleSaleList(string userid);


        /// <summary>
        /// 取消派工并删除该钟紧接次数
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="spid"></param>
        /// <param name="stechid"></param>
        void TechnicianCancelPaiGong(int sid, int spid, string stechid, int iszType);

    }
}
