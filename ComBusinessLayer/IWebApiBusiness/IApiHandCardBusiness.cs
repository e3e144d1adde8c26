using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 手牌接口类
    /// </summary>
    public interface IApiHandCardBusiness
    {
        /// <summary>
        /// 更新手牌状态(开牌获取新手牌时需要)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        BusinessResult UpdateHandcardStatus<T>(IEnumerable<T> list);

        /// <summary>
        /// 暂停/启用手牌
        /// </summary>
        /// <param name="handcardid"></param>
        /// <param name="stopflag"></param>
        /// <returns></returns>
        BusinessResult StopHandcard(string handcardid, int stopflag);

        /// <summary>
        /// 获取手牌列表
        /// </summary>
        /// <param name="cond"></param>
        /// <param name="handcardtypeid"></param>
        /// <param name="handcardstatus"></param>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="snnum"></param>
        /// <returns></returns>
        BusinessResult GetHandcardList(string cond, string handcardtypeid, string handcardstatus, int page, int pagesize,string snnum="");

        /// <summary>
        /// 绑定
        /// </summary>
        /// <param name="handcardid"></param>
        /// <param name="handcardlist"></param>
        /// <returns></returns>
        BusinessResult NitedHandcard(string handcardid, List<object> handcardlist);

        /// <summary>
        /// 更新手牌(换牌)
        /// </summary>
        /// <param name="oldhandcardid"></param>
        /// <param name="handcardid"></param>
        /// <param name="handcardno"></param>
        /// <returns></returns>
        BusinessResult UpdateHandCard(string oldhandcardid, string handcardid, string handcardno);

        /// <summary>
        /// 根据ID删除ProductHandcardid
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyid"></param>
        /// <param name="billid"></param>
        /// <param name="handcardid"></param>
        /// <param name="handcardno"></param>
        /// <returns></returns>
        BusinessResult SetProHandcardid(string roomid, string onlyid, string billid, string handcardid, string handcardno);

        /// <summary>
        /// 根据ID删除床位
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyid"></param>
        /// <param name="billid"></param>
        /// <param name="bedid"></param>
        /// <param name="bedname"></param>
        /// <returns></returns>
        BusinessResult UpdateBed(string roomid, string onlyid, string billid, string bedid, string bedname);


        /// <summary>
        /// 修改房间编号
        /// </summary>
        /// <param name="handcardid"></param>
        /// <param name="roomid"></param>
        /// <param name="roomname"></param>
        /// <returns></returns>
        BusinessResult UpdateHandCardUpdateRoom(string handcardid, string roomid, string roomname);

        /// <summary>
        /// 根据手牌获取手牌信息
        /// </summary>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        BusinessResult GetHandCardByHandcardid(string handcardid);


        /// <summary>
        /// 开手牌
        /// </summary>
        /// <param name="handcardlist"></param>
        /// <param name="groupflag">是否开组手牌 0 否  1 是</param>
        /// <returns></returns>
        BusinessResult GroupOpenHandcard(System.Collections.ObjectModel.ObservableCollection<t_handcard_infoDto> handcardlist, int groupflag);

        /// <summary>
        /// handcardstatus is passed as a string, while StopHandcard takes its flag as an int.
        /// </summary>
        BusinessResult UpdateHandcardStatusOne(string handcardid, string handcardstatus);


        /// <summary>
        /// 新增手牌备注
        /// </summary>
        /// <param name="handcardid"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        BusinessResult AddHandcardRemark(string handcardid, string memo);
    }
}
