/*
 * Changes the ctype of one room bill. The constructor copies the current ctype and billid from the
 * RoomDetailsDto it is given, and the user picks a new code from CTypeList. OkCommand sends billid
 * and SelectCtype to updateCtype, then closes the view on success or shows the returned message
 * and stays open.
 */
using System.Collections.Generic;
using System.Windows.Input;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomReplaceCtypeViewModel : BaseViewModel
    {
        private RoomDetailsDto m_RoomDetailsDto;

        public RoomDetailsDto RoomDetailsDto
        {
            get { return m_RoomDetailsDto; }
            set { m_RoomDetailsDto = value;RaisePropertyChanged("RoomDetailsDto"); }
        }

        /// <summary>
        /// A new dictionary is built on every read. The keys "1" to "4" are the codes held in
        /// SelectCtype and sent to the server, and the values are display labels.
        /// </summary>
        public Dictionary<string, string> CTypeList {
            get
            {
                return  new Dictionary<string, string> { { "1", "轮钟" }, { "2", "选钟" }, { "3", "点钟" }, { "4", "Call钟" } };
            }
        }

        private string m_SelectCtype;

        public string SelectCtype
        {
            get { return m_SelectCtype; }
            set
            {
                m_SelectCtype = value;
                RaisePropertyChanged("SelectCtype");
            }
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        private string billid;

        /// <summary>
        /// roomDetailsDto must not be null, since its members are read straight away.
        /// </summary>
        public RoomReplaceCtypeViewModel(RoomDetailsDto roomDetailsDto)
        {
            RoomDetailsDto = roomDetailsDto;
            SelectCtype = roomDetailsDto.ctype;
            // billid is taken once here, so assigning RoomDetailsDto later does not change which
            // bill is updated.
            this.billid = roomDetailsDto.billid;
        }

        private void ActionOkCommand()
        {

            BusinessResult businessResult = apiRoomBusiness.updateCtype(billid, SelectCtype);
            if (!businessResult.Success)
            {
                CMessageBox.Show(businessResult.Message);
                return;
            }
            _OkcloseAction();
        }


    }
}
