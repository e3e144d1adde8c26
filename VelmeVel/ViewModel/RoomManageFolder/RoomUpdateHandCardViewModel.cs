/*
 * View model for a dialog that binds or replaces a room's hand card. The constructor loads all
 * hand cards once into handCardList. The text-changed and Enter commands filter that list into
 * HandCardList and open the dropdown when matches exist, and choosing an entry copies its number
 * into NewHandCardNo. On OK the selection is resolved from the typed text if needed. When
 * CommBusiness.HandKey is positive, a lock-reader exchange follows: the old card is read and
 * cleared, then the new card is read and written, and the operator is asked whether to go on after
 * any mismatch or failure. Finally _OkcloseAction is invoked.
 */
using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using VelmeVel.ViewModelHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ComBusinessLayer.IBaseBusiness;
using SeviceLayer;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomUpdateHandCardViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by the constructor to load the full card list.
        /// </summary>
        private   IHandBusiness handBusiness = new HandBusiness();
        /// <summary>
        /// The card number passed in. Its emptiness picks the title, and the lock exchange checks
        /// the first card read against it.
        /// </summary>
        private string m_HandCardNo = null;
        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set
            {
                m_HandCardNo = value;
                RaisePropertyChanged(()=>HandCardNo);
            }
        }
        private string m_NewHandCardNo = "";
        public string NewHandCardNo
        {
            get { return m_NewHandCardNo; }
            set
            {
                m_NewHandCardNo = value;
                RaisePropertyChanged(() => NewHandCardNo);
            }
        }

        /// <summary>
        /// True only while the current filter has at least one match. Choosing an entry or clearing
        /// the text sets it false.
        /// </summary>
        private bool m_IsOpen = false;
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }

        private ObservableCollection<t_handcard_infoDto> m_HandCardList = null;
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                m_HandCardList = value;
                RaisePropertyChanged(() => HandCardList);
            }
        }
        /// <summary>
        /// Setting a card copies its handcardno into NewHandCardNo and closes the dropdown. Setting
        /// null leaves NewHandCardNo as it was.
        /// </summary>
        private t_handcard_infoDto m_SelectHandCard = null;
        public t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            set
            {
                m_SelectHandCard = value;
                
                if (value != null)
                {
                   
                    //返回的地方，去做真正的赋值
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                }
                
                RaisePropertyChanged(() => SelectHandCard);
            }
        }

        /// <summary>
        /// 内部赋值
        /// </summary>
        string text = null;
        /// <summary>
        /// The complete list from the constructor, which all filtering and lookups start from.
        /// HandCardList holds only the current filtered view, and text keeps the last raw text-box
        /// input for ActionOkCommand.
        /// </summary>
        List<t_handcard_infoDto> handCardList;
        /// <summary>
        /// 手牌内容改变事件
        /// </summary>
        public ICommand TextChangedCommand
        {
            get { return new RelayCommand<TextBox>(ActionTextChangedCommand); }
        }
        /// <summary>
        /// 确认按钮
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }
        /// <summary>
        /// 回车键
        /// </summary>
        public ICommand TextEnterCommand
        {
            get { return new RelayCommand<TextBox>(ActionTextEnterCommand); }
        }
        /// <summary>
        /// The list is loaded synchronously while the dialog is being built.
        /// </summary>
        public RoomUpdateHandCardViewModel( string handcardno)
        {

            HandCardNo = handcardno;
            if (string.IsNullOrWhiteSpace(handcardno))
            {
                WinTitle = "绑定手牌";
            }
            else if (!string.IsNullOrWhiteSpace(handcardno))
            {
                WinTitle = "更换手牌";
            }

           
                handCardList = handBusiness.GetHandList();
                HandCardList = handCardList.ToObservableCollection();
            

        }

        /// <summary>
        /// Acts only when the text box is focusable. Whitespace-only input clears the selection.
        /// Any other input keeps cards whose handcardno contains the text, shortest first. For
        /// example, typing "12" against "1203", "112" and "12" gives "12", "112", "1203".
        /// </summary>
        private void ActionTextChangedCommand(TextBox textbox)
        {
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                }
                else
                {

                    HandCardList = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i=>i.handcardno.Length).ToObservableCollection();
                    // The dropdown opens only when the filter produced at least one card.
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


        private void ActionOkCommand()
        {
            // If nothing was picked from the dropdown, the typed text must equal a card's snnum or
            // handcardno exactly to count as the selection.
            if (SelectHandCard == null && !string.IsNullOrWhiteSpace(text))
            {
                SelectHandCard = handCardList.FirstOrDefault(i => i.snnum == text || i.handcardno == text);
            }
            if (SelectHandCard == null)
            {
                CMessageBox.Show("您还未选择更换之后的手牌！");
                return;
            }

            //解绑旧的手牌
            if (CommBusiness.HandKey > 0)
            {
                // The reader exchange runs only when CommBusiness.HandKey is positive. Otherwise
                // OK closes once a card is selected. The prompt for the old card comes before the
                // first read.
                CMessageBox.Show("请放入" + HandCardNo + "的手牌！");

                // ReadLock returns a pointer to an ANSI string. The value read is matched against
                // locknum or handcardno.
                IntPtr ptrcardno = DelphiCallDll.ReadLock(CommBusiness.HandLockBand);

                string stmpcardno = Marshal.PtrToStringAnsi(ptrcardno);
                Log4NetService.NotesToFile("读到的卡号：" + stmpcardno);
                var handcardinfo = handCardList.FirstOrDefault(i => i.locknum == stmpcardno || i.handcardno == stmpcardno);
                // Only a read that resolves to the old card is cleared. If HandCardNo is null and
                // the read matches no card, null equals null, so this branch runs and takes the
                // lock number from SelectHandCard.
                if (handcardinfo?.handcardno == HandCardNo)
                {
                    var lockno = CommBusiness.GetLockNoByHandCardID((handcardinfo ?? SelectHandCard).handcardid);
                    // If clearing fails, answering No returns without closing the dialog, and the
                    // new card is not written.
                    var jg1 = DelphiCallDll.ClearLock(CommBusiness.HandLockBand, lockno);
                    if (jg1 != DELPHIERRCODE.ERRCODE_SUCCESS)
                    {

                        if (CMessageBox.ShowAnswer("销卡失败，确定继续换手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                        {
                            return;
                        }

                    }
                }
                else
                {
                    // When the card read is not the old one, answering No cancels before the new
                    // card is touched.
                    if (CMessageBox.ShowAnswer("此卡不是"+ HandCardNo + "的手牌卡，确定继续换手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                    {
                        return;
                    }
                }

                //绑定新的手牌
                if (SelectHandCard != null)
                {
                    // The second read must resolve to the card the operator selected before it is
                    // written.
                    CMessageBox.Show("请放入" + SelectHandCard.handcardno + "的手牌！");

                    ptrcardno = DelphiCallDll.ReadLock(CommBusiness.HandLockBand);

                    stmpcardno = Marshal.PtrToStringAnsi(ptrcardno);
                    Log4NetService.NotesToFile("读到的新卡号：" + stmpcardno);
                    var handcardinfonew = handCardList.FirstOrDefault(i => i.locknum == stmpcardno || i.handcardno == stmpcardno);
                    if (handcardinfonew?.handcardno == SelectHandCard.handcardno)
                    {
                        // The lock number comes from the selected card's id, not from the value
                        // read.
                        var lockno = CommBusiness.GetLockNoByHandCardID(SelectHandCard.handcardid);
                        var jg2 = DelphiCallDll.WriteLock(CommBusiness.HandLockBand, lockno);
                        if (jg2 != DELPHIERRCODE.ERRCODE_SUCCESS)
                        {
                            // If writing fails, answering No leaves the dialog open. Any clearing
                            // already done on the old card stays in effect.
                            if (CMessageBox.ShowAnswer("发卡失败，确定继续换手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                            {
                                return;
                            }

                        }
                    }
                    else
                    {
                        // When the card read is not the selected one, answering No cancels without
                        // writing.
                        if (CMessageBox.ShowAnswer("此卡不是" + SelectHandCard.handcardno + "的手牌卡，确定继续换手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                }
            }







            // Reached when the exchange completed, when the operator chose to go on, or when
            // HandKey is not positive. The caller reads SelectHandCard and NewHandCardNo.
            _OkcloseAction.Invoke();
            
        }

        /// <summary>
        /// Enter matches snnum exactly, unlike text change, which matches part of handcardno. This
        /// lets a full serial number narrow the list to its card.
        /// </summary>
        private void ActionTextEnterCommand(TextBox textbox)
        {
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                }
                else
                {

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
    }
}
