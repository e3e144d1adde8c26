using Models.DBModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 包间类型接口类
    /// </summary>
    public interface IRoomTypeBusiness
    {
        /// <summary>
        /// 获取包房类型列表
        /// </summary>
        /// <returns></returns>
        List<t_bi_room_type> GetRoomTypeList();
    }
}
