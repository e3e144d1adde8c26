/*
 * Lets the user gather a group of hand cards to be joined with one given card and submits that
 * group to the hand card API. The caller's full card list is shown filtered to cards with stopflag
 * 0, and can be narrowed further by type and by number. Cards enter the group HandCardList by
 * ticking them, by typing a number or serial and searching, or by reading one from the card
 * reader. Ticks live on the shared card objects, so they survive refiltering, and deleting a group
 * member edits the handcardList of the caller's cards directly. OK sends only the id and number of
 * each member, keyed by a deep copy of the starting card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ComBusinessLayer.IBaseBusiness;
using System.Collections.ObjectModel;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System.Windows.Input;
using System.Runtime.InteropServices;
using VelmeVel.CommControls.CMessageBox;
using Models.SelectDto;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using VelmeVel.Update;
using System.Windows;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomHandCardMergeViewModel : BaseViewModel
    {

        private ObservableCollection<t_handcard_infoDto> m_DisplayHandCardList;
        public ObservableCollection<t_handcard_infoDto> DisplayHandCardList
        {
            get { return m_DisplayHandCardList; }
            set
            {
                m_DisplayHandCardList = value;
                RaisePropertyChanged(() => DisplayHandCardList);
            }
        }

        private ObservableCollection<object> m_HandCardTypeList = new ObservableCollection<object>();
        public ObservableCollection<object> HandCardTypeList
        {
            get { return m_HandCardTypeList; }
            set
            {
                m_HandCardTypeList = value;
                RaisePropertyChanged("HandCardTypeList");
            }
        }

        /// <summary>
        /// The default "0" means no type filter.
        /// </summary>
        private string m_SelectHandCardTypeId = "0";
        public string SelectHandCardTypeId
        {
            get { return m_SelectHandCardTypeId; }
            set
            {
                m_SelectHandCardTypeId = value;
                // Changing the type reruns the filter at once, before the change is announced.
                ActionSearchQueryCommand();
                RaisePropertyChanged("SelectHandCardTypeId");
            }
        }

        private string m_HandCardNo;
        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set
            {
                m_HandCardNo = value;
                RaisePropertyChanged("HandCardNo");
            }
        }

        /// <summary>
        /// 是否显示读手牌
        /// </summary>
        private Visibility m_ReadCardVisibility = Visibility.Collapsed;
        public Visibility ReadCardVisibility
        {
            get { return m_ReadCardVisibility; }
            set { m_ReadCardVisibility = value; RaisePropertyChanged("ReadCardVisibility"); }
        }


        private string m_SearchHandCardNo;
        public string SearchHandCardNo
        {
            get { return m_SearchHandCardNo; }
            set
            {
                m_SearchHandCardNo = value;
                RaisePropertyChanged("SearchRoomName");
            }
        }

        private ObservableCollection<t_handcard_infoDto> m_HandCardList;
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                m_HandCardList = value;
                RaisePropertyChanged("HandCardList");
            }
        }


        public ICommand SearchQueryCommand
        {
            get
            {
                return new RelayCommand(ActionSearchQueryCommand);
            }
        }

        public ICommand DeleteHandCardCommand
        {
            get
            {
                return new RelayCommand<string>(ActionDeleteHandCardCommand);
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand(ActionSearchCommand);
            }
        }

        public ICommand SelectHandCardCommand
        {
            get
            {
                return new RelayCommand<t_handcard_infoDto>(ActionSelectHandCardCommand);
            }
        }


        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }
    

        public ICommand ReadCardCommand
        {
            get { return new RelayCommand(ActionReadCardCommand); }
        }

        
        /// <summary>
        /// _listHandcardInfo is the caller's collection itself, not a copy, so ticks and group
        /// edits made here are visible to the caller.
        /// </summary>
        IHandBusiness handBusiness = new HandBusiness();
        private ObservableCollection<t_handcard_infoDto> _listHandcardInfo;
        private t_handcard_infoDto _handcardInfo;

        public RoomHandCardMergeViewModel(t_handcard_infoDto handcardInfo, ObservableCollection<t_handcard_infoDto> listHandcardInfo)
        {

            _listHandcardInfo = listHandcardInfo;
            // The id sent on OK comes from this copy, not from the caller's object.
            _handcardInfo = handcardInfo.DeepClone();
            DisplayHandCardList = new ObservableCollection<t_handcard_infoDto>(listHandcardInfo?.Where(i => i.stopflag == 0));
            HandCardTypeList = handBusiness.GetHandTypeList().ToObservableCollection<object>();
            // The read-card button is shown only when HandKey is above 0.
            if (CommBusiness.HandKey > 0)
            {
                ReadCardVisibility = Visibility.Visible;
            }

            // A tag with no group starts with itself as the only entry. It is ticked only when it is
            // among the shown tags.
            if (handcardInfo.handcardList==null ||handcardInfo.handcardList.Count== 0)
            {
                // The entry is a new object carrying only the number, id and empty or null group
                // list, not the caller's card itself.
                HandCardList = new ObservableCollection<t_handcard_infoDto>() { new t_handcard_infoDto()
                { handcardno = handcardInfo.handcardno,handcardid=handcardInfo.handcardid,handcardList=handcardInfo.handcardList} };

                var s = DisplayHandCardList.FirstOrDefault(i => i.handcardid == handcardInfo.handcardid);
                if (s != null)
                {
                    s.IsChecked = true;
                    s.LastIsChecked = true;
                }
            }
            else
            {
                HandCardList = new ObservableCollection<t_handcard_infoDto>();
                foreach (var item in handcardInfo.handcardList)
                {
                    // Existing group members start ticked when they are among the shown tags.
                    // LastIsChecked mirrors IsChecked so the next click knows the prior state.
                    var handcardinfo = DisplayHandCardList.FirstOrDefault(i => i.handcardid == item.handcardid);
                    if (handcardinfo != null)
                    {
                        handcardinfo.IsChecked = true;
                        handcardinfo.LastIsChecked = true;
                    }
                    // When the member is not among the shown cards, the number and id from its own
                    // group entry are used instead.
                    HandCardList.Add(new t_handcard_infoDto() {handcardno=handcardinfo?.handcardno ?? item.handcardno,handcardid= handcardinfo?.handcardid ?? item.handcardid, handcardList=handcardInfo.handcardList });
                }
            }

        }

        private void ActionSearchQueryCommand()
        {
            // Each search starts again from the full list rather than the current display, so
            // filters never compound and clearing a box widens the result again.
            var querylist = _listHandcardInfo.Where(i => i.stopflag == 0);

            if (!string.IsNullOrWhiteSpace(SelectHandCardTypeId) && SelectHandCardTypeId != "0")
            {
                querylist = querylist.Where(i => i.handcardtypeid == SelectHandCardTypeId);
            }

            if (!string.IsNullOrWhiteSpace(SearchHandCardNo))
            {
                // Number matching is a case-sensitive substring test, e.g. "12" matches "A120".
                querylist = querylist.Where(i => i.handcardno.Contains(SearchHandCardNo));
            }

            // The displayed list is replaced, not edited, but it holds the same card objects, so
            // their ticks carry over.
            DisplayHandCardList = querylist.ToObservableCollection();
        }

        private void ActionSearchCommand()
        {
            // A card already in the group, matched by number or by serial, is not added twice.
            if (HandCardList.Any(i => i.handcardno == HandCardNo||i.snnum== HandCardNo))
            {
                return;
            }

            // Lookup tries the card number first and only then the serial number, over the whole
            // list including stopped cards.
            var handcard = _listHandcardInfo.FirstOrDefault(i => i.handcardno == HandCardNo);
            if (handcard == null)
            {
                handcard = _listHandcardInfo.FirstOrDefault(i => i.snnum == HandCardNo);
                if (handcard == null)
                {
                    CMessageBox.Show("该手牌不存在，请重新查询");
                    return;
                }
            }

            // The found card joins the group as is; its tick in the shown list is not changed
            // here.
            HandCardList.Add(handcard);

        }

        private void ActionDeleteHandCardCommand(string handcardid)
        {
            // Removing a card that is not in the group does nothing, since FirstOrDefault yields
            // null and Remove finds no match.
            HandCardList.Remove(HandCardList.FirstOrDefault(i => i.handcardid == handcardid));
            var mergecurhandcard = _listHandcardInfo.FirstOrDefault(i => i.handcardid == handcardid);
            // The removed card's own group is emptied, and the loop below drops the first matching
            // entry from the group list of every other card that names it.
            if (mergecurhandcard != null && mergecurhandcard.handcardList != null)
            {
                mergecurhandcard.handcardList.Clear();
            }

            foreach (var item in _listHandcardInfo)
            {
                if (item.handcardList == null)
                {
                    continue;
                }

                if (item.handcardList.Any(i => i.handcardid == handcardid))
                {
                    item.handcardList.Remove(item.handcardList.FirstOrDefault(i => i.handcardid == handcardid));
                }

            }

        }

        private void ActionSelectHandCardCommand(t_handcard_infoDto selecthandcard)
        {
            // An unticked card is ticked and added; a ticked card is unticked and removed.
            if (!selecthandcard.LastIsChecked)
            {
                selecthandcard.IsChecked = true;
                selecthandcard.LastIsChecked = true;
                // A card with no group of its own is added once; a card with a group instead
                // brings in every member found in the full list and not yet present, ticking the
                // shown ones, so the clicked card itself is added only if its own list names it.
                if (selecthandcard.handcardList == null || selecthandcard.handcardList.Count == 0)
                {
                    if (HandCardList.FirstOrDefault(i => i.handcardid == selecthandcard.handcardid) != null)
                    {
                        return;
                    }
                    HandCardList.Add(selecthandcard);
                }
                else
                {
                    foreach (var item in selecthandcard.handcardList)
                    {
                        var handcarddto = _listHandcardInfo.FirstOrDefault(i => i.handcardid == item.handcardid);
                        if (handcarddto == null || HandCardList.Any(i => i.handcardid == handcarddto.handcardid))
                        {
                            continue;
                        }
                        HandCardList.Add(handcarddto);
                        var handcardinfo = DisplayHandCardList.FirstOrDefault(i => i.handcardid == item.handcardid);
                        if (handcardinfo != null)
                        {
                            handcardinfo.IsChecked = true;
                            handcardinfo.LastIsChecked = true;
                        }
                    }
                }
            }
            else
            {
                // Unticking removes only the clicked card; members brought in with its group stay
                // in HandCardList.
                selecthandcard.IsChecked = false;
                selecthandcard.LastIsChecked = false;
                var handcard = HandCardList.FirstOrDefault(i => i.handcardid == selecthandcard.handcardid);
                if (handcard != null)
                {
                    HandCardList.Remove(handcard);
                }
            }
        }

        private void ActionOkCommand()
        {
            List<object> listHandcardInfo = new List<object>();
            foreach (var item in HandCardList)
            {
                // Only id and number are sent for each member; an empty group sends an empty list.
                listHandcardInfo.Add(new
                {
                    handcardid = item.handcardid,
                    handcardno = item.handcardno
                });
            }

            IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
            // On failure the message is shown and the dialog stays open, so the user can try
            // again.
            BusinessResult busunessResult = apiHandCardBusiness.NitedHandcard(_handcardInfo.handcardid, listHandcardInfo);
            if (busunessResult.Success)
            {
                _OkcloseAction();
            }
            else
            {
                CMessageBox.Show(busunessResult.Message);
            }
        }


        //手牌号
        private void ActionReadCardCommand()
        {
            // The reader returns a pointer to an ANSI string; a null pointer gives null and so no
            // search, while a non-blank number is searched as if it had been typed.
            IntPtr handmem = DelphiCallDll.ReadLock(CommBusiness.HandLockBand);
            HandCardNo = Marshal.PtrToStringAnsi(handmem);
            if (!string.IsNullOrWhiteSpace(HandCardNo))
            {
                ActionSearchCommand();
            }
        }
    }
}
