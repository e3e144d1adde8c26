/*
 * Base class for promotion calculators. It holds the inputs (candidate promotions, member, bill
 * lines and date fields) and the list of matching promotions in OKPromotionList. GetPromotion
 * calls GetPromByALL, logs any exception and returns normally, so callers never see the error. In
 * this base class GetPromByALL does nothing and GetResult returns null, so the work is done in
 * overrides.
 */
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;

namespace VelmeVel.ViewModel.Promotion
{
    /// <summary>
    /// 会员特惠桌型促销基类
    /// </summary>
    public class PromSuper
    {
        /// <summary>
        /// Candidate promotions to be checked against the bill.
        /// </summary>
        public List<PromotionDto> PromMaster;

        public t_vip_infoDto Member;

        public List<RoomDetailsDto> DetailList;

        public int PromBillType;

        public DateTime CurrentPromTime;
        public DateTime CurrentPromDate;
        public int CurrentWeek;
        public int CurrentDay;

        public string PromVipTypeID="";

        /// <summary>
        /// Filled by an override of GetPromByALL; callers treat null or empty as no matching
        /// promotion.
        /// </summary>
        public List<PromotionDto> OKPromotionList;

        public List<string> ProdPromProductList;

        public bool HasMember;

        public bool CheckPromAllFlag;

        /// <summary>
        /// An exception in GetPromByALL is logged, not rethrown, so OKPromotionList keeps whatever
        /// was added before the failure.
        /// </summary>
        public virtual void GetPromotion()
        {
            try
            {
                GetPromByALL();
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("PromSuper.GetPromotion  GetPromByALL异常：" + ex.ToString());
                return;
            }
            
        }
        
        /// <summary>
        /// 获取所有满足条件的促销
        /// </summary>
        /// <returns></returns>
        public virtual void GetPromByALL()
        {

        }

        /// <summary>
        /// Returns null here; PromotionService unboxes the result to decimal, so an override used
        /// there must return a boxed decimal.
        /// </summary>
        public virtual object GetResult(decimal calcamount,decimal amount,decimal qty)
        {
            return null;
        }
    }
}
