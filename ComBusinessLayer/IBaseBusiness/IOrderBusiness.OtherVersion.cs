using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Sale orders and their upload. Batches of sale ids are passed as one string, as in
    /// UpdateSaleMasterUpFlag and UpdateSaleMasterUpLoadNums.
    /// </summary>
    public interface IOrderBusiness
    {

        /// <summary>
        /// 检测账单号是不是已经重复
        /// </summary>
        /// <param name="billno"></param>
        /// <returns></returns>
        bool CheckOrderNoIsExist(string billno);

        /// <summary>
        /// 获取需要上传的销售数据
        /// </summary>
        /// <param name="auto"></param>
        /// <returns></returns>
        List<UploadSaleBillModel> GetUpLoadSaleInfo(bool auto);

        /// <summary>
        /// 更新销售状态
        /// </summary>
        /// <param name="ids"></param>
        void UpdateSaleMasterUpFlag(string ids);

        /// <summary>
        /// 更新销售上传次数
        /// </summary>
        /// <param name="ids"></param>
        void UpdateSaleMasterUpLoadNums(string ids);



        /// <summary>
        /// Changes status by saleid only; IPayBusiness has a master-based variant.
        /// </summary>
        bool UpdateOrderStatus(string saleid);


        /// <summary>
        /// 修改订单金额
        /// </summary>
        /// <param name="roomDetailsDto"></param>
        /// <returns></returns>
        bool UpdateOrder(RoomDetailsDto roomDetailsDto);


        /// <summary>
        /// 获取交接班销售主单数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        List<t_sale_masterDto> GetOBVINORSaleData(t_sale_obvinorDto info);

        /// <summary>
        /// 更新支付方式
        /// </summary>
        /// <param name="saleMasterId"></param>
        /// <param name="paywayDtos"></param>
        /// <returns></returns>
        bool UpdateSalePayway(string saleMasterId, List<t_sale_paywayDto> paywayDtos);

        /// <summary>
        /// 删除支付方式
        /// </summary>
        /// <param name="saleMasterId"></param>
        /// <returns></returns>
        bool DeleteSalePayway(string saleMasterId);
        /// <summary>
        /// Sets the refund state of one sale to the given value.
        /// </summary>
        void UpdateOderReturnpay(string saleid, int state);
    }
}
