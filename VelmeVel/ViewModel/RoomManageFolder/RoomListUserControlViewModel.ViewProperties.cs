/*
 * Exposes the bindable state and commands of a WPF room and hand-card list screen: panel and
 * button visibility flags, the selected room, service and hand card, layout sizes, counters and
 * paging values. Each setter stores its backing field and raises a property-change notification,
 * so the view refreshes through bindings. Assigning SelectRoomDetails runs ButtonVisibility, which
 * works out the operation-button flags from that room detail's pay status, project or product,
 * state and type. OptionsVisibility also reads SelectHandCard, so the hand card has to be set
 * before the room detail for that check to apply. Changing TechnicianHeight resizes RoomHeight
 * against WindowHeight and saves both through CommBusiness.AccountSetConfig unless isinit is true.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Models.DtoModels;
using ComBusinessLayer.BaseBusiness;
using System.Windows;
using System.Windows.Input;
using DtoModels = Models.DtoModels;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {

        #region 父界面控制的属性 Visibility 手卡相关
        /// <summary>
        /// 微信未采集手卡界面Visibility
        /// </summary>
        public System.Windows.Visibility WXWCHandCardVisibility
        {
            // Each hand-card panel flag in this region stores the value and raises a notification
            // by name string. No flag compares old and new values, so assigning the current value
            // still notifies, and setting one flag never changes another.
            get { return m_WXWCHandCardVisibility; }
            set { m_WXWCHandCardVisibility = value; this.RaisePropertyChanged("WXWCHandCardVisibility"); }
        }

        /// <summary>
        /// 清洗待消手卡界面Visibility
        /// </summary>

        public System.Windows.Visibility QXDSHandCardVisibility
        {
            get { return m_QXDSHandCardVisibility; }
            set { m_QXDSHandCardVisibility = value; this.RaisePropertyChanged("QXDSHandCardVisibility"); }
        }

        /// <summary>
        /// 结算手卡界面Visibility
        /// </summary>

        public System.Windows.Visibility JSHandCardVisibility
        {
            get { return m_JSHandCardVisibility; }
            set { m_JSHandCardVisibility = value; this.RaisePropertyChanged("JSHandCardVisibility"); }
        }

        /// <summary>
        /// 待售手卡界面Visibility
        /// </summary>
        public System.Windows.Visibility DSHandCardVisibility
        {
            get { return m_DSHandCardVisibility; }
            set { m_DSHandCardVisibility = value; this.RaisePropertyChanged("DSHandCardVisibility"); }
        }

        /// <summary>
        /// 售吊手卡界面Visibility
        /// </summary>

        public System.Windows.Visibility SDHandCardVisibility
        {
            get { return m_SDHandCardVisibility; }
            set { m_SDHandCardVisibility = value; this.RaisePropertyChanged("SDHandCardVisibility"); }
        }

        /// <summary>
        /// 商品混放手卡界面Visibility
        /// </summary>

        public System.Windows.Visibility SPHFHandCardVisibility
        {
            get { return m_SPHFHandCardVisibility; }
            set { m_SPHFHandCardVisibility = value; this.RaisePropertyChanged("SPHFHandCardVisibility"); }
        }

        /// <summary>
        /// 商品混放加钟手卡界面Visibility
        /// </summary>

        public System.Windows.Visibility SPHFJBHandCardVisibility
        {
            get { return m_SPHFJBHandCardVisibility; }
            set { m_SPHFJBHandCardVisibility = value; this.RaisePropertyChanged("SPHFJBHandCardVisibility"); }
        }

        /// <summary>
        /// 商品混放手卡内容
        /// </summary>

        public string SPHFHandCardTest
        {
            // Unlike its neighbours this member holds text for the mixed-placement hand card, not
            // a Visibility, but it follows the same store-then-notify pattern.
            get { return m_SPHFHandCardTest; }
            set { m_SPHFHandCardTest = value; this.RaisePropertyChanged("SPHFHandCardTest"); }
        }


        #endregion

        /// <summary>
        /// 床界面
        /// </summary>
        public System.Windows.Visibility BedVisibility
        {
            // BedVisibility, HandCardVisibility and MixedModeVisibility are independent flags:
            // nothing in their setters keeps them mutually exclusive, so the caller decides which
            // layout is shown.
            get { return m_BedVisibility; }
            set { m_BedVisibility = value; this.RaisePropertyChanged("BedVisibility"); }
        }

        /// <summary>
        /// 手卡界面
        /// </summary>
        public System.Windows.Visibility HandCardVisibility
        {
            get { return m_HandCardVisibility; }
            set { m_HandCardVisibility = value; this.RaisePropertyChanged("HandCardVisibility"); }
        }

        /// <summary>
        /// 混合模式界面
        /// </summary>
        public System.Windows.Visibility MixedModeVisibility
        {
            get { return m_MixedModeVisibility; }
            set { m_MixedModeVisibility = value; this.RaisePropertyChanged("MixedModeVisibility"); }
        }

        /// <summary>
        /// 当前选中的手卡数据
        /// </summary>
        public DtoModels.t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            set
            {
                // The field is written before the id is copied and before the notification, so
                // bindings that react to SelectHandCard already see the new SelectHandCardId.
                m_SelectHandCard = value;
                // Assigning null clears the selection but leaves SelectHandCardId holding the
                // previous card's id, and SelectHandCardId raises no notification of its own.
                if (value != null) SelectHandCardId = value.handcardid;
                // The lambda form gives the notification its name from the property itself, unlike
                // the string-named setters elsewhere in this class.
                this.RaisePropertyChanged(() => SelectHandCard);
            }
        }
        /// <summary>
        /// 手牌编号
        /// </summary>
        public string SelectHandCardId { get; set; }

        /// <summary>
        /// 房间选择开关
        /// </summary>
        public bool RoomIsChecked
        {
            // RoomIsChecked and HandCardIsChecked are stored separately; setting one does not
            // clear the other, and only the hand-card switch touches paging.
            get { return m_RoomIsChecked; }
            set { m_RoomIsChecked = value; this.RaisePropertyChanged(() => RoomIsChecked); }
        }
        /// <summary>
        /// 手卡选择开关
        /// </summary>
        public bool HandCardIsChecked
        {
            // currentPage is reset only when the value really changes. Assigning true while it is
            // already true keeps the current page.
            get { return m_HandCardIsChecked; }
            // Switching between rooms and hand cards resets paging to the first page.
            set { if (m_HandCardIsChecked != value) currentPage = 1; m_HandCardIsChecked = value; this.RaisePropertyChanged(() => HandCardIsChecked); }
        }

        /// <summary>
        /// 选中的房间明细
        /// </summary>
        public DtoModels.RoomDetailsDto SelectRoomDetails
        {
            get { return m_SelectRoomDetails; }
            set
            {
                // The backing field is set first, so code reached from ButtonVisibility that reads
                // SelectRoomDetails already sees the new room.
                m_SelectRoomDetails = value;
                // All button flags are recomputed before SelectRoomDetails itself is announced, so
                // bindings refreshed by that notification read final flag values.
                ButtonVisibility(value);
                this.RaisePropertyChanged("SelectRoomDetails");
            }
        }

        /// <summary>
        /// 选中的技师服务
        /// </summary>
        public DtoModels.t_sale_serviceDto SelectRoomService
        {
            get { return m_SelectRoomService; }
            set
            {
                // Servicestatus is refreshed only for a non-null service. Clearing the selection
                // keeps the last service's status string.
                m_SelectRoomService = value;
                if (value != null)
                    Servicestatus = value.servicestatus.ToString();
                this.RaisePropertyChanged("SelectRoomService");
            }
        }


        /// <summary>
        /// 方法处理显示按钮类型
        /// </summary>
        /// <param name="value"></param>
        public void ButtonVisibility(DtoModels.RoomDetailsDto value)
        {
            //全部隐藏项目
            HTJRVisibility = Visibility.Visible;
            // These six flags are reset on every call, null input included. Every other flag keeps
            // whatever the previous call left, unless the branch taken below assigns it.
            ProHTJRVisibility = Visibility.Visible;
            YCVisibility = Visibility.Collapsed;
            PSVisibility = Visibility.Collapsed;
            TSPVisibility = Visibility.Collapsed;
            TXMVisibility = Visibility.Collapsed;
            //全部按钮
            if (value != null)
            {
                // A project id equal to either of the two fixed values takes this early branch
                // whatever the pay status or room state.
                if (value.projectId == "00000000000000000001" || value.projectId == "00000000000000000002")
                {
                    SZVisibility = Visibility.Collapsed;
                    XZVisibility = Visibility.Collapsed;
                    JZVisibility = Visibility.Collapsed;
                    TZVisibility = Visibility.Collapsed;
                    GSJVisibility = Visibility.Collapsed;
                    HXMVisibility = Visibility.Collapsed;
                    HSZFSVisibility = Visibility.Collapsed;
                    HJSVisibility = Visibility.Collapsed;
                    PSVisibility = Visibility.Collapsed;
                    TSPVisibility = Visibility.Collapsed;
                    ZDVisibility = Visibility.Collapsed;
                    ProjectOptionsVisibility = Visibility.Collapsed;
                    ProductOptionsVisibility = Visibility.Collapsed;
                    // In this branch only OptionsVisibility, DZVisibility and TXMVisibility end up
                    // visible, along with HTJRVisibility and ProHTJRVisibility from the reset
                    // above.
                    OptionsVisibility = Visibility.Visible;
                    DZVisibility = Visibility.Visible;
                    TXMVisibility = Visibility.Visible;
                    // Returning here skips the repair and no-bill check, the JSXSContent text and
                    // the ReturnProjectText text, so those keep the previous room's values.
                    return;
                }
                else
                {
                    // For PayStatus 1 the branch first collapses every operation except
                    // HJSVisibility. ProductOptionsVisibility and ProjectOptionsVisibility are not
                    // touched unless the type 0 cases below set ProjectOptionsVisibility.
                    if (value.PayStatus == 1)
                    {
                        OptionsVisibility = Visibility.Collapsed;
                        SZVisibility = Visibility.Collapsed;
                        XZVisibility = Visibility.Collapsed;
                        JZVisibility = Visibility.Collapsed;
                        TZVisibility = Visibility.Collapsed;
                        GSJVisibility = Visibility.Collapsed;
                        HXMVisibility = Visibility.Collapsed;
                        HSZFSVisibility = Visibility.Collapsed;
                        HJSVisibility = Visibility.Visible;
                        PSVisibility = Visibility.Collapsed;
                        TSPVisibility = Visibility.Collapsed;
                        DZVisibility = Visibility.Collapsed;
                        ZDVisibility = Visibility.Collapsed;
                        if (value.type == 0)
                        {
                            // With type 0, only FreeTime and Using reopen the option panel. Any
                            // other state leaves it collapsed and HTJRVisibility visible. A
                            // non-zero type only collapses ProHTJRVisibility.
                            if (value.State == (int)RoomState.FreeTime)
                            {
                                SZVisibility = Visibility.Visible;
                                XZVisibility = Visibility.Collapsed;
                                OptionsVisibility = Visibility.Visible;
                                ProjectOptionsVisibility = Visibility.Visible;
                                // tsflag 0 hides GSJVisibility and any other value shows it. The
                                // same rule repeats in each state branch that sets GSJVisibility.
                                GSJVisibility = value.tsflag == 0 ? Visibility.Collapsed : Visibility.Visible;
                                HTJRVisibility = Visibility.Collapsed;
                            }
                            else if (value.State == (int)RoomState.Using)
                            {
                                SZVisibility = Visibility.Collapsed;
                                XZVisibility = Visibility.Visible;
                                OptionsVisibility = Visibility.Visible;
                                ProjectOptionsVisibility = Visibility.Visible;
                                GSJVisibility = value.tsflag == 0 ? Visibility.Collapsed : Visibility.Visible;
                                HTJRVisibility = Visibility.Collapsed;
                            }
                        }
                        else
                            ProHTJRVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Any PayStatus other than 1 lands here and opens the panel. The product
                        // test runs before the project test, so a row with both a product id and a
                        // project id gets the product buttons.
                        OptionsVisibility = Visibility.Visible;
                        if (value != null && !string.IsNullOrWhiteSpace(value.productId))
                        {
                            // The product group shows PS, TSP, DZ and ZD but does not assign SZ,
                            // XZ, JZ, TZ, GSJ, HXM, HSZFS or HJS, so those keep earlier values.
                            ProductOptionsVisibility = Visibility.Visible;
                            ProjectOptionsVisibility = Visibility.Collapsed;
                            PSVisibility = Visibility.Visible;
                            TSPVisibility = Visibility.Visible;
                            DZVisibility = Visibility.Visible;
                            ZDVisibility = Visibility.Visible;
                        }
                        else
                        if (value != null && !string.IsNullOrWhiteSpace(value.projectId))
                        {
                            ProductOptionsVisibility = Visibility.Collapsed;
                            ProjectOptionsVisibility = Visibility.Visible;
                            // If the state is neither FreeTime, Using nor Priced, only the two
                            // option-group flags change and the individual buttons keep their
                            // previous values.
                            if (value.State == (int)RoomState.FreeTime)//空闲中隐藏项目参数
                            {
                                SZVisibility = Visibility.Visible;
                                TZVisibility = Visibility.Visible;
                                HXMVisibility = Visibility.Visible;
                                // HSZFSVisibility depends on the store-wide chescardflag in
                                // CommBusiness.systemParam, not on the room. A flag of 0 shows the
                                // button and any other value hides it.
                                HSZFSVisibility = CommBusiness.systemParam.StoreInfo.chescardflag == 0 ? Visibility.Visible : Visibility.Collapsed;
                                HJSVisibility = Visibility.Visible;
                                DZVisibility = Visibility.Visible;
                                ZDVisibility = Visibility.Visible;
                                XZVisibility = Visibility.Collapsed;
                                JZVisibility = Visibility.Collapsed;
                                GSJVisibility = Visibility.Collapsed;
                            }
                            else if (value.State == (int)RoomState.Using)//使用中隐藏开钟参数
                            {
                                // Example: PayStatus 0, blank productId, a project id, State
                                // Using, tsflag 0. The result is XZ, JZ, TZ, HXM, HJS, DZ and ZD
                                // visible, SZ and GSJ collapsed, and HSZFS set by the store flag.
                                XZVisibility = Visibility.Visible;
                                JZVisibility = Visibility.Visible;
                                TZVisibility = Visibility.Visible;
                                GSJVisibility = value.tsflag == 0 ? Visibility.Collapsed : Visibility.Visible;
                                HXMVisibility = Visibility.Visible;
                                HSZFSVisibility = CommBusiness.systemParam.StoreInfo.chescardflag == 0 ? Visibility.Visible : Visibility.Collapsed;
                                HJSVisibility = Visibility.Visible;
                                DZVisibility = Visibility.Visible;
                                ZDVisibility = Visibility.Visible;
                                SZVisibility = Visibility.Collapsed;
                            }
                            else if (value.State == (int)RoomState.Priced) //已点钟
                            {
                                //显示加钟参数
                                TZVisibility = Visibility.Visible;
                                // For Priced rooms, TZ, DZ, ZD and JZ show, GSJ follows tsflag,
                                // and XZ, HXM, HSZFS, HJS and SZ are collapsed.
                                GSJVisibility = value.tsflag == 0 ? Visibility.Collapsed : Visibility.Visible;
                                DZVisibility = Visibility.Visible;
                                ZDVisibility = Visibility.Visible;
                                //隐藏开钟参数
                                XZVisibility = Visibility.Collapsed;
                                JZVisibility = Visibility.Visible;
                                HXMVisibility = Visibility.Collapsed;
                                HSZFSVisibility = Visibility.Collapsed;
                                HJSVisibility = Visibility.Collapsed;
                                SZVisibility = Visibility.Collapsed;
                            }
                        }

                        // This check runs after the product or project branch, so for ctype "5"
                        // its assignments override theirs. It leaves only HTJR, DZ and ZD visible
                        // plus the add-clock pair below.
                        if (value.ctype == "5")
                        {
                            SZVisibility = Visibility.Collapsed;
                            JZVisibility = Visibility.Collapsed;
                            TZVisibility = Visibility.Collapsed;
                            GSJVisibility = Visibility.Collapsed;
                            HXMVisibility = Visibility.Collapsed;
                            HXMVisibility = Visibility.Collapsed;
                            HJSVisibility = Visibility.Collapsed;
                            PSVisibility = Visibility.Collapsed;
                            TSPVisibility = Visibility.Collapsed;
                            DZVisibility = Visibility.Collapsed;
                            ZDVisibility = Visibility.Collapsed;
                            HTJRVisibility = Visibility.Visible;
                            DZVisibility = Visibility.Visible;
                            ZDVisibility = Visibility.Visible;
                            // With addclockoutflag 1, TZ is shown and XZ is shown unless the room
                            // is Priced. In that case XZ keeps the value assigned earlier, which
                            // the Priced project branch sets to Collapsed. Any other flag value
                            // collapses both.
                            if (value.addclockoutflag == 1)
                            {
                                if (value.State != (int)RoomState.Priced)//已点钟
                                {
                                    XZVisibility = Visibility.Visible;
                                }
                                TZVisibility = Visibility.Visible;
                            }
                            else
                            {
                                XZVisibility = Visibility.Collapsed;
                                TZVisibility = Visibility.Collapsed;
                            }
                        }

                    }
                }
                // This runs after both the paid and unpaid paths. A room under repair, or a type 0
                // room without a bill id, loses the option panel and shows YCVisibility instead,
                // even if an earlier branch had just opened the panel.
                if (value.State == (int)RoomState.Repair || (string.IsNullOrWhiteSpace(value.billid) && value.type == 0))
                {
                    OptionsVisibility = Visibility.Collapsed;
                    YCVisibility = Visibility.Visible;
                }
                // The button text comes from a localized resource key. A blank tid gives the
                // select-service text and a non-blank tid gives the exchange-service text.
                if (string.IsNullOrWhiteSpace(value.tid))
                {
                    JSXSContent = LangHelper.GetXmlLocalizedString(Constants.Main_SelectService, "");
                }
                else
                {
                    JSXSContent = LangHelper.GetXmlLocalizedString(Constants.Main_ExchangeService, "");
                }
                // setmealflag 1 switches the return button to the set-meal wording. Every other
                // value, including 0, uses the clock-return wording.
                if (value.setmealflag == 1)
                {
                    ReturnProjectText = "退套餐";
                }
                else {
                    ReturnProjectText = "退钟";
                }
            }
            else
            {
                // With no room selected, the panel and both option groups are collapsed. The
                // individual button flags keep their last values but sit inside a hidden panel.
                OptionsVisibility = Visibility.Collapsed;
                ProductOptionsVisibility = Visibility.Collapsed;
                ProjectOptionsVisibility = Visibility.Collapsed;
            }
        }

        #region 各种煨按钮Visibility

        /// <summary>
        /// 选择/更换服务按钮内容
        /// </summary>
        public string JSXSContent
        {
            // This text is written only by ButtonVisibility, and only on paths that do not return
            // early.
            get { return m_JSXSContent; }
            set { m_JSXSContent = value; this.RaisePropertyChanged("JSXSContent"); }
        }
        /// <summary>
        /// 项目退钟
        /// </summary>
        public string ReturnProjectText
        {
            get { return m_ReturnProjectText; }
            set { m_ReturnProjectText = value; this.RaisePropertyChanged("ReturnProjectText"); }
        }


        /// <summary>
        /// This flag gates the whole operation panel. The product and project flags below only
        /// choose which group is shown inside it.
        /// </summary>
        /// <summary>
        /// 操作显示整 体隐藏状态
        /// </summary>
        public System.Windows.Visibility OptionsVisibility
        {
            get { return m_OptionsVisibility; }
            set
            {
                // A selected hand card with handcardstatus 5 forces Collapsed whatever value is
                // assigned. The test runs only when this setter runs, so selecting such a card
                // later does not hide an already visible panel until OptionsVisibility is assigned
                // again.
                if (SelectHandCard != null && SelectHandCard.handcardstatus == 5)
                {
                    m_OptionsVisibility = Visibility.Collapsed;
                }
                else
                {
                    // In every other case, including no selected hand card, the assigned value is
                    // stored unchanged.
                    m_OptionsVisibility = value;
                }
                this.RaisePropertyChanged("OptionsVisibility");
            }
        }

        /// <summary>
        /// 操作显示商品状态
        /// </summary>
        public System.Windows.Visibility ProductOptionsVisibility
        {
            get { return m_ProductOptionsVisibility; }
            // ButtonVisibility sets this and ProjectOptionsVisibility as opposite values in the
            // unpaid branches, so at most one option group is shown there. The setters themselves
            // do not enforce this.
            set { m_ProductOptionsVisibility = value; this.RaisePropertyChanged("ProductOptionsVisibility"); }
        }

        /// <summary>
        /// 操作显示项目状态
        /// </summary>
        public System.Windows.Visibility ProjectOptionsVisibility
        {
            get { return m_ProjectOptionsVisibility; }
            set { m_ProjectOptionsVisibility = value; this.RaisePropertyChanged("ProjectOptionsVisibility"); }
        }

        /// <summary>
        /// 开钟项目显示状态
        /// </summary>
        public System.Windows.Visibility SZVisibility
        {
            get { return m_SZVisibility; }
            // The clock-operation flags from here to YCVisibility are plain store-and-notify
            // properties. All of their logic lives in ButtonVisibility.
            set { m_SZVisibility = value; this.RaisePropertyChanged("SZVisibility"); }
        }

        /// <summary>
        /// 续钟项目显示状态
        /// </summary>
        public System.Windows.Visibility XZVisibility
        {
            get { return m_XZVisibility; }
            set { m_XZVisibility = value; this.RaisePropertyChanged("XZVisibility"); }
        }
        /// <summary>
        /// 减钟项目显示状态
        /// </summary>
        public System.Windows.Visibility JZVisibility
        {
            get { return m_JZVisibility; }
            set { m_JZVisibility = value; this.RaisePropertyChanged("JZVisibility"); }
        }
        /// <summary>
        /// 退钟项目显示状态
        /// </summary>
        public System.Windows.Visibility TZVisibility
        {
            get { return m_TZVisibility; }
            set { m_TZVisibility = value; this.RaisePropertyChanged("TZVisibility"); }
        }
        /// <summary>
        /// 钟数减项目显示状态
        /// </summary>
        public System.Windows.Visibility GSJVisibility
        {
            get { return m_GSJVisibility; }
            set { m_GSJVisibility = value; this.RaisePropertyChanged("GSJVisibility"); }
        }
        /// <summary>
        /// 换项目项目显示状态
        /// </summary>
        public System.Windows.Visibility HXMVisibility
        {
            get { return m_HXMVisibility; }
            set { m_HXMVisibility = value; this.RaisePropertyChanged("HXMVisibility"); }
        }
        /// <summary>
        /// 换手牌方式项目显示状态
        /// </summary>
        public System.Windows.Visibility HSZFSVisibility
        {
            get { return m_HSZFSVisibility; }
            set
            {
                // Set by ButtonVisibility from the store-wide chescardflag in the FreeTime and
                // Using project branches, and collapsed in most other branches.
                m_HSZFSVisibility = value;
                this.RaisePropertyChanged("HSZFSVisibility");
            }
        }
        /// <summary>
        /// 换技师项目显示状态
        /// </summary>
        public System.Windows.Visibility HJSVisibility
        {
            get { return m_HJSVisibility; }
            set { m_HJSVisibility = value; this.RaisePropertyChanged("HJSVisibility"); }
        }
        /// <summary>
        /// 赠商品项目显示状态
        /// </summary>
        public System.Windows.Visibility PSVisibility
        {
            get { return m_PSVisibility; }
            set { m_PSVisibility = value; this.RaisePropertyChanged("PSVisibility"); }
        }
        /// <summary>
        /// 退商品项目显示状态
        /// </summary>
        public System.Windows.Visibility TSPVisibility
        {
            get { return m_TSPVisibility; }
            set { m_TSPVisibility = value; this.RaisePropertyChanged("TSPVisibility"); }
        }
        /// <summary>
        /// 退项目项目显示状态
        /// </summary>
        public System.Windows.Visibility TXMVisibility
        {
            get { return m_TXMVisibility; }
            set { m_TXMVisibility = value; this.RaisePropertyChanged("TXMVisibility"); }
        }
        /// <summary>
        /// 换技师项目显示状态
        /// </summary>
        public System.Windows.Visibility HTJRVisibility
        {
            // ButtonVisibility makes this visible at the start of every call and collapses it only
            // for type 0 paid rooms that are FreeTime or Using.
            get { return m_HTJRVisibility; }
            set { m_HTJRVisibility = value; this.RaisePropertyChanged("HTJRVisibility"); }
        }
        /// <summary>
        /// 商品换技师项目显示状态
        /// </summary>
        public System.Windows.Visibility ProHTJRVisibility
        {
            get { return m_ProHTJRVisibility; }
            set { m_ProHTJRVisibility = value; this.RaisePropertyChanged("ProHTJRVisibility"); }
        }
        /// <summary>
        /// 点钟项目显示状态
        /// </summary>
        public System.Windows.Visibility DZVisibility
        {
            get { return m_DZVisibility; }
            set { m_DZVisibility = value; this.RaisePropertyChanged("DZVisibility"); }
        }
        /// <summary>
        /// 指点项目显示状态
        /// </summary>
        public System.Windows.Visibility ZDVisibility
        {
            get { return m_ZDVisibility; }
            set { m_ZDVisibility = value; this.RaisePropertyChanged("ZDVisibility"); }
        }
        /// <summary>
        /// 异常项目显示状态
        /// </summary>
        public System.Windows.Visibility YCVisibility
        {
            get { return m_YCVisibility; }
            set { m_YCVisibility = value; this.RaisePropertyChanged("YCVisibility"); }
        }

        /// <summary>
        /// 关于界面隐藏状态
        /// </summary>
        public System.Windows.Visibility AboutVisibility
        {
            // The flags from here to the end of the region are not assigned by ButtonVisibility,
            // so they change only when other code sets them.
            get { return m_AboutVisibility; }
            set { m_AboutVisibility = value; this.RaisePropertyChanged("AboutVisibility"); }
        }
        /// <summary>
        /// 服务底部界面隐藏状态
        /// </summary>
        public System.Windows.Visibility ServiceButtomVisibility
        {
            get { return m_ServiceButtomVisibility; }
            set { m_ServiceButtomVisibility = value; this.RaisePropertyChanged("ServiceButtomVisibility"); }
        }
        /// <summary>
        /// 变单赠品显示状态
        /// </summary>
        public System.Windows.Visibility BDSPVisibility
        {
            get { return m_BDSPVisibility; }
            set { m_BDSPVisibility = value; this.RaisePropertyChanged("BDSPVisibility"); }
        }
        /// <summary>
        /// 更换赠品显示状态
        /// </summary>
        public System.Windows.Visibility GHSPVisibility
        {
            get { return m_GHSPVisibility; }
            set { m_GHSPVisibility = value; this.RaisePropertyChanged("GHSPVisibility"); }
        }
        /// <summary>
        /// 变单赠送项目显示状态
        /// </summary>
        public System.Windows.Visibility BDCWVisibility
        {
            get { return m_BDCWVisibility; }
            set { m_BDCWVisibility = value; this.RaisePropertyChanged("BDCWVisibility"); }
        }
        /// <summary>
        /// 更换赠送项目显示状态
        /// </summary>
        public System.Windows.Visibility GHCWVisibility
        {
            get { return m_GHCWVisibility; }
            set { m_GHCWVisibility = value; this.RaisePropertyChanged("GHCWVisibility"); }
        }
        #endregion

        /// <summary>
        /// 选中的房间明细列表
        /// </summary>
        public ObservableCollection<DtoModels.RoomDetailsDto> SelectDetailsList
        {
            // Holds the row collection for the selected room. Replacing it raises a notification,
            // but adding or removing items relies on the ObservableCollection's own events.
            get { return m_SelectDetailsList; }
            set { m_SelectDetailsList = value; this.RaisePropertyChanged("SelectDetailsList"); }
        }

        /// <summary>
        /// This holds the unfiltered service list for the selected room. ServiceList is the
        /// collection the view shows, so a filter can be undone by rebuilding ServiceList from this
        /// list.
        /// </summary>
        /// <summary>
        /// 当前选中房间原始技师列表
        /// </summary>
        public List<DtoModels.t_sale_serviceDto> SourceRoomServiceList
        {
            get { return m_SourceRoomServiceList; }
            set { m_SourceRoomServiceList = value; this.RaisePropertyChanged("SourceRoomServiceList"); }
        }

        /// <summary>
        /// 当前选中房间显示技师列表
        /// </summary>
        public ObservableCollection<DtoModels.t_sale_serviceDto> ServiceList
        {
            // Replacing ServiceList with a new collection raises this notification. Filtering in
            // place raises only the collection's own change events.
            get { return m_ServiceList; }
            set { m_ServiceList = value; this.RaisePropertyChanged("ServiceList"); }
        }

        /// <summary>
        /// These widths are decimal, unlike the int heights below.
        /// </summary>
        /// <summary>
        /// 房间名称的宽度
        /// </summary>
        public decimal RoomNameWidth
        {
            get { return m_RoomNameWidth; }
            set { m_RoomNameWidth = value; this.RaisePropertyChanged("RoomNameWidth"); }
        }

        /// <summary>
        /// 手牌名称的宽度
        /// </summary>
        public decimal HandNameWidth
        {
            get { return m_HandNameWidth; }
            set { m_HandNameWidth = value; this.RaisePropertyChanged("HandNameWidth"); }
        }


        /// <summary>
        /// 技师列表的高度
        /// </summary>
        public int TechnicianHeight
        {
            get { return m_TechnicianHeight; }
            set
            {
                m_TechnicianHeight = value;
                // The new height is stored and announced even when rejected. It is applied to
                // RoomHeight and saved only if it is positive, isinit is false, and it is below
                // WindowHeight minus the 61 units kept back.
                if (value > 0 && !isinit && value < (WindowHeight - 61))
                {
                    // Example: WindowHeight 800 and a technician height of 300 give 800 - 61 - 300
                    // = 439 for RoomHeight. The RoomHeight setter saves 439 first, then 300 is
                    // saved for the technician height. A height of 739 or more on the same window
                    // changes nothing.
                    RoomHeight = WindowHeight - 61 - value;
                    CommBusiness.AccountSetConfig(Constants.TechnicianHeight, value.ToString());
                }
                this.RaisePropertyChanged("TechnicianHeight");
            }
        }
        /// <summary>
        /// 拉动滚动条时是否有更新值
        /// </summary>
        public bool isinit { get; set; }

        /// <summary>
        /// 右边手卡列表的高度
        /// </summary>
        public int HancardHeight
        {
            get { return m_HancardHeight; }
            set { m_HancardHeight = value; this.RaisePropertyChanged("HancardHeight"); }
        }

        /// <summary>
        /// 右边房间列表的高度
        /// </summary>
        public int RoomHeight
        {
            get { return m_RoomHeight; }
            set
            {
                m_RoomHeight = value;
                // Only positive heights are saved, and nothing is saved while isinit is true, so
                // values applied during initial loading are not written back to the account
                // settings.
                if (value > 0 && !isinit)
                {
                    CommBusiness.AccountSetConfig(Constants.RoomHeight, value.ToString());
                }
                this.RaisePropertyChanged("RoomHeight");
            }
        }

        /// <summary>
        /// 窗口的高度
        /// </summary>
        public int WindowHeight
        {
            // TechnicianHeight reads this value to bound and derive RoomHeight, so it has to be
            // set before the stored technician height is applied. Changing it does not recompute
            // either height.
            get { return m_WindowHeight; }
            set { m_WindowHeight = value; this.RaisePropertyChanged("WindowHeight"); }
        }


        /// <summary>
        /// 窗口宽度
        /// </summary>
        public int WindowWidth
        {
            get { return m_WindowWidth; }
            set { m_WindowWidth = value; this.RaisePropertyChanged("WindowWidth"); }
        }

        /// <summary>
        /// 房间和技师右边的宽度
        /// </summary>
        public int RoomAndTechnicianRightWidth
        {
            // An int, unlike the decimal name widths above. Its setter does not open or close the
            // width popup.
            get { return m_RoomAndTechnicianRightWidth; }
            set { m_RoomAndTechnicianRightWidth = value; this.RaisePropertyChanged("RoomAndTechnicianRightWidth"); }
        }

        /// <summary>
        /// Binding this to a popup's IsOpen lets the view model open or close the width popup.
        /// </summary>
        /// <summary>
        /// 宽度弹框是否应打开
        /// </summary>
        public bool RoomAndTechnicianRightOpen
        {
            get { return m_RoomAndTechnicianRightOpen; }
            set { m_RoomAndTechnicianRightOpen = value; this.RaisePropertyChanged("RoomAndTechnicianRightOpen"); }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        public string TotalAmount
        {
            get
            {
                return m_TotalAmount;
            }
            set
            {
                // Non-blank input is stored with a yen sign in front, so "128.50" becomes
                // "￥128.50". Blank or null input keeps the previous amount but still raises the
                // notification.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    m_TotalAmount = "￥" + value;
                }
                this.RaisePropertyChanged("TotalAmount");
            }
        }



        /// <summary>
        /// RoomTextAction and HandcardTextAtion are plain settable delegates that raise no
        /// notification. Each stays null until something assigns it.
        /// </summary>
        public Action RoomTextAction { get; set; }

        public Action HandcardTextAtion { get; set; }


        /// <summary>
        /// Written by the SelectRoomService setter as the selected service's servicestatus
        /// converted to a string.
        /// </summary>
        public string Servicestatus
        {
            get
            {
                return m_Servicestatus;
            }
            set
            {
                m_Servicestatus = value;
                this.RaisePropertyChanged("Servicestatus");
            }
        }
        /// <summary>
        /// SpareRoom and DirtyRoom are auto-properties without change notification, so bindings to
        /// them refresh only when another notification forces it.
        /// </summary>
        public string SpareRoom { get; set; }

        public string DirtyRoom { get; set; }
        /// <summary>
        /// The hand-card grid size and paging values are plain auto-properties that raise no
        /// notification. currentPage, which HandCardIsChecked resets, is a separate member.
        /// </summary>
        public int handCardRow { get; set; }
        public int handCardColumn { get; set; }
        public int pagecount { get; set; }
        public int pages { get; set; }
        public int pagesize { get; set; }

        /// <summary>
        /// The waiting, ZD and LD counts each raise their own notification, so they can be
        /// refreshed one at a time.
        /// </summary>
        /// <summary>
        /// 待点数量
        /// </summary>
        public int ddnum
        {
            // ddnum, zdnum and ldnum default to 0 until assigned.
            get
            {
                return m_ddnum;
            }
            set
            {
                m_ddnum = value;
                this.RaisePropertyChanged("ddnum");
            }
        }
        /// <summary>
        /// 折吊数量
        /// </summary>
        public int zdnum
        {
            get
            {
                return m_zdnum;
            }
            set
            {
                m_zdnum = value;
                this.RaisePropertyChanged("zdnum");
            }
        }

        /// <summary>
        /// 联吊数量
        /// </summary>
        public int ldnum
        {
            get
            {
                return m_ldnum;
            }
            set
            {
                m_ldnum = value;
                this.RaisePropertyChanged("ldnum");
            }
        }


        /// <summary>
        /// Replacing the summary object refreshes every binding on it at once. Changing members
        /// inside it does not raise a notification here.
        /// </summary>
        /// <summary>
        /// 统计实体
        /// </summary>
        public DtoModels.RoomListSumdata RoomSumdata
        {
            get
            {
                return m_RoomSumdata;
            }
            set
            {
                m_RoomSumdata = value;
                // Assigning the same instance again still raises the notification, which makes
                // bindings re-read its current members.
                this.RaisePropertyChanged("RoomSumdata");
            }
        }



        /// <summary>
        /// 搜索按钮事件
        /// </summary>
        public ICommand SearchQueryCommand
        {
            get
            {
                // Each read of a command property builds a new RelayCommand around its handler.
                // None supplies a CanExecute delegate, so MVVM Light reports every one of them as
                // always executable.
                return new RelayCommand(ActionSearchCommand);
            }
        }
        public ICommand RoomStatusSearchQueryCommand
        {
            get
            {
                // The generic command passes the binding's CommandParameter to the handler as a
                // string.
                return new RelayCommand<string>(ActionRoomStatusSearchQueryCommand);
            }
        }

        /// <summary>
        /// 选中房间号
        /// </summary>
        public ICommand SelectedRoomCommand
        {
            get
            {
                // The command parameter is passed to the handler as a t_room_infoDto, so the
                // binding must supply a room info object rather than an id.
                return new RelayCommand<t_room_infoDto>(ActionSelectedRoomCommand);
            }
        }
        public ICommand SelectedAlRoomCommand
        {
            get
            {
                // Like RoomStatusSearchQueryCommand, this command passes a string CommandParameter
                // to its handler.
                return new RelayCommand<string>(ActionSelectedAlRoomCommand);
            }
        }
        /// <summary>
        /// 操作弹出框关闭按钮命令
        /// </summary>
        public ICommand PapupCloseCommand
        {
            get
            {
                // PapupCloseCommand and HandCardPapupCloseCommand carry the same summary text but
                // wrap different handlers, one for the room popup and one for the hand-card popup.
                return new RelayCommand(ActionPapupCloseCommand);
            }
        }
        /// <summary>
        /// 操作弹出框关闭按钮命令
        /// </summary>
        public ICommand HandCardPapupCloseCommand
        {
            get
            {
                return new RelayCommand(ActionHandCardPapupCloseCommand);
            }
        }


        /// <summary>
        /// 设置脏房
        /// </summary>
        public ICommand SetDirtyRoomCommand
        {
            get
            {
                // The dirty, maintenance and vacant commands take no parameter, so their handlers
                // have to work from selection state held on this view model.
                return new RelayCommand(ActionSetDirtyRoomCommand);
            }
        }
        /// <summary>
        /// 置维修
        /// </summary>
        public ICommand SetMaintenanceCommand
        {
            get
            {
                return new RelayCommand(ActionSetMaintenanceCommand);
            }
        }
        /// <summary>
        /// 置空房
        /// </summary>
        public ICommand SetTovacantCommand
        {
            get
            {
                return new RelayCommand(ActionSetTovacantCommand);
            }
        }
        /// <summary>
        /// 开房
        /// </summary>
        public ICommand OpenRoomCommmand
        {
            get
            {
                // Parameterless like the room status commands, so the handler works from the
                // current selection rather than a command argument.
                return new RelayCommand(ActionOpenRoomCommmand);
            }
        }
        /// <summary>
        /// 选择商品
        /// </summary>
        public ICommand SelectProductCommand
        {
            get
            {
                return new RelayCommand(ActionSelectProductCommand);
            }
        }
        /// <summary>
        /// 叫钟
        /// </summary>
        public ICommand CallServiceCommand
        {
            get
            {
                return new RelayCommand(ActionCallServiceCommand);
            }
        }
        /// <summary>
        ///  调度技师
        /// </summary>
        public ICommand DeployTechniciansCommand
        {
            get
            {
                return new RelayCommand(ActionDeployTechniciansCommand);
            }
        }
        /// <summary>
        ///  买单
        /// </summary>
        public ICommand PayCommand
        {
            get
            {
                // PayCommand and CheckOutCommand are separate commands with separate handlers,
                // despite their similar summaries.
                return new RelayCommand(ActionPayCommand);
            }
        }
        /// <summary>
        ///  结账
        /// </summary>
        public ICommand CheckOutCommand
        {
            get
            {
                return new RelayCommand(ActionCheckOutCommand);
            }
        }
        /// <summary>
        ///  赠送操作
        /// </summary>
        public ICommand GivingCommand
        {
            get
            {
                return new RelayCommand(ActionGivingCommand);
            }
        }
        /// <summary>
        ///  派送
        /// </summary>
        public ICommand DistributionCommand
        {
            get
            {
                // The last command in this block follows the same pattern: a new parameterless
                // RelayCommand on every read.
                return new RelayCommand(ActionDistributionCommand);
            }
        }
    }
}
