/*
 * Prints a sale's ticket by building its lines with MakeShoeTickInfo and then sending them through
 * PrintByDriver, PrintByUSB, PrintByCOM or PrintByLPT, chosen by PrnReceipt's port type, driver
 * flag and port name. When CommBusiness.HandKey is positive and LockNeedQrCode accepts
 * CommBusiness.HandLockBand, SaleHandcardDtos decides the shape. A null list or a single distinct
 * handcardno gives one job for the whole sale, while several distinct numbers give one job per
 * handcardno and a combined status. For driver printing, DelphiCallDll.MakeQrCodeJPG writes
 * QrCodeLock.bmp in the current directory before the print call, and that path travels with the
 * job. Results come back as EnumPrinterStatus values: exceptions inside the try blocks become
 * Exception异常, and lines outside them throw to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Models.DtoModels;
using Models.PrintModels;
using Models.ClientModels;
using ComBusinessLayer.IBaseBusiness;
using SeviceLayer;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// Returns the status of the print. OK also comes back when PrnPortType matches neither
        /// known string and nothing is sent. The same build-then-route sequence appears in four
        /// places below, so any change to routing or to the driver DTO has to be repeated in each
        /// copy to keep them alike.
        /// </summary>
        public EnumPrinterStatus PrnShoeTickInfoThread(t_sale_masterDto PrnMaster, t_vip_infoDto VipMasterInfo, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam)
        {
            // Both conditions must hold to reach the hand-card paths. Otherwise the final else
            // builds one job for the whole sale and checks HandLockBand against its own fixed list
            // for the QR image.
            if (CommBusiness.HandKey > 0 && CommBusiness.LockNeedQrCode(CommBusiness.HandLockBand))
            {
                // This check and the grouping below are outside any try, so a null PrnMaster
                // throws a NullReferenceException to the caller instead of returning Exception异常.
                if (PrnMaster.SaleHandcardDtos == null)
                {
                    try
                    {
                        // MakeShoeTickInfo gets fresh empty item lists on every build, so no build
                        // shares them with another. The last argument is an empty string here,
                        // where the per-card loop passes one handcardno.
                        List<PrnTicketInfo> ShoeTicketInfo = new List<PrnTicketInfo>();
                        List<PrnItemSet> itemClothung = new List<PrnItemSet>();
                        List<PrnItemSet> itemAdmin = new List<PrnItemSet>();
                        List<PrnItemSet> itemSale = new List<PrnItemSet>();
                        ShoeTicketInfo = MakeShoeTickInfo(itemClothung, itemAdmin, itemSale, PrnMaster, VipMasterInfo, PrnSendParam, "");
                        // A null or empty build stops here with Exception打印内容为空, before any
                        // printer setting is read.
                        if (ShoeTicketInfo != null && ShoeTicketInfo.Count > 0)
                        {
                            // A missing printer setup gives Exception端口非法, the same status as an
                            // unrecognised port name.
                            if (PrnReceipt != null)
                            {
                                if (PrnReceipt.PrnPortType == "驱动打印")
                                {
                                    string SendOpenLockQrcodeURI = string.Empty;
                                    if (CommBusiness.HandKey > 0 && CommBusiness.LockNeedQrCode(CommBusiness.HandLockBand))
                                    {
                                        // On this path SaleHandcardDtos is already known to be
                                        // null, so this test fails, no image is written and
                                        // SendOpenLockQrcodeURI stays empty for the print call.
                                        if (PrnMaster?.SaleHandcardDtos != null)
                                        {
                                            SendOpenLockQrcodeURI = Environment.CurrentDirectory + "\\QrCodeLock.bmp";
                                            DelphiCallDll.MakeQrCodeJPG(CommBusiness.HandLockBand, PrnMaster?.SaleHandcardDtos[0].handcardno, SendOpenLockQrcodeURI);
                                        }
                                    }
                                    // PrnDrvByUSB is compared as a string. Exactly "0" sends a
                                    // PrnSendDrvInfoDto to PrintByDriver, and any other value,
                                    // null included, goes to PrintByUSB with the ticket list and
                                    // the image path.
                                    if (PrnReceipt.PrnDrvByUSB == "0")
                                    {
                                        // The DTO takes the head and end logos, the word width,
                                        // the trailing feed lines and the QR path from PrnReceipt,
                                        // with ReceiptType fixed at 1.
                                        PrnSendDrvInfoDto prnSendDrvInfoDto = new PrnSendDrvInfoDto();
                                        prnSendDrvInfoDto.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                        prnSendDrvInfoDto.EndLogoUrl = PrnReceipt.EndLogoUrl;
                                        prnSendDrvInfoDto.ReceiptLength = PrnReceipt.PrnWordWidth;
                                        prnSendDrvInfoDto.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                        prnSendDrvInfoDto.OpenLockQrcodeURI = SendOpenLockQrcodeURI;
                                        prnSendDrvInfoDto.ReceiptType = 1;
                                        foreach (PrnTicketInfo item in ShoeTicketInfo)
                                        {
                                            // Each ticket item goes through DeepClone before it is
                                            // added, so the DTO's list holds the cloned items
                                            // rather than the ones in ShoeTicketInfo.
                                            prnSendDrvInfoDto.PrnTicketInfoList.Add(item.DeepClone<PrnTicketInfo>());
                                        }
                                        return PrintByDriver(prnSendDrvInfoDto, PrnReceipt);
                                    }
                                    else
                                    {
                                        return PrintByUSB(ShoeTicketInfo, PrnReceipt, SendOpenLockQrcodeURI);
                                    }
                                }
                                else if (PrnReceipt.PrnPortType == "端口打印")
                                {
                                    // ToLower makes the "none" test case-insensitive. A null
                                    // PrnPort throws here, and the catch turns that into
                                    // Exception异常.
                                    if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                                    {
                                        return EnumPrinterStatus.Exception端口为空;
                                    }
                                    else if (PrnReceipt.PrnPort.Contains("COM"))
                                    {
                                        // Contains is case-sensitive, unlike the "none" test. A
                                        // port of "com1" passes the first test, matches neither
                                        // "COM" nor "LPT", and returns Exception端口非法. COM is
                                        // tested first, so a name containing both substrings goes
                                        // to PrintByCOM.
                                        return PrintByCOM(ShoeTicketInfo, PrnReceipt);
                                    }
                                    else if (PrnReceipt.PrnPort.Contains("LPT"))
                                    {
                                        return PrintByLPT(ShoeTicketInfo, PrnReceipt);
                                    }
                                    else
                                    {
                                        return EnumPrinterStatus.Exception端口非法;
                                    }
                                }
                                else
                                {
                                    // A PrnPortType other than the two known strings returns OK
                                    // without printing anything.
                                    return EnumPrinterStatus.OK;
                                }
                            }
                            else
                            {
                                return EnumPrinterStatus.Exception端口非法;
                            }
                        }
                        else
                        {
                            return EnumPrinterStatus.Exception打印内容为空;
                        }
                    }
                    catch
                    {
                        // Any exception from building, QR generation or any PrintBy call is
                        // swallowed here and reported only as Exception异常.
                        return EnumPrinterStatus.Exception异常;
                    }
                }
                else
                {
                    // An empty but non-null list logs 0, produces no groups and falls into the
                    // loop branch, which then returns OK without printing.
                    SeviceLayer.Log4NetService.NotesToFile("PrnMaster.SaleHandcardDtos.Count():" + PrnMaster.SaleHandcardDtos.Count().ToString());
                    //按手牌分组
                    var SaleHandGroup = PrnMaster.SaleHandcardDtos.GroupBy(c => new { c.handcardno }).Select(g => g.First()).ToList();
                    // The grouping keeps the first record for each distinct handcardno, comparing
                    // the anonymous key by value. Records with cards A, A and B give two groups,
                    // so the per-card loop runs. A and A alone give one group and a single job for
                    // the whole sale.
                    if (SaleHandGroup.Count() == 1)
                    {
                        //一张手牌
                        try
                        {
                            List<PrnTicketInfo> ShoeTicketInfo = new List<PrnTicketInfo>();
                            List<PrnItemSet> itemClothung = new List<PrnItemSet>();
                            List<PrnItemSet> itemAdmin = new List<PrnItemSet>();
                            List<PrnItemSet> itemSale = new List<PrnItemSet>();
                            // With a single distinct card the whole sale is still built with an
                            // empty card argument, not filtered by that card.
                            ShoeTicketInfo = MakeShoeTickInfo(itemClothung, itemAdmin, itemSale, PrnMaster, VipMasterInfo, PrnSendParam, "");
                            if (ShoeTicketInfo != null && ShoeTicketInfo.Count > 0)
                            {
                                if (PrnReceipt != null)
                                {
                                    if (PrnReceipt.PrnPortType == "驱动打印")
                                    {
                                        string SendOpenLockQrcodeURI = string.Empty;
                                        if (CommBusiness.HandKey > 0 && CommBusiness.LockNeedQrCode(CommBusiness.HandLockBand))
                                        {
                                            if (PrnMaster?.SaleHandcardDtos != null)
                                            {
                                                SendOpenLockQrcodeURI = Environment.CurrentDirectory + "\\QrCodeLock.bmp";
                                                // Index 0 names the card found by the grouping,
                                                // since every record carries that one handcardno.
                                                DelphiCallDll.MakeQrCodeJPG(CommBusiness.HandLockBand, PrnMaster?.SaleHandcardDtos[0].handcardno, SendOpenLockQrcodeURI);
                                            }
                                        }
                                        if (PrnReceipt.PrnDrvByUSB == "0")
                                        {
                                            PrnSendDrvInfoDto prnSendDrvInfoDto = new PrnSendDrvInfoDto();
                                            prnSendDrvInfoDto.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                            prnSendDrvInfoDto.EndLogoUrl = PrnReceipt.EndLogoUrl;
                                            prnSendDrvInfoDto.ReceiptLength = PrnReceipt.PrnWordWidth;
                                            prnSendDrvInfoDto.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                            prnSendDrvInfoDto.OpenLockQrcodeURI = SendOpenLockQrcodeURI;
                                            prnSendDrvInfoDto.ReceiptType = 1;
                                            foreach (PrnTicketInfo item in ShoeTicketInfo)
                                            {
                                                prnSendDrvInfoDto.PrnTicketInfoList.Add(item.DeepClone<PrnTicketInfo>());
                                            }
                                            return PrintByDriver(prnSendDrvInfoDto, PrnReceipt);
                                        }
                                        else
                                        {
                                            return PrintByUSB(ShoeTicketInfo, PrnReceipt, SendOpenLockQrcodeURI);
                                        }
                                    }
                                    else if (PrnReceipt.PrnPortType == "端口打印")
                                    {
                                        if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                                        {
                                            return EnumPrinterStatus.Exception端口为空;
                                        }
                                        else if (PrnReceipt.PrnPort.Contains("COM"))
                                        {
                                            return PrintByCOM(ShoeTicketInfo, PrnReceipt);
                                        }
                                        else if (PrnReceipt.PrnPort.Contains("LPT"))
                                        {
                                            return PrintByLPT(ShoeTicketInfo, PrnReceipt);
                                        }
                                        else
                                        {
                                            return EnumPrinterStatus.Exception端口非法;
                                        }
                                    }
                                    else
                                    {
                                        return EnumPrinterStatus.OK;
                                    }
                                }
                                else
                                {
                                    return EnumPrinterStatus.Exception端口非法;
                                }
                            }
                            else
                            {
                                return EnumPrinterStatus.Exception打印内容为空;
                            }
                        }
                        catch
                        {
                            return EnumPrinterStatus.Exception异常;
                        }
                    }
                    else
                    {
                        // LoopStatus starts as OK and is overwritten by each failing card. If
                        // cards A and C fail with different statuses and B prints, C's status is
                        // returned and A's is lost.
                        var i = 0;
                        EnumPrinterStatus LoopStatus = EnumPrinterStatus.OK;
                        foreach (var saleHand in SaleHandGroup)
                        {
                            i++;
                            try
                            {
                                // Each card's build, QR image and print run inside their own try,
                                // so an exception on one card is recorded and the loop moves on to
                                // the next.
                                SeviceLayer.Log4NetService.NotesToFile("处理手牌：" + saleHand.handcardno + "的取鞋单打印");
                                List<PrnTicketInfo> ShoeTicketInfo = new List<PrnTicketInfo>();
                                List<PrnItemSet> itemClothung = new List<PrnItemSet>();
                                List<PrnItemSet> itemAdmin = new List<PrnItemSet>();
                                List<PrnItemSet> itemSale = new List<PrnItemSet>();
                                //改成每次按手牌循环 比如3个手牌 打印3张单 而不是一张单里3个手牌
                                ShoeTicketInfo = MakeShoeTickInfo(itemClothung, itemAdmin, itemSale, PrnMaster, VipMasterInfo, PrnSendParam, saleHand.handcardno);//按手牌 做单张打印
                                // Inside the loop, an empty build or a null PrnReceipt is passed
                                // over without touching LoopStatus, so such a card leaves the
                                // result unchanged. The single-job paths return Exception打印内容为空 or
                                // Exception端口非法 instead.
                                if (ShoeTicketInfo != null && ShoeTicketInfo.Count > 0)
                                {
                                    if (PrnReceipt != null)
                                    {
                                        if (PrnReceipt.PrnPortType == "驱动打印")
                                        {
                                            // Every card uses the same image path, so each
                                            // iteration overwrites QrCodeLock.bmp with the current
                                            // card's code just before passing the path to that
                                            // card's print call.
                                            string SendOpenLockQrcodeURI = string.Empty;
                                            if (CommBusiness.HandKey > 0 && CommBusiness.LockNeedQrCode(CommBusiness.HandLockBand))
                                            {
                                                if (PrnMaster?.SaleHandcardDtos != null)
                                                {
                                                    SendOpenLockQrcodeURI = Environment.CurrentDirectory + "\\QrCodeLock.bmp";
                                                    // The card's own handcardno feeds the image here,
                                                    // not record 0, so each card's job carries its own
                                                    // code.
                                                    DelphiCallDll.MakeQrCodeJPG(CommBusiness.HandLockBand, saleHand.handcardno, SendOpenLockQrcodeURI);
                                                }
                                            }

                                            if (PrnReceipt.PrnDrvByUSB == "0")
                                            {
                                                PrnSendDrvInfoDto prnSendDrvInfoDto = new PrnSendDrvInfoDto();
                                                prnSendDrvInfoDto.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                                prnSendDrvInfoDto.EndLogoUrl = PrnReceipt.EndLogoUrl;
                                                prnSendDrvInfoDto.ReceiptLength = PrnReceipt.PrnWordWidth;
                                                prnSendDrvInfoDto.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                                prnSendDrvInfoDto.OpenLockQrcodeURI = SendOpenLockQrcodeURI;
                                                prnSendDrvInfoDto.ReceiptType = 1;
                                                foreach (PrnTicketInfo item in ShoeTicketInfo)
                                                {
                                                    prnSendDrvInfoDto.PrnTicketInfoList.Add(item.DeepClone<PrnTicketInfo>());
                                                }
                                                // A failed card does not stop the others, but its
                                                // status is kept for the result.
                                                EnumPrinterStatus CardStatus = PrintByDriver(prnSendDrvInfoDto, PrnReceipt);
                                                if (CardStatus != EnumPrinterStatus.OK) LoopStatus = CardStatus;
                                            }
                                            else
                                            {
                                                EnumPrinterStatus CardStatus = PrintByUSB(ShoeTicketInfo, PrnReceipt, SendOpenLockQrcodeURI);
                                                if (CardStatus != EnumPrinterStatus.OK) LoopStatus = CardStatus;
                                            }
                                        }
                                        else if (PrnReceipt.PrnPortType == "端口打印")
                                        {
                                            // These port checks return from the whole method. A
                                            // "none" or unrecognised port ends the loop at the
                                            // first card that reaches it, later cards are not
                                            // printed, and any status already in LoopStatus is
                                            // dropped. A null PrnPort instead throws, is caught
                                            // for each card, and leaves Exception异常.
                                            if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                                            {
                                                return EnumPrinterStatus.Exception端口为空;
                                            }
                                            else if (PrnReceipt.PrnPort.Contains("COM"))
                                            {
                                                EnumPrinterStatus CardStatus = PrintByCOM(ShoeTicketInfo, PrnReceipt);
                                                if (CardStatus != EnumPrinterStatus.OK) LoopStatus = CardStatus;
                                            }
                                            else if (PrnReceipt.PrnPort.Contains("LPT"))
                                            {
                                                EnumPrinterStatus CardStatus = PrintByLPT(ShoeTicketInfo, PrnReceipt);
                                                if (CardStatus != EnumPrinterStatus.OK) LoopStatus = CardStatus;
                                            }
                                            else
                                            {
                                                return EnumPrinterStatus.Exception端口非法;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                // The catch records Exception异常 and moves on. A later failing card
                                // can still replace it, while a later successful card leaves it in
                                // place.
                                LoopStatus = EnumPrinterStatus.Exception异常;
                                continue;
                            }
                        }
                        // The last failed card's status is returned, or OK if every card printed,
                        // unless a port check above returned first.
                        return LoopStatus;
                    }
                }
            }
            else
            {
                // This branch is taken when HandKey is not positive or LockNeedQrCode rejects
                // HandLockBand. One job is built for the whole sale, whatever cards it holds.
                try
                {
                    List<PrnTicketInfo> ShoeTicketInfo = new List<PrnTicketInfo>();
                    List<PrnItemSet> itemClothung = new List<PrnItemSet>();
                    List<PrnItemSet> itemAdmin = new List<PrnItemSet>();
                    List<PrnItemSet> itemSale = new List<PrnItemSet>();
                    ShoeTicketInfo = MakeShoeTickInfo(itemClothung, itemAdmin, itemSale, PrnMaster, VipMasterInfo, PrnSendParam, "");
                    if (ShoeTicketInfo != null && ShoeTicketInfo.Count > 0)
                    {
                        if (PrnReceipt != null)
                        {
                            if (PrnReceipt.PrnPortType == "驱动打印")
                            {
                                string SendOpenLockQrcodeURI = string.Empty;
                                // This path tests HandLockBand against three fixed strings instead
                                // of calling LockNeedQrCode. With a positive HandKey, one of those
                                // bands and a non-null card list, an image is still written even
                                // though LockNeedQrCode returned false. With HandKey at zero or
                                // below, no image is written.
                                if (CommBusiness.HandKey > 0)
                                {
                                    if (CommBusiness.HandLockBand == "帝派柜锁" || CommBusiness.HandLockBand == "EM4305柜锁" || CommBusiness.HandLockBand == "EM4305RFID柜锁")
                                    {
                                        if (PrnMaster?.SaleHandcardDtos != null)
                                        {
                                            SendOpenLockQrcodeURI = Environment.CurrentDirectory + "\\QrCodeLock.bmp";
                                            // Only the first record's handcardno goes into the
                                            // image, even when the sale holds several cards.
                                            DelphiCallDll.MakeQrCodeJPG(CommBusiness.HandLockBand, PrnMaster?.SaleHandcardDtos[0].handcardno, SendOpenLockQrcodeURI);
                                        }
                                    }
                                }

                                if (PrnReceipt.PrnDrvByUSB == "0")
                                {
                                    PrnSendDrvInfoDto prnSendDrvInfoDto = new PrnSendDrvInfoDto();
                                    prnSendDrvInfoDto.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                    prnSendDrvInfoDto.EndLogoUrl = PrnReceipt.EndLogoUrl;
                                    prnSendDrvInfoDto.ReceiptLength = PrnReceipt.PrnWordWidth;
                                    prnSendDrvInfoDto.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                    prnSendDrvInfoDto.OpenLockQrcodeURI = SendOpenLockQrcodeURI;
                                    prnSendDrvInfoDto.ReceiptType = 1;
                                    foreach (PrnTicketInfo item in ShoeTicketInfo)
                                    {
                                        prnSendDrvInfoDto.PrnTicketInfoList.Add(item.DeepClone<PrnTicketInfo>());
                                    }
                                    return PrintByDriver(prnSendDrvInfoDto, PrnReceipt);
                                }
                                else
                                {
                                    return PrintByUSB(ShoeTicketInfo, PrnReceipt, SendOpenLockQrcodeURI);
                                }

                            }
                            else if (PrnReceipt.PrnPortType == "端口打印")
                            {
                                // Port handling matches the other paths, and a null PrnPort throws
                                // here and is mapped to Exception异常 by the catch below.
                                if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                                {
                                    return EnumPrinterStatus.Exception端口为空;
                                }
                                else if (PrnReceipt.PrnPort.Contains("COM"))
                                {
                                    return PrintByCOM(ShoeTicketInfo, PrnReceipt);
                                }
                                else if (PrnReceipt.PrnPort.Contains("LPT"))
                                {
                                    return PrintByLPT(ShoeTicketInfo, PrnReceipt);
                                }
                                else
                                {
                                    return EnumPrinterStatus.Exception端口非法;
                                }
                            }
                            else
                            {
                                return EnumPrinterStatus.OK;
                            }
                        }
                        else
                        {
                            return EnumPrinterStatus.Exception端口非法;
                        }
                    }
                    else
                    {
                        return EnumPrinterStatus.Exception打印内容为空;
                    }
                }
                catch
                {
                    return EnumPrinterStatus.Exception异常;
                }
            }
        }
    }
}
