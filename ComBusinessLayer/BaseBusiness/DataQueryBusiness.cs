/*
 * Reads saved sales and their detail rows through the shared DbHelper.DbContext.
 * QuerySaleMasterList finds sale headers in a time window with optional text filters. Each
 * header's saleid then drives the per-sale detail queries, and every query returns DTOs. Some
 * queries are SQL text with spid and sid formatted in from CommBusiness.GetSPID and GetSID. Others
 * are typed From/Where/Select queries on saleid and CommBusiness.SID, mapped to DTOs through
 * DtoMapper.Convert.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Speech.Synthesis;
using System.Windows.Media.Media3D;
using System.Data;
namespace ComBusinessLayer.BaseBusiness
{
    public class DataQueryBusiness : IDataQueryBusiness
    {
        /// <summary>
        /// Returns headers that have status 1 and upflag 1 and lie between start and end inclusive,
        /// newest first. Each blank filter is left out.
        /// </summary>
        public List<t_sale_masterDto> QuerySaleMasterList(DateTime start, DateTime end, string bedno, string vipno, string billno)
        { 
            string strsql = string.Format("select * from t_sale_master where spid = {0} and sid = {1} and status = 1 and upflag=1 ", CommBusiness.GetSPID(), CommBusiness.GetSID());
            // Both bounds are passed as text through datetime(), so a sale stamped exactly at end
            // is still included.
            strsql += " and billdate>= datetime('" + start.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            strsql += " and billdate<= datetime('" + end.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            // Filters are appended only for non-blank values. The parameter object below still
            // always carries all three patterns, and a null value yields "%%".
            if (!string.IsNullOrWhiteSpace(billno))
            {
                strsql += " and billno like @billno";
            }
            if (!string.IsNullOrWhiteSpace(vipno))
            {
                // One input matches both card number and mobile: "138" becomes "%138%" and finds
                // either field containing it.
                strsql += " and (vipno like @vipno or vipmobile like @vipno)";
            }
            if (!string.IsNullOrWhiteSpace(bedno))
            {
                strsql += " and (bednames like @bedno)";
            }
            // Sorts newest first by createtime, not billdate.
            strsql += " order by createtime desc ";
            return DbHelper.DbContext.Query<t_sale_masterDto>(strsql, new { billno = "%" + billno + "%", vipno = "%" + vipno + "%", bedno = "%" + bedno + "%" }).ToList();
        }
        public List<t_sale_paywayDto> QuerySalePaywayList(string saleid)
        {
            // Returns every payment line of one sale within the current spid and sid.
            string strsql = string.Format("select * From t_sale_payway where spid = {0} and sid = {1} and saleid = @saleid", CommBusiness.GetSPID(), CommBusiness.GetSID());
           return DbHelper.DbContext.Query<t_sale_paywayDto>(strsql, new { saleid = saleid }).ToList();
        }
         
        public List<t_sale_projectDto> QuerySalePPList(string saleid)
        {
            // Merges product lines and project lines into one list. Product rows fill the
            // project-only columns with '' or null, and project rows set productid to ''. A row
            // can therefore be told apart by which ID is empty.
            string strsql = string.Format(@"select a.productname as projectname , a.price,a.qty,a.discount,a.amt,a.paytype, '' as tname, null as starttime, null as endtime, a.createtime, a.createname, a.refname as refname,'' as cardno,'' as typeid,null as validdate,'' as projectid, a.productid,sid,spid
                                        from t_sale_product a
                                        where a.spid = {0} and a.sid = {1} and a.saleid = @saleid
                                        union all
                                        select a.projectname, a.price, a.qty, a.discount, a.amt, a.paytype, a.tname, a.starttime as starttime, a.endtime as endtime, a.createtime, a.createname, a.refname,a.cardno,a.typeid,a.validdate,a.projectid, '' as  productid ,sid,spid
                                        from t_sale_project a 
                                        where a.spid = {0} and a.sid = {1} and a.saleid = @saleid",
                CommBusiness.GetSPID(), CommBusiness.GetSID());

            // There is no ORDER BY, so the order of the merged rows is left to the database.
            return DbHelper.DbContext.Query<t_sale_projectDto>(strsql, new { saleid = saleid }).ToList();
        }

        public List<t_sale_roomDto> QuerySaleRoomList(string saleid)
        {
            // Filters on saleid and SID only, not spid, unlike the SQL queries above. The entity
            // list is then mapped to DTOs.
            var listDto = DbHelper.DbContext.From<t_sale_room>().Where(i => i.saleid == saleid && i.sid == CommBusiness.SID, true).Select();
            return DtoMapper.Convert<List<t_sale_room>, List<t_sale_roomDto>>(listDto.ToList());
        }
        public List<t_sale_serviceDto> QuerySaleServiceList(string saleid)
        {
           
            // Same pattern for the service rows of one sale.
            var listDto = DbHelper.DbContext.From<t_sale_service>().Where(i => i.saleid == saleid && i.sid == CommBusiness.SID, true).Select();
            return DtoMapper.Convert<List<t_sale_service>, List<t_sale_serviceDto>>(listDto.ToList());

        }
        public List<t_sale_bedDto> QuerySaleBedList(string saleid)
        {
            // Same pattern for bed rows.
            var listDto = DbHelper.DbContext.From<t_sale_bed>().Where(i => i.saleid == saleid && i.sid == CommBusiness.SID, true).Select();
            return DtoMapper.Convert<List<t_sale_bed>, List<t_sale_bedDto>>(listDto.ToList());

        }
        public List<t_sale_handcardDto> QuerySaleHandcardList(string saleid)
        {
            // Same pattern for hand card rows.
            var listDto = DbHelper.DbContext.From<t_sale_handcard>().Where(i => i.saleid == saleid && i.sid == CommBusiness.SID, true).Select();
            return DtoMapper.Convert<List<t_sale_handcard>, List<t_sale_handcardDto>>(listDto.ToList());
        }
        public List<t_sale_productDto> QuerySaleProdctList(string saleid)
        {
            // Same pattern for product rows.
            var listDto = DbHelper.DbContext.From<t_sale_product>().Where(i => i.saleid == saleid && i.sid == CommBusiness.SID, true).Select();
            return DtoMapper.Convert<List<t_sale_product>, List<t_sale_productDto>>(listDto.ToList());
        }
        public List<t_sale_projectDto> QuerySaleProjectList(string saleid)
        {
            // Same pattern for project rows. Unlike QuerySalePPList, product rows are not
            // included.
            var listDto = DbHelper.DbContext.From<t_sale_project>().Where(i => i.saleid == saleid && i.sid == CommBusiness.SID, true).Select();
            return DtoMapper.Convert<List<t_sale_project>, List<t_sale_projectDto>>(listDto.ToList());
        }

    }
}
