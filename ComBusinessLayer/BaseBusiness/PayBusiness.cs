/*
 * Saves sale orders and looks up and applies payment methods for the current store, using the
 * shared static DbHelper.DbContext and the CommBusiness SPID and SID values to scope queries.
 * CreateOrder writes an order master and its child rows in one transaction, and calls
 * GetPaywayByPayId to split each payment line into actual and virtual amounts before saving. The
 * payway list methods read t_bi_payway for the current SPID, each with its own filter and sort.
 * MasterCalc computes the rounding amount for an order and adds, updates or removes the rounding
 * line through InsertSalePaywayList. OnlinePay hands QR-code payment to the web API payment
 * business.
 */
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.Model;
using ComBusinessLayer.ServiceHelper;
using Models;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    public class PayBusiness : IPayBusiness
    {
        #region webapi
        /// <summary>
        /// Created with each PayBusiness instance. OnlinePay uses this object's CheckPayWay and
        /// ConvertPayWay, not the ConvertPayWay declared in this class.
        /// </summary>
        private  ComBusinessLayer.IWebApiBusiness.IPaymentBusiness paymentBusiness = new ComBusinessLayer.WebApiBusiness.PaymentBusiness();
        #endregion

        #region 生成订单
        /// <summary>
        /// Saves the master row and then each non-empty child collection inside one transaction.
        /// The master is updated if its saleid already exists and inserted otherwise. For each
        /// child collection, rows with the same saleid and SID are deleted first and the new rows
        /// are then inserted, so saving the same saleid again replaces earlier rows instead of
        /// duplicating them. A null or empty collection leaves existing rows of that table
        /// untouched. Any failed step rolls back and returns false.
        /// </summary>
        public bool CreateOrder(t_sale_masterDto saleMaster)
        {
            try
            {
                // The whole DTO, child lists included, is logged as JSON before the transaction
                // starts, so the input is on record even if a later step fails.
                Log4NetService.NotesToFile("订单json数据" + JsonConvert.SerializeObject(saleMaster));
                //开启事物
                DbHelper.DbContext.BeginTransaction();
                // The mapped entity is used for both the update and the insert branch.
                var salemasterDB = DtoMapper.Convert<t_sale_masterDto, t_sale_master>(saleMaster);
                int res = 0;
                // The existence check matches on saleid only, while the child deletes below also
                // filter on SID.
                var isExist = DbHelper.DbContext.From<t_sale_master>().Exists(i => i.saleid == saleMaster.saleid);
                if (isExist)
                {
                    res = DbHelper.DbContext.From<t_sale_master>().Update(salemasterDB);
                }
                else
                {
                    res = DbHelper.DbContext.From<t_sale_master>().Insert(salemasterDB);
                }
                // Zero affected rows from either the update or the insert counts as failure.
                if (res <= 0)
                {
                    Log4NetService.NotesToFile("插入订单主表失败");
                    DbHelper.DbContext.RollbackTransaction();
                    return false;
                }
                if (saleMaster.SaleProductDtos != null && saleMaster.SaleProductDtos.Count > 0)
                {
                    // The SID filter limits the delete to this store's rows for the order.
                    var deletecount = DbHelper.DbContext.From<t_sale_product>().Where(i => i.saleid == saleMaster.saleid && i.sid == CommBusiness.SID).Delete();//清除插入失败数据
                    Log4NetService.NotesToFile("清除商品数据" + deletecount + "条");
                    var sproducts = DtoMapper.Convert<List<t_sale_productDto>, List<t_sale_product>>(saleMaster.SaleProductDtos);
                    var sdetails = DbHelper.DbContext.From<t_sale_product>().Insert(sproducts);
                    // Success requires the insert count to equal the list size. For example, if 3
                    // products are sent and 2 are inserted, the whole transaction rolls back.
                    if (sdetails != sproducts.Count)
                    {
                        Log4NetService.NotesToFile("插入订单商品表失败");
                        DbHelper.DbContext.RollbackTransaction();
                        return false;
                    }
                }
                if (saleMaster.SaleProjectDtos != null && saleMaster.SaleProjectDtos.Count > 0)
                {
                    var deletecount = DbHelper.DbContext.From<t_sale_project>().Where(i => i.saleid == saleMaster.saleid && i.sid == CommBusiness.SID).Delete();//清除插入失败数据
                    Log4NetService.NotesToFile("清除项目数据" + deletecount + "条");
                    var sprojects = DtoMapper.Convert<List<t_sale_projectDto>, List<t_sale_project>>(saleMaster.SaleProjectDtos);
                    var sprojectsqueryresult = DbHelper.DbContext.From<t_sale_project>().Insert(sprojects);
                    if (sprojectsqueryresult != sprojects.Count)
                    {
                        Log4NetService.NotesToFile("插入订单项目表失败");
                        DbHelper.DbContext.RollbackTransaction();
                        return false;
                    }
                }
                if (saleMaster.SalePaywayDtos != null && saleMaster.SalePaywayDtos.Count > 0)
                {
                    // The split must happen before the DTO list is mapped to entities so the
                    // mapped rows carry it. With actualflag 1 and rramt 50, actualamt becomes 50
                    // and virtualamt 0. With actualflag 0 it is the reverse. Any other flag sets
                    // both to 0. If no payway is found, both fields keep the values already in the
                    // DTO.
                    foreach (t_sale_paywayDto paywaydto in saleMaster.SalePaywayDtos)
                    {
                        var temppay = GetPaywayByPayId(paywaydto.payid);
                        if (temppay != null)
                        {
                            paywaydto.actualamt = temppay.actualflag == 1 ? paywaydto.rramt : 0;
                            paywaydto.virtualamt = temppay.actualflag == 0 ? paywaydto.rramt : 0;
                        }
                    }
                    var deletecount = DbHelper.DbContext.From<t_sale_payway>().Where(i => i.saleid == saleMaster.saleid && i.sid == CommBusiness.SID).Delete();//清除插入失败数据
                    Log4NetService.NotesToFile("清除支付数据" + deletecount + "条");
                    var spayways = DtoMapper.Convert<List<t_sale_paywayDto>, List<t_sale_payway>>(saleMaster.SalePaywayDtos);
                    var spaywaysqueryresult = DbHelper.DbContext.From<t_sale_payway>().Insert(spayways);
                    if (spaywaysqueryresult != spayways.Count)
                    {
                        Log4NetService.NotesToFile("插入订单支付表失败");
                        DbHelper.DbContext.RollbackTransaction();
                        return false;
                    }
                }
                if (saleMaster.SaleRoomDtos != null && saleMaster.SaleRoomDtos.Count > 0)
                {
                    var deletecount = DbHelper.DbContext.From<t_sale_room>().Where(i => i.saleid == saleMaster.saleid && i.sid == CommBusiness.SID).Delete();//清除插入失败数据
                    Log4NetService.NotesToFile("清除订单房间数据" + deletecount + "条");
                    var srooms = DtoMapper.Convert<List<t_sale_roomDto>, List<t_sale_room>>(saleMaster.SaleRoomDtos);
                    var sroomsqueryresult = DbHelper.DbContext.From<t_sale_room>().Insert(srooms);
                    if (sroomsqueryresult != srooms.Count)
                    {
                        Log4NetService.NotesToFile("插入订单房间表失败");
                        DbHelper.DbContext.RollbackTransaction();
                        return false;
                    }
                }
                if (saleMaster.SaleBedDtos != null && saleMaster.SaleBedDtos.Count > 0)
                {
                    var deletecount = DbHelper.DbContext.From<t_sale_bed>().Where(i => i.saleid == saleMaster.saleid && i.sid == CommBusiness.SID).Delete();//清除插入失败数据
                    Log4NetService.NotesToFile("清除订单床位数据" + deletecount + "条");
                    var sbeds = DtoMapper.Convert<List<t_sale_bedDto>, List<t_sale_bed>>(saleMaster.SaleBedDtos);
                    var sbedsqueryresult = DbHelper.DbContext.From<t_sale_bed>().Insert(sbeds);
                    if (sbedsqueryresult != sbeds.Count)
                    {
                        Log4NetService.NotesToFile("插入订单床位表");
                        DbHelper.DbContext.RollbackTransaction();
                        return false;
                    }
                }

                if (saleMaster.SaleHandcardDtos != null && saleMaster.SaleHandcardDtos.Count > 0)
                {
                    var deletecount = DbHelper.DbContext.From<t_sale_handcard>().Where(i => i.saleid == saleMaster.saleid && i.sid == CommBusiness.SID).Delete();//清除插入失败数据
                    Log4NetService.NotesToFile("清除订单手牌数据" + deletecount + "条");
                    var shandcards = DtoMapper.Convert<List<t_sale_handcardDto>, List<t_sale_handcard>>(saleMaster.SaleHandcardDtos);
                    var shandcardsqueryresult = DbHelper.DbContext.From<t_sale_handcard>().Insert(shandcards);
                    if (shandcardsqueryresult != shandcards.Count)
                    {
                        Log4NetService.NotesToFile("插入订单手牌");
                        DbHelper.DbContext.RollbackTransaction();
                        return false;
                    }
                }
                if (saleMaster.SaleServiceDtos != null && saleMaster.SaleServiceDtos.Count > 0)
                {
                    var deletecount = DbHelper.DbContext.From<t_sale_service>().Where(i => i.saleid == saleMaster.saleid && i.sid == CommBusiness.SID).Delete();//清除插入失败数据
                    Log4NetService.NotesToFile("清除订单服务数据" + deletecount + "条");
                    var sservices = DtoMapper.Convert<List<t_sale_serviceDto>, List<t_sale_service>>(saleMaster.SaleServiceDtos);
                    var sservicesqueryresult = DbHelper.DbContext.From<t_sale_service>().Insert(sservices);
                    if (sservicesqueryresult != sservices.Count)
                    {
                        Log4NetService.NotesToFile("插入订单服务");
                        DbHelper.DbContext.RollbackTransaction();
                        return false;
                    }
                }
                // The commit happens only after every non-empty section has inserted all its rows.
                DbHelper.DbContext.CommitTransaction();
                Log4NetService.NotesToFile("创建订单成功");
                return true;
            }
            catch (Exception ex)
            {
                //回滚事物
                DbHelper.DbContext.RollbackTransaction();
                // The exception is logged and swallowed, so callers see only false, the same
                // result as a count mismatch.
                Log4NetService.NotesToFile("PayBusiness.CreateOrder生成订单出错了" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Only saleid is read from the DTO. The status is passed as a parameter, and the method
        /// returns whatever ExecuteBool reports.
        /// </summary>
        public bool UpdateOrderStatus(t_sale_masterDto sale, int status)
        {
            var result = DbHelper.DbContext.ExecuteBool("update t_sale_master set status=@status  where saleid=@saleid", new { status = status, saleid = sale.saleid });
            return result;
        }
        #endregion

        #region 二维码支付

        /// <summary>
        /// 二维码支付
        /// </summary>
        /// <param name="payCode">支付方式</param>
        /// <param name="dueinamt">总金额</param>
        /// <param name="Master">当前订单</param>
        /// <returns></returns>
        public ComBusinessLayer.Model.PaymentResult OnlinePay(string payCode, decimal dueinamt, t_sale_masterDto Master, ObservableCollection<RoomDetailsDto> detailList = null)
        {
            // The local pay code is first resolved to its online method and then converted to the
            // platform's code.
            var onlineCode = paymentBusiness.CheckPayWay(payCode);//找到当前支付方式的在线支付方式
            onlineCode = paymentBusiness.ConvertPayWay(onlineCode);
            // The amount is sent as whole cents, so 12.34 becomes "1234". Convert.ToInt32 rounds a
            // half cent to the nearest even value, so 12.345 becomes 1234.
            return paymentBusiness.Pay(Master.billno, Convert.ToInt32(dueinamt * 100).ToString(), payCode, "", onlineCode, detailList);
        }


        #endregion

        /// <summary>
        /// 获取支付方式
        /// </summary>
        /// <returns></returns>
        public List<t_bi_paywayDto> GetPaywayList()
        {
            StringBuilder strSql1 = new StringBuilder();
            // Counts this store's type-1 shortcut keys. If there are any, the join below uses the
            // store's own rows, otherwise it uses the rows stored with sid 0.
            string sqlText = "select Count(*) from t_shortcutkey where KeyType = 1 and sid=" + CommBusiness.SID;

            int count = DbHelper.DbContext.ExecuteScalar<int>(sqlText, null, null, null, true);

            // The LEFT JOIN keeps payways that have no shortcut row. Their isort comes from the
            // shortcut table and is null in that case.
            strSql1.Append("select b.paywayisort AS isort,a.* from t_bi_payway a LEFT JOIN t_shortcutkey b ON " +
                            "a.code = b.paywaycode AND b.KeyType = 1 ");
            if (count > 0)
            {
                strSql1.Append(" AND b.sid=" + CommBusiness.SID);
            }
            else
            {
                strSql1.Append(" AND b.sid= 0");
            }

            // Only enabled, not-stopped payways of the current SPID are returned.
            strSql1.AppendFormat(" where  a.status = 1 AND a.stopflag <> 1  and a.spid = {0}", CommBusiness.SPID);
            // Codes '01' to '05' come first in that order and all others share rank 99. Ties are
            // broken by shortcut sort and then payway sort, with nulls treated as 100, so unsorted
            // entries fall after sorted ones.
            strSql1.Append(" order by (case a.code when '01' then 1 when '02' then 2 when '03' then 3 when '04' then 4 when '05' then 5 else 99 end), ifnull (b.paywayisort, 100), ifnull (a.isort, 100) ");
            return DbHelper.DbContext.Query<t_bi_paywayDto>(strSql1.ToString()).ToList();
        }

        /// <summary>
        /// 获取会员的支付方式
        /// </summary>
        /// <returns></returns>
        public List<t_bi_paywayDto> GetMemberPaywayList()
        {
            // Excludes the listed constants, codes "08" to "11", and the member card. The
            // include-VIP variant keeps "10" and the member card, and the written variant keeps
            // only the member card.
            var model = DbHelper.DbContext.From<t_bi_payway>()
                .Where(i => i.spid == CommBusiness.SPID
                        && i.status == 1
                        && i.payid != Constants.PAY_FAVOURABLE
                        && i.payid != Constants.PAY_POINTTOCASH
                        && i.payid != Constants.PAY_REMOVEZERO
                        && i.payid != Constants.PAY_DECAMT
                        && i.payid != Constants.PAY_ONECARD
                        && i.payid != "08"
                        && i.payid != "09"
                        && i.payid != "10"
                        && i.payid != "11"
                        && i.payid != Constants.PAY_MEMBERCARD)
                .OrderBy(i => i.isort).Select();
            // If Select yields null, the null-conditional passes null to the mapper instead of
            // throwing here.
            return DtoMapper.Convert<List<t_bi_payway>, List<t_bi_paywayDto>>(model?.ToList());
        }

        /// <summary>
        /// 获取会员的支付方式 包含会员卡
        /// </summary>
        /// <returns></returns>
        public List<t_bi_paywayDto> GetMemberInclueVipPaywayList()
        {
            // Same filter as GetMemberPaywayList except that code "10" and the member card are not
            // excluded.
            var model = DbHelper.DbContext.From<t_bi_payway>()
                .Where(i => i.spid == CommBusiness.SPID
                        && i.status == 1
                        && i.payid != Constants.PAY_FAVOURABLE
                        && i.payid != Constants.PAY_POINTTOCASH
                        && i.payid != Constants.PAY_REMOVEZERO
                        && i.payid != Constants.PAY_DECAMT
                        && i.payid != Constants.PAY_ONECARD
                        && i.payid != "08"
                        && i.payid != "09"
                        && i.payid != "11")
                .OrderBy(i => i.isort).Select();
            return DtoMapper.Convert<List<t_bi_payway>, List<t_bi_paywayDto>>(model?.ToList());
        }

        /// <summary>
        /// Sets only billflag to 2 for the order's saleid and leaves status unchanged.
        /// </summary>
        public bool UpdateReturnOrderStatus(t_sale_masterDto sale)
        {
            var result = DbHelper.DbContext.ExecuteBool("update t_sale_master set  billflag=2 where saleid=@saleid", new { saleid = sale.saleid });
            return result;
        }

        /// <summary>
        /// Returns the enabled payway of the current SPID with this payid, mapped to a DTO.
        /// CreateOrder relies on it for the actualflag used in the amount split.
        /// </summary>
        public t_bi_paywayDto GetPaywayByPayId(string payid)
        {
            return DtoMapper.Convert<t_bi_payway, t_bi_paywayDto>(DbHelper.DbContext.From<t_bi_payway>()
                .Where(i => i.spid == CommBusiness.SPID
                        && i.status == 1
                        && i.payid == payid)
                .OrderBy(i => i.isort).Single());
        }

        /// <summary>
        /// Maps local codes "03", "04" and the union-pay constant to the code of the configured
        /// payment platform. LeShua and BYPay share one mapping, and ShouQianBa uses numeric
        /// strings. Under these three platforms, any other code yields an empty string. Under any
        /// other platform, the input is returned unchanged.
        /// </summary>
        public string ConvertPayWay(string payway)
        {
            string onlinepayway = "";
            switch (CommBusiness.PaymentPlat)
            {
                case EnumPaymentPlatForm.LeShua:
                case EnumPaymentPlatForm.BYPay:
                    if (payway == "04")
                    {
                        onlinepayway = "ZFBZF";
                    }
                    else if (payway == "03")
                    {
                        onlinepayway = "WXZF";
                    }
                    else if (payway == Constants.PAY_UNIONPAY)
                    {
                        onlinepayway = "UPSMZF";
                    }
                    break;
                case EnumPaymentPlatForm.ShouQianBa:
                    if (payway == "04")
                    {
                        onlinepayway = "1";
                    }
                    else if (payway == "03")
                    {
                        onlinepayway = "3";
                    }
                    else if (payway == Constants.PAY_UNIONPAY)
                    {
                        onlinepayway = "17";
                    }
                    break;
                default:
                    onlinepayway = payway;
                    break;
            }
            return onlinepayway;
        }


        /// <summary>
        /// 抹零计算
        /// </summary>
        /// <param name="Master"></param>
        /// <param name="SalePaywaylist"></param>
        /// <returns></returns>
        public BusinessResult MasterCalc(t_sale_masterDto master, ObservableCollection<t_sale_paywayDto> SalePaywaylist)
        {
            // The result starts as failed and becomes successful only in automatic mode when a
            // rounding line exists.
            BusinessResult result = new BusinessResult() { Success = false };
            if (CommBusiness.systemParam.AmountHandleType == "0")//0自动抹零/1支付抹零/2挂账抹零
            {
                object[] revertData = new object[] { master, SalePaywaylist };

                // The rounding line is identified by payid "05" in the current list, not by a
                // database lookup.
                var model = SalePaywaylist.FirstOrDefault(i => i.payid == "05");//查找抹零表示

                // The rounding amount is derived from the order total master.amt.
                decimal amt = AmountHandleBusiness.AmountHandle(master.amt);//校验抹零并计算.

                if (model != null)
                {
                    if (amt != 0)
                    {
                        // A non-zero amount updates the rounding line: payamt becomes amt and
                        // rramt becomes amt × rate. For example, amt 0.4 and rate 1 give rramt
                        // 0.4.
                        var paymodel = SalePaywaylist.FirstOrDefault(c => c.payid == model.payid);
                        if (paymodel == null)
                            SalePaywaylist = InsertSalePaywayList(SalePaywaylist, model, master.saleid, 0, amt);
                        else
                        {
                            paymodel.payamt = amt;
                            paymodel.rramt = amt * model.rate;
                        }

                    }
                    else
                    {
                        // A zero amount removes the rounding line, so no zero-value payment row is
                        // kept.
                        var paymodel = SalePaywaylist.FirstOrDefault(c => c.payid == model.payid);
                        if (paymodel != null)
                            SalePaywaylist.Remove(paymodel);
                    }
                    // roundamt is written in both branches, including 0.
                    master.roundamt = amt;//抹零金额
                    result.Success = true;

                    // Callers read index 0 as the master and index 1 as the list. Both are the
                    // same instances that were passed in.
                    revertData[0] = master;
                    revertData[1] = SalePaywaylist;
                    result.ArrayData = revertData;
                }
                else
                {
                    // Without a "05" line, nothing is changed and Success stays false.
                    Log4NetService.NotesToFile("自动抹零异常，抹零币种在本地找不到");
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a new payment row from model and adds it to the given collection, which is
        /// changed in place and also returned. With Payamt 0, both payamt and rramt come from
        /// model.payamt and changeamt is ignored. Otherwise rramt is (Payamt − changeamt) × rate.
        /// For example, Payamt 100, changeamt 20 and rate 1 give payamt 100 and rramt 80.
        /// </summary>
        public ObservableCollection<t_sale_paywayDto> InsertSalePaywayList(ObservableCollection<t_sale_paywayDto> salePaywaylist, t_sale_paywayDto model, string saleid, decimal changeamt, decimal Payamt = 0)
        {
            t_sale_paywayDto newPaymentMethod = new t_sale_paywayDto();
            newPaymentMethod.saleid = saleid;
            // A null or blank payid is stored as an empty string.
            newPaymentMethod.payid = string.IsNullOrWhiteSpace(model.payid) ? "" : model.payid.ToString();
            newPaymentMethod.payamt = (Payamt == 0) ? model.payamt : Payamt;
            newPaymentMethod.rate = model.rate;
            newPaymentMethod.rramt = ((Payamt == 0) ? model.payamt : (Payamt - changeamt)) * model.rate;  // *model.rate  人名币金额计算公式;
            newPaymentMethod.changeamt = changeamt;
            newPaymentMethod.vipid = model.vipid;
            newPaymentMethod.vipno = model.vipno;
            newPaymentMethod.vipname = model.vipname;
            newPaymentMethod.vipnowmoney = model.vipnowmoney;
            newPaymentMethod.voucher = model.voucher;
            // A faceamt of 0 falls back to the computed rramt.
            newPaymentMethod.faceamt = model.faceamt == 0 ? newPaymentMethod.rramt : model.faceamt;
            //微信支付记录账单数据
            newPaymentMethod.wxtrade = model.wxtrade;
            newPaymentMethod.wxrefund = model.wxrefund;
            newPaymentMethod.wxclientid = model.wxclientid;
            // spid and sid come from the CommBusiness getters, not from model.
            newPaymentMethod.spid = CommBusiness.GetSPID();
            newPaymentMethod.sid = CommBusiness.GetSID(); ;
            newPaymentMethod.wx_transaction_id = model.wx_transaction_id;
            newPaymentMethod.wx_merchant_id = model.wx_merchant_id;
            newPaymentMethod.wx_sub_merchant_id = model.wx_sub_merchant_id;
            newPaymentMethod.wx_openid = model.wx_openid;
            salePaywaylist.Add(newPaymentMethod);
            return salePaywaylist;
        }




        /// <summary>
        /// 获取会员的可用支付方式
        /// </summary>
        /// <returns></returns>
        public List<t_bi_paywayDto> GetMemberWrittenPaywayList()
        {
            // Same filter as GetMemberPaywayList except that the member card is not excluded.
            var model = DbHelper.DbContext.From<t_bi_payway>()
                .Where(i => i.spid == CommBusiness.SPID
                        && i.status == 1
                        && i.payid != Constants.PAY_FAVOURABLE
                        && i.payid != Constants.PAY_POINTTOCASH
                        && i.payid != Constants.PAY_REMOVEZERO
                        && i.payid != Constants.PAY_DECAMT
                        && i.payid != Constants.PAY_ONECARD
                        && i.payid != "08"
                        && i.payid != "09"
                        && i.payid != "10"
                        && i.payid != "11")
                .OrderBy(i => i.isort).Select();
            return DtoMapper.Convert<List<t_bi_payway>, List<t_bi_paywayDto>>(model?.ToList());
        }
    }
}
