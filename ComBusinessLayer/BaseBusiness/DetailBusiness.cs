/*
 * Prepares and saves the lines of a refund. DetailCalc rounds a line amount when the system
 * parameter AmountHandleType is "1". InsertDetail splits the incoming lines into project and
 * product lines by whether projectid is set, attaches them and the payways to the master DTO, maps
 * everything to database models and inserts it all in one transaction on a new SQLite connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using Models.DBModels;
using Dapper;
using SeviceLayer;
using ComBusinessLayer.ServiceHelper;


namespace ComBusinessLayer.BaseBusiness
{
    public class DetailBusiness : IDetailBusiness
    {
        /// <summary>
        /// 退款明细计算
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>

        public t_sale_projectDto DetailCalc(t_sale_projectDto Model)
        {
            if (CommBusiness.systemParam.AmountHandleType == "1")
            {
                // The line amount is rounded to 4 places before the handler runs; for example, qty
                // 2 and price 3.335 give amt 6.67.
                decimal amt = Math.Round(Model.qty * Model.price, 4);
                decimal roundamt = ServiceHelper.AmountHandleBusiness.AmountHandle(amt);
              
                // If the handler returns zero, or the setting is not "1", the model comes back
                // unchanged and amt keeps what the caller set.
                if (roundamt != decimal.Zero)
                {
                    // amt becomes the raw amount minus roundamt; for example, a handler result of
                    // 0.07 on 6.67 stores amt 6.60 and roundamt 0.07.
                    decimal amtResult = amt - roundamt;
                    Model.amt =amtResult;
                    Model.roundamt = roundamt;

                }
            }
            return Model;
        }


        /// <summary>
        /// 插入退款信息
        /// </summary>
        /// <param name="salemaster"></param>
        /// <param name="salepaywayDto"></param>
        /// <param name="saleprojectList"></param>
        /// <returns></returns>
        public bool InsertDetail(t_sale_masterDto salemaster, List<t_sale_paywayDto> salepaywayDto, List<t_sale_projectDto> saleprojectList)
        {
            List<t_sale_projectDto> tproject = new List<t_sale_projectDto>();
            List<t_sale_productDto> tproduct = new List<t_sale_productDto>();

            // A line with a blank or whitespace projectid is a product line; every other line is a
            // project line.
            tproject = saleprojectList.Where(i => !string.IsNullOrWhiteSpace(i.projectid)).ToList();

            // productname takes projectname and sellprice takes price, while operid and opername
            // come from the current system user, not from the line.
            tproduct = saleprojectList.Where(i => string.IsNullOrWhiteSpace(i.projectid)).
                Select(j => new t_sale_productDto
                {

                    amt = j.amt,
                    productid = j.productid,
                    bedid = j.bedid,
                    createid = j.createid,
                    productname = j.projectname,
                    createname = j.createname,
                    discount = j.discount,
                    handcardid = j.handcardid,
                    handcardno = j.handcardno,
                    paytype = j.paytype,
                    qty = j.qty,
                    paystatus = j.paystatus,
                    price = j.price,
                    retqty = j.retqty,
                    sellprice = j.price,
                    roundamt = j.roundamt,
                    saleid = j.saleid,
                    sid = j.sid,
                    spid = j.spid,
                    onlyid = j.onlyid,
                    //微妙的区别
                    refid = j.refid,
                    refjobid = j.refjobid,
                    refname = j.refname,
                    reftlid = j.reftlid,
                    operid = CommBusiness.systemParam.SysUserModel.updateid,
                    opername = CommBusiness.systemParam.SysUserModel.name,


                }).ToList();

            salemaster.SalePaywayDtos = salepaywayDto;
            salemaster.SaleProductDtos = tproduct;
            salemaster.SaleProjectDtos = tproject;
            DbContextBuilder builder = new DbContextBuilder();
            // A separate connection built from DbHelper.connectionString, so this transaction is
            // independent of the shared DbHelper.DbContext; the using block disposes it.
            builder.Connection = new System.Data.SQLite.SQLiteConnection(DbHelper.connectionString);
            builder.DbContextType = DbContextType.Sqlite;
            using (var db = new DbContext(builder))
            {
                try
                {
                    db.Open();
                    db.BeginTransaction();
                    // Empty product or project lists are skipped, while payways and the master are
                    // always inserted.
                    if (tproduct != null && tproduct.Count > 0)
                    {
                        var productmodel = DtoMapper.Convert<List<t_sale_productDto>, List<t_sale_product>>(tproduct);
                        db.From<t_sale_product>().Insert(productmodel);
                    }
                    if (tproject != null && tproject.Count > 0)
                    {
                        var projectmodel = DtoMapper.Convert<List<t_sale_projectDto>, List<t_sale_project>>(tproject);
                        db.From<t_sale_project>().Insert(projectmodel);
                    }
                    var mastermodel = DtoMapper.Convert<t_sale_masterDto, t_sale_master>(salemaster);
                    var paywaymodel = DtoMapper.Convert<List<t_sale_paywayDto>, List<t_sale_payway>>(salepaywayDto);
                    db.From<t_sale_payway>().Insert(paywaymodel);
                    db.From<t_sale_master>().Insert(mastermodel);
                    db.CommitTransaction();
                }
                catch (Exception ex)
                {
                    // Any failure rolls back all inserts and returns false; true is returned only
                    // after the commit.
                    db.RollbackTransaction();
                    Log4NetService.NotesToFile("插入退款数据失败" + ex.Message);
                    return false;
                }
            }

            return true;
        }
    }
}
