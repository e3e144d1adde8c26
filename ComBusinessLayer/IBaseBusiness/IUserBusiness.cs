/*
 * Reads user data: a list typed as technician DTOs, and single users by user id.
 */
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 用户接口类
    /// </summary>
    public interface IUserBusiness
    {
        /// <summary>
        /// 查询技师列表
        /// </summary>
        /// <returns></returns>
        List<t_technician_infoDto> GetUserList();

        /// <summary>
        /// Both lookups take a string user id and return a sys_user entity, not a DTO.
        /// </summary>
        sys_user GetUserByUserId(string userid);

        sys_user GetTechByUserId(string userid);
    }
}
