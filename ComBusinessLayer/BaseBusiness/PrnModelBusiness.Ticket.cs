/*
 * Runs a whole receipt job. The public entry points ask the item-set builders for sections 1, 2
 * and 3 (head, middle, end), turn them into ticket rows with MakeTickInfo or LDMakeTickInfo, and
 * pass the rows to SendTicket. SendTicket picks the route from PrinterParamDto: either the driver
 * path or the direct PrintByUSB, PrintByCOM and PrintByLPT paths. Each outcome comes back as an
 * EnumPrinterStatus; exceptions while building or sending are logged and returned as 打印异常.
 */
using Models.ClientModels;
using Models.DtoModels;
using Models.DtoModels.LDModelDto;
using Models.PrintModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness
    {
        /// <summary>
        /// 打印收银小票：按小票格式生成打印项，MakeTickInfo 生成小票行后发送到打印机。
        /// 正式小票（非重打、非预打）另按微信电子小票设置上传小票图片。
        /// </summary>
        public EnumPrinterStatus PrnTickInfoThread(t_sale_masterDto PrnMaster, List<MemberCardNumDto> CardNumList, t_vip_infoDto VipMasterInfo, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam)
        {
            try
            {
                List<PrnItemSet> PrnHeadList;
                List<PrnItemSet> PrnMiddList;
                List<PrnItemSet> PrnEndList;
                //根据打印单模式，生成打印项列表
                if (PrnReceipt.PrnTabModelNameNew == "默认格式(不能修改)" || string.IsNullOrWhiteSpace(PrnReceipt.PrnTabModelNameNew))
                {
                    PrnHeadList = GetParamItemSetList(PrnReceipt, 1, false, PrnSendParam);
                    PrnMiddList = GetParamItemSetList(PrnReceipt, 2, false, PrnSendParam);
                    PrnEndList = GetParamItemSetList(PrnReceipt, 3, false, PrnSendParam);
                }
                else
                {
                    PrnHeadList = GetParamItemSetListNew(PrnReceipt, 1, false, PrnSendParam);
                    PrnMiddList = GetParamItemSetListNew(PrnReceipt, 2, false, PrnSendParam);
                    PrnEndList = GetParamItemSetListNew(PrnReceipt, 3, false, PrnSendParam);
                }
                List<PrnTicketInfo> PrnTicketList = MakeTickInfo(PrnHeadList, PrnMiddList, PrnEndList, PrnMaster, CardNumList, VipMasterInfo, PrnSendParam, PrnReceipt);

                // The e-ticket upload runs only for a non-empty first print and runs before
                // printing, so an exception thrown there skips the print and returns 打印异常.
                if (PrnTicketList != null && PrnTicketList.Count > 0 && !PrnSendParam.TicketRePrint && !PrnSendParam.TicketPrePrint)
                {
                    UpLoadWechatTicketInfo(PrnReceipt, PrnTicketList, PrnMaster);
                }
                return SendTicket(PrnTicketList, PrnReceipt);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("打印收银小票出错：" + ex.Message);
                return EnumPrinterStatus.打印异常;
            }
        }

        /// <summary>
        /// 打印卡模式下单小票：GetLDParamItemSetList 的打印项，LDMakeTickInfo 生成小票行后发送到打印机
        /// </summary>
        public EnumPrinterStatus LDPrnTickInfoThread(string createname, string handcardno, ObservableCollection<LDSelectedProductAndProjectDto> printList, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam)
        {
            try
            {
                // Order tickets always use the LD item sets whatever the template name, and they
                // never upload an e-ticket.
                List<PrnItemSet> PrnHeadList = GetLDParamItemSetList(PrnReceipt, 1, false, PrnSendParam);
                List<PrnItemSet> PrnMiddList = GetLDParamItemSetList(PrnReceipt, 2, false, PrnSendParam);
                List<PrnItemSet> PrnEndList = GetLDParamItemSetList(PrnReceipt, 3, false, PrnSendParam);
                List<PrnTicketInfo> PrnTicketList = LDMakeTickInfo(PrnHeadList, PrnMiddList, PrnEndList, printList, createname, handcardno, PrnSendParam);
                return SendTicket(PrnTicketList, PrnReceipt);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("打印下单小票出错：" + ex.Message);
                return EnumPrinterStatus.打印异常;
            }
        }

        /// <summary>
        /// 按打印机设置发送小票：驱动打印（PrnDrvByUSB 为 "0" 走驱动，否则 USB），端口打印（COM/LPT）
        /// </summary>
        private EnumPrinterStatus SendTicket(List<PrnTicketInfo> PrnTicketList, PrinterParamDto PrnReceipt)
        {
            // An empty or null row list means the ticket could not be built, so nothing is sent.
            if (PrnTicketList == null || PrnTicketList.Count <= 0)
            {
                return EnumPrinterStatus.打印票据构建失败;
            }
            if (PrnReceipt == null)
            {
                return EnumPrinterStatus.打印端口设置错误;
            }
            if (PrnReceipt.PrnPortType == "驱动打印")
            {
                // Only PrnDrvByUSB exactly "0" prints through the driver; any other value, blank
                // included, sends raw commands to the named printer.
                if (PrnReceipt.PrnDrvByUSB == "0")
                {
                    PrnSendDrvInfoDto PrnSendInfo = new PrnSendDrvInfoDto();
                    PrnSendInfo.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                    PrnSendInfo.EndLogoUrl = PrnReceipt.EndLogoUrl;
                    PrnSendInfo.ReceiptLength = PrnReceipt.PrnWordWidth;
                    PrnSendInfo.FeedingEndLines = PrnReceipt.FeedingEndLines;
                    foreach (var item in PrnTicketList)
                    {
                        PrnSendInfo.PrnTicketInfoList.Add(item.DeepClone());
                    }
                    return PrintByDriver(PrnSendInfo, PrnReceipt);
                }
                // The empty string means the USB route never receives a QR link from here.
                return PrintByUSB(PrnTicketList, PrnReceipt, "");
            }
            if (PrnReceipt.PrnPortType == "端口打印")
            {
                // The "none" check ignores case but the COM and LPT matches do not, so "com1"
                // falls through to 打印端口设置错误.
                if (string.IsNullOrWhiteSpace(PrnReceipt.PrnPort) || PrnReceipt.PrnPort.ToLower().Equals("none"))
                {
                    return EnumPrinterStatus.无打印机;
                }
                if (PrnReceipt.PrnPort.Contains("COM"))
                {
                    return PrintByCOM(PrnTicketList, PrnReceipt);
                }
                if (PrnReceipt.PrnPort.Contains("LPT"))
                {
                    return PrintByLPT(PrnTicketList, PrnReceipt);
                }
                return EnumPrinterStatus.打印端口设置错误;
            }
            // Any other PrnPortType sends nothing and returns 打印中.
            return EnumPrinterStatus.打印中;
        }
    }
}
