/*
 * Turns print templates plus a list of selected projects and products into an ordered list of
 * PrnTicketInfo lines for a ticket printer. LDMakeTickInfo works in a fixed order: feed lines, the
 * header template, the middle template once for each project with positive quantity, the same
 * template once for each product with positive quantity, and then the footer template. In each
 * pass it fills the template items' values, cuts them into pieces of the item's width with
 * PrnItemWordCutAndLine and SplitStrByLen, and buffers them as columns until an item with
 * iAutoWordrap 1 closes the row. Closing a row pads shorter columns and emits one output line per
 * row line. Printer settings come from the shared CommBusiness.sysPrnParam, and the PrnItemSet
 * objects passed in are changed in place. Reprint and preprint marker lines are appended last,
 * even after an exception has been logged.
 */
using ComBusinessLayer.IBaseBusiness;
using Models;
using Models.DtoModels;
using Models.DtoModels.LDModelDto;
using Models.PrintModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// Returns the finished ticket lines in print order. The three template lists are read in
        /// iPrnSortNo order, and their PrnItemSet objects still hold the values, overflow widths
        /// and alignments written here after the call returns. handcardno and createname only fill
        /// header items, and PrnSendParam is read only for the reprint and preprint markers at the
        /// end. Entries of printList are read through both their Project and their Product parts.
        /// </summary>
        public List<PrnTicketInfo> LDMakeTickInfo(List<PrnItemSet> PrnHeadList, List<PrnItemSet> PrnMiddList,
            List<PrnItemSet> PrnEndList, ObservableCollection<LDSelectedProductAndProjectDto> printList, string createname,
            string handcardno, PrnSendModelDto PrnSendParam)
        {
            //创建传入打印参数的打印对象
            var tmpPrnParam = new PrinterParamDto();
            // The local now refers to the shared system print settings, so every width, feed count
            // and port choice below comes from that object.
            tmpPrnParam = CommBusiness.sysPrnParam;
            // Collects every output line in print order and is the return value, including after
            // an exception has been caught and logged.
            var PrnTicketList = new List<PrnTicketInfo>();
            // iSpaceLines is 1 when the current item has printable content and 0 when it is blank;
            // it is read by the skip test that drops a blank row-closing item when nothing is
            // pending.
            int iSpaceLines = 0;
            int iCutLines = 1;
            // iPrnMiddle holds the line-item count of the block being printed; iPrnEnd ends up
            // holding the project count so that product sequence numbers continue after the
            // projects.
            int iPrnMiddle = 0;
            int iPrnEnd = 0;
            int inj, ink;//定义一些循环变量
            string sPrnLineStr = "";
            string sPrnItemStr = "";
            bool isFirst = false;
            List<MemberCardNumDto> memberCardNumList = new List<MemberCardNumDto>();
            List<string> subList = new List<string>();
            // newSubList is the row buffer: one list of text pieces for each item (column) added
            // since the last row closed, in sort order, with the matching item width kept at the
            // same index in newSubStrListLen.
            List<List<string>> newSubList = new List<List<string>>();
            List<string> newSubStrList = new List<string>();
            List<int> newSubStrListLen = new List<int>();
            List<int> newSubStrIndexList = new List<int>();
            int iMaxLines = 1;//最多的行数,作为打印内容的控制
            int lenvalue = 0;
            // iSubList is the 1-based position the next item takes in the current row, so before
            // an item is added it equals the buffered column count plus one; closing a row sets it
            // to 0 and the increment at the end of the loop brings it back to 1.
            int iSubList = 1;
            int i = 1;
            string item = "";
            string item1 = "";

            subList.Clear();
            newSubList.Clear();
            newSubStrList.Clear();
            newSubStrListLen.Clear();
            newSubStrIndexList.Clear();
            // All header, body and footer building sits inside this try. An exception from any
            // step is logged and stops further building, but the lines already added are kept and
            // the reprint and preprint markers are still appended.
            try
            {
                //票头对应打印
                if (int.Parse(tmpPrnParam.FeedingHeadLines) > 0)
                {
                    for (int iFeed = 0; iFeed < int.Parse(tmpPrnParam.FeedingHeadLines); iFeed++)
                    {
                        // Each feed line is a separate PrnTicketInfo with only its text set; font,
                        // bold and height keep their defaults.
                        var prnTicketInfoTmp = new PrnTicketInfo();
                        // 端口打印,或者勾了串口USB打印且端口自定义时,应该打印很少的空白而不是一整行
                        if (tmpPrnParam.PrnPortType == "端口打印" ||
                        (tmpPrnParam.PrnDrvByUSB == "1" && tmpPrnParam.PrnPortType == "驱动打印"))
                        {
                            // Port printing, and driver printing with the USB flag set to 1, get
                            // two spaces; every other mode gets a single dot as the line text.
                            prnTicketInfoTmp.sPrnLineStr = "  ";
                        }
                        else
                        {
                            prnTicketInfoTmp.sPrnLineStr = ".";
                        }
                        PrnTicketList.Add(prnTicketInfoTmp);
                    }
                }
                // Header items are handled in ascending iPrnSortNo; OrderBy is stable, so items
                // with equal numbers keep their list order.
                foreach (var c in PrnHeadList.OrderBy(c => (c.iPrnSortNo)))
                {
                    //整个打印项的宽度,如有设置自动换行，将大于打印长度()
                    c.iOverWidth = 2;
                    sPrnItemStr = "";

                    #region 包间头部打印
                    // Only these four names take a value from the arguments or the clock; other
                    // header items keep the sItemValue already stored in the template.
                    switch (c.sItemName)
                    {
                        case "手牌号":
                            c.sItemValue = handcardno;
                            break;
                        case "下单员":
                            c.sItemValue = createname;
                            break;
                        case "出品单":
                            c.sItemValue = "出品单";
                            break;
                        case "下单时间":
                            // The order time uses a four-digit year, 24-hour clock and seconds.
                            c.sItemValue = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                    }
                    // Numeric header items are reformatted by NumsFormatStr with the item's own
                    // iItemDigits. There is no local try here, so if NumsFormatStr throws, the
                    // outer catch ends the whole build.
                    if (c.iItemValueType == 1)
                    {
                        c.sItemValue = NumsFormatStr((int)c.iItemDigits, c.sItemValue);
                    }
                    // Whitespace-only values are normalised to an empty string, so the text built
                    // below carries no blanks from the value, and iSpaceLines records whether the
                    // item has content.
                    if (string.IsNullOrWhiteSpace(c.sItemValue))
                    {
                        iSpaceLines = 0;
                        c.sItemValue = "";
                    }
                    else
                    {
                        iSpaceLines = 1;
                    }

                    //打印项目名 是否用sItemName替代
                    c.sUserDefStr = c.sItemName;

                    //打印项是否打印投名1打印，0为不打印,加上冒号。
                    sPrnItemStr = (c.iItemNamePrnYN == 0) ? c.sItemValue : c.sUserDefStr + ":" + c.sItemValue;

                    //若没有自动换行和超出宽度没有值, 且已超过第一项，则不再处理
                    if (iSubList == 1 && iSpaceLines == 0 && c.iAutoWordrap == 1 && !isFirst)
                    {
                        // The item is dropped only when it would close a row that has no buffered
                        // columns and it has no text, so a blank single-item row prints no empty
                        // line. Because iSubList is not incremented, the next item still starts a
                        // fresh row.
                        continue;
                    }
                    //esc 打印时有特殊款式要求
                    if (string.IsNullOrWhiteSpace(c.sItemName) || !c.sItemName.Contains("票头"))
                    {
                        // Items whose name lacks 票头 get overflow width 1, while header-title items
                        // keep the 2 set at the top of the loop. The value is set after the skip
                        // test, so it feeds the cutting call below and stays stored on the
                        // template item.
                        c.iOverWidth = 1;
                    }
                    //单项打印字符按换行规则切割
                    PrnItemWordCutAndLine(sPrnItemStr, (int)c.iItemWidth, (int)c.iOverWidth, ref sPrnLineStr, ref iCutLines);
                    // A header-title item whose value contains @ is split on @ into one line per
                    // non-empty piece, and those pieces are used as they are instead of the
                    // width-based split; for example, a value A@@B gives the two lines A and B.
                    if (!string.IsNullOrWhiteSpace(c.sItemName) && !string.IsNullOrWhiteSpace(c.sItemValue)
                        && c.sItemName.Contains("票头") && c.sItemValue.Contains("@"))
                    {
                        subList = c.sItemValue.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();

                    }
                    else
                    {
                        // Otherwise the cut text is broken into pieces of the item's width,
                        // positioned by iPrnAlign, and each piece becomes one line of this column.
                        subList = SplitStrByLen(sPrnLineStr, (int)c.iItemWidth, (int)c.iPrnAlign);
                    }
                    //存储每项拆分后的list集合
                    newSubList.Add(subList);
                    //存储每项的长度
                    newSubStrListLen.Add((int)c.iItemWidth);
                    // An item with iAutoWordrap 1 closes the current row, and every column
                    // buffered so far, including this one, is printed side by side. Items with any
                    // other value stay buffered and join the row of the next closing item.
                    if (c.iAutoWordrap == 1)
                    {
                        //求最大行
                        iMaxLines = 1;


                        //找最多行
                        for (ink = 0; ink < iSubList; ink++)
                        {
                            // Because the test is >= and starts from 1, iMaxLines ends as the
                            // largest column line count and never drops below 1, so a row whose
                            // columns are all empty still prints one line of fillers.
                            if (newSubList[ink].Count >= iMaxLines)
                            {
                                iMaxLines = newSubList[ink].Count;
                            }
                        }

                        //补行
                        for (inj = 0; inj < iSubList; inj++)
                        {
                            // Columns shorter than the tallest get filler entries at their own
                            // width, so every column holds exactly iMaxLines pieces and the
                            // indexing below stays in range. Example: columns with 1, 3 and 2
                            // pieces give iMaxLines 3; the first column gets 2 fillers and the
                            // third gets 1.
                            lenvalue = newSubList[inj].Count - iMaxLines;
                            if (lenvalue < 0)
                            {
                                for (ink = 0; ink < 0 - lenvalue; ink++)
                                {
                                    //补空格
                                    newSubList[inj].Add(StringExtensions.SubStringByCharRight(item1, newSubStrListLen[inj]));
                                }
                            }
                        }

                        //循环当前list-newSubList中行赋值
                        for (ink = 0; ink < iMaxLines; ink++)
                        {
                            //初始化
                            item = "";
                            // Each output line joins piece ink of every column from left to right;
                            // with the example above, this yields three lines.
                            for (inj = 0; inj < iSubList; inj++)
                            {
                                item = item + newSubList[inj][ink];
                            }
                            //追加
                            newSubStrList.Add(item);
                            // Font, bold and height come from the item that closes the row, so
                            // earlier columns in the same row print in its style, not their own.
                            var prnTicketInfoTmp = new PrnTicketInfo();
                            //赋值
                            prnTicketInfoTmp.sPrnLineStr = item;
                            prnTicketInfoTmp.iUnderLine = 0;
                            //字体，用户bar一次性全部传入，1件closed
                            prnTicketInfoTmp.iPrnFontNo = (int)c.iPrnFontNo;
                            //加粗
                            prnTicketInfoTmp.iSolid = (int)c.iSolid;
                            //高宽
                            prnTicketInfoTmp.iHeigtTimes = (int)c.iHeigtTimes;

                            //追加到行
                            PrnTicketList.Add(prnTicketInfoTmp);

                            // When the closing item is 店名, a spacer line is added after every line
                            // of that row, with no bold and no height scaling.
                            if (c.sItemName == "店名")
                            {
                                var prnTicketInfoTmp1 = new PrnTicketInfo();
                                // 端口打印,或者勾了USB但端口自定义时,应该打印很少的空白而不是一整行
                                if (tmpPrnParam.PrnPortType == "端口打印" ||
                                (tmpPrnParam.PrnDrvByUSB == "1" && tmpPrnParam.PrnPortType == "驱动打印"))
                                {
                                    prnTicketInfoTmp1.sPrnLineStr = "  ";
                                }
                                else
                                {
                                    // In driver mode the spacer is a single dot centred in
                                    // PrnWordWidth; that width is parsed here, so a non-numeric
                                    // value throws into the outer catch.
                                    prnTicketInfoTmp1.sPrnLineStr = StringExtensions.SubStringByCharCenter(".", int.Parse(tmpPrnParam.PrnWordWidth));
                                }
                                prnTicketInfoTmp1.iUnderLine = 0;
                                prnTicketInfoTmp1.iPrnFontNo = 8;//固定使用8号字体,留白字符不是固定长度,8号字体刚7个字符
                                prnTicketInfoTmp1.iSolid = 0;
                                prnTicketInfoTmp1.iHeigtTimes = 0;
                                PrnTicketList.Add(prnTicketInfoTmp1);
                            }
                        }
                        //行清空
                        iSubList = 0;
                        //长度清空
                        newSubStrListLen.Clear();
                        //重新为每项分配光标位置
                        newSubStrIndexList.Clear();
                        //重新拆分重组之后集合清空
                        newSubList.Clear();
                    }
                    //重新计算打印项数量
                    iSubList = iSubList + 1;
                    #endregion
                }
                // Clearing before the body means header columns that never reached a closing item
                // are dropped rather than joined to the first body row.
                newSubList.Clear();
                newSubStrList.Clear();
                newSubStrListLen.Clear();
                newSubStrIndexList.Clear();
                iSubList = 1;
                iPrnMiddle = 0;
                iPrnEnd = 0;

                // Only entries whose Project.qty is above zero are printed as projects; the result
                // is materialised once so it can be indexed by position in the loop.
                IEnumerable<SetProjectInfo> st = printList.Where(d => d.Project.qty > 0).Select(d => d.Project);
                List<SetProjectInfo> TmpSaleProjectDtos = st?.ToList();
                if (TmpSaleProjectDtos == null || TmpSaleProjectDtos.Count == 0) iPrnMiddle = 0;

                if (TmpSaleProjectDtos != null && TmpSaleProjectDtos.Count > 0)
                {
                    // iPrnMiddle becomes the project count, or 0 when there are none, which skips
                    // the project loop. It is then added to iPrnEnd, which was reset to 0, so
                    // iPrnEnd holds the project count used later to offset product sequence
                    // numbers.
                    iPrnMiddle = TmpSaleProjectDtos.Count;
                }
                else
                {
                    iPrnMiddle = 0;
                }
                //相加得到中部总行数
                iPrnEnd = iPrnEnd + iPrnMiddle;

                //中部打印,在开始前就看出一共有几行
                for (int iPrnMiddlei = 0; iPrnMiddlei < iPrnMiddle; iPrnMiddlei++)
                {
                    // i is the 1-based position of the current template item. It is advanced for
                    // every item, including skipped ones, so comparing it with PrnMiddList.Count()
                    // identifies the last item.
                    i = 1;
                    // The whole middle template is replayed for each project, and its items'
                    // sItemValue fields are overwritten on each pass.
                    foreach (var c in PrnMiddList.OrderBy(c => (c.iPrnSortNo)))
                    {
                        //整个打印项的宽度,如有设置自动换行，将大于打印长度()
                        if (tmpPrnParam.PrnWordWrap == "1")
                        {
                            // PrnWordWrap 1 gives every body item overflow width 2, otherwise 1;
                            // unlike the header, this does not depend on the item name.
                            c.iOverWidth = 2;
                        }
                        else
                        {
                            c.iOverWidth = 1;
                        }
                        //打印项值(取打印设置的模板里打印的值 取出了打印值)
                        switch (c.sItemName)
                        {
                            case "序号":
                                // Project sequence numbers start at 1.
                                c.sItemValue = (iPrnMiddlei + 1).ToString();
                                break;
                            case "品名":
                                // The name prefix follows a fixed precedence: paytype 1, then
                                // paytype 2, then a discount other than 100 or 0, then
                                // setmealinflag 1. Only the first match is tagged, so a discounted
                                // project with paytype 1 shows only the first tag.
                                if (TmpSaleProjectDtos[iPrnMiddlei].paytype == 1)
                                {
                                    c.sItemValue = "[赠]" + TmpSaleProjectDtos[iPrnMiddlei].projectname;//小票名称
                                }
                                else if (TmpSaleProjectDtos[iPrnMiddlei].paytype == 2)
                                {
                                    c.sItemValue = "[券]" + TmpSaleProjectDtos[iPrnMiddlei].projectname;//小票名称
                                }
                                else if (TmpSaleProjectDtos[iPrnMiddlei].discount != 100 && TmpSaleProjectDtos[iPrnMiddlei].discount != 0)
                                {
                                    c.sItemValue = "[折]" + TmpSaleProjectDtos[iPrnMiddlei].projectname;//小票名称
                                }
                                else if (TmpSaleProjectDtos[iPrnMiddlei].setmealinflag == 1)
                                {
                                    c.sItemValue = "[套]" + TmpSaleProjectDtos[iPrnMiddlei].projectname;//小票名称
                                }
                                else
                                {
                                    c.sItemValue = TmpSaleProjectDtos[iPrnMiddlei].projectname;//小票名称
                                }
                                break;
                            case "数量":
                                // The format keeps at least two and at most three decimals: 2
                                // prints 2.00, 1.5 prints 1.50 and 0.125 prints 0.125.
                                c.sItemValue = TmpSaleProjectDtos[iPrnMiddlei].qty.ToString("####0.00#");
                                break;
                            case "价格":
                                c.sItemValue = "￥" + TmpSaleProjectDtos[iPrnMiddlei].amt.ToString("####0.00#");
                                break;
                            case "原价"://折前  
                                // The pre-discount amount is rprice times qty; for example, rprice
                                // 30 and qty 2 print ￥60.00.
                                c.sItemValue = "￥" + ((TmpSaleProjectDtos[iPrnMiddlei].rprice) * (TmpSaleProjectDtos[iPrnMiddlei].qty)).ToString("####0.00#");
                                break;
                            case "折扣":
                                // Both 100 and 0 count as no discount; any other value is divided
                                // by 10 and printed with the 折 suffix.
                                if (TmpSaleProjectDtos[iPrnMiddlei].discount != 100 && TmpSaleProjectDtos[iPrnMiddlei].discount != 0)
                                {
                                    //e.g 85折 注意小数点丢0
                                    c.sItemValue = (TmpSaleProjectDtos[iPrnMiddlei].discount / 10).ToString("####0.00#") + "折";
                                }
                                else if (TmpSaleProjectDtos[iPrnMiddlei].discount == 100 || TmpSaleProjectDtos[iPrnMiddlei].discount == 0)
                                {
                                    c.sItemValue = "无折扣";
                                }
                                break;
                            case "技师":
                                // Emptiness is judged on tname, but the printed text is
                                // displaytname.
                                if (string.IsNullOrWhiteSpace(TmpSaleProjectDtos[iPrnMiddlei].tname))
                                {
                                    c.sItemValue = "";
                                }
                                else
                                {
                                    c.sItemValue = TmpSaleProjectDtos[iPrnMiddlei].displaytname;
                                }
                                break;
                        }
                        //格式化数值char
                        //1-0,2-0.00，3-0.000，4-0.0000
                        if (c.iItemValueType == 1)
                        {
                            // For numeric items the digit count is forced to 2 and the alignment
                            // is rewritten on the shared template item, so these overrides persist
                            // into later rows and later calls. Any exception while formatting
                            // leaves a single space, which the blank check below turns into an
                            // empty value.
                            try
                            {
                                string NumsStr = "";
                                c.iItemDigits = 2;
                                NumsStr = NumsFormatStr((int)c.iItemDigits, c.sItemValue);//使用2位小数进行格式化
                                if (c.sItemName == "原价")
                                {
                                    //美发业原价靠左
                                    c.iPrnAlign = 0;
                                }
                                else
                                {
                                    c.iPrnAlign = 1;
                                }
                                c.sItemValue = NumsStr;
                            }
                            catch
                            {
                                c.sItemValue = " ";
                            }
                        }
                        if (string.IsNullOrWhiteSpace(c.sItemValue))
                        {
                            iSpaceLines = 0;//为空串不占行
                            c.sItemValue = "";
                        }
                        else
                        {
                            iSpaceLines = 1;//非空串占一行
                        }
                        //打印项目名 是否用sItemName替代
                        c.sUserDefStr = c.sItemName;

                        // 房间, 折扣 and 技师 print nothing when their value is blank, and 折扣 also
                        // prints nothing when it reads 无折扣. That value is not blank, so
                        // iSpaceLines stays 1 and the item still takes its column, only with empty
                        // text. 房间 is not set by the switch, so it keeps its template value.
                        if (new List<string>() { "折扣", "房间", "技师" }.Contains(c.sItemName))
                        {
                            switch (c.sItemName)
                            {
                                case "房间":
                                    if (string.IsNullOrWhiteSpace(c.sItemValue)) { sPrnItemStr = ""; break; }
                                    //打印项是否打印投名1打印，0为不打印,加上冒号。
                                    sPrnItemStr = (c.iItemNamePrnYN == 0) ? c.sItemValue : c.sUserDefStr + ":" + c.sItemValue;
                                    break;
                                case "折扣":
                                    if (string.IsNullOrWhiteSpace(c.sItemValue)) { sPrnItemStr = ""; break; }
                                    if (c.sItemValue == "无折扣") { sPrnItemStr = ""; break; }
                                    sPrnItemStr = (c.iItemNamePrnYN == 0) ? c.sItemValue : c.sUserDefStr + ":" + c.sItemValue;
                                    break;
                                case "技师":
                                    if (string.IsNullOrWhiteSpace(c.sItemValue)) { sPrnItemStr = ""; break; }
                                    sPrnItemStr = (c.iItemNamePrnYN == 0) ? c.sItemValue : c.sUserDefStr + ":" + c.sItemValue;
                                    break;
                            }
                        }
                        else
                        {
                            //打印项是否打印投名1打印，0为不打印,加上冒号。
                            sPrnItemStr = (c.iItemNamePrnYN == 0) ? c.sItemValue : c.sUserDefStr + ":" + c.sItemValue;
                        }

                        //若没有自动换行和超出宽度没有值, 且已超过第一项，则不再处理
                        if (iSubList == 1 && iSpaceLines == 0 && c.iAutoWordrap == 1 && !isFirst)
                        {
                            // i is advanced before skipping so that the last-item test below still
                            // matches template positions.
                            i = i + 1;
                            continue;
                        }

                        //单项打印字符按换行规则切割
                        PrnItemWordCutAndLine(sPrnItemStr, (int)c.iItemWidth, (int)c.iOverWidth, ref sPrnLineStr, ref iCutLines);
                        //根据打印项目的对齐方式将打印项填充满整项
                        subList = SplitStrByLen(sPrnLineStr, (int)c.iItemWidth, (int)c.iPrnAlign);
                        //存储每项拆分后的list集合
                        newSubList.Add(subList);
                        //存储每项的长度
                        newSubStrListLen.Add((int)c.iItemWidth);

                        // Same row-closing steps as in the header: find the tallest column, pad
                        // the others to it, and emit one line per row line.
                        if (c.iAutoWordrap == 1)
                        {
                            //求最大行
                            iMaxLines = 1;
                            //找最多行
                            for (ink = 0; ink < iSubList; ink++)
                            {
                                if (newSubList[ink].Count >= iMaxLines)
                                {
                                    iMaxLines = newSubList[ink].Count;
                                }
                            }
                            //补行
                            for (inj = 0; inj < iSubList; inj++)
                            {
                                lenvalue = newSubList[inj].Count - iMaxLines;
                                if (lenvalue < 0)
                                {
                                    for (ink = 0; ink < 0 - lenvalue; ink++)
                                    {
                                        //补空格
                                        newSubList[inj].Add(StringExtensions.SubStringByCharRight(item1, newSubStrListLen[inj]));
                                    }
                                }
                            }
                            //循环当前list-newSubList中行赋值
                            for (ink = 0; ink < iMaxLines; ink++)
                            {
                                //初始化
                                item = "";
                                for (inj = 0; inj < iSubList; inj++)
                                {
                                    item = item + newSubList[inj][ink];
                                }
                                newSubStrList.Add(item);
                                var prnTicketInfoTmp = new PrnTicketInfo();
                                prnTicketInfoTmp.sPrnLineStr = item;
                                //中间项目的行不加下划线
                                prnTicketInfoTmp.iUnderLine = 0;
                                //字体，用户bar一次性全部传入，1件closed
                                prnTicketInfoTmp.iPrnFontNo = (int)c.iPrnFontNo;
                                //加粗
                                prnTicketInfoTmp.iSolid = (int)c.iSolid;
                                //高宽
                                prnTicketInfoTmp.iHeigtTimes = (int)c.iHeigtTimes;
                                PrnTicketList.Add(prnTicketInfoTmp);
                            }
                            //当打印完最后一行打印会员明细时,打印会员明细行
                            if (i == PrnMiddList.Count() && TmpSaleProjectDtos[iPrnMiddlei].paytype == 3)
                            {
                                var tmpmcardnum = new MemberCardNumDto();
                                // The first card entry whose projectid matches is used; with no
                                // match, tmpmcardnum becomes null and the shorter detail line
                                // below is printed.
                                if(memberCardNumList.Where(a=> a.projectid == TmpSaleProjectDtos[iPrnMiddlei].projectid).Count() > 0)
                                {
                                    tmpmcardnum = memberCardNumList.Where(a => a.projectid == TmpSaleProjectDtos[iPrnMiddlei].projectid).FirstOrDefault(); ;
                                }
                                else
                                {
                                    tmpmcardnum = null;
                                }
                                
                                if (tmpmcardnum != null)
                                {
                                    var prnTicketInfoTmp1 = new PrnTicketInfo();
                                    prnTicketInfoTmp1.iUnderLine = 0;
                                    //字体，用户bar一次性全部传入，1件closed
                                    prnTicketInfoTmp1.iPrnFontNo = 8;
                                    //加粗
                                    prnTicketInfoTmp1.iSolid = 0;
                                    //高宽
                                    prnTicketInfoTmp1.iHeigtTimes = (int)c.iHeigtTimes;
                                    // Widths are byte counts under Encoding.Default, which the
                                    // existing comment takes to be GBK. The gap between the two
                                    // halves is PrnWordWidth minus both lengths minus 2; for
                                    // example, a width of 32 and two halves of 14 bytes each leave
                                    // a gap of 2.
                                    int tmplen1 = Encoding.Default.GetBytes("本次消费：" + tmpmcardnum.cardnum.ToString("0.00")).Length; //GBK编码 汉字占2字节
                                    int tmplen2 = Encoding.Default.GetBytes("剩余次数：" + tmpmcardnum.havenum.ToString("0.00")).Length; //GBK编码 汉字占2字节
                                    //取中补满
                                    prnTicketInfoTmp1.sPrnLineStr = "本次消费：" + tmpmcardnum.cardnum.ToString("0.00") + StringExtensions.SubStringByCharRight(" ", int.Parse(tmpPrnParam.PrnWordWidth) - tmplen1 - tmplen2 - 2) + "剩余次数：" + tmpmcardnum.havenum.ToString("0.00");
                                    PrnTicketList.Add(prnTicketInfoTmp1);
                                }
                                else
                                {
                                    var prnTicketInfoTmp1 = new PrnTicketInfo();
                                    prnTicketInfoTmp1.iUnderLine = 0;
                                    //字体，用户bar一次性全部传入，1件closed
                                    prnTicketInfoTmp1.iPrnFontNo = 8;
                                    //加粗
                                    prnTicketInfoTmp1.iSolid = 0;
                                    //高宽
                                    prnTicketInfoTmp1.iHeigtTimes = (int)c.iHeigtTimes;
                                    // Without a matching card entry, only the quantity used is
                                    // printed, with two decimals.
                                    prnTicketInfoTmp1.sPrnLineStr = "本次消费：" + TmpSaleProjectDtos[iPrnMiddlei].qty.ToString("0.00");
                                    PrnTicketList.Add(prnTicketInfoTmp1);
                                }
                            }
                            //行清空
                            iSubList = 0;
                            //长度清空
                            newSubStrListLen.Clear();
                            //重新为每项分配光标位置
                            newSubStrIndexList.Clear();
                            //重新拆分重组之后集合清空
                            newSubList.Clear();
                        }
                        // This also runs after a row closes, bringing iSubList from 0 back to 1
                        // for the next row.
                        iSubList = iSubList + 1;
                        i = i + 1;
                    }
                }

                /*---产品---*/
                newSubList.Clear();
                // Project columns still pending without a closing item are dropped here, and the
                // row position is reset for the products.
                newSubStrList.Clear();
                newSubStrListLen.Clear();
                newSubStrIndexList.Clear();
                iSubList = 1;
                i = 1;

                // Products with positive qty form the second body block and use the same middle
                // template as the projects.
                List<SetProductInfoDto> TmpSaleMidDtos2 = printList.Where(d => d.Product.qty > 0).Select(d => d.Product).ToList();
                // iPrnMiddle becomes the product count, or 0 when there are no products.
                iPrnMiddle = TmpSaleMidDtos2 != null && TmpSaleMidDtos2.Count > 0 ? TmpSaleMidDtos2.Count : iPrnMiddle = 0;

                for (int iPrnMiddlei = 0; iPrnMiddlei < iPrnMiddle; iPrnMiddlei++)
                {
                    i = 1;
                    foreach (var c in PrnMiddList.OrderBy(c => (c.iPrnSortNo)))
                    {
                        //整个打印项的宽度,如有设置自动换行，将大于打印长度()
                        if (tmpPrnParam.PrnWordWrap == "1")
                        {
                            c.iOverWidth = 2;
                        }
                        else
                        {
                            c.iOverWidth = 1;
                        }
                        //打印项值(取打印设置的模板里打印的值 取出了打印值)
                        switch (c.sItemName)
                        {

                            case "序号":
                                // Product numbering continues after the projects: with 3 projects,
                                // the first product is numbered 4.
                                c.sItemValue = (iPrnMiddlei + iPrnEnd + 1).ToString();
                                break;
                            case "品名":

                                if (TmpSaleMidDtos2[iPrnMiddlei].paytype == 1)
                                {
                                    c.sItemValue = "[赠]" + TmpSaleMidDtos2[iPrnMiddlei].productname;//小票名称
                                }
                                else if (TmpSaleMidDtos2[iPrnMiddlei].paytype == 2)
                                {
                                    c.sItemValue = "[券]" + TmpSaleMidDtos2[iPrnMiddlei].productname;//小票名称
                                }
                                else if (TmpSaleMidDtos2[iPrnMiddlei].discount != 100 && TmpSaleMidDtos2[iPrnMiddlei].discount != 0)
                                {
                                    c.sItemValue = "[折]" + TmpSaleMidDtos2[iPrnMiddlei].productname;//小票名称
                                }
                                else if (TmpSaleMidDtos2[iPrnMiddlei].setmealinflag == 1)
                                {
                                    c.sItemValue = "[套]" + TmpSaleMidDtos2[iPrnMiddlei].productname;//小票名称
                                }
                                else
                                {
                                    c.sItemValue = TmpSaleMidDtos2[iPrnMiddlei].productname;//小票名称
                                }
                                break;
                            case "数量":
                                c.sItemValue = TmpSaleMidDtos2[iPrnMiddlei].qty.ToString("####0.00#");
                                break;
                            case "价格":
                                // Only products whose paytype equals the normal enum value show
                                // their amount; any other paytype prints ￥0.
                                if (TmpSaleMidDtos2[iPrnMiddlei].paytype == (int)PublicEnum.ProductOrProjectPaytype.normal)
                                {
                                    c.sItemValue = "￥" + TmpSaleMidDtos2[iPrnMiddlei].amt.ToString("####0.00#");
                                }
                                else
                                {
                                    c.sItemValue = "￥" + 0;
                                }
                                break;
                            case "原价":
                                // Products use price rather than rprice for the pre-discount
                                // amount.
                                c.sItemValue = "￥" + ((TmpSaleMidDtos2[iPrnMiddlei].price) * (TmpSaleMidDtos2[iPrnMiddlei].qty)).ToString("####0.00#");
                                break;
                            case "折扣":
                                if (TmpSaleMidDtos2[iPrnMiddlei].discount != 100 && TmpSaleMidDtos2[iPrnMiddlei].discount != 0)
                                {
                                    //e.g 85折 注意小数点丢0
                                    c.sItemValue = (TmpSaleMidDtos2[iPrnMiddlei].discount / 10).ToString("####0.00#") + "折";
                                }
                                else if (TmpSaleMidDtos2[iPrnMiddlei].discount == 100 || TmpSaleMidDtos2[iPrnMiddlei].discount == 0)
                                {
                                    c.sItemValue = "无折扣";
                                }
                                break;
                            case "口味":
                                if (!string.IsNullOrWhiteSpace(TmpSaleMidDtos2[iPrnMiddlei].memodata))
                                {
                                    // The value joins memodata with memoaddprice in brackets, so
                                    // memodata X and memoaddprice 2 give X(￥2); memoaddprice uses
                                    // its default ToString, not the two-decimal format.
                                    c.sItemValue = (TmpSaleMidDtos2[iPrnMiddlei].memodata) + "(￥" + TmpSaleMidDtos2[iPrnMiddlei].memoaddprice.ToString() + ")";
                                }
                                else
                                {
                                    c.sItemValue = "";
                                }
                                break;
                            case "技师":
                                // Products never carry a 技师 value, so this item is always blank in
                                // this block.
                                c.sItemValue = "";
                                break;
                        }
                        //格式化数值char
                        //1-0,2-0.00，3-0.000，4-0.0000
                        if (c.iItemValueType == 1)
                        {
                            try
                            {
                                string NumsStr = "";
                                c.iItemDigits = 2;
                                NumsStr = NumsFormatStr((int)c.iItemDigits, c.sItemValue);//使用2位小数进行格式化
                                if (c.sItemName == "原价")
                                {
                                    //美发业原价靠左
                                    c.iPrnAlign = 0;
                                }
                                else
                                {
                                    c.iPrnAlign = 1;
                                }
                                c.sItemValue = NumsStr;
                            }
                            catch
                            {
                                c.sItemValue = " ";
                            }
                        }
                        // Unlike the project block, there is no 折扣/房间/技师 filter here, so a 无折扣
                        // value is printed like any other text.
                        if (string.IsNullOrWhiteSpace(c.sItemValue))
                        {
                            iSpaceLines = 0;//为空串不占行
                            c.sItemValue = "";
                        }
                        else
                        {
                            iSpaceLines = 1;//非空串占一行
                        }
                        //打印项目名 是否用sItemName替代
                        c.sUserDefStr = c.sItemName;
                        //打印项是否打印投名1打印，0为不打印,加上冒号。
                        sPrnItemStr = (c.iItemNamePrnYN == 0) ? c.sItemValue : c.sUserDefStr + ":" + c.sItemValue;

                        //若没有自动换行和超出宽度没有值, 且已超过第一项，则不再处理
                        if (iSubList == 1 && iSpaceLines == 0 && c.iAutoWordrap == 1 && !isFirst)
                        {
                            // This is the same blank-closing-item skip as before; iSubList is left
                            // unchanged, so the next item opens the row.
                            continue;
                        }

                        //单项打印字符按换行规则切割
                        PrnItemWordCutAndLine(sPrnItemStr, (int)c.iItemWidth, (int)c.iOverWidth, ref sPrnLineStr, ref iCutLines);
                        //根据打印项目的对齐方式将打印项填充满整项
                        subList = SplitStrByLen(sPrnLineStr, (int)c.iItemWidth, (int)c.iPrnAlign);
                        //存储每项拆分后的list集合
                        newSubList.Add(subList);
                        //存储每项的长度
                        newSubStrListLen.Add((int)c.iItemWidth);

                        // Product rows close the same way as project rows but never add a member
                        // detail line.
                        if (c.iAutoWordrap == 1)
                        {
                            //求最大行
                            iMaxLines = 1;
                            //找最多行
                            for (ink = 0; ink < iSubList; ink++)
                            {
                                if (newSubList[ink].Count >= iMaxLines)
                                {
                                    iMaxLines = newSubList[ink].Count;
                                }
                            }
                            //补行
                            for (inj = 0; inj < iSubList; inj++)
                            {
                                lenvalue = newSubList[inj].Count - iMaxLines;
                                if (lenvalue < 0)
                                {
                                    for (ink = 0; ink < 0 - lenvalue; ink++)
                                    {
                                        //补空格
                                        newSubList[inj].Add(StringExtensions.SubStringByCharRight(item1, newSubStrListLen[inj]));
                                    }
                                }
                            }
                            //循环当前list-newSubList中行赋值
                            for (ink = 0; ink < iMaxLines; ink++)
                            {
                                //初始化
                                item = "";
                                for (inj = 0; inj < iSubList; inj++)
                                {
                                    item = item + newSubList[inj][ink];
                                }
                                newSubStrList.Add(item);
                                var prnTicketInfoTmp = new PrnTicketInfo();
                                prnTicketInfoTmp.sPrnLineStr = item;
                                //中间项目的行不加下划线
                                prnTicketInfoTmp.iUnderLine = 0;
                                //字体，用户bar一次性全部传入，1件closed
                                prnTicketInfoTmp.iPrnFontNo = (int)c.iPrnFontNo;
                                //加粗
                                prnTicketInfoTmp.iSolid = (int)c.iSolid;
                                //高宽
                                prnTicketInfoTmp.iHeigtTimes = (int)c.iHeigtTimes;
                                PrnTicketList.Add(prnTicketInfoTmp);
                            }
                            //行清空
                            iSubList = 0;
                            //长度清空
                            newSubStrListLen.Clear();
                            //重新为每项分配光标位置
                            newSubStrIndexList.Clear();
                            //重新拆分重组之后集合清空
                            newSubList.Clear();
                        }
                        iSubList = iSubList + 1;
                    }
                }
                /*----------*/

                /*---尾部---*/
                newSubList.Clear();
                newSubStrList.Clear();
                newSubStrListLen.Clear();
                newSubStrIndexList.Clear();
                iSubList = 1;

                //尾部打印
                foreach (var c in PrnEndList.OrderBy(c => (c.iPrnSortNo)))
                {
                    sPrnItemStr = "";
                    c.iOverWidth = 2;

                    if (c.sItemName == "合计")//小票名称
                    {
                        // 合计 adds Product.amt and Project.amt over every entry of printList,
                        // including entries whose quantities are not positive, and formats the
                        // total with two decimals.
                        c.sItemValue = printList.Sum(d => d.Product.amt + d.Project.amt).ToString("0.00");
                    }

                    if (c.iItemValueType == 1 && !string.IsNullOrWhiteSpace(c.sItemValue))
                    {
                        // Footer numbers use the item's own iItemDigits, with no forced 2 and no
                        // local try; blank values skip formatting.
                        c.sItemValue = NumsFormatStr((int)c.iItemDigits, c.sItemValue);
                        iSpaceLines = 1;
                    }
                    if (string.IsNullOrWhiteSpace(c.sItemValue))
                    {
                        iSpaceLines = 0;//为空串不占行
                        c.sItemValue = "";
                    }
                    else
                    {
                        //非数值大于0才数占行
                        if (c.iItemValueType == 1)
                        {
                            decimal value;
                            // A numeric value that fails to parse as decimal or equals zero counts
                            // as blank, except for 储卡余额. The text is not cleared, so a zero alone
                            // on its row is dropped by the skip test, while in a multi-column row
                            // it still prints.
                            if ((!decimal.TryParse(c.sItemValue, out value) || value == 0) && c.sItemName != "储卡余额")
                                iSpaceLines = 0;
                        }
                        else
                        {
                            iSpaceLines = 1;//非空串占一行
                        }
                    }

                    //打印项目名 是否用sItemName替代
                    c.sUserDefStr = c.sItemName;
                    // When PrnTotalAmt is not 1, items named 总金额 or TotalAmt contribute empty text
                    // but still take part in row building, because iSpaceLines follows the value,
                    // not the text.
                    if (tmpPrnParam.PrnTotalAmt != "1")
                    {
                        if (c.sItemName == "总金额" || c.sItemName == "TotalAmt")
                        {
                            sPrnItemStr = "";
                        }
                        else
                        {
                            //打印项是否打印投名1打印，0为不打印,加上冒号。
                            sPrnItemStr = (c.iItemNamePrnYN == 0) ? c.sItemValue : c.sUserDefStr + ":" + c.sItemValue;
                        }
                    }
                    else
                    {
                        //打印项是否打印投名1打印，0为不打印,加上冒号。
                        sPrnItemStr = (c.iItemNamePrnYN == 0) ? c.sItemValue : c.sUserDefStr + ":" + c.sItemValue;
                    }

                    //重复打印使用当前打印项目
                    if (c.iPrnCurrentItem != 0)
                    {
                        //若没有自动换行和超出宽度没有值, 且已超过第一项，则不再处理
                        if (iSubList == 1 && iSpaceLines == 0 && c.iAutoWordrap == 1 && !isFirst)
                        {
                            continue;
                        }

                        // Reached only for items with iPrnCurrentItem other than 0; items with 0
                        // never enter the row buffer and leave iSubList unchanged.
                        c.iOverWidth = 2;
                        //针对某些定制打印格式进行定制化打印
                        //由于每一项对于打印管教壳额空行进行了字节转型处理,私人定制的格式无法处理这一逻辑的问题
                        //这里直接转化为itemlist传入,由ticketbar类进行约束离开这里后不可出现空行.

                        if (c.sItemName == "会员付款明细")
                        {
                            // 会员付款明细 goes to SplitStrBySpecItem with ; as separator, and its
                            // result becomes this column's lines without the width-based cutting.
                            subList = SplitStrBySpecItem(sPrnItemStr, ";");
                        }
                        else
                        {
                            //单项打印字符按换行规则切割
                            PrnItemWordCutAndLine(sPrnItemStr, (int)c.iItemWidth, (int)c.iOverWidth, ref sPrnLineStr, ref iCutLines);
                            if (!string.IsNullOrWhiteSpace(c.sItemName) && !string.IsNullOrWhiteSpace(c.sItemValue)
                                && c.sItemName.Contains("票尾") && c.sItemValue.Contains("@"))
                            {
                                // As in the header, a 票尾 item whose value contains @ prints one
                                // line per non-empty @ piece.
                                subList = c.sItemValue.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            }
                            else
                            {
                                //根据打印项目的对齐方式将打印项填充满整项
                                subList = SplitStrByLen(sPrnLineStr, (int)c.iItemWidth, (int)c.iPrnAlign);
                            }
                        }

                        //存储每项拆分后的list集合
                        newSubList.Add(subList);
                        //存储每项的长度
                        newSubStrListLen.Add((int)c.iItemWidth);

                        // Footer rows close the same way, and each takes its style from its
                        // closing item.
                        if (c.iAutoWordrap == 1)
                        {
                            //求最大行
                            iMaxLines = 1;
                            //找最多行
                            for (ink = 0; ink < iSubList; ink++)
                            {
                                if (newSubList[ink].Count >= iMaxLines)
                                {
                                    iMaxLines = newSubList[ink].Count;
                                }
                            }
                            //补行
                            for (inj = 0; inj < iSubList; inj++)
                            {
                                lenvalue = newSubList[inj].Count - iMaxLines;
                                if (lenvalue < 0)
                                {
                                    for (ink = 0; ink < 0 - lenvalue; ink++)
                                    {
                                        //补空格
                                        newSubList[inj].Add(StringExtensions.SubStringByCharRight(item1, newSubStrListLen[inj]));
                                    }
                                }
                            }
                            //循环当前list-newSubList中行赋值
                            for (ink = 0; ink < iMaxLines; ink++)
                            {
                                //初始化
                                item = "";
                                for (inj = 0; inj < iSubList; inj++)
                                {
                                    item = item + newSubList[inj][ink];
                                }
                                newSubStrList.Add(item);
                                var prnTicketInfoTmp = new PrnTicketInfo();
                                prnTicketInfoTmp.sPrnLineStr = item;
                                //中间项目的行不加下划线
                                prnTicketInfoTmp.iUnderLine = 0;
                                //字体，用户bar一次性全部传入，1件closed
                                prnTicketInfoTmp.iPrnFontNo = (int)c.iPrnFontNo;
                                //加粗
                                prnTicketInfoTmp.iSolid = (int)c.iSolid;
                                //高宽
                                prnTicketInfoTmp.iHeigtTimes = (int)c.iHeigtTimes;
                                PrnTicketList.Add(prnTicketInfoTmp);
                            }
                            //行清空
                            iSubList = 0;
                            //长度清空
                            newSubStrListLen.Clear();
                            //重新为每项分配光标位置
                            newSubStrIndexList.Clear();
                            //重新拆分重组之后集合清空
                            newSubList.Clear();
                        }
                        iSubList = iSubList + 1;
                    }
                }
                /*----------*/
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the method then continues with the markers
                // and returns the lines built so far.
                Log4NetService.NotesToFile("生成LDPrnTicketList异常:"+ex.Message);
            }

            // 重绘单或预打非第一张添加打印尾部标识
            int i1 = 0;
            int i2 = 0;
            int i3 = 0;
            // The marker widths are parsed outside the try, so a non-numeric PrnWordWidth throws
            // out of the method even when no marker is requested.
            i2 = int.Parse(tmpPrnParam.PrnWordWidth);
            // i1 and i3 are the left dash counts that centre the two marker lines, and integer
            // division sends any odd remainder to the right. Example: width 32 gives i1 = 10 with
            // 10 dashes on the right, and i3 = 1 with 2 dashes on the right.
            i1 = i2 - 12;
            i1 /= 2;
            i3 = int.Parse(tmpPrnParam.PrnWordWidth) - 29;
            i3 /= 2;
            //重打标识
            if (PrnSendParam.TicketRePrint)
            {
                // A reprint adds two lines in font 8 with no bold and no height scaling: a centred
                // notice and a centred reprint time.
                var prnTicketInfoTmp = new PrnTicketInfo();
                prnTicketInfoTmp.sPrnLineStr = StringExtensions.SubStringByCharRight("", i1, "-") + "此单为重打单" + StringExtensions.SubStringByCharRight("", i2 - 12 - i1, "-");//取中补满
                prnTicketInfoTmp.iUnderLine = 0;
                //字体，用户bar一次性全部传入，1件closed
                prnTicketInfoTmp.iPrnFontNo = 8;
                //加粗
                prnTicketInfoTmp.iSolid = 0;
                //高宽
                prnTicketInfoTmp.iHeigtTimes = 0;
                PrnTicketList.Add(prnTicketInfoTmp);

                var prnTicketInfoTmp1 = new PrnTicketInfo();
                // TicketLanguage only changes the label on the time line; the notice line above
                // keeps its text.
                if (tmpPrnParam.TicketLanguage != "英文小票")
                {
                    prnTicketInfoTmp1.sPrnLineStr = StringExtensions.SubStringByCharRight("", i3, "-") + "重打时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + StringExtensions.SubStringByCharRight("", i2 - 29 - i3, "-");//取中补满
                }
                else
                {
                    prnTicketInfoTmp1.sPrnLineStr = StringExtensions.SubStringByCharRight("", i3, "-") + "ReprintTime:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + StringExtensions.SubStringByCharRight("", i2 - 29 - i3, "-");//取中补满
                }
                prnTicketInfoTmp1.iUnderLine = 0;
                //字体，用户bar一次性全部传入，1件closed
                prnTicketInfoTmp1.iPrnFontNo = 8;
                //加粗
                prnTicketInfoTmp1.iSolid = 0;
                //高宽
                prnTicketInfoTmp1.iHeigtTimes = 0;
                PrnTicketList.Add(prnTicketInfoTmp1);
            }

            //预打标识
            if (PrnSendParam.TicketPrePrint)
            {
                // Preprint markers follow any reprint markers, so both pairs appear when both
                // flags are set; the preprint time label does not depend on TicketLanguage.
                var prnTicketInfoTmp = new PrnTicketInfo();
                prnTicketInfoTmp.sPrnLineStr = StringExtensions.SubStringByCharRight("", i1, "-") + "此单为预打单" + StringExtensions.SubStringByCharRight("", i2 - 12 - i1, "-"); ;//取中补满
                prnTicketInfoTmp.iUnderLine = 0;
                //字体，用户bar一次性全部传入，1件closed
                prnTicketInfoTmp.iPrnFontNo = 8;
                //加粗
                prnTicketInfoTmp.iSolid = 0;
                //高宽
                prnTicketInfoTmp.iHeigtTimes = 0;
                PrnTicketList.Add(prnTicketInfoTmp);

                var prnTicketInfoTmp1 = new PrnTicketInfo();
                prnTicketInfoTmp1.sPrnLineStr = StringExtensions.SubStringByCharRight("", i3, "-") + "预打时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + StringExtensions.SubStringByCharRight("", i2 - 29 - i3, "-");//取中补满
                prnTicketInfoTmp1.iUnderLine = 0;
                //字体，用户bar一次性全部传入，1件closed
                prnTicketInfoTmp1.iPrnFontNo = 8;
                //加粗
                prnTicketInfoTmp1.iSolid = 0;
                //高宽
                prnTicketInfoTmp1.iHeigtTimes = 0;
                PrnTicketList.Add(prnTicketInfoTmp1);
            }

            // Lines come back in print order: feed lines, header, projects, products, footer, then
            // the markers.
            return PrnTicketList;
        }
    }

}
