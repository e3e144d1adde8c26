/*
 * Lets the user choose a replacement hand card for the card number passed to the constructor, then
 * rewrites the physical cards and confirms. The constructor loads every card once into a private
 * list. The text commands filter that list into the bound HandCardList and open or close the
 * suggestion popup. The OK command resolves the chosen card (falling back to the last typed text).
 * When CommBusiness.HandKey is positive, it clears the old card's lock and writes the new card's
 * lock through DelphiCallDll. Each failure or mismatch asks the user whether to carry on.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModel.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomReplaceHandCardViewModel : BaseViewModel
    {
        #region 属性
        /// <summary>
        /// Number of the card being replaced. OK compares the number read from the first card
        /// placed on the reader against it.
        /// </summary>
        private string m_HandCardNo;

        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set { m_HandCardNo = value; RaisePropertyChanged(() => HandCardNo); }
        }
        private string m_NewHandCardNo;

        public string NewHandCardNo
        {
            get { return m_NewHandCardNo; }
            set { m_NewHandCardNo = value; RaisePropertyChanged(() => NewHandCardNo); }
        }
        private bool m_IsOpen;

        public bool IsOpen
        {
            get { return m_IsOpen; }
            set { m_IsOpen = value;RaisePropertyChanged(()=>IsOpen); }
        }
        /// <summary>
        /// Filtered view bound to the UI. It is swapped for a new collection on every filter, while
        /// handCardList keeps the full set.
        /// </summary>
        private ObservableCollection<t_handcard_infoDto> m_HandCardList;

        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set { m_HandCardList = value; RaisePropertyChanged(() => HandCardList); }
        }

        private t_handcard_infoDto m_SelectHandCard;

        public t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            // A non-null selection copies its number into NewHandCardNo and closes the popup. Null
            // only clears the selection and leaves NewHandCardNo as it was.
            set
            {
                m_SelectHandCard = value;
                if (value != null)
                {
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                }
                RaisePropertyChanged(() => SelectHandCard);
            }
        }

        /// <summary>
        /// Full unfiltered card list. It starts empty, so if loading fails every filter and lookup
        /// simply finds nothing.
        /// </summary>
        private List<t_handcard_infoDto> handCardList = new List<t_handcard_infoDto>();

        #endregion

        #region 绑定命令
        /// <summary>
        /// Each get builds a new RelayCommand instance.
        /// </summary>
        public ICommand TextChangedCommand { get { return new RelayCommand<TextBox>(ActionTextChangedCommand); } }
        public ICommand OkCommand { get { return new RelayCommand(ActionOkCommand); } }
        public ICommand TextEnterCommand { get { return new RelayCommand<TextBox>(ActionTextEnterCommand); } } 
        #endregion

        #region 服务接口
        private IHandBusiness handBusiness = new HandBusiness();
        private IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
        #endregion

        #region 构造函数
        public RoomReplaceHandCardViewModel(string handcardno) 
        {
            this.HandCardNo = handcardno;
            // Asks for page 1 with size 9999 so one call brings back the whole list. On failure
            // both lists keep their initial values.
            BusinessResult br = apiHandCardBusiness.GetHandcardList("", "", "", 1, 9999, "");
            if (br.Success)
            {
                var tmpList = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(br.Data as List<GetHandCardListDto>);
                this.handCardList = tmpList;
                this.HandCardList = tmpList.ToObservableCollection();
            }
        }
        
        #endregion

        #region 按钮命令方法
        private void ActionTextChangedCommand(TextBox textbox) 
        {
            if (textbox.Focusable)
            {
                // Stored even when blank, so OK's fallback lookup uses the latest text from either
                // command.
                this.text = textbox.Text; 
                if (string.IsNullOrWhiteSpace(textbox.Text))//去空
                {
                    this.IsOpen = false;
                    this.SelectHandCard = null;
                    return;
                }
                
                // Substring match on the card number, with shorter numbers first: typing "12"
                // lists "12" before "112" and "1203".
                this.HandCardList = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i => i.handcardno.Length)?.ToObservableCollection();
                if (this.HandCardList != null && this.HandCardList.Any())
                {
                    this.IsOpen = true;
                    return;
                }
                this.IsOpen = false;
            }
        }

        /// <summary>
        /// Last text seen by either text command. OK reads it when nothing was picked from the
        /// list.
        /// </summary>
        string text = string.Empty;
        private void ActionOkCommand() 
        {
            string stmpcardno = "";
            // The lookup accepts either the snnum or the card number typed exactly. Assigning
            // through the property also fills NewHandCardNo.
            if (SelectHandCard == null && !string.IsNullOrWhiteSpace(text))//当没有选择单号时 把文本中的单号查到
            {
                SelectHandCard = handCardList.FirstOrDefault(i => i.snnum == text || i.handcardno == text); 
            }
            if (SelectHandCard == null)
            {
                CMessageBox.Show("您还未选择更换之后的手牌！", CMessageBoxButton.OK);
                return;
            }

            // The card-reader steps run only when HandKey is positive. Otherwise the method goes
            // straight to _OkcloseAction.
            if (CommBusiness.HandKey > 0)
            {
                CMessageBox.Show("请放入" + HandCardNo + "的手牌！", CMessageBoxButton.OK);
                // ReadLock returns a pointer to an ANSI string holding the number read from the
                // card.
                var lockptr = DelphiCallDll.ReadLock(CommBusiness.HandLockBand);
                stmpcardno = Marshal.PtrToStringAnsi(lockptr);
                Log4NetService.NotesToFile("读到的卡号：" + stmpcardno);
                // The read value may match a card's locknum or its handcardno. It counts as
                // correct only if that card is the one being replaced.
                if (handCardList.FirstOrDefault(i => i.locknum == stmpcardno || i.handcardno == stmpcardno)?.handcardno == HandCardNo)//手牌正确
                { 
                    // First cannot fail here, because the check above already found a card with
                    // this number.
                    var tmplockno = CommBusiness.GetLockNoByHandCardID(handCardList.First(i => i.handcardno == HandCardNo).handcardid);
                    var succfail = DelphiCallDll.ClearLock(CommBusiness.HandLockBand, tmplockno);
                    // A non-zero result from ClearLock is treated as failure. The user may still
                    // continue.
                    if (succfail != 0)
                    {
                        if (CMessageBox.ShowAnswer("销卡失败，确定继续换手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if (CMessageBox.ShowAnswer("此卡不是" + HandCardNo + "的手牌卡，确定继续换手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                    {
                        return;
                    }
                }
                if (SelectHandCard != null)
                {
                    //写上新卡
                    CMessageBox.Show("请放入" + SelectHandCard.handcardno + "的手牌！", CMessageBoxButton.OK);
                    // The same read-and-match check, now for the newly selected card before its
                    // lock is written.
                    lockptr = DelphiCallDll.ReadLock(CommBusiness.HandLockBand);
                    stmpcardno = Marshal.PtrToStringAnsi(lockptr);
                    Log4NetService.NotesToFile("读到的新卡号：" + stmpcardno);
                    if (handCardList.FirstOrDefault(i => i.locknum == stmpcardno || i.handcardno == stmpcardno)?.handcardno == SelectHandCard.handcardno)//手牌正确
                    {
                        var tmplockno = CommBusiness.GetLockNoByHandCardID(SelectHandCard.handcardid);
                        var succfail = DelphiCallDll.WriteLock(CommBusiness.HandLockBand, tmplockno);
                        if (succfail != 0)
                        {
                            if (CMessageBox.ShowAnswer("发卡失败，确定继续换手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (CMessageBox.ShowAnswer("此卡不是" + SelectHandCard.handcardno + "的手牌卡，确定继续换手牌吗？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                } 
            }
            
            // Reached only if the user declined none of the prompts, or if the card-reader steps
            // were skipped.
            _OkcloseAction();
        }

        /// <summary>
        /// 按回车键
        /// </summary>
        /// <param name="textbox"></param>
        private void ActionTextEnterCommand(TextBox textbox) 
        {
            if (textbox.Focusable)
            {
                this.text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))//去空
                {
                    this.IsOpen = false;
                    this.SelectHandCard = null;
                    return;
                }
                
                // Unlike typing, Enter needs an exact snnum match.
                this.HandCardList = handCardList.Where(i => i.snnum == textbox.Text).OrderBy(i => i.handcardno.Length)?.ToObservableCollection();
                if (this.HandCardList != null && this.HandCardList.Any())
                {
                    this.IsOpen = true;
                    return;
                }
                this.IsOpen = false;
            }
        }

        #endregion

    }
}
