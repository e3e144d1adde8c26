/*
 * Builds the ordered list of PrnTicketInfo print lines for one ticket in four stages: optional
 * blank feed lines, the header items, the middle items repeated once per product, and the footer
 * items. Each stage sorts its PrnItemSet templates by iPrnSortNo, fills in or formats their
 * values, and cuts the text into fixed-width cells with PrnItemWordCutAndLine and SplitStrByLen.
 * The cells collect as columns in contents and width until an item with iAutoWordrap == 1 closes
 * the row. The columns are then padded to the same height and joined into output lines. The
 * counter i and the column lists are shared by all stages and reset between them, and the template
 * items passed in are changed in place.
 */
using ComBusinessLayer.IBaseBusiness;
using Models;
using Models.DtoModels;
using Models.PrintModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// Returns the lines in print order. It writes back into the caller's PrnItemSet objects
        /// (sItemValue, iOverWidth, sUserDefStr, and for money items iItemDigits and iPrnAlign). A
        /// null or empty productDtos simply yields no middle lines. Nullable fields such as
        /// iItemWidth, iPrnAlign and iPrnFontNo are read with .Value, so a template item that
        /// reaches those reads with a null there throws.
        /// </summary>
        public List<PrnTicketInfo> ProdcutTickInfo(List<PrnItemSet> PrnHeadList, List<PrnItemSet> PrnMiddList, List<PrnItemSet> PrnEndList
            , string roomName, string bedname, string handcardno, string remark, List<t_bi_productDto> productDtos, PrnSendModelDto PrnSendParam)
        {
            #region 初始化
            PrinterParamDto p = new PrinterParamDto();
            // Settings come from the shared printer configuration. FeedingHeadLines and
            // PrnWordWidth must parse as integers, or int.Parse throws.
            p = CommBusiness.sysPrnParam;//打印机配置参数

            List<PrnTicketInfo> richTextBoxInfoList = new List<PrnTicketInfo>();

            int iDataLines = 1;//每次获取的最大数据行数，
            int iItemHasValue = 0; //当前项是否有值，0为空
            // i is the 1-based position of the current item in the pending row, so before an item
            // is added it equals the count of columns already collected plus one. After a row is
            // emitted it is set to 0 and the following increment brings it back to 1.
            int i = 1;     //当前行已合并的列数
            int iCnt = 0;  //序号起始偏移
            int k = 1;
            string temp = "";
            string temp1 = "";
            bool AutoWordWrap = false;            
            #endregion
            #region 换行更这箱购物明细判定???
            List<MemberCardNumDto> MemberCardNumDto = new List<MemberCardNumDto>();
            List<String> content = new List<string>();
            List<String> products = new List<string>();
            List<List<String>> contents = new List<List<string>>();
            List<int> width = new List<int>();
            List<int> width1 = new List<int>();

            int M = 1, N = 1, T = 1, Y = 1, b, l, upjsonInsy;
            string lineovercontent = "", overcontent = "";

            content.Clear();
            products.Clear();
            contents.Clear();
            width.Clear();
            width1.Clear();

            #endregion

            #region ' 打印单之上增加送餐单
            // Adds FeedingHeadLines filler lines before the header, for example 3 gives three
            // lines. Port printing, and driver printing over USB, use two spaces, and any other
            // mode uses ".".
            if (int.Parse(p.FeedingHeadLines) > 0)
            {
                for (int j = 0; j < int.Parse(p.FeedingHeadLines); j++)
                {
                    PrnTicketInfo richTextBoxInfo = new PrnTicketInfo();
                    //空白行
                    if (p.PrnPortType == "端口打印" || (p.PrnDrvByUSB == "1" && p.PrnPortType == "驱动打印"))
                        richTextBoxInfo.sPrnLineStr = "  ";
                    else
                        richTextBoxInfo.sPrnLineStr = ".";
                    richTextBoxInfoList.Add(richTextBoxInfo);
                }
            }
            #endregion

            #region 打印单抬头信息
            var PrnHeadLists = PrnHeadList.OrderBy(c => c.iPrnSortNo);
            foreach (PrnItemSet r in PrnHeadLists)
            {
                r.iOverWidth = 2;
                // The item whose name matches the localized main name receives roomName.
                if (r.sItemName == LangHelper.GetXmlLocalizedString(Constants.Main_Name, ""))
                {
                    r.sItemValue = roomName;
                }
                temp1 = "";
                switch (r.sItemName)
                {
                    case "店名":
                        // The store name from system settings replaces the configured value only
                        // when it is not blank. Otherwise the template's own value is kept.
                        if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.StoreInfo.name))
                        {
                            r.sItemValue = CommBusiness.systemParam.StoreInfo.name;
                        }
                        break;
                    case "床位号":
                        r.sItemValue = bedname;
                        break;
                    case "手牌号":
                        r.sItemValue = handcardno;
                        break;
                    case "下单时间":
                        r.sItemValue = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        break;
                    case "备注":
                        r.sItemValue = remark;
                        break;
                    default:
                        break;
                }
                //金额格式化处理
                if (r.iItemValueType == 1)
                    r.sItemValue = NumsFormatStr(r.iItemDigits.Value, r.sItemValue);//因未统一前面是否传入格式化处理，故保留
                // Blank values are normalised to "" so the later Contains checks and string joins
                // never meet a null.
                if (string.IsNullOrWhiteSpace(r.sItemValue))
                {
                    iItemHasValue = 0;
                    r.sItemValue = "";//把null值的情况改为空字符
                }
                else
                    iItemHasValue = 1;
                r.sUserDefStr = r.sItemName;//配置处存储的名称
                // With iItemNamePrnYN == 0 only the value is printed. Otherwise the configured
                // name is added in front, for example "床位号:12".
                temp1 = r.iItemNamePrnYN == 0 ? r.sItemValue : r.sUserDefStr + ":" + r.sItemValue;
                // If this item would close an empty row (i == 1) and has no value, it is skipped
                // completely. Because of continue, i does not advance, so no blank line is
                // printed.
                if (i == 1 && iItemHasValue == 0 && r.iAutoWordrap == 1 && !AutoWordWrap) continue;

                //票头或者明细合计整理前
                //如果品名处理按2行处理，其余按1行
                if (string.IsNullOrWhiteSpace(r.sItemName) || !(r.sItemName.Contains("票头")))
                    r.iOverWidth = 1;
                // PrnItemWordCutAndLine fills temp through ref, and temp is what SplitStrByLen
                // cuts into cells below. When the '@' branch is taken instead, temp is ignored.
                PrnItemWordCutAndLine(temp1, r.iItemWidth.Value, r.iOverWidth.Value, ref temp, ref iDataLines);
                // A 票头 value containing '@' is split into one line per piece, and empty pieces are
                // dropped, so "A@@B" gives ["A","B"]. These pieces skip SplitStrByLen and are not
                // cut to the column width.
                if (!string.IsNullOrWhiteSpace(r.sItemName) && !string.IsNullOrWhiteSpace(r.sItemValue) && r.sItemName.Contains("票头") && r.sItemValue.Contains("@"))//带@符号分行
                    content = r.sItemValue.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                else
                    content = SplitStrByLen(temp, r.iItemWidth.Value, r.iPrnAlign.Value);
                // contents[n] holds the cell lines of the n-th column of the pending row, and
                // width[n] holds its width. Both lists grow together, so they always have i
                // entries here.
                contents.Add(content);
                width.Add(r.iItemWidth.Value);
                // This item closes the row. T becomes the tallest column's line count. Each
                // shorter column is padded with blank cells of its own width so every column has T
                // entries. For example, columns with 2 and 1 lines give T = 2, and the second
                // column gains one blank cell.
                if (r.iAutoWordrap == 1)
                {
                    T = 1;
                    for (int tt = 0; tt < i; tt++)
                    {
                        if (contents[tt].Count >= T)
                            T = contents[tt].Count;
                    }
                    for (int x = 0; x < i; x++)
                    {
                        Y = contents[x].Count - T;
                        if (Y < 0)
                        {
                            for (int y = 0; y < 0 - Y; y++)
                            {//少多少给加多少
                                contents[x].Add(overcontent.SubStringByCharRight(width[x], " "));//不足长度的地方用空格补齐，效果一样
                            }
                        }
                    }
                    // Reads the columns line by line, joining cell xx of every column into one
                    // printed line. The font, bold and height settings are taken from the closing
                    // item only.
                    for (int xx = 0; xx < T; xx++)
                    {
                        lineovercontent = "";
                        for (int yy = 0; yy < i; yy++)
                        {
                            //从横向的数组替换为纵向的循环补全长度后再合并
                            lineovercontent += contents[yy][xx];
                        }
                        
                        products.Add(lineovercontent);

                        PrnTicketInfo richTextBoxInfo = new PrnTicketInfo();
                        richTextBoxInfo.sPrnLineStr = lineovercontent;
                        richTextBoxInfo.iUnderLine = 0;
                        richTextBoxInfo.iPrnFontNo = r.iPrnFontNo.Value;
                        richTextBoxInfo.iSolid = r.iSolid.Value;
                        richTextBoxInfo.iHeigtTimes = r.iHeigtTimes.Value;
                        richTextBoxInfoList.Add(richTextBoxInfo);
                        // For the store-name row, a separator line follows each merged line. A
                        // store name that spans two lines therefore gets two separators.
                        if (r.sItemName == "店名")//替换掉换行
                        {
                            PrnTicketInfo richTextBoxInfodd = new PrnTicketInfo();
                            if (p.PrnPortType == "端口打印" || (p.PrnDrvByUSB == "1" && p.PrnPortType == "驱动打印"))
                                richTextBoxInfodd.sPrnLineStr = "  ";
                            else
                                richTextBoxInfodd.sPrnLineStr = ".".SubStringByCharCenter(int.Parse(p.PrnWordWidth), " ", 1);//获取行分隔线
                            richTextBoxInfodd.iUnderLine = 0;
                            richTextBoxInfodd.iPrnFontNo = 8;
                            richTextBoxInfodd.iSolid = 0;
                            richTextBoxInfodd.iHeigtTimes = 0;
                            richTextBoxInfoList.Add(richTextBoxInfodd);
                        }
                    }
                    // Starts a new empty row so the next item becomes column 1.
                    i = 0;
                    width.Clear();
                    width1.Clear();
                    contents.Clear();
                }
                i = i + 1;
            }
            // Any columns still pending here, because no closing item followed them, are dropped
            // without being printed. The counter is reset for the middle stage.
            contents.Clear();
            products.Clear();
            width.Clear();
            width1.Clear();
            i = 1;
            int iFontCount = 0;
            #endregion
            #region  打印单中部分购物明细
            int iProductCount;
            if (productDtos != null && productDtos.Count > 0)
                iProductCount = productDtos.Count;
            else
                iProductCount = 0;
            // The whole middle template is applied once for every product in order.
            for (int ii = 0; ii < iProductCount; ii++)
            {
                k = 1;
                // The filter is rebuilt for each product and leaves out items named with the
                // localized main or service name.
                var PrnMiddLists = PrnMiddList.Where(a => a.sItemName != LangHelper.GetXmlLocalizedString(Constants.Main_Name, "") &&
                a.sItemName != LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName, "")).OrderBy(c => c.iPrnSortNo);
                foreach (PrnItemSet r in PrnMiddLists)
                {
                    // PrnWordWrap "1" passes 2 as the over-width argument to the cutting routine,
                    // and any other value passes 1.
                    if (p.PrnWordWrap == "1")
                    {
                        r.iOverWidth = 2;
                    }
                    else
                    {
                        r.iOverWidth = 1;
                    }
                    //以下提前在判断套餐内含的打印内容已做处理
                    switch (r.sItemName)
                    {
                        case "序号":
                            // The serial number starts at 1 for the first product, since iCnt
                            // stays 0.
                            r.sItemValue = (ii + iCnt + 1).ToString();
                            break;
                        case "品名":
                            r.sItemValue = productDtos[ii].name;
                            break;
                        case "数量":
                            // "####0.00#" always shows at least two and at most three decimals: 2
                            // gives "2.00", 1.5 gives "1.50" and 0.125 gives "0.125".
                            r.sItemValue = productDtos[ii].purchaseqty.ToString("####0.00#");
                            break;
                        case "实售价":
                            r.sItemValue = "￥" + productDtos[ii].sellprice.ToString("####0.00#");
                            break;
                       
                        default:
                            break;
                    }
                    //金额格式化处理
                    if (r.iItemValueType == 1)
                    {
                        // Money values are formatted with two digits. 原价 is set to alignment 0 and
                        // every other money item to 1. If formatting throws, the value becomes a
                        // single space, which the blank check below then turns into "".
                        try
                        {
                            string res = "";
                            r.iItemDigits = 2;
                            res = NumsFormatStr(r.iItemDigits.Value, r.sItemValue);//因未统一前面是否传入格式化处理，故保留
                            if (r.sItemName == "原价")
                                r.iPrnAlign = 0;
                             else
                                r.iPrnAlign = 1;
                            r.sItemValue = res;
                        }
                        catch
                        {
                            r.sItemValue = " ";//出错不处理
                        }
                    }
                    if (string.IsNullOrWhiteSpace(r.sItemValue))
                    {
                        iItemHasValue = 0;
                        r.sItemValue = "";//把null值的情况改为空字符
                    }
                    else
                        iItemHasValue = 1;
                    r.sUserDefStr = r.sItemName;//配置处存储的名称
                    temp1 = r.iItemNamePrnYN == 0 ? r.sItemValue : r.sUserDefStr + ":" + r.sItemValue;
                    // This is the same empty-row skip as in the header, and it also leaves i
                    // unchanged.
                    if (i == 1 && iItemHasValue == 0 && r.iAutoWordrap == 1 && !AutoWordWrap) continue;
                    PrnItemWordCutAndLine(temp1, r.iItemWidth.Value, r.iOverWidth.Value, ref temp, ref iDataLines);
                    // Middle items have no '@' splitting. Every value goes through the width
                    // cutting.
                    content = SplitStrByLen(temp, r.iItemWidth.Value, r.iPrnAlign.Value);

                    contents.Add(content);
                    width.Add(r.iItemWidth.Value);
                    // Row closing works the same way as in the header, but no separator lines are
                    // added.
                    if (r.iAutoWordrap == 1)
                    {
                        T = 1;
                        for (int tt = 0; tt < i; tt++)
                        {
                            if (contents[tt].Count >= T)
                                T = contents[tt].Count;
                        }

                        for (int x = 0; x < i; x++)
                        {
                            Y = contents[x].Count - T;
                            if (Y < 0)
                            {
                                for (int y = 0; y < 0 - Y; y++)
                                {//少多少给加多少
                                    contents[x].Add(overcontent.SubStringByCharRight(width[x], " "));//不足长度的地方用空格补齐，效果一样
                                }
                            }
                        }
                        for (int xx = 0; xx < T; xx++)
                        {
                            lineovercontent = "";
                            for (int yy = 0; yy < i; yy++)
                            {
                                //从横向的数组替换为纵向的循环补全长度后再合并
                                lineovercontent += contents[yy][xx];
                            }
                            products.Add(lineovercontent);
                            PrnTicketInfo richTextBoxInfo = new PrnTicketInfo();
                            richTextBoxInfo.sPrnLineStr = lineovercontent;
                            richTextBoxInfo.iUnderLine = 0;
                            richTextBoxInfo.iPrnFontNo = r.iPrnFontNo.Value;
                            richTextBoxInfo.iSolid = r.iSolid.Value;
                            richTextBoxInfo.iHeigtTimes = r.iHeigtTimes.Value;
                            richTextBoxInfoList.Add(richTextBoxInfo);
                        }
                        k++;
                        i = 0;
                        width.Clear();
                        width1.Clear();
                        contents.Clear();
                    }
                    i = i + 1;
                }
            }
            // Unclosed middle columns are dropped the same way before the footer starts.
            contents.Clear();
            products.Clear();
            width.Clear();
            width1.Clear();
            i = 1;
            #endregion
            #region 打印单尾部处理
            var PrnEndLists = PrnEndList.OrderBy(c => c.iPrnSortNo);
            // Footer values are not filled in here. They print whatever sItemValue and sUserDefStr
            // the caller already set, because sUserDefStr is not copied from sItemName in this
            // stage.
            foreach (PrnItemSet r in PrnEndLists)
            {
                temp1 = "";
                r.iOverWidth = 2;
                temp1 = r.iItemNamePrnYN == 0 ? r.sItemValue : r.sUserDefStr + ":" + r.sItemValue;
                // Items with iPrnCurrentItem == 0 are ignored entirely and do not take a column
                // position.
                if (r.iPrnCurrentItem != 0)
                {
                    // iItemHasValue is recomputed here from this footer item's own value before the check.
                    iItemHasValue = string.IsNullOrWhiteSpace(r.sItemValue) ? 0 : 1;
                    if (i == 1 && iItemHasValue == 0 && r.iAutoWordrap == 1 && !AutoWordWrap) continue;

                    r.iOverWidth = 2;
                    //@@代表打印回车
                    if (r.sItemName == "会员付款明细")//有分号为会员信息，存在多行情况，按分号换行来排布
                        content = SplitStrBySpecItem(temp1, ";");
                    else
                    {
                        PrnItemWordCutAndLine(temp1, r.iItemWidth.Value, r.iOverWidth.Value, ref temp, ref iDataLines);
                        // A 票尾 value containing '@' splits into lines the same way as the header's
                        // 票头 items, with empty pieces dropped.
                        if (!string.IsNullOrWhiteSpace(r.sItemName) && !string.IsNullOrWhiteSpace(r.sItemValue) && r.sItemName.Contains("票尾") && r.sItemValue.Contains("@"))//带@符号分行
                            content = r.sItemValue.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        else
                            content = SplitStrByLen(temp, r.iItemWidth.Value, r.iPrnAlign.Value);
                    }
                    contents.Add(content);
                    width.Add(r.iItemWidth.Value);
                    // Footer rows close, pad and merge exactly as in the other stages.
                    if (r.iAutoWordrap == 1)
                    {
                        T = 1;
                        for (int tt = 0; tt < i; tt++)
                        {
                            if (contents[tt].Count >= T)
                                T = contents[tt].Count;
                        }
                        for (int x = 0; x < i; x++)
                        {
                            Y = contents[x].Count - T;
                            if (Y < 0)
                            {
                                for (int y = 0; y < 0 - Y; y++)
                                {//少多少给加多少
                                    contents[x].Add(overcontent.SubStringByCharRight(width[x], " "));//不足长度的地方用空格补齐，效果一样
                                }
                            }
                        }
                        for (int xx = 0; xx < T; xx++)
                        {
                            lineovercontent = "";
                            for (int yy = 0; yy < i; yy++)
                            {
                                //从横向的数组替换为纵向的循环补全长度后再合并
                                lineovercontent += contents[yy][xx];
                            }
                            products.Add(lineovercontent);
                            PrnTicketInfo richTextBoxInfo = new PrnTicketInfo();
                            richTextBoxInfo.sPrnLineStr = lineovercontent;
                            richTextBoxInfo.iUnderLine = 0;
                            richTextBoxInfo.iPrnFontNo = r.iPrnFontNo.Value;
                            richTextBoxInfo.iSolid = r.iSolid.Value;
                            richTextBoxInfo.iHeigtTimes = r.iHeigtTimes.Value;
                            richTextBoxInfoList.Add(richTextBoxInfo);
                        }
                        i = 0;
                        width.Clear();
                        width1.Clear();
                        contents.Clear();
                    }
                    i = i + 1;
                }
            }
            #endregion
            // Columns left in a footer row that no closing item ended are not included in the
            // result.
            return richTextBoxInfoList;
        }
    }
}
