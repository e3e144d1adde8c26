/*
 * Reads discount packages and checks whether combo and promotion activities exist. Every query is
 * scoped to the current CommBusiness.SID and CommBusiness.SPID, and entity rows become DTOs
 * through the Convert extensions in DtoMapper.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    public class DiscountBusiness : IDiscountBusiness
    {
        /// <summary>
        /// Returns only packages with status 1, stopflag 0 and pcflag 0 for the current site,
        /// mapped to DTOs.
        /// </summary>
        public List<t_discount_masterDto> GetDiscountPackageList()
        {
            return DbHelper.DbContext.From<t_discount_master>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.status == 1 && i.stopflag == 0 && i.pcflag == 0).Select().ToList().Convert<List<t_discount_master>, List<t_discount_masterDto>>();
        }
        /// <summary>
        /// 根据billid查询
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        public t_discount_masterDto GetDiscountPackageByBillId(string billid)
        {
            // The master row and the two detail tables are loaded separately; detail rows belong
            // to the master when their mbillid equals billid.
            var discount = DbHelper.DbContext.From<t_discount_master>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.billid == billid).Single();
            var productlist = DbHelper.DbContext.From<t_discount_detail_product>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.mbillid == billid).Select().ToList();
            var projectlist = DbHelper.DbContext.From<t_discount_detail_project>().Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.mbillid == billid).Select().ToList();
            var dto = discount.Convert<t_discount_master, t_discount_masterDto>();
            // Detail lists are assigned only when rows exist, so a package with no details keeps
            // whatever the mapping gave those properties.
            if (productlist != null && productlist.Any())
            {
                dto.discountdetailproductList = productlist.Convert<t_discount_detail_product, t_discount_detail_productDto>();
            }
            if (projectlist != null && projectlist.Any())
            {
                dto.discountdetailprojectList = projectlist.Convert<t_discount_detail_project, t_discount_detail_projectDto>();
            }
            return dto;
        }
        /// <summary>
        /// 是否存在套餐活动
        /// </summary>
        /// <returns></returns>
        public bool CheckCombo()
        {
            var sql = "select count(1) from t_project_setmeal_master where spid=" + CommBusiness.SPID + " and sid=" + CommBusiness.SID + " and stopflag=0 and status=1";
            // True when at least one set-meal master with status 1 and stopflag 0 exists for the
            // site.
            return DbHelper.DbContext.ExecuteScalar<int>(sql) > 0;
        }
        /// <summary>
        /// 是否存在促销活动
        /// </summary>
        /// <returns></returns>
        public bool CheckPromotion()
        {
            // A promotion counts only when the current time lies between startdate and enddate
            // inclusive. The time is written as text such as 14:05:09 after the date part, a
            // format whose text order matches time order.
            var sql = "select count(1) from t_mp_pt_master where spid=" + CommBusiness.SPID + " and sid=" + CommBusiness.SID + " and stopflag=0" + " and startdate<='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'" + " and enddate>='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            return DbHelper.DbContext.ExecuteScalar<int>(sql) > 0;
        }
    }
}
