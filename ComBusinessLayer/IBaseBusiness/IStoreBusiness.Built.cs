/*
 * Declares store lookups returning sys_store rows: every store, or one by string id.
 */
using Models.DBModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IStoreBusiness
    {
        List<sys_store> QueryStoreList();


        sys_store GetStoreById(string sid);


    }
}
