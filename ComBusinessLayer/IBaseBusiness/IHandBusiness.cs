using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Hand card lookups and status updates. Hand cards appear both as t_handcard_infoDto and as
    /// the local t_handcard_local_info.
    /// </summary>
    public interface IHandBusiness
    {
        /// <summary>
        /// Filtered by type id, hand number and status. The parameterless overload below returns
        /// every hand card.
        /// </summary>
        List<t_handcard_infoDto> GetHandList(string typeid, string handno, string status);

        /// <summary>
        /// Hand card types as DTOs.
        /// </summary>
        List<t_bi_handcard_typeDto> GetHandTypeList();
        /// <summary>
        /// 更新手牌状态
        /// </summary>
        /// <returns></returns>
        bool UpdateHandCardStatus(t_handcard_infoDto handcardinfo);
        /// <summary>
        /// 根据ID更新手牌状态
        /// </summary>
        /// <param name="handcardid"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        bool UpdateHandCardStatusById(string handcardid,int status);
        /// <summary>
        /// 获取全部手牌
        /// </summary>
        /// <returns></returns>
        List<t_handcard_infoDto> GetHandList();
        /// <summary>
        /// 更新手牌
        /// </summary>
        /// <param name="handcard"></param>
        /// <returns></returns>
        bool UpdateLocalHandCard(t_handcard_local_info handcard);
        /// <summary>
        /// 根据手牌Id查找
        /// </summary>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        t_handcard_local_info GetHandCardByHandCardId(string handcardid);
        /// <summary>
        /// 应用启动是发送手牌状态为在场状态到服务端
        /// </summary>
        void UpdateServeHandCardStatus();


        /// <summary>
        /// 调用手牌接口后  获取手牌消费信息
        /// </summary>
        /// <param name="handchardid"></param>
        /// <returns></returns>
        t_handcard_infoDto GetLDHandCardCountById(string handchardid);
        /// <summary>
        /// 根据锁牌号获取手牌消费信息
        /// </summary>
        /// <param name="locknum"></param>
        /// <returns></returns>
        t_handcard_infoDto GetHandCardCountByLocknum(string locknum);
    }
}
