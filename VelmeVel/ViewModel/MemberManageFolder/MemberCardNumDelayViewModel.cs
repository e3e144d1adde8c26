/*
 * Lets the user push back the expiry of selected count-card projects for one member. The new
 * expiry is set either by adding a number of days to each card's own expiry or by giving all of
 * them one common date. The constructor fetches a member bill number and loads the member's cards
 * from the API member service. The OK command checks the chosen mode, builds one string dictionary
 * per selected card with its new expiry, and submits them all with the remark and that bill number
 * in one CardNumDelay call. The window closes only when that call succeeds.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    /// <summary>
    /// DelayType picks the mode: 0 means relative days, and any other value means an absolute date.
    /// </summary>
    public class MemberCardNumDelayViewModel : BaseViewModel
    {
        #region Fileds And Properties

        private t_vip_infoDto m_Member = new t_vip_infoDto();
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                this.RaisePropertyChanged(() => this.Member);
            }
        }

        private ObservableCollection<MemberCardNumDto> m_CardNumList = new ObservableCollection<MemberCardNumDto>();
        public ObservableCollection<MemberCardNumDto> CardNumList
        {
            get { return m_CardNumList; }
            set { m_CardNumList = value; this.RaisePropertyChanged("CardNumList"); }
        }


        private string m_Remark;
        public string Remark
        {
            get { return m_Remark; }
            set
            {
                m_Remark = value;
                this.RaisePropertyChanged(() => this.Remark);
            }
        }

        /// <summary>
        /// Days added to each selected card's current expiry when DelayType is 0; OK accepts only
        /// values from 1 to 365.
        /// </summary>
        private int m_DelayDays;
        public int DelayDays
        {
            get { return m_DelayDays; }
            set
            {
                m_DelayDays = value;
                this.RaisePropertyChanged(() => this.DelayDays);
            }
        }

        private int m_DelayType;
        public int DelayType
        {
            get { return m_DelayType; }
            set
            {
                m_DelayType = value;
                this.RaisePropertyChanged("DelayType");
            }
        }


        /// <summary>
        /// Starts at the current date and time, but only its date part is compared and sent, so the
        /// time of day has no effect.
        /// </summary>
        private DateTime m_DelayDate = DateTime.Now;
        public DateTime DelayDate
        {
            get { return m_DelayDate; }
            set
            {
                m_DelayDate = value;
                this.RaisePropertyChanged("DelayDate");
            }
        }

        private IMemberBusiness memberBusiness = new MemberBusiness();

        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();

        private IParamBusiness paramBusiness = new ParamBusiness();

        /// <summary>
        /// Fetched once in the constructor and reused by every OK attempt, so a submission that
        /// fails and is retried goes out under the same bill number.
        /// </summary>
        private string BillNo;
        #endregion

        #region Construction Function
        public MemberCardNumDelayViewModel(t_vip_infoDto member)
        {
            this.WinTitle = "次卡延期";

            this.Member = member;

            BillNo = memberBusiness.GetMemberBillNo();

            // On failure the list keeps its empty initial collection and no message is shown.
            var projectListRec = apiMemberBusiness.GetCardNumRefundList(Member, "");
            if (projectListRec.Success)
            {
                // Data is cast directly, so on success the service must return a List of
                // MemberCardNumDto.
                var data = (List<MemberCardNumDto>)projectListRec.Data;
                this.CardNumList = ViewModelHelper.BaseHelper.ToObservableCollection(data);
            }
        }
        #endregion

        #region Command Functions
        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                // A new RelayCommand is created on every read and has no CanExecute, so all checks
                // happen inside ActionOKCommand.
                return new RelayCommand(ActionOKCommand);
            }
        }
        private void ActionOKCommand()
        {
            // The selected cards are taken as a list here, and this list is what gets submitted
            // later.
            var selectModel = CardNumList.ToList().FindAll(c => c.IsSelected);
            if (selectModel == null || selectModel.Count() == 0)
            {
                CMessageBox.Show("请选择要延期的次卡项目");
                return;
            }
            //验证
            if (DelayType == 0)
            {
                if (DelayDays<=0)
                {
                    CMessageBox.Show("请输入正确的延期天数");
                    return;
                }
                if (DelayDays > 365)
                {
                    // Above 365 the field is also reset to 0, so the user has to enter the value
                    // again.
                    CMessageBox.Show("延期天数不能大于365天，请重新输入！");
                    DelayDays = 0;
                    return;
                }
            }
            else
            {
                if (DelayDate == default(DateTime))
                {
                    CMessageBox.Show("请输入延期日期");
                    return;
                }
                // Only dates are compared, so today itself is accepted as a delay date.
                if (DelayDate.Date < DateTime.Now.Date)
                {
                    CMessageBox.Show("延期日期不能小于今天");
                    return;
                }
                // Only the first selected card whose expiry is later than the target date is
                // named. Confirming applies the date to all selected cards, so such cards have
                // their expiry moved earlier.
                var exitsValidDate = selectModel.FirstOrDefault(c => c.validdate.Date > DelayDate.Date);
                if (exitsValidDate != null)
                {
                    if (CMessageBox.Show($"项目[ {exitsValidDate.name} ]\r\n有效期[ {exitsValidDate.validdate.ToString("yyyy-MM-dd")} ] 超过 延期日期[ {DelayDate.ToString("yyyy-MM-dd")} ]，是否继续？", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }
            //验证有没有选择产品
            var selProjectList = CardNumList.Where(c => c.IsSelected);
            if (selProjectList==null|| selProjectList.Count()==0)
            {
                CMessageBox.Show("请选择要延期的次卡项目");
                return;
            }
            // A final confirmation is always asked, so the later-expiry path can show two dialogs
            // in a row.
            if (CMessageBox.Show($"次卡延期，是否继续？", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }


            var cardnums = new List<Dictionary<string, string>>();
            foreach (var item in selectModel)
            {
                Dictionary<string, string> KeyValuePairs = new Dictionary<string, string>();
                KeyValuePairs.Add("projectid", item.projectid);
                KeyValuePairs.Add("name", item.projectname);
                KeyValuePairs.Add("cardno", item.cardno);
                KeyValuePairs.Add("typeid", item.typeid);
                if (DelayType == 0)
                {
                    // Relative mode adds days to each card's own expiry: a card expiring on day X
                    // with DelayDays 30 is sent as X plus 30, formatted as a date with a fixed
                    // 00:00:00 time.
                    KeyValuePairs.Add("validdate", item.validdate.AddDays(DelayDays).ToString("yyyy-MM-dd 00:00:00"));
                }
                else
                {
                    // Absolute mode gives every selected card the same expiry, whatever its
                    // current one is.
                    KeyValuePairs.Add("validdate", DelayDate.ToString("yyyy-MM-dd 00:00:00"));
                }

                cardnums.Add(KeyValuePairs);
            }
            // All selected cards go in one call; on failure the service message is shown and the
            // window stays open for another try.
            var rec = apiMemberBusiness.CardNumDelay(Member, cardnums, Remark, BillNo);
            if (!rec.Success)
            {
                CMessageBox.Show(rec.Message);
                return;
            }

            CMessageBox.ShowOK(Constants.OperSuccessfully, this.WinTitle);
            this.BaseOKClose();
        }
        #endregion
    }
}
