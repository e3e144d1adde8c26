/*
 * Checks a member's bill against a list of full-reduction promotions and works out the reduction
 * for one chosen promotion. The three-argument constructor stores the member and promotion list,
 * snapshots the current time, date, weekday and day of month through LoadProm, and keeps a
 * deep-cloned copy of the bill lines. GetPromByALL uses those snapshots to keep the promotions
 * that apply now, attaches the matching bill lines and totals to each, and collects them in
 * OKPromotionList. The single-argument constructor sets only Promotion, and GetResult reads just
 * that field and its own arguments to turn an amount or quantity into a reduction.
 */
using System;
using System.Collections.Generic;
using Models.DtoModels;
using System.Linq;
using AutoMapper;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Messaging;
using System.Reflection;
using VelmeVel.CommControls.CMessageBox;
using SeviceLayer;

namespace VelmeVel.ViewModel.Promotion
{
    public class PromFull2Money : PromSuper
    {
        /// <summary>
        /// 选择的满免券信息
        /// </summary>
        public PromotionDto Promotion;

        /// <summary>
        /// LoadProm runs before DetailList is assigned, which works because it reads only Member,
        /// and Member is already set by then.
        /// </summary>
        public PromFull2Money(t_vip_infoDto member, List<RoomDetailsDto> dlist, List<PromotionDto> promotionList)
        {
            PromBillType = 3;
            Member = member;
            PromMaster = promotionList;
            LoadProm();
            DetailList = dlist.DeepClone();

            
        }

        public PromFull2Money(PromotionDto info)
        {
            Promotion = info;
        }

        /// <summary>
        /// Stores the clock values once in the Current* fields, so every promotion in GetPromByALL
        /// is tested against the same stored values rather than a fresh clock read. Calling it
        /// again refreshes them and replaces OKPromotionList and ProdPromProductList with empty
        /// lists.
        /// </summary>
        public void LoadProm()
        {
            OKPromotionList = new List<PromotionDto>();
            ProdPromProductList = new List<string>();
            PromVipTypeID = GetVipTypeID();
            CurrentPromTime = GetPromTime();
            CurrentPromDate = GetPromDate();
            CurrentWeek = GetPromWeekDay();
            CurrentDay = GetPromDay();
            HasMember = Member == null ? false : true;
        }

        /// <summary>
        /// 取得当前时间
        /// </summary>
        /// <returns></returns>
        public DateTime GetPromTime()
        {
            // Keeps only the hour and minute on a fixed 1970-01-01 date, so the stored value has
            // no link to today's date. For example, 14:37:52 becomes 1970-01-01 14:37:00.
            return new DateTime(1970, 1, 1, DateTime.Now.Hour, DateTime.Now.Minute, 0);
        }

        /// <summary>
        /// 取得当前日期
        /// </summary>
        /// <returns></returns>
        public DateTime GetPromDate()
        {
            // Truncated to midnight of today, so the inclusive startdate/enddate test compares
            // days and not times of day.
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
        }

        /// <summary>
        /// 取得当前星期
        /// </summary>
        /// <returns></returns>
        public int GetPromWeekDay()
        {
            // DayOfWeek counts Sunday as 0 through Saturday as 6. Moving Sunday to 7 gives 1 for
            // Monday through 7 for Sunday, which GetPromByALL uses as a 1-based index into
            // effectday. For example, Sunday gives 7, so the check reads Substring(6, 1).
            var week = Convert.ToInt16(DateTime.Now.DayOfWeek);
            if (week == 0)
            {
                week = 7;
            }
            return week;

        }

        /// <summary>
        /// 取得当前日子
        /// </summary>
        /// <returns></returns>
        public int GetPromDay()
        {
            // Returns 1 to 31. For effectflag 2, Substring(CurrentDay - 1, 1) throws if effectday
            // is shorter than today's day number.
            return DateTime.Now.Day;
        }
        public string GetVipTypeID()
        {
            // Without a member the type id is an empty string rather than null.
            if (Member != null)
            {
                return Member.typeid;
            }
            else
                return "";
        }

