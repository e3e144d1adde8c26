using Models.DBModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Technician contract. States and flags are raw ints (istate, tStatus, iszType) with no enum,
    /// so callers must pass the values the implementation expects.
    /// </summary>
    public interface ITechnicianBusiness
    {
        /// <summary>
        /// 获取技师等级
        /// </summary>
        /// <returns></returns>
        List<t_technician_levelDto> GetTechnicianLevelList();
        /// <summary>
        /// 获取技师列表
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        List<t_technician_infoDto> GetTechnicianList(string projectId);
        /// <summary>
        /// 获取所有技师的列表
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        List<t_technician_infoDto> GetAllTechnicianList(string projectId);

        /// <summary>
        /// 获取技师列表
        /// </summary>
        /// <returns></returns>
        List<t_technician_infoDto> GetTechnicianList();

        List<t_technician_infoDto> GetTJList();

        List<t_technician_infoDto> GetTechnicianListByType(string sjobid);

        /// <summary>
        /// 获取技师职位
        /// </summary>
        /// <param name="bAll"></param>
        /// <param name="sTypeid"></param>
        /// <returns></returns>
        List<sys_jobDto> GetTechnicianType(bool bAll = false, string sTypeid = "");

        /// <summary>
        /// 判断技师是否在该项目里
        /// </summary>
        /// <param name="tid"></param>
        /// <param name="projectid"></param>
        /// <returns></returns>
        bool IsExistTechnicianByProject(string tid, string projectid);

        /// <summary>
        /// Keyed by user id, like the sys_user lookups on IUserBusiness.
        /// </summary>
        t_technician_infoDto GetTechnicianByUserID(string userid);
        /// <summary>
        /// 获取状态类型
        /// </summary>
        /// <returns></returns>
        List<WorkStatuDto> GetWorkStatuList();
        /// <summary>
        /// 获取班次
        /// </summary>
        /// <returns></returns>
        List<t_shiftDto> GetWorkList(bool bAll);
        /// <summary>
        /// 获取技师列表详细信息
        /// </summary>
        /// <param name="TechCode"></param>
        /// <param name="WorkID"></param>
        /// <param name="TechTypeID"></param>
        /// <param name="StatuID"></param>
        /// <returns></returns>
        List<TechnicianListDetailDto> GetTechnicianListDetail(string TechCode, string WorkID, string TechTypeID, string StatuID, int tStatus);
        /// <summary>
        /// 获取所有技师列表
        /// </summary>
        /// <param name="TechCode"></param>
        /// <param name="WorkID"></param>
        /// <param name="TechTypeID"></param>
        /// <param name="StatuID"></param>
        /// <returns></returns>
        List<TechnicianListDetailDto> GetAllTechnicianListDetail(string TechCode, string WorkID, string TechTypeID, string StatuID, int tStatus);
        /// <summary>
        /// 获取所有可用技师列表
        /// </summary>
        /// <returns></returns>
        List<t_technician_infoDto> GetAllTechnicianList();
        /// <summary>
        /// Same signature as TechnicianChangeWorkState. A value meant for one method compiles when
        /// passed to the other, so check which state is being changed.
        /// </summary>
        void TechnicianChangeState(string suserid, int istate);
        /// <summary>
        /// 修改技师状态(上班、下班)
        /// </summary>
        /// <param name="suserid"></param>
        /// <param name="istate"></param>
        void TechnicianChangeWorkState(string suserid, int istate);

        /// <summary>
        /// 技师心跳自动派工
        /// </summary>
        void TechnicianAutoOrder();
        /// <summary>
        /// 缓存技师
        /// </summary>
        /// <param name="listtechnicianorderList"></param>
        bool CacheTechnicianProject(List<t_technician_orderDto> listtechnicianorderList);
        /// <summary>
        /// 获取技师排钟列表
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        List<t_technician_orderDto> GetTechnicianSaleList(string userid);
        /// <summary>
        /// 异步编辑技师状态
        /// </summary>
        /// <param name="tmpList"></param>
        void SaveTechnicianChangeList(List<TechnicianListDetailDto> tmpList);

        /// <summary>
        /// 技师排工
        /// </summary>
        /// <param name="stechid">技师ID</param>
        /// <param name="sprojectid">项目id</param>
        /// <param name="iTechSex">技师性别</param>
        /// <param name="sTechLevel">技师等级</param>
        /// <param name="iszType">是否匿钟 ，0 否 ，1是</param>
        /// <returns></returns>
        List<t_sort_technicianDto> TechnicianPaiGong(string stechid, string sprojectid, int iTechSex, string sTechLevel, int iszType);

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="technicianOrder"></param>
        /// <returns></returns>
        bool UpdateTechnicianOrder(t_technician_order technicianOrder);
        /// <summary>
        /// 获取请假类型
        /// </summary>
        /// <returns></returns>
        List<t_bi_leavetypeDto> GetLeaveTypeList();
        /// <summary>
        /// 更新钟单开始时间
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="dateTime"></param>
        void UpdateTechnicianStartClocktime(string billid, DateTime dateTime);

        /// <summary>
        /// Moves the bill given by billid to another room. It returns nothing, so a failure cannot
        /// be seen in a return value.
        /// </summary>
        void UpdateTechnicianRoom(string billid, string roomid);

        /// <summary>
        /// 取消技师排钟
        /// </summary>
        /// <param name="billid"></param>
        void DeleteTechnicianOrder(string billid);
        /// <summary>
        /// 获取技师的结算单列表
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        List<t_sale_projectDto> GetTechnicianSettleSaleList(string userid);

        /// <summary>
        /// 取消技师排工
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="spid"></param>
        /// <param name="stechid"></param>
        /// <param name="iszType"></param>
        void TechnicianCancelPaiGong(int sid, int spid, string stechid, int iszType);
    }
}
