/*
 * Declares room operations for the web API: opening bills and clocks, ordering, returning or
 * giving services, products and projects, editing clock status and times, moving rooms, hand cards
 * and beds, deposits, pricing and room locks. Every method returns a BusinessResult.
 * GetRoomPricingmode also reports paging totals through out parameters. Many clock and project
 * edits take jobeditflag, which defaults to 0 each time it appears.
 */
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    public interface IApiRoomBusiness
    {
        #region 房间
        /// <summary>
        /// 批量更新房间状态
        /// </summary>
        BusinessResult UpdateServerRoomStatus<T>(IEnumerable<T> list);
        /// <summary>
        /// Takes a whole RoomDetailsDto, whereas the clock calls below identify the row only by
        /// billid.
        /// </summary>
        BusinessResult UpdateProjectStatus(RoomDetailsDto roomDetailsDto);

        /// <summary>
        /// 修改钟状态
        /// </summary>
        BusinessResult UpdateClockStatus(string billid, int status, int jobeditflag = 0);

        /// <summary>
        /// Needs roomid and handcardid alongside billid, unlike UpdateClockStatus, plus a remark.
        /// </summary>
        BusinessResult ReturnClock(string billid, string remark, string roomid, string handcardid, int jobeditflag = 0);
        /// <summary>
        /// Product returns take a RoomDetailsDto and no jobeditflag, unlike ReturnClock.
        /// </summary>
        BusinessResult ReturnProdcut(RoomDetailsDto roomDetailsDto, string remark);

        /// <summary>
        /// 修改钟开始时间
        /// </summary>
        BusinessResult UpdateClockTime(string billid, DateTime starttime, int jobeditflag = 0);

        /// <summary>
        /// Takes only the old and new room ids and the new room name.
        /// </summary>
        BusinessResult UpdateProjectRoomOrHandcardOrBed(string oldroomid, string roomid, string roomname);

        /// <summary>
        /// 修改预约项目 2020-06-11
        /// </summary>
        /// <param name="roomDetailsDto"></param>
        /// <returns></returns>
        BusinessResult UpdateProject(RoomDetailsDto roomDetailsDto);

        /// <summary>
        /// 修改推荐人
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="refid"></param>
        /// <returns></returns>
        BusinessResult UpdateReferees(string billid, string refid);

        /// <summary>
        /// opentype is a bare int code; qty defaults to decimal 1 and the three hand card and room
        /// strings default to empty, so a room-only open can pass just opentype and roomid.
        /// </summary>
        BusinessResult OpenBill(int opentype,string roomid, decimal qty = 1, string handcardid = "", string roomhandcardid = "", string handcardroomid = "");

        /// <summary>
        /// 开钟2020-06-10
        /// </summary>
        /// <param name="roomid"></param>
        /// <param name="handcardid"></param>
        /// <returns></returns>
        BusinessResult ClockBill(int opentype,string roomid, string handcardid);

        /// <summary>
        /// 修改房间状态
        /// </summary>
        BusinessResult UpdateRooomStatus(string roomid, int roomstatus);


        /// <summary>
        /// 下牌 
        /// </summary>
        BusinessResult SetServiceList(SetServiceListDto setServiceListDto);
        /// <summary>
        /// DelService and ToService share roomid, the onlyids string list and handcardid, so the
        /// same selection can go to either.
        /// </summary>
        BusinessResult DelService(string roomid, List<string> onlyids, string handcardid);
        BusinessResult ToService(string roomid, List<string> onlyids, string handcardid);

        /// <summary>
        /// 下单商品
        /// </summary>
        BusinessResult SetProductList(SetProductListDto setProductListDto);
        /// <summary>
        /// Product referrers change through one Dto; project referrers use UpdateProjectRefid with
        /// separate strings.
        /// </summary>
        BusinessResult UpdateProductRef(UpdateProductRefDto updateProductRefDto);

        /// <summary>
        /// discount and amt are strings, not decimal, so the caller must format them as text.
        /// </summary>
        BusinessResult UpdateProductAmt(string roomid, string onlyid, string discount, string amt, string billid, string handcardid);

        BusinessResult GiveProductOrProject(string roomid, string onlyid, string billid, string handcardid, int jobeditflag = 0);

        /// <summary>
        /// qty is a string here, while AddClock takes a decimal qty.
        /// </summary>
        BusinessResult DelProduct(string roomid, string onlyid, string remark, string handcardid, string qty);
        /// <summary>
        /// onlyids is List&lt;object&gt;, whereas DelService and ToService use List&lt;string&gt;.
        /// </summary>
        BusinessResult ToProduct(string roomid, List<object> onlyids, string handcardid);

        /// <summary>
        /// 下单项目
        /// </summary>
        BusinessResult SetProjectList(SetProjectListDto setProjectListDto);

        /// <summary>
        /// 修改项目推荐人
        /// </summary>
        /// <param name="billid"></param>
        /// <param name="refid"></param>
        /// <returns></returns>
        BusinessResult UpdateProjectRefid(string billid, string refid, string roomid, string handcardid, int jobeditflag = 0);

        BusinessResult AddClock(string billid, string projectid, decimal qty, int jobeditflag = 0);
        #endregion

        #region  房间开台
        /// <summary>
        /// roomstatus and isorttype are strings; timeout defaults to 0 when omitted.
        /// </summary>
        BusinessResult GetRoomList(string cond, string floorid, string roomtypeid, string roomstatus, string isorttype, int timeout = 0);
        /// <summary>
        /// Same shape as NitedHandcard: a target id plus a List&lt;object&gt; of rooms to join.
        /// </summary>
        BusinessResult NitedRoom(string roomid, List<object> roomlist);
        BusinessResult GetRoomBed(string roomid);
        BusinessResult GetRoomNavigationCount(string roomid);
        BusinessResult UpdateBedStatus(string bedid, string bedstatus);
        BusinessResult UpdateRoomNightflag(string roomid, int nightflag);
        #endregion

        #region  小计
        BusinessResult StartPricing(string roomid);
        BusinessResult EndPricing(string roomid);
        BusinessResult GetPricing(string roomid);
        #endregion


        BusinessResult GetRoomInfo(string roomid);


        BusinessResult GetProjectSendInfo(List<ApiGetSendItemDto> ProjectList);

        #region 床位、转房、押金、计费方式
        BusinessResult GetRoomBedInfo(string roomid);
        /// <summary>
        /// Takes old and new room and bed ids as four strings, old pair first.
        /// </summary>
        BusinessResult UpdateRoomBedInfo(string oldroomid, string oldbedid, string roomid, string bedid);
        /// <summary>
        /// updatelist is a single string, as in HandTransfer, not a typed list.
        /// </summary>
        BusinessResult RoomTransfer(string oldroomid, string roomid, string roomname, string updatelist);
        BusinessResult HandTransfer(string oldhandcardid, string handcardid, string updatelist);
        BusinessResult PayDeposit(DepositDto depositDto);
        BusinessResult GetDepositList(string handcardid);
        /// <summary>
        /// rettype, billid and retamt are all strings, so the refund amount travels as text.
        /// </summary>
        BusinessResult ReturnDeposit(string rettype, string billid, string retamt);
        /// <summary>
        /// writeamt is a string in both write-off calls; CancelledWriteoffDeposit takes retpaylist
        /// as a string instead.
        /// </summary>
        BusinessResult WriteoffDeposit(string roomhandcardid, string writeamt);
        BusinessResult SignWriteoffDeposit(string roomhandcardid, string writeamt);
        BusinessResult CancelledWriteoffDeposit(string roomhandcardid, string retpaylist);
        BusinessResult bzqYXXErrErr(string type);
        BusinessResult updateCtype(string billid, string ctype);
        BusinessResult getPricingRoomAmt(string roomid);
        BusinessResult setProjectRoomFee(string roomid, string min);
        /// <summary>
        /// The only method here with out parameters; C# requires any implementation to assign total
        /// and pages before returning normally.
        /// </summary>
        BusinessResult GetRoomPricingmode(int currentPage, int pagesize, out int total, out int pages);
        BusinessResult UpdateRoomPricingmode(string roomid, string pricingmodeid);
        BusinessResult APIRoomOpenCloseLight(string roomid, string openflag);
        /// <summary>
        /// LockBill and NolockBill take the same roomids and handcardids strings, so a lock can be
        /// undone with identical arguments.
        /// </summary>
        BusinessResult LockBill(string roomids, string handcardids);
        BusinessResult NolockBill(string roomids, string handcardids);
        #endregion

        BusinessResult GetRoomBill(string roomid);
        /// <summary>
        /// Reminder settings arrive as one t_room_timingreminderDto rather than separate fields.
        /// </summary>
        BusinessResult ReminderSettings(t_room_timingreminderDto roomset);
        BusinessResult GetRoomListSumData();
        BusinessResult AddRemark(string roomid, string memo);
    }
}
