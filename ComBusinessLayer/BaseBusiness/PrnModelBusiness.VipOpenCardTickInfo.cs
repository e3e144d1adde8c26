/*
 * Turns membership operations into lists of PrnTicketInfo receipt lines and, for card issue, sends
 * them to a printer. MakeVipTickInfo lays out the configured head, middle and end item sets as
 * fixed-width text rows. Items collect as side-by-side columns until one with iAutoWordrap == 1
 * closes the row. The columns are then padded to equal height and joined line by line. The
 * operation type decides which sections are printed, and a reprint banner can be added.
 * OpenVipmemberTickInfo builds a fixed card-issue receipt from its arguments, and
 * PrnOpenVipMemberTickInfo sends it by the driver, USB, COM or LPT path the printer settings
 * select, returning an EnumPrinterStatus.
 */
using AutoMapper;
using ComBusinessLayer.IBaseBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.PrintModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Speech.Synthesis;
using System.Speech.Synthesis.TtsEngine;

namespace ComBusinessLayer.BaseBusiness
{ 
    public partial class PrnModelBusiness: IPrnModelBusiness
    {
        /// <summary>
        /// 生成vip数据
        /// </summary>
        /// <param name="PrnHeadList">表头数据源 </param>
        /// <param name="PrnMiddList">表中数据源 </param>
        /// <param name="PrnEndList">表尾数据源 </param>
        /// <param name="VipOperInfo">会员操作信息</param>
        /// <param name="VipMasterInfo">会员信息</param>
        /// <param name="PrnSendParam">发送指令内容</param>
        private List<PrnTicketInfo> MakeVipTickInfo(List<PrnItemSet> PrnHeadList, List<PrnItemSet> PrnMiddList, List<PrnItemSet> PrnEndList, PrnVipOperInfoDto VipOperInfo, t_vip_infoDto VipMasterInfo, PrnSendModelDto PrnSendParam)
        {
            // The operation type picks the sections. Every mode gets the head section. Modes 3, 4
            // and 8 or higher go on to the end section, and also to the per-card middle section
            // for 3, 4, 8, 9, 12, 13 and 15. All other modes return right after the head.
            int iMode = VipOperInfo.VipOperType;
            // Lines are added in output order. If a later step throws, the catch block logs it and
            // the lines built so far are still returned.
            List<PrnTicketInfo> PrnTicketList = new List<PrnTicketInfo>();
            try
            {
                // Receipt width in characters comes from the shared print settings. A non-numeric
                // setting throws here, so the method returns an empty list. The width is only used
                // to lay out the reprint banner at the end.
                int iReceiptLength = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
                int i, j;
                // iLine is later reused as the number of card entries in the middle section.
                int iCol = 1, iLine = 1;
                int iHeadCount = 1;
                // sBarCode receives, through ref, the text that PrnItemWordCutAndLine prepares for
                // the current item. SplitStrByLen then cuts that text into lines. sItemStr is the
                // item's printable text before that step.
                string sBarCode = "", sItemStr = "";
                // isCenter is never changed from false, so the !isCenter part of every skip test
                // below always holds.
                bool isCenter = false; //表头数据打印类型  全部左对齐、金额型数据右对齐、其它内容(数值)居中
                List<string> PrnLineStr = new List<string>(); //商品列表字符串列表 以字符串列表 按列存放行数据 
                // Row layout state. ColSpaceStr holds one list of lines per pending column,
                // OverWidth holds the matching column widths, and ColCount is the 1-based position
                // of the item being placed. So ColSpaceStr.Count equals ColCount when a row is
                // flushed.
                List<List<string>> ColSpaceStr = new List<List<string>>();
                List<string> TotalPrnLineStr = new List<string>(); //多列打印时 每列内容汇总 后 打印的
                List<int> OverWidth = new List<int>();
                List<int> TotalWidth = new List<int>();
                //自动换行的特殊处理 
                int maxLine = 1;
                int ColMaxLength = 1;
                int ColCount = 1;
                // PlusNum is 1 when the current item has something to print and 0 when it is
                // empty. Together with ColCount it decides whether the item is skipped.
                int PlusNum = 0;
                string sprnline = "";
                // CheckLine stays empty. Padding it with spaces to a column's width gives the
                // blank cell used to even out short columns.
                string CheckLine = "";

                PrnLineStr.Clear();
                ColSpaceStr.Clear();
                TotalPrnLineStr.Clear();
                OverWidth.Clear();
                TotalWidth.Clear();
                // Head items are placed in iPrnSortNo order. Their sItemValue fields are rewritten
                // in place, so the caller's objects keep the formatted or emptied values
                // afterwards.
                foreach (PrnItemSet lt in PrnHeadList.OrderBy(c => c.iPrnSortNo))
                {
                    #region
                    sItemStr = "";
                    // Numeric items (iItemValueType 1) go through NumsFormatStr with iItemDigits
                    // before the emptiness test. iItemDigits must have a value, or .Value throws.
                    if (lt.iItemValueType == 1)
                    {
                        //数值数据格式化 
                        lt.sItemValue = NumsFormatStr(lt.iItemDigits.Value, lt.sItemValue);
                    }

                    // Null, empty or whitespace-only values are normalised to an empty string and
                    // marked with PlusNum 0.
                    if (string.IsNullOrWhiteSpace(lt.sItemValue))
                    {
                        PlusNum = 0;
                        lt.sItemValue = "";
                    }
                    else
                    {
                        PlusNum = 1;
                    }
                    // When iItemNamePrnYN is 0, only the value is printed. Otherwise the label
                    // sUserDefStr comes first. For example, label Tel and value 123 give Tel:123.
                    sItemStr = (lt.iItemNamePrnYN == 0 ? lt.sItemValue : lt.sUserDefStr + ":" + lt.sItemValue);
                    // The item named 标题 prints its label alone and ignores iItemNamePrnYN. It
                    // falls back to the value when the label is blank.
                    if (lt.sItemName == "标题")
                    {
                        sItemStr = (string.IsNullOrWhiteSpace(lt.sUserDefStr) ? lt.sItemValue : lt.sUserDefStr);
                    }
                    // An empty item that would both open and close a row (first column,
                    // iAutoWordrap 1) is dropped, so no blank line is printed. ColCount does not
                    // advance in that case. An empty item in any other column is still laid out
                    // and keeps its column's width.
                    if (ColCount == 1 && PlusNum == 0 && lt.iAutoWordrap == 1 && !isCenter)
                    {
                        continue;
                    }

                    // The item's text is prepared for its iItemWidth and iOverWidth, and
                    // SplitStrByLen turns it into a list of lines using iPrnAlign. That list
                    // becomes this item's column. All three settings must have values, or .Value
                    // throws.
                    PrnItemWordCutAndLine(sItemStr, lt.iItemWidth.Value, lt.iOverWidth.Value, ref sBarCode, ref iHeadCount);
                    PrnLineStr = SplitStrByLen(sBarCode, lt.iItemWidth.Value, lt.iPrnAlign.Value);
                    ColSpaceStr.Add(PrnLineStr);
                    OverWidth.Add(lt.iItemWidth.Value);

                    // iAutoWordrap 1 marks the item that ends the current row: every column
                    // collected since the last flush is printed now. Otherwise the item stays
                    // pending, and the next item becomes the column to its right.
                    if (lt.iAutoWordrap == 1)
                    {
                        #region 处理自动换列满足每列等行 然后对齐打印

                        // maxLine becomes the tallest column's line count and is never less than
                        // 1. So a row whose columns produced no lines still prints one blank line.
                        maxLine = 1;
                        for (int k = 0; k < ColCount; k++)
                        {
                            if (ColSpaceStr[k].Count >= maxLine)
                            {
                                maxLine = ColSpaceStr[k].Count;//这个可以保证每列的行数一样, 而且取最大的行数
                            }
                        }
                        for (int k = 0; k < ColCount; k++)
                        {
                            // Shorter columns get blank cells of their own width appended until
                            // they reach maxLine, which keeps later columns at a fixed horizontal
                            // offset. Example: with widths 10 and 6, a 2-line first column and a
                            // 1-line second column give maxLine 2, and the second column gets one
                            // 6-space cell for its missing line.
                            ColMaxLength = ColSpaceStr[k].Count - maxLine;
                            if (ColMaxLength < 0)
                            {
                                for (int s = 0; s < 0 - ColMaxLength; s++)
                                {
                                    ColSpaceStr[k].Add(CheckLine.SubStringByCharRight(OverWidth[k], " ")); //每组不等字符串走 最大中 也不足的话 添加空格，补到一致
                                }
                            }
                        }
                        // Each output line joins line i of every column from left to right. With
                        // the example above, two lines are produced, each holding a 10-wide cell
                        // followed by a 6-wide cell.
                        for (i = 0; i < maxLine; i++)
                        {
                            sprnline = "";
                            for (j = 0; j < ColCount; j++)
                            {
                                sprnline += ColSpaceStr[j][i];
                            }
                            TotalPrnLineStr.Add(sprnline);
                            // Font, iSolid and height come from the item that closed the row, not
                            // from the other columns. Only rows closed by the item named 列表头 are
                            // underlined.
                            var ticketInfo = new PrnTicketInfo
                            {
                                sPrnLineStr = sprnline,
                                iUnderLine = lt.sItemName == "列表头" ? 1 : 0,
                              
                            };
                            ticketInfo.iPrnFontNo = lt.iPrnFontNo.Value;
                            ticketInfo.iSolid = lt.iSolid.Value;
                            ticketInfo.iHeigtTimes = lt.iHeigtTimes.Value;
                            PrnTicketList.Add(ticketInfo);

                        }
                        // ColCount is set to 0 so the ColCount++ below starts the next row at
                        // column 1. The column lists are cleared for the same reason.
                        ColCount = 0;
                        OverWidth.Clear();
                        TotalWidth.Clear();
                        ColSpaceStr.Clear();
                        #endregion 处理换行后 各列 最大行 一致 然后 再打印 ---
                    }
                    ColCount++;
                    #endregion 

                }
                //控制表头数量列的处理 表头的所有数据 自动换列 可以不一样的要求
                ColSpaceStr.Clear();
                // Columns still pending because the last head item did not close its row are
                // discarded here without being printed. Layout restarts at column 1.
                TotalPrnLineStr.Clear();
                OverWidth.Clear();
                TotalWidth.Clear();
                #region 商品列表 中一行发生自动换行后 比如 数量 1 换行成 1.00
                ColCount = 1;

                #endregion 
                // Modes other than 3, 4 and 8 or higher (for example 0, 1, 2, 5, 6 and 7) print
                // only the head section. They return here, before the middle, end and general
                // reprint blocks.
                if (iMode != 3 && iMode != 4 && iMode < 8)
                {
                    // On this early path only mode 1 gets a reprint banner, and it is sized for a
                    // fixed width of 32 rather than iReceiptLength.
                    if (iMode == 1)
                    {
                        int iWidth = int.Parse("32");
                        // With width 32, LeftPlus is (32 - 12) / 2 = 10, so the notice line gets
                        // 10 fill characters on the left and 32 - 12 - 10 = 10 on the right.
                        // RightPlus is (32 - 29) / 2 = 1, so the time line gets 1 on the left and
                        // 32 - 29 - 1 = 2 on the right.
                        int LeftPlus = (iWidth - 12) / 2;
                        int RightPlus = (int.Parse("32") - 29) / 2;
                        if (PrnSendParam.TicketRePrint)
                        {
                            //补打标识
                            var ticketInfo = new PrnTicketInfo
                            {
                                sPrnLineStr = string.Empty.SubStringByCharRight(LeftPlus, "-") + "此单为重打单" + string.Empty.SubStringByCharRight(iWidth - 12 - LeftPlus, "-"),
                                iUnderLine = 0,
                            };
                            ticketInfo.iPrnFontNo = 8;
                            ticketInfo.iSolid = 0;
                            ticketInfo.iHeigtTimes = 0;
                            PrnTicketList.Add(ticketInfo);
                            var ticketInfo1 = new PrnTicketInfo
                            {
                                sPrnLineStr = string.Empty.SubStringByCharRight(RightPlus, "-") + "重打时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + string.Empty.SubStringByCharRight(iWidth - 29 - RightPlus, "-"),
                                iUnderLine = 0,
                            };
                            ticketInfo1.iPrnFontNo = 8;
                            ticketInfo1.iSolid = 0;
                            ticketInfo1.iHeigtTimes = 0;
                            PrnTicketList.Add(ticketInfo1);
                        }
                    }
                    // The caller gets the head lines, plus the banner for a mode 1 reprint.
                    return PrnTicketList;
                }
                #region
                // Card entries print only when CardNumList is set and the mode is 3, 4, 8, 9, 12,
                // 13 or 15. Other modes that got this far, such as 10, 11 or 14, go straight to
                // the end section.
                if (VipMasterInfo.CardNumList != null)
                {
                    if (iMode == 3 || iMode == 4 || iMode == 8 || iMode == 9 || iMode == 12 || iMode == 13 || iMode == 15)
                    {
                        //****打印内容
                        iCol = 1;
                        // The whole middle item set is laid out once for each card entry, in list
                        // order.
                        iLine = VipMasterInfo.CardNumList.Count;
                        for (int iCard = 0; iCard < iLine; iCard++)
                        {
                            iCol = 1;
                            // The same PrnItemSet objects are refilled for every card, so an item
                            // whose name matches no case below keeps its value from the previous
                            // card or from the caller. ColCount is not reset between cards, so a
                            // row left open by one card's last item continues with the next card's
                            // first items.
                            foreach (PrnItemSet lt in PrnMiddList.OrderBy(c => c.iPrnSortNo))
                            {

                                #region 
                                // The item name picks the card field. name feeds 项目名称 and 品名, and
                                // surplusNum feeds 剩余次数. decnum feeds 本次消费, 消耗积分 and 兑换数量, and
                                // projectid feeds 条码. validdate, formatted yyyy-MM-dd, feeds 有效期
                                // and 现有效期.
                                switch (lt.sItemName)
                                {
                                    case "项目名称":
                                        lt.sItemValue = VipMasterInfo.CardNumList[iCard].name;
                                        break;
                                    case "剩余次数": lt.sItemValue = VipMasterInfo.CardNumList[iCard].surplusNum.ToString();
                                        break;
                                    case "本次消费": lt.sItemValue = VipMasterInfo.CardNumList[iCard].decnum.ToString();
                                        break;
                                    case "有效期":
                                        lt.sItemValue = VipMasterInfo.CardNumList[iCard].validdate.ToString("yyyy-MM-dd");
                                        break;
                                    case "品名": lt.sItemValue = VipMasterInfo.CardNumList[iCard].name;
                                        break;
                                    case "条码": lt.sItemValue = VipMasterInfo.CardNumList[iCard].projectid;
                                        break;
                                    case "消耗积分": lt.sItemValue = VipMasterInfo.CardNumList[iCard].decnum.ToString();
                                        break;
                                    case "兑换数量": lt.sItemValue = VipMasterInfo.CardNumList[iCard].decnum.ToString();
                                        break;
                                    case "现有效期": lt.sItemValue = VipMasterInfo.CardNumList[iCard].validdate.ToString("yyyy-MM-dd");
                                        break;

                                    default:
                                        break;
                                }
                               
                                if (lt.iItemValueType == 1)
                                {
                                    //数值数据格式化 
                                    lt.sItemValue = NumsFormatStr(lt.iItemDigits.Value, lt.sItemValue);
                                }

                                if (string.IsNullOrWhiteSpace(lt.sItemValue))
                                {
                                    PlusNum = 0;
                                    lt.sItemValue = "";
                                }
                                else
                                {
                                    PlusNum = 1;
                                }
                                sItemStr = (lt.iItemNamePrnYN == 0 ? lt.sItemValue : lt.sUserDefStr + ":" + lt.sItemValue);
                                // Same skip rule as the head: an empty item that would form a row
                                // on its own is dropped.
                                if ((ColCount == 1 && PlusNum == 0 && lt.iAutoWordrap == 1) && !isCenter)
                                {
                                    continue;
                                }

                                // Numeric middle items have iPrnAlign overwritten with 1. This
                                // replaces the caller's alignment on the shared object for every
                                // later use.
                                if (lt.iItemValueType == 1)
                                {
                                    lt.iPrnAlign = 1;
                                }
                                PrnItemWordCutAndLine(sItemStr, lt.iItemWidth.Value, lt.iOverWidth.Value, ref sBarCode, ref iHeadCount);
                                    PrnLineStr = SplitStrByLen(sBarCode, lt.iItemWidth.Value, lt.iPrnAlign.Value);
                                ColSpaceStr.Add(PrnLineStr);
                                OverWidth.Add(lt.iItemWidth.Value);
                                // Rows are flushed the same way as in the head section, except
                                // that middle rows are never underlined.
                                if (lt.iAutoWordrap == 1)
                                {
                                    #region 处理自动换列满足每列等行 然后对齐打印

                                    maxLine = 1;
                                    for (int k = 0; k < ColCount; k++)
                                    {
                                        if (ColSpaceStr[k].Count >= maxLine)
                                        {
                                            maxLine = ColSpaceStr[k].Count;//这个可以保证每列的行数一样, 而且取最大的行数
                                        }
                                    }
                                    for (int k = 0; k < ColCount; k++)
                                    {
                                        ColMaxLength = ColSpaceStr[k].Count - maxLine;
                                        if (ColMaxLength < 0)
                                        {
                                            for (int s = 0; s < 0 - ColMaxLength; s++)
                                            {
                                                ColSpaceStr[k].Add(CheckLine.SubStringByCharRight(OverWidth[k], " ")); //每组不等字符串走 最大中 也不足的话 添加空格，补到一致
                                            }
                                        }
                                    }
                                    for (i = 0; i < maxLine; i++)
                                    {
                                        sprnline = "";
                                        for (j = 0; j < ColCount; j++)
                                        {
                                            sprnline += ColSpaceStr[j][i];
                                        }
                                        TotalPrnLineStr.Add(sprnline);
                                        var ticketInfo = new PrnTicketInfo
                                        {
                                            sPrnLineStr = sprnline,
                                            iUnderLine = 0,
                                           
                                        };
                                         ticketInfo.iPrnFontNo = lt.iPrnFontNo.Value;
                                        ticketInfo.iSolid = lt.iSolid.Value;
                                        ticketInfo.iHeigtTimes = lt.iHeigtTimes.Value;
                                        PrnTicketList.Add(ticketInfo);

                                    }
                                    ColCount = 0;
                                    OverWidth.Clear();
                                    TotalWidth.Clear();
                                    ColSpaceStr.Clear();
                                    #endregion 处理换行后 各列 最大行 一致 然后 再打印 ---
                                }

                                ColCount++;
                                #endregion 
                                continue;

                            }
                        }
                        // After all cards, any pending columns are discarded and ColCount goes
                        // back to 1 for the end section.
                        ColSpaceStr.Clear();
                        TotalPrnLineStr.Clear();
                        OverWidth.Clear();
                        TotalWidth.Clear();
                        ColCount = 1;
                    }
                }
                #endregion
                // End items follow the same layout in iPrnSortNo order. ColCount is 1 on entry,
                // because every path into this loop resets it.
                foreach (PrnItemSet lt in PrnEndList.OrderBy(c => c.iPrnSortNo))
                {
                    #region
                    sItemStr = "";
                    if (lt.iItemValueType == 1)
                    {
                        //数值数据格式化 
                        lt.sItemValue = NumsFormatStr(lt.iItemDigits.Value, lt.sItemValue);
                    }

                    if (string.IsNullOrWhiteSpace(lt.sItemValue))
                    {
                        PlusNum = 0;
                        lt.sItemValue = "";
                    }
                    else
                    {
                        // Unlike the head and middle sections, a numeric end item counts as empty
                        // when its value does not parse as a decimal or equals zero. For example,
                        // 0.00 gives PlusNum 0. Non-numeric items with text always count as
                        // present.
                        if (lt.iItemValueType == 1)
                        {
                            decimal dd;
                            if (!decimal.TryParse(lt.sItemValue, out dd))
                            {
                                PlusNum = 0;
                            }
                            else
                            {
                                if (dd == 0)
                                {
                                    PlusNum = 0;
                                }
                                else
                                {
                                    PlusNum = 1;
                                }
                            }
                        }
                        else
                        {
                            PlusNum = 1;
                        }
                    }
                    sItemStr = (lt.iItemNamePrnYN == 0 ? lt.sItemValue : lt.sUserDefStr + ":" + lt.sItemValue);
                    // An item treated as empty is dropped only when it would form a row on its
                    // own. A zero amount in the second column of a row is still printed.
                    if ((ColCount == 1 && PlusNum == 0 && lt.iAutoWordrap == 1) && !isCenter)
                    {
                        continue;
                    }

                    PrnItemWordCutAndLine(sItemStr, lt.iItemWidth.Value, lt.iOverWidth.Value, ref sBarCode, ref iHeadCount);
                    PrnLineStr = SplitStrByLen(sBarCode, lt.iItemWidth.Value, lt.iPrnAlign.Value);
                    ColSpaceStr.Add(PrnLineStr);
                    OverWidth.Add(lt.iItemWidth.Value);
                    // Rows are flushed as in the head section and are never underlined.
                    if (lt.iAutoWordrap == 1)
                    {
                        #region 处理自动换列满足每列等行 然后对齐打印

                        maxLine = 1;
                        for (int k = 0; k < ColCount; k++)
                        {
                            if (ColSpaceStr[k].Count >= maxLine)
                            {
                                maxLine = ColSpaceStr[k].Count;//这个可以保证每列的行数一样, 而且取最大的行数
                            }
                        }
                        for (int k = 0; k < ColCount; k++)
                        {
                            ColMaxLength = ColSpaceStr[k].Count - maxLine;
                            if (ColMaxLength < 0)
                            {
                                for (int s = 0; s < 0 - ColMaxLength; s++)
                                {
                                    ColSpaceStr[k].Add(CheckLine.SubStringByCharRight(OverWidth[k], " ")); //每组不等字符串走 最大中 也不足的话 添加空格，补到一致
                                }
                            }
                        }
                        for (i = 0; i < maxLine; i++)
                        {
                            sprnline = "";
                            for (j = 0; j < ColCount; j++)
                            {
                                sprnline += ColSpaceStr[j][i];
                            }
                            TotalPrnLineStr.Add(sprnline);
                            var ticketInfo = new PrnTicketInfo
                            {
                                sPrnLineStr = sprnline,
                                iUnderLine = 0,
                               
                            };
                             ticketInfo.iPrnFontNo = lt.iPrnFontNo.Value;
                                ticketInfo.iSolid = lt.iSolid.Value;
                                ticketInfo.iHeigtTimes = lt.iHeigtTimes.Value;
                                PrnTicketList.Add(ticketInfo);
                        }
                        ColCount = 0;
                        OverWidth.Clear();
                        TotalWidth.Clear();
                        ColSpaceStr.Clear();
                        #endregion 处理换行后 各列 最大行 一致 然后 再打印 ---
                    }
                    ColCount++;
                    #endregion 

                }
                
                #region 补打的 标识
                // For every mode that reached this point, a reprint adds two lines laid out by
                // SubStringByCharCenter over iReceiptLength with '-' as fill: the reprint notice
                // and the current time.
                if (PrnSendParam.TicketRePrint)
                {
                    //补打标识
                    var ticketInfo = new PrnTicketInfo
                    {
                        sPrnLineStr = ("此单为重打单").SubStringByCharCenter(iReceiptLength, "-", 1),
                        iUnderLine = 0,
                        
                    };
                    ticketInfo.iPrnFontNo = 8;
                    ticketInfo.iSolid = 0;
                    ticketInfo.iHeigtTimes = 0;
                    PrnTicketList.Add(ticketInfo);
                    var ticketInfo1 = new PrnTicketInfo
                    {
                        sPrnLineStr = ("重打时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).SubStringByCharCenter(iReceiptLength, "-", 1),
                        iUnderLine = 0,
                     
                    };
                    ticketInfo1.iPrnFontNo = 8;
                    ticketInfo1.iSolid = 0;
                    ticketInfo1.iHeigtTimes = 0;
                    PrnTicketList.Add(ticketInfo1);
                 
                }
                #endregion
            }
            catch (Exception ex)
            {
                // A failure is only logged with its message. The caller still gets the lines built
                // up to the failure and cannot tell the list is incomplete.
                Log4NetService.NotesToFile("生成PrnVipTicketList异常:" + ex.Message);
            }
            return PrnTicketList;
        }

        /// <summary>
        /// 开卡时打印的信息
        /// </summary>
        private List<PrnTicketInfo> OpenVipmemberTickInfo(t_vip_infoDto VipMasterInfo, string payname, decimal payamt, decimal rechargeAmt, decimal sendAmt, decimal initAmt, string referrer, string sellmoney)
        {
            // The card-issue receipt is built line by line in a fixed order from the arguments and
            // the shared CommBusiness settings. No item set configuration is used.
            List<PrnTicketInfo> PrnTicketList = new List<PrnTicketInfo>();
            // A new PrnTicketInfo is created before each line because the list keeps references.
            // Reusing one instance would make every entry show the last line's values.
            var ticketInfo = new PrnTicketInfo();
            // Same width setting as MakeVipTickInfo, but here there is no catch, so a non-numeric
            // value throws to the caller.
            int iReceiptLength = int.Parse(CommBusiness.sysPrnParam.PrnWordWidth);
            // The two title lines use font 12 and are laid out within the width GetItemLen returns
            // for iReceiptLength and 12, not within the raw width.
            int wordWidth = GetItemLen(iReceiptLength, 12, false);
            ticketInfo.sPrnLineStr = CommBusiness.systemParam.StoreInfo.name.SubStringByCharCenter(wordWidth, " ", 1);
            ticketInfo.iUnderLine = 0;
            
            ticketInfo.iPrnFontNo = 12;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "会员发行凭证".SubStringByCharCenter(wordWidth, " ", 1);
            ticketInfo.iUnderLine = 0;
            
            ticketInfo.iPrnFontNo = 12;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // A full-width '-' separator. The same line also closes the receipt.
            ticketInfo.sPrnLineStr = string.Empty.SubStringByCharRight(iReceiptLength, "-");
            ticketInfo.iUnderLine = 0;
           
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "会员卡号：" + VipMasterInfo.vipno;
            ticketInfo.iUnderLine = 0;
            
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "会员姓名：" + VipMasterInfo.name;
            ticketInfo.iUnderLine = 0;
           
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // The issue time is the moment the receipt is built, not a value from VipMasterInfo.
            ticketInfo.sPrnLineStr = "发行时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            ticketInfo.iUnderLine = 0;
          
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "付款方式：" + payname;
            ticketInfo.iUnderLine = 0;
           
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // The collected amount is payamt plus rechargeAmt. For example, payamt 20 and
            // rechargeAmt 100 print 120.00. The #0.00 format always shows two decimals and at
            // least one integer digit.
            ticketInfo.sPrnLineStr = "收款金额：" + (payamt + rechargeAmt).ToString("#0.00");
            ticketInfo.iUnderLine = 0;
         
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // sellmoney is a string and is printed exactly as passed, without number formatting.
            ticketInfo.sPrnLineStr = "发卡金额：" + sellmoney;
            ticketInfo.iUnderLine = 0;
           
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            // The recharge and bonus lines appear only for a positive rechargeAmt. A bonus with no
            // recharge is not listed on its own, but it still counts in the stored value line.
            if (rechargeAmt > 0)
            {
                ticketInfo = new PrnTicketInfo();
                ticketInfo.sPrnLineStr = "充值金额：" + rechargeAmt.ToString("#0.00");
                ticketInfo.iUnderLine = 0;
               
                ticketInfo.iPrnFontNo = 8;
                ticketInfo.iSolid = 0;
                ticketInfo.iHeigtTimes = 0;
                PrnTicketList.Add(ticketInfo);
                ticketInfo = new PrnTicketInfo();
                ticketInfo.sPrnLineStr = "赠送金额：" + sendAmt.ToString("#0.00");
                ticketInfo.iUnderLine = 0;
               
                ticketInfo.iPrnFontNo = 8;
                ticketInfo.iSolid = 0;
                ticketInfo.iHeigtTimes = 0;
                PrnTicketList.Add(ticketInfo);
            }
            ticketInfo = new PrnTicketInfo();
            // The stored value is rechargeAmt + sendAmt + initAmt, and payamt is not part of it.
            // With 100, 10 and 0 this prints 110.00.
            ticketInfo.sPrnLineStr = "储值金额：" + (rechargeAmt + sendAmt + initAmt).ToString("#0.00");
            ticketInfo.iUnderLine = 0;
            
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = "推荐人：" + referrer;
            ticketInfo.iUnderLine = 0;
           
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            // The operator name comes from the logged-in user in the shared system parameters.
            ticketInfo.sPrnLineStr = "操作人：" + CommBusiness.systemParam.SysUserModel.name;
            ticketInfo.iUnderLine = 0;
    
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            ticketInfo = new PrnTicketInfo();
            ticketInfo.sPrnLineStr = string.Empty.SubStringByCharRight(iReceiptLength, "-");
            ticketInfo.iUnderLine = 0;
          
            ticketInfo.iPrnFontNo = 8;
            ticketInfo.iSolid = 0;
            ticketInfo.iHeigtTimes = 0;
            PrnTicketList.Add(ticketInfo);
            return PrnTicketList;
        }
        /// <summary>
        /// Builds the card-issue receipt and routes it by PrnReceipt.PrnPortType. 驱动打印 uses the
        /// driver or USB path, 端口打印 uses the COM or LPT path by PrnPort, and any other type sends
        /// nothing. Every outcome, including a failure, is returned as an EnumPrinterStatus instead
        /// of thrown.
        /// </summary>
        public EnumPrinterStatus PrnOpenVipMemberTickInfo(t_vip_infoDto VipMasterInfo, string payname, decimal payamt, decimal rechargeAmt, decimal sendAmt, decimal initAmt, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam, string referrer, string sellmoney)
        {
            try
            {
                List<PrnTicketInfo> PrnTicketList = new List<PrnTicketInfo>();
                List<PrnItemSet> PrnHeadList = new List<PrnItemSet>();
                List<PrnItemSet> PrnMiddList = new List<PrnItemSet>();
                List<PrnItemSet> PrnEndList = new List<PrnItemSet>();
                // The shown builder always adds at least 13 lines, or 15 when there is a recharge.
                // An exception from it, such as a bad width setting, ends in the catch block
                // below.
                PrnTicketList = OpenVipmemberTickInfo(VipMasterInfo, payname, payamt, rechargeAmt, sendAmt, initAmt, referrer, sellmoney);
                if (PrnTicketList != null && PrnTicketList.Count > 0)
                {
                    if (PrnReceipt != null)
                    {
                        // Under 驱动打印, a PrnDrvByUSB value of "0" sends a PrnSendDrvInfoDto through
                        // PrintByDriver. Any other value sends the lines to PrintByUSB with an
                        // empty third argument.
                        if (PrnReceipt.PrnPortType == "驱动打印")
                        {
                            if (PrnReceipt.PrnDrvByUSB == "0")
                            {
                                // The driver request carries the logos, width and end feed lines
                                // from the printer settings, with ReceiptType 1. Each line is
                                // passed through DeepClone before it is added.
                                PrnSendDrvInfoDto sendDrvInfo = new PrnSendDrvInfoDto();
                                sendDrvInfo.HeadLogoUrl = PrnReceipt.HeadLogoUrl;
                                sendDrvInfo.EndLogoUrl = PrnReceipt.EndLogoUrl;
                                sendDrvInfo.ReceiptLength = PrnReceipt.PrnWordWidth;
                                sendDrvInfo.FeedingEndLines = PrnReceipt.FeedingEndLines;
                                sendDrvInfo.ReceiptType = 1;
                                foreach (PrnTicketInfo lt in PrnTicketList)
                                {
                                    sendDrvInfo.PrnTicketInfoList.Add(lt.DeepClone());
                                }
                                return PrintByDriver(sendDrvInfo, PrnReceipt);
                            }
                            else
                                return PrintByUSB(PrnTicketList, PrnReceipt, "");
                        }
                        else if (PrnReceipt.PrnPortType == "端口打印")
                        {
                            // A PrnPort of none, in any letter case, reports the device as
                            // unchecked. A null PrnPort throws on ToLower and is reported by the
                            // catch block.
                            if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                            {
                                return EnumPrinterStatus.unchecked装置未检查;
                            }
                            // The COM and LPT tests are case-sensitive substring checks, so a port
                            // such as com1 falls through to 打印端口未配置. COM is checked before LPT.
                            if (PrnReceipt.PrnPort.Contains("COM"))
                                return PrintByCOM(PrnTicketList, PrnReceipt);
                            else if (PrnReceipt.PrnPort.Contains("LPT"))
                                return PrintByLPT(PrnTicketList, PrnReceipt);
                            else
                            {
                                return EnumPrinterStatus.unchecked打印端口未配置;
                            }
                        }
                        else
                        {
                            // Any other port type is reported as ok even though nothing is sent.
                            return EnumPrinterStatus.ok正常;
                        }
                    }
                    else
                    {
                        // Missing printer settings are reported as an unconfigured port before any
                        // port type is checked.
                        return EnumPrinterStatus.unchecked打印端口未配置;
                    }
                }
                else
                    return EnumPrinterStatus.unchecked打印连接失败;
            }
            catch
            {
                // Any exception, whether from building the lines or from printing, becomes 装置未找到.
                // Its details are not logged here.
                return EnumPrinterStatus.unchecked装置未找到;
            }
        }
    }
}
