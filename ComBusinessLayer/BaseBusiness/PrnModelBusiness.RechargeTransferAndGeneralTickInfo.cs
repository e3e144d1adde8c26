/*
 * Builds and prints stored-value membership receipts: a top-up voucher, a member-to-member
 * transfer voucher, and any prepared list of lines. It also uploads an image of a WeChat payment
 * receipt in the background. The private builders turn member data and amounts into an ordered
 * list of PrnTicketInfo lines, each with text plus font, underline, bold and height settings. The
 * public Prn methods call a builder, may append two reprint marker lines, then route the list to a
 * driver, USB, COM, LPT or network printer as PrinterParamDto directs. Each public print method
 * returns an EnumPrinterStatus instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ComBusinessLayer.IBaseBusiness;
using Models.PrintModels;
using Models.DtoModels;
using SeviceLayer;
using Newtonsoft.Json.Linq;
using System.Windows;
using ComBusinessLayer.Model;
using System.Data.SQLite;
using System.Runtime.InteropServices;
using Models.ClientModels;
using ICSharpCode.SharpZipLib.GZip;
using System.IO;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// Created with each PrnModelBusiness object, typed as the IRoomBusines interface over a
        /// concrete RoomBusines.
        /// </summary>
        private IRoomBusines roomBusines = new RoomBusines();

        /// <summary>
        /// 获取储蓄卡充值凭证
        /// </summary>
        /// <param name="VipMasterInfo"></param>
        /// <param name="payname"></param>
        /// <param name="payamt"></param>
        /// <param name="sendamt"></param>
        /// <param name="BillNo"></param>
        /// <param name="tlidname"></param>
        /// <returns></returns>
        private List<PrnTicketInfo> RechargeVipMeberTickInfo(t_vip_infoDto VipMasterInfo, string payname, string payamt
             , string sendamt, string BillNo, string tlidname)
        {
            // Builds the top-up voucher lines in print order: centred store name and title, a
            // full-width rule, bill number, card number, holder, top-up amount, bonus amount,
            // balance, payment method, optional referrer, operation time, operator and a closing
            // rule. payamt and sendamt print exactly as passed in.
            List<PrnTicketInfo> prnRechargeInfos = new List<PrnTicketInfo>();
            //第一行门店名称
            PrnTicketInfo prnTitleInfo = new PrnTicketInfo();
            // The width comes from the global CommBusiness.sysPrnParam, not from the PrnReceipt
            // given to the public method. int.Parse throws on a non-numeric setting, and the
            // public callers turn that into PrinterOtherError.
            int iPrnWordWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
            // GetItemLen derives the centring width for font number 12 from the paper width, and
            // both title lines share that iLen.
            int iLen = GetItemLen(iPrnWordWidth, 12, false);
            // StoreInfo is dereferenced directly, so it must be loaded before any voucher is
            // built.
            prnTitleInfo.sPrnLineStr = CommBusiness.systemParam.StoreInfo.name.SubStringByCharCenter(iLen, " ");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 12; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "储蓄卡充值凭证".SubStringByCharCenter(iLen, " ");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 12; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            // An empty string extended with '-' to the full character width forms the rule under
            // the titles, printed at font 8 like the body lines.
            prnTitleInfo.sPrnLineStr = "".SubStringByCharRight(iPrnWordWidth, "-");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "单号：" + BillNo;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "卡号：" + VipMasterInfo.vipno;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "持卡人：" + VipMasterInfo.name;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "充值金额：" + payamt;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "赠送金额：" + sendamt;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            // The balance is read from VipMasterInfo.nowmoney as passed; nothing here adds payamt
            // or sendamt to it. The "#0.00" format always gives two decimals, so 1234.5 prints as
            // 1234.50 and 0.5 as 0.50.
            prnTitleInfo.sPrnLineStr = "储蓄余额：" + VipMasterInfo.nowmoney.ToString("#0.00");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "付款方式：" + payname;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            // The referrer line is skipped when tlidname is null, empty or whitespace, making the
            // voucher one line shorter. When it prints, it uses font 9 instead of the body's font
            // 8.
            if (!string.IsNullOrWhiteSpace(tlidname))
            {
                prnTitleInfo = new PrnTicketInfo();
                prnTitleInfo.sPrnLineStr = "推荐人：" + tlidname;
                prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 9; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
                prnRechargeInfos.Add(prnTitleInfo);
            }
            prnTitleInfo = new PrnTicketInfo();
            // The time is taken when the list is built, not when the printer finishes.
            prnTitleInfo.sPrnLineStr = "操作日期：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 10; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            // SysUserModel is dereferenced directly; if it is null, a NullReferenceException
            // reaches the caller's catch.
            prnTitleInfo.sPrnLineStr = "操作人：" + CommBusiness.systemParam.SysUserModel.name;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 11; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            // The closing rule is shorter than the top rule: the width minus 13, at font 12. For
            // example, a width of 48 asks for 35 dashes.
            prnTitleInfo.sPrnLineStr = "".SubStringByCharRight(iPrnWordWidth - 13, "-");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 12; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            return prnRechargeInfos;
        }

        /// <summary>
        /// 调用打印会员储蓄凭证
        /// </summary>
        /// <param name="VipMasterInfo"></param>
        /// <param name="PrnReceipt">打印参数</param>
        /// <param name="PrnSendParam">打印发送参数</param>
        /// <param name="BillNo">储蓄单号</param>
        /// <returns></returns>
        public Models.ClientModels.EnumPrinterStatus PrnRechargeVipMeberTickInfo(t_vip_infoDto VipMasterInfo
            ,string payname,string payamt,string sendamt,string BillNo,string tlidname
            , PrinterParamDto PrnReceipt
            , PrnSendModelDto PrnSendParam)
        {
            // Covers the whole build-and-print path. Any exception comes back as PrinterOtherError
            // instead of propagating, including a non-numeric width setting, a null member DTO or
            // a null PrnPort.
            try
            {
                List<PrnTicketInfo> lstTitleInfo = new List<PrnTicketInfo>();
                List<PrnItemSet> lstItemHead = new List<PrnItemSet>();
                List<PrnItemSet> lstDetail = new List<PrnItemSet>();
                List<PrnItemSet> lstTotal = new List<PrnItemSet>();
                
                // The builder's list replaces the empty one created above. Reprint markers are
                // appended after the closing rule, so they print at the bottom of the voucher.
                lstTitleInfo = RechargeVipMeberTickInfo(VipMasterInfo, payname,payamt,sendamt,BillNo,tlidname);
                #region 重打单处理
                // PrnReceipt is read here before its null check further down. A null PrnReceipt on
                // a reprint therefore ends in PrinterOtherError, not PrinterTypeError.
                if (PrnSendParam != null && PrnSendParam.TicketRePrint)
                {
                    int iBefPrintWordCount = 0;
                    int printWidth = 0;
                    int iAftPrintWordCount = 0;
                    printWidth = int.Parse(PrnReceipt.PrnWordWidth);
                    // Worked widths for a 48-character paper. The label line gets (48 - 12) / 2 =
                    // 18 leading dashes and 48 - 11 - 18 = 19 trailing. The time line gets (48 -
                    // 29) / 2 = 9 leading and 48 - 27 - 9 = 12 trailing. Integer division drops
                    // the remainder, so for 49 the label line gets 18 leading and 20 trailing
                    // dashes.
                    iBefPrintWordCount = printWidth - 12;
                    iBefPrintWordCount = iBefPrintWordCount / 2;
                    int printWidthPer = int.Parse(PrnReceipt.PrnWordWidth) - 29; ;
                    iAftPrintWordCount = printWidthPer / 2;
                    lstTitleInfo.Add(new PrnTicketInfo { sPrnLineStr = "".SubStringByCharRight(iBefPrintWordCount, "-") + "此单为重打单" + "".SubStringByCharRight(printWidth - 11 - iBefPrintWordCount, "-"), iUnderLine = 0, iPrnFontNo = 8, iSolid = 0, iHeigtTimes = 0 });
                    lstTitleInfo.Add(new PrnTicketInfo { sPrnLineStr = "".SubStringByCharRight(iAftPrintWordCount, "-") + "重打时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "".SubStringByCharRight(printWidth - 27 - iAftPrintWordCount, "-"), iPrnFontNo = 8, iSolid = 0, iHeigtTimes = 0, iUnderLine = 0 });
                }
                #endregion
                // Checks run in this order: an empty list gives PrinterNoDataError, a null
                // PrnReceipt gives PrinterTypeError, and only then does PrnPortType choose the
                // transport.
                if (lstTitleInfo != null && lstTitleInfo.Count > 0)
                {
                    if (PrnReceipt != null)
                    {
                        // Driver mode: PrnDrvByUSB "0" takes the driver path. Any other value,
                        // including null, goes to PrintByUSB with an empty third argument.
                        if (PrnReceipt.PrnPortType == "驱动打印")
                        {
                            if (PrnReceipt.PrnDrvByUSB == "0")
                            {
                                // The driver payload copies logos, width and end feed lines from
                                // PrnReceipt and uses ReceiptType 1. Each line is deep-cloned, so
                                // later changes to lstTitleInfo do not reach the payload.
                                PrnSendDrvInfoDto printInfo = new PrnSendDrvInfoDto();
                                printInfo.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                printInfo.EndLogoUrl = PrnReceipt.EndLogoUrl;

                                printInfo.ReceiptLength = PrnReceipt.PrnWordWidth;
                                printInfo.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                printInfo.ReceiptType = 1;
                                foreach (var item in lstTitleInfo)
                                {
                                    printInfo.PrnTicketInfoList.Add(item.DeepClone());
                                }

                                return PrintByDriver(printInfo, PrnReceipt);
                            }
                            return PrintByUSB(lstTitleInfo, PrnReceipt, "");
                        }
                        if (PrnReceipt.PrnPortType == "端口打印")
                        {
                            // Port mode: "none", matched in any letter case, returns
                            // PrinterParamError before any port is opened.
                            if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                            {
                                return Models.ClientModels.EnumPrinterStatus.PrinterParamError;
                            }
                            // Contains is case-sensitive, so "COM3" takes the serial path but
                            // "com3" falls through to PrinterTypeError. COM is tested before LPT,
                            // so a name holding both goes to COM.
                            if (PrnReceipt.PrnPort.Contains("COM"))
                            {
                                return PrintByCOM(lstTitleInfo, PrnReceipt);
                            }
                            if (PrnReceipt.PrnPort.Contains("LPT"))
                            {
                                return PrintByLPT(lstTitleInfo, PrnReceipt);
                            }
                            return Models.ClientModels.EnumPrinterStatus.PrinterTypeError;
                        }
                        // Any port type other than the two handled ones returns success without
                        // sending anything to a printer.
                        return Models.ClientModels.EnumPrinterStatus.PrinterStatusSuccess;
                    }
                    return Models.ClientModels.EnumPrinterStatus.PrinterTypeError;
                }
                return Models.ClientModels.EnumPrinterStatus.PrinterNoDataError;
            }
            catch
            {
                return Models.ClientModels.EnumPrinterStatus.PrinterOtherError;
            }
        }

        /// <summary>
        /// 调用打印小票（通用方法）
        /// </summary>
        /// <param name="prnTicketInfos"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <param name="prnMode"></param>
        /// <returns></returns>
        public Models.ClientModels.EnumPrinterStatus PrnGeneralPurposeTickInfo(List<PrnTicketInfo> prnTicketInfos, PrinterParamDto PrnReceipt,
            PrnSendModelDto PrnSendParam, t_bi_print_infoDto prnMode = null)
        {
            // Uses the same routing as the voucher methods, but for lines built elsewhere, with an
            // extra network branch and no reprint markers. lstTitleInfo is the caller's own list,
            // not a copy.
            try
            {
                List<PrnTicketInfo> lstTitleInfo = prnTicketInfos;
                List<PrnItemSet> lstItemHead = new List<PrnItemSet>();
                List<PrnItemSet> lstDetail = new List<PrnItemSet>();
                List<PrnItemSet> lstTotal = new List<PrnItemSet>();
                if (prnTicketInfos != null && prnTicketInfos.Count > 0)
                {
                    // For dish tickets with a detail font number of 15 or more, every line's
                    // height multiplier is set to 1. This changes the caller's PrnTicketInfo
                    // objects in place. It also reads PrnReceipt before its null check, so in this
                    // branch a null PrnReceipt ends in PrinterOtherError.
                    if (PrnSendParam != null && PrnSendParam.PrnDishTicketFlag)
                    {
                        foreach (PrnTicketInfo pti in prnTicketInfos)
                        {
                            if (PrnReceipt.TicketDetailFontNo != 9 && PrnReceipt.TicketDetailFontNo >= 15)
                            {
                                pti.iHeigtTimes = 1;
                            }
                        }
                    }

                    if (PrnReceipt != null)
                    {
                        if (PrnReceipt.PrnPortType == "驱动打印")
                        {
                            if (PrnReceipt.PrnDrvByUSB == "0")
                            {
                                PrnSendDrvInfoDto printInfo = new PrnSendDrvInfoDto();
                                printInfo.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                printInfo.EndLogoUrl = PrnReceipt.EndLogoUrl;

                                printInfo.ReceiptLength = PrnReceipt.PrnWordWidth;
                                printInfo.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                printInfo.ReceiptType = 1;
                                // The lines are deep-cloned into the driver payload after any
                                // height change above, so the payload carries the adjusted
                                // heights.
                                foreach (var item in prnTicketInfos)
                                {
                                    printInfo.PrnTicketInfoList.Add(item.DeepClone());
                                }

                                return PrintByDriver(printInfo, PrnReceipt);
                            }
                            return PrintByUSB(prnTicketInfos, PrnReceipt, "");
                        }
                        if (PrnReceipt.PrnPortType == "端口打印")
                        {
                            // Port handling matches the voucher methods: "none" in any case means
                            // PrinterParamError, then a case-sensitive COM test, then LPT,
                            // otherwise PrinterTypeError.
                            if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                            {
                                return Models.ClientModels.EnumPrinterStatus.PrinterParamError;
                            }
                            if (PrnReceipt.PrnPort.Contains("COM"))
                            {
                                return PrintByCOM(lstTitleInfo, PrnReceipt);
                            }
                            if (PrnReceipt.PrnPort.Contains("LPT"))
                            {
                                return PrintByLPT(lstTitleInfo, PrnReceipt);
                            }
                            return Models.ClientModels.EnumPrinterStatus.PrinterTypeError;
                        }
                        if (PrnReceipt.PrnPortType == "网口")
                        {
                            // Network printing gets only the lines and prnMode. prnMode is null
                            // when the caller omits it, and PrnReceipt is not passed on.
                            return PrintByNET(lstTitleInfo, prnMode);
                        }
                        // Port types other than driver, port and network report success without
                        // printing.
                        return Models.ClientModels.EnumPrinterStatus.PrinterStatusSuccess;
                    }
                    return Models.ClientModels.EnumPrinterStatus.PrinterTypeError;
                }
                return Models.ClientModels.EnumPrinterStatus.PrinterNoDataError;
            }
            catch
            {
                return Models.ClientModels.EnumPrinterStatus.PrinterOtherError;
            }
        }
        /// <summary>
        /// Turns a finished sale receipt into an image and uploads it for the sale's WeChat
        /// payment, but only after every gate below passes. The gates before the directory step
        /// return without logging. Rendering and upload run on a background task, so this method
        /// returns before either finishes and gives the caller no result. A null PrnMaster throws
        /// to the caller, because it is read outside any try block.
        /// </summary>
        public static void UpLoadWechatTicketInfo(PrinterParamDto PrnReceipt, List<PrnTicketInfo> ticketInfos, t_sale_masterDto PrnMaster)
        {
            if (CommBusiness.systemParam.WechatTicketFlag != "1")
            {
                return;
            }
            // Only the LeShua payment platform is handled; any other platform returns here.
            if (!(CommBusiness.PaymentPlat == EnumPaymentPlatForm.LeShua))
            {
                return;
            }
            if (PrnMaster.SalePaywayDtos == null || PrnMaster.SalePaywayDtos.Count <= 0)
            {
                return;
            }

            // The first payway with the WeChat pay id is used, so a sale with several WeChat
            // entries uploads only for the first.
            var wechatPay = PrnMaster.SalePaywayDtos.FirstOrDefault(c => c.payid == Constants.PAY_WECHAT);
            if (wechatPay == null)
            {
                return;
            }
            // All six WeChat fields must be non-blank. wxclientid also names the image file, and
            // the whole payway entry is handed to the upload call.
            if (string.IsNullOrWhiteSpace(wechatPay.wxtrade) ||
                string.IsNullOrWhiteSpace(wechatPay.wxclientid) ||
                string.IsNullOrWhiteSpace(wechatPay.wx_transaction_id) ||
                string.IsNullOrWhiteSpace(wechatPay.wx_merchant_id) ||
                string.IsNullOrWhiteSpace(wechatPay.wx_sub_merchant_id) ||
                string.IsNullOrWhiteSpace(wechatPay.wx_openid))
            {
                //微信支付返回的字段不全
                return;
            }

            // The folder is named wechatTicket and sits directly under the application's base
            // directory.
            string wechatTicketPath = AppDomain.CurrentDomain.BaseDirectory + "wechatTicket";
            if (!Directory.Exists(wechatTicketPath))
            {
                // If the folder cannot be created, the failure is logged and the method returns
                // before any task starts.
                try
                {
                    Directory.CreateDirectory(wechatTicketPath);
                }
                catch (Exception ex)
                {
                    Log4NetService.NotesToFile("创建微信电子小票目录失败：" + ex.Message);
                    return;
                }
            }

            //电子小票
            Task.Factory.StartNew(() =>
            {
                // Runs inside a fire-and-forget task. The payload mirrors the driver-print
                // payload, and lines are cloned when the task runs, not when the method is called.
                // Changes the caller makes to ticketInfos before then can therefore appear in the
                // image. Exceptions outside the inner try blocks, such as from the upload call,
                // stay inside the task and are not seen by the caller.
                PrnSendDrvInfoDto printInfo = new PrnSendDrvInfoDto();
                printInfo.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                printInfo.EndLogoUrl = PrnReceipt.EndLogoUrl;

                printInfo.ReceiptLength = PrnReceipt.PrnWordWidth;
                printInfo.FeedingEndLines = PrnReceipt.FeedingEndLines;
                printInfo.ReceiptType = 1;
                foreach (var item in ticketInfos)
                {
                    printInfo.PrnTicketInfoList.Add(item.DeepClone());
                }
                int iret = 0;
                try
                {
                    // PrintTicketImage receives wxclientid as the image name, and its int result
                    // decides whether the upload goes ahead.
                    iret = printInfo.PrintTicketImage(wechatPay.wxclientid);//以订单号为图片名
                }
                catch (Exception ex)
                {
                    Log4NetService.NotesToFile("生成微信电子小票异常:" + ex.Message);
                    return;
                }
                // A result of -2 gets its own log message. Any other value of 0 or below is logged
                // as a generic failure. Only positive values continue.
                if (iret == -2)
                {
                    Log4NetService.NotesToFile("生成微信电子小票失败，未设置不小票打印设置");
                    return;
                }
                if (iret <= 0)
                {
                    Log4NetService.NotesToFile("生成微信电子小票失败");
                    return;
                }
                // The image is expected at the wechatTicket folder plus wxclientid with a .png
                // extension; for client id ABC123 that is wechatTicket\ABC123.png. If no file is
                // there, the miss is logged and nothing is uploaded.
                string fullPath = wechatTicketPath + "\\" + wechatPay.wxclientid + ".png";
                if (!File.Exists(fullPath))
                {
                    Log4NetService.NotesToFile("订单" + wechatPay.wxclientid + "生成小票图片" + fullPath + "，不存在");
                    return;
                }
                else
                {
                    //图片存在时，则上传图片
                    var iLogBus = new UpLogBusiness();
                    // UpWechatTicketImage returns an image id string. A blank result is treated as
                    // no upload, and the png stays on disk.
                    var strRetImgId = iLogBus.UpWechatTicketImage(fullPath, wechatPay);

                    if (!string.IsNullOrWhiteSpace(strRetImgId))
                    {
                        //上传成功后，删除图片
                        try
                        {
                            // The file is deleted only after a non-blank id comes back. A failed
                            // delete is swallowed silently, and the file remains.
                            File.Delete(fullPath);
                            Log4NetService.NotesToFile("UpLoadWechatTicketInfo success, deleted image file:" + fullPath);
                        }
                        catch
                        {
                        }
                    }
                }
            });
        }
        /// <summary>
        /// 会员转账凭证
        /// </summary>
        /// <param name="InMember"></param>
        /// <param name="OutMember"></param>
        /// <param name="BillNo"></param>
        /// <param name="amt"></param>
        /// <param name="sendamt"></param>
        /// <param name="totalamt"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        private List<PrnTicketInfo> MemberTransferTickInfo(t_vip_infoDto InMember, t_vip_infoDto OutMember
          , string BillNo,string amt, string sendamt, string totalamt, string remark)
        {
            // Builds the transfer voucher lines in print order: centred store name and title, a
            // short font-12 rule, a full-width font-8 rule, bill number, outgoing card and holder,
            // incoming card and holder, principal, bonus, total, remark, operation time and a
            // closing rule. Amounts print as the strings passed; nothing here checks that totalamt
            // equals amt plus sendamt.
            List<PrnTicketInfo> prnRechargeInfos = new List<PrnTicketInfo>();
            //第一行门店名称
            PrnTicketInfo prnTitleInfo = new PrnTicketInfo();
            // As in the top-up voucher, the width comes from the global print settings, and a
            // non-numeric value throws FormatException to the caller.
            int iPrnWordWidth = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
            int iLen = GetItemLen(iPrnWordWidth, 12, false);
            prnTitleInfo.sPrnLineStr = CommBusiness.systemParam.StoreInfo.name.SubStringByCharCenter(iLen, " ");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 12; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "会员转账凭证".SubStringByCharCenter(iLen, " ");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 12; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            // This short rule uses width minus 13 at font 12, matching the closing rule, and comes
            // before the full-width font-8 rule.
            prnTitleInfo.sPrnLineStr = "".SubStringByCharRight( iPrnWordWidth - 13, "-");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 12; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "".SubStringByCharRight(iPrnWordWidth, "-");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "转账单号：" + BillNo;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            // OutMember and InMember are dereferenced directly. If either is null, the exception
            // becomes PrinterOtherError in PrnMemberTransferTickInfo.
            prnTitleInfo.sPrnLineStr = "转出卡号：" + OutMember.vipno;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "转出持卡人：" + OutMember.name;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "转入卡号：" + InMember.vipno;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "转入持卡人：" + InMember.name;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "转账本金：" + amt;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "转账赠金：" + sendamt;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "合计转账：" + totalamt;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            // The remark line always prints, even when remark is empty, so the voucher length is
            // fixed.
            prnTitleInfo.sPrnLineStr = "备注：" + remark;
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 8; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            // Unlike the top-up voucher, no operator line follows the operation time.
            prnTitleInfo.sPrnLineStr = "操作日期：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 10; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            prnTitleInfo = new PrnTicketInfo();
            prnTitleInfo.sPrnLineStr = "".SubStringByCharRight(iPrnWordWidth -13, "-");
            prnTitleInfo.iUnderLine = 0; prnTitleInfo.iPrnFontNo = 12; prnTitleInfo.iSolid = 0; prnTitleInfo.iHeigtTimes = 0;
            prnRechargeInfos.Add(prnTitleInfo);
            return prnRechargeInfos;
        }
        /// <summary>
        /// 打印会员转账凭证
        /// </summary>
        /// <param name="InMember"></param>
        /// <param name="OutMember"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <param name="BillNo"></param>
        /// <param name="amt"></param>
        /// <param name="sendamt"></param>
        /// <param name="totalamt"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public Models.ClientModels.EnumPrinterStatus PrnMemberTransferTickInfo(t_vip_infoDto InMember, t_vip_infoDto OutMember
             , PrinterParamDto PrnReceipt
            , PrnSendModelDto PrnSendParam, string BillNo, string amt, string sendamt, string totalamt, string remark)
        {
            // Follows the same flow as PrnRechargeVipMeberTickInfo: build, optional reprint
            // markers, then route. Note the parameter order: PrnReceipt and PrnSendParam come
            // before BillNo and the amount strings.
            try
            {
                List<PrnTicketInfo> lstTitleInfo = new List<PrnTicketInfo>();
                List<PrnItemSet> lstItemHead = new List<PrnItemSet>();
                List<PrnItemSet> lstDetail = new List<PrnItemSet>();
                List<PrnItemSet> lstTotal = new List<PrnItemSet>();

                lstTitleInfo = MemberTransferTickInfo(InMember, OutMember, BillNo, amt, sendamt, totalamt, remark);
                #region 重打单处理
                // PrnReceipt is read here before its null check, so a null PrnReceipt on a reprint
                // ends in PrinterOtherError.
                if (PrnSendParam != null && PrnSendParam.TicketRePrint)
                {
                    int iBefPrintWordCount = 0;
                    int printWidth = 0;
                    int iAftPrintWordCount = 0;
                    printWidth = int.Parse(PrnReceipt.PrnWordWidth);
                    // Uses the same arithmetic as the top-up voucher. For a 32-character paper,
                    // the label line gets (32 - 12) / 2 = 10 leading and 32 - 11 - 10 = 11
                    // trailing dashes. The time line gets (32 - 29) / 2 = 1 leading and 32 - 27 -
                    // 1 = 4 trailing.
                    iBefPrintWordCount = printWidth-12;
                    iBefPrintWordCount = iBefPrintWordCount / 2;
                    int printWidthPer = int.Parse(PrnReceipt.PrnWordWidth) - 29; ;
                    iAftPrintWordCount = printWidthPer / 2;
                    lstTitleInfo.Add(new PrnTicketInfo { sPrnLineStr = "".SubStringByCharRight(iBefPrintWordCount, "-") + "此单为重打单" + "".SubStringByCharRight(printWidth - 11 - iBefPrintWordCount, "-"), iUnderLine = 0, iPrnFontNo = 8, iSolid = 0, iHeigtTimes = 0 });
                    lstTitleInfo.Add(new PrnTicketInfo { sPrnLineStr = "".SubStringByCharRight(iAftPrintWordCount, "-") + "重打时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "".SubStringByCharRight(printWidth - 27 - iAftPrintWordCount, "-"), iPrnFontNo = 8, iSolid = 0, iHeigtTimes = 0, iUnderLine = 0 });
                }
                #endregion
                // Returns PrinterNoDataError for an empty list and PrinterTypeError for a null
                // PrnReceipt, in that order, before choosing a transport.
                if (lstTitleInfo != null && lstTitleInfo.Count > 0)
                {
                    if (PrnReceipt != null)
                    {
                        if (PrnReceipt.PrnPortType == "驱动打印")
                        {
                            if (PrnReceipt.PrnDrvByUSB == "0")
                            {
                                // Each line is deep-cloned into the driver payload, as in the
                                // other print methods.
                                PrnSendDrvInfoDto printInfo = new PrnSendDrvInfoDto();
                                printInfo.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                printInfo.EndLogoUrl = PrnReceipt.EndLogoUrl;
                                printInfo.ReceiptLength = PrnReceipt.PrnWordWidth;
                                printInfo.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                printInfo.ReceiptType = 1;
                                foreach (var item in lstTitleInfo)
                                {
                                    printInfo.PrnTicketInfoList.Add(item.DeepClone());
                                }
                                return PrintByDriver(printInfo, PrnReceipt);
                            }
                            return PrintByUSB(lstTitleInfo, PrnReceipt, "");
                        }
                        if (PrnReceipt.PrnPortType == "端口打印")
                        {
                            // "none" in any letter case gives PrinterParamError; a null PrnPort
                            // throws here and yields PrinterOtherError.
                            if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                            {
                                return Models.ClientModels.EnumPrinterStatus.PrinterParamError;
                            }
                            // The case-sensitive COM test comes before LPT; any other port name
                            // returns PrinterTypeError.
                            if (PrnReceipt.PrnPort.Contains("COM"))
                            {
                                return PrintByCOM(lstTitleInfo, PrnReceipt);
                            }
                            if (PrnReceipt.PrnPort.Contains("LPT"))
                            {
                                return PrintByLPT(lstTitleInfo, PrnReceipt);
                            }
                            return Models.ClientModels.EnumPrinterStatus.PrinterTypeError;
                        }
                        // Port types other than driver and port report success without printing.
                        return Models.ClientModels.EnumPrinterStatus.PrinterStatusSuccess;
                    }
                    return Models.ClientModels.EnumPrinterStatus.PrinterTypeError;
                }
                return Models.ClientModels.EnumPrinterStatus.PrinterNoDataError;
            }
            catch
            {
                return Models.ClientModels.EnumPrinterStatus.PrinterOtherError;
            }
        }

        /// <summary>
        /// Sequential layout keeps the five int fields in declared order when the struct is
        /// marshalled to native code. CharSet affects only string and char fields, and this struct
        /// has none.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct OVERLAPPED
        {
            int Internal;
            int InternalHigh;
            int Offset;
            int OffSetHigh;
            int hEvent;

        }
    }
}
