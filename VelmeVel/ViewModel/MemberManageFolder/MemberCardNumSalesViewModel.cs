/*
 * Lets the user pick count-card projects of one member, enter how many uses to consume, and hand
 * those choices back without contacting the server. Either constructor fetches a bill number and
 * fills the card list. The second constructor narrows the list to the given project ids, taking
 * cards from the API member service or from a collection the caller passes in, and pre-selects
 * them. The OK command checks expiry and remaining counts on the selected cards; if all pass, it
 * stores them as Consumption records in ConsumptionsList and closes.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberCardNumSalesViewModel : BaseViewModel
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
        /// Holds the result after the dialog closes: null until OK passes its checks, then one
        /// Consumption per selected card.
        /// </summary>
        public List<Consumption> ConsumptionsList { get; set; }
        private IMemberBusiness memberBusiness = new MemberBusiness();

        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();

        private IParamBusiness paramBusiness = new ParamBusiness();

        private string BillNo;
        #endregion

        #region Construction Function
        public MemberCardNumSalesViewModel(t_vip_infoDto member)
        {
            this.WinTitle = "次卡消费";

            this.Member = member;

            BillNo = memberBusiness.GetMemberBillNo();

            // On failure the list stays the empty collection created with the field.
            var projectListRec = apiMemberBusiness.GetCardNumRefundList(Member, "");
            if (projectListRec.Success)
            {
                var data = (List<MemberCardNumDto>)projectListRec.Data;
                this.CardNumList = ViewModelHelper.BaseHelper.ToObservableCollection(data);
            }
        }

        /// <summary>
        /// projectids both filters and pre-selects, so a card whose project id is not listed is not
        /// shown at all.
        /// </summary>
        public MemberCardNumSalesViewModel(t_vip_infoDto member, List<string> projectids, ObservableCollection<MemberCardNumDto> cardNumList = null)
        {
            this.WinTitle = "次卡消费";

            this.Member = member;

            BillNo = memberBusiness.GetMemberBillNo();

            if (cardNumList == null)
            {
                var projectListRec = apiMemberBusiness.GetCardNumRefundList(Member, "");
                if (projectListRec.Success)
                {
                    var data = (List<MemberCardNumDto>)projectListRec.Data;
                    // A null Data on success leaves the list empty instead of failing.
                    if (data != null)
                    {
                        CardNumList = BaseHelper.ToObservableCollection(data.Where(i => projectids.Contains(i.projectid)));

                        foreach (var item in projectids)
                        {
                            // Only the first card matching each id is ticked: if two cards share
                            // project id A, both are listed but only the first is selected.
                            var sel = CardNumList.FirstOrDefault(i => i.projectid == item);
                            if (sel != null)
                            {
                                sel.IsSelected = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // The caller's collection is filtered by project id and passed through DeepClone
                // before it is stored.
                CardNumList = BaseHelper.ToObservableCollection(cardNumList.Where(i => projectids.Contains(i.projectid))).DeepClone();
                foreach (var item in projectids)
                {
                    var sel = CardNumList.FirstOrDefault(i => i.projectid == item);
                    if (sel != null)
                    {
                        sel.IsSelected = true;
                    }
                }
            }
        }
        #endregion

        #region Command Functions
        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                return new RelayCommand(ActionOKCommand);
            }
        }
        private void ActionOKCommand()
        {
            var selectModel = CardNumList.ToList().FindAll(c => c.IsSelected);

            // A card valid through today still passes; only dates strictly before today are
            // rejected, and only the first such card is reported.
            var exists1 = selectModel.FirstOrDefault(c => c.validdate.Date < DateTime.Today.Date);
            if (exists1 != null)
            {
                CMessageBox.Show($"项目[{exists1.projectname}]\r\n有效期至[{exists1.validdate.ToString("yyyy-MM-dd")}]\r\n已过期");
                return;
            }

            // Consuming exactly the remaining count is allowed: with surplusNum 5, an inputnum of
            // 5 passes and 6 is rejected.
            var exits2 = selectModel.FirstOrDefault(c => c.inputnum > c.surplusNum);
            if (exits2 != null)
            {
                CMessageBox.Show($"项目[{exits2.projectname}]\r\n消费次数[{exits2.inputnum}]应小于剩余次数[{exits2.surplusNum}]");
                return;
            }

            // Each selected card becomes one Consumption carrying its input count; with nothing
            // selected the list is empty and the window still closes.
            ConsumptionsList = selectModel.Select(i => new Consumption() { cardno = i.cardno, count = i.inputnum, projectid = i.projectid, typeid = i.typeid, validdate = i.validdate }).ToList();

            this.BaseOKClose();
        }
        #endregion
    }

    /// <summary>
    /// Record of one card's requested use, filled in ActionOKCommand from the matching
    /// MemberCardNumDto.
    /// </summary>
    public class Consumption
    {
        public string cardno { get; set; }

        public decimal count { get; set; }

        public string projectid { get; set; }

        public string typeid { get; set; }

        public DateTime validdate { get; set; }
    }
}
