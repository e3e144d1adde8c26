/*
 * Backs the hand-card opening dialog. It loads hand cards once at construction, filters them as
 * the user types or presses Enter, collects picked cards into SelectHandCardList and opens them
 * through the web API. Typing matches any part of handcardno, while Enter matches snnum exactly;
 * both fill HandCardList and open the dropdown only when something matches. Picking a card adds it
 * to the selection without duplicates and clears the input. Both open commands refuse an empty
 * selection; AloneHandCommand sends groupflag 0 and TeamHandCommand sends groupflag 1, and on
 * success _OkcloseAction is invoked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Windows.Controls;
using System.Windows;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.WebApiDto;
using VelmeVel.ViewModelHelper;
using Models.DtoModels;
using ComBusinessLayer.BaseBusiness;
using VelmeVel.CommControls.CMessageBox;
using Models.ClientModels;
using Models.DBModels;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 开牌页面
    /// </summary>
    public class RoomOpenHandViewModel : BaseViewModel
    {
        #region
        private ObservableCollection<t_handcard_infoDto> m_HandCardList;
        /// <summary>
        /// 手牌列表
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                m_HandCardList = value;
                this.RaisePropertyChanged(() => this.HandCardList);
            }
        }
        /// <summary>
        /// Full source list loaded once in the constructor. HandCardList is only the filtered view
        /// of it, and every search reads from this list.
        /// </summary>
        private List<t_handcard_infoDto> handCardList = new List<t_handcard_infoDto>();
        private ObservableCollection<t_handcard_infoDto> m_SelectHandCardList = new ObservableCollection<t_handcard_infoDto>();
        /// <summary>
        /// 已选择手牌列表
        /// </summary>
        public ObservableCollection<t_handcard_infoDto> SelectHandCardList
        {
            get { return m_SelectHandCardList; }
            set
            {
                m_SelectHandCardList = value;
                this.RaisePropertyChanged(() => this.SelectHandCardList);
            }
        }

        private t_handcard_infoDto m_SelectHandCard;
        /// <summary>
        /// 选择手牌
        /// </summary>
        public t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            set
            {
                // A non-null pick clears NewHandCardNo and closes the dropdown. Setting null only
                // stores it and leaves SelectHandCardList unchanged.
                m_SelectHandCard = value;
                if (value != null)
                {
                    NewHandCardNo = "";
                    IsOpen = false;
                    // Duplicates are detected by handcardid, so picking the same card twice leaves
                    // a single entry.
                    if (!SelectHandCardList.Any(i => i.handcardid == value.handcardid))
                    {
                        SelectHandCardList.Add(value);
                    }
                }                
                this.RaisePropertyChanged(() => this.SelectHandCard);
            }
        }
        private string m_NewHandCardNo;
        public string NewHandCardNo
        {
            get { return m_NewHandCardNo; }
            set
            {
                m_NewHandCardNo = value;
                this.RaisePropertyChanged("NewHandCardNo");
            }
        }

        private bool m_IsOpen;

        /// <summary>
        /// 是否打开下拉框
        /// </summary>
        public bool IsOpen
        {
            get { return m_IsOpen; }
            set
            {
                m_IsOpen = value;
                this.RaisePropertyChanged(() => this.IsOpen);
            }
        }

        IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();

        public RoomOpenHandViewModel()
        {
            // Fetched once, with no retry. If the call fails, no message is shown and handCardList
            // stays empty, so every search finds nothing.
            var result = apiHandCardBusiness.GetHandcardList("","","0","");
            if (result.Success)
            {
               var dtoList = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(result.Data as List<GetHandCardListDto>);
                handCardList = dtoList.ToList();
            }

        }
        #endregion
        #region
        public ICommand TextChangedCommand
        {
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
        #endregion
        string text = null;     //控件输入内容
        private void ActionTextChangedCommand(TextBox textbox)
        {
            // Input is handled only while the TextBox is Focusable.
            if (textbox.Focusable)
            {
                text = textbox.Text;
                // Blank or whitespace input closes the dropdown and clears SelectHandCard without
                // touching the cards already selected.
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                    return;
                }

                // Typing "12" matches "12", "112" and "1203"; sorting by length puts "12" first,
                // and ties keep source order because OrderBy is stable.
                var temp = handCardList.Where(i => i.handcardno.Contains(textbox.Text)).OrderBy(i => i.handcardno.Length);
                HandCardList = temp?.ToObservableCollection();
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
        private void ActionTextEnterCommand(TextBox textbox)
        {
            if (textbox.Focusable)
            {
                text = textbox.Text;
                if (string.IsNullOrWhiteSpace(textbox.Text))
                {
                    IsOpen = false;
                    SelectHandCard = null;
                    return;
                }

                // Enter needs an exact snnum match, so usually one card or none is listed.
                var temp = handCardList.Where(i => i.snnum == textbox.Text).OrderBy(i => i.handcardno.Length);
                HandCardList = temp?.ToObservableCollection();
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

        private void ActionDeleteCommand(t_handcard_infoDto select)
        {
            // Remove works by reference; a card not in the list leaves it unchanged.
            SelectHandCardList.Remove(select);
        }
        private void ActionTeamHandCommand()
        {
            // A null or empty selection shows a prompt and sends nothing to the API.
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

        private void OpenHand(int groupflag)
        {
            // All selected cards go out in one call. On failure the API message is shown and the
            // dialog and its selection stay as they are.
            var reseult = apiHandCardBusiness.GroupOpenHandcard(SelectHandCardList, groupflag);
            if (reseult.Success)
            {
                CMessageBox.Show("开牌成功");
                _OkcloseAction.Invoke();
            }
            else
            {
                CMessageBox.Show(reseult.Message);
            }
        }
    }
}
