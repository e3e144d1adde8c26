/*
 * Reverses the payments of a sale and builds and saves the matching return bill. ReturnMoney walks
 * the sale's payment lines in order and calls the refund or reversal service that fits each
 * payment type. It stops at the first failure, so lines handled before that point stay reversed.
 * NewPartReturnMaster builds a negative-amount return header from the original sale.
 * SavePartReturnBill turns the chosen detail rows and payment lines into negated return rows and
 * saves them together through DetailBusiness. GetOrderDetail merges a sale's project rows and
 * product rows into a single list of project rows.
 */
using System;
using System.Collections.Generic;
using ComBusinessLayer.IBaseBusiness;
using Constants = ComBusinessLayer.BaseBusiness.Constants;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using SeviceLayer.IData;
using System.Linq;
using Models.ClientModels;
using Models;
using ComBusinessLayer.Model;
using ComBusinessLayer.IWebApiBusiness;
using System.Collections.ObjectModel;
using ComBusinessLayer.WebApiBusiness;

namespace ComBusinessLayer.BaseBusiness
{

    public class ReturnBusiness : IReturnBusiness
    {
        /// <summary>
        /// Service objects are created once per ReturnBusiness instance. ApiMemberBusiness and
        /// apiMemberBusiness are two separate instances of the same type, and different payment
        /// branches use different ones.
        /// </summary>
        private ComBusinessLayer.WebApiBusiness.PaymentBusiness Paybusiness = new ComBusinessLayer.WebApiBusiness.PaymentBusiness();
        private IApiMemberBusiness ApiMemberBusiness = new ApiMemberBusiness();
        private IMemberBusiness memberBusiness = new MemberBusiness();
        private IApiDouYinPayBusiness apiDouYinPayBusiness = new ApiDouYinPayBusiness();

        /// <summary>
        /// Used by SavePartReturnBill to recalculate each return row and to insert the whole bill.
        /// </summary>
        public IDetailBusiness detailBusiness = new DetailBusiness();
        private IJKCardMemberBusiness jKCardMemberBusiness = new JKCardMemberBusiness();
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="salePaywaylist"></param>
        /// <returns></returns>
        public object[] ReturnMoney(List<t_sale_paywayDto> salePaywaylist, string billno)
        {
            // retn holds the outcome of the latest line handled, and any failure sets it false and
            // leaves the loop at once. With an empty list no line is handled and the method
            // reports false.
            bool retn = false;
            string retmsg = string.Empty; // 执行退款返回的信息
            var wxPayResult = new PaymentResult();
            bool referFree = false; // 全单冲账退会员已付(1: 已冲账退款; 0:未冲账退款)
            // douyinFree, meituanFlag and kuaishouFlag ensure each group-buy platform's
            // verification is undone at most once per call, even if several payment lines carry
            // that platform. Later lines of that platform reach the final else and count as
            // success.
            bool douyinFree = false;    //退会员已付(1: 已冲账退款; 0:未冲账退款)
            bool meituanFlag = false;    //美团核销标识
            bool kuaishouFlag = false;    //快手核销标识

