/*
 * Checks a gift voucher number against the current room booking lines and, if every rule passes,
 * tags the lines the voucher applies to and closes the dialog. On OK the voucher is fetched from
 * the promotion web API, then tested in turn for use-scope conflicts, product or project match,
 * minimum spend and, when required, a check code; the first failed test shows a message and stops.
 * Because all tests run before any line is changed, a rejected voucher leaves RoomDetailsList
 * untouched.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer.WXPayManage;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    public class PayGiftCertificateViewModel : BaseViewModel
    {

        public PayGiftCertificateViewModel(ObservableCollection<RoomDetailsDto> roomDetailsList, decimal totalAmount)
        {
            this.RoomDetailsList = roomDetailsList;
            // Used only for the minimum-spend test against the voucher's minamt.
            this._totalAmount = totalAmount;
        }
        #region 字段 和 属性
        private IApiPromotionBusiness apiPromotionBusiness = new ApiPromotionBusiness();
        private string m_Fno;
        public string Fno
        {
            get { return m_Fno; }
            set
            {
                m_Fno = value;
                RaisePropertyChanged("Fno");
            }
        }
        private string m_Checksum;
        public string Checksum
        {
            get { return m_Checksum; }
            set
            {
                m_Checksum = value;
                RaisePropertyChanged("Checksum");
            }
        }
        /// <summary>
        /// 订房详情列表
        /// </summary>
        public ObservableCollection<RoomDetailsDto> RoomDetailsList { get; set; }
        /// <summary>
        /// Set from the fetched voucher before the scope and amount checks, so it holds the last
        /// voucher looked up even when that voucher was then rejected.
        /// </summary>
        public ApiGiftCertificateDto apiGiftCertificateDto
        {get;set;}
        //订单总金额
        private decimal _totalAmount = 0;
        #endregion
        #region 命令
        public ICommand OKCommand { get { return new RelayCommand(ActionOKCommand); } }
        #endregion

        #region 命令方法

        private void ActionOKCommand()
        {
            if (string.IsNullOrWhiteSpace(Fno))
            {
                CMessageBox.Show("请输入券号");
                return;
            }
            var result = apiPromotionBusiness.GetGiftCetificate(Fno);
            if (!result.Success)
            {

                CMessageBox.Show(result.Message);
                return;

            }
            var data = (result.Data as ApiGiftCertificateDto);
            apiGiftCertificateDto = data;
            // A ROOM line in the booking refuses a voucher whose usescope2 is 0, and a FANNEW line
            // refuses one whose usescope1 is 0; both show the same message.
            if (RoomDetailsList.Any(i => i.bxxpxxflag == (int)BoosType.ROOM) && data.usescope2 == 0)
            {
                CMessageBox.Show("此券不能和满减优惠同享");
                return;
            }
            if (RoomDetailsList.Any(i => i.bxxpxxflag == (int)BoosType.FANNEW) && data.usescope1 == 0)
            {
                CMessageBox.Show("此券不能和满减优惠同享");
                return;
            }
                int no = 0;
            // Collects the lines the voucher applies to, with no counting them; a line that
            // matches both a product and a project is added and counted twice.
            var matched = new List<RoomDetailsDto>();
            //比较酒店商品
            if (data.productlist != null && data.productlist.Count > 0)
            {
                foreach (var item in RoomDetailsList)
                {
                    if(data.productlist.Any(i=>i.productid == item.productId))
                    {
                        matched.Add(item);
                        no++;
                       
                    }
                }
            }
            //比较酒店方案
            if (data.projectlist != null && data.projectlist.Count > 0)
            {
                foreach (var item in RoomDetailsList)
                {
                    if (data.projectlist.Any(i => i.projectid == item.projectId))
                    {
                        matched.Add(item);
                        no++;
                    }
                }
            }
          
            // A voucher listing products or projects is refused when no line matches; one with
            // neither list is unrestricted.
            if (no == 0 && ((data.projectlist != null && data.projectlist.Count > 0) || (data.productlist != null && data.productlist.Count > 0)))
            {
                CMessageBox.Show("礼券不满足折扣");
                return;
            }

            // Minimum spend: with minamt 200 and a total of 150 the voucher is refused, while
            // equal amounts pass.
            if(data.minamt>_totalAmount)
            {
                CMessageBox.Show("礼券不满足折扣");
                return;
            }

            // A check code is needed only when checking is 1; the entered Checksum must then equal
            // the voucher's secret exactly, case and spaces included.
            if (data.checking == 1 && string.IsNullOrWhiteSpace(Checksum))
            {
                CMessageBox.Show("请输入校验码");
                return;
            }
            if (data.checking == 1 && data.secret != Checksum)
            {
                CMessageBox.Show("校验码不正确请重新输入");
                return;
            }

            // Tags each matched line with the voucher id; a voucher with no product or project
            // list matches nothing, so no line is tagged.
            foreach (var item in matched)
            {
                item.mpptflag = 1;
                item.mpptbillid = data.fid;
            }
            this._OkcloseAction();
        }




        #endregion
    }
}
