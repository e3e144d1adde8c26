using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Gift certificate lookup and write-off, plus promoter lookup.
    /// </summary>
    public interface IApiPromotionBusiness
    {
        /// <summary>
        /// 获取优惠券明细
        /// </summary>
        /// <param name="fno"></param>
        /// <returns></returns>
        BusinessResult GetGiftCetificate(string fno);

        //核销优惠券
        BusinessResult VerifyGiftCetificate(string fno, string vipid, string billno,decimal amt);


        /// <summary>
        /// 获取推广员
        /// </summary>
        /// <param name="projectids"></param>
        /// <param name="productids"></param>
        /// <returns></returns>
        BusinessResult GetValidFindList(List<string> projectids, List<string> productids);

    }
}
