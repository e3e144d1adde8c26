/*
 * Checks a login against locally stored store and user rows. OffLineLoginData loads the store from
 * the last logged-in account id and checks its validity period. It then sets CommBusiness.SID and
 * SPID and looks the user up by code or mobile through CodeLogin or MobileLogin, both of which
 * filter on that SID. Every failure returns a BusinessResult with Success false and a message,
 * while success carries the store and user.
 */
using AutoMapper;
using ComBusinessLayer.IBaseBusiness;
using Models.ClientModels;
using Models.DBModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Data;
using System.Linq;
using System.Windows;

namespace ComBusinessLayer.BaseBusiness
{
    public class LocalLoginBusiness : ILocalLoginBusiness
    {
        /// <summary>
        /// 手机号码登录
        /// </summary>
        public sys_user MobileLogin(string mobile)
        {
            return DbHelper.DbContext.From<sys_user>().Where(i => i.mobile == mobile && i.sid == CommBusiness.SID && i.status == 1).Single();
        }

        /// <summary>
        /// 账号密码登录
        /// </summary>
        public sys_user CodeLogin(string code, string pwd)
        {
            // pwd is not used in the query; the password is compared by OffLineLoginData after the
            // row is found.
            return DbHelper.DbContext.From<sys_user>().Where(i => i.code == code && i.sid == CommBusiness.SID && i.status == 1).Single();
        }

        /// <summary>
        /// 本地登录
        /// 登录用户名，用户密码，商户号
        /// </summary>
        public BusinessResult OffLineLoginData(string loginmethod, string account, string code, string pwd)
        {
            BusinessResult result = new BusinessResult();
            sys_user user = null;
            sys_store store = null;

            if (loginmethod == "CodeLogin" && string.IsNullOrWhiteSpace(account))
            {
                result.Success = false;
                result.Message = "商户号不能为空";
                return result;
            }
            // The store comes from the last logged-in account id, not from account, which only has
            // to be non-empty for CodeLogin and appears in the invalid-store message.
            var strCurSotoreID = CommBusiness.GetLastLoginAccountID();
            if (string.IsNullOrWhiteSpace(strCurSotoreID))
            {
                result.Success = false;
                result.Message = "本地没有当前门店信息";
                return result;
            }

            
            store = new StoreBusiness().GetStoreById(strCurSotoreID);
            if (store == null)
            {
                result.Success = false;
                result.Message = "商户[ " + account + " ]无效\r\n请重新登录";
                return result;
            }
            // A missing or DateTime.MinValue validity date is rejected before the expiry check
            // against the current local time.
            if (store.validtime == null || store.validtime == DateTime.MinValue)
            {
                result.Success = false;
                result.Message = "该商户有效期为空";
                return result;
            }
            if (DateTime.Now > store.validtime)
            {
                result.Success = false;
                result.Message = "该商户已过有效期";
                return result;
            }

            int sid = store.id;
            int spid = store.spid;
            // SID and SPID are set before the user lookup because both lookups filter on
            // CommBusiness.SID; they stay set even if the user checks below fail.
            CommBusiness.SID = sid;
            CommBusiness.SPID = spid;
            if (loginmethod == "CodeLogin")
            {
                user = CodeLogin(code, pwd);
                if (user == null)
                {
                    result.Success = false;
                    result.Message = "账号信息本地不存在";
                    return result;
                }
                if (user.pwd != pwd)
                {
                    result.Success = false;   //请求失败
                    result.Message = "用户密码不正确";
                    return result;
                }
            }
            else
            {
                user = MobileLogin(code);
                if (user == null)
                {
                    result.Success = false;
                    result.Message = "用户[ " + code + " ]在本地无效";
                    return result;
                }

                if (user.pwd != pwd)
                {
                    result.Success = false;   //请求失败
                    result.Message = "用户密码不正确";
                    return result;
                }
            }

            result.Success = true;
            // The store is placed at index 0 and the user at index 1.
            result.ArrayData = new object[] { store, user };

            return result;
        }
    }
}
