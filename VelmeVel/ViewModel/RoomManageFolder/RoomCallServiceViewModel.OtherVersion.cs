/*
 * Drives a call-service window where staff pick service items, set quantities, attach a room, bed
 * or hand card and a remark, and optionally print a service ticket. The constructor reads
 * CommBusiness.OperationMode to choose between a bed list (mode "0") and hand card data, then
 * loads services through the same search that SearchQueryCommand runs. Quantity commands change
 * purchaseqty on items in ServiceList, and OkCommand prints only items whose purchaseqty is above
 * zero. The hand card text commands filter the cached handCardList into HandCardList and keep the
 * typed text for OkCommand. PrintPT is loaded from and saved to the "ServicePrintflag" parameter.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using VelmeVel.CommControls.CMessageBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomCallServiceViewModel : BaseViewModel
    {
        /// <summary>
        /// Each instance creates its own business objects. Rooms for hand-card mode come from
        /// roomBusines, while beds and the full hand card list come from the Api-prefixed objects.
        /// </summary>
        IServiceBusiness serviceBusiness = new ServiceBusiness();
        IRoomBusines roomBusines = new RoomBusines();
        IHandBusiness handBusiness = new HandBusiness();
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        private ObservableCollection<t_service_infoDto> m_ServiceList;
        /// <summary>
        /// 消费商品列表
        /// </summary>
        public ObservableCollection<t_service_infoDto> ServiceList
        {
            get { return m_ServiceList; }
            set
            {
                m_ServiceList = value;
                this.RaisePropertyChanged(() => ServiceList);
            }
        }

        private string m_ServiceName;
        /// <summary>
        /// 查询服务商品
        /// </summary>
        public string ServiceName
        {
            get { return m_ServiceName; }
            set
            {
                m_ServiceName = value;
                this.RaisePropertyChanged(() => ServiceName);
            }
        }
        /// <summary>
        /// Holds t_room_bedDto items typed as object, so OkCommand reads the chosen bed's name by
        /// reflection rather than through a typed property.
        /// </summary>
        private ObservableCollection<object> m_DisPlaybedList;
        /// <summary>
        /// 展示床位列表
        /// </summary>
        public ObservableCollection<object> DisPlaybedList
        {
            get { return m_DisPlaybedList; }
            set
            {
                m_DisPlaybedList = value;
                this.RaisePropertyChanged(() => DisPlaybedList);
            }
        }

        private object m_Selectbed;
        /// <summary>
        /// 选择展示床位
        /// </summary>
        public object Selectbed
        {
            get { return m_Selectbed; }
            set
            {
                m_Selectbed = value;
                this.RaisePropertyChanged("Selectbed");
            }
        }
        private string m_SelectbedId;
        /// <summary>
        /// 选择展示床位id
        /// </summary>
        public string SelectbedId
        {
            get { return m_SelectbedId; }
            set
            {
                m_SelectbedId = value;
                this.RaisePropertyChanged("SelectbedId");
            }
        }
        private ObservableCollection<object> m_RoomList;
        /// <summary>
        /// 房间列表
        /// </summary>
        public ObservableCollection<object> RoomList
        {
            get { return m_RoomList; }
            set
            {
                m_RoomList = value;
                this.RaisePropertyChanged(() => RoomList);
            }
        }
        /// <summary>
        /// Starts as the room passed to the constructor and in hand-card mode is replaced by the
        /// card's room or by the first room. OkCommand refuses to go on while it is blank.
        /// </summary>
        private string m_SelectRoomId;
        /// <summary>
        /// 选择房间Id
        /// </summary>
        public string SelectRoomId
        {
            get { return m_SelectRoomId; }
            set
            {
                m_SelectRoomId = value;
                this.RaisePropertyChanged("SelectRoomId");
            }
        }
        private Visibility m_RoomVisibility = Visibility.Collapsed;
        /// <summary>
        /// 房间列表是否可见
        /// </summary>
        public Visibility RoomVisibility
        {
            get { return m_RoomVisibility; }
            set
            {
                m_RoomVisibility = value;
                this.RaisePropertyChanged("RoomVisibility");
            }
        }
        private Visibility m_BedVisibility;
        /// <summary>
        /// 床位列表是否可见
        /// </summary>
        public Visibility BedVisibility
        {
            get { return m_BedVisibility; }
            set
            {
                m_BedVisibility = value;
                this.RaisePropertyChanged("BedVisibility");
            }
        }
        private Visibility m_HandCardVisibility = Visibility.Collapsed;
        /// <summary>
        /// 手牌列表是否可见
        /// </summary>
        public Visibility HandCardVisibility
        {
            get { return m_HandCardVisibility; }
            set
            {
                m_HandCardVisibility = value;
                this.RaisePropertyChanged("HandCardVisibility");
            }
        }
        private string m_OkButtonText = "确定下单";
        /// <summary>
        /// 确定按钮文字
        /// </summary>
        public string OkButtonText
        {
            get { return m_OkButtonText; }
            set
            {
                m_OkButtonText = value;
                this.RaisePropertyChanged("OkButtonText");
            }
        }
        private string m_HandCardMsg;
        /// <summary>
        /// 选择手牌提示
        /// </summary>
        public string HandCardMsg
        {
            get { return m_HandCardMsg; }
            set
            {
                m_HandCardMsg = value;
                this.RaisePropertyChanged("HandCardMsg");
            }
        }
        /// <summary>
        /// Receives the handcardno of each non-null card assigned to SelectHandCard.
        /// </summary>
        private string m_NewHandCardNo;
        /// <summary>
        /// 重写选择手牌
        /// </summary>
        public string NewHandCardNo
        {
            get { return m_NewHandCardNo; }
            set
            {
                m_NewHandCardNo = value;
                this.RaisePropertyChanged("NewHandCardNo");
            }
        }
        private bool m_IsOpen;
        /// <summary>
        /// 是否显示手牌列表
        /// </summary>
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                this.RaisePropertyChanged(() => IsOpen);
            }
        }

        private string m_Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return m_Remark; }
            set
            {
                m_Remark = value;
                this.RaisePropertyChanged(() => Remark);
            }
        }

        private ObservableCollection<t_handcard_infoDto> m_HandCardList;
        /// <summary>
        /// Unfiltered cache of hand cards, filled only when OperationMode is not "0" and the window
        /// was not opened for a given card. Otherwise it stays empty, so the text commands and the
        /// lookup in OkCommand find nothing.
        /// </summary>
        List<t_handcard_infoDto> handCardList = new List<t_handcard_infoDto>();
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                m_HandCardList = value;
                this.RaisePropertyChanged(() => HandCardList);
            }
        }
        private t_handcard_infoDto m_SelectHandCard;
        /// <summary>
        /// 选择手牌
        /// </summary>
        public t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            set
            {
                m_SelectHandCard = value;

                // Only a non-null card copies its number and closes the popup. Clearing the
                // selection leaves NewHandCardNo and IsOpen as they were, which is why the text
                // commands set IsOpen themselves.
                if (value != null)
                {
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                }

                this.RaisePropertyChanged(() => SelectHandCard);
            }
        }
        List<t_room_bedDto> roombedList;
        /// <summary>
        /// Last text seen by the text commands. OkCommand uses it to look up a card when none was
        /// picked from the popup.
        /// </summary>
        string text;
        private t_room_infoDto _selectroom;
        #region 打印
        /// <summary>
        /// "1" means a ticket is printed on OK, and any other value skips printing. The constructor
        /// overwrites this default with the stored ServicePrintflag value when one exists.
        /// </summary>
        private string m_PrintPT = "1";
        public virtual string PrintPT
        {
            get { return m_PrintPT; }
            set
            {
                m_PrintPT = value;
                this.RaisePropertyChanged("PrintPT");
            }
        }
        #endregion

        /// <summary>
        /// isHandCardMode means the window was opened for one specific hand card: the title then
        /// shows its number and the card is preselected. Otherwise the title shows the room name.
        /// </summary>
        public RoomCallServiceViewModel(Action okclose, t_room_infoDto selectroom,
                                        t_handcard_infoDto handcardinfo = null,
                                        bool isHandCardMode = false)
        {
            _OkcloseAction = okclose;
            _selectroom = selectroom;
            if (isHandCardMode)
            {
                WinTitle = "【" + handcardinfo?.handcardno + "-呼叫服务】";
            }
            else
            {
                WinTitle = "【" + selectroom.name + "-呼叫服务】";
            }
            SelectRoomId = selectroom?.roomid;
            // Loads the service list before any filter is typed, with ServiceName still null.
            ActionSearchQueryCommand();
            // OperationMode "0" is room mode: beds of the given room are shown and the hand card
            // picker is hidden. Any other value hides the beds and works with hand cards instead.
            if (CommBusiness.OperationMode == "0")
            {
                BedVisibility = Visibility.Visible;
                HandCardVisibility = Visibility.Collapsed;
                //按房间操作模式
                var resultbed = apiRoomBusiness.GetRoomBed(selectroom.roomid);
                if (resultbed.Success)
                {
                    roombedList = resultbed.Data as List<t_room_bedDto>;
                }
                // Beds with bedstatus 2 are left out, and a failed GetRoomBed call or Data that is
                // not a List<t_room_bedDto> gives an empty list. For example, a room with beds of
                // status 0, 1 and 2 shows two beds; if exactly one bed remains it is selected at
                // once.
                DisPlaybedList = (roombedList ?? new List<t_room_bedDto>()).Where(i => i.bedstatus != 2).ToObservableCollection<object>();
                if (DisPlaybedList.Count == 1)
                {
                    Selectbed = DisPlaybedList.FirstOrDefault();
                }
            }
            else
            {
                
                BedVisibility = Visibility.Collapsed;
                if (isHandCardMode)
                {
                    // The given card becomes the selection and the picker stays hidden because the
                    // card is fixed for this window.
                    HandCardVisibility = Visibility.Collapsed;
                    SelectHandCard = handcardinfo;
                    var roomlist = roomBusines.GetRoomList("", "", "", "");
                    RoomList = roomlist?.ToObservableCollection<object>();
                    // A card whose roomid is set already belongs to a room, so the room picker is
                    // hidden. A card without a room gets the picker with the first room of
                    // roomlist preselected.
                    if (!string.IsNullOrWhiteSpace(SelectHandCard.roomid))
                    {
                        SelectRoomId = SelectHandCard.roomid;
                        RoomVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        SelectRoomId = roomlist?.FirstOrDefault()?.roomid;
                        RoomVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    HandCardVisibility = Visibility.Visible;
                    // Fetches all hand cards once, maps them from GetHandCardListDto to
                    // t_handcard_infoDto and caches them; a failed call leaves the cache empty.
                    var resulthandlist = apiHandCardBusiness.GetHandcardList("", "", "", "");
                    if (resulthandlist.Success)
                    {
                        var handlist = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(resulthandlist.Data as List<GetHandCardListDto>);
                        handCardList = handlist;
                    }
                }
            }

            // A blank stored flag falls back to "1", so printing is on unless a different value
            // was saved.
            var printpt = paramBusiness.GetParameter("ServicePrintflag");
            PrintPT = string.IsNullOrWhiteSpace(printpt) ? "1" : printpt;
        }
        /// <summary>
        /// 加商品数
        /// </summary>
        public ICommand AddCountCommand
        {
            get { return new RelayCommand<t_service_infoDto>(ActionAddCountCommand); }
        }

        private void ActionAddCountCommand(t_service_infoDto selectitem)
        {
            // No upper limit is applied; each click adds one.
            selectitem.purchaseqty += 1;
        }

        /// <summary>
        /// 减商品数
        /// </summary>
        public ICommand SubCountCommand
        {
            get { return new RelayCommand<t_service_infoDto>(ActionSubCountCommand); }
        }

        private void ActionSubCountCommand(t_service_infoDto selectitem)
        {
            // Quantity never drops below zero, so a click at 0 does nothing.
            if(selectitem.purchaseqty == 0)
            {
                return;
            }
            selectitem.purchaseqty -= 1;
        }

        /// <summary>
        /// 查询服务商品
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(ActionSearchQueryCommand); }
        }

        private void ActionSearchQueryCommand()
        {
            // Replaces ServiceList with the result for the current ServiceName; a null result
            // leaves ServiceList null.
            ServiceList = serviceBusiness.GetServiceList(ServiceName)?.ToObservableCollection();
        }

        /// <summary>
        /// 确定下单
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        private void ActionOkCommand()
        {
            // A room is required in every mode: in room mode it comes from the constructor, in
            // hand-card mode from the card or the room picker.
            if (string.IsNullOrWhiteSpace(SelectRoomId))
            {
                CMessageBox.Show("请选择房间");
                return;
            }
            // When text was typed but no card was picked from the popup, the text is matched
            // exactly against either snnum or handcardno and the first hit is taken. Unlike the
            // contains filter, typing "12" here does not select card "112".
            if (SelectHandCard == null && !string.IsNullOrWhiteSpace(text))
            {
                SelectHandCard = handCardList.FirstOrDefault(i => i.snnum == text || i.handcardno == text);
            }

            // Sends one ticket, not marked as a reprint, with room name, bed name, card number,
            // remark and only the items whose purchaseqty is above zero.
            if (PrintPT == "1")//打印服务
            {
                PrnSendModelDto prnparam = new PrnSendModelDto();
                prnparam.PrnTicketNums = 1;
                prnparam.TicketRePrint = false;

                // Reads a public property called name from whatever object is selected; with no
                // bed selected the name is null.
                string bedname = Selectbed?.GetType().GetProperty("name").GetValue(Selectbed)?.ToString();
                prnModelBusiness.PrintServiceTickInfo(_selectroom?.name, bedname,
                                                  SelectHandCard?.handcardno, Remark,
                                                  ServiceList.Where(i => i.purchaseqty > 0).ToList(), CommBusiness.sysPrnParam, prnparam);
            }
            // The callback passed to the constructor runs after printing, or straight away when
            // printing is off.
            _OkcloseAction.Invoke();
        }
        /// <summary>
        /// 显示过滤手牌
        /// </summary>
        public ICommand TextChangedCommand
        {
            get { return new RelayCommand<TextBox>(ActionTextChangedCommand); }
        }

        private void ActionTextChangedCommand(TextBox textbox)
        {
            // Only a focusable box is handled; for any other box neither text nor the list
            // changes.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                    return;
                }
                // Lists every card whose number contains the text, shortest numbers first, so
                // typing "12" lists "12" before "112" and "1203". The popup opens only when
                // something matches.
                HandCardList = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i => i.handcardno.Length)?.ToObservableCollection();
                if (HandCardList != null && HandCardList.Any())
                {
                    IsOpen = true;
                }
                else
                {
                    IsOpen = false;
                }
            }

        }

        /// <summary>
        /// 回车选择手牌
        /// </summary>
        public ICommand TextEnterCommand
        {
            get { return new RelayCommand<TextBox>(ActionTextEnterCommand); }
        }

        private void ActionTextEnterCommand(TextBox textbox)
        {
            if (textbox.Focusable)
            {
                text = textbox.Text;

                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                    return;
                }
                // Enter matches snnum exactly instead of a substring of handcardno, so only cards
                // with that exact serial are listed.
                HandCardList = handCardList.Where(i => i.snnum == textbox.Text).OrderBy(i =>
                                                       i.handcardno.Length)?.ToObservableCollection();
                if (HandCardList != null && HandCardList.Any())
                {
                    IsOpen = true;
                }
                else
                {
                    IsOpen = false;
                }
            }
         
        }
        /// <summary>
        /// 选择打印
        /// </summary>
        public ICommand PrintClickCommand
        {
            get { return new RelayCommand(ActionPrintClickCommand); }
        }

        private void ActionPrintClickCommand()
        {
            // Saves the current PrintPT under the ServicePrintflag code for this SID and SPID, the
            // same code the constructor reads when choosing whether to print.
            t_bi_parameter parameter = new t_bi_parameter()
            {
                code = "ServicePrintflag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = PrintPT,
            };
            paramBusiness.UpdateParameter(parameter);
        }
    }
}
