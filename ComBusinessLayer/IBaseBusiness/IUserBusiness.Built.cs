using Models.DtoModels;
using System.Collections.Generic;
using Models.DBModels;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// User lookups, all keyed by userid strings.
    /// </summary>
    public interface IUserBusiness
    {
        /// <summary>
        /// Returns technician DTOs, not sys_user rows.
        /// </summary>
        List<t_technician_infoDto> GetUserList();

        /// <summary>
        /// 根据USERID查询sys_user
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        sys_user GetUserByUserId(string userid);

        /// <summary>
        /// 根据USERID查询sys_user
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        sys_user GetTechByUserId(string userid);
    }
}
