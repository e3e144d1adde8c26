/*
 * Contract for sale orders: checking whether a bill number exists, collecting sales for upload and
 * updating their upload flag and count, cancelling or updating orders, replacing or deleting their
 * payment lines, the return-payment state and the pay-after flag, and reading the sales behind a
 * shift handover.
 */
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IOrderBusiness
    {
        /// <summary>
        /// 检查单号是否已存在
        /// </summary>
        /// <param name="billno"></param>
        /// <returns></returns>
        bool CheckOrderNoIsExist(string billno);
        List<UploadSaleBillModel> GetUpLoadSaleInfo(bool auto);
        /// <summary>
        /// Both upload updates take the sale ids as one string rather than a list.
        /// </summary>
        void UpdateSaleMasterUpFlag(string ids);
        void UpdateSaleMasterUpLoadNums(string ids);
        /// <summary>
        /// 更新订单状态值 为取消
        /// </summary>
        /// <param name="saleid"></param>
        /// <returns></returns>
        bool UpdateOrderStatus(string saleid);

        /// <summary>
        /// 更新单子
        /// </summary>
        /// <param name="roomDetailsDto"></param>
        /// <returns></returns>
        bool UpdateOrder(RoomDetailsDto roomDetailsDto);
        List<t_sale_masterDto> GetOBVINORSaleData(t_sale_obvinorDto info);
        /// <summary>
        /// Takes the sale master id together with the full set of payment lines for that sale.
        /// </summary>
        bool UpdateSalePayway(string saleMasterId, List<t_sale_paywayDto> paywayDtos);
        bool DeleteSalePayway(string saleMasterId);
        void UpdateOderReturnpay(string saleid, int state);
        /// <summary>
        /// 更新先买后付标识
        /// </summary>
        /// <param name="saleid"></param>
        void UpdateOrderPayAfterStatus(string saleid);
    }
}
