/*
 * Reads products, product categories, counters and product memo entries, and converts the database
 * rows to DTO types through DtoMapper. Most queries filter by the SPID value held in CommBusiness.
 * Most list methods return null when the query yields no list, so callers must check for null and
 * not only for an empty list. ProductSearchList builds its predicate step by step: it starts from
 * fixed status conditions and adds type, keyword and order-recording filters only when the inputs
 * or flags call for them.
 */
using System.Collections.Generic;
using ComBusinessLayer.IBaseBusiness;
using Constants = ComBusinessLayer.BaseBusiness.Constants;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using SeviceLayer.IData;
using ComBusinessLayer.ServiceHelper;
using Models;
using System.Linq;
using System;

namespace ComBusinessLayer.BaseBusiness
{
    
public class ProductBusiness : IProductBusiness
{

    /// <summary>
    /// 根据商品项目ID，查询商品列表
    /// </summary>
    /// <param name="productIdList"></param>
    /// <returns></returns>
    public List<Models.DtoModels.t_bi_productDto> GetProductListByProductId(IEnumerable<string> productIdList)
    {
        var cond = PredicateBuilder.True<t_bi_product>();
        // Matches every product whose productid appears in productIdList, within the current SPID.
        // The null-conditional ToList leaves temp null if Select returns null.
        var temp = DbHelper.DbContext.From<t_bi_product>()
           .Where(i => productIdList.Contains(i.productid) && i.spid == CommBusiness.SPID).Select()
           ?.ToList();
        // A null query result is returned to the caller as null, while a non-null but empty list
        // is still converted and returned.
        if (temp != null)
        {
            return DtoMapper.Convert<List<Models.DBModels.t_bi_product>, List<Models.DtoModels.t_bi_productDto>>(temp);
        }

        return null;
    }

    /// <summary>
    /// 查询所有的商品分类列表
    /// </summary>
    /// <returns></returns>
    public List<Models.DtoModels.t_bi_typeDto> GetProductTypeList()
    {
        // Returns every category of the current SPID with no status condition, unlike
        // ProductSearchList, which requires status 1.
        var temp = DbHelper.DbContext.From<t_bi_type>().Where(i => i.spid == CommBusiness.SPID).Select()?.ToList();
        if (temp != null)
        {
            return DtoMapper.Convert<List<t_bi_type>, List<Models.DtoModels.t_bi_typeDto>>(temp);
        }

        return null;
    }

    /// <summary>
    /// 查询商品列表
    /// </summary>
    /// <returns></returns>
    public List<Models.DtoModels.t_bi_productDto> ProductSearchList(string typeId, string productName)
    {
        var cond = PredicateBuilder.True<t_bi_product>();
        // The starting predicate is replaced here by the base conditions: current SPID, status 1
        // and itemstatus 0. Every later filter is ANDed onto this one.
        cond = i => i.spid == CommBusiness.SPID && i.status == 1 && i.itemstatus == 0;
        // A blank or whitespace typeId means no category filter, so products of all categories are
        // searched.
        if (!string.IsNullOrWhiteSpace(typeId))
        {
            cond = cond.And(i => i.typeid == typeId);
        }

        if (!string.IsNullOrWhiteSpace(productName))
        {
            // The keyword is matched as a substring of name, helpcode or barcode. For example,
            // "12" finds a product whose barcode is "6901234" as well as one whose name contains
            // "12".
            cond = cond.And(i =>
                (i.name.Contains(productName) || i.helpcode.Contains(productName) || i.barcode.Contains(productName)) &&
                i.spid == CommBusiness.SPID);
        }

        // When CommBusiness.LDSystemFlag is on, only items with recordingordersflag 1 are listed.
        if (CommBusiness.LDSystemFlag)
        {
            cond = cond.And(i => i.recordingordersflag == 1);
        }

        // Rows are sorted by isort ascending, and rows with equal isort show the newest createtime
        // first.
        var temp = DbHelper.DbContext.From<t_bi_product>()
            .Where(cond).Select()?.OrderBy(i => i.isort).ThenByDescending(i => i.createtime).ToList();
        if (temp != null)
        {
            return DtoMapper.Convert<List<t_bi_product>, List<Models.DtoModels.t_bi_productDto>>(temp);
        }

        return null;
    }

