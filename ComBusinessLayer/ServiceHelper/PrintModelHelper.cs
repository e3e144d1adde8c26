/*
 * Builds the line-by-line content of printed receipts as lists of PrnTicketInfo, one entry per
 * printed line. Each entry holds the line text plus a font number, bold flag, underline flag and
 * height multiplier for whatever later sends the list to a printer. There are four receipts: a
 * technician dispatch slip, a member count-card sale voucher, a kitchen order slip for goods and
 * an order slip for service projects. Store name, operator, run mode and the default print width
 * come from the shared static CommBusiness settings, while the two order slips take their width
 * and port mode from the PrinterParamDto passed in. GetItemLen (global settings) and GetItemLen1
 * (given printer) turn a configured character width into characters per line for a font, and
 * SplitStrByLen wraps long flavour notes. Nothing is printed here, no state is kept between calls,
 * and lines appear in the order they are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models.DtoModels;
using Models.PrintModels;
using ComBusinessLayer.BaseBusiness;
using Models.WebApiDto;

namespace ComBusinessLayer.ServiceHelper
{
    /// <summary>
    /// 打印二次封装帮助类
    /// </summary>
    public class PrintModelHelper
    {
        #region 点钟单
        /// <summary>
        /// 点钟单
        /// </summary>
        /// <param name="projectRelatedTechnician">项目及技师信息</param>
        /// <param name="roomName">房间名称</param>
        /// <returns></returns>
        public List<PrnTicketInfo> DispatchTickInfo(RoomProjectDto projectRelatedTechnician, string roomName)
        {
            // Builds the dispatch slip for one project and technician assignment. The lines come
            // in a fixed order: centred store name and title in font 12, a dash rule, optional
            // room, bed and hand-card lines, the project, an optional technician, optional clock
            // type and count, price, two timestamps, the operator and a closing rule.
            // projectRelatedTechnician must be non-null because its fields are read directly.
            List<PrnTicketInfo> ticketInfos = new List<PrnTicketInfo>();
            PrnTicketInfo ticketInfo = new PrnTicketInfo();
            // PrnWordWidth is stored as text, so a value that is not an integer makes int.Parse
            // throw before any line is built.
            int defaultWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
            // The centring width is computed for font 12 from the global printer settings. For
            // driver printing not flagged as USB, a width of 32 gives 32*8/12 = 21 in integer
            // division. In any other mode, because 12 is at most 15, the full 32 is used.
            int iLeftPos = GetItemLen(defaultWidth, 12, false);
            ticketInfo.sPrnLineStr = (CommBusiness.systemParam.StoreInfo.name).SubStringByCharCenter(iLeftPos, " ");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 12;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = ("派工小票").SubStringByCharCenter(iLeftPos, " ");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 12;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // An empty string sized to the full configured width with "-" forms the separator
            // rule; the same rule also closes the slip.
            ticketInfo.sPrnLineStr = "".SubStringByCharRight(defaultWidth, "-");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            // ToString("d") turns the enum member into its numeric value as text, which is then
            // compared with the stored OperationMode string. In the 美发 mode no room line is
            // printed.
            if (CommBusiness.OperationMode != OperationModeEnum.美发.ToString("d"))
            {
                ticketInfo = new PrnTicketInfo();
                ticketInfo.sPrnLineStr = LangHelper.GetXmlLocalizedString(Constants.Appointment_UpdateAppointmentName, "") + roomName;
                ticketInfo.iUnderLine = 0;
                ticketInfo.iPrnFontNo = 8;
                ticketInfo.iSolid = 0;
                ticketInfo.iHeigtTimes = 0;
                ticketInfos.Add(ticketInfo);
            }

            // The bed line is printed only when a bed name is given and the store's chescardflag
            // is 0; the same flag also gates the clock-type line further down.
            ticketInfo = new PrnTicketInfo();
            if (!string.IsNullOrWhiteSpace(projectRelatedTechnician.bedname))
            {
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                {
                    ticketInfo.sPrnLineStr = "床位号：" + projectRelatedTechnician.bedname;
                    ticketInfo.iUnderLine = 0;
                    ticketInfo.iPrnFontNo = 8;
                    ticketInfo.iSolid = 0;
                    ticketInfo.iHeigtTimes = 0;
                    ticketInfos.Add(ticketInfo);
                }
            }
            // The hand-card line depends only on handcardno being non-blank and is not gated by
            // chescardflag, unlike the bed line.
            if (!string.IsNullOrWhiteSpace(projectRelatedTechnician.handcardno))
            {
                ticketInfo = new PrnTicketInfo();
                ticketInfo.sPrnLineStr = "手牌号：" + projectRelatedTechnician.handcardno;
                ticketInfo.iUnderLine = 0;
                ticketInfo.iPrnFontNo = 8;
                ticketInfo.iSolid = 0;
                ticketInfo.iHeigtTimes = 0;
                ticketInfos.Add(ticketInfo);
            }

            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "项目：" + projectRelatedTechnician.projectname;
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            // Whether a technician line appears depends on tid. The text, however, shows tcode or
            // tname depending on CheckParameter.POSpcusercodeShow being 1, so the line can carry
            // an empty code or name.
            if (!string.IsNullOrWhiteSpace(projectRelatedTechnician.tid))
            {
                ticketInfo = new PrnTicketInfo();
                if (CheckParameter.POSpcusercodeShow == 1)
                {
                    ticketInfo.sPrnLineStr = LangHelper.GetXmlLocalizedString(Constants.Appointment_UpdateAppointmentServiceName, "") + projectRelatedTechnician.tcode;
                }
                else
                {
                    ticketInfo.sPrnLineStr = LangHelper.GetXmlLocalizedString(Constants.Appointment_UpdateAppointmentServiceName, "") + projectRelatedTechnician.tname;
                }
                ticketInfo.iUnderLine = 0;
                ticketInfo.iPrnFontNo = 8;
                ticketInfo.iSolid = 0;
                ticketInfo.iHeigtTimes = 0;
                ticketInfos.Add(ticketInfo);
            }
            // ctype values 1 to 5 map to the clock-type labels. Any other value leaves the label
            // empty, and the clock-type line is skipped.
            string strcListType = string.Empty;
            switch (projectRelatedTechnician.ctype)
            {
                case 1:
                    strcListType = "轮钟";
                    break;
                case 2:
                    strcListType = "选钟";
                    break;
                case 3:
                    strcListType = "点钟";
                    break;
                case 4:
                    strcListType = "Call钟";
                    break;
                case 5:
                    strcListType = "加钟";
                    break;
            }
            if (!string.IsNullOrWhiteSpace(strcListType))
            {
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                {
                    ticketInfo = new PrnTicketInfo();
                    ticketInfo.sPrnLineStr = "上钟方式：" + strcListType;
                    ticketInfo.iUnderLine = 0;
                    ticketInfo.iPrnFontNo = 8;
                    ticketInfo.iSolid = 0;
                    ticketInfo.iHeigtTimes = 0;
                    ticketInfos.Add(ticketInfo);
                }

            }
            // The clock count is shown only for ctype 5, the 加钟 case, and only when qty is
            // non-zero.
            if (projectRelatedTechnician.qty != 0 && projectRelatedTechnician.ctype == 5)
            {
                ticketInfo = new PrnTicketInfo();
                ticketInfo.sPrnLineStr = "钟数：" + projectRelatedTechnician.qty;
                ticketInfo.iUnderLine = 0;
                ticketInfo.iPrnFontNo = 8;
                ticketInfo.iSolid = 0;
                ticketInfo.iHeigtTimes = 0;
                ticketInfos.Add(ticketInfo);
            }
            ticketInfo = new PrnTicketInfo();
            // The format "#0.00" always prints two decimals and at least one integer digit: 128.5
            // becomes "128.50" and 0.5 becomes "0.50".
            ticketInfo.sPrnLineStr = "价格：" + projectRelatedTechnician.amt.ToString("#0.00");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // The dispatch time and the operation date each read DateTime.Now separately, so they
            // can differ if a second boundary passes between the two reads.
            ticketInfo.sPrnLineStr = "派工时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            // The remark line is added only when the remark is not blank.
            if (!string.IsNullOrWhiteSpace(projectRelatedTechnician.remark))
            {
                ticketInfo = new PrnTicketInfo();
                ticketInfo.sPrnLineStr = "备注：" + projectRelatedTechnician.remark;
                ticketInfo.iUnderLine = 0;
                ticketInfo.iPrnFontNo = 8;
                ticketInfo.iSolid = 0;
                ticketInfo.iHeigtTimes = 0;
                ticketInfos.Add(ticketInfo);
            }
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "操作日期：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // The operator name is read from the logged-in user in
            // CommBusiness.systemParam.SysUserModel, which must be set before this method runs.
            ticketInfo.sPrnLineStr = "操作人：" + CommBusiness.systemParam.SysUserModel.name;
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "".SubStringByCharRight(defaultWidth, "-");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            return ticketInfos;
        }
        #endregion
        #region 会员购买次卡
        /// <summary>
        /// 会员购买次卡打印
        /// </summary>
        /// <param name="list">次卡项目</param>
        /// <param name="Member">会员信息</param>
        /// <param name="Payway">付款方式</param>
        /// <param name="PayAmt">付款金额</param>
        /// <param name="Qty">购买数量</param>
        /// <returns></returns>
        public List<PrnTicketInfo> DispatchVipCardNumTickInfo(List<MemberCardNumDto> list, t_vip_infoDto Member, t_bi_paywayDto Payway, decimal PayAmt, decimal Qty)
        {
            // Builds the voucher for a member buying count cards. It prints a header, then the
            // member card number, name and phone, a three-column project table, then payment
            // method, amount, sale time and operator. Member must be non-null since its fields are
            // read directly; Payway may be null.
            List<PrnTicketInfo> ticketInfos = new List<PrnTicketInfo>();
            PrnTicketInfo ticketInfo = new PrnTicketInfo();
            PrnTicketInfo ticketInfo1 = new PrnTicketInfo();
            int defaultWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
            // As in the dispatch slip, the header is centred in the font-12 width derived from the
            // global printer settings.
            int iLeftPos = GetItemLen(defaultWidth, 12, false);
            ticketInfo.sPrnLineStr = (CommBusiness.systemParam.StoreInfo.name).SubStringByCharCenter(iLeftPos, " ");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 12;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = ("会员次卡销售凭证").SubStringByCharCenter(iLeftPos, " ");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 12;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // A null member field prints as an empty value after its label, because string
            // concatenation treats null as empty.
            ticketInfo.sPrnLineStr = "会员卡号：" + Member.vipno;
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "会员姓名：" + Member.name;
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "联系电话：" + Member.mobile;
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "".SubStringByCharRight(defaultWidth, "-");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // The header row splits the line into a name column of defaultWidth - 17 and two
            // right-hand columns of 8 and 9, so the three add up to defaultWidth. For a width of
            // 42 the name column is 25. A width below 17 makes the name column size negative.
            ticketInfo.sPrnLineStr = "项目名称".SubStringByCharRight(defaultWidth - 17, " ") + "购买次数".SubStringByCharLeft(8, " ") + "剩余次数".SubStringByCharLeft(9, " ");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "".SubStringByCharRight(defaultWidth, "-");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            #region 
            // Each project becomes one row using the same column widths as the header. An empty
            // list leaves only the header row between the two rules.
            foreach (var item in list)
            {
                ticketInfo1 = new PrnTicketInfo();
                // The remaining count is the per-card cardnum times the number of cards bought. A
                // project with cardnum 10 bought with Qty 2 shows 2 in the purchase column and 20
                // remaining. The purchase column shows the same Qty on every row.
                decimal Balance = (item.cardnum * Qty);
                ticketInfo1.sPrnLineStr = item.projectname.SubStringByCharRight(defaultWidth - 17, " ") + Qty.ToString().SubStringByCharLeft(8, " ") + Balance.ToString().SubStringByCharLeft(9, " ");
                ticketInfo1.iUnderLine = 0;
                ticketInfo1.iPrnFontNo = 8;
                ticketInfo1.iSolid = 0;
                ticketInfo1.iHeigtTimes = 0;
                ticketInfos.Add(ticketInfo1);
            }

            #endregion
            // This closing rule sits under the table; the table has no totals row of its own.
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "".SubStringByCharRight(defaultWidth, "-");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);


            ticketInfo = new PrnTicketInfo();
            // The null-conditional read means a null Payway prints the label with nothing after it
            // instead of throwing.
            ticketInfo.sPrnLineStr = "付款方式：" + Payway?.name;
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);


            ticketInfo = new PrnTicketInfo();
            // PayAmt is printed as passed, with two decimals; it is not computed from the listed
            // projects.
            ticketInfo.sPrnLineStr = "付款金额：" + PayAmt.ToString("0.00");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);


            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "销售时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);

            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "操作人：" + CommBusiness.systemParam.SysUserModel.name;
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            ticketInfos.Add(ticketInfo);
            return ticketInfos;
        }
        #endregion
        #region 餐饮厨打单
        /// <summary>
        /// 餐饮厨打单
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="roomName">房间名称</param>
        /// <param name="bedname">床位号</param>
        /// <param name="handcardno">手牌号</param>
        /// <param name="remark">备注</param>
        /// <param name="productDtos">商品信息</param>
        /// <param name="PrnReceipt">打印机设置信息</param>
        /// <param name="PrnSendParam">打印发送参数</param>
        /// <returns></returns>
        public List<PrnTicketInfo> MakeCDDTickInfo(string title, string roomName, string bedname, string handcardno, string remark, List<SetProductInfoDto> productDtos, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam)
        {
            // Builds the kitchen order slip for goods. The width comes from the passed printer
            // settings, not the global ones, and must parse as an integer. The slip has a header
            // (title, order taker, order time, then optional room, bed, hand card and remark), a
            // rule, two lines per product plus any wrapped flavour lines, another rule, and the
            // quantity and amount totals.
            string strPrintInfo = "";
            int Width = int.Parse(PrnReceipt.PrnWordWidth);
            List<PrnTicketInfo> ticketInfos = new List<PrnTicketInfo>();
            PrnTicketInfo ticketInfo = new PrnTicketInfo();
            // The title is padded with four spaces on each side and printed bold in font 16 at
            // double height.
            strPrintInfo = "    " + title + "    ";
            ticketInfo.sPrnLineStr = strPrintInfo;
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 16;
            ticketInfo.iSolid = 1;
            ticketInfo.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo);

            PrnTicketInfo ticketInfo1 = new PrnTicketInfo();
            strPrintInfo = "下单员:" + CommBusiness.systemParam.SysUserModel.name;
            ticketInfo1.sPrnLineStr = strPrintInfo;
            ticketInfo1.iUnderLine = 0;
            ticketInfo1.iPrnFontNo = 14;
            ticketInfo1.iSolid = 0;
            ticketInfo1.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo1);
            PrnTicketInfo ticketInfo2 = new PrnTicketInfo();
            strPrintInfo = "下单时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ticketInfo2.sPrnLineStr = strPrintInfo;
            ticketInfo2.iUnderLine = 0;
            // Printers configured for 40 or more characters get the order time in font 14;
            // narrower ones use font 9. Both are at single height.
            if (Width >= 40)
            {
                ticketInfo2.iPrnFontNo = 14;
            }
            else
            {
                ticketInfo2.iPrnFontNo = 9;
            }
            ticketInfo2.iSolid = 0;
            ticketInfo2.iHeigtTimes = 1;
            ticketInfos.Add(ticketInfo2);

            // This is the same mode check as in the dispatch slip: the room line is left out in 美发
            // mode. Here the room label comes from the localized Print_RoomName string.
            if (CommBusiness.OperationMode != OperationModeEnum.美发.ToString("d"))
            {
                PrnTicketInfo ticketInfo3 = new PrnTicketInfo();
                strPrintInfo = LangHelper.GetXmlLocalizedString(Constants.Print_RoomName, "") + roomName;
                ticketInfo3.sPrnLineStr = strPrintInfo;
                ticketInfo3.iUnderLine = 0;
                ticketInfo3.iPrnFontNo = 14;
                ticketInfo3.iSolid = 0;
                ticketInfo3.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo3);
            }

            if (!string.IsNullOrWhiteSpace(bedname))
            {
                PrnTicketInfo ticketInfo10 = new PrnTicketInfo();
                strPrintInfo = "床位号:" + bedname;
                ticketInfo10.sPrnLineStr = strPrintInfo;
                ticketInfo10.iUnderLine = 0;
                ticketInfo10.iPrnFontNo = 14;
                ticketInfo10.iSolid = 0;
                ticketInfo10.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo10);
            }
            if (!string.IsNullOrWhiteSpace(handcardno))
            {
                PrnTicketInfo ticketInfo6 = new PrnTicketInfo();
                strPrintInfo = "手牌号:" + handcardno;
                ticketInfo6.sPrnLineStr = strPrintInfo;
                ticketInfo6.iUnderLine = 0;
                ticketInfo6.iPrnFontNo = 14;
                ticketInfo6.iSolid = 0;
                ticketInfo6.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo6);
            }
            if (!string.IsNullOrWhiteSpace(remark))
            {
                PrnTicketInfo testticketInfo3 = new PrnTicketInfo();
                strPrintInfo = "备注:" + remark;
                testticketInfo3.sPrnLineStr = strPrintInfo;
                testticketInfo3.iUnderLine = 0;
                testticketInfo3.iPrnFontNo = 14;
                testticketInfo3.iSolid = 0;
                testticketInfo3.iHeigtTimes = 2;
                ticketInfos.Add(testticketInfo3);
            }

            PrnTicketInfo ticketInfo4 = new PrnTicketInfo();
            // The rule length uses GetItemLen, which reads the global CommBusiness.sysPrnParam
            // port settings rather than PrnReceipt. For font 16 either branch gives half the
            // width: 48*8/16 = 24 for a driver printer not on USB, and 48/2 = 24 otherwise, since
            // 16 is above 15.
            strPrintInfo = "-".SubStringByCharRight(GetItemLen(Width, 16, false), "-");
            ticketInfo4.sPrnLineStr = strPrintInfo;
            ticketInfo4.iUnderLine = 0;
            ticketInfo4.iPrnFontNo = 16;
            ticketInfo4.iSolid = 0;
            ticketInfo4.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo4);
            // Each product prints its name followed by "X" and the quantity, then a separate price
            // line. An empty product list prints the two rules back to back.
            foreach (var item in productDtos)
            {
                PrnTicketInfo ticketInfo5 = new PrnTicketInfo();
                string str1 = item.productname + "X" + item.qty;
                var str2 = "单价:" + item.price.ToString("#0.00");
                strPrintInfo = str1;
                ticketInfo5.sPrnLineStr = strPrintInfo;
                ticketInfo5.iUnderLine = 0;
                ticketInfo5.iPrnFontNo = 16;
                ticketInfo5.iSolid = 0;
                ticketInfo5.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo5);
                ticketInfo5 = new PrnTicketInfo();
                // Both branches give half the printer width. For a driver printer with PrnDrvByUSB
                // "0", GetItemLen1 with font 16 returns width*8/16; the other branch truncates
                // width/2.0. With a width of 42 both give 21, and with 43 both give 21. The price
                // text is sized to that many columns.
                if (PrnReceipt.PrnPortType == "驱动打印" && PrnReceipt.PrnDrvByUSB == "0")
                {
                    ticketInfo5.sPrnLineStr = str2.ToString().SubStringByCharLeft(GetItemLen1(int.Parse(PrnReceipt.PrnWordWidth), 16, false, PrnReceipt), " ");
                }
                else
                {
                    ticketInfo5.sPrnLineStr = str2.ToString().SubStringByCharLeft(int.Parse((Math.Truncate(int.Parse(PrnReceipt.PrnWordWidth) / 2.0)).ToString()), " ");
                }
                ticketInfo5.iUnderLine = 0;
                ticketInfo5.iPrnFontNo = 16;
                ticketInfo5.iSolid = 0;
                ticketInfo5.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo5);
                // A flavour note (memodata) is wrapped into lines whose length depends on the port
                // mode and on the global ElecPrnMemoBigFont setting.
                if (!string.IsNullOrWhiteSpace(item.memodata))
                {
                    strPrintInfo = "口味:" + item.memodata;//口味
                    // The calculation starts from the printer width, for example 42. Driver
                    // printing with PrnDrvByUSB "0" gives 42*8/16 = 21 with the big font or 42*8/9
                    // = 37 without it. Any other mode gives 42/4 truncated to 10 with the big font
                    // or 21 without it.
                    int itxtLeng = int.Parse(PrnReceipt.PrnWordWidth);
                    if (PrnReceipt.PrnPortType == "驱动打印" && PrnReceipt.PrnDrvByUSB == "0")
                    {
                        if (CommBusiness.sysPrnParam.ElecPrnMemoBigFont == "1")
                        {
                            itxtLeng = GetItemLen1(int.Parse(PrnReceipt.PrnWordWidth), 16, false, PrnReceipt);
                        }
                        else
                        {
                            itxtLeng = GetItemLen1(int.Parse(PrnReceipt.PrnWordWidth), 9, false, PrnReceipt);
                        }
                    }
                    else
                    {
                        if (CommBusiness.sysPrnParam.ElecPrnMemoBigFont == "1")
                        {
                            itxtLeng = int.Parse((Math.Truncate(itxtLeng / 4.0)).ToString());
                        }
                        else
                        {
                            itxtLeng = int.Parse((Math.Truncate(itxtLeng / 2.0)).ToString());
                        }
                    }

                    // Alignment 0 is passed to SplitStrByLen, and each returned piece becomes its
                    // own single-height line.
                    List<string> mlist = SplitStrByLen(strPrintInfo, itxtLeng, 0);
                    foreach (var item2 in mlist)
                    {
                        PrnTicketInfo ticketinfomemo = new PrnTicketInfo();
                        ticketinfomemo.sPrnLineStr = item2;
                        ticketinfomemo.iUnderLine = 0;
                        // The font for the wrapped lines follows ElecPrnMemoBigFont on PrnReceipt,
                        // while the wrap width above follows the same-named setting in
                        // CommBusiness.sysPrnParam. The two are read independently of each other.
                        if (PrnReceipt.ElecPrnMemoBigFont == "1")
                        {
                            ticketinfomemo.iPrnFontNo = 16;
                        }
                        else
                        {
                            ticketinfomemo.iPrnFontNo = 9;
                        }
                        ticketinfomemo.iSolid = 0;
                        ticketinfomemo.iHeigtTimes = 1;
                        ticketInfos.Add(ticketinfomemo);
                    }
                }
            }
            PrnTicketInfo ticketInfo7 = new PrnTicketInfo();
            strPrintInfo = "-".SubStringByCharRight(GetItemLen(Width, 16, false), "-");
            ticketInfo7.sPrnLineStr = strPrintInfo;
            ticketInfo7.iUnderLine = 0;
            ticketInfo7.iPrnFontNo = 16;
            ticketInfo7.iSolid = 0;
            ticketInfo7.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo7);
            PrnTicketInfo ticketInfo8 = new PrnTicketInfo();
            // The totals sum qty and amt over all products as supplied, so each DTO's amt is used
            // as given rather than recomputed from price times quantity. An empty list prints 0
            // and 0.00.
            strPrintInfo = "合计数量:" + productDtos.Sum(i => i.qty);
            ticketInfo8.sPrnLineStr = strPrintInfo;
            ticketInfo8.iUnderLine = 0;
            ticketInfo8.iPrnFontNo = 14;
            ticketInfo8.iSolid = 0;
            ticketInfo8.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo8);

            PrnTicketInfo ticketInfo9 = new PrnTicketInfo();
            strPrintInfo = "合计金额:" + productDtos.Sum(i => i.amt).ToString("#0.00");
            ticketInfo9.sPrnLineStr = strPrintInfo;
            ticketInfo9.iUnderLine = 0;
            ticketInfo9.iPrnFontNo = 14;
            ticketInfo9.iSolid = 0;
            ticketInfo9.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo9);

            return ticketInfos;
        }
        #endregion
        #region 项目调整单
        /// <summary>
        /// 项目下单打印
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="roomName">房间名称</param>
        /// <param name="bedname">床位号</param>
        /// <param name="handcardno">手牌号</param>
        /// <param name="remark">备注</param>
        /// <param name="projectlist">项目信息</param>
        /// <param name="PrnReceipt">打印机设置信息</param>
        /// <param name="PrnSendParam">打印发送参数</param>
        /// <returns></returns>
        public List<PrnTicketInfo> ProjectMakeCDDTickInfo(string title, string roomName, string bedname, string handcardno, string remark, List<SetProjectInfo> projectlist, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam)
        {
            // Builds the order slip for service projects. It shares the header, rules and totals
            // layout of the goods slip, and the middle section lists projects grouped by
            // technician, project and clock type.
            string strPrintInfo = "";
            int Width = int.Parse(PrnReceipt.PrnWordWidth);
            List<PrnTicketInfo> ticketInfos = new List<PrnTicketInfo>();
            PrnTicketInfo ticketInfo = new PrnTicketInfo();
            strPrintInfo = "    " + title + "    ";
            ticketInfo.sPrnLineStr = strPrintInfo;
            ticketInfo.iUnderLine = 0;
            ticketInfo.iPrnFontNo = 16;
            ticketInfo.iSolid = 1;
            ticketInfo.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo);

            PrnTicketInfo ticketInfo1 = new PrnTicketInfo();
            strPrintInfo = "下单员:" + CommBusiness.systemParam.SysUserModel.name;
            ticketInfo1.sPrnLineStr = strPrintInfo;
            ticketInfo1.iUnderLine = 0;
            ticketInfo1.iPrnFontNo = 14;
            ticketInfo1.iSolid = 0;
            ticketInfo1.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo1);
            PrnTicketInfo ticketInfo2 = new PrnTicketInfo();
            strPrintInfo = "下单时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ticketInfo2.sPrnLineStr = strPrintInfo;
            ticketInfo2.iUnderLine = 0;
            if (Width >= 40)
            {
                ticketInfo2.iPrnFontNo = 14;
            }
            else
            {
                ticketInfo2.iPrnFontNo = 9;
            }
            ticketInfo2.iSolid = 0;
            ticketInfo2.iHeigtTimes = 1;
            ticketInfos.Add(ticketInfo2);

            if (CommBusiness.OperationMode != OperationModeEnum.美发.ToString("d"))
            {
                PrnTicketInfo ticketInfo3 = new PrnTicketInfo();
                strPrintInfo = LangHelper.GetXmlLocalizedString(Constants.Print_RoomName, "") + roomName;
                ticketInfo3.sPrnLineStr = strPrintInfo;
                ticketInfo3.iUnderLine = 0;
                ticketInfo3.iPrnFontNo = 14;
                ticketInfo3.iSolid = 0;
                ticketInfo3.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo3);
            }

            if (!string.IsNullOrWhiteSpace(bedname))
            {
                PrnTicketInfo ticketInfo10 = new PrnTicketInfo();
                strPrintInfo = "床位号:" + bedname;
                ticketInfo10.sPrnLineStr = strPrintInfo;
                ticketInfo10.iUnderLine = 0;
                ticketInfo10.iPrnFontNo = 14;
                ticketInfo10.iSolid = 0;
                ticketInfo10.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo10);
            }
            if (!string.IsNullOrWhiteSpace(handcardno))
            {
                PrnTicketInfo ticketInfo6 = new PrnTicketInfo();
                strPrintInfo = "手牌号:" + handcardno;
                ticketInfo6.sPrnLineStr = strPrintInfo;
                ticketInfo6.iUnderLine = 0;
                ticketInfo6.iPrnFontNo = 14;
                ticketInfo6.iSolid = 0;
                ticketInfo6.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo6);
            }
            if (!string.IsNullOrWhiteSpace(remark))
            {
                PrnTicketInfo testticketInfo3 = new PrnTicketInfo();
                strPrintInfo = "备注:" + remark;
                testticketInfo3.sPrnLineStr = strPrintInfo;
                testticketInfo3.iUnderLine = 0;
                testticketInfo3.iPrnFontNo = 14;
                testticketInfo3.iSolid = 0;
                testticketInfo3.iHeigtTimes = 2;
                ticketInfos.Add(testticketInfo3);
            }

            PrnTicketInfo ticketInfo4 = new PrnTicketInfo();
            strPrintInfo = "-".SubStringByCharRight(GetItemLen(Width, 16, false), "-");
            ticketInfo4.sPrnLineStr = strPrintInfo;
            ticketInfo4.iUnderLine = 0;
            ticketInfo4.iPrnFontNo = 16;
            ticketInfo4.iSolid = 0;
            ticketInfo4.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo4);
            // Rows that share tid, projectname and ctype are merged. Their qty and amt are summed,
            // while price, tname, handcardno and bedname come from the first row of the group. Two
            // rows for the same project and technician, each with qty 1 and amt 98, become one row
            // printed as X2 with a total of 196.00. Groups keep the order in which each key first
            // appears.
            foreach (var item in projectlist.GroupBy(i => new { i.tid, i.projectname, i.ctype })
                .Select(g => new SetProjectInfo { tid = g.Key.tid, projectname = g.Key.projectname, price = g.First().price, qty = g.Sum(i => i.qty), amt = g.Sum(i => i.amt), ctype = g.Key.ctype, tname = g.First().tname, handcardno = g.First().handcardno, bedname = g.First().bedname }))
            {
                string CdmName = string.Empty;
                // The labels match the dispatch slip except that case 4 is spelled "call钟". Any
                // other value leaves the label empty, and the technician line then ends in "()".
                switch (item.ctype)
                {
                    case 1:
                        CdmName = "轮钟";
                        break;
                    case 2:
                        CdmName = "选钟";
                        break;
                    case 3:
                        CdmName = "点钟";
                        break;
                    case 4:
                        CdmName = "call钟";
                        break;
                    case 5:
                        CdmName = "加钟";
                        break;
                }
                PrnTicketInfo ticketInfo5 = new PrnTicketInfo();
                string strItemName1 = "";
                // When both a bed name and a hand-card number are present, the hand-card number
                // overwrites the bed name, so only one appears in parentheses.
                if (!string.IsNullOrWhiteSpace(item.bedname))
                {
                    strItemName1 = "(" + item.bedname + ")";
                }
                if (!string.IsNullOrWhiteSpace(item.handcardno))
                {
                    strItemName1 = "(" + item.handcardno + ")";
                }
                // For example, project "足疗" with hand card "A12" and qty 2 gives "足疗(A12)X2".
                string strOrderDetail = item.projectname + strItemName1 + "X" + item.qty;
                string strPriceDetail = "单价:" + item.price.ToString("#0.00") + " ";
                string strMoneyDetail = "总额:" + item.amt.ToString("#0.00");
                string strMoneyDetail111 = item.tname + "(" + CdmName + ")";
                strPrintInfo = strOrderDetail;
                ticketInfo5.sPrnLineStr = strPrintInfo;
                ticketInfo5.iUnderLine = 0;
                ticketInfo5.iPrnFontNo = 16;
                ticketInfo5.iSolid = 0;
                ticketInfo5.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo5);
                // The technician line shows the name with the clock type in parentheses, and
                // appears only when the merged row has a technician name.
                if (!string.IsNullOrWhiteSpace(item.tname))
                {
                    ticketInfo5 = new PrnTicketInfo();
                    ticketInfo5.sPrnLineStr = strMoneyDetail111;
                    ticketInfo5.iUnderLine = 0;
                    ticketInfo5.iPrnFontNo = 16;
                    ticketInfo5.iSolid = 0;
                    ticketInfo5.iHeigtTimes = 2;
                    ticketInfos.Add(ticketInfo5);
                }
                ticketInfo5 = new PrnTicketInfo();
                ticketInfo5.iUnderLine = 0;
                ticketInfo5.iPrnFontNo = 16;
                ticketInfo5.iSolid = 0;
                ticketInfo5.iHeigtTimes = 2;
                // Both port modes produce the same price-and-total line, such as "单价:98.00
                // 总额:196.00".
                if (PrnReceipt.PrnPortType == "驱动打印" && PrnReceipt.PrnDrvByUSB == "0")
                {
                    ticketInfo5.sPrnLineStr = strPriceDetail + strMoneyDetail.ToString();
                }
                else
                {
                    ticketInfo5.sPrnLineStr = strPriceDetail + strMoneyDetail.ToString();
                }
                ticketInfo5.iUnderLine = 0;
                ticketInfo5.iPrnFontNo = 16;
                ticketInfo5.iSolid = 0;
                ticketInfo5.iHeigtTimes = 2;
                ticketInfos.Add(ticketInfo5);
            }
            PrnTicketInfo ticketInfo7 = new PrnTicketInfo();
            strPrintInfo = "-".SubStringByCharRight(GetItemLen(Width, 16, false), "-");
            ticketInfo7.sPrnLineStr = strPrintInfo;
            ticketInfo7.iUnderLine = 0;
            ticketInfo7.iPrnFontNo = 16;
            ticketInfo7.iSolid = 0;
            ticketInfo7.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo7);
            PrnTicketInfo ticketInfo8 = new PrnTicketInfo();
            // The totals are summed over the ungrouped projectlist. This gives the same figures as
            // summing the merged rows, because grouping only adds qty and amt together.
            strPrintInfo = "合计数量:" + projectlist.Sum(i => i.qty);
            ticketInfo8.sPrnLineStr = strPrintInfo;
            ticketInfo8.iUnderLine = 0;
            ticketInfo8.iPrnFontNo = 14;
            ticketInfo8.iSolid = 0;
            ticketInfo8.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo8);

            PrnTicketInfo ticketInfo9 = new PrnTicketInfo();
            strPrintInfo = "合计金额:" + projectlist.Sum(i => i.amt).ToString("#0.00");
            ticketInfo9.sPrnLineStr = strPrintInfo;
            ticketInfo9.iUnderLine = 0;
            ticketInfo9.iPrnFontNo = 14;
            ticketInfo9.iSolid = 0;
            ticketInfo9.iHeigtTimes = 2;
            ticketInfos.Add(ticketInfo9);

            return ticketInfos;
        }
        #endregion
        #region 打印长度处理
        /// <summary>
        /// 打印长度处理
        /// </summary>
        /// <param name="iPageWidth"></param>
        /// <param name="iFontSizeNo"></param>
        /// <param name="bPreviewFlag"></param>
        /// <returns></returns>
        private int GetItemLen(int iPageWidth, int iFontSizeNo, bool bPreviewFlag)
        {
            // Converts a configured line width into the number of characters that fit at a given
            // font number, using the global printer settings. The starting value of 6 is never
            // returned, because every branch assigns a new value.
            int iMenuWidth = 6;
            if (bPreviewFlag == true)
            {
                // In preview mode, and for driver printing not flagged as USB ("1"), the width is
                // scaled by 8 over the font number using integer division. Width 32 gives 21 at
                // font 12 and 16 at font 16. A font number of 0 on these paths throws
                // DivideByZeroException.
                iMenuWidth = Decimal.ToInt32(iPageWidth * 8 / iFontSizeNo);
            }
            else if ((CommBusiness.sysPrnParam.PrnPortType == "驱动打印") && (CommBusiness.sysPrnParam.PrnDrvByUSB != "1"))
            {
                iMenuWidth = Decimal.ToInt32(iPageWidth * 8 / iFontSizeNo);
            }
            else if (iFontSizeNo <= 15)
            {
                // In other modes, fonts up to 15 use the full width and larger fonts use half of
                // it, truncated: width 33 at font 16 gives 16.
                iMenuWidth = Decimal.ToInt32(iPageWidth);
            }
            else
            {
                iMenuWidth = Decimal.ToInt32(iPageWidth / 2);
            }
            return iMenuWidth;
        }
        /// <summary>
        /// Performs the same calculation as GetItemLen, but the port type and USB flag come from
        /// the printer settings passed in, so columns are sized for the printer the slip goes to.
        /// PrnReceipt must be non-null unless bPreviewFlag is true.
        /// </summary>
        private int GetItemLen1(int iPageWidth, int iFontSizeNo, bool bPreviewFlag, PrinterParamDto PrnReceipt)
        {
            int iMenuWidth = 6;
            if (bPreviewFlag == true)
            {
                iMenuWidth = Decimal.ToInt32(iPageWidth * 8 / iFontSizeNo);
            }
            else if ((PrnReceipt.PrnPortType == "驱动打印") && (PrnReceipt.PrnDrvByUSB != "1"))
            {
                iMenuWidth = Decimal.ToInt32(iPageWidth * 8 / iFontSizeNo);
            }
            else if (iFontSizeNo <= 15)
            {
                iMenuWidth = Decimal.ToInt32(iPageWidth);
            }
            else
            {
                iMenuWidth = Decimal.ToInt32(iPageWidth / 2);
            }
            return iMenuWidth;
        }
        /// <summary>
        /// 根据长度换行打印
        /// </summary>
        /// <param name="str">原字符串</param>
        /// <param name="iLen">每行打印长度</param>
        /// <param name="iAlign">对齐方式0右对齐，1左对齐，2居中对齐,其他右对齐</param>
        /// <returns></returns>
        public List<string> SplitStrByLen(string str, int iLen, int iAlign)
        {
            // Splits str into lines of at most iLen units, measured in bytes under
            // Encoding.Default, so a character that encodes to more than one byte uses more than
            // one unit. str must be non-null.
            string rtnStr = str;
            string getStr = "";
            string alStr = "";
            int strLen = Encoding.Default.GetBytes(rtnStr).Length;
            // An iLen below 1 is raised to 1, so the divisions below never divide by zero.
            if (iLen < 1)
                iLen = 1;
            int count = 1;
            // count is the ceiling of strLen / iLen: 25 bytes at iLen 10 gives 3 lines, while 20
            // bytes gives 2.
            if (strLen % iLen == 0)
            {
                count = strLen / iLen;
            }
            else { count = strLen / iLen + 1; }
            List<string> strlistX = new List<string>();

            // A string that already fits returns a single aligned entry. An empty string also
            // takes this path and yields one padded line.
            if (strLen <= iLen)
            {
                switch (iAlign)
                {
                    case 0:
                        alStr = rtnStr.SubStringByCharRight(iLen, " ");
                        // For alignment 0, one space is appended if the padded result is still
                        // shorter in bytes than iLen.
                        if (Encoding.Default.GetBytes(alStr).Length < iLen)
                            alStr = alStr + " ";
                        strlistX.Add(alStr);
                        break;
                    case 1:
                        strlistX.Add(rtnStr.SubStringByCharLeft(iLen, " "));
                        break;
                    case 2:
                        strlistX.Add(rtnStr.SubStringByCharCenter(iLen, " "));
                        break;
                    default:
                        strlistX.Add(rtnStr.SubStringByCharRight(iLen, " "));
                        break;
                }
                return strlistX;
            }
            // The loop always runs count times. Each pass takes a leading chunk of up to iLen,
            // trims trailing spaces, aligns it per iAlign and adds it to the list.
            for (int i = 0; i < count; i++)
            {
                getStr = rtnStr.SubStringByCharRight(iLen, " ");
                getStr = getStr.TrimEnd();
                switch (iAlign)
                {
                    case 0:
                        strlistX.Add(getStr.SubStringByCharRight(iLen, " "));
                        break;
                    case 1:
                        strlistX.Add(getStr.SubStringByCharLeft(iLen, " "));
                        break;
                    case 2:
                        strlistX.Add(getStr.SubStringByCharCenter(iLen, " "));
                        break;
                    default:
                        strlistX.Add(getStr.SubStringByCharRight(iLen, " "));
                        break;
                }
                // The taken text is removed from the remainder with Replace, so the next pass
                // starts after it. Replace removes every occurrence of that text, so an identical
                // stretch later in the string is dropped as well. An empty chunk leaves the
                // remainder unchanged.
                if (getStr.Length > 0)
                    rtnStr = rtnStr.Replace(getStr, "");
            }
            return strlistX;
        }
        #endregion
    }
}
