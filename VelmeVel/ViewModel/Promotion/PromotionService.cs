/*
 * Finds the promotions the bill qualifies for, lets the user choose one in a modal dialog, and
 * reprices the bill lines in place. It returns the same collection it was given. billtype 1 sets
 * promotional unit prices line by line. billtype 3 spreads a full-amount reduction over the lines
 * by a common factor and gives the rounding remainder to the last line. Member is returned through
 * outvipinto only when the dialog is confirmed.
 */
using VelmeVel.View.PayFolder;
using VelmeVel.ViewModel.PayFolder;
using VelmeVel.ViewModelHelper;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelmeVel.ViewModel.Promotion
{
    public static class PromotionService
    {
        /// <summary>
        /// 获取满足条件的促销，选择后应用到消费明细
        /// </summary>
        /// <param name="member"></param>
        /// <param name="detailList"></param>
        /// <param name="promotionList"></param>
        /// <param name="outvipinto"></param>
        /// <returns></returns>
        public static ObservableCollection<RoomDetailsDto> GetPresent(t_vip_infoDto member,ObservableCollection<RoomDetailsDto> detailList, List<PromotionDto> promotionList,out t_vip_infoDto outvipinto)
        {
            List<PromotionDto> promList = new List<PromotionDto>();
            // ToList copies the list but not the items, so the calculator sees the same line
            // objects.
            PromSuper prom = new PromFull2Money(member, detailList.ToList(), promotionList);
            prom.GetPromotion();
            // With no matching promotion no dialog is shown and the lines are returned unchanged.
            if (prom.OKPromotionList == null || prom.OKPromotionList.Count == 0)
            {
                outvipinto = null;
                return detailList;
            }
            promList.AddRange(prom.OKPromotionList);
            t_vip_infoDto vipinfo = null;

            PayPromotionView promView = new PayPromotionView(promList);
            BaseHelper.WindowTopmoust(promView);
            // Cancelling leaves every line untouched and outvipinto null.
            if ((bool)promView.ShowDialog())
            {
                PayPromotionViewModel vm = promView.DataContext as PayPromotionViewModel;
                vipinfo = vm.Member;
                Log4NetService.NotesToFile("选择了:"+vm.SelectPromotion.name);
                // Only billtype 1 and 3 are handled; any other value changes no line.
                switch (vm.SelectPromotion.billtype)
                {
                   case 1:
                        foreach (var item in detailList)
                        {
                            // Given lines and set-meal child lines are never repriced.
                            if (item.IsGiving||item.setmealinflag==1)//优惠明细、套餐子项目优惠
                                continue;
                            // For example, promotional price 8, Count 3 and SellPrice 10 give
                            // ActualPrice 24 and Discount 80.
                            ProductItem productItem = vm.SelectPromotion.productlist.FirstOrDefault(t => t.productid == item.productId);
                            if (productItem != null)
                            {
                                Log4NetService.NotesToFile("商品【" + item.Name + "】，促销前金额：" + item.ActualPrice + "，促销后金额：" + productItem.price * item.Count);
                                item.Price = productItem.price;
                                item.Discount = item.Price / item.SellPrice * 100;
                                item.ActualPrice = productItem.price * item.Count;
                                item.DiscountPrice = item.OriginalPrice - item.ActualPrice;

                                item.bxxpxxflag = 1;
                                item.mpptflag = 1;
                                item.mpptbillid = vm.SelectPromotion.billid;
                            }

                            // Checked after the product match, so a line matching both ends with
                            // the project price.
                            ProjectItem projectItem = vm.SelectPromotion.projectlist.FirstOrDefault(by => by.projectid == item.projectId);
                            if (projectItem != null)
                            {
                                // ctype "1" to "5" picks one of the project's price columns; any
                                // other value uses lprice.
                                switch (item.ctype)
                                {
                                    case "1":
                                        item.Price = projectItem.lprice;
                                        break;
                                    case "2":
                                        item.Price = projectItem.xprice;
                                        break;
                                    case "3":
                                        item.Price = projectItem.dprice;
                                        break;
                                    case "4":
                                        item.Price = projectItem.cprice;
                                        break;
                                    case "5":
                                        item.Price = projectItem.jprice;
                                        break;
                                    default:
                                        item.Price = projectItem.lprice;
                                        break;
                                }
                                Log4NetService.NotesToFile("项目【" + item.Name + "】，促销前金额：" + item.ActualPrice + "，促销后金额：" + item.Price 
                                    * item.Count);
                                item.Discount = item.Price / item.SellPrice * 100;
                                item.ActualPrice = item.Price * item.Count;
                                item.DiscountPrice = item.OriginalPrice - item.ActualPrice;

                                item.bxxpxxflag = 1;
                                item.mpptflag = 1;
                                item.mpptbillid = vm.SelectPromotion.billid;
                            }

                        }
                        break;
                   case 3:
                        // rstAmount is the reduction taken off the bill; zero or less changes
                        // nothing.
                        decimal rstAmount = (decimal)(new PromFull2Money(vm.SelectPromotion).GetResult(vm.SelectPromotion.CalcAmount,vm.SelectPromotion.Amount,vm.SelectPromotion.CalcQty));
                        if (rstAmount > 0)
                        {
                            decimal zeAmount = 0;
                            // The base total sums ActualPrice with or without a member, matching
                            // the factor later applied to each line's ActualPrice.
                            if (member == null)
                            {
                                zeAmount = vm.SelectPromotion.roomInfoDetailsDtos.Sum(c => c.ActualPrice);
                            }
                            else
                            {
                                zeAmount = vm.SelectPromotion.roomInfoDetailsDtos.Sum(c => c.ActualPrice);
                            }
                            
                            // For example, total 200 and reduction 30 give 170 to spread and a
                            // factor of 0.85.
                            decimal subAmount = zeAmount- rstAmount;
                            decimal dischargeCoefficient = Math.Round(subAmount / zeAmount, 6);//各商品共计要得出费用占比总额的系数

                            decimal usedAmount = 0;//已分摊的优惠后金额合计
                            decimal bcAmount = 0;//优惠后每项消费项目金额
                            // Entries are matched to bill lines by billid when type is 0 and by
                            // onlyid when type is 1.
                            for (int i = 0; i < vm.SelectPromotion.roomInfoDetailsDtos.Count; i++)
                            {
                                if (vm.SelectPromotion.roomInfoDetailsDtos[i].IsGiving || vm.SelectPromotion.roomInfoDetailsDtos[i].setmealinflag == 1)//优惠明细、套餐子项目优惠
                                    continue;

                                if (vm.SelectPromotion.roomInfoDetailsDtos[i].type == 0)
                                {
                                    RoomDetailsDto itemDetails = detailList.FirstOrDefault(c => c.billid == vm.SelectPromotion.roomInfoDetailsDtos[i].billid);
                                    if (itemDetails != null)
                                    {
                                        // For example, a 120 line at factor 0.85 becomes 102.00,
                                        // while the last entry takes 170 minus what was already
                                        // spread.
                                        bcAmount=Math.Round(itemDetails.ActualPrice * dischargeCoefficient,2);
                                        //如果是最后一次的优惠则用减出来的优惠额度来减，避免出现四舍五入的精度损失，导致结算情况对不上
                                        if (i== vm.SelectPromotion.roomInfoDetailsDtos.Count -1)
                                        {
                                            bcAmount = subAmount - usedAmount;
                                        }
                                        Log4NetService.NotesToFile("项目【" + itemDetails.Name + "】，促销前金额：" + itemDetails.ActualPrice + "，促销后金额：" + bcAmount);
                                        
                                        itemDetails.bxxpxxflag = 3;
                                        // Unit price is rounded to 6 places, while ActualPrice
                                        // keeps the exact spread amount.
                                        itemDetails.Price = Math.Round(bcAmount / itemDetails.Count,6);
                                        itemDetails.ActualPrice = bcAmount;
                                        // Here Discount is measured against OriginalPrice, whereas
                                        // billtype 1 measures it against SellPrice.
                                        itemDetails.Discount = bcAmount / itemDetails.OriginalPrice * 100;
                                        itemDetails.DiscountPrice = itemDetails.OriginalPrice - bcAmount;

                                        itemDetails.mpptflag = 1;
                                        itemDetails.mpptbillid = vm.SelectPromotion.billid;
                                        usedAmount += bcAmount;
                                    }

                                    
                                }
                                else if (vm.SelectPromotion.roomInfoDetailsDtos[i].type == 1)
                                {
                                    RoomDetailsDto itemDetails = detailList.FirstOrDefault(c => c.onlyid == vm.SelectPromotion.roomInfoDetailsDtos[i].onlyid);
                                    if (itemDetails != null)
                                    {
                                        bcAmount= Math.Round(itemDetails.ActualPrice * dischargeCoefficient, 2);
                                        //如果是最后一次的优惠则用减出来的优惠额度来减，避免出现四舍五入的精度损失，导致结算情况对不上
                                        if (i == vm.SelectPromotion.roomInfoDetailsDtos.Count - 1)
                                        {
                                            bcAmount = subAmount  - usedAmount;
                                        }
                                        Log4NetService.NotesToFile("商品【" + itemDetails.Name + "】，促销前金额：" + itemDetails.ActualPrice + "，促销后金额：" + bcAmount);
                                        itemDetails.bxxpxxflag = 3;
                                        itemDetails.Price = Math.Round(bcAmount / itemDetails.Count, 6);
                                        usedAmount += bcAmount;
                                        
                                        itemDetails.Discount = bcAmount / itemDetails.OriginalPrice * 100;
                                        itemDetails.DiscountPrice = itemDetails.OriginalPrice - bcAmount;

                                        itemDetails.mpptflag = 1;
                                        itemDetails.mpptbillid = vm.SelectPromotion.billid;
                                    }

                                    
                                }
                            }
                        }

                        break;
                }
            }
            // outvipinto is null when no promotion applied or the dialog was cancelled.
            outvipinto = vipinfo;
            return detailList;
        }
    }
}