            string bankOrderNo = string.Empty;//银行单号
            // Result layout, read by index: [0] success flag, [1] message, [2] last bank
            // PaymentResult, [3] referFree, [4] bank order number.
            var rtnObj = new object[] { retn, retmsg, wxPayResult, referFree, bankOrderNo };
            int i = 0;
            foreach (var p in salePaywaylist)
            {
                i++;
                if (p.payid == Constants.PAY_WECHAT ||
                                    p.payid == Constants.PAY_ALIPAY ||
                                     p.payid == Constants.PAY_UNIONPAY)
                {
                    // A bank-type line with a zero refund amount aborts the whole refund at once.
                    // Only slots 0 and 1 are updated, slots 2 to 4 keep their initial values, and
                    // lines already refunded stay refunded.
                    if (p.rramt == 0)
                    {
                        retn = false;
                        retmsg = p.payname + " 退款金额为零";
                        rtnObj[0] = retn;
                        rtnObj[1] = retmsg;
                        return rtnObj;
                    }
                    // bankOrderNo keeps the trade number of the last bank line reached, even when
                    // that line's refund then fails.
                    bankOrderNo = p.wxtrade;

                    // The amount sent is payamt, or rramt when payamt is zero, multiplied by 100
                    // and converted to an integer string: 12.34 becomes "1234". The same string is
                    // passed in two argument positions.
                    var sellerReturn = p.payamt == 0 ? p.rramt : p.payamt;
                    wxPayResult = Paybusiness.Refund(p.wxtrade, p.wxclientid,
                          Convert.ToInt32(sellerReturn * 100).ToString(), p.payid,
                          Convert.ToInt32(sellerReturn * 100).ToString());

                    // On success the loop moves on to the next line; on failure the service
                    // message is kept and the loop stops.
                    if (wxPayResult.Success == true)
                    {
                        retn = true;
                        continue;
                    }
                    else
                    {
                        retn = false;
                        retmsg = wxPayResult.Message;
                        break;
                    }
                }
                else if (p.payid == "02")  // 会员储值卡
                {
                    // Member info comes from the API lookup first. If that fails or returns no
                    // row, the local QueryVIP result is converted instead.
                    t_vip_infoDto vip166 = null;
                    BusinessResult bgm = ApiMemberBusiness.GetMemberInfoAccurately(p.vipid, 2, p.vipid);
                    if (bgm.Success)
                    {
                        vip166 = ((List<t_vip_infoDto>)bgm.Data).FirstOrDefault();
                    }
                    if (vip166 == null)
                    {
                        vip166 = DtoMapper.Convert<t_vip_info, t_vip_infoDto>(memberBusiness.QueryVIP(p.vipid));
                    }
                    var befreturn = vip166?.nowmoney;
                    // Passing the negated rramt reverses the stored-value payment. The reference
                    // is "R" plus the bill number, so bill 1001 gives "R1001".
                    var writtenPayResult = ApiMemberBusiness.Pay(p.vipid, p.vipno,
                                                               p.payid, p.payname,
                                                               p.rramt * -1, "R" + billno, "", 0);
                    if (!writtenPayResult.Success)
                    {
                        retn = false;
                        retmsg = writtenPayResult.Message;
                        break;
                    }

                    retn = true;
                }
                else if (p.payid == "10")  // 储值卡抵用
                {
                    t_vip_infoDto vip166 = null;
                    BusinessResult bgm = ApiMemberBusiness.GetMemberInfoAccurately(p.vipid, 2, p.vipid);
                    if (bgm.Success)
                    {
                        vip166 = ((List<t_vip_infoDto>)bgm.Data).FirstOrDefault();
                    }
                    if (vip166 == null)
                    {
                        vip166 = DtoMapper.Convert<t_vip_info, t_vip_infoDto>(memberBusiness.QueryVIP(p.vipid));
                    }
                    var befreturn = vip166?.nowmoney;
                    // This branch reverses with the negated payamt rather than rramt, and passes
                    // "R" + saleid and "R" + billno as references.
                    var writtenPayResult = ApiMemberBusiness.WrittenPay(p.vipid, p.vipno, p.payamt * -1, "R" + p.saleid, "R" + billno, "", "");
                    if (!writtenPayResult.Success)
                    {
                        retn = false;
                        retmsg = writtenPayResult.Message;
                        break;
                    }
                    retn = true;
                }
                else if (p.payid == Constants.PAY_DOUYIN && !douyinFree)
                {
                    // 撤销抖音的团购订单核销
                    var writtenPayResult = apiDouYinPayBusiness.UnVerify(p.saleid, 0);
                    if (!writtenPayResult.Success)
                    {
                        retn = false;
                        retmsg = writtenPayResult.Message;
                        break;
                    }
                    // The flag is set only after a successful UnVerify, so a failed attempt is not
                    // marked as done.
                    douyinFree = true;
                    retn = true;
                }
                else if (p.payid == Constants.PAY_JKONECARD)
                {
                    //退一卡通支付
                    var writtenPayResult = jKCardMemberBusiness.OneCardMemberUnPay(p.vipid, p.vipno,
                                                                   p.payid, p.payname,
                                                                   p.rramt * -1, "R" + billno);
                    // Like the stored-value branch, the one-card payment is reversed with the
                    // negated rramt and the reference "R" + billno.
                    if (!writtenPayResult.Success)
                    {
                        retn = false;
                        retmsg = writtenPayResult.Message;
                        break;
                    }

                    retn = true;
                }
                else if (p.payid == Constants.PAY_FAVOURABLE && !string.IsNullOrWhiteSpace(p.voucher))
                {
                    //核销赠券信息
                    var param = new List<GiftWriteOffParmDto>();
                    // The voucher is restored by writing off a negative quantity: giftqty 2 is
                    // sent as qty "-2".
                    param.Add(new GiftWriteOffParmDto()
                    {
                        id = p.voucher,
                        giftcode = p.giftcode,
                        giftid = p.giftid,
                        qty = (-p.giftqty).ToString(),
                    });
                    var giftReturn = apiMemberBusiness.GiftWriteOff(p.vipid, param);
                    if (!giftReturn.Success)
                    {
                        retn = false;
                        retmsg = giftReturn.Message;
                        break;
                    }

                    retn = true;
                }
                else if (p.payid == Constants.PAY_POINTTOCASH && !string.IsNullOrWhiteSpace(p.voucher))
                {
                    //会员积分抵现
                    if (Decimal.TryParse(p.voucher, out var useablePoint))
                    {
                        // voucher holds the points that were used, and the negated value is sent,
                        // so "300" becomes -300. If voucher does not parse as a decimal, no call
                        // is made and retn keeps its previous value.
                        var reduceReturn = apiMemberBusiness.VipReducePoint(p.vipid, p.vipno, -useablePoint);
                        if (!reduceReturn.Success)
                        {
                            retn = false;
                            retmsg = reduceReturn.Message;
                            break;
                        }

                        retn = true;
                    }
                }
                else if (p.payid == Constants.PAY_MeiTuanTuanGou && !meituanFlag)
                {
                    // 撤销美团的团购订单核销
                    var writtenPayResult = apiDouYinPayBusiness.UnVerify(p.saleid, 1);
                    // Same reversal as the Douyin branch but with the platform argument 1, done at
                    // most once per call.
                    if (!writtenPayResult.Success)
                    {
                        retn = false;
                        retmsg = writtenPayResult.Message;
                        break;
                    }
                    meituanFlag = true;
                    retn = true;
                }
                else if (p.payid == Constants.PAY_KuaiShou && !kuaishouFlag)
                {
                    // 撤销快手的团购订单核销
                    var writtenPayResult = apiDouYinPayBusiness.UnVerify(p.saleid, 3);
                    // Same reversal with the platform argument 3, done at most once per call.
                    if (!writtenPayResult.Success)
                    {
                        retn = false;
                        retmsg = writtenPayResult.Message;
                        break;
                    }
                    kuaishouFlag = true;
                    retn = true;
                }
                else
                {
                    // Payment types not handled above need no external reversal here and are
                    // counted as success.
                    retn = true;
                }
            }
            // Only this normal exit, reached after the loop ends or after a break, fills all five
            // result slots.
            rtnObj[0] = retn;
            rtnObj[1] = retmsg;
            rtnObj[2] = wxPayResult;
            rtnObj[3] = referFree;
            rtnObj[4] = bankOrderNo;
            return rtnObj;
        }

