/*
 * Refunds a sale's payment lines and builds and saves a partial-return bill for a sale.
 * ReturnMoney walks the payment lines in order. WeChat, Alipay and UnionPay lines go through
 * Paybusiness.Refund, and member lines go through ApiMemberBusiness with negated amounts; the loop
 * stops at the first failure and the method returns a five-slot object array. NewPartReturnMaster
 * builds a negative-amount return header from the original sale. SavePartReturnBill then clones
 * the chosen detail lines with negated quantities, flips payment signs and stores header, payments
 * and details in one InsertDetail call. GetOrderDetail merges a sale's project and product lines
 * into one project list and returns it with the sale's payment lines.
 */
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.Model;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using SeviceLayer.PrintHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ComBusinessLayer.BaseBusiness
{
    public class ReturnBusiness : IReturnBusiness
    {
        /// <summary>
        /// Each ReturnBusiness instance creates its own collaborators. Paybusiness does third-party
        /// refunds, ApiMemberBusiness and memberBusiness do member lookups and balance changes, and
        /// detailBusiness computes and stores detail lines.
        /// </summary>
        PaymentBusiness Paybusiness = new PaymentBusiness();
        IApiMemberBusiness ApiMemberBusiness = new ApiMemberBusiness();
        IMemberBusiness memberBusiness = new MemberBusiness();
        public IDetailBusiness detailBusiness = new DetailBusiness();

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="salePaywaylist">付款明细</param>
        /// <param name="billno">单号</param>
        /// <returns></returns>
        public object[] ReturnMoney(List<t_sale_paywayDto> salePaywaylist,string billno)
        {
            bool success = false;
            string msg = string.Empty;
            PaymentResult payresult = new PaymentResult();
            bool IsPrintBill = false;
            string originaltrade = string.Empty;
            // Result layout, read by index: [0] success, [1] message, [2] PaymentResult of the
            // last refund call, [3] IsPrintBill, which stays false in this method, [4] trade
            // number of the last electronic line processed.
            object[] arr= new object[]{success,msg,payresult,IsPrintBill,originaltrade};
            int i = 0;
            foreach (var item in salePaywaylist)
            {
                i++;
                if (item.payid == Constants.PAY_WECHAT
                    || item.payid == Constants.PAY_ALIPAY
                    || item.payid == Constants.PAY_UNIONPAY)//微信
                {
                    // A zero refundable amount on any electronic payment line ends the method at
                    // once, so later lines are not processed.
                    if(item.rramt==0)
                    {
                        success = false;
                        msg = item.payname + " 退款金额为零";
                        return arr;
                    }
                    originaltrade = item.wxtrade;
                    // Uses payamt when it is nonzero, otherwise rramt, and converts it to whole
                    // cents as text. For example, 12.34 gives "1234". Convert.ToInt32 rounds
                    // halves to even, so 12.345 gives 1234. The same value is passed as both
                    // refund amount and total amount.
                    decimal PayAmt = item.payamt == 0 ? item.rramt : item.payamt;
                    payresult = Paybusiness.Refund(item.wxtrade, item.wxclientid, Convert.ToInt32(PayAmt*100).ToString(), item.payid, Convert.ToInt32(PayAmt*100).ToString());
                    // A failed refund breaks the loop with success false and the gateway message;
                    // lines refunded before it are not reversed.
                    if (payresult.Success)
                        success = true;
                    else
                    {
                        success = false; 
                        msg = payresult.Message;
                        break;
                    }
                }
                else if (item.payid == "02")//会员支付
                {
                    t_vip_infoDto minfo = null;
                    //优先查询内存里的
                    BusinessResult msresult = ApiMemberBusiness.GetMemberInfoAccurately(item.vipid, 2, item.vipid);
                    if (msresult.Success)
                    {
                        minfo = ((List<t_vip_infoDto>)msresult.Data).FirstOrDefault();
                    }
                    if (minfo == null)
                    {
                        t_vip_info mem = memberBusiness.QueryVIP(item.vipid);
                        minfo = DtoMapper.Convert<t_vip_info, t_vip_infoDto>(mem);
                    }
                    if (minfo != null)
                    {
                        decimal cyamt = minfo.nowmoney;
                    }
                    // Posts the negated rramt to the member account with reference "R" plus the
                    // bill number; for example, bill S001 gives "RS001".
                    BusinessResult res = ApiMemberBusiness.Pay(item.vipid, item.vipno, item.payid, item.payname, item.rramt * -1, "R" + billno);
                    if (!res.Success)
                    {
                        success = false;
                        msg = res.Message;
                        break;
                    }
                    else
                        success = true;
                }
                else if (item.payid == "10")//会员账户支付
                {
                    t_vip_infoDto minfo = null;
                    //优先查询内存里的
                    BusinessResult msresult = ApiMemberBusiness.GetMemberInfoAccurately(item.vipid, 2, item.vipid);
                    if (msresult.Success)
                    {
                        minfo = ((List<t_vip_infoDto>)msresult.Data).FirstOrDefault();
                    }
                    if (minfo == null)
                    {
                        t_vip_info mem = memberBusiness.QueryVIP(item.vipid);
                        minfo = DtoMapper.Convert<t_vip_info, t_vip_infoDto>(mem);
                    }
                    if (minfo != null)
                    {
                        decimal cyamt = minfo.nowmoney;
                    }
                    // Payment id "10" lines use WrittenPay with the negated payamt, not rramt. The
                    // references are "R" plus saleid and "R" plus the bill number.
                    BusinessResult res = ApiMemberBusiness.WrittenPay(item.vipid, item.vipno, item.payamt * -1, "R" + item.saleid, "R" + billno, "");
                    if (!res.Success)
                    {
                        success = false;
                        msg = res.Message;
                        break;
                    }
                    else
                        success = true;
                }
                else
                {
                    // Lines with any other pay id need no external call and count as success.
                    success = true;
                }
            }
            // With an empty list, success stays false and msg stays empty. Without a break,
            // success reflects the last line processed.
            arr[0] = success;
            arr[1] = msg;
            arr[2] = payresult;
            arr[3] = IsPrintBill;
            arr[4] = originaltrade;
            return arr;
        }

        /// <summary>
        /// 新建部分退款的退款单
        /// </summary>
        /// <param name="oldMaster">旧单</param>
        /// <param name="returnAmt">应退款金额</param>
        /// <returns></returns>
        public t_sale_masterDto NewPartReturnMaster(t_sale_masterDto oldMaster, decimal returnAmt)
        {
            // Links the return to the old sale through returnbillno and copies store and member
            // fields from it. Amount and payment are negative: a returnAmt of 50 gives -50.
            // Cashier and machine come from the current session. saleid and billno are not
            // assigned here, and SavePartReturnBill reads both.
            t_sale_masterDto returnMaster = new t_sale_masterDto()
            {
                spid = oldMaster.spid,
                sid = oldMaster.sid,
                returnbillno = oldMaster.billno,
                saletype = 1,
                billflag = 1,
                amt = returnAmt * -1,
                payment = returnAmt * -1,
                changeamt = 0,
                roundamt = 0,
                createtime = CommBusiness.GetDateTimeNow(),
                cashid = CommBusiness.systemParam.SysUserModel.userid,
                cashname = CommBusiness.systemParam.SysUserModel.name,
                machno = CommBusiness.GetMachNo(),
                vipid = oldMaster.vipid,
                vipno = oldMaster.vipno,
                vipname = oldMaster.vipname,
                upflag = 0,
                status = 1
            };

            return returnMaster;
        }

        /// <summary>
        /// 保存部分退款的退款单，包括明细、付款、单据。
        /// </summary>
        /// <param name="returnMaster"></param>
        /// <param name="detailList"></param>
        /// <param name="salePayList"></param>
        /// <returns></returns>
        public BusinessResult SavePartReturnBill(t_sale_masterDto returnMaster, List<t_sale_projectDto> detailList, List<t_sale_paywayDto> salePayList)
        {
            // Logs the return header's bill number before the data is assembled.
            SeviceLayer.Log4NetService.NotesToFile("按商品退货[" + returnMaster.billno + "] 组装数据");

            List<t_sale_projectDto> returndetailList = new List<t_sale_projectDto>();
            foreach (var item in detailList)
            {
                t_sale_projectDto oneDetail = null;
                // Deep-clones each line so the source list is not changed. The clone gets qty =
                // -currentrtnqty and amt = -currentrtnqty × price, rounded to 2 places; for
                // example, 3 at 9.99 gives qty -3 and amt -29.97. It then goes through DetailCalc,
                // whose result replaces the clone.
                oneDetail = item.DeepClone();
                oneDetail.saleid = returnMaster.saleid;
                oneDetail.qty = item.currentrtnqty * -1;
                oneDetail.amt =Math.Round( item.currentrtnqty * -1 * item.price,2);
                oneDetail.createtime = CommBusiness.GetDateTimeNow();
                oneDetail = detailBusiness.DetailCalc(oneDetail);
                returndetailList.Add(oneDetail);
            }
            // retailamt is the sum of the negative detail amounts; payment keeps the value set
            // when the header was built.
            returnMaster.retailamt = returndetailList.Sum(c => c.amt);
            returnMaster.payment = returnMaster.payment;

            // Payment lines are changed in place in the caller's list. All of them get the return
            // saleid. All except payid "05" also have rramt and payamt negated.
            foreach (var item in salePayList)
            {
                item.saleid = returnMaster.saleid;
                if (item.payid != "05") //会员卡
                {
                    item.rramt = item.rramt * -1;
                    item.payamt = item.payamt * -1;
                }
            }

            //保存退款单
            if (!detailBusiness.InsertDetail(returnMaster, salePayList, returndetailList))
            {
                // Header, payments and details are stored by one InsertDetail call. Its false
                // result becomes a failed BusinessResult with no data.
                return new BusinessResult(false, "保存退款单据失败");
            }

            ObservableCollection<t_sale_projectDto> listret = new ObservableCollection<t_sale_projectDto>(returndetailList);
            ObservableCollection<t_sale_paywayDto> listpayret = new ObservableCollection<t_sale_paywayDto>(salePayList);
            // On success, Data is an object array of the return detail lines and the payment
            // lines, each wrapped in an ObservableCollection.
            return new BusinessResult(true, "成功", new object[] { listret, listpayret });
        }

        /// <summary>
        /// 解析订单明细
        /// </summary>
        public BusinessResult GetOrderDetail(t_sale_masterDto salemaster)
        {
            // The payment list is taken from the sale as is, not cloned.
            List<t_sale_paywayDto> walst = salemaster.SalePaywayDtos;

            // Project lines are deep-cloned, and a null list becomes empty. The cast assumes
            // DeepClone returns a List of project DTOs.
            List<t_sale_projectDto> PlstNew = salemaster.SaleProjectDtos == null ? new List<t_sale_projectDto>() : (List<t_sale_projectDto>)salemaster.SaleProjectDtos.DeepClone();
            if (salemaster.SaleProductDtos != null)
            {
                // Each product line becomes a project line appended after the existing ones;
                // productname maps to projectname and the other shared fields copy across.
                foreach (var item in salemaster.SaleProductDtos)
                {
                    PlstNew.Add(new t_sale_projectDto()
                    {
                        amt = item.amt,
                        createname = item.createname,
                        createid = item.createid,
                        createtime = item.createtime,
                        discount = item.discount,
                        handcardid = item.handcardid,
                        handcardno = item.handcardno,
                        paystatus = item.paystatus,
                        price = item.price,
                        qty = item.qty,
                        projectname = item.productname,
                        refid = item.refid,
                        refjobid = item.refjobid,
                        remark = item.remark,
                        roomid = item.roomid,
                        sid = item.sid,
                        spid = item.spid,
                        paytype = item.paytype,
                        onlyid = item.onlyid,
                        productid = item.productid,
                        retqty = item.retqty,
                        bedid = item.bedid,
                        setmealbillid = item.setmealbillid,
                        setmealinflag = item.setmealinflag,
                        rprice = item.rprice,
                    });
                }
            }

            // Returns success with the merged project lines and the sale's payment lines as the
            // two data values.
            return new BusinessResult(true, "", PlstNew, walst);
        }

    }
}
