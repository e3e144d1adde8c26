using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.DtoModels.LDModelDto;
using Models.PrintModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Receipt printing contract. Print methods report their outcome as an EnumPrinterStatus. Only
    /// PrnPreviewTickInfo and DefaultPrinter return something else. PrnVipTickInfo is the one print
    /// method that takes no PrinterParamDto.
    /// </summary>
    public interface IPrnModelBusiness
    {
        /// <summary>
        /// The handover text arrives already built as a list of strings. The other print methods
        /// take DTOs and build the text themselves.
        /// </summary>
        EnumPrinterStatus PrnHandOverInfo(List<String> sWorkListStr, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);
        /// <summary>
        /// 按照后台需求的格式生成小票内容列表(注:后面用这个方法生成小票的打印内容
        /// </summary>
        /// <param name="PrnMaster"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <returns></returns>
        EnumPrinterStatus PrnTickInfoThread(t_sale_masterDto PrnMaster, List<MemberCardNumDto> CardNumList, t_vip_infoDto VipMasterInfo, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);

        /// <summary>
        /// The lines come as an ObservableCollection, so a collection bound to a WPF view can be
        /// passed as it is.
        /// </summary>
        EnumPrinterStatus LDPrnTickInfoThread(string createname, string handcardno, System.Collections.ObjectModel.ObservableCollection<LDSelectedProductAndProjectDto> printList, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);

        /// <summary>
        /// 打印会员操作小票
        /// </summary>
        /// <param name="VipOperInfo"></param>
        /// <param name="vipInfo"></param>
        /// <param name="PrnSendParam"></param>
        /// <returns></returns>
        EnumPrinterStatus PrnVipTickInfo(PrnVipOperInfoDto VipOperInfo, t_vip_infoDto vipInfo, PrnSendModelDto PrnSendParam);

        /// <summary>
        /// 打印鞋包操作
        /// </summary>
        /// <param name="PrnMaster"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <returns></returns>
        EnumPrinterStatus PrnShoeTickInfoThread(t_sale_masterDto PrnMaster, t_vip_infoDto VipMasterInfo, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);

        /// <summary>
        /// 生成小票打印内容预览
        /// </summary>
        /// <param name="PrnMaster"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <returns></returns>
        List<PrnTicketInfo> PrnPreviewTickInfo(t_sale_masterDto PrnMaster, t_vip_infoDto VipMasterInfo, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);

        /// <summary>
        /// This is the only member here that returns neither a printer status nor ticket lines.
        /// </summary>
        string DefaultPrinter();

        /// <summary>
        /// The amounts come in as decimals, but referrer and sellmoney are strings. Any formatting
        /// of sellmoney is therefore the caller's job.
        /// </summary>
        EnumPrinterStatus PrnOpenVipMemberTickInfo(t_vip_infoDto VipMasterInfo, string payname, decimal payamt, decimal rechargeAmt, decimal sendAmt, decimal initAmt, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam,String referrer,String sellmoney);

        /// <summary>
        /// Unlike PrnOpenVipMemberTickInfo, payamt and sendamt arrive as strings. The caller must
        /// format them before the call.
        /// </summary>
        EnumPrinterStatus PrnRechargeVipMeberTickInfo(t_vip_infoDto VipMasterInfo, string payname, string payamt, string sendamt, string BillNo, string tlidname, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);

        /// <summary>
        /// 通用打印操作
        /// </summary>
        /// <param name="prnTicketInfos"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <param name="prnMode"></param>
        /// <returns></returns>
        EnumPrinterStatus PrnGeneralPurposeTickInfo(List<PrnTicketInfo> prnTicketInfos, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam, t_bi_print_infoDto prnMode = null);
        /// <summary>
        /// 打印商品小票
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="bedname"></param>
        /// <param name="handcardno"></param>
        /// <param name="remark"></param>
        /// <param name="productDtos"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <returns></returns>
        EnumPrinterStatus PrintProductTickInfo(string roomName, string bedname, string handcardno, string remark, List<t_bi_productDto> productDtos, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);
        /// <summary>
        /// 打印养生项目小票
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="bedname"></param>
        /// <param name="handcardno"></param>
        /// <param name="remark"></param>
        /// <param name="productDtos"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <returns></returns>
        EnumPrinterStatus PrintServiceTickInfo(string roomName, string bedname, string handcardno, string remark, List<t_service_infoDto> productDtos, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam);
        /// <summary>
        /// 打印会员之间的转账操作
        /// </summary>
        /// <param name="InMember"></param>
        /// <param name="OutMember"></param>
        /// <param name="PrnReceipt"></param>
        /// <param name="PrnSendParam"></param>
        /// <returns></returns>
        EnumPrinterStatus PrnMemberTransferTickInfo(t_vip_infoDto InMember,t_vip_infoDto OutMember, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam,String BillNo, string amt, string sendamt, string totalamt, string remark);
    }
}
