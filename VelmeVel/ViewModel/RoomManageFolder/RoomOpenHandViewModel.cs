/*
 * Loads every hand card once in the constructor and then searches that list in memory when the
 * user presses Enter in a TextBox. Matches fill HandCardList; one match is picked at once, and
 * several open a list for the user to choose from, bound through IsOpen. Assigning SelectHandCard
 * adds the card to SelectHandCardList, resets the input and closes the list. The alone and team
 * commands check that something is selected and then call OpenHand with groupflag 0 or 1, which
 * sends the whole selection to GroupOpenHandcard and closes the view on success.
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
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomOpenHandViewModel : BaseViewModel
    {
        /// <summary>
        /// Has no setter, so each search clears and refills this same instance instead of replacing
        /// it.
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList { get; } = new ObservableCollection<t_handcard_infoDto>();
        private ObservableCollection<t_handcard_infoDto> m_SelectHandCardList = new ObservableCollection<t_handcard_infoDto>();
        /// <summary>
        /// Cards picked for opening. The SelectHandCard setter keeps handcardid unique here, and
        /// DeleteCommand removes entries.
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> SelectHandCardList
        {
            get { return m_SelectHandCardList; }
            set
            {
                m_SelectHandCardList = value;
                RaisePropertyChanged(() => SelectHandCardList);
            }
        }

        /// <summary>
        /// Full tag list used for in-memory search. It stays empty if the load in the constructor
        /// fails.
        /// </summary>
        private List<t_handcard_infoDto> handCardList = new List<t_handcard_infoDto>();
        private t_handcard_infoDto m_SelectHandCard;

        /// <summary>
        /// A null value is stored and raised but skips the reset and add steps.
        /// </summary>
        public t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            set
            {
                m_SelectHandCard = value;
                if (value != null)
                {
                    NewHandCardNo = "";
                    IsOpen = false;
                    // Duplicates are found by handcardid, not by reference, so the same card
                    // picked again from a new search result is not added twice.
                    if (!SelectHandCardList.Any(i => i.handcardid == value.handcardid))
                    {
                        SelectHandCardList.Add(value);
                    }
                }
                RaisePropertyChanged(() => SelectHandCard);
            }
        }

        private string m_NewHandCardNo;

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

        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }
        /// <summary>
        /// Holds the raw input from the latest text command so the filter lambdas can read it.
        /// </summary>
        private string text { get; set; }


        [Obsolete("当前逻辑修改，不再使用此 Command")]
        public ICommand TextChangedCommand
        {
            // Each read builds a new RelayCommand; the other command properties do the same.
            get { return new RelayCommand<TextBox>(ActionTextChangedCommand); }
        }

        public ICommand TextEnterCommand
        {
            get { return new RelayCommand<TextBox>(ActionTextEnterCommand); }
        }
        public ICommand DeleteCommand
        {
            get { return new RelayCommand<t_handcard_infoDto>(ActionDeleteCommand); }
        }
        public ICommand AloneHandCommand
        {
            get { return new RelayCommand(ActionAloneHandCommand); }
        }
        public ICommand TeamHandCommand
        {
            get { return new RelayCommand(ActionTeamHandCommand); }
        }
        private IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        public RoomOpenHandViewModel()
        {
            // One call fetches the list. Any card it does not return cannot be found by the search
            // later.
            var result = apiHandCardBusiness.GetHandcardList("", "", "0", 1, 9999, "");
            if (result.Success)
            {
                var hands = result.Data as List<GetHandCardListDto>;
                // Maps the API shape GetHandCardListDto onto t_handcard_infoDto, the type the rest
                // of the view model stores.
                var dtos = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(hands);
                handCardList = dtos.ToList();
            }
        }

        [Obsolete("当前逻辑修改，不再使用此方法")]
        private void ActionTextChangedCommand(TextBox textbox)
        {
            // Input from a TextBox that is not Focusable is ignored.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                    return;
                }
                HandCardList.Clear();
                // The match on handcardno is case-sensitive, and shorter card numbers sort first.
                var showList = handCardList.Where(i => i.handcardno.Contains(text))
                                           .OrderBy(i => i.handcardno.Length);
                if (showList == null) { return; }
                showList.ToObservableCollection(HandCardList);
                if (HandCardList != null && HandCardList.Any())
                {
                    IsOpen = true;
                    return;
                }
                IsOpen = false;
            }
        }


        private void ActionTextEnterCommand(TextBox textbox)
        {
            // Blank input closes the list but keeps the current selection.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(text))
                {
                    IsOpen = false;
                    return;
                }
                HandCardList.Clear();
                // Match ignoring case on handcardno, or on snnum when it is not blank. For input
                // "a1", card "A12" matches, and so does a card whose snnum is "XA1Y". Ordering by
                // handcardno length puts "A12" before "A123".
                var showList = handCardList.Where(i => i.handcardno.ToLower().Contains(text.ToLower())
                                                 || (!string.IsNullOrWhiteSpace(i.snnum) && i.snnum.ToLower().Contains(text.ToLower())))//手牌号或者SN码
                                           .OrderBy(i => i.handcardno.Length);
                if (showList == null) { return; }
                showList.ToObservableCollection(HandCardList);
                if (HandCardList.Any())
                {
                    // Exactly one match goes straight through the SelectHandCard setter, which
                    // adds it and closes the list. Two or more open the list so the user can pick
                    // one.
                    if (HandCardList.Count == 1)
                    {
                        SelectHandCard = HandCardList[0];
                    }
                    else if (HandCardList.Count > 1)
                    {
                        IsOpen = true;
                    }
                }
                else
                {
                    IsOpen = false;
                }
            }
        }

        private void ActionDeleteCommand(t_handcard_infoDto select)
        {
            // Removing a card that is not in the list does nothing.
            SelectHandCardList.Remove(select);
        }

        private void ActionTeamHandCommand()
        {
            // With nothing selected, a prompt is shown and no request is sent.
            if (SelectHandCardList == null || SelectHandCardList.Count() == 0)
            {
                CMessageBox.Show("请选择手牌");
                return;
            }
            OpenHand(1);
        }

        private void ActionAloneHandCommand()
        {
            if (SelectHandCardList == null || SelectHandCardList.Count() == 0)
            {
                CMessageBox.Show("请选择手牌");
                return;
            }
            OpenHand(0);
        }

        /// <summary>
        /// groupflag is passed on unchanged: 0 from the alone command, 1 from the team command.
        /// </summary>
        private void OpenHand(int groupflag)
        {
            BusinessResult businessResult = apiHandCardBusiness.GroupOpenHandcard(SelectHandCardList, groupflag);
            if (businessResult.Success)
            {
                CMessageBox.Show("开牌成功");
                // The view is closed only after a successful call. On failure the server message
                // is shown and the selection is kept so the user can try again.
                _OkcloseAction();
            }
            else
            {
                CMessageBox.Show(businessResult.Message);
            }
        }

    }
}
