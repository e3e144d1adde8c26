using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Hand card operations. Every call returns a BusinessResult.
    /// </summary>
    public interface IApiHandCardBusiness
    {
        #region 手牌

        /// <summary>
        /// Generic over the item type, so any element type compiles. The implementation decides
        /// which fields it reads.
        /// </summary>
        BusinessResult UpdateHandcardStatus<T>(IEnumerable<T> list);

        /// <summary>
        /// stopflag is an int flag, not a bool.
        /// </summary>
        BusinessResult StopHandcard(string handcardid, int stopflag);
        /// <summary>
        /// 获取手牌列表
        /// </summary>
        BusinessResult GetHandcardList(string cond, string handcardtypeid, string handcardstatus, string snnum = "");

        /// <summary>
        /// The cards to link are an untyped List&lt;object&gt;, so the compiler does not check
        /// their element type.
        /// </summary>
        BusinessResult NitedHandcard(string handcardid, List<object> handcardlist);


        /// <summary>
        /// 修改手牌
        /// </summary>
        BusinessResult UpdateHandCard(string oldhandcardid, string handcardid, string handcardno);
        /// <summary>
        /// 设置项目流水的手牌id
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="onlyid"></param>
        /// <param name="billid"></param>
        /// <param name="handcardid"></param>
        /// <param name="handcardno"></param>
        /// <returns></returns>
        BusinessResult SetProHandcardid(string roomid, string onlyid, string billid, string handcardid, string handcardno);


        /// <summary>
        /// Identifies the line by roomid, onlyid and billid together, the same key set used by
        /// SetProHandcardid.
        /// </summary>
        BusinessResult UpdateBed(string roomid, string onlyid, string billid, string bedid, string bedname);

        /// <summary>
        /// Moves a hand card to a room, passing both the room id and the display name.
        /// </summary>
        BusinessResult UpdateHandCardUpdateRoom(string handcardid, string roomid, string roomname);

        BusinessResult GetHandCardByHandcardid(string handcardid);

        /// <summary>
        /// 手牌组
        /// </summary>
        /// <param name="handcardlist"></param>
        /// <param name="groupflag"></param>
        /// <returns></returns>
        BusinessResult GroupOpenHandcard(ObservableCollection<t_handcard_infoDto> handcardlist, int groupflag);





        #endregion 手牌
    }
}
