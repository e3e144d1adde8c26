/*
 * Declares group-buying voucher operations that each return a BusinessResult: verify, undo, query,
 * and a pre-verification that takes room, member and product sign details.
 */
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 抖音团购券验证接口类
    /// </summary>
    public interface IApiDouYinPayBusiness
    {
        BusinessResult Verify(string billno,string saleid, DouYinFavourableModel douYinFavourableModel);

        BusinessResult UnVerify(string saleid,Int32 businesstype = 0);

        /// <summary>
        /// showLoading defaults to false and businesstype defaults to 0, the same default as in
        /// UnVerify.
        /// </summary>
        BusinessResult Query(string code,bool showLoading = false, Int32 businesstype = 0);

        BusinessResult QueryTuanGouCoupun(string code);


        BusinessResult PrepositionVerify(t_room_infoDto rooninfo, t_vip_infoDto vipinfo, DouYinFavourableModel douYinFavourableModel, List<DouYinProdInfoSignDetailModel> douYinProdInfoSignDetailModels);

    }
}
