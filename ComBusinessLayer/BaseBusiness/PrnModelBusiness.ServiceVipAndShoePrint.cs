/*
 * Builds and sends three kinds of receipt: a service ticket, a membership-card ticket and a shoe
 * pickup slip. Service and member tickets take the same path. First, three area lists of
 * PrnItemSet are built (area 1 head, 2 middle, 3 end), then they are turned into PrnTicketInfo
 * print lines, and then the lines go to an output routine. The service ticket picks driver, USB,
 * COM or LPT output itself from its PrinterParamDto, while the member ticket reads the shared
 * CommBusiness.sysPrnParam and hands its lines to AllPrnContent. MakeShoeTickInfo writes its
 * PrnTicketInfo lines directly, with no area lists. The two public methods catch exceptions and
 * report them as EnumPrinterStatus values.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.PrintModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// Prints a service ticket for a room, bed and hand card number. It returns
        /// Printer_Error_Param_Nodata when no lines are produced, and Printer_Error_SrvError after
        /// logging any exception.
        /// </summary>
        public EnumPrinterStatus PrintServiceTickInfo(string roomName, string bedname, string handcardno, string remark,
            List<t_service_infoDto> serviceList,PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam)
        {
            try
            {
                List<PrnTicketInfo> lstPrnTicketInfo = new List<PrnTicketInfo>();
                List<PrnItemSet> lstPrnSetParam_Head = new List<PrnItemSet>();
                List<PrnItemSet> lstPrnSetParam_Mid = new List<PrnItemSet>();
                List<PrnItemSet> lstPrnSetParam_End = new List<PrnItemSet>();

            
                {
                    // The three calls differ only in the area number: 1 head, 2 middle, 3 end. All
                    // three pass true and the same PrnSendParam, and they run before PrnReceipt is
                    // checked for null further down.
                    lstPrnSetParam_Head = GetParamItemSetList2(PrnReceipt, 1, true, PrnSendParam);
                    lstPrnSetParam_Mid = GetParamItemSetList2(PrnReceipt, 2, true, PrnSendParam);
                    lstPrnSetParam_End = GetParamItemSetList2(PrnReceipt, 3, true, PrnSendParam);
                }

                // ServiceTickInfo combines the area settings with the room, bed, hand card, remark
                // and service rows into the final line list. A null or empty result skips every
                // print branch.
                lstPrnTicketInfo = ServiceTickInfo(lstPrnSetParam_Head, lstPrnSetParam_Mid, lstPrnSetParam_End,
                    roomName, bedname, handcardno, remark,
                     serviceList, PrnSendParam);

                if (lstPrnTicketInfo != null && lstPrnTicketInfo.Count > 0)
                {
                    if (PrnReceipt!=null)
                    {
                        // "驱动打印" leads to driver or USB output and "端口打印" to a port. Any other
                        // value, including null, returns Printer_Error_Unknow.
                        if (PrnReceipt.PrnPortType=="驱动打印")
                        {
                            // Only the exact string "0" takes the driver path. Any other
                            // PrnDrvByUSB value, null included, goes to PrintByUSB.
                            if (PrnReceipt.PrnDrvByUSB == "0")
                            {
                                #region 驱动打印
                                {
                                    // The driver path sends logo URLs, width and end feed lines
                                    // together with the lines. ReceiptLength is taken from
                                    // PrnWordWidth.
                                    PrnSendDrvInfoDto PrnSendDrvInfo = new PrnSendDrvInfoDto();
                                    PrnSendDrvInfo.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                    PrnSendDrvInfo.EndLogoUrl = PrnReceipt.EndLogoUrl;
                                    PrnSendDrvInfo.ReceiptLength = PrnReceipt.PrnWordWidth;
                                    PrnSendDrvInfo.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                    PrnSendDrvInfo.ReceiptType = 1;
                                    foreach (PrnTicketInfo Info in lstPrnTicketInfo)
                                    {
                                        // Lines are added one at a time through DeepClone, rather
                                        // than by passing lstPrnTicketInfo itself.
                                        PrnSendDrvInfo.PrnTicketInfoList.Add(Info.DeepClone());
                                    }
                                    return PrintByDriver(PrnSendDrvInfo, PrnReceipt);
                                }
                                #endregion
                            }
                            else
                            {
                                // The USB path gets the line list directly, with an empty string
                                // as its third argument.
                                return PrintByUSB(lstPrnTicketInfo, PrnReceipt, "");
                            }
                        }
                        else if(PrnReceipt.PrnPortType == "端口打印")
                        {
                            // "none" is compared after lowercasing, so "NONE" and "None" also
                            // return Printer_Error_Busy. A null PrnPort throws here, lands in the
                            // catch and ends as Printer_Error_SrvError.
                            if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                            {
                                return EnumPrinterStatus.Printer_Error_Busy;
                            }
                            else if (PrnReceipt.PrnPort.Contains("COM"))
                            {
                                // The COM and LPT tests are case-sensitive substring checks,
                                // unlike the "none" test. A port written as "com1" therefore falls
                                // through to Printer_Error_Parameter.
                                return PrintByCOM(lstPrnTicketInfo, PrnReceipt);
                            }
                            else if (PrnReceipt.PrnPort.Contains("LPT"))
                            {
                                return PrintByLPT(lstPrnTicketInfo, PrnReceipt);
                            }
                            else
                            {
                                return EnumPrinterStatus.Printer_Error_Parameter;
                            }
                        }
                        else
                        {
                            return EnumPrinterStatus.Printer_Error_Unknow;
                        }
                    }
                    else
                    {
                        // Reached only when there are lines to print but no printer settings.
                        return EnumPrinterStatus.Printer_Error_Parameter;
                    }
                }
                return EnumPrinterStatus.Printer_Error_Param_Nodata;
            }
            catch (Exception ex)
            {
                ///写入出错日志
                Log4NetService.NotesToFile("打印服务出错：" + ex.Message);
            }
            // Reached only after the catch, because every other branch returns inside the try.
            return EnumPrinterStatus.Printer_Error_SrvError;
        }

        /// <summary>
        /// 打印会员信息
        /// </summary>
        /// <param name="VipOperInfo">会员操作信息，VipOperType：1充值，2消费，3取消充值，4取消消费，5退款，6销卡，7补卡，8开卡，9续费</param>
        /// <param name="vipInfo">会员信息</param>
        /// <param name="PrnSendParam"></param>
        public EnumPrinterStatus PrnVipTickInfo(PrnVipOperInfoDto VipOperInfo,t_vip_infoDto vipInfo, PrnSendModelDto PrnSendParam)
        {
            try
            {
                PrinterParamDto PrnReceipt = new PrinterParamDto();
                // Sets the ticket count to 1 on the caller's PrnSendParam object before any lines
                // are built. A null PrnSendParam throws here and ends as Printer_Error_Exception.
                PrnSendParam.PrnTicketNums = 1;

                {
                    // The freshly created PrinterParamDto is replaced by the shared
                    // CommBusiness.sysPrnParam, so the settings are whatever that holds at call
                    // time.
                    PrnReceipt = CommBusiness.sysPrnParam;
                }
                List<PrnTicketInfo> lstPrnTicketInfo = new List<PrnTicketInfo>();
                List<PrnItemSet> lstPrnSetParam_Head = new List<PrnItemSet>();
                List<PrnItemSet> lstPrnSetParam_Mid = new List<PrnItemSet>();
                List<PrnItemSet> lstPrnSetParam_End = new List<PrnItemSet>();

                // GetVipParamItemSetList writes formatted name, vipno and mobile back into the
                // object it receives, so it is given the DeepClone result instead of vipInfo. All
                // three calls below format that same object again.
                t_vip_infoDto VipMasterInfo = vipInfo.DeepClone();

                // Only VipOperType 8 produces items. For other types all three lists come back
                // empty, and if VipOperInfo is null they come back null.
                lstPrnSetParam_Head = GetVipParamItemSetList(PrnReceipt, VipOperInfo, VipMasterInfo, 1);
                lstPrnSetParam_Mid = GetVipParamItemSetList(PrnReceipt, VipOperInfo, VipMasterInfo, 2);
                lstPrnSetParam_End = GetVipParamItemSetList(PrnReceipt, VipOperInfo, VipMasterInfo, 3);

                lstPrnTicketInfo = MakeVipTickInfo(lstPrnSetParam_Head, lstPrnSetParam_Mid, lstPrnSetParam_End, VipOperInfo, VipMasterInfo, PrnSendParam);
                // AllPrnContent gets the lines together with the receipt settings and send
                // parameters, and its status is returned unchanged.
                return AllPrnContent(lstPrnTicketInfo, PrnReceipt, PrnSendParam);
            }
            catch (Exception)
            {
            }
            // Any exception, such as a non-numeric PrnWordWidth, is dropped without logging and
            // reported as Printer_Error_Exception.
            return EnumPrinterStatus.Printer_Error_Exception;
        }
        /// <summary>
        /// Returns the PrnItemSet layout for one area (iTmpAreaSort 1, 2 or 3) of a member ticket,
        /// or null if either input is null. Every item is tagged with the same area number it was
        /// requested for.
        /// </summary>
        private List<PrnItemSet> GetVipParamItemSetList(PrinterParamDto PrnReceipt, PrnVipOperInfoDto VipOperInfo, t_vip_infoDto VipMasterInfo, int iTmpAreaSort)
        {
            if (VipOperInfo == null || VipMasterInfo == null)
            {
                return null;
            }

            // These three fields are overwritten on the passed object, so the caller's copy
            // changes as a side effect.
            VipMasterInfo.name = CommBusiness.GetFormatString(VipMasterInfo.name);
            VipMasterInfo.vipno = CommBusiness.GetFormatString(VipMasterInfo.vipno);
            VipMasterInfo.mobile = CommBusiness.GetFormatString(VipMasterInfo.mobile);

            List<PrnItemSet> lstPrnItemSet = new List<PrnItemSet>();

            Int32 iNumWeith = 32;
            Int32 iListNumFontNo = 9;
            Int32 iListTitFontNo = 8;
            Int32 iSplitFontNo = 9;

            // int.Parse throws FormatException on a non-numeric width. The default of 32 is always
            // replaced before it is used.
            iNumWeith = int.Parse(PrnReceipt.PrnWordWidth);

            //VipOperType 1充值，2消费，3取消充值，4取消消费，5退款，6销卡，7补卡，8开卡，9续费
            Int32 VipOperType = VipOperInfo.VipOperType;
            PrnItemSet Info = null;
            //打印部分不是子项
            #region  消费打印
            //取数据
            //消费小票
            if ((iTmpAreaSort == 1) && VipOperType == 8)
            {
                
                // Area 1 rows follow iPrnSortNo order: title, separator, card number, name,
                // category, phone, time, operator, separator and column headings. The title's
                // width comes from GetItemLen for font 16.
                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                Info.iPrnSortNo = 2;
                Info.iItemNamePrnYN = 0; Info.sItemName = "抬头" + VipOperType.ToString();
                Info.sUserDefStr = "";
                Info.sItemValue = "会员次卡消费凭证";
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = 16;
                Info.iItemWidth = GetItemLen(iNumWeith, Info.iPrnFontNo.Value, false);
                Info.iOverWidth = 2;
                Info.iPrnAlign = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);

                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                Info.iPrnSortNo = 3;
                Info.iItemNamePrnYN = 0; Info.sItemName = "分隔线一" + VipOperType.ToString();
                Info.sUserDefStr = "";
                // The separator uses iNumWeith itself as its width, not a GetItemLen result, so
                // the dash row spans the full configured character width.
                Info.sItemValue = StringExtensions.SubStringByCharRight(string.Empty, iNumWeith, "-");
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iListNumFontNo;
                Info.iItemWidth = iNumWeith;
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);

                //会员卡号
                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                Info.iPrnSortNo = 5;
                // Rows with iItemNamePrnYN 1 carry their label in sUserDefStr. The title and
                // separator rows set it to 0 and leave sUserDefStr empty. sItemName has
                // VipOperType appended, so with type 8 this becomes "卡号8".
                Info.iItemNamePrnYN = 1; Info.sItemName = "卡号" + VipOperType.ToString();
                Info.sUserDefStr = "会员卡号";
                Info.sItemValue = VipMasterInfo.vipno;
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iListNumFontNo;
                Info.iItemWidth = GetItemLen(iNumWeith, Info.iPrnFontNo.Value, false);
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);

                //会员姓名
                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                Info.iPrnSortNo = 6;
                Info.iItemNamePrnYN = 1; Info.sItemName = "会员姓名" + VipOperType.ToString();
                Info.sUserDefStr = "会员姓名";
                Info.sItemValue = VipMasterInfo.name;
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iListNumFontNo;
                Info.iItemWidth = GetItemLen(iNumWeith, Info.iPrnFontNo.Value, false);
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);

                //分类名称
                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                // The category row has iPrnSortNo 6, the same as the name row, and it is added
                // after the name row.
                Info.iPrnSortNo = 6;
                Info.iItemNamePrnYN = 1; Info.sItemName = "会员分类" + VipOperType.ToString();
                Info.sUserDefStr = "会员分类";
                Info.sItemValue = VipMasterInfo.typename;
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iListNumFontNo;
                Info.iItemWidth = GetItemLen(iNumWeith, Info.iPrnFontNo.Value, false);
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);

                //会员电话
                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                Info.iPrnSortNo = 7;
                Info.iItemNamePrnYN = 1; Info.sItemName = "联系电话" + VipOperType.ToString();
                Info.sUserDefStr = "联系电话";
                Info.sItemValue = VipMasterInfo.mobile.ToString();
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iListNumFontNo;
                Info.iItemWidth = GetItemLen(iNumWeith, Info.iPrnFontNo.Value, false);
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);

                //消费时间
                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                Info.iPrnSortNo = 8;
                Info.iItemNamePrnYN = 1; Info.sItemName = "消费时间" + VipOperType.ToString();
                Info.sUserDefStr = "消费时间";
                // The time and operator values come from VipOperInfo, not from the member record,
                // and are placed as strings unchanged.
                Info.sItemValue = VipOperInfo.VipOperTime;
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iListNumFontNo;
                Info.iItemWidth = GetItemLen(iNumWeith, Info.iPrnFontNo.Value, false);
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);

                //操作员
                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                Info.iPrnSortNo = 11;
                Info.iItemNamePrnYN = 1; Info.sItemName = "操作员" + VipOperType.ToString();
                Info.sUserDefStr = "操作员";
                Info.sItemValue = VipOperInfo.VipOperUser;
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iListNumFontNo;
                Info.iItemWidth = GetItemLen(iNumWeith, Info.iPrnFontNo.Value, false);
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);

                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                Info.iPrnSortNo = 12;
                Info.iItemNamePrnYN = 0; Info.sItemName = "分隔线一" + VipOperType.ToString();
                Info.sUserDefStr = "";
                Info.sItemValue = StringExtensions.SubStringByCharRight(string.Empty, iNumWeith, "-");
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iListNumFontNo;
                Info.iItemWidth = iNumWeith;
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);



                Info = new PrnItemSet();
                Info.iAreaSort = 1;
                Info.iPrnSortNo = 13;
                Info.iItemNamePrnYN = 0; Info.sItemName = "列表头" + VipOperType.ToString();
                Info.sUserDefStr = "";
                // The heading widths match the area 2 column widths: iNumWeith - 17, 8 and 9,
                // which add up to iNumWeith. With width 32 that is 15 + 8 + 9. The name heading is
                // padded with SubStringByCharRight and the count headings with
                // SubStringByCharLeft.
                Info.sItemValue = StringExtensions.SubStringByCharRight("项目名称", iNumWeith - 17, " ") + StringExtensions.SubStringByCharLeft("本次消费", 8, " ") + StringExtensions.SubStringByCharLeft("剩余次数", 9, " ");
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iListTitFontNo;
                Info.iItemWidth = iNumWeith;
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);

            }
            // Area 2 defines columns rather than values. Each sItemValue is empty, and each item
            // gives a name, a width and an iItemValueType. The two count columns are type 1, which
            // the existing note says means number formatting, and both have iPrnAlign 1.
            if (iTmpAreaSort == 2 && VipOperType == 8)
            { //明细表
                #region 明细表
                {

                    Info = new PrnItemSet();
                    Info.iAreaSort = 2;
                    Info.iPrnSortNo = 1;
                    Info.iItemNamePrnYN = 0; Info.sItemName = "项目名称";
                    Info.sUserDefStr = "项目名称";
                    Info.sItemValue = "";
                    Info.iItemValueType = 0; //1:为数字格式，需要格式化
                    Info.iPrnFontNo = iListTitFontNo;
                    // 17 is 8 + 9, the widths of the two count columns that follow, so the three
                    // columns together fill one line.
                    Info.iItemWidth = iNumWeith - 17;
                    Info.iOverWidth = 2;
                    Info.iAutoWordrap = 0;
                    lstPrnItemSet.Add(Info);


                    //消费次数
                    Info = new PrnItemSet();
                    Info.iAreaSort = 2;
                    Info.iPrnSortNo = 2;
                    Info.iItemNamePrnYN = 0;
                    Info.sItemName = "本次消费";
                    Info.sUserDefStr = "本次消费";
                    Info.sItemValue = "";
                    Info.iItemValueType = 1; //1:为数字格式，需要格式化
                    Info.iPrnFontNo = iListTitFontNo;
                    Info.iItemWidth = 8;
                    Info.iOverWidth = 2;
                    Info.iPrnAlign = 1;
                    Info.iAutoWordrap = 0;
                    lstPrnItemSet.Add(Info);


                    //剩余次数
                    Info = new PrnItemSet();
                    Info.iAreaSort = 2;
                    Info.iPrnSortNo = 3;
                    Info.iItemNamePrnYN = 0;
                    Info.sItemName = "剩余次数";
                    Info.sUserDefStr = "剩余次数";
                    Info.sItemValue = "";
                    Info.iItemValueType = 1;//1:为数字格式，需要格式化
                    Info.iPrnFontNo = iListTitFontNo;
                    Info.iItemWidth = 9;
                    Info.iOverWidth = 2;
                    Info.iPrnAlign = 1;
                    // Only this last count column sets iAutoWordrap to 1. The name and current-use
                    // columns set it to 0.
                    Info.iAutoWordrap = 1;
                    lstPrnItemSet.Add(Info);

                    // The validity row uses the full width iNumWeith and iItemNamePrnYN 1, unlike
                    // the three columns above it.
                    Info = new PrnItemSet();
                    Info.iAreaSort = 2;
                    Info.iPrnSortNo = 4;
                    Info.iItemNamePrnYN = 1;
                    Info.sItemName = "有效期";
                    Info.sUserDefStr = "有效期";
                    Info.sItemValue = "";
                    Info.iItemValueType = 0;//1:为数字格式，需要格式化
                    Info.iPrnFontNo = iListTitFontNo;
                    Info.iItemWidth = iNumWeith;
                    Info.iOverWidth = 2;
                    Info.iPrnAlign = 1;
                    Info.iAutoWordrap = 1;
                    lstPrnItemSet.Add(Info);
                }
                #endregion
            }

            // Area 3 is a single full-width dash separator, drawn in iSplitFontNo.
            if ((iTmpAreaSort == 3) && VipOperType == 8)
            {
                Info = new PrnItemSet();
                Info.iAreaSort = 3;
                Info.iPrnSortNo = 1;
                Info.iItemNamePrnYN = 0; Info.sItemName = "分隔线一" + VipOperType.ToString();
                Info.sUserDefStr = "";
                Info.sItemValue = StringExtensions.SubStringByCharRight(string.Empty, iNumWeith, "-");
                Info.iItemValueType = 0; //1:为数字格式，需要格式化
                Info.iPrnFontNo = iSplitFontNo;
                Info.iItemWidth = iNumWeith;
                Info.iOverWidth = 2;
                Info.iAutoWordrap = 1;
                lstPrnItemSet.Add(Info);
            }
            #endregion
            // For any VipOperType other than 8, this is an empty list, not null.
            return lstPrnItemSet;
        }

        /// <summary>
        /// Builds a shoe pickup slip directly as PrnTicketInfo lines, reading TmpSaleMaster and
        /// sSingleHandCardNo. The line width comes from CommBusiness.sysPrnParam.PrnWordWidth, and
        /// a non-numeric value throws at int.Parse.
        /// </summary>
        private List<PrnTicketInfo> MakeShoeTickInfo(
            List<PrnItemSet> PrnHeadList, List<PrnItemSet> PrnMiddList, List<PrnItemSet> PrnEndList, t_sale_masterDto TmpSaleMaster, t_vip_infoDto VipMasterInfo,
            PrnSendModelDto PrnSendParam,string sSingleHandCardNo="")
        {
            List<PrnTicketInfo> lstPrnTicketInfo = new List<PrnTicketInfo>();
            PrnTicketInfo Info = new PrnTicketInfo();
            Int32 PrintCommInfoNumWeith = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
            // Gives the character width for font 12, which is used to center the bold title.
            Int32 NumWeith = GetItemLen(PrintCommInfoNumWeith, 12, false);

            Info.sPrnLineStr = StringExtensions.SubStringByCharCenter("取鞋单", NumWeith, " ", 1);
            Info.iUnderLine = 0;
            Info.iPrnFontNo = 12;
            Info.iSolid = 1;
            Info.iHeigtTimes = 0;
            lstPrnTicketInfo.Add(Info);
            NumWeith = GetItemLen(PrintCommInfoNumWeith, 8, false);

            // The bill number line appears only when billno is not blank. The cashier and time
            // lines are always added, and the time is the clock when the slip is built, not the
            // sale time.
            if (!String.IsNullOrWhiteSpace(TmpSaleMaster.billno))
            {
                Info = new PrnTicketInfo();
                Info.sPrnLineStr = "单号：" + TmpSaleMaster.billno;
                Info.iUnderLine = 0;
                Info.iPrnFontNo = 8;
                Info.iSolid = 0;
                Info.iHeigtTimes = 0;
                lstPrnTicketInfo.Add(Info);
            }

            Info = new PrnTicketInfo();
            Info.sPrnLineStr = "收银员：" + TmpSaleMaster.cashname;
            Info.iUnderLine = 0;
            Info.iPrnFontNo = 8;
            Info.iSolid = 0;
            Info.iHeigtTimes = 0;
            lstPrnTicketInfo.Add(Info);

            Info = new PrnTicketInfo();
            Info.sPrnLineStr = "时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Info.iUnderLine = 0;
            Info.iPrnFontNo = 8;
            Info.iSolid = 0;
            Info.iHeigtTimes = 0;
            lstPrnTicketInfo.Add(Info);


            // A non-blank sSingleHandCardNo replaces the sale's handcardnos. If both are blank,
            // the slip has no hand card section at all.
            if (String.IsNullOrWhiteSpace(sSingleHandCardNo))
            {
                if (!String.IsNullOrWhiteSpace(TmpSaleMaster.handcardnos))
                {
                    Info = new PrnTicketInfo();
                    Info.sPrnLineStr = "手牌编号：";
                    Info.iUnderLine = 0;
                    Info.iPrnFontNo = 8;
                    Info.iSolid = 0;
                    Info.iHeigtTimes = 0;
                    lstPrnTicketInfo.Add(Info);


                    // Numbers are joined with two spaces, and ";" is added after every second one.
                    // For "A1,A2,A3", strTmp becomes "A1  A2  ;A3  ", and for four numbers it ends
                    // with a trailing ";".
                    List<string> lstDataStr = SplitStrBySpecItem(TmpSaleMaster.handcardnos, ",");
                    if (lstDataStr != null && lstDataStr.Count() > 0)
                    {
                        string strTmp = "";
                        int iStepNum = 1;
                        foreach(string sItem in lstDataStr)
                        {
                            strTmp += sItem + "  ";
                            if(iStepNum % 2 == 0)
                            {
                                strTmp += ";";
                            }
                            iStepNum++;
                        }
                        // Splitting strTmp again on ";" turns each pair into its own large bold
                        // line, printed at font 16 with iHeigtTimes 2.
                        lstDataStr = SplitStrBySpecItem(strTmp, ";");

                        if(lstDataStr != null && lstDataStr.Count() >0)
                        {
                            foreach (string sItem in lstDataStr)
                            {
                                Info = new PrnTicketInfo();
                                Info.sPrnLineStr = sItem;
                                Info.iUnderLine = 0;
                                Info.iPrnFontNo = 16;
                                Info.iSolid = 1;
                                Info.iHeigtTimes = 2;
                                lstPrnTicketInfo.Add(Info);
                            }
                        }
                        else
                        {
                            // If the second split gives nothing, the whole joined string is
                            // printed as one large line.
                            Info = new PrnTicketInfo();
                            Info.sPrnLineStr = strTmp;
                            Info.iUnderLine = 0;
                            Info.iPrnFontNo = 16;
                            Info.iSolid = 1;
                            Info.iHeigtTimes = 2;
                            lstPrnTicketInfo.Add(Info);
                        }
                    }
                    else
                    {
                        // If the comma split gives nothing, the raw handcardnos text is printed
                        // unchanged as one large line.
                        Info = new PrnTicketInfo();
                        Info.sPrnLineStr = TmpSaleMaster.handcardnos;
                        Info.iUnderLine = 0;
                        Info.iPrnFontNo = 16;
                        Info.iSolid = 1;
                        Info.iHeigtTimes = 2;
                        lstPrnTicketInfo.Add(Info);
                    }
                }
            }
            else
            {
                Info = new PrnTicketInfo();
                Info.sPrnLineStr = "手牌编号：";
                Info.iUnderLine = 0;
                Info.iPrnFontNo = 8;
                Info.iSolid = 0;
                Info.iHeigtTimes = 0;
                lstPrnTicketInfo.Add(Info);

                Info = new PrnTicketInfo();
                // The single number is printed under its label in the same large bold style as the
                // paired lines.
                Info.sPrnLineStr = sSingleHandCardNo;
                Info.iUnderLine = 0;
                Info.iPrnFontNo = 16;
                Info.iSolid = 1;
                Info.iHeigtTimes = 2;
                lstPrnTicketInfo.Add(Info);
            }
            // The finished list is returned without any area-based layout, so it needs no head,
            // middle or end processing.
            return lstPrnTicketInfo;
        }


    }
}
