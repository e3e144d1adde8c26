namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 在线错误上报
    /// </summary>
    public interface IOnLineExceptionBusiness
    {
        /// <summary>
        /// 添加错误
        /// </summary>
        /// <param name="type"></param>
        /// <param name="url"></param>
        /// <param name="parameters"></param>
        /// <param name="queryid"></param>
        void AddException(string type, string url, string parameters, string queryid);

    }
}
