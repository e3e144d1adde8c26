/*
 * Contract for recording an online request exception with its type, URL, parameters and query id.
 */
using Models.DBModels;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IOnLineExceptionBusiness
    {
        void AddException(string type, string url, string parameters, string queryid);
    }
}
