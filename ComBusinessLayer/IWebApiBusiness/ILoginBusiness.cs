using ComBusinessLayer.Model;
using Models.ClientModels;
using Models.DBModels;
using Models.WebApiDto;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 业务逻辑层抽象类，制定规范
    /// </summary>
    public interface ILoginBusiness
    {
        /// <summary>
        /// Returns a plain string instead of BusinessResult, so callers must interpret the content
        /// themselves.
        /// </summary>
        string LoginSystem(string account, string user, string pwd);

        /// <summary>
        /// Same string return as LoginSystem, but keyed by mobile number instead of account and
        /// user.
        /// </summary>
        string MobileLoginSystem(string mobile,string pwd);
    }
}
