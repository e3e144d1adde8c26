using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 服务类接口类
    /// </summary>
    public interface IServiceBusiness
    {
        /// <summary>
        /// 查询服务列表
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        List<t_service_infoDto> GetServiceList(string serviceName);

        /// <summary>
        /// Takes any IEnumerable of ids, in the same way as GetProductListByProductId on
        /// IProductBusiness.
        /// </summary>
        List<t_service_infoDto> GetServiceListByIds(IEnumerable<string> listserviceid);

        /// <summary>
        /// Returns only success or failure. No id for the new row comes back, so a caller that
        /// needs it must read GetRoomOrderServices.
        /// </summary>
        bool InsertRoomOrderService(AddServiceDto serviceModel);

        /// <summary>
        /// 获取新加的服务
        /// </summary>
        /// <param name="cond"></param>
        /// <returns></returns>
        List<t_room_order_serviceDto> GetRoomOrderServices(queryConditionDto cond);

        /// <summary>
        /// 更新加钟状态
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool UpdateRoomOrderServiceStatus(int id);

        /// <summary>
        /// 删除加钟项目
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool DeleteRoomOrderService(int id);


        /// <summary>
        /// Gives only a count, so new services can be checked for without loading the list.
        /// </summary>
        int GetNewRoomOrderServiceCount();
    }
}
