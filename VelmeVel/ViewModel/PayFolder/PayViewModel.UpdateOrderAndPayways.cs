/*
 * Turns the guest's selected consumption lines in RoomDetailsList into the sale records that
 * checkout saves. UpdateOrder rebuilds saleMaster's product, project, room, bed and handcard
 * lists. It spreads any coupon over those lines, so their amounts add up to what is left to pay.
 * CreateSalePayWay adds one payment record for the checked entry of PaymentList to
 * saleMaster.SalePaywayDtos. GetmemberCouponsParm builds a separate sale master from the current
 * totals and leaves saleMaster alone. All three read shared view-model state (saleMaster,
 * RoomDetailsList, Member, the amount properties) and the static CommBusiness context for user,
 * store and time.
 */
using ComBusinessLayer.BaseBusiness;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace VelmeVel.ViewModel.PayFolder
{
    public partial class PayViewModel : BaseViewModel
    {
        #region 订单数据处理
        /// <summary>
        /// Rebuilds every detail list of saleMaster from the currently selected lines. It first
        /// works out one scaling factor for the coupon, then maps each selected line to a product
        /// or project record. Along the way it collects each line's room, bed and handcard,
        /// skipping rooms and beds already added. Calling it again discards the earlier detail
        /// lists, so it can run each time the selection or amounts change.
        /// </summary>
        public void UpdateOrder()
        {

            // With no sale master there is nothing to fill, and the method returns without
            // touching any list.
            if (saleMaster == null)
                return;

            {

                // With no selected line the whole rebuild is skipped, and the detail lists from
                // the previous call stay as they were.
                if (RoomDetailsList.Where(i => i.IsSelected).Any())
                {

                    ///订单赋值

                    //菜品
                    saleMaster.SaleProductDtos = new List<t_sale_productDto>();
                    //水疗
                    saleMaster.SaleProjectDtos = new List<t_sale_projectDto>();
                    //房台
                    saleMaster.SaleRoomDtos = new List<t_sale_roomDto>();
                    //手牌
                    saleMaster.SaleHandcardDtos = new List<t_sale_handcardDto>();
                    //床位
                    saleMaster.SaleBedDtos = new List<t_sale_bedDto>();
                    // bednames and roomnames are cleared here, but handcardnos is not, so handcard
                    // numbers from earlier calls stay in that text and are only checked against
                    // below.
                    saleMaster.bednames = "";
                    saleMaster.roomnames = "";

                    #region 优惠平摊
                    // mapping is the factor each line amount is multiplied by, where 1 means no
                    // spreading. mappingTotal sums the scaled amounts already given out, ii counts
                    // the lines handled (starting at 1), and coupon holds the amount left to pay
                    // after the coupon.
                    decimal mapping = 1M;
                    decimal mappingTotal = 0;
                    decimal ii = 1;
                    decimal coupon = 0;
                    // Spreading happens only when CouponAmount exceeds TuanGouAmount, and (next
                    // check) when no line in the whole list, selected or not, has paytype 3.
                    if (CouponAmount - TuanGouAmount > 0)
                    {
                        //提取不为按手牌

                        if (!RoomDetailsList.Where(i => i.paytype == 3).Any())//非手牌
                        {

                            // amounyt is the selected lines' total and coupon is that total minus
                            // CouponAmount. For example, selected lines of 60 and 40 with a coupon
                            // of 20 give amounyt 100 and coupon 80.
                            decimal amounyt = RoomDetailsList.Where(i => i.IsSelected).Sum(i => i.ActualPrice);
                            coupon = amounyt - CouponAmount;
                            decimal orgamounyt = RoomDetailsList.Sum(c => c.OriginalPrice);

                            // Only a positive total and a positive remainder change the factor: 80
                            // / 100 gives mapping 0.8. A coupon equal to or above the total leaves
                            // mapping at 1, so the lines keep their own amounts.
                            if (amounyt > 0 && coupon > 0)
                            {
                                mapping = Math.Round(coupon / amounyt, 6);
                            }
                            // Writes the full discount, the group-buy amount and their difference
                            // to the log file for this calculation.
                            SeviceLayer.Log4NetService.NotesToFile("总折扣金额" + CouponAmount.ToString());
                            SeviceLayer.Log4NetService.NotesToFile("抖音金额" + TuanGouAmount.ToString());
                            SeviceLayer.Log4NetService.NotesToFile("平摊金额" + (CouponAmount - TuanGouAmount).ToString());
                        }
                    }
                    #endregion

                    // ToList takes a snapshot of the selected lines, so the loop works over a
                    // fixed set; each line yields one product or project record.
                    foreach (RoomDetailsDto item in RoomDetailsList.Where(i => i.IsSelected).ToList())
                    {
                        #region 员工服务项
                        // Lines of type 1 become product records; every other type becomes a
                        // project record in the else branch.
                        if (item.type == 1)
                        {
                            t_sale_productDto saleproductDto = new t_sale_productDto()
                            {
                                bedid = item.bedid
                            };
                            saleproductDto.createid = CommBusiness.systemParam.SysUserModel.userid;
                            // The creator is shown by user name when POSpcusercodeShow is 0 and by
                            // user code otherwise; the same rule is used for every createname
                            // built from the same choice in this file.
                            saleproductDto.createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code;
                            saleproductDto.createtime = CommBusiness.GetDateTimeNow();
                            saleproductDto.operid = CommBusiness.systemParam.SysUserModel.userid;
                            saleproductDto.opername = CommBusiness.systemParam.SysUserModel.name;
                            // This starting price is replaced once the scaled amount is known
                            // below, so it only matters if that step changes.
                            saleproductDto.price = item.Discount == 100 ? item.SellPrice : item.Price;
                            saleproductDto.qty = item.Count;
                            saleproductDto.productid = item.productId;//项目ID
                            saleproductDto.remark = item.remark;
                            saleproductDto.roomid = item.roomid;
                            saleproductDto.saleid = saleMaster.saleid;
                            saleproductDto.sid = CommBusiness.SID;
                            saleproductDto.spid = CommBusiness.SPID;
                            saleproductDto.sellprice = item.SellPrice;
                            saleproductDto.productname = item.Name;
                            saleproductDto.refjobid = item.refjobid;
                            // amt starts as the line's actual price; this is the value the coupon
                            // factor is applied to.
                            saleproductDto.amt = item.ActualPrice;
                            saleproductDto.discount = item.Discount;
                            saleproductDto.reftlid = item.reftlid;
                            saleproductDto.refid = item.refid;
                            saleproductDto.refname = item.refname;
                            saleproductDto.counterid = item.counterid;
                            saleproductDto.countername = item.countername;
                            saleproductDto.handcardid = item.handcardid;
                            saleproductDto.handcardno = item.handcardno;
                            saleproductDto.onlyid = item.onlyid;
                            saleproductDto.mpptbillid = item.mpptbillid;
                            saleproductDto.mpptflag = item.mpptflag;
                            saleproductDto.setmealbillid = item.setmealbillid;
                            saleproductDto.setmealinflag = item.setmealinflag;
                            saleproductDto.douyinflag = item.douyinflag;
                            saleproductDto.opentime = item.OrderDateTime;
                            saleproductDto.memoaddprice = item.memoaddprice;
                            


                            // Scales the line by the coupon factor and rounds to cents: with
                            // mapping 0.8, a 60 line becomes 48.00.
                            var orgamt = Math.Round(saleproductDto.amt * mapping, 2);

                            // On the last selected line, when spreading is active, the line takes
                            // whatever remains instead of its own scaled value. This makes the
                            // line totals match coupon exactly despite rounding: with coupon 80
                            // and 48 already given out, the 40 line gets 32.
                            if (ii == RoomDetailsList.Where(i => i.IsSelected).ToList().Count && mapping != 1)
                            {
                                orgamt = coupon - mappingTotal;
                            }

                            // Unit price is the scaled amount over the quantity, kept to six
                            // decimals; a zero quantity gives price 0 instead of dividing by zero.
                            saleproductDto.price = saleproductDto.qty == 0 ? 0 : Math.Round(orgamt / saleproductDto.qty, 6);
                            // amt is rebuilt from the rounded unit price, so it can differ from
                            // orgamt in the last decimals. For example, 10 over 3 gives price
                            // 3.333333 and amt 9.999999.
                            saleproductDto.amt = saleproductDto.price == 0 ? 0 : saleproductDto.price * saleproductDto.qty;
                            //抹零及实际付款后的实际折扣计算
                            saleproductDto.preferentialamt = (saleproductDto.qty * (saleproductDto.sellprice + saleproductDto.memoaddprice)) - saleproductDto.amt;
                            // The discount becomes a percent of the list value (sellprice plus
                            // memoaddprice, times qty). For example, amt 48 on 2 × 30 gives 80; a
                            // zero sellprice or quantity keeps the discount copied from the line.
                            if (saleproductDto.sellprice != 0 && saleproductDto.qty != 0)
                            {
                                saleproductDto.discount = (saleproductDto.amt / ((saleproductDto.sellprice + saleproductDto.memoaddprice) * saleproductDto.qty)) * 100;
                            }

                            // Only while spreading is active is the running total kept, since the
                            // last-line remainder above depends on it.
                            if (mapping != 1)
                            {
                                mappingTotal += orgamt;
                            }

                            saleproductDto.paytype = item.paytype;

                            // The record joins the list that was reset at the top of this call.
                            saleMaster.SaleProductDtos.Add(saleproductDto);

                        }
                        #endregion

                        #region 服务项
                        else
                        {
                            // Project records start with amt set to the line's actual price, which
                            // is the base for the same coupon scaling as product lines.
                            t_sale_projectDto saleprojectDto = new t_sale_projectDto()
                            {
                                amt = item.ActualPrice,
                                bedid = item.bedid
                            };
                            saleprojectDto.createid = CommBusiness.systemParam.SysUserModel.userid;
                            saleprojectDto.createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code;
                            saleprojectDto.createtime = CommBusiness.GetDateTimeNow();
                            saleprojectDto.ctype = item.ctype;
                            // Like the product price, this starting price is overwritten after
                            // scaling further down.
                            saleprojectDto.price = item.Price;
                            saleprojectDto.projectid = item.projectId;
                            saleprojectDto.qty = item.Count;
                            saleprojectDto.operid = CommBusiness.systemParam.SysUserModel.updateid;
                            saleprojectDto.opername = CommBusiness.systemParam.SysUserModel.name;
                            saleprojectDto.tid = item.tid;
                            saleprojectDto.sid = CommBusiness.SID;
                            saleprojectDto.spid = CommBusiness.SPID;
                            saleprojectDto.saleid = saleMaster.saleid;
                            saleprojectDto.roomid = item.roomid;
                            saleprojectDto.refid = item.refid;
                            // rprice holds the line's list price and is the base for the
                            // preferential amount and discount computed below.
                            saleprojectDto.rprice = item.SellPrice;
                            saleprojectDto.remark = item.remark;
                            saleprojectDto.projectname = item.Name;
                            saleprojectDto.tname = item.Technician;
                            saleprojectDto.refname = item.refname;
                            saleprojectDto.tlid = item.tlid;
                            saleprojectDto.refjobid = item.refjobid;
                            saleprojectDto.billid = item.billid;
                            saleprojectDto.discount = item.Discount;
                            saleprojectDto.reftlid = item.reftlid;
                            saleprojectDto.starttime = item.StartDateTime;
                            saleprojectDto.endtime = item.EndDateTime;
                            saleprojectDto.status = item.State;
                            saleprojectDto.min = item.Min;
                            saleprojectDto.roomname = item.roomname;
                            saleprojectDto.handcardno = item.handcardno;
                            saleprojectDto.handcardid = item.handcardid;
                            saleprojectDto.mpptbillid = item.mpptbillid;
                            saleprojectDto.mpptflag = item.mpptflag;
                            saleprojectDto.setmealbillid = item.setmealbillid;
                            saleprojectDto.setmealinflag = item.setmealinflag;
                            saleprojectDto.tcode = item.tcode;
                            saleprojectDto.douyinflag = item.douyinflag;
                            saleprojectDto.opentime = item.OrderDateTime;
                            saleprojectDto.upclocktype = item.upclocktype;
                            saleprojectDto.paytype = item.paytype;
                            saleprojectDto.typeid = item.consumptionstypeid;
                            // validdate is nullable on the line and is copied only when it has a
                            // value, so otherwise the record keeps its own default.
                            if (item.validdate != null)
                            {
                                saleprojectDto.validdate = item.validdate.Value;
                            }


                            // Same scaling and last-line remainder as for product lines; both
                            // branches add into the same mappingTotal and share the counter ii.
                            var orgamt = Math.Round(saleprojectDto.amt * mapping, 2);

                            if (ii == RoomDetailsList.Where(i => i.IsSelected).ToList().Count && mapping != 1)
                            {
                                orgamt = coupon - mappingTotal;
                            }

                            saleprojectDto.price = saleprojectDto.qty == 0 ? 0 : Math.Round(orgamt / saleprojectDto.qty, 6);
                            // Unlike the product branch, amt is simply price times quantity, so a
                            // zero quantity gives amt 0 through price 0.
                            saleprojectDto.amt = saleprojectDto.price * saleprojectDto.qty;
                            //抹零及实际付款后的实际折扣计算
                            saleprojectDto.preferentialamt = (saleprojectDto.qty * saleprojectDto.rprice) - saleprojectDto.amt;
                            // Preferential amount is list value minus charged amount; a zero
                            // rprice or quantity leaves the copied discount in place.
                            if (saleprojectDto.rprice != 0 && saleprojectDto.qty != 0)
                            {
                                saleprojectDto.discount = (saleprojectDto.amt / (saleprojectDto.rprice * saleprojectDto.qty)) * 100;
                            }

                            if (mapping != 1)
                            {
                                mappingTotal += orgamt;
                            }

                            saleprojectDto.cardno = item.cardno;

                            saleMaster.SaleProjectDtos.Add(saleprojectDto);
                        }
                        #endregion

                        #region 选中的房台
                        // Adds one room record per roomid, so the first selected line of a room
                        // supplies its qty and remark, and later lines of that room add nothing.
                        if (!saleMaster.SaleRoomDtos.Any(i => i.roomid == item.roomid))
                        {
                            saleMaster.SaleRoomDtos.Add(new t_sale_roomDto()
                            {
                                createid = CommBusiness.systemParam.SysUserModel.userid,
                                createname = CommBusiness.systemParam.SysUserModel.name,
                                remark = item.remark,
                                createtime = CommBusiness.GetDateTimeNow(),
                                operid = CommBusiness.systemParam.SysUserModel.updateid,
                                opername = CommBusiness.systemParam.SysUserModel.name,
                                roomid = item.roomid,
                                qty = (int)item.Count,
                                roomname = item.roomname,
                                saleid = saleMaster.saleid,
                                sid = CommBusiness.SID,
                                spid = CommBusiness.SPID,
                            });

                            // roomnames is rebuilt on each call, and names are joined with
                            // no separator. Contains is a substring test, so a name already
                            // present anywhere in the text is not added again.
                            if (saleMaster.roomnames == null)
                            {
                                saleMaster.roomnames = "";
                                saleMaster.roomnames += item.roomname;
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(item.roomname))
                                {
                                    if (!saleMaster.roomnames.Contains(item?.roomname))
                                    {
                                        saleMaster.roomnames += item.roomname;
                                    }
                                }
                            }
                        }
                        #endregion

                        #region 选中的床位
                        // Lines without a bed id add no bed record and no bed name.
                        if (!string.IsNullOrWhiteSpace(item.bedid))
                        {

                            // Beds are added once per bedid, even when several lines share a bed.
                            if (!saleMaster.SaleBedDtos.Any(i => i.bedid == item?.bedid))
                            {
                                saleMaster.SaleBedDtos.Add(new t_sale_bedDto()
                                {
                                    createid = CommBusiness.systemParam.SysUserModel.userid,
                                    createname = CommBusiness.systemParam.SysUserModel.name,
                                    remark = item.remark,
                                    createtime = CommBusiness.GetDateTimeNow(),
                                    operid = CommBusiness.systemParam.SysUserModel.updateid,
                                    opername = CommBusiness.systemParam.SysUserModel.name,
                                    roomid = item.roomid,
                                    saleid = saleMaster.saleid,
                                    sid = CommBusiness.SID,
                                    spid = CommBusiness.SPID,
                                    bedname = item?.bedname,
                                    bedid = item?.bedid

                                });

                                if (saleMaster.bednames == null)
                                {
                                    saleMaster.bednames = "";
                                    // Each bed name is followed by a comma; the trailing one is
                                    // cut off after the loop in the operation modes checked there.
                                    saleMaster.bednames += item?.bedname + ",";
                                }
                                else
                                {

                                    // Contains is a substring test, so a bed name that appears
                                    // inside one already listed is not appended again.
                                    if (!saleMaster.bednames.Contains(item?.bedname))
                                    {
                                        saleMaster.bednames += item?.bedname + ",";
                                    }
                                }

                            }

                        }
                        #endregion

                        #region 选中的手牌

                        // Every selected line carrying a handcard id adds its own handcard record,
                        // so a card shared by several lines appears once per line in
                        // SaleHandcardDtos.
                        if (!string.IsNullOrWhiteSpace(item.handcardid))
                        {
                            saleMaster.SaleHandcardDtos.Add(new t_sale_handcardDto()
                            {
                                handcardid = item.handcardid,
                                handcardno = item.handcardno,
                                saleid = saleMaster.saleid,
                                createid = CommBusiness.systemParam.SysUserModel.userid,
                                createname = CommBusiness.systemParam.SysUserModel.name,
                                operid = CommBusiness.systemParam.SysUserModel.updateid,
                                opername = CommBusiness.systemParam.SysUserModel.name,
                                createtime = CommBusiness.GetDateTimeNow(),
                                sid = CommBusiness.SID,
                                spid = CommBusiness.SPID,
                            });

                            if (saleMaster.handcardnos == null)
                            {
                                saleMaster.handcardnos = "";
                                // Each number is wrapped in parentheses and followed by a comma.
                                // The parentheses make the substring test below match whole
                                // numbers only, so "(2)" is not found inside "(12)".
                                saleMaster.handcardnos += "(" + item.handcardno + ")" + ",";
                            }
                            else
                            {
                                if (!saleMaster.handcardnos.Contains("(" + item.handcardno + ")"))
                                {
                                    saleMaster.handcardnos += "(" + item.handcardno + ")" + ",";
                                }
                            }

                        }
                        #endregion

                        // Counts handled lines, so on the last selected line ii equals their count
                        // and the remainder rule applies.
                        ii++;
                    }

                    // Drops the final comma from bednames: "A1,B2," becomes "A1,B2". Mode "0"
                    // needs bed records, and modes "1" and "2" need handcard records; in any other
                    // case the comma stays.
                    if (!String.IsNullOrWhiteSpace(saleMaster.bednames) && saleMaster.SaleBedDtos.Any() && CommBusiness.OperationMode == "0")
                    {
                        saleMaster.bednames = saleMaster.bednames.Substring(0, saleMaster.bednames.Length - 1);
                    }
                    else if (!String.IsNullOrWhiteSpace(saleMaster.bednames) && saleMaster.SaleHandcardDtos.Any() && CommBusiness.OperationMode == "1")
                    {
                        saleMaster.bednames = saleMaster.bednames.Substring(0, saleMaster.bednames.Length - 1);
                    }
                    else if (!String.IsNullOrWhiteSpace(saleMaster.bednames) && saleMaster.SaleHandcardDtos.Any() && CommBusiness.OperationMode == "2")
                    {
                        saleMaster.bednames = saleMaster.bednames.Substring(0, saleMaster.bednames.Length - 1);
                    }

                }

            }
        }
        #endregion

        #region 添加订单支付方式
        /// <summary>
        /// Adds one payment record for the first checked entry of PaymentList to
        /// saleMaster.SalePaywayDtos. paymentAmount is what that way pays, payOrderNumber carries a
        /// platform order number, and obj may carry a member card's holder. saleMaster and its
        /// payment list must exist before the call.
        /// </summary>
        private void CreateSalePayWay(decimal paymentAmount, string voucher = "", object obj = null, decimal pccapitalmoney = 0, decimal pcgivemoney = 0, string payOrderNumber = "")
        {
            // At least one entry must be checked: with none, paymentWay is null and reading
            // opencashflag through .Value below throws InvalidOperationException.
            var paymentWay = PaymentList.FirstOrDefault(i => i.IsChecked);

            t_sale_paywayDto saleway = new t_sale_paywayDto()
            {
                changeamt = ChangeAmount
            };
            saleway.createid = CommBusiness.systemParam.SysUserModel.userid;
            saleway.createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code;
            saleway.createtime = CommBusiness.GetDateTimeNow();
            saleway.payamt = paymentAmount;
            saleway.payid = paymentWay?.payid;
            saleway.payname = paymentWay?.name;
            saleway.opencashflag = (paymentWay?.opencashflag).Value;
            saleway.saleid = saleMaster.saleid;
            // Amount kept is payment minus change: paying 100 with 20 change records rramt 80.
            saleway.rramt = paymentAmount - ChangeAmount;
            saleway.sid = CommBusiness.SID;
            saleway.spid = CommBusiness.SPID;
            saleway.vipid = Member?.vipid;
            saleway.vipname = Member?.name;
            saleway.vipno = Member?.vipno;
            saleway.pccapitalmoney = pccapitalmoney;
            saleway.pcgivemoney = pcgivemoney;
            saleway.voucher = voucher;
            // 团购平台的核销订单号: also the voucher, which cancelling the checkout reads to take it back
            if (!string.IsNullOrWhiteSpace(payOrderNumber))
            {
                saleway.wxtrade = payOrderNumber;
                saleway.voucher = payOrderNumber;
            }

            // The member's current balance is recorded only when a member is attached; otherwise
            // vipnowmoney keeps its default.
            if (Member != null)
            {
                saleway.vipnowmoney = Member.nowmoney;
            }

            // For these pay ids, including the three platform constants, the payment is marked as
            // confirmed online. The full amount is kept and no change is recorded: paying 100
            // gives rramt 100 and changeamt 0, whatever ChangeAmount is.
            if (paymentWay.payid == "02" || paymentWay.payid == "10" || paymentWay.payid == Constants.PAY_DOUYIN || paymentWay.payid == Constants.PAY_MeiTuanTuanGou || paymentWay.payid == Constants.PAY_KuaiShou)
            {
                saleway.onlinepayokflag = 1;
                saleway.rramt = paymentAmount;
                saleway.changeamt = 0;
            }

            saleway.vipid = Member?.vipid;
            saleway.vipname = Member?.name;
            saleway.vipno = Member?.vipno;

            // For the card pay id with an object passed in, the card holder's details replace the
            // attached member's. The cast throws if obj is any other type.
            if (obj != null && paymentWay.payid == Constants.PAY_JKONECARD)
            {
                var vipinfo = (t_vip_infoDto)obj;
                saleway.vipnowmoney = vipinfo.nowmoney;
                saleway.vipid = vipinfo?.vipid;
                saleway.vipname = vipinfo?.name;
                saleway.vipno = vipinfo.vipno;
                saleway.onlinepayokflag = 1;
            }
            // Logs the way's name, paid amount and kept amount before the record is added.
            SeviceLayer.Log4NetService.NotesToFile("新增支付方式"+ saleway?.payname + "payamt金额:"+ saleway.payamt.ToString() + "rramt实收金额"+ saleway.rramt.ToString());
            saleMaster.SalePaywayDtos.Add(saleway);
        }
        #endregion


        /// <summary>
        /// Builds a new sale master from the current totals and selected lines and returns it
        /// without assigning it to saleMaster. Each call takes a fresh saleid from
        /// GetVarcharPrimaryID, and the detail lines keep their original amounts, with no coupon
        /// scaling and no room, bed or handcard lists.
        /// </summary>
        private t_sale_masterDto GetmemberCouponsParm()
        {
            // amt is total minus deduction minus coupon, rounded to cents with Math.Round's
            // default to-even rule. For example, 200 − 10 − 15.555 = 174.445 becomes 174.44.
            t_sale_masterDto t_Sale_MasterDto = new t_sale_masterDto()
            {
                billdate = CommBusiness.GetDateTimeNow(),
                billflag = 0,
                cashid = CommBusiness.systemParam.SysUserModel.userid,
                cashname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code,
                clienttype = "1",
                createid = CommBusiness.systemParam.SysUserModel.userid,
                createname = CommBusiness.systemParam.SysUserModel.name,
                createtime = CommBusiness.GetDateTimeNow(),
                discountamt = DiscountAmount,
                memo = Remark,
                saleid = CommBusiness.GetVarcharPrimaryID(),
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                status = 1,
                retailamt = TotalAmount,
                //订单总金额 = 商品总金额 -抵扣 - 平摊优惠券
                amt = Math.Round(TotalAmount - DiscountAmount - CouponAmount, 2),
                machno = CommBusiness.GetMachNo(),
                billno = CommBusiness.GetBillNoRule(),
                changeamt = ChangeAmount,
                payment = ReceivedAmount,
                preferentialamt = CouponAmount,
                roundamt = MaLingAmount,
                reductionamt = CreditAmount,
            };
            // Member fields stay null when no member is attached.
            t_Sale_MasterDto.vipid = Member?.vipid;
            t_Sale_MasterDto.vipname = Member?.name;
            t_Sale_MasterDto.vipno = Member?.vipno;
            t_Sale_MasterDto.vipmobile = Member?.mobile;

            // The detail lists are created only when some line is selected; otherwise the returned
            // master keeps the DTO's own defaults for them.
            if (RoomDetailsList.Where(i => i.IsSelected).Any())
            {
                //开单
                t_Sale_MasterDto.SaleProjectDtos = new List<t_sale_projectDto>();
                t_Sale_MasterDto.SaleProductDtos = new List<t_sale_productDto>();
                foreach (RoomDetailsDto item in RoomDetailsList.Where(i => i.IsSelected).ToList())
                {
                    // Here type 0 becomes a project record and every other type a product record,
                    // copied from the line with no price recalculation.
                    if (item.type == 0)
                    {
                        t_sale_projectDto saleproductDto = new t_sale_projectDto()
                        {
                            amt = item.ActualPrice,
                            bedid = item.bedid
                        };
                        saleproductDto.createid = CommBusiness.systemParam.SysUserModel.userid;
                        saleproductDto.createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code;
                        saleproductDto.createtime = CommBusiness.GetDateTimeNow();
                        saleproductDto.ctype = item.ctype;
                        saleproductDto.price = item.Price;
                        saleproductDto.projectid = item.projectId;
                        saleproductDto.qty = item.Count;
                        saleproductDto.operid = CommBusiness.systemParam.SysUserModel.updateid;
                        saleproductDto.opername = CommBusiness.systemParam.SysUserModel.name;
                        saleproductDto.tid = item.tid;
                        saleproductDto.sid = CommBusiness.SID;
                        saleproductDto.spid = CommBusiness.SPID;
                        saleproductDto.saleid = t_Sale_MasterDto.saleid;
                        saleproductDto.roomid = item.roomid;
                        saleproductDto.refid = item.refid;
                        saleproductDto.rprice = item.SellPrice;
                        saleproductDto.remark = item.remark;
                        saleproductDto.projectname = item.Name;
                        saleproductDto.tname = item.Technician;
                        saleproductDto.refname = item.refname;
                        saleproductDto.tlid = item.tlid;
                        saleproductDto.refjobid = item.refjobid;
                        saleproductDto.billid = item.billid;
                        saleproductDto.discount = item.Discount;
                        saleproductDto.reftlid = item.reftlid;
                        saleproductDto.starttime = item.StartDateTime;
                        saleproductDto.endtime = item.EndDateTime;
                        saleproductDto.status = item.State;
                        saleproductDto.min = item.Min;
                        saleproductDto.roomname = item.roomname;
                        saleproductDto.handcardno = item.handcardno;
                        saleproductDto.handcardid = item.handcardid;
                        saleproductDto.paytype = item.paytype;
                        saleproductDto.typeid = item.consumptionstypeid;


                        if (item.validdate != null)
                        {
                            saleproductDto.validdate = item.validdate.Value;
                        }

                        saleproductDto.cardno = item.cardno;

                        t_Sale_MasterDto.SaleProjectDtos.Add(saleproductDto);
                    }
                    else
                    {
                        t_sale_productDto vm = new t_sale_productDto()
                        {
                            bedid = item.bedid
                        };

                        vm.createid = CommBusiness.systemParam.SysUserModel.userid;
                        vm.createname = CommBusiness.POSpcusercodeShow == 0 ? CommBusiness.systemParam.SysUserModel.name : CommBusiness.systemParam.SysUserModel.code;
                        vm.createtime = CommBusiness.GetDateTimeNow();
                        vm.operid = CommBusiness.systemParam.SysUserModel.userid;
                        vm.opername = CommBusiness.systemParam.SysUserModel.name;
                        // A line at discount 100 is priced at its sell price, any other at its own
                        // Price; amt stays the line's actual price.
                        vm.price = item.Discount == 100 ? item.SellPrice : item.Price;
                        vm.qty = item.Count;
                        vm.productid = item.productId;//项目ID
                        vm.remark = item.remark;
                        vm.roomid = item.roomid;
                        vm.saleid = t_Sale_MasterDto.saleid;
                        vm.sid = CommBusiness.SID;
                        vm.spid = CommBusiness.SPID;
                        vm.sellprice = item.SellPrice;
                        vm.productname = item.Name;
                        vm.refjobid = item.refjobid;
                        vm.amt = item.ActualPrice;
                        vm.discount = item.Discount;
                        vm.reftlid = item.reftlid;
                        vm.refid = item.refid;
                        vm.refname = item.refname;
                        vm.counterid = item.counterid;
                        vm.countername = item.countername;
                        vm.handcardid = item.handcardid;
                        vm.handcardno = item.handcardno;
                        vm.onlyid = item.onlyid;
                        vm.mpptbillid = item.mpptbillid;
                        vm.mpptflag = item.mpptflag;
                        vm.setmealbillid = item.setmealbillid;
                        vm.setmealinflag = item.setmealinflag;
                        vm.douyinflag = item.douyinflag;
                        vm.paytype = item.paytype;

                        t_Sale_MasterDto.SaleProductDtos.Add(vm);
                    }
                }
            }
                
            // The caller receives a master whose saleid and billno are not tied to saleMaster.
            return t_Sale_MasterDto;
        }
    }
}
