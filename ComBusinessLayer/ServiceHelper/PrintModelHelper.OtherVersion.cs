/*
 * Builds lists of PrnTicketInfo lines for two receipts: a technician dispatch slip and a
 * scan-to-order product slip. Each entry holds one line of text plus its font number, underline,
 * iSolid and height-multiplier settings. Entries are appended in print order, so the list order is
 * the page order. GetItemLen and GetItemLen1 turn a printer's configured character width and a
 * font number into a character count, and SplitStrByLen wraps long text into padded pieces of that
 * size. Printer settings come from the static CommBusiness.sysPrnParam or, for parts of the order
 * slip, from the PrinterParamDto passed in.
 */
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ComBusinessLayer.ServiceHelper
{
    /// <summary>
    /// Holds no fields; every method works only from its arguments and the static settings on
    /// CommBusiness.
    /// </summary>
    public class PrintModelHelper

    {
        /// <summary>
        /// 技师派工,单据打印
        /// </summary>
        /// <param name="projectRelatedTechnician"></param>
        /// <param name="roomName"></param>
        /// <returns></returns>
        public List<Models.PrintModels.PrnTicketInfo> DispatchTickInfo(ProjectRelatedTechnicianDto projectRelatedTechnician,string roomName,string TechnicianName)
        {
            // Produces the dispatch slip top to bottom: store name and title centred at font 12,
            // then a dash rule. Next come room, optional bed and hand card, project, technician,
            // clock mode, dispatch time, remark, operation time and operator, all at font 8. A
            // closing dash rule ends the slip.
            List<Models.PrintModels.PrnTicketInfo> ticketInfo = new List<Models.PrintModels.PrnTicketInfo>();
            Models.PrintModels.PrnTicketInfo prnTicketInfo = new Models.PrintModels.PrnTicketInfo();

            // int.Parse throws when the configured width is not a whole number, so a bad setting
            // stops the slip before any line is built.
            int PrnBillWidth = int.Parse(ComBusinessLayer.BaseBusiness.CommBusiness.sysPrnParam.PrnWordWidth);   //报表打印宽度

            // Usable width in characters for font 12. For example, a driver printer not on USB
            // that is 32 wide gives 32*8/12 = 21 by integer division, while any other printer
            // keeps all 32.
            int iLen = GetItemLen(PrnBillWidth, 12, false); //12为打印的字体编号

            // The store name is centred within iLen using spaces as fill.
            prnTicketInfo.sPrnLineStr = Models.Extensions.StringExtensions.SubStringByCharCenter(ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.StoreInfo.name, iLen, " ");//门店名称
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 12;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;//放大倍数
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            prnTicketInfo.sPrnLineStr = Models.Extensions.StringExtensions.SubStringByCharCenter("派工小票", iLen, " ");
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 12;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            // With an empty string as input, the rule is filled out with '-' to the full
            // configured width rather than iLen, matching the font 8 used for the body lines.
            prnTicketInfo.sPrnLineStr = Models.Extensions.StringExtensions.SubStringByCharRight("", PrnBillWidth, "-");
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            prnTicketInfo.sPrnLineStr = "房间号：" + roomName;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            //床位不为空就显示
            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            // The bed is read by reflection through a public property called name, so any object
            // carrying that property works. If the property is missing, the line prints only its
            // label. With no bed selected, the object created just above is never added, and no
            // bed line appears.
            if (projectRelatedTechnician.Selectbed != null)
            {
                prnTicketInfo.sPrnLineStr = "床位号：" + projectRelatedTechnician?.Selectbed?.GetType()?.GetProperty("name")?.GetValue(projectRelatedTechnician?.Selectbed)?.ToString();
                prnTicketInfo.iUnderLine = 0;
                prnTicketInfo.iPrnFontNo = 8;
                prnTicketInfo.iSolid = 0;
                prnTicketInfo.iHeigtTimes = 0;
                ticketInfo.Add(prnTicketInfo);

            }

            // The hand card line is printed only when a card is selected, and it gets its own new
            // entry.
            if (projectRelatedTechnician.SelectHandCard != null)
            {
                prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
                prnTicketInfo.sPrnLineStr = "手牌号：" + projectRelatedTechnician.SelectHandCard.handcardno;
                prnTicketInfo.iUnderLine = 0;
                prnTicketInfo.iPrnFontNo = 8;
                prnTicketInfo.iSolid = 0;
                prnTicketInfo.iHeigtTimes = 0;
                ticketInfo.Add(prnTicketInfo);
            }
            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            prnTicketInfo.sPrnLineStr = "项目：" + projectRelatedTechnician.ProjectName;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();

            // An explicit TechnicianName takes priority. Otherwise the displayname property of
            // SelectTechnician is read by reflection, and a missing value prints the bare label.
            if (!string.IsNullOrWhiteSpace(TechnicianName))
            {
                prnTicketInfo.sPrnLineStr = "技师：" + TechnicianName;
            }
            else
            {
                prnTicketInfo.sPrnLineStr = "技师：" + projectRelatedTechnician?.SelectTechnician?.GetType()?.GetProperty("displayname")?.GetValue(projectRelatedTechnician?.SelectTechnician)?.ToString();
            }

            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);


            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();

            string clockWay = string.Empty;
            // Maps the clock mode to its label. A value outside these five cases leaves clockWay
            // empty, so only the label prints.
            switch (projectRelatedTechnician.SelectClockWay)
            {
                case ClockWayEnum.轮钟:
                    clockWay = "轮钟";
                    break;
                case ClockWayEnum.选钟:
                    clockWay = "选钟";
                    break;
                case ClockWayEnum.点钟:
                    clockWay = "点钟";
                    break;
                case ClockWayEnum.Call钟:
                    clockWay = "Call钟";
                    break;
                case ClockWayEnum.加钟:
                    clockWay = "加钟";
                    break;
            }
            prnTicketInfo.sPrnLineStr = "上钟方式：" + clockWay;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            // The dispatch time is taken from the clock when the slip is built, not from the
            // dispatch record.
            prnTicketInfo.sPrnLineStr = "派工时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            prnTicketInfo.sPrnLineStr = "备注：" + projectRelatedTechnician.Remarks;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            prnTicketInfo.sPrnLineStr = "操作日期：" + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            // The operator name is read from the SysUserModel held in CommBusiness.systemParam.
            prnTicketInfo.sPrnLineStr = "操作人：" + ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.SysUserModel.name;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            prnTicketInfo.sPrnLineStr = Models.Extensions.StringExtensions.SubStringByCharRight("", PrnBillWidth, "-");//分割线
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 8;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 0;
            ticketInfo.Add(prnTicketInfo);

            return ticketInfo;
        }

        /// <summary>
        /// 扫码点单打印
        /// title:打印前台，只有前台自助点单打印的时候用到
        /// </summary>
        /// <returns></returns>
        public List<Models.PrintModels.PrnTicketInfo> MakeCDDTickInfo(
            string title, string roomName, string bedname, string handcardno, string remark,
            List<Models.WebApiDto.SetProductInfoDto> productDtos,
            Models.DtoModels.PrinterParamDto PrnReceipt, Models.DtoModels.PrnSendModelDto PrnSendParam)
        {
            // vBeginOfLine is scratch text, reassigned for each line before it is copied into
            // sPrnLineStr.
            string vBeginOfLine = "";
            // The width comes from the passed PrnReceipt rather than the global settings.
            // int.Parse throws if it is not numeric.
            int PrnBillWidth = int.Parse(PrnReceipt.PrnWordWidth);   //账单打印宽度	小票纸用44	选择26，50为220纸

            List<Models.PrintModels.PrnTicketInfo> ticketInfo = new List<Models.PrintModels.PrnTicketInfo>();
            Models.PrintModels.PrnTicketInfo prnTicketInfo = new Models.PrintModels.PrnTicketInfo();

            // The title is padded with four spaces on each side and printed at font 16 with iSolid
            // 1 and height multiplier 2.
            vBeginOfLine = "    " + title + "    ";
            prnTicketInfo.sPrnLineStr = vBeginOfLine;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 16;
            prnTicketInfo.iSolid = 1;
            prnTicketInfo.iHeigtTimes = 2;
            ticketInfo.Add(prnTicketInfo);
            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();

            vBeginOfLine = "下单员:" + ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.SysUserModel.name;
            prnTicketInfo.sPrnLineStr = vBeginOfLine;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 14;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 2;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            vBeginOfLine = "下单时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            prnTicketInfo.sPrnLineStr = vBeginOfLine;
            prnTicketInfo.iUnderLine = 0;
            // Paper narrower than 40 characters drops the timestamp to font 9. For example, width
            // 32 uses font 9 and width 44 uses font 14.
            if (PrnBillWidth >= 40)
            {
                prnTicketInfo.iPrnFontNo = 14;
            }
            else
            {
                prnTicketInfo.iPrnFontNo = 9;
            }

            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 1;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            vBeginOfLine = "房间号:" + roomName;
            prnTicketInfo.sPrnLineStr = vBeginOfLine;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 14;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 2;
            ticketInfo.Add(prnTicketInfo);
            // Bed, hand card and remark lines are each added only when their text is not blank.
            if (!string.IsNullOrWhiteSpace(bedname))
            {
                prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
                vBeginOfLine = "床位号:" + bedname;
                prnTicketInfo.sPrnLineStr = vBeginOfLine;
                prnTicketInfo.iUnderLine = 0;
                prnTicketInfo.iPrnFontNo = 14;
                prnTicketInfo.iSolid = 0;
                prnTicketInfo.iHeigtTimes = 2;
                ticketInfo.Add(prnTicketInfo);
            }
            if (!string.IsNullOrWhiteSpace(handcardno))
            {
                prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
                vBeginOfLine = "手牌号:" + handcardno;
                prnTicketInfo.sPrnLineStr = vBeginOfLine;
                prnTicketInfo.iUnderLine = 0;
                prnTicketInfo.iPrnFontNo = 14;
                prnTicketInfo.iSolid = 0;
                prnTicketInfo.iHeigtTimes = 2;
                ticketInfo.Add(prnTicketInfo);
            }
            if (!string.IsNullOrWhiteSpace(remark))
            {
                prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
                vBeginOfLine = "备注:" + remark;
                prnTicketInfo.sPrnLineStr = vBeginOfLine;
                prnTicketInfo.iUnderLine = 0;
                prnTicketInfo.iPrnFontNo = 14;
                prnTicketInfo.iSolid = 0;
                prnTicketInfo.iHeigtTimes = 2;
                ticketInfo.Add(prnTicketInfo);
            }
            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            // The divider length comes from GetItemLen, which reads port type and USB flag from
            // the global sysPrnParam, not from PrnReceipt. For a 44-wide printer that is not
            // driver-based, this gives 44/2 = 22 dashes at font 16.
            vBeginOfLine = Models.Extensions.StringExtensions.SubStringByCharRight("-", GetItemLen(PrnBillWidth, 16, false), "-");//分割线
            prnTicketInfo.sPrnLineStr = vBeginOfLine;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 16;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 2;
            ticketInfo.Add(prnTicketInfo);

            // Each product adds a name-times-quantity line, then a unit-price line, then the
            // wrapped lines of its flavour note when one exists. Both price and amt are taken from
            // the DTO as given.
            foreach (Models.WebApiDto.SetProductInfoDto product in productDtos)
            {
                prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
                var productname = product.productname + "X" + product.qty.ToString();
                var price = "单价:" + product.price.ToString("#0.00");
                var amt = "总金额:" + product.amt.ToString("#0.00");

                vBeginOfLine = productname;
                prnTicketInfo.sPrnLineStr = vBeginOfLine;
                prnTicketInfo.iUnderLine = 0;
                prnTicketInfo.iPrnFontNo = 16;
                prnTicketInfo.iSolid = 0;
                prnTicketInfo.iHeigtTimes = 2;
                ticketInfo.Add(prnTicketInfo);

                prnTicketInfo = new Models.PrintModels.PrnTicketInfo();

                // Price line width: a driver printer not on USB uses GetItemLen1 at font 16, for
                // example 32*8/16 = 16. Any other printer uses half the width rounded down, for
                // example 44 gives 22.
                if (PrnReceipt.PrnPortType == "驱动打印" && PrnReceipt.PrnDrvByUSB == "0")
                {
                    prnTicketInfo.sPrnLineStr = Models.Extensions.StringExtensions.SubStringByCharLeft(price.ToString(), GetItemLen1(int.Parse(PrnReceipt.PrnWordWidth), 16, false, PrnReceipt), " ");
                }
                else
                {
                    // Math.Truncate on the halved value, formatted and parsed back, yields
                    // floor(width/2) for non-negative widths; for example, 45 gives 22.
                    prnTicketInfo.sPrnLineStr = Models.Extensions.StringExtensions.SubStringByCharLeft(price.ToString(), int.Parse(Math.Truncate(int.Parse(PrnReceipt.PrnWordWidth) / 2.0).ToString()), " ");
                }

                prnTicketInfo.iUnderLine = 0;
                prnTicketInfo.iPrnFontNo = 16;
                prnTicketInfo.iSolid = 0;
                prnTicketInfo.iHeigtTimes = 2;
                ticketInfo.Add(prnTicketInfo);

                if (!string.IsNullOrWhiteSpace(product.memodata))
                {
                    vBeginOfLine = "口味:" + product.memodata;
                    // The flavour note's wrap width starts as the raw width and is then narrowed.
                    // The big-font choice here reads the global sysPrnParam, while the font number
                    // given to each printed piece below reads PrnReceipt, so the two settings
                    // decide width and font separately.
                    int iPrnWordWidth = int.Parse(PrnReceipt.PrnWordWidth);

                    if (PrnReceipt.PrnPortType == "驱动打印" && PrnReceipt.PrnDrvByUSB == "0")
                    {
                        // Driver printer not on USB: font 16 gives 32*8/16 = 16 characters, and
                        // font 9 gives 256/9 = 28.
                        if (ComBusinessLayer.BaseBusiness.CommBusiness.sysPrnParam.ElecPrnMemoBigFont == "1")
                        {
                            iPrnWordWidth = GetItemLen1(int.Parse(PrnReceipt.PrnWordWidth), 16, false, PrnReceipt);
                        }
                        else
                        {
                            iPrnWordWidth = GetItemLen1(int.Parse(PrnReceipt.PrnWordWidth), 9, false, PrnReceipt);
                        }
                        
                    }
                    else
                    {
                        // Other printers: big font uses a quarter of the width (44 gives 11),
                        // otherwise half (44 gives 22).
                        if (ComBusinessLayer.BaseBusiness.CommBusiness.sysPrnParam.ElecPrnMemoBigFont == "1")
                        {
                            iPrnWordWidth = int.Parse(Math.Truncate(iPrnWordWidth / 4.0).ToString());
                        }
                        else
                        {
                            iPrnWordWidth = int.Parse(Math.Truncate(iPrnWordWidth / 2.0).ToString());
                        }
                        
                    }


                    // Alignment 0 pads each piece on the right, and one ticket line is added per
                    // piece.
                    var strs = SplitStrByLen(vBeginOfLine, iPrnWordWidth, 0);


                    foreach (var item in strs)
                    {
                        prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
                        prnTicketInfo.sPrnLineStr = item;
                        prnTicketInfo.iUnderLine = 0;
                        // Big font prints pieces at font 16; otherwise font 9. Each piece uses
                        // height multiplier 1.
                        if (PrnReceipt.ElecPrnMemoBigFont == "1")
                        {
                            prnTicketInfo.iPrnFontNo = 16;
                        }
                        else
                        {
                        prnTicketInfo.iPrnFontNo = 9;
                        }
                        prnTicketInfo.iSolid = 0;
                        prnTicketInfo.iHeigtTimes = 1;
                        ticketInfo.Add(prnTicketInfo);
                    }

                }
            }

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            // The closing divider uses the same global-settings width as the one above the
            // products.
            vBeginOfLine = Models.Extensions.StringExtensions.SubStringByCharRight("-", GetItemLen(PrnBillWidth, 16, false), "-");//分割线
            prnTicketInfo.sPrnLineStr = vBeginOfLine;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 16;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 2;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            // Totals sum qty and amt over all products. With an empty list both totals are 0, and
            // the header, dividers and totals still print.
            vBeginOfLine = "合计数量:" + productDtos.Sum(i => i.qty).ToString();
            prnTicketInfo.sPrnLineStr = vBeginOfLine;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 14;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 2;
            ticketInfo.Add(prnTicketInfo);

            prnTicketInfo = new Models.PrintModels.PrnTicketInfo();
            vBeginOfLine = "合计金额:" + productDtos.Sum(i => i.amt).ToString("#0.00");
            prnTicketInfo.sPrnLineStr = vBeginOfLine;
            prnTicketInfo.iUnderLine = 0;
            prnTicketInfo.iPrnFontNo = 14;
            prnTicketInfo.iSolid = 0;
            prnTicketInfo.iHeigtTimes = 2;
            ticketInfo.Add(prnTicketInfo);

            return ticketInfo;
        }
        //获取字符长度 
        //fontSizeNo=8（超小）,12（小），16（大） ，14(方便后厨查看)
        //        24 (bPreviewFlag==TRUE)
        //小额打印机 58mm宽度 驱动打印 32
        //驱动打印   80mm宽度 ：42  普通  1:42   2. 21
        //小票打印   44
        //预览报表   52

        private int GetItemLen(int iPageWidth, int iFontSizeNo, bool bPreviewFlag)
        {
            // Converts a page width in characters into a character count for a font number.
            // Preview, and driver printers not on USB, scale by 8/font with integer division:
            // 44*8/12 = 29. Other printers keep the width for fonts up to 15 and halve it above
            // that, so 44 at font 16 gives 22. Port type and USB flag come from the global
            // sysPrnParam.
            int iRet = 6;   //取消分割线问题
            if (bPreviewFlag)
            {
                iRet = Convert.ToInt32(iPageWidth * 8 / iFontSizeNo);
            }
            else
            {
                if (ComBusinessLayer.BaseBusiness.CommBusiness.sysPrnParam.PrnPortType != "驱动打印" || ComBusinessLayer.BaseBusiness.CommBusiness.sysPrnParam.PrnDrvByUSB == "1")
                {
                    if (iFontSizeNo <= 15)
                    {
                        iRet = Convert.ToInt32(iPageWidth);
                    }
                    else
                    {
                        iRet = Convert.ToInt32(iPageWidth / 2);
                    }

                }
                else
                {
                    iRet = Convert.ToInt32(iPageWidth * 8 / iFontSizeNo);
                }

            }

            return iRet;
        }

        private int GetItemLen1(int iPageWidth, int iFontSizeNo, bool bPreviewFlag, Models.DtoModels.PrinterParamDto PrnReceipt)
        {
            // Applies the same rules as GetItemLen, but port type and USB flag come from the given
            // PrnReceipt, so a receipt can follow its own printer's settings instead of the global
            // ones.
            int iRet = 6;   //取消分割线问题
            if (bPreviewFlag)
            {
                iRet = Convert.ToInt32(iPageWidth * 8 / iFontSizeNo);
            }
            else
            {
                if (PrnReceipt.PrnPortType != "驱动打印" || PrnReceipt.PrnDrvByUSB == "1")
                {
                    if (iFontSizeNo <= 15)
                    {
                        iRet = Convert.ToInt32(iPageWidth);
                    }
                    else
                    {
                        iRet = Convert.ToInt32(iPageWidth / 2);
                    }

                }
                else
                {
                    iRet = Convert.ToInt32(iPageWidth * 8 / iFontSizeNo);
                }

            }

            return iRet;
        }

        /// <summary>
        /// 按字符长度来分割字符串
        /// </summary>
        /// <param name="str">需分割的字符串</param>
        /// <param name="iLen">分割后的 字符串长度,驱动打印:每行32个英文，16个汉字</param>
        /// <param name="iAlign">填充方式</param>
        /// <returns></returns>
        public List<string> SplitStrByLen(string str, int iLen, int iAlign)
        {

            string strs = str;
            string item = "";
            string returnStr = "";

            long iTestLen = 0;

            // Length is counted in Encoding.Default bytes, not characters, so a character that
            // takes two bytes counts as two columns against iLen.
            iTestLen = Encoding.Default.GetBytes(strs).Length;

            int js = 1;
            // A width below 1 is raised to 1, which keeps the modulo and division below from
            // dividing by zero.
            if (iLen < 1)
            {
                iLen = 1;
            }
            // js is the piece count: bytes divided by width, rounded up. For example, 50 bytes at
            // width 22 gives 2 with remainder 6, so 3 pieces; 44 bytes gives exactly 2.
            if (iTestLen % iLen == 0)
            {
                js = Convert.ToInt32(iTestLen / iLen);
            }
            else
            {
                js = Convert.ToInt32(iTestLen / iLen) + 1;
            }

            List<string> lstReturn = new List<string>();
            // Text that fits returns a single padded piece. iAlign 1 uses SubStringByCharLeft, 2
            // centres, and 0 or any other value uses SubStringByCharRight.
            if (iTestLen <= iLen)
            {

                switch (iAlign)
                {


                    case 0:
                        returnStr = Models.Extensions.StringExtensions.SubStringByCharRight(strs, iLen, " ");
                        // If the padded result is still shorter than iLen bytes, one more space is
                        // appended.
                        if (Encoding.Default.GetBytes(returnStr).Length < iLen)
                        {
                            returnStr = returnStr + " ";
                        }

                        lstReturn.Add(returnStr);
                        break;
                    case 1:
                        lstReturn.Add(Models.Extensions.StringExtensions.SubStringByCharLeft(strs, iLen, " "));

                        break;
                    case 2:
                        lstReturn.Add(Models.Extensions.StringExtensions.SubStringByCharCenter(strs, iLen, " "));
                        break;
                    default:

                        lstReturn.Add(Models.Extensions.StringExtensions.SubStringByCharRight(strs, iLen, " "));
                        break;


                }
                return lstReturn;
            }

            // The loop runs exactly js times, a count fixed before it starts. Each pass cuts a
            // piece of up to iLen from the front of the remaining text, trims its trailing spaces,
            // pads it again with the chosen alignment and adds it to the list.
            for (int i = 0; i < js; i++)
            {

                item = Models.Extensions.StringExtensions.SubStringByCharRight(strs, iLen, " ");

                item = item.TrimEnd();

                switch (iAlign)
                {
                    case 0:
                        lstReturn.Add(Models.Extensions.StringExtensions.SubStringByCharRight(item, iLen, " "));
                        break;
                    case 1:
                        lstReturn.Add(Models.Extensions.StringExtensions.SubStringByCharLeft(item, iLen, " "));

                        break;
                    case 2:
                        lstReturn.Add(Models.Extensions.StringExtensions.SubStringByCharCenter(item, iLen, " "));

                        break;
                    default:
                        lstReturn.Add(Models.Extensions.StringExtensions.SubStringByCharRight(item, iLen, " "));
                        break;

                }
                if (item.Length > 0)
                {
                    // string.Replace removes every occurrence of the piece from the remaining
                    // text, not just the leading one, before the next pass. An empty piece removes
                    // nothing.
                    strs = strs.Replace(item, "");
                }
            }

            // The list holds one entry per pass, so its length equals js even when the text runs
            // out early.
            return lstReturn;
        }


    }
}