        /// <summary>
        /// 组装退款单据
        /// </summary>
        /// <param name="oldMaster"></param>
        /// <param name="returnAmt"></param>
        public t_sale_masterDto NewPartReturnMaster(t_sale_masterDto oldMaster, decimal returnAmt)
        {
            // The header copies SPID, SID and member fields from the original sale and links back
            // to it through returnbillno. The return amount is stored negated, so returnAmt 50
            // gives amt and payment -50. billno and saleid are left unset here, while
            // SavePartReturnBill reads both.
            var newMaster = new t_sale_masterDto
            {
                spid = oldMaster.spid,
                sid = oldMaster.sid,
                returnbillno = oldMaster.billno,
                saletype = 1,
                billflag = 1,
                amt = returnAmt * -1, // 退款单负的本次退款金额
                payment = returnAmt * -1, //实收金额
                changeamt = 0,
                roundamt = 0,
                createtime = CommBusiness.GetDateTimeNow(),
                cashid = CommBusiness.systemParam.SysUserModel.userid,
                cashname = CommBusiness.systemParam.SysUserModel.name,
                machno = CommBusiness.GetMachNo(),
                vipid = oldMaster.vipid,
                vipno = oldMaster.vipno,
                vipname = oldMaster.vipname,
                upflag = (int)SysDefines.Enu.UpStatusEnum.notNeedUp,
                status = 1
            };

            return newMaster;
        }

