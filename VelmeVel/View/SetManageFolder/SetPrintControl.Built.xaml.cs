/*
 * Renders an on-screen receipt preview using the current print settings. PrnPreview builds a fixed
 * sample sale with two services, one product and one cash payment, plus a sample member. It passes
 * these with CommBusiness.sysPrnParam to the print business object, which returns the ticket as
 * lines, and then draws each line as a TextBlock in PnlPrnView. The preview runs once on
 * construction, outside the designer, and again on each click of the preview button, so changed
 * print parameters show on the next refresh.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using Models.PrintModels;
using SeviceLayer;
using StyleCommon.BaseControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// SetPrintControl.xaml 的交互逻辑
    /// </summary>
    public partial class SetPrintControl : BaseUserControl
    {
        private IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        public SetPrintControl()
        {
            this.InitializeComponent();
            // In the designer the constructor stops after loading XAML, so no business call or
            // preview happens there.
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }
            PrnPreview();
        }

        private void cbbPrinterModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// 小票预览
        /// </summary>
        private void PrnPreview()
        {
            // Everything is inside this try. A non-numeric PrnWordWidth or a failure in ticket
            // generation is only logged, and because that happens before the panel is cleared, the
            // previous preview stays on screen.
            try
            {
                //小票纸张宽度
                int iPaperWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
                //查询参数
                PrnSendModelDto prnSendModelDto = new PrnSendModelDto();
                // The send options ask for one ticket and set TicketPrePrint. PrnByUserRep is left
                // at the DTO's starting value, and it decides the font sizing below.
                prnSendModelDto.PrnTicketNums = 1;
                prnSendModelDto.TicketPrePrint = true;

                // Sample data only, so every preview shows the same bill and only the print
                // settings change the result.
                t_sale_masterDto t_Sale_MasterDto = new t_sale_masterDto();
                t_vip_infoDto t_Vip_Info = new t_vip_infoDto();
                t_Vip_Info.name = "张三";
                t_Vip_Info.mobile = "1234567890123";
                t_Vip_Info.nowmoney = 356.6M;
                t_Vip_Info.nowpoint = 11683;
                t_Sale_MasterDto.machno = "001";
                t_Sale_MasterDto.cashname = "1001";
                t_Sale_MasterDto.billno = "JZD2022071500001";
                t_Sale_MasterDto.SaleProjectDtos = new List<t_sale_projectDto>();
                t_sale_projectDto t_Sale_Project = new t_sale_projectDto();
                t_Sale_Project.projectname = "皇室足底按摩";
                t_Sale_Project.qty = 1;
                t_Sale_Project.rprice = 160;
                t_Sale_Project.discount = 100;
                t_Sale_Project.price = 160;
                t_Sale_Project.roomname = "1001";
                t_Sale_Project.tname = "1001（点）";
                t_Sale_MasterDto.SaleProjectDtos.Add(t_Sale_Project);
                t_Sale_Project = new t_sale_projectDto();
                t_Sale_Project.projectname = "泰式按摩";
                t_Sale_Project.qty = 1;
                t_Sale_Project.rprice = 200;
                t_Sale_Project.discount = 80;
                t_Sale_Project.price = 160;
                t_Sale_Project.roomname = "1001";
                t_Sale_Project.tname = "1003（点）";
                t_Sale_MasterDto.SaleProjectDtos.Add(t_Sale_Project);
                t_Sale_MasterDto.SaleProductDtos = new List<t_sale_productDto>();
                t_sale_productDto t_Sale_Product = new t_sale_productDto();
                t_Sale_Product.productname = "可口可乐";
                t_Sale_Product.qty = 1;
                t_Sale_Product.sellprice = 10;
                t_Sale_Product.discount = 100;
                t_Sale_Product.price = 10;
                t_Sale_MasterDto.SaleProductDtos.Add(t_Sale_Product);
                t_Sale_MasterDto.SalePaywayDtos = new List<t_sale_paywayDto>();
                t_sale_paywayDto t_Sale_PayWay = new t_sale_paywayDto();
                t_Sale_PayWay.payname = "现金";
                t_Sale_PayWay.payamt = 320;
                t_Sale_MasterDto.SalePaywayDtos.Add(t_Sale_PayWay);
                t_Sale_MasterDto.discountamt = 40;
                t_Sale_MasterDto.roundamt = 10;
                // The totals are fixed sample numbers and are not computed from the items.
                // PrnPreviewTickInfo then turns the sale, member, print parameters and send
                // options into the lines to show.
                t_Sale_MasterDto.amt = 607;

                //生成小票信息
                List<PrnTicketInfo> lstTicketInfo = prnModelBusiness.PrnPreviewTickInfo(t_Sale_MasterDto, t_Vip_Info, CommBusiness.sysPrnParam, prnSendModelDto);

                //小票打印参数定义
                if (System.Windows.Forms.Screen.AllScreens[0].Bounds.Width >= 1030)
                {
                    // The width of the first screen picks the preview column: 1030 pixels or wider
                    // gives 600 px, and anything narrower gives 252 px. The same test scales the
                    // fonts below.
                    GrdTicketInfo.ColumnDefinitions[2].Width = new GridLength(600, GridUnitType.Pixel);
                }
                else
                {
                    GrdTicketInfo.ColumnDefinitions[2].Width = new GridLength(252, GridUnitType.Pixel);
                }
                string strPrinterName = "";
                Font PrnInFont = new Font("宋体", 9f, System.Drawing.FontStyle.Bold);
                SolidBrush PrnInBrush = new SolidBrush(System.Drawing.Color.Black);

                //显示小票
                if (PnlPrnView != null)
                {
                    // The panel is cleared first so a repeated preview replaces the old lines
                    // instead of appending to them.
                    PnlPrnView.Children.Clear();
                    foreach (PrnTicketInfo model in lstTicketInfo)
                    {
                        TextBlock text = new TextBlock();
                        text.FontFamily = new System.Windows.Media.FontFamily("宋体");
                        // An iSolid of 1 means bold; any other value gives normal weight.
                        if (model.iSolid == 1)
                        {
                            text.FontWeight = FontWeights.Bold;
                        }
                        else
                        {
                            text.FontWeight = FontWeights.Normal;
                        }
                        // With PrnByUserRep the line's own font number is used and doubled on a
                        // wide screen. For example, an iPrnFontNo of 12 shows at 24 on a
                        // 1920-pixel screen and at 12 on a 1024-pixel one.
                        if (prnSendModelDto.PrnByUserRep)
                        {
                            if (System.Windows.Forms.Screen.AllScreens[0].Bounds.Width >= 1030)
                            {
                                text.FontSize = 2 * (double)model.iPrnFontNo;
                            }
                            else
                            {
                                text.FontSize = (double)model.iPrnFontNo;
                            }
                        }
                        else
                        {
                            // Otherwise sizes are fixed: a font number of 15 or more shows at 30.
                            // Smaller numbers show at 18 on a wide screen or 9 on a narrow one, so
                            // 10 gives 18 at 1280 pixels.
                            if (model.iPrnFontNo >= 15)
                            {
                                text.FontSize = 30;
                            }
                            else if (System.Windows.Forms.Screen.AllScreens[0].Bounds.Width >= 1030)
                            {
                                text.FontSize = 18;
                            }
                            else
                            {
                                text.FontSize = 9;
                            }
                        }
                        string str = model.sPrnLineStr;
                        text.Text = str;
                        PnlPrnView.Children.Add(text);
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the message is logged and nothing is rethrown, so a failed preview does not
                // break the hosting page.
                Log4NetService.NotesToFile("生成预览小票信息异常:" + ex.Message);
            }

        }

        private void PrnPreview_click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the preview from scratch with the current print parameters.
            PrnPreview();
        }
    }
}
