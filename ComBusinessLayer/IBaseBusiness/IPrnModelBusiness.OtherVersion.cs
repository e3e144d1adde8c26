/*
 * Declares receipt and ticket printing. Most methods take a PrinterParamDto for the receipt setup
 * and a PrnSendModelDto for sending, and report an EnumPrinterStatus. The exceptions are the
 * preview method, which returns ticket objects, and DefaultPrinter, which returns a string.
 */
using Models.ClientModels;
using Models.DtoModels;
using Models.PrintModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IPrnModelBusiness
    {

        /// <summary>
        /// Receives the handover content as a ready list of strings.
        /// </summary>
        EnumPrinterStatus PrnHandOverInfo(List<string> sWorkListStr, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);

        /// <summary>
        /// Takes the sale master plus a MemberCardNumDto list, which the shoe and preview variants
        /// below do not take.
        /// </summary>
        EnumPrinterStatus PrnTickInfoThread(
    t_sale_masterDto PrnMaster,
    List<MemberCardNumDto> CardNumList,
    t_vip_infoDto VipMasterInfo,
    PrinterParamDto PrnReceipt,
    PrnSendModelDto PrnSendParam);


        /// <summary>
        /// Unlike the other ticket methods, this one takes no PrinterParamDto, and the member
        /// operation arrives as a PrnVipOperInfoDto.
        /// </summary>
        EnumPrinterStatus PrnVipTickInfo(PrnVipOperInfoDto VipOperInfo, t_vip_infoDto vipInfo, PrnSendModelDto PrnSendParam);

       
        EnumPrinterStatus PrnShoeTickInfoThread(
         t_sale_masterDto PrnMaster,
         t_vip_infoDto VipMasterInfo,
         PrinterParamDto PrnReceipt,
         PrnSendModelDto PrnSendParam);
        /// <summary>
        /// Takes the same inputs as PrnShoeTickInfoThread but returns PrnTicketInfo objects instead
        /// of a printer status.
        /// </summary>
        List<PrnTicketInfo> PrnPreviewTickInfo(
    t_sale_masterDto PrnMaster,
    t_vip_infoDto VipMasterInfo,
    PrinterParamDto PrnReceipt,
    PrnSendModelDto PrnSendParam);

       
        /// <summary>
        /// This is the only method here that takes no parameters at all.
        /// </summary>
        string DefaultPrinter();

        /// <summary>
        /// The pay name and amount are passed as strings, not decimals.
        /// </summary>
        EnumPrinterStatus PrnOpenVipMemberTickInfo(t_vip_infoDto VipMasterInfo, string payname, string payamt, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);

        /// <summary>
        /// Adds a send amount and a bill number to the fields of the open-member ticket above.
        /// </summary>
        EnumPrinterStatus PrnRechargeVipMeberTickInfo(t_vip_infoDto VipMasterInfo,
               string payname, string payamt, string sendamt,string BillNo,
               PrinterParamDto PrnReceipt,
               PrnSendModelDto PrnSendParam);

        /// <summary>
        /// 会员余额充值返利打印
        /// </summary>
        /// <param name="prnTicketInfos"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <param name="prnMode"></param>
        /// <returns></returns>
        EnumPrinterStatus PrnGeneralPurposeTickInfo(List<PrnTicketInfo> prnTicketInfos,
        PrinterParamDto PrnReceipt,
        PrnSendModelDto PrnSendParam,
        t_bi_print_infoDto prnMode = null);

        EnumPrinterStatus PrintProductTickInfo(string roomName, string bedname, string handcardno, string remark, List<t_bi_productDto> productDtos, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);
        /// <summary>
        /// Has the same parameter shape as PrintProductTickInfo, but the list named productDtos
        /// holds t_service_infoDto items.
        /// </summary>
        EnumPrinterStatus PrintServiceTickInfo(string roomName, string bedname, string handcardno, string remark, List<t_service_infoDto> productDtos, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);
    }
}