        /// <summary>
        /// 部分退货保存单据
        /// </summary>
        /// <param name="returnMaster"></param>
        /// <param name="detailList"></param>
        /// <param name="salePayList"></param>
        /// <returns></returns>
        public BusinessResult SavePartReturnBill(t_sale_masterDto returnMaster, List<t_sale_projectDto> detailList, List<t_sale_paywayDto> salePayList)
        {
            //商品退货单保存
            Log4NetService.NotesToFile("按商品退货[" + returnMaster.billno + "] 组装数据");
            // Return rows are built from the selected detail rows, one per input row, in input
            // order.
            var projList = new List<t_sale_projectDto>();
            foreach (var n in detailList)
            {
                var newProject = n.DeepClone();
                newProject.saleid = returnMaster.saleid;
                // currentrtnqty is the quantity returned now, and it is negated: currentrtnqty 2
                // at price 15.5 gives qty -2 and amt -31.00, rounded to two decimals.
                newProject.qty = n.currentrtnqty * -1;
                newProject.amt = Math.Round((n.currentrtnqty * -1) * n.price, 2);
                newProject.createtime = CommBusiness.GetDateTimeNow();
                newProject = detailBusiness.DetailCalc(newProject); // 重新计算商品总额，商品支付状态，商品表付款状态代表实收部分
                // Rows are collected after DetailCalc, so projList holds the recalculated values
                // that are then summed and saved.
                projList.Add(newProject);
            }
            // Summed from the negated return rows' amt.
            returnMaster.retailamt = projList.Sum(c => c.amt);
            returnMaster.payment = returnMaster.payment;
            foreach (var t in salePayList)
            {
                t.saleid = returnMaster.saleid;
                // Lines with payid "05" keep their sign, while every other line has rramt and
                // payamt negated in place. The caller's payment objects are therefore changed, and
                // every line is given the return bill's saleid.
                if (t.payid != "05")
                {
                    t.rramt = t.rramt * -1;
                    t.payamt = t.payamt * -1;
                }
            }
            // Header, payment lines and return rows are saved in one InsertDetail call, and a
            // false result becomes a failed BusinessResult.
            if (detailBusiness.InsertDetail(returnMaster, salePayList, projList) == false)
            {
                return new BusinessResult(false, "保存退款单据失败");
            }
            // On success the saved rows and payment lines are returned wrapped in
            // ObservableCollections.
            return new BusinessResult(true, "成功", new ObservableCollection<t_sale_projectDto>(projList),
                new ObservableCollection<t_sale_paywayDto>(salePayList));
        }

        /// <summary>
        /// 根据订单主表信息, 获取订单明细
        /// </summary>
        /// <param name="salemaster"></param>
        /// <returns></returns>
        public BusinessResult GetOrderDetail(t_sale_masterDto salemaster)
        {
            // Payment lines are passed through as they are. Project rows start from DeepClone of
            // SaleProjectDtos, or from an empty list when there are none.
            var salePayways = salemaster.SalePaywayDtos;
            var saleProjects = salemaster.SaleProjectDtos == null ? new List<t_sale_projectDto>() : salemaster.SaleProjectDtos.DeepClone();
            if (salemaster.SaleProductDtos != null)
            {
                foreach (var f in salemaster.SaleProductDtos)
                {
                    // Each product row is converted field by field into a project row, with
                    // productname placed in projectname. opentime falls back to createtime when it
                    // holds DateTime.MinValue, and fields not listed keep their defaults.
                    saleProjects.Add(new t_sale_projectDto()
                    {
                        amt = f.amt,
                        createname = f.createname,
                        createid = f.createid,
                        createtime = f.createtime,
                        discount = f.discount,
                        handcardid = f.handcardid,
                        handcardno = f.handcardno,
                        paystatus = f.paystatus,
                        price = f.price,
                        qty = f.qty,
                        projectname = f.productname,
                        refid = f.refid,
                        refjobid = f.refjobid,
                        remark = f.remark,
                        roomid = f.roomid,
                        sid = f.sid,
                        spid = f.spid,
                        paytype = f.paytype,
                        onlyid = f.onlyid,
                        productid = f.productid,
                        retqty = f.retqty,
                        bedid = f.bedid,
                        setmealbillid = f.setmealbillid,
                        setmealinflag = f.setmealinflag,
                        rprice = f.rprice,
                        douyinflag = f.douyinflag,
                        opentime = f.opentime == DateTime.MinValue ? f.createtime : f.opentime,
                        counterid = f.counterid,
                        countername = f.countername,
                    });
                }
            }

            // The result carries the combined project rows followed by the original payment lines.
            return new BusinessResult(true, "", saleProjects, salePayways);
        }
    }
}
