/*
 * Builds the print-line model for a service consumption ticket as a list of PrnTicketInfo lines,
 * using the printer settings in CommBusiness.sysPrnParam. Output comes in three passes: feed lines
 * and header items, then the middle items repeated once per service in servicelist, then the
 * footer items. Each pass sorts its items by iPrnSortNo and fills each item's value. It then cuts
 * the text into width-limited pieces and collects them as side-by-side columns until an item with
 * iAutoWordrap == 1 closes the row. Closing a row emits one PrnTicketInfo per text line and resets
 * the shared column state. The passed PrnItemSet objects are modified in place, so their values,
 * labels, alignment and overflow mode remain changed for the caller.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.PrintModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 小票打印模型业务逻辑类
    /// </summary>
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// 服务消费小票打印模型组合
        /// </summary>
        /// <param name="PrnHeadList"></param>
        /// <param name="PrnMiddList"></param>
        /// <param name="PrnEndList"></param>
        /// <param name="roomName"></param>
        /// <param name="bedname"></param>
        /// <param name="handcardno"></param>
        /// <param name="remark"></param>
        /// <param name="PrnSendParam"></param>
        /// <returns></returns>
        public List<PrnTicketInfo> ServiceTickInfo(List<PrnItemSet> PrnHeadList, List<PrnItemSet> PrnMiddList, List<PrnItemSet> PrnEndList, string roomName, string bedname, string handcardno,
                                                    string remark, List<t_service_infoDto> servicelist, PrnSendModelDto PrnSendParam)
        {
            // The fresh instance is immediately replaced by the shared system printer parameters,
            // so every setting below comes from CommBusiness.sysPrnParam.
            PrinterParamDto prnparam = new PrinterParamDto();
            prnparam = CommBusiness.sysPrnParam;
            List<PrnTicketInfo> PrinterMsg = new List<PrnTicketInfo>();
            // rowLayout is the number of text lines the current row needs: the largest piece count
            // among its columns, and at least 1.
            int rowLayout = 1;
            int rowsnum = 0;
            // columeslayout counts the columns collected for the row being built, including the
            // current item. It is 1 at the start of a row because a closing item sets it to 0 and
            // the loop end adds 1.
            int columeslayout = 1;
            string tmpStr = "";
            string tmpStr2 = "";
            //是否超宽
            bool isOverWidth = false;
            //截取字符串一级分隔集合
            List<string> strList = new List<string>();
            //截取字符串二级分隔集合
            List<List<string>> strLists = new List<List<string>>();
            //一行字符串集合的集合
            List<string> printStr2List = new List<string>();
            //各个打印项目的宽度集合
            List<int> allItemWidth = new List<int>();
            List<int> allsubitemWidth = new List<int>();
            int rowsnumth = 1;  //小票打印项目数
            int lineCounts = 1;
            int linecountnum = 1;//服务项目的打印行数
            // nullcolcount is 0 when the current item's value is blank and 1 otherwise. Together
            // with columeslayout it decides whether a lone empty item is dropped.
            int nullcolcount = 0;//null列数
            string tempStr = "";
            string padStr = "";
            // The working lists are cleared before each section and after each emitted row. They
            // hold only the columns of the row currently being assembled.
            strList.Clear();
            strLists.Clear();
            printStr2List.Clear();
            allItemWidth.Clear();
            allsubitemWidth.Clear();
            #region //小票票头部分组合小票模型
            //票头上面空几行
            if (int.Parse(prnparam.FeedingHeadLines) > 0)
            {
                // FeedingHeadLines is parsed on every pass. A value of 3 adds three filler lines
                // before any header text; a non-numeric value makes int.Parse throw.
                for (int i = 0; i < int.Parse(prnparam.FeedingHeadLines); i++)
                {
                    PrnTicketInfo tmpTitleTop = new PrnTicketInfo();
                    // Port printing, or driver printing with PrnDrvByUSB set to "1", gets a
                    // two-space filler line. Other driver setups get a single "." instead.
                    if (prnparam.PrnPortType == "端口打印" || (prnparam.PrnDrvByUSB == "1" && prnparam.PrnPortType == "驱动打印"))
                    {
                        tmpTitleTop.sPrnLineStr = "  ";
                    }
                    else
                    {
                        tmpTitleTop.sPrnLineStr = ".";
                    }
                    PrinterMsg.Add(tmpTitleTop);
                }
            }
            //小票票头部分组合小票模型
            foreach (var item in PrnHeadList.OrderBy(c => c.iPrnSortNo))
            {
                //本行起始位置
                item.iOverWidth = 2;
                // A header item whose name equals the localized Main_Name text takes the room
                // name. The switch below can still overwrite it if the name also matches one of
                // its literal cases.
                if (item.sItemName == LangHelper.GetXmlLocalizedString(Constants.Main_Name, ""))
                {
                    item.sItemValue = roomName;
                }
                tmpStr2 = "";
                switch (item.sItemName)
                {
                    // The store name replaces the item's configured value only when the system
                    // store name is not blank. Otherwise the template value is kept.
                    case "店名":
                        if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.StoreInfo.name))
                        {
                            item.sItemValue = CommBusiness.systemParam.StoreInfo.name;
                        }
                        break;
                    case "床位号":
                        item.sItemValue = bedname;
                        break;
                    case "手牌号":
                        item.sItemValue = handcardno;
                        break;
                    case "备注":
                        item.sItemValue = remark;
                        break;
                    default:
                        break;
                }
                // Money items are reformatted with the item's own digit count. iItemDigits must be
                // set here, because .Value on a null digit count throws.
                if (item.iItemValueType == 1)  //金额格式化
                {
                    item.sItemValue = NumsFormatStr(item.iItemDigits.Value, item.sItemValue);//转换金额格式显示
                }
                // Blank values are normalised to "" and flagged through nullcolcount for the skip
                // test below.
                if (string.IsNullOrWhiteSpace(item.sItemValue))
                {
                    nullcolcount = 0;//有空值
                    item.sItemValue = "";
                }
                else
                {
                    nullcolcount = 1;//无空值
                }
                item.sUserDefStr = item.sItemName;
                // With iItemNamePrnYN == 0 only the value is printed; otherwise it prints as
                // "name:value". For example, name 手牌号 and value A12 become "手牌号:A12".
                tmpStr2 = item.iItemNamePrnYN == 0 ? item.sItemValue : item.sItemName + ":" + item.sItemValue;
                //当字段检查有空并且列只有一列检查为1时候则取消组合打印字符
                if ((columeslayout == 1 && nullcolcount == 0 && item.iAutoWordrap == 1 && !isOverWidth))
                {
                    // An empty item that would be alone in its row and also closes that row is
                    // skipped entirely, so no blank line is printed for it. Because this jumps
                    // past the increment, columeslayout stays 1.
                    continue;//退出循环，进行下一个项目打印
                }
                // Only items whose name contains 票头 keep overflow mode 2; every other header item
                // is cut with mode 1.
                if (string.IsNullOrWhiteSpace(item.sItemName) || (!item.sItemName.Contains("票头")))
                {
                    item.iOverWidth = 1;
                }
                //begin 进行截取项目值添加
                PrnItemWordCutAndLine(tmpStr2, item.iItemWidth.Value, item.iOverWidth.Value, ref tmpStr, ref rowsnum);
                //将读取出来的值按项目设置的宽度进行截取(需要按设置的对齐方式截取)
                if (!string.IsNullOrWhiteSpace(item.sItemName) && !string.IsNullOrWhiteSpace(item.sItemValue) && item.sItemName.Contains("票头") && item.sItemValue.Contains("@"))
                {
                    // A 票头 item whose value holds "@" uses the "@" separators as explicit line
                    // breaks, with empty pieces dropped. This bypasses the width-based split, so
                    // "A@@B" prints as two lines, A and B.
                    strList = item.sItemValue.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                else
                {
                    // Other items are split into pieces of iItemWidth characters each, padded
                    // according to iPrnAlign. Each piece becomes one line of this column.
                    strList = SplitStrByLen(tmpStr, item.iItemWidth.Value, item.iPrnAlign.Value);
                }
                //end 进行截取项目值添加
                strLists.Add(strList);
                // The width is kept per column so that shorter columns can be padded to the same
                // width when rows are merged.
                allItemWidth.Add(item.iItemWidth.Value);
                // An item with iAutoWordrap == 1 ends the row: every column collected so far,
                // including this one, is merged into printable lines. Items without it just wait
                // as extra columns to the left.
                if (item.iAutoWordrap == 1)
                {
                    //进行组合打印字符串
                    rowLayout = 1;
                    // Example: column A splits into 2 pieces and column B into 1, so rowLayout
                    // becomes 2.
                    for (int i = 0; i < columeslayout; i++)
                    {
                        if (strLists[i].Count >= rowLayout)
                        {
                            rowLayout = strLists[i].Count;
                        }
                    }
                    // Columns shorter than rowLayout get filler pieces built from the empty padStr
                    // at that column's width. In the example, B gets one filler so both columns
                    // have 2 entries and the indexing below stays in range.
                    for (int i = 0; i < columeslayout; i++)
                    {
                        rowsnumth = strLists[i].Count - rowLayout;
                        if (rowsnumth < 0)
                        {
                            for (int j = 0; j < (0 - rowsnumth); j++)
                            {
                                strLists[i].Add(padStr.SubStringByCharRight(allItemWidth[i]));
                            }

                        }
                    }

                    //begin处理
                    for (int i = 0; i < rowLayout; i++)
                    {
                        // Each output line joins the i-th piece of every column from left to
                        // right. The example gives A[0]+B[0], then A[1]+B's filler.
                        tempStr = "";
                        for (int j = 0; j < columeslayout; j++)
                        {
                            tempStr += strLists[j][i];
                        }
                        printStr2List.Add(tempStr);
                        // All merged lines of the row take the font, bold and height settings of
                        // the closing item, not of the earlier columns.
                        PrnTicketInfo tmpTitle2PartNew = new PrnTicketInfo();
                        tmpTitle2PartNew.sPrnLineStr = tempStr;
                        tmpTitle2PartNew.iUnderLine = 0;
                        tmpTitle2PartNew.iPrnFontNo = item.iPrnFontNo.Value;
                        tmpTitle2PartNew.iSolid = item.iSolid.Value;
                        tmpTitle2PartNew.iHeigtTimes = item.iHeigtTimes.Value;
                        PrinterMsg.Add(tmpTitle2PartNew);

                        // Each line of the store name is followed by a separator line in font 8
                        // with no bold or height scaling. Its text follows the same port/driver
                        // test as the feed lines, with "." centred across PrnWordWidth in the
                        // driver case.
                        if (item.sItemName == "店名")
                        {
                            PrnTicketInfo tmpTitle2PartNew1 = new PrnTicketInfo();
                            if (prnparam.PrnPortType == "端口打印" || (prnparam.PrnDrvByUSB == "1" && prnparam.PrnPortType == "驱动打印"))
                            {
                                tmpTitle2PartNew1.sPrnLineStr ="  ";
                            }
                            else
                            {
                                tmpTitle2PartNew1.sPrnLineStr = ".".SubStringByCharCenter(int.Parse(prnparam.PrnWordWidth), " ");
                            }
                            
                            tmpTitle2PartNew1.iUnderLine = 0;
                            tmpTitle2PartNew1.iPrnFontNo = 8;
                            tmpTitle2PartNew1.iSolid = 0;
                            tmpTitle2PartNew1.iHeigtTimes = 0;
                            PrinterMsg.Add(tmpTitle2PartNew1);
                        }
                    }
                    //end 处理

                    //盛放各个项目信息
                    columeslayout = 0;
                    // Resetting the state here, together with the increment that follows, starts
                    // the next row at one column.
                    allItemWidth.Clear();
                    allsubitemWidth.Clear();
                    strLists.Clear();
                    printStr2List.Clear();
                }
                columeslayout = columeslayout + 1;
            }
            #endregion

            #region //小票数据区域行数项目打印组合小票模型
            //盛放各个项目信息
            strLists.Clear();
            // The middle section starts with a clean single-column row, no matter what the header
            // left behind.
            printStr2List.Clear();
            allItemWidth.Clear();
            allsubitemWidth.Clear();
            columeslayout = 1;
            //x行内容
            if (servicelist != null && servicelist.Count > 0)
            {
                // Without services, lineCounts is 0 and no middle lines are produced at all, even
                // though PrnMiddList may hold items.
                lineCounts = servicelist.Count;
            }
            else
            {
                lineCounts = 0;
            }

            for (int i = 0; i < lineCounts; i++)
            {
                // linecountnum counts the rows closed for the current service. It starts again at
                // 1 for each service.
                linecountnum = 1;
                rowsnumth = 1;
                #region //数据行的一行行数组合
                // Items named by the localized Main_Name or Main_ServiceName texts are excluded
                // from the per-service rows. The localized strings are looked up again for each
                // item tested.
                var parmList = PrnMiddList.Where(a => a.sItemName != LangHelper.GetXmlLocalizedString(Constants.Main_Name, "") && a.sItemName != LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName, ""));
                foreach (var itemsub in parmList.OrderBy(c => c.iPrnSortNo))
                {
                    // PrnWordWrap set to "1" selects overflow mode 2 for every middle item; any
                    // other setting selects mode 1.
                    if (prnparam.PrnWordWrap == "1")
                    {
                        itemsub.iOverWidth = 2;
                    }
                    else
                    {
                        itemsub.iOverWidth = 1;
                    }
                    //将序号和数据Lisk对应起来
                    switch (itemsub.sItemName)
                    {
                        case "序号":
                            // The same PrnItemSet objects are reused for every service. Only these
                            // three names are refilled from servicelist[i]; all other items keep
                            // whatever value they had before. The sequence number is 1-based, so
                            // the first service prints 1.
                            itemsub.sItemValue = (i + 1).ToString();
                            break;
                        case "服务名称":
                            itemsub.sItemValue = servicelist[i].content;
                            break;
                        case "数量":
                            itemsub.sItemValue = servicelist[i].purchaseqty.ToString();
                            break;
                        default:

                            break;
                    }
                    // Middle money items are forced to 2 decimal digits, and this digit count is
                    // stored back on the caller's item.
                    if (itemsub.iItemValueType == 1)
                    {
                        try
                        {
                            string tempstr = "";
                            itemsub.iItemDigits = 2;
                            tempstr = NumsFormatStr(itemsub.iItemDigits.Value, itemsub.sItemValue);//转换金额格式显示
                            // 原价 is set to alignment 0 (left, per its comment); every other money
                            // column is set to alignment 1.
                            if (itemsub.sItemName == "原价")
                            {
                                itemsub.iPrnAlign = 0;//靠左
                            }
                            else
                            {
                                itemsub.iPrnAlign = 1;
                            }
                            itemsub.sItemValue = tempstr;
                        }
                        catch
                        {
                            // If formatting throws, the value becomes a single space. The blank
                            // check below then turns it into "" and marks the item empty.
                            itemsub.sItemValue = " ";
                        }
                    }
                    if (string.IsNullOrWhiteSpace(itemsub.sItemValue))
                    {
                        nullcolcount = 0;//有空值
                        itemsub.sItemValue = "";
                    }
                    else
                    {
                        nullcolcount = 1;//无空值
                    }
                    itemsub.sUserDefStr = itemsub.sItemName;
                    tmpStr2 = itemsub.iItemNamePrnYN == 0 ? itemsub.sItemValue : itemsub.sItemName + ":" + itemsub.sItemValue; 
                    //当字段检查有空并且列只有一列检查为1时候则取消组合打印字符
                    if (columeslayout == 1 && nullcolcount == 0 && itemsub.iAutoWordrap == 1 && !isOverWidth)
                    {
                        // This skip follows the same rule as the header: a lone, empty,
                        // row-closing item prints nothing.
                        continue;//退出循环，进行下一个项目打印
                    }
                    //begin 进行截取项目值添加
                    PrnItemWordCutAndLine(tmpStr2, itemsub.iItemWidth.Value, itemsub.iOverWidth.Value, ref tmpStr, ref rowsnum);
                    //将读取出来的值按项目设置的宽度进行截取(需要按设置的对齐方式截取)
                    strList = SplitStrByLen(tmpStr, itemsub.iItemWidth.Value, itemsub.iPrnAlign.Value);
                    //end 进行截取项目值添加
                    strLists.Add(strList);
                    // strLists and columeslayout are reset only when an item closes a row. Columns
                    // still open after a service's last item therefore carry over into the first
                    // row of the next service.
                    allItemWidth.Add(itemsub.iItemWidth.Value);
                    // Row closing works as in the header: find the tallest column, pad shorter
                    // ones with fillers, then emit one merged line per piece using the closing
                    // item's font settings.
                    if (itemsub.iAutoWordrap == 1)
                    {
                        //进行组合打印字符串
                        rowLayout = 1;
                        for (int j = 0; j < columeslayout; j++)
                        {
                            if (strLists[j].Count >= rowLayout)
                            {
                                rowLayout = strLists[j].Count;
                            }
                        }
                        for (int j = 0; j < columeslayout; j++)
                        {
                            rowsnumth = strLists[j].Count - rowLayout;
                            if (rowsnumth < 0)
                            {
                                for (int z = 0; z < (0 - rowsnumth); z++)
                                {
                                    strLists[j].Add(padStr.SubStringByCharRight(allItemWidth[j]));
                                }
                            }
                        }
                        //begin处理
                        for (int j = 0; j < rowLayout; j++)
                        {
                            tempStr = "";
                            for (int z = 0; z < columeslayout; z++)
                            {
                                tempStr += strLists[z][j];
                            }
                            printStr2List.Add(tempStr);
                            PrnTicketInfo tmpTitle2PartNew = new PrnTicketInfo();
                            tmpTitle2PartNew.sPrnLineStr = tempStr;
                            tmpTitle2PartNew.iUnderLine = 0;
                            tmpTitle2PartNew.iPrnFontNo = itemsub.iPrnFontNo.Value;
                            tmpTitle2PartNew.iSolid = itemsub.iSolid.Value;
                            tmpTitle2PartNew.iHeigtTimes = itemsub.iHeigtTimes.Value;
                            PrinterMsg.Add(tmpTitle2PartNew);
                        }
                        // linecountnum only tracks how many rows this service produced.
                        linecountnum++;
                        //end处理
                        //盛放各个项目信息
                        columeslayout = 0;
                        allItemWidth.Clear();
                        allsubitemWidth.Clear();
                        strLists.Clear();
                        printStr2List.Clear();
                    }
                    // A column that does not close the row stays in strLists and raises the column
                    // count for the next item.
                    columeslayout = columeslayout + 1;
                }
                #endregion
            }
            #endregion

            #region //小票票尾部分组合小票模型
            //盛放各个项目信息
            strLists.Clear();
            // The footer starts from a clean single-column row, so nothing left open from the
            // middle section leaks into it.
            printStr2List.Clear();
            allItemWidth.Clear();
            allsubitemWidth.Clear();
            columeslayout = 1;//小票票尾部分列数

            foreach (var item in PrnEndList.OrderBy(c => c.iPrnSortNo))
            {
                tmpStr2 = "";
                // Every footer item is cut with overflow mode 2, as the inline note says,
                // regardless of the PrnWordWrap setting.
                item.iOverWidth = 2;//固定63mm纸进行打印
                // Footer labels use sUserDefStr rather than sItemName, and footer values are
                // printed as supplied because no value is filled in here.
                tmpStr2 = item.iItemNamePrnYN == 0 ? item.sItemValue : item.sUserDefStr + ":" + item.sItemValue;

                // Only footer items with a non-zero iPrnCurrentItem take part; all others are
                // ignored without affecting the row state.
                if (item.iPrnCurrentItem != 0)
                {
                    // nullcolcount is recomputed here from the footer item's own value.
                    nullcolcount = string.IsNullOrWhiteSpace(item.sItemValue) ? 0 : 1;
                    if (columeslayout == 1 && nullcolcount == 0 && item.iAutoWordrap == 1 && !isOverWidth)
                    {
                        continue;//退出循环，进行下一个项目打印
                    }
                    item.iOverWidth = 2;//固定63mm纸进行打印
                    //begin 进行截取项目值添加
                    if (item.sItemName == "会员付款明细")//用特殊字符打印多支付模式明细
                    {
                        // Member payment details are split on ";" by SplitStrBySpecItem rather
                        // than by width, so each payment part gets its own line.
                        strList = SplitStrBySpecItem(tmpStr2, ";");
                    }
                    else
                    {
                        PrnItemWordCutAndLine(tmpStr2, item.iItemWidth.Value, item.iOverWidth.Value, ref tmpStr, ref rowsnum);
                        //将读取出来的值按项目设置的宽度进行截取(需要按设置的对齐方式截取)
                        if (!string.IsNullOrWhiteSpace(item.sItemName) && !string.IsNullOrWhiteSpace(item.sItemValue) && item.sItemName.Contains("票尾") && item.sItemValue.Contains("@"))
                        {
                            // A 票尾 item whose value holds "@" is split on "@" into explicit lines,
                            // with empty pieces dropped, mirroring the header rule.
                            strList = item.sItemValue.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        }
                        else
                        {
                            strList = SplitStrByLen(tmpStr, item.iItemWidth.Value, item.iPrnAlign.Value);
                        }
                    }
                    //end 进行截取项目值添

                    strLists.Add(strList);
                    // Width is recorded even for the ";" and "@" columns, so fillers for them use
                    // the configured iItemWidth.
                    allItemWidth.Add(item.iItemWidth.Value);

                    // The closing and merging steps are the same as in the header and middle
                    // sections. The emitted lines take the closing footer item's font, bold and
                    // height.
                    if (item.iAutoWordrap == 1)
                    {
                        //进行组合打印字符串
                        rowLayout = 1;
                        for (int i = 0; i < columeslayout; i++)
                        {
                            if (strLists[i].Count >= rowLayout)
                            {
                                rowLayout = strLists[i].Count;
                            }
                        }
                        for (int i = 0; i < columeslayout; i++)
                        {
                            rowsnumth = strLists[i].Count - rowLayout;
                            if (rowsnumth < 0)
                            {
                                for (int j = 0; j < (0 - rowsnumth); j++)
                                {
                                    strLists[i].Add(padStr.SubStringByCharRight(allItemWidth[i]));
                                }

                            }
                        }

                        //begin处理
                        for (int i = 0; i < rowLayout; i++)
                        {
                            tempStr = "";
                            for (int j = 0; j < columeslayout; j++)
                            {
                                tempStr += strLists[j][i];
                            }
                            printStr2List.Add(tempStr);
                            PrnTicketInfo tmpTitle2PartNew = new PrnTicketInfo();
                            tmpTitle2PartNew.sPrnLineStr = tempStr;
                            tmpTitle2PartNew.iUnderLine = 0;
                            tmpTitle2PartNew.iPrnFontNo = item.iPrnFontNo.Value;
                            tmpTitle2PartNew.iSolid = item.iSolid.Value;
                            tmpTitle2PartNew.iHeigtTimes = item.iHeigtTimes.Value;
                            PrinterMsg.Add(tmpTitle2PartNew);
                        }
                        //end处理
                        //盛放各个项目信息
                        columeslayout = 0;
                        // Clearing here starts a fresh row for the next footer item.
                        allItemWidth.Clear();
                        allsubitemWidth.Clear();
                        strLists.Clear();
                        printStr2List.Clear();
                    }
                    // Skipped and non-current items never reach this line, so they add no column.
                    columeslayout = columeslayout + 1;
                }
            }
            #endregion
            // The result holds feed lines, header rows, service rows and footer rows in that
            // order, ready for the printing routine to send line by line.
            return PrinterMsg;
        }
    }
}
