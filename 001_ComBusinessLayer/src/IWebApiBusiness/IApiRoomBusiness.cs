using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Room, bill line, bed and pricing operations. Several clock methods take jobeditflag, which
    /// defaults to 0 when omitted.
    /// </summary>
    public interface IApiRoomBusiness
    {
        #region 房间
        /// <summary>
        /// 批量更新房间状态
        /// </summary>
        BusunessResult UpdateServerRoomStatus<T>(IEnumerable<T> list);
        BusunessResult UpdateProjectStatus(RoomDetailsDto roomDetailsDto);

        /// <summary>
        /// 修改钟状态
        /// </summary>
        BusunessResult UpdateClockStatus(string billid, int status, int jobeditflag = 0);

        /// <summary>
        /// Needs roomid in addition to billid. jobeditflag defaults to 0.
        /// </summary>
        BusunessResult ReturnClock(string billid, string remark, string roomid, int jobeditflag = 0);
        /// <summary>
        /// Returns a product line described by the whole RoomDetailsDto, not by an id.
        /// </summary>
        BusunessResult ReturnProdcut(RoomDetailsDto roomDetailsDto, string remark);

        /// <summary>
        /// 修改钟开始时间
        /// </summary>
        BusunessResult UpdateClockTime(string billid, DateTime starttime, int jobeditflag = 0);

        BusunessResult UpdateProjectRoomOrHandcardOrBed(string oldroomid, string roomid, string roomname);

        /// <summary>
        /// 修改预约项目 2020-06-11
        /// </summary>
        /// <param name="roomDetailsDto"></param>
        /// <returns></returns>
        BusunessResult UpdateProject(RoomDetailsDto roomDetailsDto);

        /// <summary>
        /// 修改推荐人
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="refid"></param>
        /// <returns></returns>
        BusunessResult UpdateReferees(string billid, string refid);

        /// <summary>
        /// opentype comes first, as in ClockBill. qty is a decimal.
        /// </summary>
        BusunessResult OpenBill(int opentype,string roomid, decimal qty, string handcardid);

        /// <summary>
        /// 开钟2020-06-10
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        BusunessResult ClockBill(int opentype,string roomid, string handcardid);

        /// <summary>
        /// 修改房间状态
        /// </summary>
        BusunessResult UpdateRooomStatus(string roomid, int roomstatus);


        /// <summary>
        /// 下牌 
        /// </summary>
        BusunessResult SetServiceList(SetServiceListDto setServiceListDto);
        /// <summary>
        /// DelService and ToService take onlyids as a List&lt;string&gt;. DelProduct takes them as
        /// one string, and ToProduct as a List&lt;object&gt;, so the list forms are not
        /// interchangeable.
        /// </summary>
        BusunessResult DelService(string roomid, List<string> onlyids);
        BusunessResult ToService(string roomid, List<string> onlyids);

        /// <summary>
        /// 下单商品
        /// </summary>
        BusunessResult SetProductList(SetProductListDto setProductListDto);
        BusunessResult UpdateProductRef(UpdateProductRefDto updateProductRefDto);

        /// <summary>
        /// discount and amt are strings, not decimals.
        /// </summary>
        BusunessResult UpdateProductAmt(string roomid, string onlyid, string discount, string amt, string billid);

        /// <summary>
        /// Identifies the line by roomid, onlyid and billid. jobeditflag defaults to 0.
        /// </summary>
        BusunessResult GiveProductOrProject(string roomid, string onlyid, string billid, int jobeditflag = 0);

        BusunessResult DelProduct(string roomid, string onlyids, string remark);
        BusunessResult ToProduct(string roomid, List<object> onlyids);

        /// <summary>
        /// 下单项目
        /// </summary>
        BusunessResult SetProjectList(SetProjectListDto setProjectListDto);

        /// <summary>
        /// 修改项目推荐人
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="refid"></param>
        /// <returns></returns>
        BusunessResult UpdateProjectRefid(string billid, string refid, int jobeditflag = 0);

        /// <summary>
        /// 赠送项目
        /// </summary>
        /// <param name="billid"></param>
        /// <returns></returns>
        BusunessResult GiveProject(string roomid, List<string> billid);

        /// <summary>
        /// qty is a decimal, so part clocks pass through. jobeditflag defaults to 0.
        /// </summary>
        BusunessResult AddClock(string billid, string projectid, decimal qty, int jobeditflag = 0);
        #endregion

        #region  房间开台
        /// <summary>
        /// Every filter, including the sort type, is a string.
        /// </summary>
        BusunessResult GetRoomList(string cond, string floorid, string roomtypeid, string roomstatus, string isorttype);
        BusunessResult NitedRoom(string roomid, List<object> roomlist);
        BusunessResult GetRoomBed(string roomid);
        BusunessResult GetRoomNavigationCount(string roomid);
        /// <summary>
        /// bedstatus is a string, while UpdateRooomStatus takes roomstatus as an int.
        /// </summary>
        BusunessResult UpdateBedStatus(string bedid, string bedstatus);
        BusunessResult UpdateRoomNightflag(string roomid, int nightflag);
        #endregion

        #region  小计
        /// <summary>
        /// StartPricing, EndPricing and GetPricing are all keyed by roomid alone.
        /// </summary>
        BusunessResult StartPricing(string roomid);
        BusunessResult EndPricing(string roomid);
        BusunessResult GetPricing(string roomid);
        #endregion


        BusunessResult GetRoomInfo(string roomid);


        /// <summary>
        /// Looks up send info for a batch of project items in one call.
        /// </summary>
        BusunessResult GetProjectSendInfo(List<ApiGetSendItemDto> ProjectList);
    }
}
