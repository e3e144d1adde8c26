/*
 * Sale-master helpers: recalculating a bill's amounts through PayBusiness.MasterCalc, and finding
 * today's highest bill counter for a store.
 */
using System;
using Models.DBModels;
using ComBusinessLayer.ServiceHelper;
using SeviceLayer;
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using System.Windows;
using Models.ClientModels;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 表t_sale_master的数据库操作
    /// </summary>
    public class MasterDBBusiness : IMasterDBBusiness
    {
        public void RefreshHandleAmount(t_sale_masterDto Master, ObservableCollection<t_sale_paywayDto> SalePaywaylist)
        {
            // A null master or one with amt 0 is skipped; on success MasterCalc returns the master
            // at ArrayData[0] and the payway list at ArrayData[1].
            if (Master != null && Master.amt != 0)
            {
                //需要重算主单表
                Models.ClientModels.BusinessResult result = new PayBusiness().MasterCalc(Master, SalePaywaylist);
                if (result.Success)
                {
                    Master = (t_sale_masterDto)result.ArrayData[0];
                    SalePaywaylist = (ObservableCollection<t_sale_paywayDto>)result.ArrayData[1];
                }
            }
        }

        public int GetMaxMasterBillNoCounter(int sid)
        {
            // Characters 8 to 13 of billno must equal today's yyMMdd, and everything from
            // character 14 on is the counter; multiplying by 1 makes it numeric so 10 sorts above
            // 9, and bills with status -1, 0 or 2 are ignored.
            string sql = string.Format("select substr(billno,14)*1 From t_sale_master where sid = {0} and substr(billno,8,6) = '{1}' and status!=-1 and status!=2 and status!=0 order by substr(billno,14)*1 desc limit 1 ", sid, DateTime.Now.ToString("yyMMdd"));
            return DbHelper.DbContext.ExecuteScalar<int>(sql);
        }
    }
}
