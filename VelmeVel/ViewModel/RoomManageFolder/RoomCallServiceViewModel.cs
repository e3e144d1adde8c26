/*
 * View model for a dialog that requests services for a room, bed or hand card and can print a
 * service ticket. The constructor stores the passed room and hand card, sets the title, loads the
 * service list and reads the saved print flag. Load is a separate call that picks which panels to
 * show from CommBusiness.OperationMode and fetches the beds or hand cards. The user changes
 * purchaseqty per service and picks a hand card from a list filtered by the text commands.
 * ActionOkCommand checks the room, tries a last hand card match, prints the services with a
 * quantity above zero when PrintPT is "1", then runs the close callback.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 呼叫服务界面数据层
    /// </summary>
    public class RoomCallServiceViewModel : BaseViewModel
    {
        /// <summary>
        /// Each dependency is created with new in its field initializer, so every dialog instance
        /// builds its own set of business objects.
        /// </summary>
        private ComBusinessLayer.IBaseBusiness.IServiceBusiness serviceBusiness = new ServiceBusiness();
        private ComBusinessLayer.IBaseBusiness.IRoomBusines roomBusines = new RoomBusines();
        private ComBusinessLayer.IBaseBusiness.IHandBusiness handBusiness = new HandBusiness();
        private IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        private IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        private ComBusinessLayer.IBaseBusiness.IParamBusiness paramBusiness = new ParamBusiness();
        private IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        /// <summary>
        /// okclose runs at the end of ActionOkCommand, in every case where the room check passes;
        /// handcardinfo and isHandCardMode switch both the title and the branch Load takes later.
        /// </summary>
        public RoomCallServiceViewModel(Action okclose, t_room_infoDto selectroom, t_handcard_infoDto handcardinfo = null, bool isHandCardMode = false)
        {
            _OkcloseAction = okclose;
            _selectroom = selectroom;
            _isHandCardMode = isHandCardMode;
            _handcardinfo = handcardinfo;

            if (isHandCardMode)
            {
                // The null-conditional means a null hand card gives a title with an empty card
                // number instead of throwing.
                WinTitle = "【" + handcardinfo?.handcardno + "-呼叫服务】";
            }
            else
            {
                // Here selectroom.name is read directly, so room mode needs a non-null room;
                // SelectRoomId below uses ?. and becomes null without one.
                WinTitle = "【" + selectroom.name + "-呼叫服务】";
            }
            SelectRoomId = selectroom?.roomid;
            // Runs while ServiceName is still unset (null), so the first list comes from
            // GetServiceList with no name filter value.
            ActionSearchQueryCommand();
            string ProductPrintflag = paramBusiness.GetParameter("ServicePrintflag");
            // A missing or whitespace parameter falls back to "1", which turns printing on in
            // ActionOkCommand; a stored "0" keeps it off.
            PrintPT = string.IsNullOrWhiteSpace(ProductPrintflag) ? "1" : ProductPrintflag;
        }

        private ObservableCollection<t_service_infoDto> m_ServiceList;
        /// <summary>
        /// 商品列表绑定
        /// </summary>
        public ObservableCollection<t_service_infoDto> ServiceList
        {
            get { return m_ServiceList; }
            set
            {
                m_ServiceList = value;
                RaisePropertyChanged(() => ServiceList);
            }
        }

        private string m_ServiceName;
        /// <summary>
        ///  服务名称
        /// </summary>
        public string ServiceName
        {
            get => m_ServiceName;
            set
            {
                m_ServiceName = value;
                RaisePropertyChanged(() => ServiceName);
            }
        }

        /// <summary>
        /// Beds are held as object, which is why ActionOkCommand reads the bed name by reflection.
        /// </summary>
        private ObservableCollection<object> m_DisPlaybedList;

        public ObservableCollection<object> DisPlaybedList
        {
            get => m_DisPlaybedList;
            set
            {
                m_DisPlaybedList = value; RaisePropertyChanged(() => DisPlaybedList);
            }
        }
        private object m_Selectbed;
        /// <summary>
        /// 选择的床位
        /// </summary>
        public object Selectbed
        {
            get => m_Selectbed;
            set { m_Selectbed = value; RaisePropertyChanged("Selectbed"); }
        }
        private string m_SelectbedId;

        public string SelectbedId
        {
            get => m_SelectbedId;
            set { m_SelectbedId = value; RaisePropertyChanged("SelectbedId"); }
        }

        private ObservableCollection<object> m_RoomList;
        /// <summary>
        /// 区域列表
        /// </summary>
        public ObservableCollection<object> RoomList
        {
            get => m_RoomList;
            set
            {
                m_RoomList = value;
                RaisePropertyChanged(() => RoomList);
            }
        }
        private string m_SelectRoomId;
        /// <summary>
        /// 选择的房间ID
        /// </summary>
        public string SelectRoomId
        {
            get => m_SelectRoomId;
            set
            {
                m_SelectRoomId = value;
                RaisePropertyChanged("SelectRoomId");
            }
        }

        private Visibility m_BedVisibility;
        /// <summary>
        /// 床位列表显示
        /// </summary>
        public Visibility BedVisibility
        {
            get { return m_BedVisibility; }
            set
            {
                m_BedVisibility = value; RaisePropertyChanged("BedVisibility");
            }
        }

        private Visibility m_RoomVisibility = Visibility.Collapsed;
        /// <summary>
        /// 区域显示
        /// </summary>
        public Visibility RoomVisibility
        {
            get { return m_RoomVisibility; }
            set
            {
                m_RoomVisibility = value; RaisePropertyChanged("RoomVisibility");
            }
        }

        private Visibility m_HandCardVisibility = Visibility.Collapsed;
        /// <summary>
        /// 手卡显示
        /// </summary>
        public Visibility HandCardVisibility
        {
            get { return m_HandCardVisibility; }
            set
            {
                m_HandCardVisibility = value; RaisePropertyChanged("HandCardVisibility");
            }
        }

        private string m_OkButtonText = "确定下单";

        /// <summary>
        /// 确认按钮文本
        /// </summary>
        public string OkButtonText
        {
            get { return m_OkButtonText; }
            set
            {
                m_OkButtonText = value;
                RaisePropertyChanged("OkButtonText");
            }
        }

        private string m_HandCardMsg;
        /// <summary>
        /// 输入的手卡检索
        /// </summary>
        public string HandCardMsg
        {
            get { return m_HandCardMsg; }
            set
            {
                m_HandCardMsg = value;
                RaisePropertyChanged("HandCardMsg");
            }
        }

        private string m_NewHandCardNo;
        /// <summary>
        /// 手卡选择
        /// </summary>
        public string NewHandCardNo
        {
            get { return m_NewHandCardNo; }
            set
            {
                m_NewHandCardNo = value;
                RaisePropertyChanged("NewHandCardNo");
            }
        }

        private bool m_IsOpen;
        /// <summary>
        /// 手卡下拉框状态
        /// </summary>
        public bool IsOpen
        {
            get => m_IsOpen;
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }

        private string m_Remark;

        public string Remark
        {
            get => m_Remark;
            set
            {
                m_Remark = value;
                RaisePropertyChanged(() => Remark);
            }
        }
        /// <summary>
        /// The filtered subset shown in the dropdown; the text commands rebuild it from the private
        /// full handCardList and never change that full list.
        /// </summary>
        private ObservableCollection<t_handcard_infoDto> m_HandCardList;
        /// <summary>
        /// 手卡绑定列表
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get => m_HandCardList;
            set
            {
                m_HandCardList = value;
                RaisePropertyChanged(() => HandCardList);
            }
        }

        private t_handcard_infoDto m_SelectHandCard;
        /// <summary>
        /// 选择的手卡实体
        /// </summary>
        public t_handcard_infoDto SelectHandCard
        {
            get => m_SelectHandCard;
            set
            {
                m_SelectHandCard = value;
                // A null selection leaves NewHandCardNo as it was and does not touch IsOpen; only
                // a real selection copies the number and closes the dropdown.
                if (value != null)
                {
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                }
                RaisePropertyChanged(() => SelectHandCard);
            }
        }
        /// <summary>
        /// 同一品项同一批次，是否合并打印标签
        /// </summary>
        private string m_PrintPT = "1";

        /// <summary>
        /// Only the exact value "1" makes ActionOkCommand print; ActionPrintClickCommand saves
        /// whatever value this holds.
        /// </summary>
        public virtual string PrintPT
        {
            get { return m_PrintPT; }
            set { m_PrintPT = value; RaisePropertyChanged("PrintPT"); }
        }


        /// <summary>
        /// 手卡列表
        /// </summary>
        private List<t_handcard_infoDto> handCardList = new List<t_handcard_infoDto>();
        /// <summary>
        /// 床位列表
        /// </summary>
        private List<t_room_bedDto> roombedList;
        /// <summary>
        /// 检索文本
        /// </summary>
        private string text;
        /// <summary>
        /// 传进来的区域状态
        /// </summary>
        t_room_infoDto _selectroom;

        /// <summary>
        /// Chooses between picking a hand card from a fetched list (false) and working with the
        /// hand card given to the constructor (true).
        /// </summary>
        bool _isHandCardMode;//是否手卡模式
        t_handcard_infoDto _handcardinfo;

        /// <summary>
        /// These are expression-bodied, so each read of a command property creates a new
        /// RelayCommand instance.
        /// </summary>
        public ICommand AddCountCommand => new RelayCommand<t_service_infoDto>(ActionAddCountCommand);
        public ICommand SubCountCommand => new RelayCommand<t_service_infoDto>(ActionSubCountCommand);
        public ICommand SearchQueryCommand => new RelayCommand(ActionSearchQueryCommand);
        public ICommand OkCommand => new RelayCommand(ActionOkCommand);
        public ICommand TextChangedCommand => new RelayCommand<System.Windows.Controls.TextBox>(ActionTextChangedCommand);
        public ICommand TextEnterCommand => new RelayCommand<System.Windows.Controls.TextBox>(ActionTextEnterCommand);
        public ICommand PrintClickCommand => new RelayCommand(ActionPrintClickCommand);

        /// <summary>
        /// No upper limit; only services whose quantity ends above zero reach the printed ticket.
        /// </summary>
        private void ActionAddCountCommand(t_service_infoDto selectitem)
        {
            selectitem.purchaseqty += 1;
        }

        private void ActionSubCountCommand(t_service_infoDto selectitem)
        {
            // Keeps quantities at zero or above: from 1 a press gives 0, and later presses do
            // nothing.
            if (selectitem.purchaseqty == 0) return;
            selectitem.purchaseqty -= 1;
        }

        /// <summary>
        /// 初始化赋值
        /// </summary>
        public void Load()
        {

            // The constructor does not call Load, so the view must call it before the panels and
            // lists are set; mode "0" shows beds and hides the hand card panel.
            if (CommBusiness.OperationMode == "0")//板房
            {
                BedVisibility = Visibility.Visible;
                HandCardVisibility = Visibility.Collapsed;
                RoomModeVisibility = Visibility.Collapsed;

                //调用接口获取此房间床位
                var resultdata = apiRoomBusiness.GetRoomBed(_selectroom.roomid);
                // On failure roombedList keeps its earlier value, which is null on a first load;
                // the ?? below turns that into an empty list.
                if (resultdata.Success)
                {
                    roombedList = resultdata.Data as List<t_room_bedDto>;
                }

                //显示可呼叫的床位
                DisPlaybedList = (roombedList ?? new List<t_room_bedDto>()).Where(i => i.bedstatus != 2).ToObservableCollection<object>();

                // One bed is picked automatically, several use the room's first detail row, and
                // none leaves Selectbed unset.
                if (DisPlaybedList.Count == 1)//只有一条数据才初始化默认值
                {
                    Selectbed = DisPlaybedList.FirstOrDefault();
                }
                else if (DisPlaybedList.Count > 1)
                {
                    if (_selectroom?.RoomDetailsList != null)
                    {
                        if (_selectroom?.RoomDetailsList.Count > 0)
                        {
                            // Matches the bedid of the first room detail against the unfiltered
                            // roombedList; no match sets Selectbed to null.
                            Selectbed = roombedList.FirstOrDefault(i => i.bedid == _selectroom.RoomDetailsList.FirstOrDefault().bedid);
                        }
                    }
                }
            }
            else
            {
                // All other modes hide beds; mode "1" also hides the room-mode panel.
                if (CommBusiness.OperationMode == "1")
                {
                    RoomModeVisibility = Visibility.Collapsed;
                }
                BedVisibility = Visibility.Collapsed;
                if (!_isHandCardMode)
                {
                    //普通模式
                    HandCardVisibility = Visibility.Visible;
                    // Empty text filters with 1 and 9999 fetch the hand cards in one call; the
                    // result is mapped to t_handcard_infoDto and kept as the full list that the
                    // text commands filter.
                    var handresult = apiHandCardBusiness.GetHandcardList("", "", "", 1, 9999,"");
                    if (handresult.Success)
                    {
                        var handcard = handresult.Data as List<GetHandCardListDto>;
                        var DtoConver = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(handcard);
                        handCardList = DtoConver;

                        // The card passed in wins; otherwise the room's own hand card is picked
                        // only when SkipOpenOption is "1". If the fetch fails, handCardList stays
                        // the empty list it started as.
                        if (_handcardinfo != null)
                        {
                            SelectHandCard = handCardList.FirstOrDefault(i => i.handcardid == _handcardinfo.handcardid);
                        }
                        else
                        {
                            if (CommBusiness.systemParam.SkipOpenOption == "1" && !string.IsNullOrWhiteSpace(_selectroom.roomhandcardid))
                            {
                                SelectHandCard = handCardList.FirstOrDefault(i => i.handcardid == _selectroom.roomhandcardid);
                            }
                        }
                    }
                }
                else
                {
                    //手卡模式 从区域列表界面过来 
                    HandCardVisibility = Visibility.Collapsed;
                    // In this branch the passed hand card must be non-null, since
                    // SelectHandCard.roomid is read right after.
                    SelectHandCard = _handcardinfo;
                    var roomresult = roomBusines.GetRoomList("", "", "", "");
                    RoomList = roomresult?.ToObservableCollection<object>();
                    // A card already tied to a room fixes that room and hides the picker;
                    // otherwise, with SkipOpenOption "1" and a handcardroomid, that room is
                    // preselected and the picker shown; if neither applies, SelectRoomId keeps the
                    // value the constructor took from selectroom.
                    if (!string.IsNullOrWhiteSpace(SelectHandCard.roomid))
                    {
                        SelectRoomId = SelectHandCard.roomid;
                        RoomVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        //跳转优先级大于手卡优先级
                        if (CommBusiness.systemParam.SkipOpenOption == "1" && !string.IsNullOrWhiteSpace(_handcardinfo.handcardroomid))
                        {
                            SelectRoomId = _handcardinfo.handcardroomid;
                            RoomVisibility = Visibility.Visible;
                            RoomModeVisibility = Visibility.Visible;
                        }
                    }
                }
            }
            //套餐的时候隐藏床位
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                BedVisibility = Visibility.Collapsed;
            }
        }



        /// <summary>
        /// 查询服务列表
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            //从本地数据库加载服务
            var list = serviceBusiness.GetServiceList(ServiceName);
            // A null result leaves ServiceList null; each query replaces the whole collection.
            ServiceList = list?.ToObservableCollection();
        }

        /// <summary>
        /// 呼叫操作
        /// </summary>
        private void ActionOkCommand()
        {
            // A room is required before anything else; the message text is looked up by
            // Constants.Main_RoomMsg.
            if (string.IsNullOrWhiteSpace(SelectRoomId))
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg));
                return;
            }

            //如果手卡为空，传入的文本不为空，默认匹配一次
            if (SelectHandCard == null && !string.IsNullOrWhiteSpace(text))
            {
                // Covers text typed but never picked from the dropdown: the last typed text must
                // equal snnum or handcardno exactly, the first match wins, and no match leaves the
                // ticket without a card number.
                SelectHandCard = handCardList.Where(i => i.snnum == text || i.handcardno == text).FirstOrDefault();
            }

            //P打印 打印服务小票
            if (PrintPT == "1")
            {
                // One copy, marked as not a reprint.
                PrnSendModelDto ptreprint = new PrnSendModelDto();
                ptreprint.PrnTicketNums = 1;
                ptreprint.TicketRePrint = false;
                // Reads the "name" property of whatever object is selected; a null Selectbed gives
                // a null bed name.
                var bedname = Selectbed?.GetType().GetProperty("name").GetValue(Selectbed)?.ToString();
                // Only services with purchaseqty above zero are sent, together with the room name,
                // bed name, card number, remark and CommBusiness.sysPrnParam.
                prnModelBusiness.PrintServiceTickInfo(_selectroom?.name,
                   bedname,
                    SelectHandCard?.handcardno, Remark,
                    ServiceList.Where(i => i.purchaseqty > 0).ToList(), CommBusiness.sysPrnParam, ptreprint);
            }
            // Runs whether or not printing happened, so with PrintPT other than "1" OK only closes
            // the dialog.
            _OkcloseAction();
        }


        /// <summary>
        /// 手卡号Text输入检索
        /// </summary>
        /// <param name="textbox"></param>
        private void ActionTextChangedCommand(System.Windows.Controls.TextBox textbox)
        {
            // Text is only handled when the box is focusable; the raw text is kept in text for the
            // fallback match in ActionOkCommand.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                    return;
                }
                else
                {
                    // Substring match on handcardno, shortest number first: typing "12" lists "12"
                    // before "112" and "1203".
                    HandCardList = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i => i.handcardno.Length).ToObservableCollection();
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
        }

        /// <summary>
        /// Same flow as typing, but the match is an exact snnum comparison, and even a single match
        /// is not selected on its own; the user still picks it, or ActionOkCommand matches the
        /// stored text.
        /// </summary>
        private void ActionTextEnterCommand(System.Windows.Controls.TextBox textbox)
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
                else
                {
                    //手卡输入器回车
                    HandCardList = handCardList.Where(i => i.snnum == textbox.Text).OrderBy(i => i.handcardno.Length).ToObservableCollection();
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
        }

        private void ActionPrintClickCommand()
        {
            // Saves the current PrintPT under the same "ServicePrintflag" code that the
            // constructor reads with GetParameter, stored as type "MemoryParam" with
            // CommBusiness.SID and CommBusiness.SPID.
            t_bi_parameter paramDto = new t_bi_parameter
            {
                code = "ServicePrintflag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = PrintPT
            };

            paramBusiness.UpdateParameter(paramDto);
        }

    }
}
