/*
 * Print settings control that, outside the designer, builds a preview receipt when created and
 * again whenever the preview button is clicked. PrnPreview reads the configured print word width
 * and assembles a sample sale in memory with two project lines, one product line and one cash
 * payment, plus fixed discount, rounding and total amounts. Any exception along the way, such as
 * an unparsable width, is written to the log instead of being thrown, so a bad print setting never
 * stops the control from loading.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModel.SetManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using SeviceLayer;
using StyleCommon.BaseControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// SetPrintControl.xaml 的交互逻辑
    /// </summary>
    public partial class SetPrintControl : BaseUserControl
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this business object is created
        /// even in the designer, where the constructor returns early.
        /// </summary>
        private IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        public SetPrintControl()
        {
            InitializeComponent();
            // Returning here in the designer skips PrnPreview, which reads
            // CommBusiness.sysPrnParam, a runtime setting.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            PrnPreview();
        }

        private void cbbPrinterModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        void PrnPreview()
        {
            try
            {
                // int.Parse throws on a null or non-numeric PrnWordWidth; the catch below logs it
                // and no sample sale is built.
                int prnWordWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
                // Requests one ticket and marks it as a pre-print.
                PrnSendModelDto prnSendModelDto = new PrnSendModelDto()
                {
                    PrnTicketNums = 1,
                    TicketPrePrint = true
                };
                t_sale_masterDto sale = new t_sale_masterDto()
                {
                    machno = "001",
                    cashname = "1001",
                    billno = "JZD2022071500001",
                    SaleProjectDtos = new List<t_sale_projectDto>(),
                };

                t_vip_infoDto vipInfo = new t_vip_infoDto()
                {
                    name = "张三",
                    mobile = "1234567890123",
                    nowmoney = 356.6M,
                    nowpoint = 11683
                };

                // The sample values fit discount read as a percent of rprice: 160 at 100 gives
                // price 160, and 200 at 80 gives 160 in the second line.
                t_sale_projectDto saleProjectDto = new t_sale_projectDto()
                {
                    projectname = "皇室足底按摩",
                    qty = 1,
                    rprice = 160,
                    discount = 100,
                    price = 160,
                    roomname = "1001",
                    tname = "1001（点）"
                };
                sale.SaleProjectDtos.Add(saleProjectDto);
                saleProjectDto = new t_sale_projectDto()
                {
                    projectname = "泰式按摩",
                    qty = 1,
                    rprice = 200,
                    discount = 80,
                    price = 160,
                    roomname = "1001",
                    tname = "1003（点）"
                };
                sale.SaleProjectDtos.Add(saleProjectDto);
                sale.SaleProductDtos = new List<t_sale_productDto>();
                t_sale_productDto saleProductDto = new t_sale_productDto()
                {
                    productname = "可口可乐",
                    qty = 1,
                    sellprice = 10,
                    discount = 100,
                    price = 10
                };
                sale.SaleProductDtos.Add(saleProductDto);
                sale.SalePaywayDtos = new List<t_sale_paywayDto>();
                t_sale_paywayDto saleWayDto = new t_sale_paywayDto()
                {
                    payname = "现金",
                    payamt = 320,
                };
                sale.SalePaywayDtos.Add(saleWayDto);
                // The totals are set directly here and are not computed from the lines above.
                sale.discountamt = 40;
                sale.roundamt = 10;
                sale.amt = 607;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                Log4NetService.NotesToFile("生成预览小票信息异常:" + ex.Message);
            }
        }

        private void PrnPreview_click(object sender, RoutedEventArgs e)
        {
            // The button runs the same routine again, so a changed print setting shows in the next
            // preview.
            PrnPreview();
        }

        private void cbbTabModelName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #region   集团版本选择分中心
        private void RepList_Change(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
