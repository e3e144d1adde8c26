/*
 * Backs a settings screen: it loads the system and printer parameter objects through the parameter
 * business layer, offers fixed code-to-label dictionaries for its option lists, and writes the
 * edited objects back on save. The constructor fills the installed-printer list, loads both
 * parameter objects, sets the print-option labels, builds a receipt preview and lists the video
 * input devices found through AForge DirectShow. PrnPreview renders a fixed sample bill with the
 * current CurrPrnParam, so the column templates applied by LoadTabModelItem and the width commands
 * become visible only once the preview is rebuilt. Saving reinitializes the shared parameters,
 * rebuilds the preview and restarts or stops the LightCtrl process. Handlers that need a
 * permission open a UserAuth dialog when the current user lacks it, and roll back or abort if the
 * dialog is declined.
 */
using AForge.Video.DirectShow;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using Models.PrintModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace VelmeVel.ViewModel.SetManageFolder
{
    /// <summary>
    /// View model for the settings screen; each property setter calls RaisePropertyChanged from
    /// BaseViewModel so bound controls refresh when a whole object or value is replaced.
    /// </summary>
    public class SettingUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor hands this instance to paramBusiness.LoadParameter, and ActionOKCommand
        /// saves the same instance, so bindings and persistence share one object.
        /// </summary>
        private SystemParam m_CurrSystemParam = new SystemParam();
        public SystemParam CurrSystemParam
        {
            get { return m_CurrSystemParam; }
            set { m_CurrSystemParam = value; RaisePropertyChanged(() => CurrSystemParam); }
        }

        /// <summary>
        /// Printer settings read by PrnPreview and canpreview and changed in place by
        /// LoadTabModelItem, the Rep width commands and the logo commands; the same instance is
        /// passed to SavePrnParameter on save.
        /// </summary>
        private PrinterParamDto m_CurrPrnParam = new PrinterParamDto();
        public PrinterParamDto CurrPrnParam
        {
            get { return m_CurrPrnParam; }
            set { m_CurrPrnParam = value; RaisePropertyChanged(() => CurrPrnParam); }
        }
        /// <summary>
        /// Fixed map from the integer reader type codes 1 and 2 to their display labels; it is
        /// built once per view-model instance and has no setter.
        /// </summary>
        public Dictionary<int, string> ReaderTypeDic { get; } = new Dictionary<int, string>()
        {
            {1,"ID读卡器"},
            {2,"IC读卡器"}
        };

        /// <summary>
        /// Stays null until the constructor runs; it then holds installed printer names keyed by
        /// themselves, with "NONE" as the first entry.
        /// </summary>
        private Dictionary<string, string> m_PrnNameList = null;
        public Dictionary<string, string> PrnNameList
        {
            get { return m_PrnNameList; }
            set { m_PrnNameList = value; RaisePropertyChanged(() => PrnNameList); }
        }
        /// <summary>
        /// Lines of the rendered preview receipt; it stays null until a preview succeeds, and each
        /// successful PrnPreview replaces the whole collection instead of editing it.
        /// </summary>
        private ObservableCollection<PrnTicketInfo> m_printcontentlist = null;
        public ObservableCollection<PrnTicketInfo> printcontentlist
        {

            get { return m_printcontentlist; }
            set { m_printcontentlist = value; RaisePropertyChanged(() => printcontentlist); }
        }

        /// <summary>
        /// Initial label, replaced in the constructor by a fixed hand-card label when OperationMode
        /// is "2" and by a localized room-name label otherwise.
        /// </summary>
        private string m_ShowRoomText = "打印房间号";
        public string ShowRoomText
        {
            get { return m_ShowRoomText; }
            set { m_ShowRoomText = value; RaisePropertyChanged(() => ShowRoomText); }
        }

        /// <summary>
        /// Initial label; the constructor replaces it with a prefix plus the localized
        /// servicer-name string.
        /// </summary>
        private string m_ShowServicerNameText = "打印技师姓名";
        public string ShowServicerNameText
        {
            get { return m_ShowServicerNameText; }
            set { m_ShowServicerNameText = value; RaisePropertyChanged(() => ShowServicerNameText); }
        }

        /// <summary>
        /// Initial label; the constructor replaces it with a prefix plus the localized
        /// servicer-code string.
        /// </summary>
        private string m_ShowServicerCodeText = "打印技师号";
        public string ShowServicerCodeText
        {
            get { return m_ShowServicerCodeText; }
            set { m_ShowServicerCodeText = value; RaisePropertyChanged(() => ShowServicerCodeText); }
        }

        /// <summary>
        /// Has no initializer, so it starts at default(Visibility), which is Visible.
        /// </summary>
        private Visibility m_SettingVisibility;
        public Visibility SettingVisibility
        {
            get { return m_SettingVisibility; }
            set { m_SettingVisibility = value; RaisePropertyChanged(() => SettingVisibility); }
        }

        /// <summary>
        /// Index of the selected settings tab; 0 selects the first tab.
        /// </summary>
        private int m_TabSelectedIndex = 0;
        public int TabSelectedIndex
        {
            get { return m_TabSelectedIndex; }
            set { m_TabSelectedIndex = value; RaisePropertyChanged(() => TabSelectedIndex); }
        }

        /// <summary>
        /// Collapsed by default; the constructor sets it Visible only when
        /// CommBusiness.OperationMode is exactly "1".
        /// </summary>
        private Visibility m_OpenCardBindingRoomVisibility = Visibility.Collapsed;
        public Visibility OpenCardBindingRoomVisibility
        {
            get { return m_OpenCardBindingRoomVisibility; }
            set { m_OpenCardBindingRoomVisibility = value; RaisePropertyChanged(() => OpenCardBindingRoomVisibility); }
        }

        #region 基础

        /// <summary>
        /// Every option-list getter below builds a new dictionary on each read, with keys as the
        /// stored codes and values as the labels shown; this one offers only the code "0".
        /// </summary>
        public Dictionary<string, string> AmountHandleTypeList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("0", "币种抹零");
                return setlist;
            }
        }
        /// <summary>
        /// Codes "0", "1" and "2" map to off and the two protocol choices; the code, not the label,
        /// is what ends up in the bound parameter.
        /// </summary>
        public Dictionary<string, string> SecurityProtocolList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>
                {
                    { "0", "不启用" },
                    { "1", "启用.NET4.0协议" },
                    { "2", "启用.NET4.5协议" }
                };
                return setlist;
            }
        }
        /// <summary>
        /// General switch list: "0" means off and "1" means on.
        /// </summary>
        public Dictionary<string, string> YesNoList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("0", "不启用");
                setlist.Add("1", "启用");
                return setlist;
            }
        }
        #endregion

        #region 安全设置
        /// <summary>
        /// The keys "-1", "0" and "1" are selection codes, not rates; the rate appears only in the
        /// label, e.g. code "1" shows "9600".
        /// </summary>
        public Dictionary<string, string> LightBaudList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("-1", "NONE");
                setlist.Add("0", "2400");
                setlist.Add("1", "9600");
                return setlist;
            }
        }
        /// <summary>
        /// Keys are text codes ("Normal", "HideCenter", "HideLast") rather than numbers, so the
        /// bound parameter holds one of these strings.
        /// </summary>
        public Dictionary<string, string> MemberPrivacyList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("Normal", "正常显示");
                setlist.Add("HideCenter", "隐藏中间信息");
                setlist.Add("HideLast", "隐藏后面信息");
                return setlist;
            }
        }
        #endregion

        #region 营业设置
        /// <summary>
        /// Layout choice for dispatch and order screens: "0" for the list layout and "1" for the
        /// card layout.
        /// </summary>
        public Dictionary<string, string> DispatchAndOrderStyleSelectionList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("0", "列表模式");
                setlist.Add("1", "卡片模式");
                return setlist;
            }
        }
        #endregion

        #region 通用设置
        /// <summary>
        /// Server selection codes "1" to "3".
        /// </summary>
        public Dictionary<string, string> LeshuaServeTypeList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("1", "服务器1");
                setlist.Add("2", "服务器2");
                setlist.Add("3", "服务器3");
                return setlist;
            }
        }
        #endregion

        #region 打印设置
        /// <summary>
        /// Key and label are the same text, so the stored print type is the displayed text itself.
        /// </summary>
        public Dictionary<string, string> PrintTypeList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("不打印", "不打印");
                setlist.Add("驱动打印", "驱动打印");
                setlist.Add("端口打印", "端口打印");
                return setlist;
            }
        }
        /// <summary>
        /// Printer model series list; keys equal labels, so the chosen series name is stored as
        /// shown.
        /// </summary>
        public Dictionary<string, string> PrintJQTypeList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("佳博58系列", "佳博58系列");
                setlist.Add("佳博80系列", "佳博80系列");
                setlist.Add("芯烨58系列", "芯烨58系列");
                setlist.Add("芯烨80系列", "芯烨80系列");
                setlist.Add("芯烨76针打系列", "芯烨76针打系列");
                setlist.Add("佳博76针打系列", "佳博76针打系列");
                setlist.Add("EPSON76针打系列", "EPSON76针打系列");
                setlist.Add("芯烨58C系列", "芯烨58C系列");
                setlist.Add("KP58系列", "KP58系列");
                setlist.Add("研科58系列", "研科58系列");
                setlist.Add("研科80系列", "研科80系列");
                return setlist;
            }
        }
        /// <summary>
        /// Baud rates stored as their decimal text, from "1200" to "19200".
        /// </summary>
        public Dictionary<string, string> BaudRateList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("1200", "1200");
                setlist.Add("2400", "2400");
                setlist.Add("4800", "4800");
                setlist.Add("9600", "9600");
                setlist.Add("19200", "19200");
                return setlist;
            }
        }
        /// <summary>
        /// Thirteen entries: "NONE", then LPT1 to LPT4, then COM1 to COM8; keys equal labels.
        /// </summary>
        public Dictionary<string, string> PrintPortList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("NONE", "NONE");
                setlist.Add("LPT1", "LPT1");
                setlist.Add("LPT2", "LPT2");
                setlist.Add("LPT3", "LPT3");
                setlist.Add("LPT4", "LPT4");

                setlist.Add("COM1", "COM1");
                setlist.Add("COM2", "COM2");
                setlist.Add("COM3", "COM3");
                setlist.Add("COM4", "COM4");
                setlist.Add("COM5", "COM5");
                setlist.Add("COM6", "COM6");
                setlist.Add("COM7", "COM7");
                setlist.Add("COM8", "COM8");
                return setlist;
            }
        }
        /// <summary>
        /// Same layout as PrintPortList but without parallel ports: "NONE" followed by COM1 to
        /// COM8.
        /// </summary>
        public Dictionary<string, string> LightPortList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("NONE", "NONE");
                setlist.Add("COM1", "COM1");
                setlist.Add("COM2", "COM2");
                setlist.Add("COM3", "COM3");
                setlist.Add("COM4", "COM4");
                setlist.Add("COM5", "COM5");
                setlist.Add("COM6", "COM6");
                setlist.Add("COM7", "COM7");
                setlist.Add("COM8", "COM8");
                return setlist;
            }
        }
        /// <summary>
        /// Codes "1" (print all), "2" (skip negative amounts) and "0" (do not print).
        /// </summary>
        public Dictionary<string, string> PrintRoundTypeList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("1", "全部打印");
                setlist.Add("2", "负金额不打印");
                setlist.Add("0", "不打印");
                return setlist;
            }
        }
        /// <summary>
        /// Keys equal labels; the three non-default labels are exactly the case labels in
        /// LoadTabModelItem, while the default-format entry matches no case and only resets
        /// TabHeadTitleFontNo there.
        /// </summary>
        public Dictionary<string, string> RepList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("默认格式(不能修改)", "默认格式(不能修改)");
                setlist.Add("项目/商品-数量-实售价", "项目/商品-数量-实售价");
                setlist.Add("项目/商品-单价-数量-实售价", "项目/商品-单价-数量-实售价");
                setlist.Add("项目/商品-技师-数量-实售价", "项目/商品-技师-数量-实售价");
                return setlist;
            }
        }

        /// <summary>
        /// A KeyValuePair is a struct, so before any selection its Value is null; every command
        /// that uses it checks Value with IsNullOrWhiteSpace first.
        /// </summary>
        private KeyValuePair<string, string> m_SelectRepItem;
        public KeyValuePair<string, string> SelectRepItem
        {
            get { return m_SelectRepItem; }
            set { m_SelectRepItem = value; RaisePropertyChanged(() => SelectRepItem); }
        }
        #endregion

        #region 活体识别
        /// <summary>
        /// Liveness requirement levels keyed "NONE", "LOW", "NORMAL" and "HIGH".
        /// </summary>
        public Dictionary<string, string> LivenessControlList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("NONE", "不进行控制");
                setlist.Add("LOW", "较低的活体要求");
                setlist.Add("NORMAL", "一般的活体要求");
                setlist.Add("HIGH", "较高的活体要求");
                return setlist;
            }
        }
        /// <summary>
        /// Quality requirement levels with the same four keys as LivenessControlList.
        /// </summary>
        public Dictionary<string, string> QualityControlList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("NONE", "不进行控制");
                setlist.Add("LOW", "较低的质量要求");
                setlist.Add("NORMAL", "一般的质量要求");
                setlist.Add("HIGH", "较高的质量要求");
                return setlist;
            }
        }

        /// <summary>
        /// Video resolution codes "720", "1080" and "1081", each with its own label.
        /// </summary>
        public Dictionary<string, string> VideoDPIList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("720", "720P");
                setlist.Add("1080", "1080P");
                setlist.Add("1081", "1080");
                return setlist;
            }
        }
        /// <summary>
        /// Rotation choices keyed by degrees: "0", "90", "180" and "270".
        /// </summary>
        public Dictionary<string, string> RotatedAngleList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("0", "不旋转");
                setlist.Add("90", "90度");
                setlist.Add("180", "180度");
                setlist.Add("270", "270度");
                return setlist;
            }
        }

        /// <summary>
        /// Holds anonymous objects with index and name members; the constructor puts "NONE" at
        /// index 0 and detected devices at 1 to n.
        /// </summary>
        private ObservableCollection<object> m_VideoList = new ObservableCollection<object>();
        public ObservableCollection<object> VideoList
        {
            get { return m_VideoList; }
            set { m_VideoList = value; RaisePropertyChanged(() => VideoList); }
        }
        #endregion

        #region 钱箱设置
        /// <summary>
        /// Cashbox modes: "NONE" or the driver-based mode, whose key equals its label.
        /// </summary>
        public Dictionary<string, string> CashboxModeList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("NONE", "不进行控制");
                setlist.Add("驱动开钱箱", "驱动开钱箱");
                return setlist;
            }
        }
        /// <summary>
        /// Cashbox commands: "NONE" or a comma-separated number sequence stored exactly as listed.
        /// </summary>
        public Dictionary<string, string> CashboxCmdList
        {
            get
            {
                Dictionary<string, string> setlist = new Dictionary<string, string>();
                setlist.Add("NONE", "无指令");
                setlist.Add("27,112,0,128,128", "27,112,0,128,128");
                return setlist;
            }
        }
        #endregion


        #region ICommand
        /// <summary>
        /// Each command getter creates a new RelayCommand on every read, so no command instance or
        /// CanExecute state is kept between reads.
        /// </summary>
        public ICommand OKCommand { get { return new RelayCommand(ActionOKCommand); } }
        public ICommand PrnPreviewCommand { get { return new RelayCommand(ActionPrnPreviewCommand); } }
        public ICommand UpLogCommand { get { return new RelayCommand(ActionUpLogCommand); } }
        public ICommand Rep58Command { get { return new RelayCommand(ActionRep58Command); } }
        public ICommand Rep76Command { get { return new RelayCommand(ActionRep76Command); } }
        public ICommand Rep80Command { get { return new RelayCommand(ActionRep80Command); } }
        /// <summary>
        /// Takes a string parameter from the view; ActionCheckedAmountHandleCommand branches on
        /// whether it equals "9".
        /// </summary>
        public ICommand CheckedAmountHandleCommand { get { return new RelayCommand<string>(ActionCheckedAmountHandleCommand); } }
        public ICommand HeadLogoCommand { get { return new RelayCommand(ActionHeadLogoCommand); } }
        public ICommand EndLogoCommand { get { return new RelayCommand(ActionEndLogoCommand); } }
        public ICommand DefaultRepCommand { get { return new RelayCommand(ActionDefaultRepCommand); } }
        public ICommand TestCashboxCommand { get { return new RelayCommand(ActionTestCashboxCommand); } }
        /// <summary>
        /// Takes an object parameter, which ActionRepListChangeCommand ignores in favour of
        /// SelectRepItem.
        /// </summary>
        public ICommand RepListChangeCommand { get { return new RelayCommand<object>(ActionRepListChangeCommand); } }
        #endregion

        #region ICommand Handle
        /// <summary>
        /// Guards two amount settings with permission All_PZ by comparing against the saved
        /// CommBusiness.systemParam. Parameter "9" guards OnlinePayNotRemoveZero unconditionally;
        /// any other value guards AmountHandle, and only when the edited value differs from the
        /// saved one. If the user lacks the permission and the authorization dialog returns false,
        /// the saved value is copied back so the edit never reaches ActionOKCommand.
        /// </summary>
        private void ActionCheckedAmountHandleCommand(string value)
        {
            if (value == "9")
            {
                // OnlyCheckPermission tests the current user without prompting; only on failure is
                // the UserAuth dialog shown so another user can authorize.
                if (!BaseHelper.OnlyCheckPermission(EnumPermission.All_PZ))
                {
                    UserAuth userAuthWin = new UserAuth(EnumPermission.All_PZ);
                    // ShowDialog returns bool?, and only an explicit false reverts the value; a
                    // null result leaves the edit in place.
                    if (userAuthWin.ShowDialog() == false)
                    {
                        // Restores the saved value into the edited copy, which undoes the change
                        // in the bound control.
                        CurrSystemParam.OnlinePayNotRemoveZero = CommBusiness.systemParam.OnlinePayNotRemoveZero;
                        return;
                    }
                }
            }
            else if (CommBusiness.systemParam.AmountHandle != CurrSystemParam?.AmountHandle)
            {
                if (!BaseHelper.OnlyCheckPermission(EnumPermission.All_PZ))
                {
                    UserAuth userAuthWin = new UserAuth(EnumPermission.All_PZ);
                    if (userAuthWin.ShowDialog() == false)
                    {
                        // Same rollback for AmountHandle, taken from the shared saved parameters.
                        CurrSystemParam.AmountHandle = CommBusiness.systemParam.AmountHandle;
                        return;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Business objects created by field initializers, which run before the constructor body,
        /// so they exist when the constructor calls LoadParameter and LoadPrnParameter.
        /// </summary>
        IParamBusiness paramBusiness = new ParamBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        /// <summary>
        /// Order matters: both parameter objects must be loaded before the labels and before
        /// PrnPreview, because the preview and its validation read CurrPrnParam widths and
        /// switches.
        /// </summary>
        public SettingUserControlViewModel()
        {
            try
            {
                // Assigned an empty dictionary first, so if GetPrnNameList throws the bound list
                // is empty rather than null.
                PrnNameList = new Dictionary<string, string>();
                PrnNameList = GetPrnNameList();
            }
            catch (Exception ex)
            {
                // A failure is only logged; construction goes on without a printer list.
                Log4NetService.NotesToFile("获取打印机列表异常：" + ex.Message);
            }

            // Both calls receive the existing instances created by the field initializers rather
            // than assigning new ones.
            paramBusiness.LoadParameter(CurrSystemParam);
            paramBusiness.LoadPrnParameter(CurrPrnParam);


            // OperationMode "2" uses the fixed hand-card label; any other value, including null,
            // uses the localized room-name label.
            if (CommBusiness.OperationMode == "2")
            {
                ShowRoomText = "打印手牌";
            }
            else
            {
                ShowRoomText = "打印" + LangHelper.GetXmlLocalizedString(Constants.Main_PrnRoomName);
            }
            ShowServicerNameText = "打印" + LangHelper.GetXmlLocalizedString(Constants.Main_PrnServiceName);
            ShowServicerCodeText = "打印" + LangHelper.GetXmlLocalizedString(Constants.Main_PrnServiceCode);

            // canpreview runs outside PrnPreview's try block, so a non-numeric width for an
            // enabled column throws out of the constructor from here.
            PrnPreview();

            // The whitespace test comes first, so a null or blank OperationMode gives Collapsed
            // before Equals is called.
            OpenCardBindingRoomVisibility = !string.IsNullOrWhiteSpace(CommBusiness.OperationMode) && CommBusiness.OperationMode.Equals("1") ? Visibility.Visible : Visibility.Collapsed;


            try
            {
                // The "NONE" placeholder is added first, so it stays even when device enumeration
                // throws.
                VideoList.Add(new { index = 0, name = "NONE" });
                // Lists DirectShow video input devices; any exception here is logged and VideoList
                // keeps the entries added so far.
                FilterInfoCollection VideoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                if (VideoDevices != null && VideoDevices.Count > 0)
                {
                    for (int i = 0; i < VideoDevices.Count; i++)
                    {
                        // Indexes are shifted by one to leave 0 for "NONE"; e.g. two cameras
                        // become indexes 1 and 2.
                        VideoList.Add(new { index = i + 1, name = VideoDevices[i].Name });
                    }
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("获取摄像头列表异常：" + ex.Message);
            }
        }

        private void CurrPrnParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Builds the preview by first running canpreview, which may switch off columns with zero
        /// width, then rendering a fixed sample bill and member through
        /// prnModelBusiness.PrnPreviewTickInfo with the current CurrPrnParam. The returned lines
        /// are enlarged, cleaned and padded with feed lines before being published to
        /// printcontentlist. Errors after canpreview are logged, and the previous preview stays on
        /// screen.
        /// </summary>
        private void PrnPreview()
        {
            canpreview();
            try
            {
                // A non-numeric PrnWordWidth throws here, which jumps to the catch and ends the
                // preview without touching printcontentlist.
                int rePrnWidth = int.Parse(CurrPrnParam.PrnWordWidth);
                PrnSendModelDto sendmodel = new PrnSendModelDto();
                // Requests one ticket, with the preprint flag set on the send model.
                sendmodel.PrnTicketNums = 1;
                sendmodel.TicketPrePrint = true;

                // Sample sale data with fixed values; the totals below are assigned directly and
                // are not computed from the project, product or payment lines.
                t_sale_masterDto master = new t_sale_masterDto();
                master.roomnames = "R1006";
                master.handcardnos = "H101";
                master.bedno = "B101";
                master.bednames = "B101";

                // Sample member whose name, card type, balance and points fill the member lines of
                // the preview.
                t_vip_infoDto vip = new t_vip_infoDto();
                vip.name = "张三";
                vip.typename = "金卡";
                vip.mobile = "1234567890123";
                vip.vipno = "J1001";
                vip.nowmoney = 356.6m;
                vip.nowpoint = 11683m;
                vip.bname = "城东店";


                master.machno = "001";
                master.cashname = "1001";
                master.billno = "JZD2022071500001";
                // Two project lines: one at full price and one with discount 80 on an rprice of
                // 200, giving a price of 160.
                master.SaleProjectDtos = new List<t_sale_projectDto>();
                t_sale_projectDto temp = new t_sale_projectDto();
                temp.projectname = "皇室足底按摩";
                temp.qty = 1;
                temp.rprice = 160;
                temp.discount = 100;
                temp.price = 160;
                temp.amt = 160;
                temp.roomname = "1001";
                temp.tname = "技师1（点）";
                temp.tcode = "1001";
                master.SaleProjectDtos.Add(temp);

                temp = new t_sale_projectDto();
                temp.projectname = "中药温泉浴";
                temp.qty = 1;
                temp.rprice = 200;
                temp.discount = 80;
                temp.price = 160;
                temp.amt = 160;
                temp.roomname = "1001";
                temp.tname = "技师3（点）";
                temp.tcode = "1003";
                master.SaleProjectDtos.Add(temp);

                // One product line at full price (discount 100).
                master.SaleProductDtos = new List<t_sale_productDto>();
                t_sale_productDto temp1 = new t_sale_productDto();
                temp1.productname = "可口可乐大瓶";
                temp1.qty = 1;
                temp1.sellprice = 10;
                temp1.discount = 100;
                temp1.price = 10;
                temp1.rprice = 10;
                temp1.amt = 10;
                master.SaleProductDtos.Add(temp1);
                master.SalePaywayDtos = new List<t_sale_paywayDto>();

                // A single cash payment of 320.
                t_sale_paywayDto tem2 = new t_sale_paywayDto();
                tem2.payname = "现金";
                tem2.payamt = 320;
                master.SalePaywayDtos.Add(tem2);
                master.discountamt = 40;
                master.roundamt = 10;
                master.amt = 607;

                // A null result skips publishing, so the old preview remains.
                List<PrnTicketInfo> lst = prnModelBusiness.PrnPreviewTickInfo(master, vip, CurrPrnParam, sendmodel);
                if (lst != null)
                {
                    foreach (PrnTicketInfo item in lst)
                    {
                        // Enlarges fonts by 1.5 for screen display; Convert.ToInt32 rounds halves
                        // to even, so 8 becomes 12, 9 (13.5) becomes 14 and 11 (16.5) becomes 16.
                        item.iPrnFontNo = Convert.ToInt32(item.iPrnFontNo * 1.5);
                        // The Contains test on the bare character also matches the bracketed
                        // marker, which Replace then reduces to the bare character.
                        if (item.sPrnLineStr.Contains("折"))
                        {
                            item.sPrnLineStr = item.sPrnLineStr.Replace("[折]", "折");
                        }
                    }
                    // FeedingEndLines "3" appends three "." lines to mimic paper feed; zero or a
                    // negative count adds none, and non-numeric text throws into the catch.
                    int iFeedingEndLines = int.Parse(CurrPrnParam.FeedingEndLines);
                    if (iFeedingEndLines > 0)
                    {
                        for (int i = 1; i <= iFeedingEndLines; i++)
                        {
                            string sTemp = ".";
                            lst.Add(new PrnTicketInfo() { sPrnLineStr = sTemp });
                        }
                    }
                    // Builds a new collection from the list, so the setter raises a change
                    // notification.
                    printcontentlist = BaseHelper.ToObservableCollection<PrnTicketInfo>(lst);
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("生成预览小票信息异常:" + ex.Message);
            }
        }

        /// <summary>
        /// Returns "NONE" plus one entry per installed printer, keyed by its name; the empty catch
        /// means any enumeration failure yields whatever was added before it, at least "NONE".
        /// </summary>
        private Dictionary<string, string> GetPrnNameList()
        {
            Dictionary<string, string> list = new Dictionary<string, string>();
            list.Add("NONE", "NONE");

            try
            {
                foreach (string prn in PrinterSettings.InstalledPrinters)
                {
                    list.Add(prn, prn);
                }
            }
            catch { }

            return list;
        }

        /// <summary>
        /// Saves the system parameters before the printer parameters; if either save throws, the
        /// error is shown and logged and the method returns before the shared parameters are
        /// reinitialized or LightCtrl is touched, so a system save that succeeded is not undone.
        /// </summary>
        public void ActionOKCommand()
        {
            try
            {
                paramBusiness.SaveParameter(CurrSystemParam);
                paramBusiness.SavePrnParameter(CurrPrnParam);

            }
            catch (Exception ex)
            {
                CMessageBox.Show("保存失败:" + ex.Message, MessageBoxButton.OK);
                Log4NetService.NotesToFile("保存失败" + ex.ToString());
                return;
            }
            // Runs only after both saves succeed; the bStartLightCtrlExe check below reads the
            // shared CommBusiness.systemParam, not CurrSystemParam.
            paramBusiness.InitParameter(CommBusiness.systemParam.StoreInfo, CommBusiness.systemParam.SysUserModel);
            // Rebuilds the preview after saving, so canpreview may show its message box again
            // here.
            PrnPreview();

            if (CommBusiness.systemParam.bStartLightCtrlExe == "1")//指示灯程序是否运行
            {
                // Kills any running LightCtrl, blocks the calling thread for 500 ms, then starts a
                // new instance.
                CommViewModel.KillExe("LightCtrl");
                System.Threading.Thread.Sleep(500);
                CommBusiness.StartLightCtrlExe();
            }
            else
            {
                // When the flag is anything other than "1", any running LightCtrl is killed and
                // none is started.
                CommViewModel.KillExe("LightCtrl");//杀死指示灯进程
            }
            CMessageBox.ShowOK("保存成功！", "", 2);
        }

        /// <summary>
        /// Sets the line width to 32 characters; it changes neither the column template nor the
        /// preview until a template or preview command runs.
        /// </summary>
        public void ActionRep58Command()
        {
            CurrPrnParam.PrnWordWidth = "32";
        }
        /// <summary>
        /// Sets the line width to 40, which is the smallest width LoadTabModelItem treats as wide.
        /// </summary>
        public void ActionRep76Command()
        {
            CurrPrnParam.PrnWordWidth = "40";
        }
        /// <summary>
        /// Sets the line width to 42, which also takes the wide branch in LoadTabModelItem.
        /// </summary>
        public void ActionRep80Command()
        {
            CurrPrnParam.PrnWordWidth = "42";
        }
        /// <summary>
        /// Uses the WinForms file dialog starting in the application base directory and limited to
        /// .bmp files; cancelling leaves HeadLogoUrl unchanged.
        /// </summary>
        public void ActionHeadLogoCommand()
        {
            OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            openFileDialog.Filter = "BMP文件(*.bmp)|*.bmp";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                CurrPrnParam.HeadLogoUrl = openFileDialog.FileName;
            }
        }
        /// <summary>
        /// Same as ActionHeadLogoCommand, but stores the chosen path in EndLogoUrl.
        /// </summary>
        public void ActionEndLogoCommand()
        {
            OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            openFileDialog.Filter = "BMP文件(*.bmp)|*.bmp";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                CurrPrnParam.EndLogoUrl = openFileDialog.FileName;
            }
        }

        public void ActionPrnPreviewCommand()
        {
            PrnPreview();
        }
        /// <summary>
        /// Re-applies the selected template, discarding manual column edits, and rebuilds the
        /// preview; unlike ActionRepListChangeCommand it does not write PrnTabModelNameNew.
        /// </summary>
        public void ActionDefaultRepCommand()
        {
            if (!string.IsNullOrWhiteSpace(SelectRepItem.Value))
            {
                LoadTabModelItem(SelectRepItem.Value);
                ActionPrnPreviewCommand();
            }
        }
        /// <summary>
        /// Copies the edited cashbox mode and command into the shared CommBusiness.systemParam
        /// before PushCashBoxHandle, so the test uses unsaved edits, and those values remain in the
        /// shared parameters even if the user never saves.
        /// </summary>
        public void ActionTestCashboxCommand()
        {
            string newCashboxMode = CurrSystemParam.CashboxMode;
            string newCashboxCmd = CurrSystemParam.CashboxCmd;

            CommBusiness.systemParam.CashboxMode = CurrSystemParam.CashboxMode;
            CommBusiness.systemParam.CashboxCmd = CurrSystemParam.CashboxCmd;

            ICashBoxBusiness _cashboxbusiness = new CashBoxBusiness();
            _cashboxbusiness.PushCashBoxHandle();
            Log4NetService.NotesToFile("测试开钱箱...");
        }

        /// <summary>
        /// Applies the selected template, records its name in PrnTabModelNameNew, then rebuilds the
        /// preview; a null or blank selection does nothing.
        /// </summary>
        public void ActionRepListChangeCommand(object obj)
        {
            if (!string.IsNullOrWhiteSpace(SelectRepItem.Value))
            {
                LoadTabModelItem(SelectRepItem.Value);
                CurrPrnParam.PrnTabModelNameNew = SelectRepItem.Value;
                PrnPreview();
            }
        }

        /// <summary>
        /// For each of five columns that is switched on ("1") but has a width that parses to 0,
        /// switches the column off ("0") and adds a line to one combined message box. Example:
        /// PMMServicer "1" with ServicerWidth "0" becomes PMMServicer "0". Because &amp;&amp;
        /// short-circuits, a width is parsed only when its column is on, and a non-numeric width
        /// then throws.
        /// </summary>
        public void canpreview()
        {
            string msg = "";
            if (CurrPrnParam.PMMProductName == "1" && int.Parse(CurrPrnParam.ProductNameWidth) == 0)
            {
                CurrPrnParam.PMMProductName = "0";
                msg += "项目/商品占宽不能为0" + "\r\n";
            }
            if (CurrPrnParam.PMMProductOrgPrice == "1" && int.Parse(CurrPrnParam.ProductOrgPriceWidth) == 0)
            {
                CurrPrnParam.PMMProductOrgPrice = "0";
                msg += "单价占宽不能为0" + "\r\n";
            }
            if (CurrPrnParam.PMMServicer == "1" && int.Parse(CurrPrnParam.ServicerWidth) == 0)
            {
                CurrPrnParam.PMMServicer = "0";
                msg += "技师占宽不能为0" + "\r\n";
            }
            if (CurrPrnParam.PMMProductNums == "1" && int.Parse(CurrPrnParam.ProductNumsWidth) == 0)
            {
                CurrPrnParam.PMMProductNums = "0";
                msg += "数量占宽不能为0" + "\r\n";
            }
            if (CurrPrnParam.PMMProductPrice == "1" && int.Parse(CurrPrnParam.ProductPriceWidth) == 0)
            {
                CurrPrnParam.PMMProductPrice = "0";
                msg += "实售价占宽不能为0" + "\r\n";
            }

            // The message box appears only when at least one column was switched off.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                CMessageBox.Show(msg, MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Overwrites the column layout in CurrPrnParam for a named template. Every case sets print
        /// switches (PMM*, "1" means print), the header text, column widths, SortNo values
        /// numbering the enabled columns in header order (0 for unused ones) and *Line flags. Width
        /// 40 or more takes the wide branch, anything less the narrow one. An unknown name changes
        /// nothing but TabHeadTitleFontNo.
        /// </summary>
        private void LoadTabModelItem(string sTabModelName)
        {
            // Returns before PrnWordWidth is read, since every later step dereferences
            // CurrPrnParam.
            if (CurrPrnParam == null)//没有修改就点击保存按钮会出现粗空引用问题
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(sTabModelName))
            {
                return;
            }
            // The 32 is overwritten at once; a non-numeric PrnWordWidth throws from this parse.
            int ichar = 32;
            ichar = int.Parse(CurrPrnParam.PrnWordWidth);
            bool bchar = false;
            if (ichar >= 40)
            {
                bchar = true;
            }
            // Set before the switch, so even a template name that matches no case, such as the
            // default-format entry, changes the header font number.
            CurrPrnParam.TabHeadTitleFontNo = "12";//以前一直没有用到12号,默认显示12号
            switch (sTabModelName)
            {
                // Wide layout example with PrnWordWidth 42: the name column gets 42 - 16 = 26,
                // quantity 8 and price 8, filling 42 characters; the header uses the same split.
                case "项目/商品-数量-实售价":            
                    if (bchar)
                    {
                        CurrPrnParam.PMMXuHao = "0";
                        CurrPrnParam.PMMProductBarCode = "0";
                        CurrPrnParam.PMMProductName = "1";
                        CurrPrnParam.PMMProductOrgPrice = "0";
                        CurrPrnParam.PMMProductPrice = "1";
                        CurrPrnParam.PMMProductNums = "1";
                        CurrPrnParam.PMMProductAmount = "0";
                        CurrPrnParam.PMMAddAlignItem = "0";
                        CurrPrnParam.PMMServicer = "0";//界面现在没有相关设置,默认不打印
                        // The header pieces use the same widths as ProductNameWidth,
                        // ProductNumsWidth and ProductPriceWidth set just below.
                        CurrPrnParam.PMHTabHeadTitle = 
                            StringExtensions.SubStringByCharRight("项目/商品", ichar - 16, " ")
                            + StringExtensions.SubStringByCharLeft("数量", 8, " ")
                            + StringExtensions.SubStringByCharLeft("实售价", 8, " ");


                        CurrPrnParam.ProductBarCodeWidth = "0";
                        CurrPrnParam.ProductNameWidth = (ichar - 16).ToString();
                        CurrPrnParam.ProductOrgPriceWidth = "0";
                        CurrPrnParam.ProductPriceWidth = "8";
                        CurrPrnParam.ProductNumsWidth = "8";
                        CurrPrnParam.ProductAmountWidth = "0";
                        CurrPrnParam.ServicerWidth = "0";
                        CurrPrnParam.AddAlignItemWidth = "0";

                        // Name first, quantity second, price third, matching the header order.
                        CurrPrnParam.XuHaoSortNo = "0";
                        CurrPrnParam.ProductBarCodeSortNo = "0";
                        CurrPrnParam.ProductNameSortNo = "1";
                        CurrPrnParam.ProductOrgPriceSortNo = "0";
                        CurrPrnParam.ProductPriceSortNo = "3";
                        CurrPrnParam.ProductNumsSortNo = "2";
                        CurrPrnParam.ProductAmountSortNo = "0";
                        CurrPrnParam.ServicerSortNo = "0";
                        CurrPrnParam.AddAlignItemSortNo = "0";

                        CurrPrnParam.ProductBarCodeLine = "0";
                        CurrPrnParam.ProductNameLine = "0";
                        CurrPrnParam.ProductOrgPriceLine = "0";
                        CurrPrnParam.ProductPriceLine = "1";
                        CurrPrnParam.ProductNumsLine = "0";
                        CurrPrnParam.ProductAmountLine = "0";
                        CurrPrnParam.ServicerLine = "0";
                        CurrPrnParam.AddAlignItemLine = "0";
                    }
                    else
                    {
                        //58/ 5.8cm 打印机默认设置如下
                        CurrPrnParam.PMMXuHao = "0";
                        // Narrow example with PrnWordWidth 32: the header splits 16 + 8 + 8, while
                        // the column widths set below are 16 for the name and 6 each for quantity
                        // and price.
                        CurrPrnParam.PMMProductBarCode = "0";
                        CurrPrnParam.PMMProductName = "1";
                        CurrPrnParam.PMMProductOrgPrice = "0";
                        CurrPrnParam.PMMProductPrice = "1";
                        CurrPrnParam.PMMProductNums = "1";
                        CurrPrnParam.PMMProductAmount = "0";
                        CurrPrnParam.PMMAddAlignItem = "0";
                        CurrPrnParam.PMMServicer = "0";//界面现在没有相关设置,默认不打印
                        CurrPrnParam.PMHTabHeadTitle =
                            StringExtensions.SubStringByCharRight("项目/商品", ichar - 16, " ")
                            + StringExtensions.SubStringByCharLeft("数量", 8, " ")
                            + StringExtensions.SubStringByCharLeft("实售价", 8, " ");


                        CurrPrnParam.ProductBarCodeWidth = "0";
                        CurrPrnParam.ProductNameWidth = (ichar - 16).ToString();
                        CurrPrnParam.ProductOrgPriceWidth = "0";
                        CurrPrnParam.ProductPriceWidth = "6";
                        CurrPrnParam.ProductNumsWidth = "6";
                        CurrPrnParam.ProductAmountWidth = "0";
                        CurrPrnParam.ServicerWidth = "0";
                        CurrPrnParam.AddAlignItemWidth = "0";

                        CurrPrnParam.XuHaoSortNo = "0";
                        CurrPrnParam.ProductBarCodeSortNo = "0";
                        CurrPrnParam.ProductNameSortNo = "1";
                        CurrPrnParam.ProductOrgPriceSortNo = "0";
                        CurrPrnParam.ProductPriceSortNo = "3";
                        CurrPrnParam.ProductNumsSortNo = "2";
                        CurrPrnParam.ProductAmountSortNo = "0";
                        CurrPrnParam.ServicerSortNo = "0";
                        CurrPrnParam.AddAlignItemSortNo = "0";

                        CurrPrnParam.ProductBarCodeLine = "0";
                        CurrPrnParam.ProductNameLine = "0";
                        CurrPrnParam.ProductOrgPriceLine = "0";
                        CurrPrnParam.ProductPriceLine = "1";
                        CurrPrnParam.ProductNumsLine = "0";
                        CurrPrnParam.ProductAmountLine = "0";
                        CurrPrnParam.ServicerLine = "0";
                        CurrPrnParam.AddAlignItemLine = "0";
                    }
                    
                    break;
                // Wide example with PrnWordWidth 42: name 42 - 24 = 18, then unit price, quantity
                // and price at 8 each, for 42 in total.
                case "项目/商品-单价-数量-实售价":
                    if (bchar)
                    {
                        CurrPrnParam.PMMXuHao = "0";
                        CurrPrnParam.PMMProductBarCode = "0";
                        CurrPrnParam.PMMProductName = "1";
                        CurrPrnParam.PMMProductOrgPrice = "1";
                        CurrPrnParam.PMMProductPrice = "1";
                        CurrPrnParam.PMMProductNums = "1";
                        CurrPrnParam.PMMProductAmount = "0";
                        CurrPrnParam.PMMAddAlignItem = "0";
                        CurrPrnParam.PMMServicer = "0";//界面现在没有相关设置,默认不打印
                        CurrPrnParam.PMHTabHeadTitle =
                            StringExtensions.SubStringByCharRight("项目/商品", ichar - 24, " ")
                            + StringExtensions.SubStringByCharLeft("单价", 8, " ")
                            + StringExtensions.SubStringByCharLeft("数量", 8, " ")
                            + StringExtensions.SubStringByCharLeft("实售价", 8, " ");

                        CurrPrnParam.ProductBarCodeWidth = "0";
                        CurrPrnParam.ProductNameWidth = (ichar - 24).ToString();
                        CurrPrnParam.ProductOrgPriceWidth = "8";
                        CurrPrnParam.ProductPriceWidth = "8";
                        CurrPrnParam.ProductNumsWidth = "8";
                        CurrPrnParam.ProductAmountWidth = "0";
                        CurrPrnParam.ServicerWidth = "0";
                        CurrPrnParam.AddAlignItemWidth = "0";

                        CurrPrnParam.XuHaoSortNo = "0";
                        CurrPrnParam.ProductBarCodeSortNo = "0";
                        CurrPrnParam.ProductNameSortNo = "1";
                        // Unit price 2, quantity 3, price 4, matching the header order after the
                        // name.
                        CurrPrnParam.ProductOrgPriceSortNo = "2";
                        CurrPrnParam.ProductPriceSortNo = "4";
                        CurrPrnParam.ProductNumsSortNo = "3";
                        CurrPrnParam.ProductAmountSortNo = "0";
                        CurrPrnParam.ServicerSortNo = "0";
                        CurrPrnParam.AddAlignItemSortNo = "0";

                        CurrPrnParam.ProductBarCodeLine = "0";
                        CurrPrnParam.ProductNameLine = "0";
                        CurrPrnParam.ProductOrgPriceLine = "0";
                        CurrPrnParam.ProductPriceLine = "1";
                        CurrPrnParam.ProductNumsLine = "0";
                        CurrPrnParam.ProductAmountLine = "0";
                        CurrPrnParam.ServicerLine = "0";
                        CurrPrnParam.AddAlignItemLine = "0";
                    }
                    else
                    {
                        //58/ 5.8cm 打印机默认设置如下
                        CurrPrnParam.PMMXuHao = "0";
                        // Narrow variant: with PrnWordWidth 32 the header splits 8 + 8 + 8 + 8,
                        // while the widths below give the name 32 and the unit price 32 - 16 = 16,
                        // and ProductNameLine is "1".
                        CurrPrnParam.PMMProductBarCode = "0";
                        CurrPrnParam.PMMProductName = "1";
                        CurrPrnParam.PMMProductOrgPrice = "1";
                        CurrPrnParam.PMMProductPrice = "1";
                        CurrPrnParam.PMMProductNums = "1";
                        CurrPrnParam.PMMProductAmount = "0";
                        CurrPrnParam.PMMAddAlignItem = "0";
                        CurrPrnParam.PMMServicer = "0";//界面现在没有相关设置,默认不打印
                        CurrPrnParam.PMHTabHeadTitle =
                            StringExtensions.SubStringByCharRight("项目/商品", ichar - 24, " ")
                            + StringExtensions.SubStringByCharLeft("单价", 8, " ")
                            + StringExtensions.SubStringByCharLeft("数量", 8, " ")
                            + StringExtensions.SubStringByCharLeft("实售价", 8, " ");

                        CurrPrnParam.ProductBarCodeWidth = "0";
                        CurrPrnParam.ProductNameWidth = ichar.ToString();
                        CurrPrnParam.ProductOrgPriceWidth = (ichar - 16).ToString();
                        CurrPrnParam.ProductPriceWidth = "8";
                        CurrPrnParam.ProductNumsWidth = "8";
                        CurrPrnParam.ProductAmountWidth = "0";
                        CurrPrnParam.ServicerWidth = "0";
                        CurrPrnParam.AddAlignItemWidth = "0";

                        CurrPrnParam.XuHaoSortNo = "0";
                        CurrPrnParam.ProductBarCodeSortNo = "0";
                        CurrPrnParam.ProductNameSortNo = "1";
                        CurrPrnParam.ProductOrgPriceSortNo = "2";
                        CurrPrnParam.ProductPriceSortNo = "4";
                        CurrPrnParam.ProductNumsSortNo = "3";
                        CurrPrnParam.ProductAmountSortNo = "0";
                        CurrPrnParam.ServicerSortNo = "0";
                        CurrPrnParam.AddAlignItemSortNo = "0";

                        CurrPrnParam.ProductBarCodeLine = "0";
                        CurrPrnParam.ProductNameLine = "1";
                        CurrPrnParam.ProductOrgPriceLine = "0";
                        CurrPrnParam.ProductPriceLine = "1";
                        CurrPrnParam.ProductNumsLine = "0";
                        CurrPrnParam.ProductAmountLine = "0";
                        CurrPrnParam.ServicerLine = "0";
                        CurrPrnParam.AddAlignItemLine = "0";
                    }
                    
                    break;
                // Adds the servicer column and switches on PMMServicer; wide example with
                // PrnWordWidth 42: name 18, servicer 8, quantity 8, price 8.
                case "项目/商品-技师-数量-实售价":
                    if (bchar)
                    {
                        CurrPrnParam.PMMXuHao = "0";
                        CurrPrnParam.PMMProductBarCode = "0";
                        CurrPrnParam.PMMProductName = "1";
                        CurrPrnParam.PMMProductOrgPrice = "0";
                        CurrPrnParam.PMMProductPrice = "1";
                        CurrPrnParam.PMMProductNums = "1";
                        CurrPrnParam.PMMProductAmount = "0";
                        CurrPrnParam.PMMAddAlignItem = "0";
                        CurrPrnParam.PMMServicer = "1";
                        CurrPrnParam.PMHTabHeadTitle =
                            StringExtensions.SubStringByCharRight("项目/商品", ichar - 24, " ")
                            + StringExtensions.SubStringByCharLeft("技师", 8, " ")
                            + StringExtensions.SubStringByCharLeft("数量", 8, " ")
                            + StringExtensions.SubStringByCharLeft("实售价", 8, " ");

                        CurrPrnParam.ProductBarCodeWidth = "0";
                        CurrPrnParam.ProductNameWidth = (ichar - 24).ToString();
                        CurrPrnParam.ProductOrgPriceWidth = "0";
                        CurrPrnParam.ProductPriceWidth = "8";
                        CurrPrnParam.ProductNumsWidth = "8";
                        CurrPrnParam.ProductAmountWidth = "0";
                        CurrPrnParam.ServicerWidth = "8";
                        CurrPrnParam.AddAlignItemWidth = "0";

                        CurrPrnParam.XuHaoSortNo = "0";
                        CurrPrnParam.ProductBarCodeSortNo = "0";
                        CurrPrnParam.ProductNameSortNo = "1";
                        CurrPrnParam.ProductOrgPriceSortNo = "0";
                        CurrPrnParam.ProductPriceSortNo = "4";
                        CurrPrnParam.ProductNumsSortNo = "3";
                        CurrPrnParam.ProductAmountSortNo = "0";
                        // Servicer is second, before quantity and price, matching the header
                        // order.
                        CurrPrnParam.ServicerSortNo = "2";
                        CurrPrnParam.AddAlignItemSortNo = "0";

                        CurrPrnParam.ProductBarCodeLine = "0";
                        CurrPrnParam.ProductNameLine = "0";
                        CurrPrnParam.ProductOrgPriceLine = "0";
                        CurrPrnParam.ProductPriceLine = "1";
                        CurrPrnParam.ProductNumsLine = "0";
                        CurrPrnParam.ProductAmountLine = "0";
                        CurrPrnParam.ServicerLine = "0";
                        CurrPrnParam.AddAlignItemLine = "0";
                    }
                    else
                    {
                        //58/ 5.8cm 打印机默认设置如下
                        CurrPrnParam.PMMXuHao = "0";
                        // Narrow variant: with PrnWordWidth 32 the header splits 12 + 6 + 6 + 8 =
                        // 32, while the widths below set name 32, servicer 32 - 16 = 16 and
                        // quantity and price 8 each, and ProductNameLine is "1".
                        CurrPrnParam.PMMProductBarCode = "0";
                        CurrPrnParam.PMMProductName = "1";
                        CurrPrnParam.PMMProductOrgPrice = "0";
                        CurrPrnParam.PMMProductPrice = "1";
                        CurrPrnParam.PMMProductNums = "1";
                        CurrPrnParam.PMMProductAmount = "0";
                        CurrPrnParam.PMMAddAlignItem = "0";
                        CurrPrnParam.PMMServicer = "1";
                        CurrPrnParam.PMHTabHeadTitle =
                            StringExtensions.SubStringByCharRight("项目/商品", ichar - 20, " ")
                            + StringExtensions.SubStringByCharLeft("技师", 6, " ")
                            + StringExtensions.SubStringByCharLeft("数量", 6, " ")
                            + StringExtensions.SubStringByCharLeft("实售价", 8, " ");

                        CurrPrnParam.ProductBarCodeWidth = "0";
                        CurrPrnParam.ProductNameWidth = ichar.ToString();
                        CurrPrnParam.ProductOrgPriceWidth = "0";
                        CurrPrnParam.ProductPriceWidth = "8";
                        CurrPrnParam.ProductNumsWidth = "8";
                        CurrPrnParam.ProductAmountWidth = "0";
                        CurrPrnParam.ServicerWidth = (ichar - 16).ToString();
                        CurrPrnParam.AddAlignItemWidth = "0";

                        CurrPrnParam.XuHaoSortNo = "0";
                        CurrPrnParam.ProductBarCodeSortNo = "0";
                        CurrPrnParam.ProductNameSortNo = "1";
                        CurrPrnParam.ProductOrgPriceSortNo = "0";
                        CurrPrnParam.ProductPriceSortNo = "4";
                        CurrPrnParam.ProductNumsSortNo = "3";
                        CurrPrnParam.ProductAmountSortNo = "0";
                        CurrPrnParam.ServicerSortNo = "2";
                        CurrPrnParam.AddAlignItemSortNo = "0";

                        CurrPrnParam.ProductBarCodeLine = "0";
                        CurrPrnParam.ProductNameLine = "1";
                        CurrPrnParam.ProductOrgPriceLine = "0";
                        CurrPrnParam.ProductPriceLine = "1";
                        CurrPrnParam.ProductNumsLine = "0";
                        CurrPrnParam.ProductAmountLine = "0";
                        CurrPrnParam.ServicerLine = "0";
                        CurrPrnParam.AddAlignItemLine = "0";
                    }
                    
                    break;
                // Unknown template names leave the layout as it was, apart from the font number
                // set before the switch.
                default:
                    break;
            }
        }

        /// <summary>
        /// Uploads logs only when the user has Db_Upload (directly or through the authorization
        /// dialog) and the shared parameters say the system is online. uploadResult is reset to 0,
        /// assigned inside the ShowLoading callback and read after ShowLoading returns; any value
        /// above 0 counts as success, while 0 or less shows the failure box.
        /// </summary>
        public void ActionUpLogCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.Db_Upload))
            {
                UserAuth userAuthWin = new UserAuth(EnumPermission.Db_Upload);
                if (userAuthWin.ShowDialog() == false)
                {
                    return;
                }
            }
            // Offline mode stops here with a warning and never starts the upload.
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning, MessageBoxButton.OK);
                return;
            }
            // The reset ensures a result left over from an earlier upload is not read as success.
            uploadResult = 0;
            CommViewModel.ShowLoading(() =>
            {
                IUpLogBusiness upLogBusiness = new UpLogBusiness();
                // 上传日志
                uploadResult = upLogBusiness.UpLoadDBLogALL();
            }, "日志上传中");
            if (uploadResult > 0)
            {
                CMessageBox.ShowOK("上传成功", "");
            }
            else
            {
                CMessageBox.Show("上传失败", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Written by the ShowLoading callback and read by ActionUpLogCommand; it is a field so the
        /// lambda and the handler share it.
        /// </summary>
        int uploadResult = 0;
    }
}
