/*
 * Looks up stores, either one by its string id or the whole sys_store list.
 */
using Models.DBModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 门店接口类
    /// </summary>
    public interface IStoreBusiness
    {
        sys_store GetStoreById(string sid);

        List<sys_store> QueryStoreList();
    }
}
