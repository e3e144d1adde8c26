/*
 * Lets the user find a hand card by typing or scanning into a text box, then prints a shoe ticket
 * for the chosen card. The constructor fetches every hand card once from the web API into
 * handCardList. Typing filters that cache by substring of the card number. Enter filters it by
 * exact serial number. Either way the matches go into HandCardList, and IsOpen shows the dropdown
 * only when something matched. Picking a card copies its number into NewHandCardNo and closes the
 * dropdown. OK sends the card number and the current user's name to the ticket printer.
 */
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Ioc;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ComBusinessLayer.IWebApiBusiness;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using ComBusinessLayer.IBaseBusiness;
using Models.ClientModels;
using ComBusinessLayer.WebApiBusiness;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 手牌ViewModel
    /// </summary>
    public class RoomTakeTheShoesOrderViewModel : BaseViewModel
    {
        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();

        /// <summary>
        /// 打印单据接口
        /// </summary>
        private IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        /// <summary>
        /// Text shown for the chosen card; the SelectHandCard setter writes it whenever a non-null
        /// card is picked.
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
        private string m_NewHandCardNo;

        /// <summary>
        /// 是否展开状态
        /// </summary>
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set {
                m_IsOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }
        private bool m_IsOpen;

        /// <summary>
        /// 手牌列表
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set {
                m_HandCardList = value;
                RaisePropertyChanged(() => HandCardList);
            }
        }
        private ObservableCollection<t_handcard_infoDto> m_HandCardList;

        /// <summary>
        /// 选择手牌
        /// </summary>
        public t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            set {
                m_SelectHandCard = value;
                // A null selection leaves NewHandCardNo and IsOpen unchanged, so clearing the
                // selection does not clear the shown number.
                if (value != null)
                {
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                }
                RaisePropertyChanged(() => SelectHandCard);
            }
        }
        private t_handcard_infoDto m_SelectHandCard;

        /// <summary>
        /// 输入框编辑回车事件
        /// </summary>
        public ICommand TextChangedCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand; the same holds for the
                // other two commands.
                return new RelayCommand<TextBox>(ActionTextChangedCommand);
            }
        }

        /// <summary>
        /// 输入回车事件
        /// </summary>
        public ICommand TextEnterCommand
        {
            get
            {
                return new RelayCommand<TextBox>(ActionTextEnterCommand);
            }
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        /// <summary>
        /// Local cache that all filtering reads from; it is filled only by the constructor and
        /// stays empty if the API call fails, in which case no search finds anything.
        /// </summary>
        List<t_handcard_infoDto> handCardList = new List<t_handcard_infoDto>();

        /// <summary>
        /// 构造
        /// </summary>
        public RoomTakeTheShoesOrderViewModel()
        {
            // Page 1 with a page size of 9999 pulls the whole list in one synchronous call while
            // the view model is being built.
            var apiBusinessResult = apiHandCardBusiness.GetHandcardList("","","",1,9999,"");
            if (apiBusinessResult.Success)
            {
                var datas = apiBusinessResult.Data as List<GetHandCardListDto>;
                var data = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(datas);
                handCardList = data;
            }
        }

        string text;

        /// <summary>
        /// 输入框编辑回车事件行为
        /// </summary>
        void ActionTextChangedCommand(TextBox textbox)
        {
            // Input is handled only when the TextBox is Focusable; otherwise the list and dropdown
            // are left as they are.
            if(textbox.Focusable)
            {
                text = textbox.Text;
                // Blank or whitespace-only text closes the dropdown and drops the selection
                // instead of listing every card.
                if(string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    this.SelectHandCard = null;
                    return;
                }
                // Substring match on handcardno, shortest numbers first, so the closest match sits
                // on top; e.g. typing "12" against "1203", "112", "12" lists "12", "112", "1203",
                // and OrderBy keeps source order among equal lengths.
                this.HandCardList = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i => i.handcardno.Length)?.ToObservableCollection();
                if (this.HandCardList != null && this.HandCardList.Any())
                {
                    IsOpen = true;
                }
                else
                    IsOpen = false;
            }
        }

        /// <summary>
        /// 输入框编辑回车事件行为
        /// </summary>
        void ActionTextEnterCommand(TextBox textbox)
        {
            if(textbox.Focusable)
            {
                text = textbox.Text;
                if(string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    this.SelectHandCard = null;
                    return;
                }
                // Enter uses an exact, case-sensitive match on snnum rather than a substring of
                // the card number, so a complete serial finds its card directly.
                this.HandCardList = handCardList.Where(i => i.snnum ==textbox.Text).OrderBy(i => i.handcardno.Length)?.ToObservableCollection();
                if (this.HandCardList != null && this.HandCardList.Any())
                {
                    IsOpen = true;
                }
                else
                    IsOpen = false;
            }
        }

        /// <summary>
        /// 确认按钮事件
        /// </summary>
        private void ActionOkCommand()
        {
            // Without a chosen card OK does nothing, and no message is shown.
            if (SelectHandCard == null)
                return;
            var prnParamentDto = new PrnSendModelDto();
            // Asks for a single ticket that is not marked as a reprint.
            prnParamentDto.PrnTicketNums = 1;
            prnParamentDto.TicketRePrint = false;

            // Only the cashier name and the card number are filled; every other field of the sale
            // master keeps its default.
            var saleorder = new t_sale_masterDto()
            {
                cashname = CommBusiness.systemParam.SysUserModel.name,
                handcardnos = SelectHandCard.handcardno,
            };
            prnModelBusiness.PrnShoeTickInfoThread(saleorder, null, CommBusiness.sysPrnParam, prnParamentDto);

        }

    }
}
