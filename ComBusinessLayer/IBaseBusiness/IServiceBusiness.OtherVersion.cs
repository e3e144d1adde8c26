/*
 * Declares service lookups by name or by a set of ids. It also covers room-order service records:
 * inserting from an AddServiceDto, querying by condition, updating status or deleting by int id,
 * and counting new records.
 */
using ComBusinessLayer.BaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IServiceBusiness
    {
        List<t_service_infoDto> GetServiceList(string serviceName);
        List<t_service_infoDto> GetServiceListByIds(IEnumerable<string> listserviceid);
        bool InsertRoomOrderService(AddServiceDto serviceModel);
        List<t_room_order_serviceDto> GetRoomOrderServices(queryConditionDto cond);
        bool UpdateRoomOrderServiceStatus(int id);
        bool DeleteRoomOrderService(int id);
        int GetNewRoomOrderServiceCount();
    }
}
