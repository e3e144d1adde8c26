/*
 * Drives an appearance editor with three tabs of card skins: index 0 for room cards, 1 for players
 * and 2 for hand cards. Init loads each tab's skin list and default selection from the skin and
 * parameter business objects. The constructor loads tab 0, and TabSelectIndex loads the other tabs
 * on first visit. Selecting a skin copies its kx colours into preview properties, and the reset
 * routines rewrite the selected skin object in place. OKCommand saves the selected skins, stores
 * their ids as defaults and broadcasts refresh messages, while ApplicationCommand only broadcasts
 * the room skin.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VelmeVel.ViewModel.SetManageFolder
{
    public class AppearanceSettingUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// The three font-size lists each get their own collection from GetSize. Init runs with the
        /// default tab index 0, so only room skins are loaded at first.
        /// </summary>
        public AppearanceSettingUserControlViewModel()
        {
            RoomNumberList = GetSize();
            AmtNumberList = GetSize();
            CountentNumberList = GetSize();
            Init(TabSelectIndex);
        }

        /// <summary>
        /// The preview defaults below are hex colour strings, and each is overwritten from the
        /// selected skin's kx fields when a selection is set.
        /// </summary>
        private string m_RoomBoderColor = "#FF000000";
        public string RoomBoderColor
        {
            get { return m_RoomBoderColor; }
            set
            {
                m_RoomBoderColor = value;
                this.RaisePropertyChanged(() => RoomBoderColor);
            }
        }

        private string m_RoomContentColor = "#FFFFFFFF";
        public string RoomContentColor
        {
            get { return m_RoomContentColor; }
            set
            {
                m_RoomContentColor = value;
                this.RaisePropertyChanged(() => RoomContentColor);
            }
        }

        /// <summary>
        /// Placeholder text in the room preview; selecting or resetting a room skin sets it back to
        /// this same text.
        /// </summary>
        private string m_RoomContent = "空";
        public string RoomContent
        {
            get { return m_RoomContent; }
            set
            {
                m_RoomContent = value;
                this.RaisePropertyChanged(() => RoomContent);
            }
        }

        private string m_RoomColor = "#06B2BC";
        public string RoomColor
        {
            get { return m_RoomColor; }
            set
            {
                m_RoomColor = value;
                this.RaisePropertyChanged(() => RoomColor);
            }
        }

        private string m_HandCardColor = "#06B2BC";
        public string HandCardColor
        {
            get { return m_HandCardColor; }
            set
            {
                m_HandCardColor = value;
                this.RaisePropertyChanged(() => HandCardColor);
            }
        }

        private string m_HandCardBoderColor = "#FF000000";
        public string HandCardBoderColor
        {
            get { return m_HandCardBoderColor; }
            set
            {
                m_HandCardBoderColor = value;
                this.RaisePropertyChanged(() => HandCardBoderColor);
            }
        }

        private string m_HandCardContentColor = "#FFFFFFFF";
        public string HandCardContentColor
        {
            get { return m_HandCardContentColor; }
            set
            {
                m_HandCardContentColor = value;
                this.RaisePropertyChanged(() => HandCardContentColor);
            }
        }

        private string m_UserColor = "#AECBBF";
        public string UserColor
        {
            get { return m_UserColor; }
            set
            {
                m_UserColor = value;
                this.RaisePropertyChanged(() => UserColor);
            }
        }

        private string m_UserBoderColor = "#FF000000";
        public string UserBoderColor
        {
            get { return m_UserBoderColor; }
            set
            {
                m_UserBoderColor = value;
                this.RaisePropertyChanged(() => UserBoderColor);
            }
        }

        private string m_UserContentColor = "#FFFFFFFF";
        public string UserContentColor
        {
            get { return m_UserContentColor; }
            set
            {
                m_UserContentColor = value;
                this.RaisePropertyChanged(() => UserContentColor);
            }
        }

        /// <summary>
        /// Starts as a colour string, but selecting or resetting a player skin replaces it with the
        /// placeholder text that RoomContent uses.
        /// </summary>
        private string m_UserContent = "#FFFFFFFF";
        public string UserContent
        {
            get { return m_UserContent; }
            set
            {
                m_UserContent = value;
                this.RaisePropertyChanged(() => UserContent);
            }
        }

        /// <summary>
        /// Stays null until Init(0) fills it, and TabSelectIndex uses that null to tell whether the
        /// tab has been loaded.
        /// </summary>
        private ObservableCollection<object> m_RoomCardSkinList;
        public ObservableCollection<object> RoomCardSkinList
        {
            get { return m_RoomCardSkinList; }
            set
            {
                m_RoomCardSkinList = value;
                this.RaisePropertyChanged(() => RoomCardSkinList);
            }
        }

        /// <summary>
        /// Typed as object for binding; the setter reads it as t_appearancesettingDto.
        /// </summary>
        private object m_SelectRoomCardSkin;
        public object SelectRoomCardSkin
        {
            get { return m_SelectRoomCardSkin; }
            set
            {
                m_SelectRoomCardSkin = value;
                // A null selection leaves the preview colours as they were. The previews change
                // before the selection's own notification is raised.
                if (value != null)
                {
                    t_appearancesettingDto skin = value as t_appearancesettingDto;
                    RoomBoderColor = skin.kxroombodercolor;
                    RoomColor = skin.kxroomcolor;
                    RoomContentColor = skin.kxroomcontentcolor;
                    RoomContent = "空";
                }
                this.RaisePropertyChanged(() => SelectRoomCardSkin);
            }
        }

        /// <summary>
        /// HandCardSkinList and UserSkinList follow the same lazy rule and are filled by Init(2)
        /// and Init(1).
        /// </summary>
        private ObservableCollection<object> m_HandCardSkinList;
        public ObservableCollection<object> HandCardSkinList
        {
            get { return m_HandCardSkinList; }
            set
            {
                m_HandCardSkinList = value;
                this.RaisePropertyChanged(() => HandCardSkinList);
            }
        }
        private ObservableCollection<object> m_UserSkinList;
        public ObservableCollection<object> UserSkinList
        {
            get { return m_UserSkinList; }
            set
            {
                m_UserSkinList = value;
                this.RaisePropertyChanged(() => UserSkinList);
            }
        }

        private object m_SelectHandCardSkin;
        public object SelectHandCardSkin
        {
            get { return m_SelectHandCardSkin; }
            set
            {
                m_SelectHandCardSkin = value;
                if (value != null)
                {
                    // Blank wx, ds and sd fill and text colours get defaults written onto the skin
                    // object itself, so the item in HandCardSkinList and anything OK later saves
                    // carry these values.
                    t_appearancesettingDto skin = value as t_appearancesettingDto;
                    if (string.IsNullOrWhiteSpace(skin.wxhandcardcolor))
                    {
                        skin.wxhandcardcolor = "#7075D9";
                    }
                    if (string.IsNullOrWhiteSpace(skin.dshandcardcolor))
                    {
                        skin.dshandcardcolor = "#FFC7AB3C";
                    }
                    if (string.IsNullOrWhiteSpace(skin.sdhandcardcolor))
                    {
                        skin.sdhandcardcolor = "#F46F62";
                    }
                    //文本色
                    if (string.IsNullOrWhiteSpace(skin.wxhandcardcontentcolor))
                    {
                        skin.wxhandcardcontentcolor = "#FFFFFFFF";
                    }
                    if (string.IsNullOrWhiteSpace(skin.dshandcardcontentcolor))
                    {
                        skin.dshandcardcontentcolor = "#FFFFFFFF";
                    }
                    if (string.IsNullOrWhiteSpace(skin.sdhandcardcontentcolor))
                    {
                        skin.sdhandcardcontentcolor = "#FFFFFFFF";
                    }

                    // Only the kx colours feed the preview; the other colour sets stay on the skin
                    // object.
                    HandCardBoderColor = skin.kxhandcardbodercolor;
                    HandCardColor = skin.kxhandcardcolor;
                    HandCardContentColor = skin.kxhandcardcontentcolor;
                }
                this.RaisePropertyChanged(() => SelectHandCardSkin);
            }
        }

        private object m_SelectUserSkin;
        public object SelectUserSkin
        {
            get { return m_SelectUserSkin; }
            set
            {
                m_SelectUserSkin = value;
                // Works like the room selection: the player preview takes the kx colours and the
                // placeholder text.
                if (value != null)
                {
                    t_appearancesettingDto skin = value as t_appearancesettingDto;
                    UserBoderColor = skin.kxuserbodercolor;
                    UserColor = skin.kxusercolor;
                    UserContentColor = skin.kxusercontentcolor;
                    UserContent = "空";
                }
                this.RaisePropertyChanged(() => SelectUserSkin);
            }
        }

        #region 字体号
        /// <summary>
        /// The three size lists are built once by GetSize in the constructor and never reloaded.
        /// </summary>
        private ObservableCollection<object> m_RoomNumberList;
        public ObservableCollection<object> RoomNumberList
        {
            get { return m_RoomNumberList; }
            set
            {
                m_RoomNumberList = value;
                this.RaisePropertyChanged(() => RoomNumberList);
            }
        }
        private ObservableCollection<object> m_AmtNumberList;
        public ObservableCollection<object> AmtNumberList
        {
            get { return m_AmtNumberList; }
            set
            {
                m_AmtNumberList = value;
                this.RaisePropertyChanged(() => AmtNumberList);
            }
        }
        private ObservableCollection<object> m_CountentNumberList;
        public ObservableCollection<object> CountentNumberList
        {
            get { return m_CountentNumberList; }
            set
            {
                m_CountentNumberList = value;
                this.RaisePropertyChanged(() => CountentNumberList);
            }
        }
        #endregion

        #region 选项卡
        /// <summary>
        /// 0 is room cards, 1 players and 2 hand cards; the same value also chooses what
        /// ResetCommand resets.
        /// </summary>
        private int m_TabSelectIndex;
        public int TabSelectIndex
        {
            get { return m_TabSelectIndex; }
            set
            {
                m_TabSelectIndex = value;
                // Init runs before the change is raised, only the first time a tab's list is
                // needed. Later visits keep the loaded list and its selection.
                if ((value == 0 && RoomCardSkinList == null) || (value == 1 && UserSkinList == null) || (value == 2 && HandCardSkinList == null))
                    Init(value);
                this.RaisePropertyChanged(() => TabSelectIndex);
            }
        }

        #endregion
        /// <summary>
        /// Business objects created with the view model and used by Init and OKCommand.
        /// </summary>
        IICardSkinBusiness cardSkinBusiness = new ICardSkinBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();

        /// <summary>
        /// Loads one tab. Index 0 reads skin type 0 and RoomCardDefaultId, 1 reads type 1 and
        /// UserDefaultId, and 2 reads type 2 and HandCardDefaultId. Any other index does nothing.
        /// Each call replaces the tab's list and resets its selection.
        /// </summary>
        public void Init(int selectindex)
        {
            if (selectindex == 0)
            {
                //房间皮肤
                var objs = cardSkinBusiness.GetCardSkin(0);
                this.RoomCardSkinList = BaseHelper.ToObservableCollection<object>(objs);
                //参数表读取默认皮肤
                var roomcardParameter = paramBusiness.GetParameter(CommBusiness.SID, Constants.RoomCardDefaultId);
                // Selection rule: a blank stored id picks the first skin, a stored id equal to an
                // appearancesettingid picks that skin, and an id with no match falls back to the
                // first. Over skins A and B, a stored "B" picks B and a stored "Z" picks A. With
                // an empty list every branch sets the selection to null.
                if (string.IsNullOrWhiteSpace(roomcardParameter.value))
                {
                    var firstSource = objs.FirstOrDefault();
                    SelectRoomCardSkin = firstSource; 
                }
                else
                {
                    var firsItem = objs.FirstOrDefault(i => i.appearancesettingid == roomcardParameter?.value);
                    if (firsItem == null)
                    {
                        SelectRoomCardSkin = objs.FirstOrDefault();
                    }
                    else
                    {
                        SelectRoomCardSkin = firsItem;
                    }
                   
                }

            }
            else if (selectindex == 1)
            {
                //玩家皮肤
                var objs = cardSkinBusiness.GetCardSkin(1);
                this.UserSkinList = BaseHelper.ToObservableCollection<object>(objs);
                //参数表读取默认皮肤
                var handcardParameter = paramBusiness.GetParameter(CommBusiness.SID, Constants.UserDefaultId);
                // Same rule as the room tab, using the player default id.
                if (string.IsNullOrWhiteSpace(handcardParameter.value))
                {
                    var firstSource = objs.FirstOrDefault();
                    SelectUserSkin = firstSource;
                }
                else
                {
                    var firsItem = objs.FirstOrDefault(i => i.appearancesettingid == handcardParameter?.value);
                    if (firsItem == null)
                    {
                        SelectUserSkin = objs.FirstOrDefault();
                    }
                    else
                    {
                        SelectUserSkin = firsItem;
                    }

                }

            }
            else if (selectindex == 2)
            {
                //手牌皮肤
                var objs = cardSkinBusiness.GetCardSkin(2);
                this.HandCardSkinList = BaseHelper.ToObservableCollection<object>(objs);
                //参数表读取默认皮肤
                var handcardParameter = paramBusiness.GetParameter(CommBusiness.SID, Constants.HandCardDefaultId);
                // Same rule again, using the hand-card default id.
                if (string.IsNullOrWhiteSpace(handcardParameter.value))
                {
                    var firstSource = objs.FirstOrDefault();
                    SelectHandCardSkin = firstSource;
                }
                else
                {
                    var firsItem = objs.FirstOrDefault(i => i.appearancesettingid == handcardParameter?.value);
                    if (firsItem == null)
                    {
                        SelectHandCardSkin = objs.FirstOrDefault();
                    }
                    else
                    {
                        SelectHandCardSkin = firsItem;
                    }

                }
            }
        }

        //显示号
        public ObservableCollection<object> GetSize()
        {
            var objs = new ObservableCollection<object>();
            for (int i = 6; i < 31; i++)
            {
                objs.Add(new { id = i, name = i + "号字体" });
            }
            return objs;
        }

        /// <summary>
        /// Builds a new dictionary on every read, mapping keys 0 and 1 to labels looked up through
        /// LangHelper.
        /// </summary>
        public Dictionary<int, string> DisplayList
        {
            get
            {
                return new Dictionary<int, string>() {
                  {0,LangHelper.GetXmlLocalizedString(Constants.Set_Display6, "")},{1,LangHelper.GetXmlLocalizedString(Constants.Set_Display7, "")} };
            }
        }
        /// <summary>
        /// Keys 0 and 1 are fixed labels for putting the room module or the hand-card module first;
        /// the room reset sets DisplayPriorityType to 0.
        /// </summary>
        public Dictionary<int, string> DisplayPriorityList
        {
            get
            {
                return new Dictionary<int, string>() {
                  {0,"优先显示房间模块"},{1,"优先显示手牌模块"} };
            }
        }


        /// <summary>
        /// Each command getter builds a new MvvmLight RelayCommand on every read. The false
        /// argument is keepTargetAlive, so the command holds its action weakly.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(ActionOKCommand, false);
            }
        }
        public ICommand ResetCommand
        {
            get
            {
                return new RelayCommand(ActionResetCommand, false);
            }
        }

        public ICommand ApplicationCommand
        {
            get
            {
                return new RelayCommand(ActionApplicationCommand, false);
            }
        }

        public ICommand HandResetCommand
        {
            get
            {
                return new RelayCommand(ActionHandResetCommand, false);
            }
        }
        public ICommand UserResetCommand
        {
            get
            {
                return new RelayCommand(ActionUserResetCommand, false);
            }
        }
        /// <summary>
        /// Saves the selected skins in one UpdateCardSkinList call. A tab that was never opened has
        /// a null selection, so its skin and default id are left untouched. If the save returns
        /// false, nothing else happens and no message is shown.
        /// </summary>
        private void ActionOKCommand()
        {
            t_appearancesettingDto roomSkin = SelectRoomCardSkin as t_appearancesettingDto;
            t_appearancesettingDto handSkin = SelectHandCardSkin as t_appearancesettingDto;
            t_appearancesettingDto userSkin = SelectUserSkin as t_appearancesettingDto;
            List<t_appearancesettingDto> list = new List<t_appearancesettingDto>();
            if (roomSkin != null)
                list.Add(roomSkin);
            if (handSkin != null)
                list.Add(handSkin);
            if(userSkin!=null)
                list.Add(userSkin);
            if (cardSkinBusiness.UpdateCardSkinList(list))
            {
                // The success message is shown before the default ids are written. Each id is
                // stored under CommBusiness.SID and SPID with the matching default-id constant.
                CMessageBox.ShowOK("保存成功！", "", 2);
                //保存默认皮肤编号
                if (roomSkin!=null)
                {
                    paramBusiness.UpdateParameter(new t_bi_parameter(CommBusiness.SID,CommBusiness.SPID, Constants.RoomCardDefaultId, roomSkin.appearancesettingid));
                }
                if (handSkin != null)
                {
                    paramBusiness.UpdateParameter(new t_bi_parameter(CommBusiness.SID,CommBusiness.SPID, Constants.HandCardDefaultId, handSkin.appearancesettingid));
                  }
                if (userSkin != null)
                {
                    paramBusiness.UpdateParameter(new t_bi_parameter(CommBusiness.SID, CommBusiness.SPID, Constants.UserDefaultId, userSkin.appearancesettingid));
                }
                
                // A string message under the UpdateCardSkinInfo token is always sent after a save;
                // UpdateUserSkin is sent only when a player skin was saved.
                Messenger.Default.Send<string>("", "UpdateCardSkinInfo");
                if (userSkin != null)
                {
                    Messenger.Default.Send<string>("", "UpdateUserSkin");
                }
                    
            }
        }

        /// <summary>
        /// Broadcasts the room skin as a t_appearancesettingDto message under the
        /// UpdateCardSkinInfo token without saving anything. MvvmLight matches receivers by message
        /// type and token, so handlers registered for the string message from OK do not get this
        /// one. The success message shows even when no room skin is selected, and null is sent in
        /// that case.
        /// </summary>
        private void ActionApplicationCommand()
        {
            Messenger.Default.Send<t_appearancesettingDto>((SelectRoomCardSkin as t_appearancesettingDto), "UpdateCardSkinInfo");
            CMessageBox.ShowOK("应用成功！", "", 2);
        }

        /// <summary>
        /// Resets only the skin of the current tab; indexes other than 0 to 2 do nothing. A reset
        /// changes only the in-memory skin object, and it is saved only when OK runs.
        /// </summary>
        private void ActionResetCommand()
        {
            var tabselectindex = TabSelectIndex;
            switch (tabselectindex)
            {
                case 0:
                    ActionRoomResetCommand();
                    break;
                case 1:
                    ActionUserResetCommand();
                    break;
                case 2:
                    ActionHandResetCommand();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Does nothing when no room skin is selected.
        /// </summary>
        private void ActionRoomResetCommand()
        {
            //左侧房间区域恢复成默认值
            var tempobj = (SelectRoomCardSkin as t_appearancesettingDto);
            if (tempobj == null)
                return;
            // Rewrites sizes (card 144 by 120), visibility flags, page and priority types and the
            // colours of every room state on the selected skin. Unlike the hand and player resets,
            // it leaves sid and spid unchanged.
            tempobj.amtfontsize = 13;
            tempobj.cardheight = 120;
            tempobj.cardsize = 2;
            tempobj.cardwidth = 144;
            tempobj.contentfontsize = 12;
            tempobj.kxroombodercolor = "#FFFFFFFF";
            tempobj.kxroomcolor = "#AECBBF";
            tempobj.kxroomcontentcolor = "#FFFFFFFF";
            tempobj.rkroombodercolor = "#FFFFFFFF";
            tempobj.rkroomcolor = "#06B2BC";
            tempobj.rkroomcontentcolor = "#FFFFFFFF";
            tempobj.amtdisplay = true;
            tempobj.roomfontsize = 13;
            tempobj.roomnumberdisplay = true;
            tempobj.roomuserdisplay = true;
            tempobj.wxroombodercolor = "#FFFFFFFF";
            tempobj.wxroomcolor = "#7075D9";
            tempobj.wxroomcontentcolor = "#FFFFFFFF";
            tempobj.xxroombodercolor = "#FFFFFFFF";
            tempobj.xxroomcolor = "#FFC7AB3C";
            tempobj.xxroomcontentcolor = "#FFFFFFFF";
            tempobj.yyroombodercolor = "#FFFFFFFF";
            tempobj.yyroomcolor = "#F46F62";
            tempobj.yyroomcontentcolor = "#FFFFFFFF";
            tempobj.zfroombodercolor = "#FFFFFFFF";
            tempobj.zfroomcolor = "#FF667B8F";
            tempobj.zfroomcontentcolor = "#FFFFFFFF";
            tempobj.zcardsize=true;
            tempobj.zdycardsize=false;
            tempobj.PageDisplayType = 0;
            tempobj.DisplayPriorityType = 0;
            // The previews hold copies taken at selection time, so they are refreshed here from
            // the new kx values.
            RoomBoderColor = tempobj.kxroombodercolor;
            RoomColor = tempobj.kxroomcolor;
            RoomContentColor = tempobj.kxroomcontentcolor;
            RoomContent = "空";
        }
        /// <summary>
        /// Does nothing when no hand-card skin is selected.
        /// </summary>
        private void ActionHandResetCommand()
        {
            //左侧中间手牌区域
            var tempobj = (SelectHandCardSkin as t_appearancesettingDto);
            if (tempobj == null)
                return;

            // Hand-card defaults differ from the room ones: card 142 by 132 and font sizes 18, 16
            // and 14. sid and spid are set from CommBusiness so a later save carries them.
            tempobj.roomfontsize = 18;
            tempobj.amtfontsize = 16;
            tempobj.cardheight = 132;
            tempobj.cardsize = 2;
            tempobj.cardwidth = 142;
            tempobj.contentfontsize = 14;
            tempobj.kxhandcardbodercolor = "#FFFFFFFF";
            tempobj.kxhandcardcolor = "#AECBBF";
            tempobj.kxhandcardcontentcolor = "#FFFFFFFF";
            tempobj.zyhandcardbodercolor = "#FFFFFFFF";
            tempobj.zyhandcardcontentcolor = "#FFFFFFFF";
            tempobj.zyhandcardcolor = "#06B2BC";
            tempobj.tyhandcardbodercolor = "#FFFFFFFF";
            tempobj.tyhandcardcontentcolor = "#FFFFFFFF";
            tempobj.tyhandcardcolor = "#615F76";
            tempobj.sid = CommBusiness.SID;
            tempobj.spid = CommBusiness.SPID;
            tempobj.zcardsize = true;
            tempobj.zdycardsize = false;
            tempobj.amtdisplay = true;
            // These wx, ds and sd fills match the fallbacks in the SelectHandCardSkin setter;
            // their text colours are not reset here.
            tempobj.wxhandcardcolor = "#7075D9";
            tempobj.dshandcardcolor = "#FFC7AB3C";
            tempobj.sdhandcardcolor = "#F46F62";

            HandCardBoderColor = tempobj.kxhandcardbodercolor;
            HandCardColor = tempobj.kxhandcardcolor;
            HandCardContentColor = tempobj.kxhandcardcontentcolor;

        }

        /// <summary>
        /// Does nothing when no player skin is selected.
        /// </summary>
        private void ActionUserResetCommand()
        {
            //玩家皮肤
            var tempobj = (SelectUserSkin as t_appearancesettingDto);
            if (tempobj == null)
                return;
            // Player defaults: card 150 by 120 with font sizes 19, 18 and 12, and a fill, border
            // and text colour for each state prefix, every border and text colour being white.
            tempobj.roomfontsize = 19;
            tempobj.usercodefontsize = 18;
            tempobj.cardheight = 120;
            tempobj.cardsize = 2;
            tempobj.cardwidth = 150;
            tempobj.contentfontsize = 12;
            tempobj.kxusercolor = "#AECBBF";
            tempobj.kxuserbodercolor = "#FFFFFFFF";
            tempobj.kxusercontentcolor = "#FFFFFFFF";
            tempobj.szusercolor = "#06B2BC";
            tempobj.szuserbodercolor = "#FFFFFFFF";
            tempobj.szusercontentcolor = "#FFFFFFFF";
            tempobj.yyusercolor = "#F46F62";
            tempobj.yyuserbodercolor = "#FFFFFFFF";
            tempobj.yyusercontentcolor = "#FFFFFFFF";
            tempobj.xxusercolor = "#C7AB3C";
            tempobj.xxuserbodercolor = "#FFFFFFFF";
            tempobj.xxusercontentcolor = "#FFFFFFFF";
            tempobj.qjusercolor = "#AEBDCE";
            tempobj.qjuserbodercolor = "#FFFFFFFF";
            tempobj.qjusercontentcolor = "#FFFFFFFF";
            tempobj.qpusercolor = "#7075D9";
            tempobj.qpuserbodercolor = "#FFFFFFFF";
            tempobj.qpusercontentcolor = "#FFFFFFFF";
            tempobj.wszusercolor = "#667B8F";
            tempobj.wszuserbodercolor = "#FFFFFFFF";
            tempobj.wszusercontentcolor = "#FFFFFFFF";
            tempobj.sid = CommBusiness.SID;
            tempobj.spid = CommBusiness.SPID;
            tempobj.zcardsize = true;
            tempobj.zdycardsize = false;
            // All three player display flags are switched on.
            tempobj.userdddisplay = true;
            tempobj.userclocktimedisplay = true;
            tempobj.usershiftdisplay = true;
            // The previews are refreshed from the new kx values along with the placeholder text.
            UserBoderColor = tempobj.kxuserbodercolor;
            UserColor = tempobj.kxusercolor;
            UserContentColor = tempobj.kxusercontentcolor;
            UserContent = "空";
        }
    }
}
