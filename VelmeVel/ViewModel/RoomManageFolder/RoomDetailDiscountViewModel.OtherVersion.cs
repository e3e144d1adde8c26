/*
 * Edits the discount and actual price of one room detail line, keeping the two text fields in step
 * and saving them through the room API. The constructor copies the line's prices into the string
 * properties, whose setters clamp what is typed. TextChangedCommand derives one field from the
 * other, and OkCommand enforces the cashier's minimum discount before calling UpdateProductAmt and
 * then the close callback passed to the constructor.
 */
using System;
using System.Web;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using VelmeVel.CommControls.CMessageBox;
using Models.DtoModels;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using System.Runtime.Remoting.Contexts;
using System.Windows.Controls;
using ComBusinessLayer.BaseBusiness;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomDetailDiscountViewModel: BaseViewModel
    {

        public RoomDetailsDto SelectroomDetailsDto { get; set; }

        private string m_DisplayName;
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; RaisePropertyChanged(() => DisplayName); }
        }

        private string m_ActualPrice;
        public string ActualPrice
        {
            get { return m_ActualPrice; }
            set
            {
                m_ActualPrice = value;

                decimal actualprice;
                // An unparseable entry, including an empty box, and any price above the original
                // are both reset to the original price, e.g. original 50 and input "60" give
                // "50.00".
                if(decimal.TryParse(value,out actualprice))
                {
                    if(actualprice>_originalPrice)
                    {
                        m_ActualPrice = _originalPrice.ToString("#0.00");
                    }
                }
                else
                {
                    m_ActualPrice = _originalPrice.ToString("#0.00");
                }

                RaisePropertyChanged(() => ActualPrice);
            }
        }

        private string m_Discount;
        public string Discount {
            get { return m_Discount; }
            set
            {
                m_Discount = value;

                int discount;
                // Only whole numbers above 100 are capped, so "150" becomes "100", while a decimal
                // such as "120.5" fails int.TryParse and is kept as typed.
                if(int.TryParse(value,out discount)&& discount>100)
                {
                    m_Discount = "100";
                }
               
                RaisePropertyChanged(() => Discount);
            }
        }

        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        public ICommand TextChangedCommand
        {
            get { return new RelayCommand<TextBox>(ActionCalculateCommand); }
        }

        IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        public RoomDetailDiscountViewModel(Action okclose, RoomDetailsDto selectroomDetailsDto,int operation)
        {
            SelectroomDetailsDto = selectroomDetailsDto;
            // _originalPrice must be set before ActualPrice because the ActualPrice setter
            // compares against it; left at 0, any positive price would be clamped to "0.00".
            _originalPrice = selectroomDetailsDto.OriginalPrice;
            ActualPrice = selectroomDetailsDto.ActualPrice.ToString("#0.00");
            Discount = selectroomDetailsDto.Discount.ToString();
            _OkcloseAction = okclose;
            _operation = operation;

            // Operation 1 shows the product label and any other value the other label; the same
            // value picks which save call ActionOkCommand makes.
            if(operation==1)
            {
                DisplayName = "商品名称:";
            }
            else
            {
                DisplayName = "项目名称:";
            }
        }

        private decimal _originalPrice;
        private int _operation;
        private decimal _actualPrice;
        private void ActionCalculateCommand(TextBox textBox)
        {
            var curname = textBox.Name;
           
            switch (curname)
            {
                case "ActualPrice":

                    // Both boxes raise TextChanged, including when the other branch sets them in
                    // code; acting only for the focused box keeps the two fields from
                    // recalculating each other back and forth.
                    if(!textBox.IsFocused)
                    {
                        break;
                    }

                    decimal actualprice;
                    if (!decimal.TryParse(ActualPrice, out actualprice))
                    {
                        break;
                    }

                    // A zero original price would divide by zero, so no discount is derived.
                    if (SelectroomDetailsDto.OriginalPrice == 0)
                    {
                        break;
                    }

                    // Discount is the price as a percentage of the original, e.g. 150 of 200 gives
                    // 75.
                    decimal discount1 = Math.Round(actualprice / SelectroomDetailsDto.OriginalPrice*100,4);
                    Discount = discount1.ToString();                
                    break;
                case "DiscountRate":

                    if (!textBox.IsFocused)
                    {
                        break;
                    }

                    decimal discount;
                    if (!decimal.TryParse(Discount, out discount))
                    {
                        break;
                    }

                    // The reverse step, e.g. original 200 at 80 gives "160.00"; a discount above
                    // 100 gives a price above the original, which the ActualPrice setter clamps
                    // back to the original.
                    decimal actualprice1 = SelectroomDetailsDto.OriginalPrice * discount / (decimal)100;
                    ActualPrice = actualprice1.ToString("#0.00");

                 

                    break;
            }
          
        }

        private void ActionOkCommand()
        {
            decimal discount;
            // An unparseable discount leaves 0, which falls below any positive minimum.
            decimal.TryParse(Discount, out discount);
            // Below the cashier's minimum dsc the fields are reset to that minimum and nothing is
            // saved, e.g. minimum 80 on an original 200 sets the discount to 80 and the price to
            // 160.00; the price is also written onto SelectroomDetailsDto itself.
            if (discount < CommBusiness.systemParam.SysUserModel.dsc)
            {
                Discount = CommBusiness.systemParam.SysUserModel.dsc.ToString();
                SelectroomDetailsDto.ActualPrice = SelectroomDetailsDto.OriginalPrice* CommBusiness.systemParam.SysUserModel.dsc / 100;
                ActualPrice = SelectroomDetailsDto.ActualPrice.ToString("#0.00");
                CMessageBox.Show("当前收银员最低折扣" + CommBusiness.systemParam.SysUserModel.dsc.ToString() + "%");
                return;
            }

            if(_operation==1)
            {
                // A product line is saved by its room id and onlyid; on failure the message is
                // shown and the dialog stays open.
                BusinessResult busunessResult =   apiRoomBusiness.UpdateProductAmt(SelectroomDetailsDto.roomid, SelectroomDetailsDto.onlyid, Discount, ActualPrice);
                if(busunessResult.Success)
                {
                    _OkcloseAction();
                }
                else
                {
                    CMessageBox.Show(busunessResult.Message);
                }
            }
            else
            {
                // Other operations send an empty line id and the line's billid instead.
                BusinessResult busunessResult = apiRoomBusiness.UpdateProductAmt(SelectroomDetailsDto.roomid, "", Discount, ActualPrice,SelectroomDetailsDto.billid);
                if (busunessResult.Success)
                {
                    _OkcloseAction();
                }
                else
                {
                    CMessageBox.Show(busunessResult.Message);
                }
            }
            


        }

    }
}
