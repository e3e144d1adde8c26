/*
 * Applies a chosen discount package to the selected rows of a pay screen's order, and handles the
 * member, printing and hand-card steps around checkout. UpdateOrderDetails first checks the
 * member's balance rule. It then reprices each selected row from the package's product or project
 * details, enforces the cashier's minimum discount, and finishes by summing DiscountAmount and
 * calling Calculate. ResetDiscount is its fallback, reloading the package list and selecting the
 * "0" entry. Pre-printing builds the order with CreateOrder before handing saleMaster to the print
 * business. bCanPay walks a sale's hand cards, prompting for each to be read and cleared, and
 * records handled cards in CommBusiness.AllClearCardList so they are not asked for again.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.ViewModel.PayFolder
{
    public partial class PayViewModel : BaseViewModel
    {
        #region 业务逻辑模块
        /// <summary>
        /// 处理折扣
        /// </summary>
        private void UpdateOrderDetails(string discountbillid)
        {
            // With no rows there is nothing to price, so the method returns silently without
            // touching any totals.
            if (this.RoomDetailsList == null || !this.RoomDetailsList.Any())
                return;

            // At least one row must be selected, because only selected rows are repriced below.
            if (!this.RoomDetailsList.Where(i => i.IsSelected).Any())
            {
                CMessageBox.Show("请先选择要折扣的订单信息");
                return;
            }
            //检查会员折扣策略
            if (Member != null)
            {
                // The member type's discountflag decides whether the balance allows a discount: 2
                // needs a positive balance, 3 needs zero or less, and 4 needs a balance at least
                // equal to ActualPrice. Any other value applies no balance check.
                var memberType = this.memberBusiness.QueryMemberTypeByTypeId(Member.typeid);
                //根据读取的策略类型进行判断
                if (memberType.discountflag == 2)
                {
                    if (Member.nowmoney <= 0)
                    {
                        CMessageBox.Show("会员当前余额不足无法享受折扣，请到后台设置");
                        return;
                    }
                    
                }
                else if (memberType.discountflag == 3)
                {
                    if (Member.nowmoney > 0)
                    {
                        CMessageBox.Show("会员无余额才能享受折扣，请到后台设置");
                        return;
                    } 
                }
                else if (memberType.discountflag == 4)
                {
                    // Example: ActualPrice 300 with nowmoney 250 stops here, while nowmoney 300
                    // passes.
                    if (Member.nowmoney < ActualPrice)
                    {
                        CMessageBox.Show("会员余额大于单据金额享受，请到后台设置");
                        return;
                    }
                }
            }

            //获取折扣方案
            var discount = this.discountBusiness.GetDiscountPackageByBillId(discountbillid);
            // A null package comes back for the "0" no-discount entry as well as for an unmatched
            // id. Restoration here runs only when some row, selected or not, has memoaddprice
            // above zero. Otherwise control falls through to the main loop, whose branches handle
            // a null package themselves.
            if (discount == null)
            {
                //恢复售价
                if (this.RoomDetailsList.Where(i => i.memoaddprice > 0).Any())
                {
                    foreach (var item in this.RoomDetailsList.Where(i => i.IsSelected))
                    {
                        // Set-meal rows are rebuilt from Price and other rows from SellPrice, with
                        // memoaddprice added back in both cases. Example: Count 2, SellPrice 30
                        // and memoaddprice 5 give ActualPrice 65.
                        if (item.setmealinflag == 1)
                        {
                            item.ActualPrice = item.Count * item.Price + item.memoaddprice;
                        }
                        else
                        {
                            item.ActualPrice = item.Count * item.SellPrice + item.memoaddprice;
                        }

                        item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                        // 100 means no discount. Price is reset to SellPrice only after
                        // ActualPrice was computed, so a set-meal row's total used its previous
                        // Price.
                        item.Discount = 100;
                        item.Price = item.SellPrice;
                    }
                    // Returning here leaves DiscountAmount, MaLingAmount and
                    // calingAmountSalePaywayList as they were.
                    this.Calculate();
                    return;
                }
            }

            // These logs serialize the package and the selected rows before any repricing, and
            // they pair with the after-log at the end.
            Log4NetService.NotesToFile($"选择了折扣方案:{discount?.name}");
            Log4NetService.NotesToFile($"折扣详情:{Newtonsoft.Json.JsonConvert.SerializeObject(discount)}");
            Log4NetService.NotesToFile($"折扣前信息{Newtonsoft.Json.JsonConvert.SerializeObject(this.RoomDetailsList.Where(i => i.IsSelected))}");

            // Rows are repriced in place. OriginalPrice is never changed here, so DiscountPrice is
            // always measured from it.
            foreach (var item in this.RoomDetailsList.Where(i => i.IsSelected))
            {
                // Gift rows, rows whose paytype is not 0, and set-meal rows (setmealinflag 1) keep
                // their current prices.
                if (!item.IsGiving && item.paytype == 0)
                {
                    if (item.setmealinflag != 1)
                    {
                        //判断是否限制折扣
                        if (discountbillid != "0" && !String.IsNullOrWhiteSpace(discountbillid))
                        {
                            // Products are checked before projects, so a row carrying both ids is
                            // priced as a product.
                            if (!string.IsNullOrWhiteSpace(item.productId))
                            {
                                // A product missing from the package's product list, or a row with
                                // dscflag 0, is charged the full SellPrice.
                                var pro = discount?.discountdetailproductList?.FirstOrDefault(i => i.productid == item.productId);
                                //判断是否商品
                                if (pro == null)
                                {
                                    item.ActualPrice = item.Count * item.SellPrice;
                                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                    item.Discount = 100;
                                    item.Price = item.SellPrice;
                                }
                                else if (item.dscflag == 0)
                                {
                                    item.ActualPrice = item.Count * item.SellPrice;
                                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                    item.Discount = 100;
                                    item.Price = item.SellPrice;
                                }
                                else if (discount.dtype == 1)
                                {
                                    // With dtype 1 the package gives a fixed unit price. Discount
                                    // is the new total as a percentage of OriginalPrice, set to 0
                                    // when OriginalPrice is 0 to avoid dividing by zero. Example:
                                    // pro.price 30, Count 2 and OriginalPrice 100 give ActualPrice
                                    // 60, DiscountPrice 40 and Discount 60.
                                    if (item.OriginalPrice == 0)
                                    {
                                        item.ActualPrice = pro.price * item.Count;
                                        item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                        item.Discount = 0;
                                        item.Price = pro.price;
                                    }
                                    else
                                    {
                                        item.ActualPrice = pro.price * item.Count;
                                        item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                        item.Discount = item.OriginalPrice == 0 ? 0 : Math.Round((item.ActualPrice / item.OriginalPrice) * 100, 2);
                                        item.Price = pro.price;
                                    }
                                }
                                else
                                {
                                    // Otherwise pro.discount is a percentage of SellPrice, and the
                                    // total and unit price are rounded separately. Example:
                                    // SellPrice 50, pro.discount 80 and Count 2 give ActualPrice
                                    // 80 and Price 40; with OriginalPrice 100, DiscountPrice is
                                    // 20.
                                    item.ActualPrice = Math.Round(item.SellPrice * pro.discount / 100 * item.Count, 2);
                                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                    item.Discount = pro.discount;
                                    item.Price = Math.Round(item.SellPrice * pro.discount / 100, 2);
                                }

                            }
                            else if (!string.IsNullOrWhiteSpace(item.projectId))
                            {
                                // Projects are matched in the package's project list. An unmatched
                                // project is either the service-fee row checked below or is
                                // charged at SellPrice.
                                var pro = discount?.discountdetailprojectList?.FirstOrDefault(i => i.projectid == item.projectId);
                                if (pro == null)
                                {
                                    //判断是否服务费
                                    if (item.projectId == "00000000000000000001")
                                    {
                                        // A jsfdiscount other than 100 reprices the service fee by
                                        // that percentage; for example, SellPrice 20 at 50 gives a
                                        // unit price of 10. When SellPrice is 0, Discount keeps
                                        // its earlier value.
                                        if (discount != null && discount.jsfdiscount != 100)
                                        {
                                            //重新计算服务费
                                            decimal prcie = Math.Round(item.SellPrice * discount.jsfdiscount / 100, 2);
                                            if (item.paytype == 3)
                                            {
                                                item.paytype = 0;
                                                var cNumDtoModel = CardNumList.FirstOrDefault(i => i.projectid == item.projectId);
                                                if (cNumDtoModel != null)
                                                {
                                                    CardNumList.Remove(cNumDtoModel);
                                                }
                                            }

                                            item.ActualPrice = prcie * item.Count;
                                            item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                            if (item.SellPrice != 0)
                                            {
                                                item.Discount = discount.jsfdiscount;
                                            }
                                            item.Price = prcie;
                                        }
                                        else
                                        {
                                            // When jsfdiscount is 100 or there is no package, a
                                            // walk-in pays SellPrice, while a member's type can
                                            // supply roomfeedis as a percentage.
                                            if (Member == null)
                                            {
                                                item.ActualPrice = item.Count * item.SellPrice;
                                                item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                                item.Discount = 100;
                                                item.Price = item.SellPrice;
                                            }
                                            else
                                            {
                                                var memberType = this.memberBusiness.QueryMemberTypeByTypeId(Member.typeid);
                                                //优惠了0项目且等级有折扣
                                                if (!String.IsNullOrWhiteSpace(memberType.roomfeedis))
                                                {
                                                    // roomfeedis is parsed as a decimal percentage of
                                                    // OriginalPrice. For example, OriginalPrice 200 with
                                                    // "90" gives ActualPrice 180, DiscountPrice 20 and
                                                    // Discount 90. Price is not changed on this path.
                                                    item.ActualPrice = Math.Round(item.OriginalPrice * Convert.ToDecimal(memberType.roomfeedis) / 100, 2);
                                                    item.DiscountPrice = Math.Round(item.OriginalPrice - item.OriginalPrice * Convert.ToDecimal(memberType.roomfeedis) / 100, 2);
                                                    item.Discount = Convert.ToDecimal(memberType.roomfeedis);
                                                }
                                                else
                                                {
                                                    // An empty roomfeedis leaves the fee at
                                                    // OriginalPrice with no discount.
                                                    item.ActualPrice = item.OriginalPrice;
                                                    item.DiscountPrice = 0;
                                                    item.Discount = 100;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        item.ActualPrice = item.Count * item.SellPrice;
                                        item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                        item.Discount = 100;
                                        item.Price = item.SellPrice;
                                    }
                                }
                                else if (discount.dtype == 1)
                                {
                                    // With dtype 1 the unit price comes from one of the project
                                    // detail's price fields, chosen by item.ctype, with "0" and
                                    // "1" sharing lprice. An unrecognised ctype leaves prcie at 0,
                                    // so the row totals 0.
                                    decimal prcie = 0;
                                    switch (item.ctype)
                                    {
                                        case "0":
                                            prcie = pro.lprice;
                                            break;
                                        case "1":
                                            prcie = pro.lprice;
                                            break;
                                        case "2":
                                            prcie = pro.xprice;
                                            break;
                                        case "3":
                                            prcie = pro.dprice;
                                            break;
                                        case "4":
                                            prcie = pro.cprice;
                                            break;
                                        case "5":
                                            prcie = pro.jprice;
                                            break;
                                        default:
                                            break;
                                    }
                                    if (item.paytype == 3)
                                    {
                                        item.paytype = 0;
                                        var cNumDtoModel = CardNumList.FirstOrDefault(i => i.projectid == item.projectId);
                                        if (cNumDtoModel != null)
                                        {
                                            CardNumList.Remove(cNumDtoModel);
                                        }
                                    }

                                    item.ActualPrice = prcie * item.Count;
                                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                    if (item.SellPrice != 0)
                                    {
                                        // Discount is the fixed price as a percentage of
                                        // SellPrice; for example, prcie 45 against SellPrice 60
                                        // gives 75.
                                        item.Discount = Math.Round(prcie / item.SellPrice * 100, 2);
                                    }
                                    item.Price = prcie;
                                }
                                else
                                {
                                    // Percentage projects round the unit price first and then
                                    // multiply. For example, SellPrice 33.33 at 90 gives 29.997,
                                    // which rounds to 30.00 per unit.
                                    decimal prcie = Math.Round(item.SellPrice * pro.discount / 100, 2);
                                    if (item.paytype == 3)
                                    {
                                        item.paytype = 0;
                                        var cNumDtoModel = CardNumList.FirstOrDefault(i => i.projectid == item.projectId);
                                        if (cNumDtoModel != null)
                                        {
                                            CardNumList.Remove(cNumDtoModel);
                                        }
                                    }
                                    item.ActualPrice = prcie * item.Count;
                                    item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                                    if (item.SellPrice != 0)
                                    {
                                        item.Discount = pro.discount;
                                    }
                                    item.Price = prcie;
                                }
                            }
                            // The cashier floor SysUserModel.dsc is checked after each row is
                            // priced, so a row under the floor stops the loop. The package list is
                            // then reset and the method returns before DiscountAmount and
                            // Calculate run. Rows with neither a product nor a project id are
                            // still checked against their existing Discount.
                            if (item.Discount < CommBusiness.systemParam.SysUserModel.dsc && Member == null)
                            {
                                CMessageBox.Show($"当前收银员最低折扣{CommBusiness.systemParam.SysUserModel.dsc}%,请到后台设置商品折扣");
                                this.ResetDiscount();
                                return;
                            }
                            // For a member, a row under the floor is allowed only when the chosen
                            // package is the member type's own discounttypeid. A null member type
                            // also lets the row pass.
                            if (item.Discount < CommBusiness.systemParam.SysUserModel.dsc && Member != null)
                            {
                                var memberType = this.memberBusiness.QueryMemberTypeByTypeId(Member.typeid);
                                if (memberType != null && memberType.discounttypeid != discountbillid)
                                {
                                    CMessageBox.Show($"当前收银员最低折扣{CommBusiness.systemParam.SysUserModel.dsc}%,请到后台设置商品折扣");
                                    this.ResetDiscount();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // The "0" entry or a blank id prices every eligible row at SellPrice
                            // with no discount.
                            item.ActualPrice = item.Count * item.SellPrice;
                            item.DiscountPrice = item.OriginalPrice - item.ActualPrice;
                            item.Discount = 100;
                            item.Price = item.SellPrice;
                        }
                    }
                }
            }
            // DiscountAmount sums DiscountPrice over selected rows only, including skipped rows
            // whose values were left as before.
            this.DiscountAmount = this.RoomDetailsList.Where(i => i.IsSelected).Sum(i => i.DiscountPrice);
            Log4NetService.NotesToFile($"折扣后信息{Newtonsoft.Json.JsonConvert.SerializeObject(this.RoomDetailsList.Where(i => i.IsSelected))}");
            // MaLingAmount is zeroed and calingAmountSalePaywayList is cleared before Calculate,
            // so amounts based on the old totals are dropped.
            this.MaLingAmount = 0;
            calingAmountSalePaywayList?.Clear();
            this.Calculate();
        }
   

   

        /// <summary>
        /// Reloads the packages from discountBusiness, puts a "0" entry first and selects it.
        /// UpdateOrderDetails treats "0" as no discount.
        /// </summary>
        private void ResetDiscount()
        {
            //获取折扣方案
            this.SourceDiscountPackageList = discountBusiness.GetDiscountPackageList();
            this.SourceDiscountPackageList.Insert(0, new t_discount_masterDto() { billid = "0", name = "不使用折扣" });
            this.DiscountPackageList = this.SourceDiscountPackageList.ToObservableCollection<object>();
            this.SelectDiscountBillid = "0";
        }
        #endregion

        #region 实体操作
        /// <summary>
        /// 会员开卡
        /// </summary>
        private void ActionMemberOperCardCommand()
        {
            // Opening a card requires the system to be online; when offline, the shared warning is
            // shown and no window opens.
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            // The view receives null and is shown modally with OwnerWindow as owner, so this
            // command blocks until the dialog closes.
            Window mamberOpenCardView = new VelmeVel.View.MemberManageFolder.MamberOpenCardView(null);
            mamberOpenCardView.Owner = this.OwnerWindow;
            mamberOpenCardView.WindowTopmoust();
            mamberOpenCardView.ShowDialog();
        }

        /// <summary>
        /// 会员充值界面
        /// </summary>
        private void ActionMemberRechargeCommand()
        {
            // Recharging has the same online requirement as opening a card.
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning);
                return;
            }
            VelmeVel.View.MemberManageFolder.MemberRechargeView memberRechargeView = new VelmeVel.View.MemberManageFolder.MemberRechargeView(Member);
            memberRechargeView.Owner = this.OwnerWindow;
            memberRechargeView.WindowTopmoust();
            bool? b = memberRechargeView.ShowDialog();
            // Only a confirmed dialog (true) updates Member; cancelling or closing leaves it
            // unchanged.
            if (b == true)
            {
                VelmeVel.ViewModel.MemberManageFolder.MemberRechargeViewModel memberRechargeViewModel = memberRechargeView.DataContext as VelmeVel.ViewModel.MemberManageFolder.MemberRechargeViewModel;
                // The current typename is saved and copied onto the member returned by the
                // recharge view model, which then replaces Member.
                var typeName = Member.typename;
                Member = memberRechargeViewModel.CurrentMember;
                Member.typename = typeName;
            }
        }
        #endregion
        /// <summary>
        /// 打印设置
        /// </summary>
        private void ActionPrintClickCommand()
        {
            // Passes PrintPT to paramBusiness.UpdateMemoryParameter; nothing else is refreshed
            // here.
            paramBusiness.UpdateMemoryParameter(this.PrintPT);
        }

        /// <summary>
        /// 打印设置客鞋
        /// </summary>
        private void ActionShoePrintClickCommand()
        {
            // Follows the same pattern for shoe printing, passing ShoePrintPT to
            // UpdateShoeParameter.
            paramBusiness.UpdateShoeParameter(this.ShoePrintPT);
        }

        /// <summary>
        /// 预打印
        /// </summary>
        private void ActionPrePrintCommand()
        {
            // Null or empty rows show a message and nothing is printed.
            if (this.RoomDetailsList == null || this.RoomDetailsList.Count == 0)
            {
                CMessageBox.Show("当前没有可预打印的信息");
                return;
            }

            // CreateOrder runs with ReceivedAmount before saleMaster is read below for its vipid,
            // pay ways and printing.
            CreateOrder(ReceivedAmount);
            t_vip_infoDto vipinfo = new t_vip_infoDto();
            // The member balance is refreshed through QueryPrnVIPByID. If that returns null,
            // vipinfo becomes null and Member.nowmoney is kept.
            if (this.Member != null)
            {
                vipinfo = memberBusiness.QueryPrnVIPByID(this.Member.vipid);
                if (vipinfo != null)
                {
                    this.Member.nowmoney = vipinfo.nowmoney;
                }
            }


            // Prints one copy, flagged as a pre-print and not a reprint.
            PrnSendModelDto prnModel = new PrnSendModelDto();
            prnModel.PrnTicketNums = 1;
            prnModel.TicketRePrint = false;
            prnModel.TicketPrePrint = true;

            var m = vipinfo ?? new t_vip_infoDto();
            m.CardNumList = this.CardNumList?.ToList();
            t_vip_infoDto printVipinfo = this.Member;
            // When saleMaster carries a vipid different from the current member's, that member's
            // details are printed instead, provided the lookup finds them. A blank vipid keeps the
            // current member.
            if (printVipinfo != null)
            {
                if (!string.IsNullOrWhiteSpace(this.saleMaster.vipid) && !this.saleMaster.vipid.Equals(printVipinfo.vipid))
                {
                    t_vip_infoDto newVipinfo = memberBusiness.QueryPrnVIPByID(this.saleMaster.vipid);
                    if (newVipinfo != null)
                        printVipinfo = newVipinfo;
                }
            }

            // The cash drawer is opened before printing if any pay way of saleMaster has
            // opencashflag 1.
            if (this.saleMaster.SalePaywayDtos.Where(c=>c.opencashflag==1).Count() > 0)
            {
                Log4NetService.NotesToFile("预打印小票开钱箱...");
                ICashBoxBusiness cashBoxBus = new ComBusinessLayer.BaseBusiness.CashBoxBusiness();
                cashBoxBus.PushCashBoxHandle();
            }
            // PrnTickInfoThread receives saleMaster, CardNumList converted to a list, the chosen
            // member and the shared print parameters.
            prnModelBusiness.PrnTickInfoThread(this.saleMaster, this.CardNumList?.ToList(), printVipinfo, CommBusiness.sysPrnParam, prnModel);
        }


        /// <summary>
        /// 读取会员卡手牌
        /// </summary>
        private bool bCanPay(List<string> TmpSaleHandcardDtos)
        {
            // cando starts true and no path sets it false, so the method returns true whenever it
            // finishes, including after an exception.
            bool cando = true, dobool = true;
            try
            {
                // Hand-card clearing runs only when CommBusiness.HandKey is above zero and the
                // list has entries.
                if (CommBusiness.HandKey > 0)
                {
                    //提交注销请求
                    if (TmpSaleHandcardDtos != null && TmpSaleHandcardDtos.Count() > 0)
                    {
                        var HandList = handBusiness.GetHandList();

                        // With bAutoRegAndSettle "1", cards in HasClearCardList are moved into
                        // AllClearCardList and the first list is emptied, so those cards are not
                        // prompted for below.
                        if (CommBusiness.systemParam.bAutoRegAndSettle == "1" && CommBusiness.HasClearCardList != null)
                        {
                            foreach (string cardno in CommBusiness.HasClearCardList)
                            {
                                CommBusiness.AllClearCardList.Add(cardno);
                            }
                            CommBusiness.HasClearCardList.Clear();
                        }

                        foreach (var itmp in TmpSaleHandcardDtos)
                        {
                            Log4NetService.NotesToFile($"准备注销的手牌：{itmp}");
                        }
                        // Each card not yet in AllClearCardList is prompted for in a loop. The
                        // loop ends only when the card is cleared or the operator chooses to
                        // continue, and every exit adds the card to AllClearCardList.
                        foreach (string s in TmpSaleHandcardDtos)
                        {
                            if (CommBusiness.AllClearCardList.IndexOf(s) < 0)
                            {
                                dobool = true;
                                while (dobool)
                                {
                                    CMessageBox.Show("请放入" + s + "的手牌！");
                                    // ReadLock returns a pointer to an ANSI string holding the
                                    // read number, and a blank result counts as a read failure.
                                    IntPtr tmpPtr = DelphiCallDll.ReadLock(CommBusiness.HandLockBand);//读卡
                                    var stmpcardno = Marshal.PtrToStringAnsi(tmpPtr);
                                    Log4NetService.NotesToFile($"读到的卡号：{stmpcardno}");
                                    if (!string.IsNullOrWhiteSpace(stmpcardno))
                                    {
                                        // The read value may match either locknum or handcardno,
                                        // and the matched hand must belong to the card s being
                                        // asked for.
                                        var orderhand = HandList.FirstOrDefault(i => i.locknum == stmpcardno || i.handcardno == stmpcardno);
                                        if (orderhand?.handcardno == s)
                                        {
                                            string sLockNo = "";
                                            var handcardDto = HandList.FirstOrDefault(i => i.locknum == stmpcardno || i.handcardno == stmpcardno);
                                            if (handcardDto != null)
                                            {
                                                // ClearLock needs the lock number from
                                                // GetLockNoByHandCardID. If no hand matched, sLockNo
                                                // stays empty.
                                                sLockNo = CommBusiness.GetLockNoByHandCardID(handcardDto.handcardid);
                                            }
                                            //清除记录
                                            if (DelphiCallDll.ClearLock(CommBusiness.HandLockBand, sLockNo) != 0)
                                            {
                                                // A nonzero ClearLock result is a failure. Yes
                                                // records the card and moves on, while No re-prompts
                                                // for the same card.
                                                if (CMessageBox.ShowAnswer("销卡失败，确定继续结算吗？", WinTitle, CMessageBoxButton.YesNO, 15) == CMessageBoxResult.Yes)
                                                {
                                                    CommBusiness.AllClearCardList.Add(s);
                                                    dobool = false;
                                                    break;
                                                }
                                                continue;
                                            }
                                            CommBusiness.AllClearCardList.Add(s);
                                            dobool = false;
                                            break;
                                        }
                                        else
                                        {
                                            // A wrong card asks whether to continue, and No loops
                                            // back to the prompt for the same card.
                                            if (CMessageBox.ShowAnswer("此卡不是" + s + "的手牌卡，确定继续结算吗？", WinTitle, CMessageBoxButton.YesNO, 15) == CMessageBoxResult.Yes)
                                            {
                                                CommBusiness.AllClearCardList.Add(s);
                                                dobool = false;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A failed read offers the same choice, and No prompts for
                                        // the card again.
                                        if (CMessageBox.ShowAnswer("读卡失败，确定继续结算吗？", WinTitle, CMessageBoxButton.YesNO, 15) == CMessageBoxResult.Yes)
                                        {
                                            CommBusiness.AllClearCardList.Add(s);
                                            dobool = false;
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        cando = true;
                    }
                }
            }
            catch
            {
                // Any exception ends the checks and still reports true; cards recorded so far stay
                // in AllClearCardList.
                cando = true;
            }
            return cando;
        }

    }
}
