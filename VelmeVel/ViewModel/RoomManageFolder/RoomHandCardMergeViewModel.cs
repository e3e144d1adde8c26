/*
 * Backs a picker for choosing which hand cards are merged with one card. The constructor fetches
 * the card list from the web API and keeps it in _listHandcardInfo, which every lookup uses. It
 * then builds the filtered DisplayHandCardList and fills HandCardList with the card's current
 * merge group. Filter setters and SearchQueryCommand rebuild the display list. The select, search,
 * read-card and delete commands add to or take from HandCardList and set the
 * IsChecked/LastIsChecked flags on the display rows to match. OkCommand sends HandCardList as the
 * new group for the original card's id.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using SeviceLayer;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomHandCardMergeViewModel : BaseViewModel
    {
        /// <summary>
        /// Cards shown in the picker, filled from _listHandcardInfo by the constructor and
        /// ActionSearchQueryCommand.
        /// </summary>
        private ObservableCollection<t_handcard_infoDto> m_DisplayHandCardList;

        private string m_HandCardNo;

        private string m_SearchHandCardNo;

        /// <summary>
        /// The working merge group that ActionOkCommand sends; throughout this class its entries
        /// are matched by handcardid.
        /// </summary>
        private ObservableCollection<t_handcard_infoDto> m_HandCardList;

        /// <summary>
        /// The full card list settled on by the constructor; every search, lookup and delete works
        /// against it rather than against the displayed subset.
        /// </summary>
        private ObservableCollection<t_handcard_infoDto> _listHandcardInfo;

        /// <summary>
        /// Holds the result of DeepClone on the card passed in; only its handcardid is read, as the
        /// merge target in ActionOkCommand.
        /// </summary>
        private t_handcard_infoDto _handcardInfo;

        public ObservableCollection<t_handcard_infoDto> DisplayHandCardList
        {
            get { return m_DisplayHandCardList; }
            set
            {
                m_DisplayHandCardList = value;
                RaisePropertyChanged(() => DisplayHandCardList);
            }
        }

        /// <summary>
        /// 搜索类型集合
        /// </summary>
        public ObservableCollection<object> HandCardTypeList
        {
            get { return m_HandCardTypeList; }
            set { m_HandCardTypeList = value; RaisePropertyChanged("HandCardTypeList"); }
        }

        /// <summary>
        /// 搜索类型
        /// </summary>
        public string SelectHandCardTypeId
        {
            get { return m_SelectHandCardTypeId; }
            // Assigning a type reruns the filter before notifying. ActionSearchQueryCommand reads
            // _listHandcardInfo, so this setter needs the constructor to have set that list first.
            set { m_SelectHandCardTypeId = value; ActionSearchQueryCommand(); RaisePropertyChanged("SelectHandCardTypeId"); }
        }

        /// <summary>
        /// 输入手牌编号
        /// </summary>
        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set { m_HandCardNo = value; RaisePropertyChanged("HandCardNo"); }
        }

        /// <summary>
        /// 读卡按钮可见性
        /// </summary>
        public Visibility ReadCardVisibility
        {
            get { return m_ReadCardVisibility; }
            set
            {
                m_ReadCardVisibility = value;
                RaisePropertyChanged("ReadCardVisibility");
            }
        }

        /// <summary>
        /// 搜索手牌编号
        /// </summary>
        public string SearchHandCardNo
        {
            get { return m_SearchHandCardNo; }
            set { m_SearchHandCardNo = value; RaisePropertyChanged("SearchHandCardNo"); }
        }

        /// <summary>
        /// 搜索状态
        /// </summary>
        public string SelectHandCardStatus
        {
            get { return m_SelectHandCardStatus; }
            // Like SelectHandCardTypeId, each assignment refilters the display list at once.
            set { m_SelectHandCardStatus = value; ActionSearchQueryCommand(); RaisePropertyChanged("SelectHandCardStatus"); }
        }

        /// <summary>
        /// 已选手牌集合
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                m_HandCardList = value;
                RaisePropertyChanged("HandCardList");
            }
        }

        /// <summary>
        /// 搜索状态集合
        /// </summary>
        public ObservableCollection<object> HandCardStatusList
        {
            get
            {
                return m_HandCardStatusList;
            }
            set
            {
                m_HandCardStatusList = value;
                RaisePropertyChanged("HandCardStatusList");
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get
            {
                // A new RelayCommand is built on every get; with no CanExecute given, it can
                // always run.
                return new RelayCommand(ActionSearchQueryCommand);
            }
        }

        /// <summary>
        /// 删除手牌
        /// </summary>
        public ICommand DeleteHandCardCommand
        {
            get
            {
                return new RelayCommand<string>(ActionDeleteHandCardCommand);
            }
        }


        /// <summary>
        /// 搜索
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                return new RelayCommand(ActionSearchCommand);
            }
        }

        /// <summary>
        /// 选择手牌
        /// </summary>
        public ICommand SelectHandCardCommand
        {
            get
            {
                return new RelayCommand<t_handcard_infoDto>(ActionSelectHandCardCommand);
            }
        }


        /// <summary>
        /// 确认
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }


        /// <summary>
        /// 读卡
        /// </summary>
        public ICommand ReadCardCommand
        {
            get
            {
                return new RelayCommand(ActionReadCardCommand);
            }
        }


        private ObservableCollection<object> m_HandCardTypeList = new ObservableCollection<object>();

        /// <summary>
        /// ActionSearchQueryCommand treats "0" as no type filter.
        /// </summary>
        private string m_SelectHandCardTypeId = "0";

        private Visibility m_ReadCardVisibility = Visibility.Collapsed;

        /// <summary>
        /// Starts at "1", so the first list shows only cards whose handcardstatus is 1. The
        /// constructor reads this value directly instead of going through the setter.
        /// </summary>
        private string m_SelectHandCardStatus = "1";

        /// <summary>
        /// Options for the status filter. The empty status makes ActionSearchQueryCommand skip
        /// status filtering; the other values are compared with handcardstatus.ToString().
        /// </summary>
        private ObservableCollection<object> m_HandCardStatusList = new ObservableCollection<object>()
        {
            new { status = "", name = "全部状态" },
new { status = "0", name = "空闲" },
new { status = "1", name = "占用" },
new { status = "2", name = "停用" },
new { status = "3", name = "维修" },
new { status = "4", name = "丢失" },
new { status = "5", name = "锁定" }
        };

        /// <summary>
        /// 手牌列表业务层
        /// </summary>
        private IHandBusiness handBusiness = new HandBusiness();

        /// <summary>
        /// 手牌接口层
        /// </summary>
        private IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="handcardInfo"></param>
        /// <param name="listHandcardInfo"></param>
        public RoomHandCardMergeViewModel(t_handcard_infoDto handcardInfo, ObservableCollection<t_handcard_infoDto> listHandcardInfo)
        {           
            // When this call succeeds, the fetched list replaces the listHandcardInfo argument;
            // the argument is used only when the call fails.
            var dc = apiHandCardBusiness.GetHandcardList("", "", "", 1, 9999, "");
            if (dc.Success)
            {
                // Casts Data to the API DTO list and converts it into t_handcard_infoDto items.
                listHandcardInfo = (dc.Data as List<Models.WebApiDto.GetHandCardListDto>).Convert<List<Models.WebApiDto.GetHandCardListDto>, List<t_handcard_infoDto>>().ToObservableCollection();
            }
            _listHandcardInfo = listHandcardInfo;
            _handcardInfo = handcardInfo.DeepClone();
            // The first filter mirrors ActionSearchQueryCommand with only the status condition,
            // because the type filter starts at "0" and the search text is empty.
            DisplayHandCardList = new ObservableCollection<t_handcard_infoDto>(listHandcardInfo?.Where(i=>i.stopflag == (int)EnumDisable.Invoke && i.handcardstatus.ToString() == SelectHandCardStatus));
            HandCardTypeList = handBusiness.GetHandTypeList().ToObservableCollection<object>();
            // The reader button appears only when HandKey is positive; ActionReadCardCommand
            // checks the same condition.
            if (CommBusiness.HandKey > 0)
            {
                ReadCardVisibility = Visibility.Visible;
            }

            // With no existing group, the list starts with only this card, as a new DTO carrying
            // its number and id, and its display row is marked checked.
            if (handcardInfo.handcardList == null || handcardInfo.handcardList.Count == 0)
            {
                HandCardList = new ObservableCollection<t_handcard_infoDto>()
                {
                    new t_handcard_infoDto(){ handcardno = handcardInfo.handcardno,handcardid = handcardInfo.handcardid,handcardList= handcardInfo.handcardList}
                };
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
                // Each existing member is checked in the display list and added as a new DTO.
                // Number and id come from the display row when one is found and from the group
                // entry otherwise, and every entry points to the original group list.
                foreach (var item in handcardInfo.handcardList)
                {
                    var s = DisplayHandCardList.FirstOrDefault(i => i.handcardid == item.handcardid);
                    if (s != null)
                    {
                        s.IsChecked = true;
                        s.LastIsChecked = true;
                    }
                    HandCardList.Add(new t_handcard_infoDto() { handcardno = s?.handcardno ?? item.handcardno, handcardid = s?.handcardid ?? item.handcardid, handcardList = handcardInfo.handcardList });
                }
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        private void ActionSearchQueryCommand()
        {
            // Filters are stacked lazily and run once at the end. Example: type "0", search "12"
            // and status "1" keep cards with stopflag equal to EnumDisable.Invoke whose number
            // contains "12" or whose snnum is exactly "12", and whose status is 1.
            var items = _listHandcardInfo.Where(i => i.stopflag == (int)EnumDisable.Invoke);
            if (!string.IsNullOrWhiteSpace(SelectHandCardTypeId) && SelectHandCardTypeId != "0")
            {
                items = items.Where(i => i.handcardtypeid == SelectHandCardTypeId);
            }

            if (!string.IsNullOrWhiteSpace(SearchHandCardNo))
            {
                items = items.Where(i => i.handcardno.Contains(SearchHandCardNo)|| i.snnum == SearchHandCardNo);
            }

            if (!string.IsNullOrWhiteSpace(SelectHandCardStatus))
            {
                items = items.Where(i => i.handcardstatus.ToString() == SelectHandCardStatus);
            }
            // The whole collection is replaced through the property, so the view is notified.
            DisplayHandCardList = items.ToObservableCollection();
        }

        /// <summary>
        /// 搜索手牌号
        /// </summary>
        private void ActionSearchCommand()
        {
            // A value already in the group, whether by number or by snnum, is ignored without a
            // message.
            if (HandCardList.Any(i => i.handcardno == HandCardNo || i.snnum == HandCardNo))
                return;
            // The lookup tries an exact card number first, then snnum; the object from
            // _listHandcardInfo itself is what gets added.
            var handCardInfo = _listHandcardInfo.FirstOrDefault(i => i.handcardno == HandCardNo);
            if (handCardInfo == null) 
            {
                handCardInfo = _listHandcardInfo.FirstOrDefault(i => i.snnum == HandCardNo);
                if(handCardInfo == null)
                {
                    CMessageBox.Show("该手牌不存在，请重新查询",0,"");
                    return;
                }
            }
            HandCardList.Add(handCardInfo);
        }

        /// <summary>
        /// 删除手牌
        /// </summary>
        /// <param name="handcardid"></param>
        private void ActionDeleteHandCardCommand(string handcardid)
        {
            // When no entry matches, FirstOrDefault gives null and Remove leaves the collection
            // unchanged.
            HandCardList.Remove(HandCardList.FirstOrDefault(i => i.handcardid == handcardid));
            // Also empties the removed card's own merge list and takes it out of every other
            // card's merge list in _listHandcardInfo, so no stored group still holds it.
            var handcardInfo = _listHandcardInfo.FirstOrDefault(i => i.handcardid == handcardid);
            if (handcardInfo != null && handcardInfo.handcardList != null)
            {
                handcardInfo.handcardList.Clear();
            }

            foreach (var h in _listHandcardInfo)
            {
                if (h.handcardList != null)
                {
                    if (h.handcardList.Any(i => i.handcardid == handcardid))
                    {
                        // Only the first matching entry in each list is removed.
                        h.handcardList.Remove(h.handcardList.FirstOrDefault(i => i.handcardid == handcardid));
                    }
                }
            }
        }

        /// <summary>
        /// 选择手牌
        /// </summary>
        /// <param name="selecthandcard"></param>
        private void ActionSelectHandCardCommand(t_handcard_infoDto selecthandcard)
        {
            // The toggle follows LastIsChecked, the state this method last set, rather than
            // IsChecked; each branch writes both flags together.
            if (selecthandcard.LastIsChecked == false)
            {
                selecthandcard.IsChecked = true;
                selecthandcard.LastIsChecked = true;
                // A card with no group is added alone, unless an entry with its id is already
                // present.
                if (selecthandcard.handcardList == null || selecthandcard.handcardList.Count == 0)
                {
                    var hcinfo = HandCardList.FirstOrDefault(i => i.handcardid == selecthandcard.handcardid);
                    if (hcinfo != null)
                    {
                        return;
                    }
                    HandCardList.Add(selecthandcard);               
                }
                else
                {
                    // A card that already has a group brings in each member of that group found in
                    // _listHandcardInfo and not yet selected, and checks their rows. The clicked
                    // card itself is added only if it appears in its own group.
                    foreach (var item in selecthandcard.handcardList)
                    {
                        var select = _listHandcardInfo.FirstOrDefault(i => i.handcardid == item.handcardid);
                        if (select != null && !HandCardList.Any(i=>i.handcardid == select.handcardid))
                        {
                            HandCardList.Add(select);
                            var s = DisplayHandCardList.FirstOrDefault(i => i.handcardid == item.handcardid);
                            if (s != null)
                            {
                                s.IsChecked = true;
                                s.LastIsChecked = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Unchecking removes only this card; the other members of its group stay in
                // HandCardList.
                selecthandcard.IsChecked = false;
                selecthandcard.LastIsChecked = false;
                var delselecthandcard = HandCardList.FirstOrDefault(i => i.handcardid == selecthandcard.handcardid);
                if (delselecthandcard != null)
                {
                    HandCardList.Remove(delselecthandcard);
                }
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void ActionOkCommand()
        {
            // Each selected card is reduced to an anonymous object holding only handcardid and
            // handcardno for the API call.
            List<object> handcardlist = new List<object>();
            foreach (var item in HandCardList)
            {
                handcardlist.Add(new { handcardid = item.handcardid, handcardno = item.handcardno });
            }
           
            // Uses a new ApiHandCardBusiness rather than the field; the merge target is the id of
            // the card the view model was built for. On success the base _OkcloseAction runs;
            // otherwise the API message is shown.
            var apidata = new ApiHandCardBusiness().NitedHandcard(_handcardInfo.handcardid, handcardlist);
            if (apidata.Success)
            {
                _OkcloseAction();
            }
            else
            {
                CMessageBox.Show(apidata.Message, 0, "");
            }           
        }

        /// <summary>
        /// 读手牌锁号
        /// </summary>
        private void ActionReadCardCommand()
        {
            if (CommBusiness.HandKey > 0)
            {
                // ReadLock returns a pointer to an ANSI string, which is copied into HandCardNo; a
                // null pointer gives null, and the search is then skipped.
                IntPtr tptr = DelphiCallDll.ReadLock(CommBusiness.HandLockBand);
                HandCardNo = Marshal.PtrToStringAnsi(tptr);
                if (!string.IsNullOrWhiteSpace(HandCardNo))
                {
                    // Reuses the manual search, so a card that is read is added to HandCardList
                    // just as if its number had been typed.
                    ActionSearchCommand();
                }
            }
        }
    }
}
