/*
 * Turns print-item templates and business data into ordered lists of PrnTicketInfo receipt lines,
 * and for the consumables slip also sends those lines to the configured printer. The commission
 * slip walks its head, middle and end item lists in iPrnSortNo order, fills each item's value,
 * wraps it into width-sized segments, and collects consecutive items into one row group until an
 * item with iAutoWordrap == 1 closes the group. Closing a group pads every pending column to the
 * tallest one and joins them line by line. Items are mutated in place while they are processed.
 * The preview and product paths pick the item lists by template and hand them to the shared
 * builders.
 */
using Aliyun.OSS;
using Aliyun.OSS.Util;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.PrintModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Management;
using System.Speech.Synthesis;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IBaseBusiness.IPrnModelBusiness
    {

        #region 预约提成小票
        /// <summary>
        /// 生成预约提成小票信息
        /// </summary>
        /// <param name="PrnHeadList">票头打印项</param>
        /// <param name="PrnMiddList">票中打印项</param>
        /// <param name="PrnEndList">票尾打印项</param>
        /// <param name="RoyalyList">提成数据列表</param>
        /// <param name="PrnSendParam">打印参数</param>
        public List<PrnTicketInfo> LDCommissionMakeTickInfo(List<PrnItemSet> PrnHeadList, List<PrnItemSet> PrnMiddList, List<PrnItemSet> PrnEndList,
            ObservableCollection<RoyalyDetailDto> RoyalyList, string tname,
            DateTime starttime, DateTime endtime,
            PrnSendModelDto PrnSendParam)
        {
            //打印机参数
            PrinterParamDto PrnReceipt = new PrinterParamDto();
            // Printer settings come from the shared CommBusiness.sysPrnParam rather than a
            // parameter, and PrnReceipt is read again after the try block to size the reprint and
            // pre-print banners.
            PrnReceipt = CommBusiness.sysPrnParam;
            List<PrnTicketInfo> PrnTicketInfoList = new List<PrnTicketInfo>();
            // Stays false for the whole method, so the "!WordIntercept" part of every skip test is
            // always true.
            bool WordIntercept = false;
            //根据提取小票打印内容中一行未能排印的内容：1、截取所有字符，留用下行排印；2、不截取
            try
            {
                int liListCnt = 1;//单项打印项分割后列表的行数
                int liSplitCnt = 1;//打印项在多个列表之间列数对比
                string lsPrnlinestr = "";
                string lsWordStr = "";
                List<string> tmpList = new List<string>();//一行打印项订制的值的拆分
                // tmpTotalList and iItemWidthcnt run in parallel: index k holds the wrapped
                // segments and the column width of the k-th item in the current row group, and the
                // two are cleared together whenever a group is emitted.
                List<List<string>> tmpTotalList = new List<List<string>>();//打印项的列表
                List<string> tmpPrnList = new List<string>();//存放每行排印条数，固定字节的总和
                List<int> iTotalWordcnt = new List<int>();
                List<int> iItemWidthcnt = new List<int>();//每项打印的固定字节
                // li1 is the number of items in the current row group counting the one just added,
                // so at the auto-wrap check it equals tmpTotalList.Count; it restarts at 1 after
                // every emitted group.
                int li1 = 1;
                int li2 = 1;
                int li7 = 1;
                // lsAdd stays empty and is only the source text for the filler segments that pad
                // short columns to their item width.
                string lsAdd = "";
                string lsPrnAdd = "";


                tmpList.Clear();
                tmpTotalList.Clear();
                tmpPrnList.Clear();
                iTotalWordcnt.Clear();
                iItemWidthcnt.Clear();


                // FeedingHeadLines must parse as an integer; a non-numeric value throws, is logged
                // by the catch below, and the slip is returned with only the banner lines.
                if (int.Parse(PrnReceipt.FeedingHeadLines) > 0)
                {
                    for (int i = 0; i < int.Parse(PrnReceipt.FeedingHeadLines); i++)
                    {
                        PrnTicketInfo e = new PrnTicketInfo();
                        // Each feed line is two spaces for port printing or USB-driver printing,
                        // and "." for every other setting.
                        if (PrnReceipt.PrnPortType == "端口打印" || (PrnReceipt.PrnDrvByUSB == "1" && PrnReceipt.PrnPortType == "驱动打印"))
                        {
                            e.sPrnLineStr = "  ";
                        }
                        else
                        {
                            e.sPrnLineStr = ".";
                        }
                        PrnTicketInfoList.Add(e);
                    }
                }

                #region 票头打印项循环
                int liLoop = 0;
                // The PrnSet objects belong to the caller, so the values and widths written here
                // stay on them after the method returns.
                foreach (var PrnSet in PrnHeadList.OrderBy(c => c.iPrnSortNo))
                {
                    //过宽
                    PrnSet.iOverWidth = 2;
                    lsPrnlinestr = "";
                    switch (PrnSet.sItemName)
                    {
                        // Only these three names get values from the arguments; every other head
                        // item keeps the sItemValue it already carries.
                        case "技师": PrnSet.sItemValue = tname; break;
                        case "开始时间": PrnSet.sItemValue = starttime.ToString("yyyy-MM-dd HH:mm:ss"); break;
                        case "结束时间": PrnSet.sItemValue = endtime.ToString("yyyy-MM-dd HH:mm:ss"); break;
                    }
                    //金额类型
                    if (PrnSet.iItemValueType == 1)
                    {
                        PrnSet.sItemValue = NumsFormatStr(PrnSet.iItemDigits.Value, PrnSet.sItemValue);
                    }
                    // liLoop records whether this item has a printable value; a blank value is
                    // normalised to "" so the name-prefixed text below never contains null.
                    if (string.IsNullOrWhiteSpace(PrnSet.sItemValue))
                    {
                        liLoop = 0;
                        PrnSet.sItemValue = "";
                    }
                    else
                    {
                        liLoop = 1;
                    }
                    PrnSet.sUserDefStr = PrnSet.sItemName;
                    // With iItemNamePrnYN != 0 the line reads "name:value", e.g. "技师:Li"; with 0
                    // only the value is printed.
                    lsPrnlinestr = PrnSet.iItemNamePrnYN == 0 ? PrnSet.sItemValue : (PrnSet.sUserDefStr + ":" + PrnSet.sItemValue);
                    //自动换行并且有值的情况下，不显示没值的行
                    if (li1 == 1 && liLoop == 0 && PrnSet.iAutoWordrap == 1 && !WordIntercept)
                    {
                        continue;
                    }
                    if (string.IsNullOrWhiteSpace(PrnSet.sItemName) || (!PrnSet.sItemName.Contains("票头")))
                    {
                        PrnSet.iOverWidth = 1;
                    }
                    //对打印的商品项内容根据固定字节数进行换行
                    PrnItemWordCutAndLine(lsPrnlinestr, PrnSet.iItemWidth.Value, PrnSet.iOverWidth.Value, ref lsWordStr, ref liListCnt);
                    //打印行分割
                    if (!string.IsNullOrWhiteSpace(PrnSet.sItemName) &&
                        !string.IsNullOrWhiteSpace(PrnSet.sItemValue) &&
                        PrnSet.sItemName.Contains("票头") &&
                        PrnSet.sItemValue.Contains("@"))
                    {
                        // For a head item whose name contains "票头", each "@"-separated part of the
                        // raw value becomes its own line and empty parts are dropped, e.g. "A@@B"
                        // gives ["A","B"]; the name prefix and the width split are not applied
                        // here.
                        tmpList = PrnSet.sItemValue
                            .Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    }
                    else
                    {
                        tmpList = SplitStrByLen(lsWordStr, PrnSet.iItemWidth.Value, PrnSet.iPrnAlign.Value);
                    }
                    tmpTotalList.Add(tmpList);
                    iItemWidthcnt.Add(PrnSet.iItemWidth.Value);
                    // An auto-wrap item closes the group. For example, item A (width 16) wraps to
                    // 2 segments and auto-wrap item B (width 16) to 1, so liSplitCnt becomes 2. B
                    // gets one filler, and two lines are printed: A0+B0 and A1+filler.
                    if (PrnSet.iAutoWordrap == 1)//自动换行，每项的内容要做列数对比
                    {
                        //寻找每一项列数值最大的行数
                        liSplitCnt = 1;//每个列表列数的对比后的最大值
                        // liSplitCnt starts at 1, so even when every pending list is empty the
                        // group still prints one line made of fillers.
                        for (int j = 0; j < li1; j++)
                        {
                            if (tmpTotalList[j].Count >= liSplitCnt)
                            {
                                liSplitCnt = tmpTotalList[j].Count;
                            }
                        }
                        //以最大值liSplitCnt为标杆，进行列数的填充
                        for (int y = 0; y < li1; y++)
                        {
                            // li2 is the shortfall of this column against the tallest; -1 means
                            // one filler of the column's width is appended.
                            li2 = tmpTotalList[y].Count - liSplitCnt;
                            //此列数比标杆列数小，进行填充
                            if (li2 < 0)
                            {
                                for (int z = 0; z < 0 - li2; z++)
                                {
                                    tmpTotalList[y].Add(StringExtensions.SubStringByCharRight(lsAdd, iItemWidthcnt[y], " "));
                                }
                            }
                        }
                        //寻找字符串分割后的列表值，用空格补填到打印项的固定字节个数
                        //需进行列表对比，补满所有的空格或者不足打印项长度的字符串
                        for (int x = 0; x < liSplitCnt; x++)
                        {
                            // Builds printed line x by joining the x-th segment of every pending
                            // item from left to right; the font, bold and height of the line come
                            // from the closing item.
                            lsPrnAdd = "";
                            PrnTicketInfo PrnTicketInfo1;
                            for (int xx = 0; xx < li1; xx++)
                            {
                                lsPrnAdd = lsPrnAdd + tmpTotalList[xx][x];
                            }
                            tmpPrnList.Add(lsPrnAdd);
                            PrnTicketInfo1 = new PrnTicketInfo();
                            PrnTicketInfo1.sPrnLineStr = lsPrnAdd;
                            PrnTicketInfo1.iUnderLine = 0;
                            PrnTicketInfo1.iPrnFontNo = PrnSet.iPrnFontNo.Value;
                            PrnTicketInfo1.iSolid = PrnSet.iSolid.Value;
                            PrnTicketInfo1.iHeigtTimes = PrnSet.iHeigtTimes.Value;
                            PrnTicketInfoList.Add(PrnTicketInfo1);
                            //判断是否是第一项为店名
                            if (PrnSet.sItemName == "店名")
                            {
                                PrnTicketInfo PrnTicketInfo2 = new PrnTicketInfo();
                                if (PrnReceipt.PrnPortType == "端口打印" || (PrnReceipt.PrnDrvByUSB == "1" && PrnReceipt.PrnPortType == "驱动打印"))
                                {
                                    PrnTicketInfo2.sPrnLineStr = "  ";
                                }
                                else
                                {
                                    PrnTicketInfo2.sPrnLineStr = StringExtensions.SubStringByCharCenter(".", int.Parse(PrnReceipt.PrnWordWidth), " ", 1);
                                }
                                PrnTicketInfo2.iUnderLine = 0;
                                PrnTicketInfo2.iPrnFontNo = 8;
                                PrnTicketInfo2.iSolid = 0;
                                PrnTicketInfo2.iHeigtTimes = 0;
                                PrnTicketInfoList.Add(PrnTicketInfo2);
                            }
                        }
                        // Set to 0 so that the li1++ below makes it 1 for the next group.
                        li1 = 0;//列表打印项的个数
                        iTotalWordcnt.Clear();
                        iItemWidthcnt.Clear();
                        tmpTotalList.Clear();
                    }
                    li1++;
                }
                // Items still pending after the last auto-wrap item are dropped here without being
                // printed.
                tmpTotalList.Clear();
                tmpPrnList.Clear();
                iTotalWordcnt.Clear();
                iItemWidthcnt.Clear();
                #endregion
                li1 = 1;
                li7 = 1;
                #region 票中打印项循环

                // A null or empty commission list gives li7 = 0, so the middle section prints
                // nothing.
                var RoyaltyDetaillist = RoyalyList != null ? RoyalyList.ToList() : null;
                if (RoyaltyDetaillist == null || RoyaltyDetaillist.Count == 0)
                {
                    //没有订单的情况下，要判断一下订单的数量
                    li7 = 0;
                }

                //订单数量
                if (RoyaltyDetaillist != null && RoyaltyDetaillist.Count > 0)
                {
                    li7 = RoyaltyDetaillist.Count;
                }
                else
                {
                    li7 = 0;
                }
                //订单的数量循环
                for (int li6 = 0; li6 < li7; li6++)
                {
                    // The middle items run once per commission row, and li1 and tmpTotalList are
                    // not reset between rows. A group still open at the end of one row therefore
                    // continues into the next row's first items.
                    foreach (var PrnSet in PrnMiddList.OrderBy(c => c.iPrnSortNo))
                    {
                        // The width mode follows the printer's PrnWordWrap setting: "1" gives 2,
                        // anything else gives 1.
                        if (PrnReceipt.PrnWordWrap == "1")
                        {
                            PrnSet.iOverWidth = 2;
                        }
                        else
                        {
                            PrnSet.iOverWidth = 1;
                        }
                        // Items with other names keep their previous sItemValue, which for a later
                        // row is whatever the previous row left on the same object.
                        switch (PrnSet.sItemName)
                        {
                            case "项目": PrnSet.sItemValue = RoyaltyDetaillist[li6].projectname; break;
                            // "####0.00#" keeps at least one integer digit and two or three
                            // decimals, e.g. 12.5 → "12.50", 1.2346 → "1.235".
                            case "总钟数量": PrnSet.sItemValue = RoyaltyDetaillist[li6].qty.ToString("####0.00#"); break;
                            // The "￥" prefix is part of the value that NumsFormatStr receives if
                            // this item is also typed as an amount.
                            case "销售金额": PrnSet.sItemValue = "￥" + RoyaltyDetaillist[li6].amt.ToString("####0.00#"); break;
                            case "提成金额": PrnSet.sItemValue = "￥" + RoyaltyDetaillist[li6].commission.ToString("####0.00#"); break;
                        }
                        if (PrnSet.iItemValueType == 1)
                        {
                            try
                            {
                                string itemvalue = "";
                                // Amounts in the middle section always use 2 digits whatever the
                                // template says. "原价" gets alignment 0 and every other amount gets
                                // 1.
                                PrnSet.iItemDigits = 2;
                                itemvalue = NumsFormatStr(PrnSet.iItemDigits.Value, PrnSet.sItemValue);
                                if (PrnSet.sItemName == "原价")
                                {
                                    PrnSet.iPrnAlign = 0;
                                }
                                else
                                {
                                    PrnSet.iPrnAlign = 1;
                                }
                                PrnSet.sItemValue = itemvalue;
                            }
                            catch
                            {
                                // A single space counts as whitespace, so a value that fails to
                                // format becomes "" on the next check and is treated as empty.
                                PrnSet.sItemValue = " ";
                            }
                        }
                        if (string.IsNullOrWhiteSpace(PrnSet.sItemValue))
                        {
                            liLoop = 0;
                            PrnSet.sItemValue = "";
                        }
                        else
                        {
                            liLoop = 1;
                        }

                        PrnSet.sUserDefStr = PrnSet.sItemName;
                        lsPrnlinestr = PrnSet.iItemNamePrnYN == 0 ? PrnSet.sItemValue : (PrnSet.sUserDefStr + ":" + PrnSet.sItemValue);
                        //自动换行并且有值的情况下，不显示没值的行
                        if (li1 == 1 && liLoop == 0 && PrnSet.iAutoWordrap == 1 && !WordIntercept)
                        {
                            continue;
                        }
                        //对打印的商品项内容根据固定字节数进行换行
                        PrnItemWordCutAndLine(lsPrnlinestr, PrnSet.iItemWidth.Value, PrnSet.iOverWidth.Value, ref lsWordStr, ref liListCnt);
                        //打印行分割
                        tmpList = SplitStrByLen(lsWordStr, PrnSet.iItemWidth.Value, PrnSet.iPrnAlign.Value);
                        // Middle items are always split by width; the "@" line split applies only
                        // to the head and end sections.
                        tmpTotalList.Add(tmpList);
                        iItemWidthcnt.Add(PrnSet.iItemWidth.Value);
                        if (PrnSet.iAutoWordrap == 1)//自动换行，每项的内容要做列数对比
                        {
                            //寻找每一项列数值最大的行数
                            liSplitCnt = 1;
                            for (int j = 0; j < li1; j++)
                            {
                                if (tmpTotalList[j].Count >= liSplitCnt)
                                {
                                    liSplitCnt = tmpTotalList[j].Count;
                                }
                            }
                            //以最大值liSplitCnt为标杆，进行列数的填充
                            for (int y = 0; y < li1; y++)
                            {
                                li2 = tmpTotalList[y].Count - liSplitCnt;
                                //此列数比标杆列数小，进行填充
                                if (li2 < 0)
                                {
                                    for (int z = 0; z < 0 - li2; z++)
                                    {
                                        tmpTotalList[y].Add(StringExtensions.SubStringByCharRight(lsAdd, iItemWidthcnt[y], " "));
                                    }
                                }
                            }
                            //寻找字符串分割后的列表值，用空格补填到打印项的固定字节个数
                            //需进行列表对比，补满所有的空格或者不足打印项长度的字符串
                            for (int x = 0; x < liSplitCnt; x++)
                            {
                                lsPrnAdd = "";
                                for (int xx = 0; xx < li1; xx++)
                                {
                                    lsPrnAdd = lsPrnAdd + tmpTotalList[xx][x];
                                }
                                tmpPrnList.Add(lsPrnAdd);
                                PrnTicketInfo PrnTicketInfo1 = new PrnTicketInfo();
                                PrnTicketInfo1.sPrnLineStr = lsPrnAdd;
                                PrnTicketInfo1.iUnderLine = 0;
                                PrnTicketInfo1.iPrnFontNo = PrnSet.iPrnFontNo.Value;
                                PrnTicketInfo1.iSolid = PrnSet.iSolid.Value;
                                PrnTicketInfo1.iHeigtTimes = PrnSet.iHeigtTimes.Value;
                                PrnTicketInfoList.Add(PrnTicketInfo1);
                            }
                            li1 = 0;
                            iTotalWordcnt.Clear();
                            iItemWidthcnt.Clear();
                            tmpTotalList.Clear();
                        }
                        li1++;
                    }
                }
                tmpTotalList.Clear();
                tmpPrnList.Clear();
                iTotalWordcnt.Clear();
                iItemWidthcnt.Clear();
                #endregion

                li1 = 1;
                #region 票尾打印项循环
                foreach (var PrnSet in PrnEndList.OrderBy(c => c.iPrnSortNo))
                {
                    lsPrnlinestr = "";
                    PrnSet.iOverWidth = 2;
                    // Only non-blank amount values are formatted, so a blank amount never reaches
                    // NumsFormatStr.
                    if (PrnSet.iItemValueType == 1 && !string.IsNullOrWhiteSpace(PrnSet.sItemValue))
                    {
                        PrnSet.sItemValue = NumsFormatStr(PrnSet.iItemDigits.Value, PrnSet.sItemValue);
                        liLoop = 1;
                    }
                    if (string.IsNullOrWhiteSpace(PrnSet.sItemValue))
                    {
                        liLoop = 0;
                        PrnSet.sItemValue = "";
                    }
                    else if (PrnSet.iItemValueType == 1)
                    {
                        decimal dTem = 0;
                        // A formatted amount that does not parse or equals zero counts as empty,
                        // e.g. "0.00" sets liLoop to 0; "储卡余额" is exempt and stays printable at
                        // zero.
                        if ((!decimal.TryParse(PrnSet.sItemValue, out dTem) || dTem == 0) && PrnSet.sItemName != "储卡余额")
                        {
                            liLoop = 0;
                        }
                    }
                    else
                    {
                        liLoop = 1;
                    }

                    PrnSet.sUserDefStr = PrnSet.sItemName;
                    // Unless PrnTotalAmt is "1", the "总金额"/"TotalAmt" item keeps its slot in the
                    // group but its text is blanked.
                    if (PrnReceipt.PrnTotalAmt != "1")
                    {
                        if (PrnSet.sItemName == "总金额" || PrnSet.sItemName == "TotalAmt")
                        {
                            lsPrnlinestr = "";
                        }
                        else
                        {
                            lsPrnlinestr = PrnSet.iItemNamePrnYN == 0 ? PrnSet.sItemValue : (PrnSet.sUserDefStr + ":" + PrnSet.sItemValue);
                        }
                    }
                    else
                    {
                        lsPrnlinestr = PrnSet.iItemNamePrnYN == 0 ? PrnSet.sItemValue : (PrnSet.sUserDefStr + ":" + PrnSet.sItemValue);
                    }

                    // Items with iPrnCurrentItem == 0 are skipped entirely and do not touch li1 or
                    // the pending group.
                    if (PrnSet.iPrnCurrentItem != 0)
                    {
                        if (li1 == 1 && liLoop == 0 && PrnSet.iAutoWordrap == 1 && !WordIntercept)
                        {
                            continue;
                        }
                        PrnSet.iOverWidth = 2;
                        // This item's full text, including any name prefix, is split at ";" by
                        // SplitStrBySpecItem instead of by width, and lsWordStr is left unchanged.
                        if (PrnSet.sItemName == "会员付款明细")
                        {
                            //会员明细打印项特殊处理
                            tmpList = SplitStrBySpecItem(lsPrnlinestr, ";");
                        }
                        else
                        {
                            PrnItemWordCutAndLine(lsPrnlinestr, PrnSet.iItemWidth.Value, PrnSet.iOverWidth.Value, ref lsWordStr, ref liListCnt);
                            //打印行分割
                            if (!string.IsNullOrWhiteSpace(PrnSet.sItemName) &&
                                !string.IsNullOrWhiteSpace(PrnSet.sItemValue) &&
                                PrnSet.sItemName.Contains("票尾") &&
                                PrnSet.sItemValue.Contains("@"))
                            {
                                // Same "@" line split as the head section, applied here to items
                                // whose name contains "票尾".
                                tmpList = PrnSet.sItemValue
                                    .Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            }
                            else
                            {
                                tmpList = SplitStrByLen(lsWordStr, PrnSet.iItemWidth.Value, PrnSet.iPrnAlign.Value);
                            }
                        }
                        tmpTotalList.Add(tmpList);
                        iItemWidthcnt.Add(PrnSet.iItemWidth.Value);
                        if (PrnSet.iAutoWordrap == 1)//自动换行，每项的内容要做列数对比
                        {
                            //寻找每一项列数值最大的行数
                            liSplitCnt = 1;
                            for (int j = 0; j < li1; j++)
                            {
                                if (tmpTotalList[j].Count >= liSplitCnt)
                                {
                                    liSplitCnt = tmpTotalList[j].Count;
                                }
                            }
                            //以最大值liSplitCnt为标杆，进行列数的填充
                            for (int y = 0; y < li1; y++)
                            {
                                li2 = tmpTotalList[y].Count - liSplitCnt;
                                //此列数比标杆列数小，进行填充
                                if (li2 < 0)
                                {
                                    for (int z = 0; z < 0 - li2; z++)
                                    {
                                        tmpTotalList[y].Add(StringExtensions.SubStringByCharRight(lsAdd, iItemWidthcnt[y], " "));
                                    }
                                }
                            }
                            //寻找字符串分割后的列表值，用空格补填到打印项的固定字节个数
                            //需进行列表对比，补满所有的空格或者不足打印项长度的字符串
                            for (int x = 0; x < liSplitCnt; x++)
                            {
                                lsPrnAdd = "";
                                for (int xx = 0; xx < li1; xx++)
                                {
                                    lsPrnAdd = lsPrnAdd + tmpTotalList[xx][x];
                                }
                                tmpPrnList.Add(lsPrnAdd);
                                PrnTicketInfo PrnTicketInfo1 = new PrnTicketInfo();
                                PrnTicketInfo1.sPrnLineStr = lsPrnAdd;
                                PrnTicketInfo1.iUnderLine = 0;
                                PrnTicketInfo1.iPrnFontNo = PrnSet.iPrnFontNo.Value;
                                PrnTicketInfo1.iSolid = PrnSet.iSolid.Value;
                                PrnTicketInfo1.iHeigtTimes = PrnSet.iHeigtTimes.Value;
                                PrnTicketInfoList.Add(PrnTicketInfo1);

                            }
                            li1 = 0;
                            iTotalWordcnt.Clear();
                            iItemWidthcnt.Clear();
                            tmpTotalList.Clear();
                        }
                        li1++;

                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Only the message is logged; the lines built before the failure are still
                // returned, with any banners added below.
                SeviceLayer.Log4NetService.NotesToFile("生成LDCommissionPrnTicketList异常:" + ex.Message);
            }
            int tclen = 0;
            int tmlen = 0;
            int iModify = 0;
            // Width parsing sits outside the try, so a non-numeric PrnWordWidth throws to the
            // caller. tclen centres a 12-wide label: width 32 gives 10 dashes on each side, and
            // width 33 gives 10 on the left and 11 on the right.
            tmlen = int.Parse(PrnReceipt.PrnWordWidth);
            tclen = tmlen - 12;
            tclen = tclen / 2;
            // iModify centres a 29-wide time line the same way, e.g. width 48 gives 9 dashes on
            // the left and 48 − 29 − 9 = 10 on the right.
            iModify = int.Parse(PrnReceipt.PrnWordWidth) - 29;
            iModify = iModify / 2;
            // Reprint banners are appended after the end section and use font 8, not bold, with
            // height 0.
            if (PrnSendParam.TicketRePrint)
            {
                PrnTicketInfo PrnTicketInfo1 = new PrnTicketInfo();
                PrnTicketInfo1.sPrnLineStr = "".SubStringByCharRight(tclen, "-") + "此单为重打单" + "".SubStringByCharRight(tmlen - 12 - tclen, "-");
                PrnTicketInfo1.iUnderLine = 0;
                PrnTicketInfo1.iPrnFontNo = 8;
                PrnTicketInfo1.iSolid = 0;
                PrnTicketInfo1.iHeigtTimes = 0;
                PrnTicketInfoList.Add(PrnTicketInfo1);
                PrnTicketInfo PrnTicketInfo2 = new PrnTicketInfo();
                // Only the reprint time line switches to English for "英文小票"; the pre-print banner
                // below is always Chinese.
                if (PrnReceipt.TicketLanguage != "英文小票")
                {
                    PrnTicketInfo2.sPrnLineStr = "".SubStringByCharRight(iModify, "-") + "重打时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "".SubStringByCharRight(tmlen - 29 - iModify, "-");
                }
                else
                {
                    PrnTicketInfo2.sPrnLineStr = "".SubStringByCharRight(iModify, "-") + "ReprintTime:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "".SubStringByCharRight(tmlen - 29 - iModify, "-");
                }
                PrnTicketInfo2.iUnderLine = 0;
                PrnTicketInfo2.iPrnFontNo = 8;
                PrnTicketInfo2.iSolid = 0;
                PrnTicketInfo2.iHeigtTimes = 0;
                PrnTicketInfoList.Add(PrnTicketInfo2);
            }

            // Independent of the reprint flag, so when both flags are set both banner pairs are
            // printed, reprint first.
            if (PrnSendParam.TicketPrePrint)
            {
                PrnTicketInfo PrnTicketInfo1 = new PrnTicketInfo();
                PrnTicketInfo1.sPrnLineStr = "".SubStringByCharRight(tclen, "-") + "此单为预打单" + "".SubStringByCharRight(tmlen - 12 - tclen, "-");
                PrnTicketInfo1.iUnderLine = 0;
                PrnTicketInfo1.iPrnFontNo = 8;
                PrnTicketInfo1.iSolid = 0;
                PrnTicketInfo1.iHeigtTimes = 0;
                PrnTicketInfoList.Add(PrnTicketInfo1);
                PrnTicketInfo PrnTicketInfo2 = new PrnTicketInfo();
                PrnTicketInfo2.sPrnLineStr = "".SubStringByCharRight(iModify, "-") + "预打时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "".SubStringByCharRight(tmlen - 29 - iModify, "-");
                PrnTicketInfo2.iUnderLine = 0;
                PrnTicketInfo2.iPrnFontNo = 8;
                PrnTicketInfo2.iSolid = 0;
                PrnTicketInfo2.iHeigtTimes = 0;
                PrnTicketInfoList.Add(PrnTicketInfo2);
            }

            // On a normal run the list holds the feed lines, head, middle and end lines, then any
            // banners, in that order.
            return PrnTicketInfoList;

        }
        #endregion
        #region 票据预览小票信息

        /// <summary>
        /// 根据打印设置参数，生成预览小票信息
        /// </summary>
        /// <param name="PrnMaster">打印主单实体</param>
        /// <param name="VipMasterInfo">会员信息实体</param>
        /// <param name="PrnReceipt">打印机参数设置实体</param>
        /// <param name="PrnSendParam">打印发送控制参数</param>
        public List<PrnTicketInfo> PrnPreviewTickInfo(t_sale_masterDto PrnMaster, t_vip_infoDto VipMasterInfo, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam)
        {
            // Unlike the commission slip, this method receives the printer settings as a parameter
            // and passes them on to MakeTickInfo with the sale master and member data to build the
            // lines.
            List<PrnItemSet> PrnHeadList = new List<PrnItemSet>();
            List<PrnItemSet> PrnMiddList = new List<PrnItemSet>();
            List<PrnItemSet> PrnEndList = new List<PrnItemSet>();
            //根据打印单模式，生成打印项列表
            if (PrnReceipt.PrnTabModelNameNew == "默认格式(不能修改)" || string.IsNullOrWhiteSpace(PrnReceipt.PrnTabModelNameNew))
            {
                // The fixed default template or a blank template name uses GetParamItemSetList;
                // section codes 1, 2 and 3 fill the head, middle and end lists.
                PrnHeadList = GetParamItemSetList(PrnReceipt, 1, true, PrnSendParam);
                PrnMiddList = GetParamItemSetList(PrnReceipt, 2, true, PrnSendParam);
                PrnEndList = GetParamItemSetList(PrnReceipt, 3, true, PrnSendParam);
            }
            else
            {
                // Any other template name loads the three sections through GetParamItemSetListNew,
                // with the same arguments.
                PrnHeadList = GetParamItemSetListNew(PrnReceipt, 1, true, PrnSendParam);
                PrnMiddList = GetParamItemSetListNew(PrnReceipt, 2, true, PrnSendParam);
                PrnEndList = GetParamItemSetListNew(PrnReceipt, 3, true, PrnSendParam);
            }
            //根据打印项生成打印小票信息
            return MakeTickInfo(PrnHeadList, PrnMiddList, PrnEndList, PrnMaster, null, VipMasterInfo, PrnSendParam, PrnReceipt);
        }
        #endregion
        #region 耗材小票打印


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
        public EnumPrinterStatus PrintProductTickInfo(
            string roomName,
            string bedname,
            string handcardno,
            string remark,

            List<t_bi_productDto> productDtos,
            PrinterParamDto PrnReceipt,
            PrnSendModelDto PrnSendParam)
        {
            // Any exception while loading items, building lines or sending them is logged and
            // reported as 打印异常.
            try
            {
                List<PrnTicketInfo> PrnTicketList = new List<PrnTicketInfo>();
                List<PrnItemSet> PrnHeadList = new List<PrnItemSet>();
                List<PrnItemSet> PrnMiddList = new List<PrnItemSet>();
                List<PrnItemSet> PrnEndList = new List<PrnItemSet>();

                {
                    // The product slip always loads its items through GetParamItemSetList1,
                    // whatever the template name.
                    PrnHeadList = GetParamItemSetList1(PrnReceipt, 1, true, PrnSendParam);
                    PrnMiddList = GetParamItemSetList1(PrnReceipt, 2, true, PrnSendParam);
                    PrnEndList = GetParamItemSetList1(PrnReceipt, 3, true, PrnSendParam);
                }


                //根据打印项生成打印小票信息
                PrnTicketList = ProdcutTickInfo(PrnHeadList, PrnMiddList, PrnEndList, roomName, bedname, handcardno, remark, productDtos, PrnSendParam);

                // A null or empty line list is reported as 打印票据构建失败 before any printer setting is
                // checked.
                if (PrnTicketList != null && PrnTicketList.Count > 0)
                {
                    if (PrnReceipt != null)
                    {
                        // "驱动打印" sends through a driver, "端口打印" through a port; every other port
                        // type falls to the last else.
                        if (PrnReceipt.PrnPortType == "驱动打印")
                        {
                            // Only PrnDrvByUSB == "0" goes through PrintByDriver; every other
                            // value, not just "1", goes to PrintByUSB.
                            if (PrnReceipt.PrnDrvByUSB == "0")
                            {
                                //客户端硬件信息以及打印数据已经解析完毕
                                PrnSendDrvInfoDto PrnSendInfo = new PrnSendDrvInfoDto();
                                // The driver payload carries the logos, paper width and end feed
                                // count from the settings, with ReceiptType fixed at 1.
                                PrnSendInfo.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                PrnSendInfo.EndLogoUrl = PrnReceipt.EndLogoUrl;
                                PrnSendInfo.ReceiptLength = PrnReceipt.PrnWordWidth;
                                PrnSendInfo.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                PrnSendInfo.ReceiptType = 1;
                                foreach (var item in PrnTicketList)
                                {
                                    //深拷贝
                                    PrnSendInfo.PrnTicketInfoList.Add(item.DeepClone());
                                }
                               // The status from the driver print is returned as is.
                               return PrintByDriver(PrnSendInfo, PrnReceipt);
                            }
                            else
                            {
                               // The USB path gets the original line list, not copies, and an
                               // empty third argument.
                               return PrintByUSB(PrnTicketList, PrnReceipt, "");
                            }
                        }
                        else if (PrnReceipt.PrnPortType == "端口打印")
                        {
                            // "none" matches in any letter case; a null PrnPort throws here and is
                            // reported as 打印异常.
                            if (PrnReceipt.PrnPort.ToLower().Equals("none"))
                            {
                                return EnumPrinterStatus.无打印机;
                            }
                            else if (PrnReceipt.PrnPort.Contains("COM"))
                            {
                                // "COM" is tested before "LPT" and both matches are
                                // case-sensitive, so "com1" falls through to 打印端口设置错误.
                                return PrintByCOM(PrnTicketList, PrnReceipt);
                            }
                            else if (PrnReceipt.PrnPort.Contains("LPT"))
                            {
                                return PrintByLPT(PrnTicketList, PrnReceipt);
                            }
                            else
                            {
                                // A port name containing neither "COM" nor "LPT" is reported as a
                                // port setting error.
                                return EnumPrinterStatus.打印端口设置错误;
                            }
                        }
                        else
                        {
                            // For any other port type nothing is sent and 打印中 is returned.
                            return EnumPrinterStatus.打印中;
                        }
                    }
                    else
                    {
                        return EnumPrinterStatus.打印端口设置错误;
                    }
                }
                else
                {
                    return EnumPrinterStatus.打印票据构建失败;
                }
            }
            catch (Exception ex)
            {
                // The log keeps only the exception message, and the caller sees only 打印异常.
                SeviceLayer.Log4NetService.NotesToFile("打印商品小票出错：" + ex.Message);
                return EnumPrinterStatus.打印异常;
            }

        }


        #endregion
    }
}
