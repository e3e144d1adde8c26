/*
 * Holds one appearance setting as a WPF-bindable object: card size, font sizes,
 * fill/border/content colour strings per category, and display switches. Most setters store the
 * backing field and then call BaseModel's RaisePropertyChanged with the property name. A few
 * setters cascade into others. The preset flags dcardsize, zcardsize and xcardsize write a
 * width/height pair chosen by appearancesettingtype, and the cardwidth and cardheight setters
 * compare against those same pairs and may switch on zdycardsize. contentfontsize drives
 * RoomContentWidth and RoomContentHeight, and tinfo and roominfo drive the two Visibility
 * properties. Every size table is read from appearancesettingtype when a setter runs, so that type
 * must be set before the size properties for the right table to apply.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// Marked [Serializable], so field-based serializers accept it, and for them the private m_
    /// fields below are the saved state.
    /// </summary>
    [Serializable]
    public class t_appearancesettingDto : BaseModel
    {
        #region 私有属性

        /// <summary>
        /// Backing field for cardsize, a 0–3 code per the property's comment; nothing in this class
        /// keeps it in step with the bool size flags or with the width and height.
        /// </summary>
        private int m_cardsize;
        /// <summary>
        /// Card dimensions are decimal, so the preset tests in the setters are exact numeric
        /// matches: 100m and 100.00m both equal 100, while 100.5 matches no preset.
        /// </summary>
        private decimal m_cardheight;
        private decimal m_cardwidth;
        private int m_roomfontsize;
        private int m_amtfontsize;
        private int m_contentfontsize;
        private int m_usercodefontsize;

        /// <summary>
        /// Each colour group is a triple of strings (fill, border and content colour) for one room
        /// category; no format is checked here, and any string, including null, is stored.
        /// </summary>
        private string m_kxroomcolor;
        private string m_kxroombodercolor;
        private string m_kxroomcontentcolor;

        private string m_rkroomcolor;
        private string m_rkroombodercolor;
        private string m_rkroomcontentcolor;

        private string m_yyroomcolor;
        private string m_yyroombodercolor;
        private string m_yyroomcontentcolor;

        private string m_zfroomcolor;
        /// <summary>
        /// Backing field for zfroombodercolor; bindings and the change notification go by the
        /// property name, not this field name.
        /// </summary>
        private string m_zfroombodercolicolorr;
        private string m_zfroomcontentcolor;

        private string m_xxroomcolor;
        private string m_xxroombodercolor;
        private string m_xxroomcontentcolor;

        private string m_wxroomcolor;
        private string m_wxroombodercolor;
        private string m_wxroomcontentcolor;

        /// <summary>
        /// Hand-card colour triples; in some groups the three fields are declared in a different
        /// order, which has no effect since each is reached only through its own property.
        /// </summary>
        private string m_kxhandcardcolor;
        private string m_kxhandcardbodercolor;
        private string m_kxhandcardcontentcolor;

        private string m_zyhandcardcolor;
        private string m_zyhandcardbodercolor;
        private string m_zyhandcardcontentcolor;

        private string m_tyhandcardcolor;
        private string m_tyhandcardbodercolor;
        private string m_tyhandcardcontentcolor;

        private string m_wxhandcardcontentcolor;
        private string m_wxhandcardbodercolor;
        private string m_wxhandcardcolor;

        private string m_dshandcardcontentcolor;
        private string m_dshandcardcolor;
        private string m_dshandcardbodercolor;

        private string m_sdhandcardcontentcolor;
        private string m_sdhandcardbodercolor;
        private string m_sdhandcardcolor;

        /// <summary>
        /// User colour triples for seven categories, each with fill, border and content strings.
        /// </summary>
        private string m_kxusercolor;
        private string m_kxuserbodercolor;
        private string m_kxusercontentcolor;
        private string m_szusercolor;
        private string m_szuserbodercolor;
        private string m_szusercontentcolor;
        private string m_yyusercolor;
        private string m_yyuserbodercolor;
        private string m_yyusercontentcolor;
        private string m_xxusercolor;
        private string m_xxuserbodercolor;
        private string m_xxusercontentcolor;
        private string m_qjusercolor;
        private string m_qjuserbodercolor;
        private string m_qjusercontentcolor;
        private string m_qpusercolor;
        private string m_qpuserbodercolor;
        private string m_qpusercontentcolor;
        private string m_wszusercolor;
        private string m_wszuserbodercolor;
        private string m_wszusercontentcolor;
        /// <summary>
        /// Display switches for room and user details; their setters only store and notify, and
        /// nothing else in the class reads them.
        /// </summary>
        private bool m_userdddisplay;
        private bool m_userclocktimedisplay;
        private bool m_usershiftdisplay;
        private bool m_roomnumberdisplay;
        private bool m_amtdisplay;
        private bool m_roomuserdisplay;
        /// <summary>
        /// Written by the contentfontsize setter as twice the font size, but also settable on their
        /// own, so a direct value lasts only until contentfontsize next changes.
        /// </summary>
        private int m_RoomContentWidth;
        private int m_RoomContentHeight;
        /// <summary>
        /// Preset size flags. Setting one to true writes a fixed width/height pair, and setting it
        /// to false only stores the flag. None of them clears the others, so several can be true at
        /// once.
        /// </summary>
        private bool m_dcardsize;
        private bool m_zcardsize;
        private bool m_xcardsize;
        private bool m_zdycardsize;
        /// <summary>
        /// Integer mode codes described on their properties; there is no range check, so any int is
        /// stored.
        /// </summary>
        private int m_PageDisplayType;
        private int m_DisplayPriorityType;

        /// <summary>
        /// roominfo and tinfo are the bool sources, and their setters derive the two Visibility
        /// fields from them. A Visibility field's default value is Visible, the enum's zero value.
        /// </summary>
        private bool m_roominfo;
        private System.Windows.Visibility m_RoomInfoVisibilitity;
        private System.Windows.Visibility m_TidVisibilitity;



        #endregion
        /// <summary>
        /// spid连锁店id
        /// </summary>
        public int spid { get; set; }
        /// <summary>
        /// Plain auto-properties: unlike most members, these (and appearancesettingtype and
        /// currentBillingAmount) raise no change notification, so a bound view won't refresh if
        /// they change after binding.
        /// </summary>
        public int sid { get; set; }
        public string appearancesettingid { get; set; }
        public string appearancesettingname { get; set; }
        /// <summary>
        /// 页面外观类型，0-前台，1-房间，2-牌桌
        /// </summary>
        public int appearancesettingtype { get; set; }//0-前台，1-房间内，2-牌桌
        /// <summary>
        /// 开房弹出窗口牌型大小--0：小，1：中，2：大,3:自定义
        /// </summary>
        public int cardsize
        {
            get { return m_cardsize; }
            // Only stores the code and notifies; it doesn't set cardwidth, cardheight or any of
            // the bool size flags.
            set { m_cardsize = value; RaisePropertyChanged("cardsize"); }
        }
        public decimal cardheight
        {
            get { return m_cardheight; }
            // Stores the height first, then tests whether it is a preset height paired with a
            // width that doesn't belong to it; if so it turns zdycardsize on. It never turns the
            // flag off, and a height matching no preset leaves the flag as it was.
            set
            {
                m_cardheight = value;
                // A width of 0 means the counterpart hasn't been set yet, for example on a fresh
                // object filled one property at a time, so the test is skipped; the cardwidth
                // setter runs the same test from the other side once both are non-zero.
                if (cardwidth != 0)
                {
                    // The pairs here match the ones the preset flags write for the same type; a
                    // type outside 0–2 falls through with no test.
                    switch (appearancesettingtype)
                    {
                        case 0:
                            // Type 0 presets (height→width): 100→130, 120→144, 240→288. For
                            // example, with width 144, setting height 120 is a preset pair and
                            // leaves the flag alone; with width 150, setting height 120 sets
                            // zdycardsize true.
                            if ((value == 100 && cardwidth != 130) || (value == 120 && cardwidth != 144) || (value == 240 && cardwidth != 288))
                            {
                                zdycardsize = true;
                            }
                            break;
                        case 1:
                            // Type 1 presets (height→width): 120→150, 100→140, 240→300.
                            if ((value == 120 && cardwidth != 150) || (value == 100 && cardwidth != 140) || (value == 240 && cardwidth != 300))
                            {
                                zdycardsize = true;
                            }
                            break;
                        case 2:
                            // Type 2 presets (height→width): 100→130, 132→142, 264→284.
                            if ((value == 100 && cardwidth != 130) || (value == 132 && cardwidth != 142) || (value == 264 && cardwidth != 284))
                            {
                                zdycardsize = true;
                            }
                            break;
                    }
                }
                // Raised after any zdycardsize change, so listeners get the custom-flag
                // notification before the height notification.
                RaisePropertyChanged("cardheight");
            }
        }
        public decimal cardwidth
        {
            get { return m_cardwidth; }
            // Mirror of the cardheight setter with width as the key: a preset width paired with a
            // height that isn't its partner switches zdycardsize on, and nothing here switches it
            // off.
            set
            {
                m_cardwidth = value;
                // Skipped while the height is still 0, so the first dimension set on a new object
                // never flags a custom size.
                if (cardheight != 0)
                {
                    switch (appearancesettingtype)
                    {
                        case 0:
                            // Type 0 presets (width→height): 130→100, 144→120, 288→240. For
                            // example, setting width 288 with height 240 is a preset, while with
                            // height 200 it sets zdycardsize true.
                            if ((value == 130 && cardheight != 100) || (value == 144 && cardheight != 120) || (value == 288 && cardheight != 240))
                            {
                                zdycardsize = true;
                            }
                            break;
                        case 1:
                            // Type 1 presets (width→height): 150→120, 140→100, 300→240.
                            if ((value == 150 && cardheight != 120) || (value == 140 && cardheight != 100) || (value == 300 && cardheight != 240))
                            {
                                zdycardsize = true;
                            }
                            break;
                        case 2:
                            // Type 2 presets (width→height): 130→100, 142→132, 284→264.
                            if ((value == 130 && cardheight != 100) || (value == 142 && cardheight != 132) || (value == 284 && cardheight != 264))
                            {
                                zdycardsize = true;
                            }
                            break;
                    }
                }
                RaisePropertyChanged("cardwidth");
            }
        }
        /// <summary>
        /// 房号字体大小
        /// </summary>
        public int roomfontsize
        {
            get { return m_roomfontsize; }
            set { m_roomfontsize = value; RaisePropertyChanged("roomfontsize"); }
        }
        /// <summary>
        /// 房钱字体大小
        /// </summary>
        public int amtfontsize
        {
            get { return m_amtfontsize; }
            set { m_amtfontsize = value; RaisePropertyChanged("amtfontsize"); }
        }
        /// <summary>
        /// 内容字体大小
        /// </summary>
        public int contentfontsize
        {
            get { return m_contentfontsize; }
            set
            {
                m_contentfontsize = value;
                // Sizes the room content area as a square twice the font size; for example, 12
                // gives 24 by 24. Both go through their own setters and notify before
                // contentfontsize does.
                RoomContentWidth = value * 2;
                RoomContentHeight = value * 2;
                RaisePropertyChanged("contentfontsize");
            }
        }
        /// <summary>
        /// 用户编码字体
        /// </summary>
        public int usercodefontsize
        {
            get { return m_usercodefontsize; }
            set { m_usercodefontsize = value; RaisePropertyChanged("usercodefontsize"); }
        }
        /// <summary>
        /// 开心场颜色
        /// </summary>
        public string kxroomcolor
        {
            get { return m_kxroomcolor; }
            set { m_kxroomcolor = value; RaisePropertyChanged("kxroomcolor"); }
        }
        /// <summary>
        /// Border and content colours for the same category; like every colour property here, they
        /// store any string and only notify.
        /// </summary>
        public string kxroombodercolor
        {
            get { return m_kxroombodercolor; }
            set { m_kxroombodercolor = value; RaisePropertyChanged("kxroombodercolor"); }
        }
        public string kxroomcontentcolor
        {
            get { return m_kxroomcontentcolor; }
            set { m_kxroomcontentcolor = value; RaisePropertyChanged("kxroomcontentcolor"); }
        }
        /// <summary>
        /// 疯七场颜色
        /// </summary>
        public string rkroomcolor
        {
            get { return m_rkroomcolor; }
            set { m_rkroomcolor = value; RaisePropertyChanged("rkroomcolor"); }
        }
        public string rkroombodercolor
        {
            get { return m_rkroombodercolor; }
            set { m_rkroombodercolor = value; RaisePropertyChanged("rkroombodercolor"); }
        }
        public string rkroomcontentcolor
        {
            get { return m_rkroomcontentcolor; }
            set { m_rkroomcontentcolor = value; RaisePropertyChanged("rkroomcontentcolor"); }
        }
        /// <summary>
        /// 欢乐场颜色
        /// </summary>
        public string yyroomcolor
        {
            get { return m_yyroomcolor; }
            set { m_yyroomcolor = value; RaisePropertyChanged("yyroomcolor"); }
        }
        public string yyroombodercolor
        {
            get { return m_yyroombodercolor; }
            set { m_yyroombodercolor = value; RaisePropertyChanged("yyroombodercolor"); }
        }
        public string yyroomcontentcolor
        {
            get { return m_yyroomcontentcolor; }
            set { m_yyroomcontentcolor = value; RaisePropertyChanged("yyroomcontentcolor"); }
        }
        /// <summary>
        /// 争分场颜色
        /// </summary>
        public string zfroomcolor
        {
            get { return m_zfroomcolor; }
            set { m_zfroomcolor = value; RaisePropertyChanged("zfroomcolor"); }
        }
        public string zfroombodercolor
        {
            // Reads and writes m_zfroombodercolicolorr, while the notification carries the
            // property name zfroombodercolor.
            get { return m_zfroombodercolicolorr; }
            set { m_zfroombodercolicolorr = value; RaisePropertyChanged("zfroombodercolor"); }
        }
        public string zfroomcontentcolor
        {
            get { return m_zfroomcontentcolor; }
            set { m_zfroomcontentcolor = value; RaisePropertyChanged("zfroomcontentcolor"); }
        }
        /// <summary>
        /// 血战场颜色
        /// </summary>
        public string xxroomcolor
        {
            get { return m_xxroomcolor; }
            set { m_xxroomcolor = value; RaisePropertyChanged("xxroomcolor"); }
        }
        public string xxroombodercolor
        {
            get { return m_xxroombodercolor; }
            set { m_xxroombodercolor = value; RaisePropertyChanged("xxroombodercolor"); }
        }
        public string xxroomcontentcolor
        {
            get { return m_xxroomcontentcolor; }
            set { m_xxroomcontentcolor = value; RaisePropertyChanged("xxroomcontentcolor"); }
        }
        /// <summary>
        /// 温馨场颜色
        /// </summary>
        public string wxroomcolor
        {
            get { return m_wxroomcolor; }
            set { m_wxroomcolor = value; RaisePropertyChanged("wxroomcolor"); }
        }
        public string wxroombodercolor
        {
            get { return m_wxroombodercolor; }
            set { m_wxroombodercolor = value; RaisePropertyChanged("wxroombodercolor"); }
        }
        public string wxroomcontentcolor
        {
            get { return m_wxroomcontentcolor; }
            set { m_wxroomcontentcolor = value; RaisePropertyChanged("wxroomcontentcolor"); }
        }

        /// <summary>
        /// 开心麻将手、牌外观颜色
        /// </summary>
        public string kxhandcardcolor
        {
            get { return m_kxhandcardcolor; }
            set { m_kxhandcardcolor = value; RaisePropertyChanged("kxhandcardcolor"); }
        }
        public string kxhandcardbodercolor
        {
            get { return m_kxhandcardbodercolor; }
            set { m_kxhandcardbodercolor = value; RaisePropertyChanged("kxhandcardbodercolor"); }
        }
        public string kxhandcardcontentcolor
        {
            get { return m_kxhandcardcontentcolor; }
            set { m_kxhandcardcontentcolor = value; RaisePropertyChanged("kxhandcardcontentcolor"); }
        }
        /// <summary>
        /// 争样麻将颜色
        /// </summary>
        public string zyhandcardcolor
        {
            get { return m_zyhandcardcolor; }
            set { m_zyhandcardcolor = value; RaisePropertyChanged("zyhandcardcolor"); }
        }
        public string zyhandcardbodercolor
        {
            get { return m_zyhandcardbodercolor; }
            set { m_zyhandcardbodercolor = value; RaisePropertyChanged("zyhandcardbodercolor"); }
        }
        public string zyhandcardcontentcolor
        {
            get { return m_zyhandcardcontentcolor; }
            set { m_zyhandcardcontentcolor = value; RaisePropertyChanged("zyhandcardcontentcolor"); }
        }
        /// <summary>
        /// 贴园麻将颜色
        /// </summary>
        public string tyhandcardcolor
        {
            get { return m_tyhandcardcolor; }
            set { m_tyhandcardcolor = value; RaisePropertyChanged("tyhandcardcolor"); }
        }
        public string tyhandcardbodercolor
        {
            get { return m_tyhandcardbodercolor; }
            set { m_tyhandcardbodercolor = value; RaisePropertyChanged("tyhandcardbodercolor"); }
        }
        public string tyhandcardcontentcolor
        {
            get { return m_tyhandcardcontentcolor; }
            set { m_tyhandcardcontentcolor = value; RaisePropertyChanged("tyhandcardcontentcolor"); }
        }
        /// <summary>
        /// 温馨麻将颜色
        /// </summary>
        public string wxhandcardcontentcolor
        {
            get { return m_wxhandcardcontentcolor; }
            set { m_wxhandcardcontentcolor = value; RaisePropertyChanged("wxhandcardcontentcolor"); }
        }
        public string wxhandcardbodercolor
        {
            get { return m_wxhandcardbodercolor; }
            set { m_wxhandcardbodercolor = value; RaisePropertyChanged("wxhandcardbodercolor"); }
        }
        public string wxhandcardcolor
        {
            get { return m_wxhandcardcolor; }
            set { m_wxhandcardcolor = value; RaisePropertyChanged("wxhandcardcolor"); }
        }
        /// <summary>
        /// 斗双麻将颜色
        /// </summary>
        public string dshandcardcontentcolor
        {
            get { return m_dshandcardcontentcolor; }
            set { m_dshandcardcontentcolor = value; RaisePropertyChanged("dshandcardcontentcolor"); }
        }
        public string dshandcardcolor
        {
            get { return m_dshandcardcolor; }
            set { m_dshandcardcolor = value; RaisePropertyChanged("dshandcardcolor"); }
        }
        public string dshandcardbodercolor
        {
            get { return m_dshandcardbodercolor; }
            set { m_dshandcardbodercolor = value; RaisePropertyChanged("dshandcardbodercolor"); }
        }

        /// <summary>
        /// 潇洒斗地主颜色
        /// </summary>
        public string sdhandcardcontentcolor
        {
            get { return m_sdhandcardcontentcolor; }
            set { m_sdhandcardcontentcolor = value; RaisePropertyChanged("sdhandcardcontentcolor"); }
        }
        public string sdhandcardbodercolor
        {
            get { return m_sdhandcardbodercolor; }
            set { m_sdhandcardbodercolor = value; RaisePropertyChanged("sdhandcardbodercolor"); }
        }
        public string sdhandcardcolor
        {
            get { return m_sdhandcardcolor; }
            set { m_sdhandcardcolor = value; RaisePropertyChanged("sdhandcardcolor"); }
        }

        /// <summary>
        /// 开心用户外观颜色
        /// </summary>
        public string kxusercolor
        {
            get { return m_kxusercolor; }
            set { m_kxusercolor = value; RaisePropertyChanged("kxusercolor"); }
        }
        public string kxuserbodercolor
        {
            get { return m_kxuserbodercolor; }
            set { m_kxuserbodercolor = value; RaisePropertyChanged("kxuserbodercolor"); }
        }
        public string kxusercontentcolor
        {
            get { return m_kxusercontentcolor; }
            set { m_kxusercontentcolor = value; RaisePropertyChanged("kxusercontentcolor"); }
        }
        /// <summary>
        /// 德州用户外观颜色
        /// </summary>
        public string szusercolor
        {
            get { return m_szusercolor; }
            set { m_szusercolor = value; RaisePropertyChanged("szusercolor"); }
        }
        public string szuserbodercolor
        {
            get { return m_szuserbodercolor; }
            set { m_szuserbodercolor = value; RaisePropertyChanged("szuserbodercolor"); }
        }
        public string szusercontentcolor
        {
            get { return m_szusercontentcolor; }
            set { m_szusercontentcolor = value; RaisePropertyChanged("szusercontentcolor"); }
        }
        /// <summary>
        /// 欢乐用户外观颜色
        /// </summary>
        public string yyusercolor
        {
            get { return m_yyusercolor; }
            set { m_yyusercolor = value; RaisePropertyChanged("yyusercolor"); }
        }
        public string yyuserbodercolor
        {
            get { return m_yyuserbodercolor; }
            set { m_yyuserbodercolor = value; RaisePropertyChanged("yyuserbodercolor"); }
        }
        public string yyusercontentcolor
        {
            get { return m_yyusercontentcolor; }
            set { m_yyusercontentcolor = value; RaisePropertyChanged("yyusercontentcolor"); }
        }
        /// <summary>
        /// 血战用户外观颜色
        /// </summary>
        public string xxusercolor
        {
            get { return m_xxusercolor; }
            set { m_xxusercolor = value; RaisePropertyChanged("xxusercolor"); }
        }
        public string xxuserbodercolor
        {
            get { return m_xxuserbodercolor; }
            set { m_xxuserbodercolor = value; RaisePropertyChanged("xxuserbodercolor"); }
        }
        public string xxusercontentcolor
        {
            get { return m_xxusercontentcolor; }
            set { m_xxusercontentcolor = value; RaisePropertyChanged("xxusercontentcolor"); }
        }
        /// <summary>
        /// 前敬用户外观颜色
        /// </summary>
        public string qjusercolor
        {
            get { return m_qjusercolor; }
            set { m_qjusercolor = value; RaisePropertyChanged("qjusercolor"); }
        }
        public string qjuserbodercolor
        {
            get { return m_qjuserbodercolor; }
            set { m_qjuserbodercolor = value; RaisePropertyChanged("qjuserbodercolor"); }
        }
        public string qjusercontentcolor
        {
            get { return m_qjusercontentcolor; }
            set { m_qjusercontentcolor = value; RaisePropertyChanged("qjusercontentcolor"); }
        }
        /// <summary>
        /// 前朴用户外观颜色
        /// </summary>
        public string qpusercolor
        {
            get { return m_qpusercolor; }
            set { m_qpusercolor = value; RaisePropertyChanged("qpusercolor"); }
        }
        public string qpuserbodercolor
        {
            get { return m_qpuserbodercolor; }
            set { m_qpuserbodercolor = value; RaisePropertyChanged("qpuserbodercolor"); }
        }
        public string qpusercontentcolor
        {
            get { return m_qpusercontentcolor; }
            set { m_qpusercontentcolor = value; RaisePropertyChanged("qpusercontentcolor"); }
        }
        /// <summary>
        /// 温州用户外观颜色
        /// </summary>
        public string wszusercolor
        {
            get { return m_wszusercolor; }
            set { m_wszusercolor = value; RaisePropertyChanged("wszusercolor"); }
        }
        public string wszuserbodercolor
        {
            get { return m_wszuserbodercolor; }
            set { m_wszuserbodercolor = value; RaisePropertyChanged("wszuserbodercolor"); }
        }
        public string wszusercontentcolor
        {
            get { return m_wszusercontentcolor; }
            set { m_wszusercontentcolor = value; RaisePropertyChanged("wszusercontentcolor"); }
        }
        /// <summary>
        /// Shown/hidden switches with no side effects; unlike tinfo and roominfo, they produce no
        /// Visibility value here.
        /// </summary>
        public bool userdddisplay
        {
            get { return m_userdddisplay; }
            set { m_userdddisplay = value; RaisePropertyChanged("userdddisplay"); }
        }
        public bool userclocktimedisplay
        {
            get { return m_userclocktimedisplay; }
            set { m_userclocktimedisplay = value; RaisePropertyChanged("userclocktimedisplay"); }
        }
        public bool usershiftdisplay
        {
            get { return m_usershiftdisplay; }
            set { m_usershiftdisplay = value; RaisePropertyChanged("usershiftdisplay"); }
        }
        public bool roomnumberdisplay
        {
            get { return m_roomnumberdisplay; }
            set { m_roomnumberdisplay = value; RaisePropertyChanged("roomnumberdisplay"); }
        }
        public bool amtdisplay
        {
            get { return m_amtdisplay; }
            set { m_amtdisplay = value; RaisePropertyChanged("amtdisplay"); }
        }
        public bool roomuserdisplay
        {
            get { return m_roomuserdisplay; }
            set { m_roomuserdisplay = value; RaisePropertyChanged("roomuserdisplay"); }
        }
        public int RoomContentWidth
        {
            get { return m_RoomContentWidth; }
            // Also written by the contentfontsize setter, which replaces any value set here
            // directly.
            set { m_RoomContentWidth = value; RaisePropertyChanged("RoomContentWidth"); }
        }
        public int RoomContentHeight
        {
            get { return m_RoomContentHeight; }
            set { m_RoomContentHeight = value; RaisePropertyChanged("RoomContentHeight"); }
        }
        /// <summary>
        /// 大牌大小
        /// </summary>
        public bool dcardsize
        {
            get { return m_dcardsize; }
            set
            {
                m_dcardsize = value;
                // Only true writes sizes; setting false keeps the current width and height and
                // only stores and notifies the flag.
                if (value)
                {
                    // Width is written before height, and both go through their setters, so their
                    // custom-size tests and notifications run for each. Types 0, 1 and 2 get
                    // 288×240, 300×240 and 284×264; any other type changes nothing.
                    switch (appearancesettingtype)
                    {
                        case 0:
                            cardwidth = 288;
                            cardheight = 240;
                            break;
                        case 1:
                            cardwidth = 300;
                            cardheight = 240;
                            break;
                        case 2:
                            cardwidth = 284;
                            cardheight = 264;
                            break;
                    }
                }
                RaisePropertyChanged("dcardsize");
            }
        }
        /// <summary>
        /// 中牌大小
        /// </summary>
        public bool zcardsize
        {
            get { return m_zcardsize; }
            set
            {
                m_zcardsize = value;
                // Same pattern as dcardsize: only true writes sizes.
                if (value)
                {
                    // Medium presets per type: 144×120, 150×120 and 142×132 for types 0, 1 and 2;
                    // other types change nothing.
                    switch (appearancesettingtype)
                    {
                        case 0:
                            cardwidth = 144;
                            cardheight = 120;
                            break;
                        case 1:
                            cardwidth = 150;
                            cardheight = 120;
                            break;
                        case 2:
                            cardwidth = 142;
                            cardheight = 132;
                            break;
                    }
                }
                RaisePropertyChanged("zcardsize");
            }
        }
        /// <summary>
        /// 小牌大小
        /// </summary>
        public bool xcardsize
        {
            get { return m_xcardsize; }
            set
            {
                m_xcardsize = value;
                // Same pattern as dcardsize: only true writes sizes.
                if (value)
                {
                    // Small presets per type: 130×100, 140×100 and 130×100 for types 0, 1 and 2;
                    // types 0 and 2 share the same pair.
                    switch (appearancesettingtype)
                    {
                        case 0:
                            cardwidth = 130;
                            cardheight = 100;
                            break;
                        case 1:
                            cardwidth = 140;
                            cardheight = 100;
                            break;
                        case 2:
                            cardwidth = 130;
                            cardheight = 100;
                            break;
                    }
                }
                RaisePropertyChanged("xcardsize");
            }
        }
        /// <summary>
        /// 自定义牌局大小
        /// </summary>
        public bool zdycardsize
        {
            get { return m_zdycardsize; }
            // Set true by the cardwidth and cardheight setters when a preset dimension is paired
            // with a non-preset one; nothing in this class sets it back to false.
            set { m_zdycardsize = value; RaisePropertyChanged("zdycardsize"); }
        }
        /// <summary>
        /// 0-自动切换、1-固定页面切换
        /// </summary>
        public int PageDisplayType
        {
            get { return m_PageDisplayType; }
            // Any int is stored; the meaning of 0 and 1 is in the property's comment.
            set { m_PageDisplayType = value; RaisePropertyChanged("PageDisplayType"); }
        }
        /// <summary>
        /// 排序规则0-默认排序、1-固定排序（牌局编码和归属跳8个房间）
        /// </summary>
        public int DisplayPriorityType
        {
            get { return m_DisplayPriorityType; }
            // Stored as given with no check; the codes are described in the property's comment.
            set { m_DisplayPriorityType = value; RaisePropertyChanged("DisplayPriorityType"); }
        }
        /// <summary>
        /// Starts true, which agrees with m_TidVisibilitity's default of Visible, so the id shows
        /// before tinfo is ever assigned.
        /// </summary>
        private bool m_tinfo = true;
        public bool tinfo
        {
            get { return m_tinfo; }
            set
            {
                m_tinfo = value;
                // true maps to Visible and false to Collapsed (not Hidden), so when off the
                // element takes no layout space.
                if (value)
                {
                    TidVisibilitity = System.Windows.Visibility.Visible;
                }
                else
                {
                    TidVisibilitity = System.Windows.Visibility.Collapsed;
                }
                RaisePropertyChanged("tinfo");
            }
        }
        public bool roominfo
        {
            get { return m_roominfo; }
            set
            {
                m_roominfo = value;
                // Same mapping for the room number and amount, true to Visible and false to
                // Collapsed. m_roominfo starts false while m_RoomInfoVisibilitity starts Visible,
                // so they agree only after roominfo is first assigned.
                if (value)
                {
                    RoomInfoVisibilitity = System.Windows.Visibility.Visible;
                }
                else
                {
                    RoomInfoVisibilitity = System.Windows.Visibility.Collapsed;
                }
                RaisePropertyChanged("roominfo");
            }
        }
        /// <summary>
        /// 房号房钱显隐性
        /// </summary>
        public System.Windows.Visibility RoomInfoVisibilitity
        {
            get { return m_RoomInfoVisibilitity; }
            // Settable directly too; the next roominfo assignment overwrites it.
            set { m_RoomInfoVisibilitity = value; RaisePropertyChanged("RoomInfoVisibilitity"); }
        }
        /// <summary>
        /// 业务编码显隐性
        /// </summary>
        public System.Windows.Visibility TidVisibilitity
        {
            get { return m_TidVisibilitity; }
            // Settable directly too; the next tinfo assignment overwrites it.
            set { m_TidVisibilitity = value; RaisePropertyChanged("TidVisibilitity"); }
        }
        /// <summary>
        /// 当前桌台账单金额是否显示
        /// </summary>
        public bool currentBillingAmount { get; set; }
    }
}
