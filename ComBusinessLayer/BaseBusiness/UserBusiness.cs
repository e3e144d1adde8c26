using ComBusinessLayer.IBaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 系统用户(管理员)
    /// </summary>
    public class UserBusiness : IUserBusiness
    {
        public UserBusiness() { }

        public List<t_technician_infoDto> GetUserList()
        {
            // Only users of the current store are returned: matching SID and SPID, stopflag other
            // than 1, and status exactly 1.
            var list = DbHelper.DbContext.From<sys_user>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.stopflag != 1 && i.status == 1).Select().ToList();
            if (list != null)
            {
                return DtoMapper.Convert<List<sys_user>, List<t_technician_infoDto>>(list);
            }
            return null;
        }

        /// <summary>
        /// 根据技师编号 获取用户
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public sys_user GetUserByUserId(string userid)
        {
            // This matches the userid column, as GetTechByUserId below does with the same
            // argument.
            return DbHelper.DbContext.From<sys_user>().Where(i => i.userid == userid).Single();
        }

        /// <summary>
        /// 根据技师编号 获取技师信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public sys_user GetTechByUserId(string userid)
        {
            return DbHelper.DbContext.From<sys_user>().Where(i => i.userid == userid).Single();
        }
    }
}
