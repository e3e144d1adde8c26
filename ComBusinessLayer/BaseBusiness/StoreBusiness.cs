/*
 * Reads stores from sys_store in two ways. GetStoreById looks up one store by id after parsing the
 * string argument with int.Parse, so the argument must be numeric. QueryStoreList returns the
 * stores with status 1 that belong to the SPID from CommBusiness.GetSPID().
 */
using Models.DBModels;
using System;
using System.Collections.Generic;
using System.Linq;
using ComBusinessLayer;
using ComBusinessLayer.IBaseBusiness;
using static SeviceLayer.DbHelper;
using System.Data.SQLite;
using ComBusinessLayer.ServiceHelper;
using Models.DtoModels;
using Models;
using ComBusinessLayer.BaseBusiness;

namespace ComBusinessLayer.BaseBusiness
{
    public class StoreBusiness : IStoreBusiness
    {
        #region Store
        public sys_store GetStoreById(string sid)
        {
            return DbContext.From<sys_store>().Where(i => i.id == int.Parse(sid)).Single();
        }
        #endregion
        #region 门店
        /// <summary>
        /// 查找门店
        /// </summary>
        /// <returns></returns>
        public List<sys_store> QueryStoreList()
        {
            // The SPID value is formatted directly into the SQL text.
            string sql = string.Format("select * From sys_store where status=1 and spid = {0}", CommBusiness.GetSPID());
            return DbContext.Query<sys_store>(sql).ToList();
        }
        #endregion
    }
}