        /// <summary>
        /// 取得订单优惠
        /// </summary>
        public override void GetPromByALL()
        {
            // These are totals over the whole bill. They drive the tier threshold and Amount,
            // while CalcAmount and CalcQty below cover only the matched lines.
            var saleAmt = DetailList.Sum(c => c.ActualPrice);
            var saleQty = DetailList.Sum(c => c.Count);
            //优惠列表
            var tPromotionMasterInfos = PromMaster
                .Where(i => CurrentPromDate >= i.startdate && CurrentPromDate <= i.enddate
                            && i.timelist.Any(j => CurrentPromTime >= j.starttime && CurrentPromTime <= j.endtime)
                            && (i.effectflag == 1 && i.effectday.Substring(CurrentWeek - 1, 1) == "1" ||
                                i.effectflag == 2 && i.effectday.Substring(CurrentDay - 1, 1) == "1")
                            && i.billtype != 2
                            && i.pcflag == 1)
                .ToList();
            // The query keeps a promotion only when all of these hold: today lies within
            // startdate..enddate inclusive; some timelist slot contains the current time; billtype
            // is not 2; pcflag is 1; and either effectflag 1 has '1' at the weekday position or
            // effectflag 2 has '1' at the day-of-month position. Any other effectflag fails. For
            // example, effectflag 1 with effectday "1111100" passes Monday to Friday only.
            foreach (var info in tPromotionMasterInfos)
            {
                // Only billtype 3 needs the bill total (or quantity, for expendflag 2) to reach
                // some tier's meamt. Other bill types pass whatever the amount.
                if (info.fulldecrementlist.Any(i => info.expendflag == 2 ? saleQty >= i.meamt : saleAmt >= i.meamt) || info.billtype != 3)
                {
                    // A promotion with neither a project list nor a product list applies to every
                    // bill line. AddRange appends to whatever roomInfoDetailsDtos already holds.
                    if (info.projectlist.Count == 0 && info.productlist.Count == 0)
                    {
                        info.roomInfoDetailsDtos.AddRange(DetailList);
                    }
                    // The project and product checks are independent, so a line that matches both
                    // lists is added twice.
                    if (info.projectlist.Count > 0)
                    {
                        foreach (var project in DetailList)
                        {
                            if (info.projectlist
                                .Any(i => i.projectid == project.projectId))
                            {
                                info.roomInfoDetailsDtos.Add(project);
                            }
                        }
                    }
                    if (info.productlist.Count > 0)
                    {
                        foreach (var product in DetailList)
                        {
                            if (info.productlist
                                .Any(i => i.productid == product.productId))
                            {
                                info.roomInfoDetailsDtos.Add(product);
                            }
                        }
                    }
                    // CalcAmount covers only the attached lines, but Amount is the whole bill. For
                    // example, with bill lines of 100 and 50 and a product list matching only the
                    // 50 line, CalcAmount is 50 and Amount is 150.
                    info.CalcAmount = info.roomInfoDetailsDtos.Sum(i => i.ActualPrice);
                    info.Amount = saleAmt;
                    info.CalcQty = info.roomInfoDetailsDtos.Sum(i => i.Count);
                    OKPromotionList.Add(info);
                }
            }

        }

        /// <summary>
        /// Builds a new PromotionDto by reflection, assigning every public property that can be
        /// both read and written. Reference-typed values, such as the lists, are assigned as-is, so
        /// the copy points to the same list objects as master.
        /// </summary>
        public PromotionDto AutoCopy(PromotionDto master)
        {
            var card = new PromotionDto();

            foreach (var property in typeof(PromotionDto).GetProperties())
            {
                if (property.CanRead && property.CanWrite)
                {
                    property.SetValue(card, property.GetValue(master, null), null);
                }
            }

            return card;
        }
        /// <summary>
        /// 满免券不需要处理
        /// </summary>
        /// <param name="calcamount"></param>
        /// <param name="amount"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public override object GetResult(decimal calcamount,decimal amount,decimal qty)
        {
            if (Promotion == null)
            {
                return null;
            }
            else
            {
                // expendflag 1 tests tiers against the money amount and expendflag 2 tests them
                // against qty. Any other value falls through to 0m.
                if (Promotion.expendflag == 1)
                {
                    // For itemtype 1, tiers are ordered by mjamt descending, and the first one
                    // whose meamt is reached gives a fixed reduction. For example, with tiers
                    // (meamt 100, mjamt 10) and (200, 30) and an amount of 250, the 30 tier is
                    // checked first and returned.
                    if (Promotion.itemtype == 1)
                    {
                        return Promotion.fulldecrementlist.OrderByDescending(i => i.mjamt).FirstOrDefault(i => amount >= i.meamt).mjamt;
                    }
                    else
                    {
                        // This branch orders ascending, so it picks the reached tier with the
                        // smallest mjamt and scales calcamount by one minus mjamt/100.
                        var promRecord = Promotion.fulldecrementlist.OrderBy(i => i.mjamt).FirstOrDefault(i => amount >= i.meamt);
                        return calcamount * (1 - promRecord.mjamt / 100);
                    }

                }
                else if (Promotion.expendflag == 2)
                {
                    if (Promotion.itemtype == 1)
                    {
                        // Same selection as the amount case, but tier thresholds are compared with
                        // qty.
                        return Promotion.fulldecrementlist.OrderByDescending(i => i.mjamt).FirstOrDefault(i => qty >= i.meamt).mjamt;
                    }
                    else
                    {
                        var promRecord = Promotion.fulldecrementlist.OrderBy(i => i.mjamt).FirstOrDefault(i => qty >= i.meamt);
                        return calcamount * (1 - promRecord.mjamt / 100);
                    }
                }
            }

            // Reached only when expendflag is neither 1 nor 2.
            return 0m;
        }

    }
}
