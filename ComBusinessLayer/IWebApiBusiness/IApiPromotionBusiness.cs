using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 促销接口类
    /// </summary>
    public interface IApiPromotionBusiness
    {
        /// <summary>
        /// fno identifies the certificate. VerifyGiftCetificate takes the same fno.
        /// </summary>
        BusinessResult GetGiftCetificate(string fno);

        /// <summary>
        /// Takes the same fno as GetGiftCetificate, plus the member id, bill number and amount.
        /// </summary>
        BusinessResult VerifyGiftCetificate(string fno, string vipid, string billno, decimal amt);

        /// <summary>
        /// 问题房间项目账单
        /// </summary>
        /// <param name="projectids"></param>
        /// <param name="productids"></param>
        /// <returns></returns>
        BusinessResult GetValidFindList(List<string> projectids,List<string> productids);

        /// <summary>
        /// 获取组合项目列表
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        BusinessResult GetComboFindList(string roomid, string handcardid);
        /// <summary>
        /// 更新组合项目账单状态
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="handcardid"></param>
        /// <param name="billid"></param>
        /// <returns></returns>
        BusinessResult UpdateBillSetmeal(string roomid,string handcardid,string billid);
    }
}
