using Models.ClientModels;
using Models.DBModels;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Login against local data. CodeLogin needs a password, MobileLogin takes none, and
    /// OffLineLoginData returns a BusinessResult instead of a user.
    /// </summary>
    public interface ILocalLoginBusiness
    {
        /// <summary>
        /// 工号登录
        /// </summary>
        /// <param name="code"></param>
        /// <param name="pwd"></param>
        sys_user CodeLogin(string code, string pwd);

        /// <summary>
        /// 手机号登录
        /// </summary>
        /// <param name="mobile"></param>
        sys_user MobileLogin(string mobile);

        /// <summary>
        /// 离线登录
        /// </summary>
        /// <param name="loginmethod">登录方式</param>
        /// <param name="account">账号，工号（code），手机号</param>
        /// <param name="code">工号</param>
        /// <param name="pwd">密码</param>
        /// <returns></returns>
        BusinessResult OffLineLoginData(string loginmethod,string account, string code, string pwd);

    }
}
