using System.Windows;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using Models.DtoModels;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Data sync, connectivity checks and server time.
    /// </summary>
    public interface IUpdateDataBusiness
    {

        /// <summary>
        /// Returns a string, not a bool, so callers compare the content.
        /// </summary>
        string GetRabbitServerStatusFlag();
        string GetRabbitReceiveDate();

        /// <summary>
        /// 检查房间更新数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tablename"></param>
        /// <returns></returns>
        List<T> CheckTableDown<T>(bool increment, string tablename, int page = 1);

        //批量更新
        bool UpdateALL<T>(string table, List<T> updateList);

        /// <summary>
        /// 替代数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <param name="listData"></param>
        bool ReplaceData<T>(string tablename, string data, List<T> listData = null);

        /// <summary>
        /// Returns only a bool. CheckHttpOnline below reports which kind of failure through its
        /// code.
        /// </summary>
        bool IsHttpOnline();

        //返回code值用于区分网络异常 1 客户端异常 2 服务器异常 3 数据异常 4 请求返回异常
        BusinessResult CheckHttpOnline();

        /// <summary>
        /// 获取当前系统日期时间
        /// </summary>
        /// <returns></returns>
        BusinessResult GetSystemDateTime();
    }
}
