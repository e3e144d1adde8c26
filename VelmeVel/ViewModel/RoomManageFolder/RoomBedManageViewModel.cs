/*
 * Lets the user change the status of the beds in one room. The constructor fetches the room's beds
 * through the web API into BedList. Each status command sends the selected bed's id with a status
 * code, then mirrors that code into the local bed object only when the call succeeds. Failures are
 * shown in a message box and leave the local status unchanged. OkCommand only closes the dialog.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;




namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomBedManageViewModel : BaseViewModel
    {
        #region 默认选中的项目

        public t_room_infoDto SelecRoomInfo { get; set; }
        #endregion
        #region 属性

        private t_room_bedDto m_SelectBedInfo;
        public t_room_bedDto SelectBedInfo
        {
            get { return m_SelectBedInfo; }
            set { m_SelectBedInfo = value; RaisePropertyChanged(() => SelectBedInfo); }
        }

        private ObservableCollection<t_room_bedDto> m_BedList;
        public ObservableCollection<t_room_bedDto> BedList
        {
            get { return m_BedList; }
            set { m_BedList = value; RaisePropertyChanged(() => BedList); }
        }

        #endregion

        #region 命令
        public ICommand SetStartCommand
        {
            get { return new RelayCommand(ActionSetStartCommand); }
        }

        public ICommand SetDisableCommand
        {
            get { return new RelayCommand(ActionSetDisableCommand); }
        }

        public ICommand SetFreeCommand
        {
            get { return new RelayCommand(ActionSetFreeCommand); }
        }


        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }
        #endregion
        #region 构造
        private IRoomBusines roomBusines=new RoomBusines();
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        /// <summary>
        /// If the bed request fails, BedList stays null and the list shows no beds.
        /// </summary>
        public RoomBedManageViewModel(t_room_infoDto selecroominfo)
        {
            var roomdto=apiRoomBusiness.GetRoomBed(selecroominfo.roomid);
            if (roomdto.Success)
            {
                BedList = (roomdto.Data as List<t_room_bedDto>).ToObservableCollection();
            }
        }
        #endregion


        #region 方法

        /// <summary>
        /// Returns early when no bed is selected, so no request is sent.
        /// </summary>
        private void ActionSetStartCommand()
        {
            if (SelectBedInfo == null)
                return;

            // Status "0" is sent both here and in ActionSetFreeCommand, so both commands leave the
            // bed with status 0.
            BusinessResult result = apiRoomBusiness.UpdateBedStatus(SelectBedInfo.bedid, "0");

            if (result.Success)
            {
                // Only the local object is updated; BedList is not reloaded from the server.
                SelectBedInfo.bedstatus = 0;
            }
            else
            {
                CMessageBox.Show(result.Message, 0);
            }
        }

        private void ActionSetDisableCommand()
        {
            if (SelectBedInfo == null)
                return;

            // Status "2" is the code this view sends for the disable action, and the local
            // bedstatus becomes 2 only after the server accepts it.
            BusinessResult result = apiRoomBusiness.UpdateBedStatus(SelectBedInfo.bedid, "2");

            if (result.Success)
            {
                SelectBedInfo.bedstatus = 2;
            }
            else
            {
                CMessageBox.Show(result.Message, 0);
            }
        }

        private void ActionSetFreeCommand()
        {
            if (SelectBedInfo == null)
                return;

            BusinessResult result = apiRoomBusiness.UpdateBedStatus(SelectBedInfo.bedid, "0");

            if (result.Success)
            {
                SelectBedInfo.bedstatus = 0;
            }
            else
            {
                CMessageBox.Show(result.Message, 0);
            }
        }

        /// <summary>
        /// No save happens here, because each status change was already sent when its command ran.
        /// </summary>
        private void ActionOkCommand()
        {
            BaseOKClose();
        }
        #endregion
    }
}
