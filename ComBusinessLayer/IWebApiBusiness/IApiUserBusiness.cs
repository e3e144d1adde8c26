using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Staff attendance, leave, clock assignment and authorization. GetUserList has two overloads:
    /// GetUserList("x") binds to the projectid form with qjflag 1, and GetUserList() binds to the
    /// parameterless one.
    /// </summary>
    public interface IApiUserBusiness
    {
        #region 技师

        /// <summary>
        /// 技师密码修改
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="pwd"></param>
        /// <param name="newpwd"></param>
        /// <param name="newpwd2"></param>
        /// <returns></returns>
        BusinessResult UpdatePwd(string userid, string pwd, string newpwd, string newpwd2);
        /// <summary>
        /// 员工状态修改
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="status">状态：0上班 1早退 3下班</param>
        /// <returns></returns>
        BusinessResult UpdateUserStatus(string userid, string status);

        /// <summary>
        /// 员工请假列表获取
        /// </summary>
        /// <param name="cond">条件</param>
        /// <returns></returns>
        BusinessResult LeaveUsergetList(string cond, DateTime starttime, DateTime endtime, string leavetype, string status);

        /// <summary>
        /// 员工打卡
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="clockname"></param>
        /// <returns></returns>
        BusinessResult Userpunchin(string userid, string clockname = "");

        /// <summary>
        /// 员工请假
        /// </summary>
        /// <returns></returns>
        BusinessResult userLeaveInsert(UserAskLeaveDto tmpLeaveDto);
        /// <summary>
        /// 取消员工请假
        /// </summary>
        /// <returns></returns>
        BusinessResult CanceluserLeaveInsert(UserAskLeaveDto tmpLeaveDto);

        /// <summary>
        /// 清除技师状态-客户端不开钟情况下清除技师的客户端的状态。
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        BusinessResult ClearStateTechnician(string userid);


        /// <summary>
        /// price, amt and qty are adjacent decimals in that order, so swapped positional arguments
        /// still compile. jobeditflag defaults to 0.
        /// </summary>
        BusinessResult UpdateTid(string billid, string tid, string tname, decimal price, decimal amt, decimal qty, string ctype, string tcode, int jobeditflag = 0, string tlid = "", string sex = "");

        /// <summary>
        /// 获取技师列表
        /// </summary>
        /// <param name="code"></param>
        /// <param name="jobid"></param>
        /// <param name="statuid">1、上班空闲</param>
        /// <param name="shiftid"></param>
        /// <returns></returns>
        BusinessResult GetArtificerList(string code, string jobid, string statuid, string shiftid, string tstatus);


        /// <summary>
        /// Paged lookup driven by a UserInfoDto, unlike the other artificer lists, which take plain
        /// string filters.
        /// </summary>
        BusinessResult GetArtificerInfo(UserInfoDto userInfoDto, int page, int pagesize);
        /// <summary>
        /// 获取技师排钟列表
        /// </summary>
        /// <param name="jobid"></param>
        /// <param name="shiftid"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        BusinessResult GetArtificerChangeList(string jobid, string shiftid, string code, string projectid = "", string tlid = "", string sex = "", string ctype = "", string daycsflag = "0");

        /// <summary>
        /// Takes the same jobid, shiftid and code as GetArtificerChangeList, in the same order.
        /// </summary>
        BusinessResult GetArtificerListBat(string jobid, string shiftid, string code);

        /// <summary>
        /// 调动排序
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        BusinessResult ChangeSort(List<object> list);

        /// <summary>
        /// 获取技师消费明细
        /// </summary>
        /// <returns></returns>
        BusinessResult GetArtificerSaleDetailList(string userid, int pageindex, int pagesize, string bedid);
        #endregion

        #region 助理
        /// <summary>
        /// 获取助理列表
        /// </summary>
        /// <param name="projectid"></param>
        /// <returns></returns>
        BusinessResult GetUserList(string projectid, int qjflag = 1);

        /// <summary>
        /// 获取助理请假情况
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        BusinessResult GetLeaveInfo(string userid);
        /// <summary>
        /// 验证权限
        /// </summary>
        /// <param name="code">授权码</param>
        /// <param name="pwd"></param>
        /// <param name="menuid"></param>
        /// <returns></returns>
        BusinessResult CheckAuth(string code, string pwd, string menuid);

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        BusinessResult GetUserInfo(string userid);
        #endregion

        //人员批量上班下班
        BusinessResult UserBatchPunchIn(List<string> userids, string clockflag);
        /// <summary>
        /// status is a string here, as in UpdateUserStatus.
        /// </summary>
        BusinessResult UserBatchstatus(List<string> userids, string status);

        //获取user表里有授权码的用户
        BusinessResult GetRoleUserList();

        /// <summary>
        /// 获取人员列表
        /// </summary>
        /// <returns></returns>

        BusinessResult GetUserList();
    }
}
