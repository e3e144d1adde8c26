/*
 * Lets the cashier pick a promotion scheme, optionally after looking up a member by phone or card
 * number to unlock member-only schemes. The full list passed in is kept in _promotionDtos, and the
 * shown list is rebuilt from it each time: schemes with salebound 0 or 2 for everyone, plus, once
 * a usable member is found, salebound 1 schemes for all member types (viptypeid "0") or for the
 * member's typeid. GetMember resolves the code to one member, asking the cashier to choose when
 * several match, and the member search then rejects stopped, lost and void cards. OK requires a
 * selected scheme.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer.WXPayManage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    public class PayPromotionViewModel : BaseViewModel
    {
        private IMemberBusiness memberBusiness = new MemberBusiness();

        private IParamBusiness paramBusiness = new ParamBusiness();
        public PayPromotionViewModel(List<PromotionDto> promotionDtos)
        {
            this._promotionDtos = promotionDtos;
            // The first general scheme is preselected and flagged; with none, SelectPromotion
            // stays null and OK will refuse to close.
            PromotionList = promotionDtos.Where(i => i.salebound == 0 || i.salebound == 2).ToObservableCollection();
            if (PromotionList != null && PromotionList.Count > 0)
            {
                this.SelectPromotion = PromotionList.FirstOrDefault();
                SelectPromotion.IsSelected = true;

            }


        }
        #region 字段 和 属性
        /// <summary>
        /// 促销方案
        /// </summary>
        private ObservableCollection<PromotionDto> m_PromotionList;
        public ObservableCollection<PromotionDto> PromotionList
        {
            get { return m_PromotionList; }
            set
            {
                m_PromotionList = value;
                RaisePropertyChanged("PromotionList");
            }
        }



        private PromotionDto m_SelectPromotion;
        public PromotionDto SelectPromotion
        {
            get { return m_SelectPromotion; }
            set
            {
                m_SelectPromotion = value;
                RaisePropertyChanged("SelectPromotion");
            }
        }



        private string m_InputCode;
        public string InputCode
        {
            get { return m_InputCode; }
            set
            {
                m_InputCode = value;
                RaisePropertyChanged("InputCode");
            }
        }

        private t_vip_infoDto m_Member;
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                RaisePropertyChanged(() => this.Member);
            }
        }

        #endregion
        #region 命令
        public ICommand OKCommand { get { return new RelayCommand(ActionOKCommand); } }
        /// <summary>
        /// 会员搜索
        /// </summary>
        public ICommand MemberSearchCommand { get { return new RelayCommand(ActionMemberSearchCommand); } }
        #endregion

        #region 命令方法
        private List<PromotionDto> _promotionDtos;
        private void ActionMemberSearchCommand()
        {

            if (string.IsNullOrWhiteSpace(InputCode))
            {
                CMessageBox.Show("请输入手机号或者卡号查询");
                return;
            }

            this.GetMember(InputCode);
            // GetMember leaves Member unchanged when it fails or the cashier cancels.
            if (Member != null)
            {

                // Stopped, lost and void cards clear Member and reduce the promotion list to the
                // general promotions.
                if (Member.cardstatus == (int)MemberStatus.Deny || Member.cardstatus == (int)MemberStatus.Loss || Member.cardstatus == (int)MemberStatus.Remove)
                {
                    // Runs before the per-status message, so the list is already narrowed when
                    // Member is cleared.
                    ResetToGeneralPromotions();
                }
                if (Member.cardstatus == (int)MemberStatus.Deny)
                {
                    CMessageBox.Show("当前会员已经停用,无法使用");
                    Member = null;
                    return;
                }
                if (Member.cardstatus == (int)MemberStatus.Loss)
                {
                    CMessageBox.Show("当前会员已经挂失,无法使用");
                    Member = null;

                    return;
                }
                if (Member.cardstatus == (int)MemberStatus.Remove)
                {
                    CMessageBox.Show("当前会员已经作废,无法使用");
                    Member = null;
                    return;
                }
                // Rebuilds from the full list rather than adding to PromotionList, so repeated
                // searches do not stack schemes; a member of type "5" gets the general schemes
                // plus salebound 1 schemes whose viptypeid is "0" or "5". SelectPromotion is not
                // cleared here.
                var list=_promotionDtos.Where(i => i.salebound == 0 || i.salebound == 2).ToList();
                var list1 = _promotionDtos.Where(i => i.salebound == 1 && (i.viptypeid=="0"|| i.viptypeid == Member.typeid)).ToList();
                if(list1!=null&&list1.Count>0)
                {
                    list.AddRange(list1);
                }
                this.PromotionList = list.ToObservableCollection();
            }
        }

        private void ResetToGeneralPromotions()
        {
            // The filter returns the same PromotionDto objects held in _promotionDtos, so a
            // selected general scheme is still found by Contains and stays selected; a member-only
            // one is unflagged and cleared.
            this.PromotionList = _promotionDtos.Where(i => i.salebound == 0 || i.salebound == 2).ToObservableCollection();
            if (SelectPromotion != null && !PromotionList.Contains(SelectPromotion))
            {
                SelectPromotion.IsSelected = false;
                SelectPromotion = null;
            }
        }

        private void ActionOKCommand()
        {
            // Only a selection is required; the member search is optional.
            if (SelectPromotion == null)
            {
                CMessageBox.Show("请选择促销方案");
                return;
            }
            this._OkcloseAction();
        }


        /// <summary>
        /// 会员搜索操作
        /// </summary>
        /// <param name="code"></param>
        /// <param name="accurately"></param>
        /// <returns>1:成功  -1 失败 -2 未找到会员</returns>
        public int GetMember(string code, bool newMember = false, bool accurately = true)
        {
            bool bol = false;
            string vipno = "";
            // Anything from the first "&" on is dropped, so "A100&7" becomes "A100"; a "&" at
            // index 0 is kept.
            if (code.IndexOf("&") > 0)
            {
                code = code.Substring(0, code.IndexOf("&"));
            }

            // The exact lookup runs only when online and accurate matching is asked for; it
            // replaces the code with a vipid and fills vipno, and bol is set so GetMemberList
            // receives true with these resolved values.
            if (accurately && ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                var VIPByCodeAccurately = memberBusiness.QueryVIPByCodeAccurately<t_vip_infoDto>(code);
                if (VIPByCodeAccurately != null && VIPByCodeAccurately.Count() > 0)
                {
                    if (VIPByCodeAccurately.Count() > 1)
                    {
                        bool selected = false;
                        var ParamDto = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag);
                        // When the MemberSelectStatusFlag parameter is "1" and exactly one match
                        // has a Normal card, that member is taken without asking; otherwise the
                        // selection dialog is shown.
                        if (ParamDto != null && ParamDto.value == "1")
                        {
                            if (VIPByCodeAccurately.Where(c => c.cardstatus == (int)MemberStatus.Normal).Count() == 1)
                            {
                                var numVip = VIPByCodeAccurately.Where(c => c.cardstatus == (int)MemberStatus.Normal).First();
                                code = numVip.vipid;
                                vipno = numVip.vipno;
                                selected = true;
                            }
                        }
                        if (!selected)
                        {
                            var msv = new MemberSelectView(VIPByCodeAccurately, code);
                            msv.Owner = OwnerWindow;
                            bool? dr = msv.ShowDialog();
                            // A cancelled dialog, or one closed with no member chosen, ends the
                            // search with -1.
                            if (dr == false) { return -1; }
                            var msvm = msv.DataContext as MemberSelectViewModel;
                            if (msvm != null && msvm.CurrentMember == null)
                                return -1;
                            if (msvm != null)
                            {
                                code = msvm.CurrentMember.vipid;
                                vipno = msvm.CurrentMember.vipno;
                            }
                        }
                    }
                    else
                    {
                        code = VIPByCodeAccurately[0].vipid;
                        vipno = VIPByCodeAccurately[0].vipno;
                    }

                    bol = true;

                }
            }




            // A failed call shows the server message and returns -1 with Member unchanged.
            var webResult = memberBusiness.GetMemberList(code, "1", "50", accurately, bol, vipno);
            if (!webResult.Success)
            {
                CMessageBox.Show(webResult.Message);
                return -1;
            }
            var lstVip = webResult.Data as List<t_vip_infoDto>;
            if (lstVip.Count <= 0)
            {
                // With no match, a caller that asked for newMember while online gets -2 and no
                // message; otherwise a warning is shown and -1 returned.
                if (newMember && CommBusiness.systemParam.IsOnline) { return -2; }
                CMessageBox.Show(Constants.MemberEmptyWarning);
                return -1;
            }
            else if (lstVip.Count > 1)
            {

                var ParamDto = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberSelectStatusFlag);
                // Same one-Normal-card shortcut as above, then the selection dialog; if it closes
                // without a false result but no member was chosen, Member is kept and 1 is still
                // returned.
                if (ParamDto != null && ParamDto.value == "1")
                {
                    if (lstVip.Where(c => c.cardstatus == (int)MemberStatus.Normal).Count() == 1)
                    {
                        Member = lstVip.Where(c => c.cardstatus == (int)MemberStatus.Normal).First();
                        return 1;
                    }
                }
                var msv = new MemberSelectView(lstVip, code);
                msv.Owner = OwnerWindow;
                bool? dr = msv.ShowDialog();
                if (dr == false) { return -1; }

                var msvm = msv.DataContext as MemberSelectViewModel;
                if (msvm.CurrentMember != null)
                    Member = msvm.CurrentMember;
            }
            else { Member = lstVip[0]; }

            return 1;
        }
        #endregion
    }
}
