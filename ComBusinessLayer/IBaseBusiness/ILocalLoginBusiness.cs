using Models.ClientModels;
using Models.DBModels;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Offline login, either by staff code and password or by login number alone. OffLineLoginData
    /// chooses between them by loginmethod.
    /// </summary>
    public interface ILocalLoginBusiness
    {
        /// <summary>
        /// 飞离线状态下, 根据工号验证登录信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        sys_user CodeLogin(string code, string pwd);

        /// <summary>
        /// 根据登录号 验证登录信息
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        sys_user MobileLogin(string mobile);
        /// <summary>
        /// 离线 登录 数据处理
        /// </summary>
        /// <param name="loginmethod">登录方式 工号登录或者登录号登录</param>
        /// <param name="account">登录帐号</param>
        /// <param name="code">工号</param>
        /// <param name="pwd">密码</param>
        /// <returns></returns>
        BusinessResult OffLineLoginData(string loginmethod, string account, string code, string pwd);
    }
}
