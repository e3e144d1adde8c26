/*
 * Declares one method returning room types as t_bi_room_type entities.
 */
using Models.DBModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IRoomTypeBusiness
    {
        List<t_bi_room_type> GetRoomTypeList();
    }
}
