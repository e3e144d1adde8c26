/*
 * Drives the check-in dialog for one room: the user sets a guest count, which starts at 1, and OK
 * opens a bill for the room through the web API. The count is first checked against the room's
 * free beds. After a successful open, the code may switch on the room light, then refreshes the
 * room's data, clears its keep-time warning, recomputes its totals, sets status 4 and saves it.
 * Depending on system settings, it then either closes straight away or shows the open-complete
 * window first. A failed open shows the API message and keeps the dialog open.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using ComBusinessLayer.WebApiBusiness;
using Models.WebApiDto;
using VelmeVel.View.RoomManageFolder;
using SeviceLayer;
using System.Linq;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.IBaseBusiness;
using System.Windows.Input;
using VelmeVel.CommControls.CMessageBox;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 入客密码VIEWMODEL
    /// </summary>
    public class RoomTheGuestViewModel : BaseViewModel
    {
        IRoomBusines roomBusines = new RoomBusines();
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        public decimal GuestCount
        {
            get { return m_GuestCount; }
            set {
                m_GuestCount = value;
                RaisePropertyChanged<decimal>(() => this.GuestCount);
            }
        }
        private decimal m_GuestCount;

        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OkCommmand
        {
            get
            {
                return new RelayCommand(ActionOkCommmand);
            }
        }

        /// <summary>
        /// Supplied by the caller and invoked after a successful open; the dialog itself never
        /// closes on failure.
        /// </summary>
        Action _closeaction;
        private t_room_infoDto _selectRoom;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="closeaction"></param>
        /// <param name="selectRoom"></param>
        public RoomTheGuestViewModel(Action closeaction,t_room_infoDto selectRoom)
        {
            _closeaction = closeaction;
            _selectRoom = selectRoom;
            GuestCount = 1;
            // The title puts the room name followed by the localized text inside 【】 brackets.
            WinTitle = "【" + selectRoom.name + LangHelper.GetXmlLocalizedString(Constants.Main_Open, "") + "】";
        }

        /// <summary>
        /// 确定按钮事件
        /// </summary>
        private void ActionOkCommmand()
        {
            // Free beds are bedqty minus guestqty; e.g. bedqty 4 and guestqty 3 leave 1 free, so a
            // count of 2 is refused with a message and no API call is made.
            if (GuestCount > (_selectRoom.bedqty - _selectRoom.guestqty))
            {
                CMessageBox.Show("入客数量超出了床位数", CMessageBoxIcon.Information, "");
                return;
            }
            //开房操作
            var businessresult = apiRoomBusiness.OpenBill(1, _selectRoom.roomid, GuestCount , "", "", "");
            if (businessresult.Success)
            {
                var datas = businessresult.Data as GetRoomListDto;
                // The light is switched on when the system flag bAutoOpenLight is "1", or when the
                // returned room's pricing info has automaticflag 1; if Data is not a
                // GetRoomListDto only the system flag counts.
                if (CommBusiness.systemParam.bAutoOpenLight == "1" || (datas != null && datas.PricingInfo?.automaticflag == 1))
                {
                    Log4NetService.NotesToFile("房间：" + _selectRoom?.name + ",灯控编号：" + _selectRoom?.lampnum + ",开房执行开灯流程");
                    CommBusiness.OpenCloseLight(_selectRoom?.lampport, _selectRoom?.lampnum, 1, _selectRoom?.roomid);
                }


                // Runs before the totals below, which are read from _selectRoom.RoomDetailsList
                // after this call.
                RoomOperationHelper.SetDataSource(_selectRoom, "", businessresult);

                roomBusines.DeleteRoomKeepTimeWarn(_selectRoom.roomid);
                _selectRoom.DActualPrice = _selectRoom.RoomDetailsList.Sum(i => i.ActualPrice);
                // Data2 is parsed with Convert.ToDateTime, which throws if it holds text that is
                // not a date.
                _selectRoom.OpenRoomDateTime = Convert.ToDateTime(businessresult.Data2);
                _selectRoom.roomstatus = 4;
                // TotalCount is kept as the string form of the summed detail counts.
                _selectRoom.TotalCount = _selectRoom.RoomDetailsList.Sum(i => i.Count).ToString();
                roomBusines.UpdateRoomStatus(_selectRoom);
                // The completion window is skipped only when SkipOpenOption is "1" and
                // OperationMode is "0"; in all other cases it is shown.
                if (CommBusiness.systemParam.SkipOpenOption == "1" && CommBusiness.OperationMode == "0")
                {
                    _closeaction();
                }
                else
                {
                    var roomOpenComplete = new RoomOpenCompleteView(_selectRoom)
                    {
                        Owner = this.OwnerWindow
                    };
                    BaseHelper.WindowTopmoust(roomOpenComplete);
                    // ShowDialog blocks until the completion window closes, so _closeaction runs
                    // only after it.
                    roomOpenComplete.ShowDialog();
                    _closeaction();
                }
            }
            else
                CMessageBox.Show(businessresult.Message);
        }
    }
}
