/*
 * Edits the price and discount of one room detail line and saves them through the room API. The
 * discount is shown on a 0–10 scale. TextChangedCommand keeps it in step with ActualPrice by
 * recomputing whichever of the two boxes the user is not typing in. OkCommand enforces the
 * cashier's minimum discount and then sends the discount scaled back up by ten together with the
 * price text. It addresses the line by onlyid for products (operation 1) or by billid otherwise,
 * and closes only when the call succeeds.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomDetailDiscountViewModel : BaseViewModel
    {
        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        private string m_DisplayName;
        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName
        {
            get { return m_DisplayName; }
            set
            {
                m_DisplayName = value;
                this.RaisePropertyChanged(() => this.DisplayName);
            }
        }

        /// <summary>
        /// 实际细节ID
        /// </summary>
        public RoomDetailsDto SelectroomDetailsDto { get; set; }

        /// <summary>
        /// Upper bound for ActualPrice. It must be set before ActualPrice is first assigned, as the
        /// constructor does, or any positive price would be reset to "0.00".
        /// </summary>
        private decimal _originalPrice;

        private string m_ActualPrice;
        /// <summary>
        /// 实际价格
        /// </summary>
        public string ActualPrice
        {
            get { return m_ActualPrice; }
            set
            {
                m_ActualPrice = value;
                // Text that doesn't parse, or a price above the original, is replaced by the
                // original price, e.g. original 100 and input 120 give "100.00". Lower and
                // negative values are kept.
                if (decimal.TryParse(value, out decimal dot))
                {
                    if (dot > _originalPrice)
                    {
                        m_ActualPrice = _originalPrice.ToString("#0.00");
                    }

                }
                else
                {
                    m_ActualPrice = _originalPrice.ToString("#0.00");
                }
                this.RaisePropertyChanged(() => this.ActualPrice);
            }
        }

        private string m_Discount;
        /// <summary>
        /// 折扣
        /// </summary>
        public string Discount
        {
            get { return m_Discount; }
            set
            {
                m_Discount = value;
                // Integers above 10 are clamped to "10". Decimal text such as "12.5" fails
                // int.TryParse and is kept unchanged, as is any non-numeric text.
                if (int.TryParse(value, out int dot))
                {
                    if (dot > 10)
                    {
                        m_Discount = "10";
                    }
                }
                this.RaisePropertyChanged(() => this.Discount);
            }
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        public ICommand TextChangedCommand
        {
            get
            {
                return new RelayCommand<TextBox>(ActionCalculateCommand);
            }
        }

        private int _operation;

        public RoomDetailDiscountViewModel(Action okclose, RoomDetailsDto selectroomDetailsDto, int operation)
        {
            SelectroomDetailsDto = selectroomDetailsDto;
            _originalPrice = selectroomDetailsDto.OriginalPrice;
            ActualPrice = selectroomDetailsDto.ActualPrice.ToString("#0.00");
            // The stored discount is divided by ten for display; OK multiplies it back by ten when
            // saving.
            Discount = (selectroomDetailsDto.Discount / 10).ToString();
            _OkcloseAction = okclose;
            _operation = operation;
            // Operation 1 labels the dialog for a product line; any other value labels it for a
            // project line.
            if (operation == 1)
            {
                DisplayName = "商品名称:";
            }
            else
            {
                DisplayName = "项目名称:";
            }
        }

        private decimal _actualPrice;
        /// <summary>
        /// 重新计算重点
        /// </summary>
        /// <param name="textBox"></param>
        private void ActionCalculateCommand(TextBox textBox)
        {
            // Dispatches on the sender's Name, so only boxes named "ActualPrice" or "DiscountRate"
            // trigger recalculation.
            switch (textBox.Name)
            {
                case "ActualPrice":
                    ////验证文本框焦点在该文本框上才重新计算折扣
                    if (textBox.IsFocused)
                    {
                        // The focus test stops the box that code just updated from recomputing the
                        // other one back. A zero original price skips the division. E.g. original
                        // 200 and price 150 give discount 7.5.
                        if (decimal.TryParse(ActualPrice, out decimal price) && SelectroomDetailsDto.OriginalPrice != 0)
                        {
                            ////实际折扣
                            decimal sszk = Math.Round(price / SelectroomDetailsDto.OriginalPrice * 10, 4);
                            Discount = sszk.ToString();
                        }
                    }
                    break;
                case "DiscountRate":
                    if (textBox.IsFocused)
                    {
                        if (decimal.TryParse(Discount, out decimal discountRate))
                        {
                            ////实际价格
                            decimal ssj = SelectroomDetailsDto.OriginalPrice * discountRate / 10;
                            // E.g. original 200 and discount 8 give 200 × 8 / 10 = "160.00"; the
                            // ActualPrice setter then caps the result at the original price.
                            ActualPrice = ssj.ToString("#0.00");
                        }
                    }
                    break;
            }
        }

        private void ActionOkCommand()
        {
            ////当前折扣=实际价格÷原价×10
            ////计算实际折扣验证是否小于最低折扣
            decimal ssdk = 0;
            // Unparseable discount text leaves 0, which fails the minimum check whenever the
            // cashier's minimum is above zero.
            decimal.TryParse(Discount, out ssdk);
            // dsc is the cashier's minimum as a percentage. Dividing it by ten puts it on the
            // dialog's 0–10 scale, e.g. 80 becomes 8.
            decimal zd = CommBusiness.systemParam.SysUserModel.dsc / 10;
            if (ssdk < zd)
            {
                Discount = zd.ToString();
                // Below the minimum, the dialog snaps to the minimum and writes the matching price
                // into the passed DTO, e.g. original 200 with dsc 80 gives 160. It then returns
                // without saving, so the user must confirm again.
                SelectroomDetailsDto.ActualPrice =  SelectroomDetailsDto.OriginalPrice * CommBusiness.systemParam.SysUserModel.dsc / 100;
                ActualPrice = SelectroomDetailsDto.ActualPrice.ToString("#0.00");
                CMessageBox.Show("当前收银员最低折扣" + CommBusiness.systemParam.SysUserModel.dsc.ToString() + "%", MessageType.Exclamation,"");
                return;
            }


            decimal.TryParse(Discount, out decimal dotDiscount);

            if (_operation == 1)
            {
                // The displayed discount goes back to the stored scale, e.g. 8.5 is sent as
                // "85.0". The price is sent as the ActualPrice text.
                BusinessResult result = apiRoomBusiness.UpdateProductAmt(
                    SelectroomDetailsDto.roomid,
                    SelectroomDetailsDto.onlyid,
                    (dotDiscount * 10).ToString(),
                    ActualPrice,
                    "",
                    SelectroomDetailsDto.handcardid);
                // On failure the message is shown and the dialog stays open for another try.
                if (result.Success)
                {
                    _OkcloseAction();
                    return;
                }
                CMessageBox.Show(result.Message, MessageType.Exclamation,"");
            }
            else
            {
                // Non-product lines are addressed by billid with an empty onlyid.
                BusinessResult result = apiRoomBusiness.UpdateProductAmt(
                    SelectroomDetailsDto.roomid,
                    "",
                    (dotDiscount * 10).ToString(),
                    ActualPrice,
                    SelectroomDetailsDto.billid,
                    SelectroomDetailsDto.handcardid);
                if (result.Success)
                {
                    _OkcloseAction();
                    return;

                }
                CMessageBox.Show(result.Message, MessageType.Exclamation,"");
            }
        }
    }
}