    /// <summary>
    /// 通过商品条码查询商品
    /// </summary>
    /// <param name="barcode">商品条码</param>
    /// <returns></returns>
    public Models.DtoModels.t_bi_productDto GetProductByBarcode(string barcode)
    {
        // The barcode must match exactly, unlike the substring match used in ProductSearchList.
        var dali = DbHelper.DbContext.From<t_bi_product>()
            .Where(i => i.barcode == barcode && i.spid == CommBusiness.SPID).Single();
        return DtoMapper.Convert<t_bi_product, Models.DtoModels.t_bi_productDto>(dali);
    }

    /// <summary>
    /// 通过商品项目ID查询商品
    /// </summary>
    /// <param name="productId">商品项目ID</param>
    /// <returns></returns>
    public Models.DtoModels.t_bi_productDto GetProductByProductId(string productId)
    {
        // Exact productid match within the current SPID, with no status condition.
        var dali = DbHelper.DbContext.From<t_bi_product>()
            .Where(i => i.productid == productId && i.spid == CommBusiness.SPID).Single();
        return DtoMapper.Convert<t_bi_product, Models.DtoModels.t_bi_productDto>(dali);
    }

    /// <summary>
    /// 查询收银台设置
    /// </summary>
    /// <returns></returns>
    public List<t_bi_counterDto> GetCounterList()
    {
        // Counters must belong to the current SID and SPID and have status 1. The converted list
        // is returned directly, without the null check used by the other list methods.
        return DtoMapper.Convert<List<t_bi_counter>, List<t_bi_counterDto>>(DbHelper.DbContext
            .From<t_bi_counter>()
            .Where(i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.status == 1).Select()?.ToList());
    }

    /// <summary>
    /// 查询商品备注列表
    /// </summary>
    /// <param name="productid"></param>
    /// <returns></returns>
    public List<Models.DtoModels.t_bi_memodataDto> GetProductMemodata(string productid)
    {
        // Joins product-to-memo links (a) with memo definitions (b) on memocode, keeping only rows
        // with status 1 of the current SPID and SID. SPID and SID are written into the SQL text,
        // while productid is passed as a bound parameter.
        var sql =
            $" SELECT b.* FROM t_bi_product_memodata a, t_bi_memodata b " +
            $" WHERE a.spid = {CommBusiness.GetSPID()} and a.sid = {CommBusiness.GetSID()} and a.status = 1 " +
            $" and b.spid = {CommBusiness.GetSPID()} and b.status = 1 and a.memocode = b.code and a.productid = @productid ";
        var memodataList = DbHelper.DbContext
            .Query<Models.DtoModels.t_bi_memodataDto>(sql, new { productid })?.ToList();
        return memodataList;
    }

    /// <summary>
    /// 根据当前折扣方案类别ID获取信息
    /// </summary>
    /// <param name="typeid"></param>
    public t_bi_typeDto QueryTypesMemberPointAmt(string typeid)
    {
        // Finds a category whose trimmed typeid is a prefix of the given typeid. For example,
        // "0102" matches categories "01" and "0102", and ordering by level descending with limit 1
        // returns the matching row with the highest level. Only categories that either have point
        // use switched off (usepointflag 0), or have it on with usepoints and usepointtomoney both
        // above zero, qualify.
        string sql = string.Format(
            $"select * From t_bi_type where spid = {CommBusiness.SPID} and trim(typeid) = substr(@typeid,1,length(trim(typeid)))" +
            " and status > 0 " +
            " and ((usepointflag=1 and usepoints>0 and usepointtomoney>0) or usepointflag=0) " +
            " order by level desc limit 1 ;");
        // Returns null when no category matches.
        return DbHelper.DbContext.Query<t_bi_typeDto>(sql, new { typeid })?.FirstOrDefault();
    }
}
}
