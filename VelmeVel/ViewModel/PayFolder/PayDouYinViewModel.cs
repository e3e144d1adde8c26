/*
 * Checks a group-buy voucher code that the user types in against the current sale, for one of
 * three platforms chosen by the constructor's enum. The OK command needs a non-empty code. It
 * queries the code through the API business object with a platform number, then sends the returned
 * voucher either to an amount-voucher check or to a product-voucher check, based on dytype. Both
 * checks read the shared RoomDetailsList and SaleMasterDto. The product path also changes that
 * list: it sets douyinflag 1 on lines and splits a line when the voucher covers only part of its
 * Count. On success the voucher goes into douYinFavourableModel with payamt set and the window
 * closes; each failure shows a message and returns -1.
 */
using AutoMapper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using VelmeVel.CommControls.CMessageBox;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using VelmeVel.View.PayFolder;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    public class PayDouYinViewModel : BaseViewModel
    {
        /// <summary>
        /// Built here instead of being passed in, so each view model instance queries through its
        /// own business object.
        /// </summary>
        private IApiDouYinPayBusiness apiDouYinPayBusiness = new ApiDouYinPayBusiness();
        private string m_Fno;

        public string Fno
        {
            get { return m_Fno; }
            set { m_Fno = value; RaisePropertyChanged("Fno"); }
        }
        private string m_Checksum;

        public string Checksum
        {
            get { return m_Checksum; }
            set { m_Checksum = value; RaisePropertyChanged("Checksum"); }
        }

        private decimal _totalAmount;

        /// <summary>
        /// Sale lines passed in by reference, so the flags, count changes and split lines added by
        /// the product path show up in the caller's collection.
        /// </summary>
        public ObservableCollection<RoomDetailsDto> RoomDetailsList { get; set; }
        /// <summary>
        /// Result for the caller; it is set only when a check returns 1, with payamt already filled
        /// in.
        /// </summary>
        public DouYinFavourableModel douYinFavourableModel { get; set; }
        private t_sale_masterDto SaleMasterDto;
        EnumTuanGoType enumType;

        public ICommand OKCommand
        {
            // A new RelayCommand is created on every read of the property.
            get { return new RelayCommand(ActionOKCommand); }
        }

        /// <summary>
        /// Only stores state and picks the title: Meituan and KuaiShou get their own titles, and
        /// every other enum value falls to the default title.
        /// </summary>
        public PayDouYinViewModel(EnumTuanGoType type,t_sale_masterDto saleMasterDto, ObservableCollection<RoomDetailsDto> roomDetailsList, decimal totalAmount)
        {
            this.RoomDetailsList = roomDetailsList;
            this._totalAmount = totalAmount;
            this.SaleMasterDto = saleMasterDto;
            this.enumType = type;
            switch (enumType)
            {
                case EnumTuanGoType.Meituan:
                    WinTitle = "美团团购核销";
                    break;
                case EnumTuanGoType.KuaiShou:
                    WinTitle = "快手团购核销";
                    break;
                default:
                    WinTitle = "抖音团购核销";
                    break;
            }
        }

        private void ActionOKCommand()
        {
            if (string.IsNullOrWhiteSpace(this.Fno))
            {
                CMessageBox.Show("请输入券号");
                return;
            }
            // The window closes only on a positive result; on -1 it stays open, since the check
            // has already shown its message.
            if (qeuryDouYinFavourable(Fno) > 0)
            {
                _OkcloseAction();
            }
        }

        /// <summary>
        /// 查询抖音优惠券
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private int qeuryDouYinFavourable(string data)
        {
            // Platform number for the API: Meituan 1, KuaiShou 3, anything else 0. It must stay in
            // step with the title switch in the constructor.
            int bType = 0;
            switch (enumType)
            {
                case EnumTuanGoType.Meituan:
                    bType = 1;
                    break;
                case EnumTuanGoType.KuaiShou:
                    bType = 3;
                    break;
                default:
                    bType = 0;
                    break;
            }
            BusinessResult result = apiDouYinPayBusiness.Query(data, true, bType);
            // A failed query shows the server's message and skips every local check.
            if (!result.Success)
            {
                
                CMessageBox.Show(result.Message);
                return -1;
            }
            DouYinFavourableModel favourable = (DouYinFavourableModel)result.Data;
            // Stores the raw typed code on the returned model before it is checked.
            favourable.inputtext = data;
            return CheckDouYinFavourable(favourable);
        }

        /// <summary>
        /// 检查抖音优惠券
        /// </summary>
        /// <param name="favourable"></param>
        /// <returns></returns>
        private int CheckDouYinFavourable(DouYinFavourableModel favourable)
        {
            if (favourable == null)
            {
                CMessageBox.Show(Constants.InvalidFavourable);
                return -1;
            }
            // A voucher with no certificates is rejected whatever its type.
            if (favourable.certificates == null || favourable.certificates.Length == 0)
            {
                CMessageBox.Show("" + favourable.businesstypeName + "唯一码无效，不允许使用");
                return -1;
            }
            // dytype 1 and 3 take the product path (3 is matched only against type 0 lines later
            // on), dytype 2 takes the amount path, and any other value is rejected.
            switch (favourable.dytype)
            {
                case 1:
                case 3:
                    return CheckDouYinFavourableByProduct(favourable);
                case 2:
                    return CheckDouYinFavourableByAmt(favourable);
                default:
                    CMessageBox.Show("此券非商品劵或代金劵");
                    return -1;
            }
        }

        /// <summary>
        /// 检查抖音代金券
        /// </summary>
        /// <param name="favourable"></param>
        /// <returns></returns>
        private int CheckDouYinFavourableByAmt(DouYinFavourableModel favourable)
        {
            if (favourable == null)
            {
                CMessageBox.Show(Constants.InvalidFavourable);
                return -1;
            }
            // The face value must be positive before any line is looked at.
            if (favourable.productprice <= 0)
            {
                CMessageBox.Show("此券面额无效");
                return -1;
            }
            // itemlimit 1 and 2 restrict by category or product, so both need a non-empty prolist.
            // itemlimit 3 is not checked here.
            if (favourable.itemlimit == 1)
            {
                if (favourable.prolist == null || favourable.prolist.Count() <= 0)
                {
                    CMessageBox.Show("此券限制的类别信息无效\r\n不能使用");
                    return -1;
                }
            }
            if (favourable.itemlimit == 2)
            {
                if (favourable.prolist == null || favourable.prolist.Count() <= 0)
                {
                    CMessageBox.Show("此券限制的商品信息无效\r\n不能使用");
                    return -1;
                }
            }
            // usescope is read as a string of digits: position 0 is the discount flag, 1 the gift
            // flag and 2 the member-card flag. "101" gives 1, 0, 1. A string of one character
            // gives all three as 0, and a non-digit at a read position makes Convert.ToInt16 throw
            // FormatException.
            string usescope = favourable.usescope;
            int discount = usescope.Length <= 1 ? 0 : Convert.ToInt16(usescope.Substring(0, 1));
            int gift = usescope.Length <= 1 ? 0 : Convert.ToInt16(usescope.Substring(1, 1));
            int card = usescope.Length <= 2 ? 0 : Convert.ToInt16(usescope.Substring(2, 1));
            if (card == 1)
            {
                // With the card flag set, the voucher is refused if a member-card payment is
                // already on the sale.
                if (SaleMasterDto.SalePaywayDtos.Where(c => c.payid == Constants.PAY_MEMBERCARD).Count() > 0)
                {
                    CMessageBox.Show("" + favourable.businesstypeName + "[" + favourable.code + "]\r\n不能与会员卡组合支付");
                    return -1;
                }
            }
            //是否发生了项目商品销售
            bool itemlimitFlagItem = false; ;
            bool itemlimitFlagProduct = false; ;
            bool itemlimitFlagProductandGift = false; 
            //限制部分项目或商品时，可抵扣合计计算
            decimal offsetAmt = 0;
            // Sums the ActualPrice of the lines the voucher may offset. For example, lines at 30
            // and 20 where the second has Discount 90 and the discount flag is 0 give offsetAmt
            // 30.
            foreach (RoomDetailsDto info in RoomDetailsList)
            {
                // Discounted lines (Discount not 100) count only when the discount flag is 1, and
                // lines with bxxpxxflag 3 count only when the gift flag is 1.
                if (info.Discount != 100 && discount != 1)
                {
                    continue;
                }
                if (info.bxxpxxflag == 3 && gift != 1)
                {
                    continue;
                }
                // itemlimit 1 keeps lines whose type is not 1, itemlimit 2 keeps lines whose type
                // is not 0, and any other itemlimit value besides 3 counts every line that got
                // past the flag filters.
                if (favourable.itemlimit == 1)
                {
                    if (info.type == 1) continue;
                    itemlimitFlagItem = true;
                }
                else if (favourable.itemlimit == 2)
                {
                    if (info.type == 0) continue;
                    itemlimitFlagProduct = true;
                }
                else if (favourable.itemlimit == 3)
                {
                    // The trimmed ids are written back into the sale lines, so they stay trimmed
                    // after this check.
                    info.projectId = info.projectId.Trim();
                    info.productId = info.productId.Trim();
                    // A line is kept when its projectId or productId matches a prolist itemid.
                    // When prolist is null the condition is false, so every line is kept.
                    if (favourable.prolist != null && !favourable.prolist.Any(c => c.itemid.Equals(info.projectId)) && !favourable.prolist.Any(c => c.itemid.Equals(info.productId)))
                    {
                        continue;
                    }
                    itemlimitFlagProductandGift = true;
                }
                offsetAmt += info.ActualPrice;
            }
            // The message shows the computed amount, which is 0 or less when nothing qualified.
            if (offsetAmt <= 0)
            {
                CMessageBox.Show("" + favourable.businesstypeName + "[" + favourable.code + "]\r\n，本单可抵金额【" + offsetAmt + "】元，\r\n不能使用此券！");
                return -1;
            }
            // Each itemlimit also needs at least one counted line of its own kind, tracked by the
            // three flags set in the loop.
            if (favourable.itemlimit == 1 && !itemlimitFlagItem)
            {
                CMessageBox.Show("" + favourable.businesstypeName + "[" + favourable.code + "]\r\n限制只能全部项目使用，\r\n不能使用此券！");
                return -1;
            }
            if (favourable.itemlimit == 2 && !itemlimitFlagProduct)
            {
                CMessageBox.Show("" + favourable.businesstypeName + "[" + favourable.code + "]\r\n限制只能全部商品使用，\r\n不能使用此券！");
                return -1;
            }
            if (favourable.itemlimit == 3 && !itemlimitFlagProductandGift)
            {
                CMessageBox.Show("" + favourable.businesstypeName + "[" + favourable.code + "]\r\n限制项目或商品使用，\r\n不能使用此券！");
                return -1;
            }
            this.douYinFavourableModel = favourable;
            // The amount to pay is dealprice, not offsetAmt or productprice.
            this.douYinFavourableModel.payamt = favourable.dealprice;
            return 1;
        }

        /// <summary>
        /// 检查抖音商品券
        /// </summary>
        /// <param name="favourable"></param>
        /// <returns></returns>
        private int CheckDouYinFavourableByProduct(DouYinFavourableModel favourable)
        {
            // Every group must have details, because matching and the selection dialog both work
            // on detail entries.
            if (favourable.prolist == null || favourable.prolist.Count <= 0)
            {
                CMessageBox.Show("此商品劵未设置团购商品分组prolist为空");
                return -1;
            }
            if (favourable.prolist.Any(c => c.detail == null || c.detail.Count <= 0))
            {
                if (favourable.dytype == 3)
                {
                    CMessageBox.Show("此商品劵有商品分组未设置团购项目");
                }
                else
                {
                    CMessageBox.Show("此商品劵有商品分组未设置团购商品");
                }
                return -1;
            }

            // Unpaid (paytype not 1), not yet claimed (douyinflag not 1) lines, with Count summed
            // per id: temp holds type 1 lines by productId and temp1 holds type 0 lines by
            // projectId. Two type 1 lines of product P with Count 2 and 1 give {P, 3}. Both are
            // deferred queries, so they read the list again each time Any runs.
            var temp = RoomDetailsList.Where(c => c.paytype != 1 && c.douyinflag != 1 && (c.type == 1)).GroupBy(x => x.productId).Select(g => new { productId = g.Key, qty = g.Sum(c => c.Count) });
            var temp1 = RoomDetailsList.Where(c => c.paytype != 1 && c.douyinflag != 1 && (c.type == 0)).GroupBy(x => x.projectId).Select(g => new { projectId = g.Key, qty = g.Sum(c => c.Count) });


            foreach (DouYinProdInfoModel prod in favourable.prolist)
            {
                foreach (DouYinProdInfoSignDetailModel detail in prod.detail)
                {
                    //商品券可以使用代金券的销售商品 
                    if (favourable.dytype != 3 && temp.Any(c => c.productId == detail.productid))
                    {
                        detail.SaleFlag = true;
                    }
                    else if (temp1.Any(c => c.projectId == detail.productid))
                    {
                        detail.SaleFlag = true;
                    }
                }
                prod.SaleDetailCount = prod.detail.Where(c => c.SaleFlag == true).Count();
                // A signtype 1 group with exactly one sold detail has that detail selected without
                // asking, so the dialog below is needed only when there is more than one.
                if (prod.signtype == 1 && prod.SaleDetailCount == 1)
                {
                    DouYinProdInfoSignDetailModel productInfo = prod.detail.FirstOrDefault(c => c.SaleFlag == true);
                    if (productInfo != null)
                    {
                        productInfo.IsSelected = true;
                    }
                }
            }

            // counptype must have at least two characters, or Substring throws. When its second
            // character is "1", the voucher can go on even if no group has a sold detail.
            var isNoPost = favourable.counptype.Substring(1, 1) == "0" && RoomDetailsList.Any(i => i.projectId != "00000000000000000001");
            if (!favourable.prolist.Any(c => c.SaleDetailCount > 0) && isNoPost)
            {
                CMessageBox.Show("本单未销售此劵团购的项目或商品");
                return -1;
            }


            if (favourable.prolist != null)
            {
                // The dialog is shown only for signtype 1 groups with several sold details; a
                // false result cancels before any line is changed. Below, only IsSelected details
                // are taken from signtype 1 groups.
                if (favourable.prolist.Any(c => c.signtype == 1 && c.SaleDetailCount > 1))
                {
                    Window win = new View.PayFolder.DouYinSelectProductView(favourable);//new 实例new 要展示的窗体;
                    win.Owner = OwnerWindow;
                    if (win.ShowDialog() == false)
                    {
                        return -1;
                    }
                }
            }


            // Every detail of a signtype 0 group is required, while a signtype 1 group adds only
            // its first selected detail. This list is used only for the quantity check below.
            var list = new List<DouYinProdInfoSignDetailModel>();
            foreach (var prod in favourable.prolist)
            {
                if (prod.detail != null && prod.detail.Count > 0)
                {
                    if (prod.signtype == 0)
                    {
                        list.AddRange(prod.detail);
                    }
                    else
                    {
                        var product = prod.detail.FirstOrDefault(c => c.IsSelected);
                        if (product != null)
                        {
                            list.Add(product);
                        }
                    }
                }
            }


            // It counts as a full sale only if every group has a sold detail, every signtype 0
            // group has all its details sold, and no required quantity is more than the sold
            // quantity.
            var isSale = true;
            if (favourable.prolist.Any(c => c.SaleDetailCount == 0))
            {
                isSale = false;
            }
            if (favourable.prolist.Any(c => c.signtype == 0 && c.SaleDetailCount < c.detail.Count()))
            {
                isSale = false;
            }
            if (isSale)
            {
                foreach (var prod in list.GroupBy(c => c.productid).Select(g => new { productid = g.Key, qty = g.Sum(c => c.qty) }))
                {
                    // For example, a voucher needing qty 2 of P while temp shows 1 sold makes it a
                    // partial sale.
                    if ((favourable.dytype != 3 && temp.Any(c => c.productId == prod.productid && c.qty < prod.qty)) || temp1.Any(c => c.projectId == prod.productid && c.qty < prod.qty))
                    {
                        isSale = false;
                        break;
                    }
                }
            }
            if (!isSale)
            {
                // Any answer other than Yes cancels, and the list has not been changed at that
                // point.
                if (CMessageBox.Show("此券团购的商品，本单仅销售一部分，是否继续核销？\r\n【是】核销，此券其它商品将失效；\r\n【否】不核销，可返回添加商品；", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return -1;
                }
            }
            // Must be taken before the final step runs, because that step sets douyinflag on
            // lines.
            var flaggedBefore = RoomDetailsList.Where(i => i.douyinflag == 1).ToList();
            if (douYinFavourableByProductFinal(favourable) < 0)
            {
                return -1;
            }
            this.douYinFavourableModel = favourable;
            if (isSale)
            {
                // A full sale pays the voucher's dealprice.
                this.douYinFavourableModel.payamt = favourable.dealprice;
            }
            else
            {
                // On a partial sale, the amount is the ActualPrice sum of only the lines this
                // voucher just marked with douyinflag 1.
                this.douYinFavourableModel.payamt = RoomDetailsList.Where(i => i.douyinflag == 1 && !flaggedBefore.Contains(i)).Sum(i => i.ActualPrice);
            }
            return 1;
        }

        /// <summary>
        /// Rebuilds the same required list as the caller, then uses up each detail's qty on
        /// matching unpaid, unclaimed lines with positive Count. Type 1 product lines are used
        /// first (unless dytype is 3), then type 0 project lines with whatever qty is left. Within
        /// each set, higher Price goes first and smaller Count breaks ties.
        /// </summary>
        private int douYinFavourableByProductFinal(DouYinFavourableModel favourable)
        {
            var list = new List<DouYinProdInfoSignDetailModel>();
            foreach (var prod in favourable.prolist)
            {
                if (prod.detail != null && prod.detail.Count > 0)
                {
                    if (prod.signtype == 0)
                    {
                        list.AddRange(prod.detail);
                    }
                    else
                    {
                        var product = prod.detail.FirstOrDefault(c => c.IsSelected);
                        if (product != null)
                        {
                            list.Add(product);
                        }
                    }
                }
            }

            foreach (var product in list)
            {
                decimal qty = product.qty;
                if (favourable.dytype != 3)
                {
                    // Adding a clone inside this loop does not disturb it, because
                    // OrderByDescending reads the whole filtered sequence into a buffer before it
                    // yields the first element.
                    foreach (var info in RoomDetailsList.Where(c => c.productId == product.productid && c.paytype != 1 && c.Count > 0 && c.douyinflag != 1 && c.type == 1).OrderByDescending(c => c.productId).ThenByDescending(c => c.Price).ThenBy(c => c.Count))
                    {
                        if (qty == 0)
                        {
                            break;
                        }
                        // A line that fits fully is claimed in place, and its Count is taken from
                        // the remaining qty.
                        if (info.Count <= qty)
                        {
                            info.douyinflag = 1;
                            info.verify_token = favourable.verify_token;
                            info.remark = info.remark + " " + favourable.name;
                            qty -= info.Count;
                        }
                        else
                        {
                            // Otherwise the line is split. With qty 2 and a line Count of 5, the
                            // original keeps 3 and a flagged clone with Count 2 is added. The
                            // original is recalculated before cloning, and memoaddprice is cleared
                            // only on the clone.
                            info.Count = info.Count - qty;
                            info.Calculate();
                            RoomDetailsDto info1 = info.DeepClone();
                            info1.Count = qty;
                            info1.douyinflag = 1;
                            info1.verify_token = favourable.verify_token;
                            info1.remark = info.remark + " " + favourable.name;
                            info1.memoaddprice = 0;
                            info1.Calculate();
                            RoomDetailsList.Add(info1);
                            qty = 0;
                        }
                    }
                }
                // Uses the qty left over from the product loop. For dytype 3 this is the only loop
                // that runs.
                foreach (var info in RoomDetailsList.Where(c => c.projectId == product.productid && c.paytype != 1 && c.Count > 0 && c.douyinflag != 1 && c.type == 0).OrderByDescending(c => c.projectId).ThenByDescending(c => c.Price).ThenBy(c => c.Count))
                {
                    if (qty == 0)
                    {
                        break;
                    }
                    if (info.Count <= qty)
                    {
                        info.douyinflag = 1;
                        info.verify_token = favourable.verify_token;
                        info.remark = info.remark + " " + favourable.name;
                        qty -= info.Count;
                    }
                    else
                    {
                        info.Count = info.Count - qty;
                        info.Calculate();
                        RoomDetailsDto info1 = info.DeepClone();
                        info1.Count = qty;
                        info1.douyinflag = 1;
                        info1.verify_token = favourable.verify_token;
                        info1.remark = info.remark + " " + favourable.name;
                        info1.memoaddprice = 0;
                        info1.Calculate();
                        RoomDetailsList.Add(info1);
                        qty = 0;
                    }
                }
            }

            // The same second character of counptype that allowed going on without sold goods also
            // lets this voucher claim one time line here.
            if (favourable.counptype.Substring(1, 1) == "1")
            {
                if (DateTime.TryParse(favourable.useendtime, out DateTime useEndTime) && DateTime.TryParse(favourable.endtime, out DateTime endTime) && DateTime.TryParse(favourable.usestarttime, out DateTime useStartTime) && DateTime.TryParse(favourable.starttime, out DateTime startTime))
                {
                    // The window is the date part of useendtime plus the time of day of endtime;
                    // the start is built the same way from usestarttime and starttime.
                    var configEnd = useEndTime.Date.Add(endTime.TimeOfDay);

                    var configStart = useStartTime.Date.Add(startTime.TimeOfDay);
                    if (configStart <= DateTime.Now && DateTime.Now <= configEnd)
                    {
                        if (favourable.counptime != 0)
                        {
                            // Claims only the first line with that project id whose StartDateTime
                            // to EndDateTime span in minutes equals counptime exactly; a counptime
                            // of 0 claims nothing.
                            RoomDetailsDto Obj = RoomDetailsList.FirstOrDefault(i => i.projectId == "00000000000000000001" && (((i.EndDateTime - i.StartDateTime).Value.TotalMinutes) == favourable.counptime));
                            if (Obj != null)
                            {
                                Obj.douyinflag = 1;
                                Obj.verify_token = favourable.verify_token;
                                Obj.remark = Obj.remark + " " + favourable.name;
                            }
                        }
                    }
                }
                else
                {
                    // If any of the four values does not parse, only a log entry is written and
                    // nothing is flagged, yet the method still returns 1.
                    Log4NetService.NotesToFile("日期转换失败，请检查输入的日期格式。");
                }
            }
            // Returns 1 whether or not any line or the time line was claimed.
            return 1;
        }
    }
}
