/*
 * Turns one sale, its member and the printer settings into an ordered list of PrnTicketInfo lines.
 * Each line holds either text or a logo path, plus font, bold and height settings. MakeTickInfo
 * writes values into the caller's header, detail and footer PrnItemSet templates in place. It then
 * lays out each section as rows of side-by-side columns, and an item with iAutoWordrap 1 closes a
 * row. Projects and then products each repeat the detail template once per sale row, and all
 * sections share scratch lists and counters that are cleared between them. Reprint and pre-print
 * marks and the end logo are added after the try block, so they follow even a partial list.
 */
using Models.DtoModels;
using Models.PrintModels;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text;
using ComBusinessLayer.IBaseBusiness;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// 3.小票打印测试
        /// </summary>
        /// <param name="PrnReceipt"></param>
        public List<PrnTicketInfo> MakeTickInfo(List<PrnItemSet> PrnHeadList,
                                                List<PrnItemSet> PrnMiddList,
                                                List<PrnItemSet> PrnEndList,
                                                t_sale_masterDto TmpSaleMaster,
                                                List<MemberCardNumDto> CardNumList,
                                                t_vip_infoDto VipMasterInfo,
                                                PrnSendModelDto PrnSendParam,
                                                PrinterParamDto PrnReceipt)
        {

            // Builds the receipt lines in print order: practice banner, feed lines and head logo,
            // then header items, then one block per project and then per product (both laid out
            // with PrnMiddList), then footer items, reprint or pre-print marks and the end logo.
            List<PrnTicketInfo> PrnTicketList = new List<PrnTicketInfo>();

            // Everything from the practice banner through the footer runs inside this try, and all
            // sections share the scratch state declared below. lines holds the columns of the row
            // being built, ni holds their widths at the same indexes, and iTICK counts the columns
            // gathered so far. Each section clears that state before it starts and again when it
            // ends. A change to one section's layout loop must keep the same reset pattern, or
            // columns from one section would be joined into the next section's first row.
            try
            {
                // icolumns and sweigthstr are passed by ref to PrnItemWordCutAndLine for each
                // laid-out item. sweigthstr is then read by SplitStrByLen, so in every section the
                // two calls must stay in that order for the column pieces to come from the current
                // item's text.
                int icolumns = 1;   //打印按列，每行列数,用于分隔线
                // k is the number of sale rows that the current detail section repeats over. It is
                // set from the project list and later from the product list. It is 0 when the
                // section has no rows, and then that section's loop does not run and adds no
                // lines.
                int k = 1;          //项目或商品总行数
                int o = 0;
                int p = 1;

                string sOutStr = "";    //循环累加明细行字符串

                string sweigthstr = "";
                // bAutoOverWordYN is not reassigned anywhere in this method. Each empty-item skip
                // test therefore depends only on iTICK, iTDataS and the item's iAutoWordrap.
                bool bAutoOverWordYN = false;
                #region --1.小票头--  PrnTempModel.sPrnTempModel一行内打印

                // entityData receives the member's card counts, limited to projects present in
                // this sale. The project section looks up a row's card here by projectid when it
                // builds the count line under a paytype 3 project.
                List<MemberCardNumDto> entityData = new List<MemberCardNumDto>();

                // lData is the list of pieces for the item being laid out, one string per printed
                // line. It is added to lines as one column, so each entry in lines is a column and
                // each column is a list of cell strings.
                List<string> lData = new List<string>();
                List<List<string>> lines = new List<List<string>>();  //按行存储的业务数据
                // tDataS gathers every joined line string of a section, in the same order as the
                // PrnTicketInfo lines added for that section. It is cleared between sections, so
                // it never spans header, detail and footer.
                List<string> tDataS = new List<string>();       //每行连接的String,并处理覆盖字符
                // ni keeps each column's width at the same index as that column's list in lines.
                // The padding step reads ni[i] so that filler cells are as wide as column i. For
                // that reason ni and lines must always be added to together and cleared together.
                List<int> ni = new List<int>();
                List<int> ti = new List<int>();
                // iTDataS is 1 when the current item has printable text and 0 when it is empty. It
                // is set afresh for every item before the skip test reads it, so a value left from
                // the previous item never decides whether the current one is skipped.
                int iTDataS = 0;
                // iTICK counts the columns in the open row and starts at 1, so the test iTICK == 1
                // means the current item would be the first column. After a row closes it is set
                // to 0, and the increment at the end of the item loop brings it back to 1. A new
                // row therefore always begins at 1.
                int iTICK = 1;      //cnt of spot
                // fmax is the number of pieces in the tallest column of the row being closed. The
                // header and footer reuse this variable. The two detail loops keep their own local
                // copies, so fmax holds whatever the header or footer last set.
                int fmax = 1;
                int fsb;

                // FString is rebuilt for each printed line by joining the i-th piece of every
                // column from left to right. Because filler cells match their column widths, each
                // joined string keeps the columns at fixed positions.
                string FString = "",
                       StrSame = "";
                #region Pretreatment  预处理打印行组信息
                lData.Clear();
                lines.Clear();
                tDataS.Clear();
                ni.Clear();
                ti.Clear();

                // A sale without a member gets a placeholder whose typename 普通消费 later keeps the
                // stored-card balance blank. VipMasterInfo is not null from here on.
                if (VipMasterInfo == null)
                {
                    VipMasterInfo = new t_vip_infoDto();
                    VipMasterInfo.typename = "普通消费";
                }

                // Only card counts for projects in this sale are kept; they feed the count line
                // under paytype 3 projects.
                if (VipMasterInfo.CardNumList != null && VipMasterInfo.CardNumList.Count > 0)
                {
                    foreach (MemberCardNumDto itemdetil in VipMasterInfo.CardNumList)
                    {
                        // A card is kept only when the sale has projects and one of them carries
                        // the card's projectid. Several cards for the same project are all kept
                        // here, and the project section later takes the first of them. Cards for
                        // projects that are not in this sale never reach entityData.
                        if (TmpSaleMaster.SaleProjectDtos != null && TmpSaleMaster.SaleProjectDtos.Count() > 0
                            && TmpSaleMaster.SaleProjectDtos.Where(a => a.projectid == itemdetil.projectid).Count() > 0)
                        {
                            entityData.Add(itemdetil);
                        }
                    }
                }


                //开始处理打印数据
                if (CommBusiness.GlobalTestGetMoney)
                {
                    // The banner is centred in PrnWordWidth columns and padded with spaces.
                    // PrnWordWidth is parsed as an integer here, so non-numeric text stops the
                    // body at this point and control passes to the catch with no lines added.
                    var oneLine = new PrnTicketInfo();
                    // The practice-mode banner comes before the feed lines and the logo.
                    oneLine.sPrnLineStr = "练习模式小票".SubStringByCharCenter(int.Parse(PrnReceipt.PrnWordWidth), " ", 1);
                    PrnTicketList.Add(oneLine);
                }

                // FeedingHeadLines must be integer text. A parse failure here ends in the catch
                // below, and only the banner, if any, is returned from the body.
                if (int.Parse(PrnReceipt.FeedingHeadLines) > 0)
                {
                    // int.Parse runs again on every pass, but the bound does not change, so
                    // exactly FeedingHeadLines feed lines are added. For example, "3" adds three
                    // feed lines before any logo or header text, and "0" or a negative number adds
                    // none.
                    for (int i = 0; i < int.Parse(PrnReceipt.FeedingHeadLines); i++)
                    {
                        var oneLine = new PrnTicketInfo();
                        // Port printing, and driver printing with PrnDrvByUSB set to "1", get a
                        // line of two spaces. Every other printer setup gets a single dot. The
                        // spacer after the store name makes the same choice between two spaces and
                        // a dot.
                        if (PrnReceipt.PrnPortType == "端口打印" || (PrnReceipt.PrnDrvByUSB == "1" && PrnReceipt.PrnPortType == "驱动打印"))
                        {
                            oneLine.sPrnLineStr = "  ";
                        }
                        else
                        {
                            oneLine.sPrnLineStr = ".";
                        }

                        PrnTicketList.Add(oneLine);
                    }
                }

                // A logo is used only with a custom template that has a URL, and its size is fixed
                // at 100 by 100.
                if (PrnReceipt.PrnTabModelNameNew != "默认格式(不能修改)" && !string.IsNullOrWhiteSpace(PrnReceipt.PrnTabModelNameNew) && !string.IsNullOrWhiteSpace(PrnReceipt.HeadLogoUrl))
                {
                    // A logo entry sets only sPrnLogoPath and the 100 by 100 image size, and
                    // leaves the text fields at their defaults. The head logo always comes after
                    // the practice banner and the feed lines and before the first header item.
                    var oneLine = new PrnTicketInfo();
                    oneLine.sPrnLogoPath = PrnReceipt.HeadLogoUrl;
                    oneLine.imageheigth = 100;
                    oneLine.imagewidth = 100;
                    PrnTicketList.Add(oneLine);
                }


                // OrderBy is a stable sort, so items with the same iPrnSortNo keep their order
                // from PrnHeadList. The loop writes iOverWidth, sItemValue and sUserDefStr on the
                // caller's PrnItemSet objects, so the header template holds this sale's values
                // afterward. A second call with the same list starts from those values.
                foreach (var TmpPrnHead in PrnHeadList.OrderBy(c => c.iPrnSortNo))       //按照序号依次处理
                {
                    // iOverWidth is first set to 2 for every header item. It is lowered to 1
                    // further down for items without 票头 in their name, and that happens before
                    // PrnItemWordCutAndLine reads it. The final mode therefore depends only on the
                    // item name.
                    TmpPrnHead.iOverWidth = 2;
                    sOutStr = "";
                    // The room-name item is matched against its localized text, so it is filled
                    // from the sale's roomnames before the switch on fixed names.
                    if (TmpPrnHead.sItemName == Constants.Main_PrnRoomName.GetXmlLocalizedString(""))
                    {
                        TmpPrnHead.sItemValue = TmpSaleMaster.roomnames;
                    }
                    // Only the names listed in this switch are filled from the sale. Any other
                    // header item keeps the sItemValue it came in with. A listed field that is
                    // null becomes an empty value in the blank check below, and the item may then
                    // be skipped.
                    switch (TmpPrnHead.sItemName)
                    {
                        // The default template uses the store name from system parameters. A
                        // custom template prefers PMHStoreName and falls back to the system name.
                        // If both are blank, the template's own value stays.
                        case "店名":
                            if (PrnReceipt.PrnTabModelNameNew == "默认格式(不能修改)" || string.IsNullOrWhiteSpace(PrnReceipt.PrnTabModelNameNew))
                            {
                                if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.StoreInfo.name))
                                {
                                    TmpPrnHead.sItemValue = CommBusiness.systemParam.StoreInfo.name;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(PrnReceipt.PMHStoreName))
                                {
                                    TmpPrnHead.sItemValue = PrnReceipt.PMHStoreName;
                                }
                                else if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.StoreInfo.name))
                                {
                                    TmpPrnHead.sItemValue = CommBusiness.systemParam.StoreInfo.name;
                                }
                            }
                            break;
                        case "单号":
                            TmpPrnHead.sItemValue = TmpSaleMaster.billno;
                            break;
                        case "开单时间":
                            var projecttime = DateTime.Now;
                            var producttime = DateTime.Now;
                            if (TmpSaleMaster.SaleProductDtos != null && TmpSaleMaster.SaleProductDtos.Count() > 0)
                            {
                                // OrderBy on opentime followed by FirstOrDefault picks the product
                                // with the earliest open time. The list is checked as non-empty
                                // just above, so FirstOrDefault returns a row here and opentime
                                // can be read from it.
                                producttime = TmpSaleMaster.SaleProductDtos.OrderBy(c => c.opentime).FirstOrDefault().opentime;
                            }
                            if (TmpSaleMaster.SaleProjectDtos != null && TmpSaleMaster.SaleProjectDtos.Count() > 0)
                            {
                                projecttime = TmpSaleMaster.SaleProjectDtos.OrderBy(c => c.opentime).FirstOrDefault().opentime;
                            }
                            // This is the earliest open time across products and projects. Both
                            // variables start at DateTime.Now, so an empty list does not win over
                            // an earlier real time, and with no items at all the current time is
                            // printed. Example: an earliest product at 10:05 and an earliest
                            // project at 09:40 print 09:40.
                            TmpPrnHead.sItemValue = producttime < projecttime ? producttime.ToString("yyyy-MM-dd HH:mm:ss") : projecttime.ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                        case "收银员":
                            // A blank cashname leaves the template's own value in place. 单号, 机号,
                            // 手牌号 and 床位号 are overwritten with the sale's field even when that
                            // field is null or empty.
                            if (!string.IsNullOrWhiteSpace(TmpSaleMaster.cashname))
                            {
                                TmpPrnHead.sItemValue = TmpSaleMaster.cashname;
                            }
                            break;
                        case "机号":
                            TmpPrnHead.sItemValue = TmpSaleMaster.machno;
                            break;
                        case "手牌号":
                            TmpPrnHead.sItemValue = TmpSaleMaster.handcardnos;
                            break;
                        case "床位号":
                            TmpPrnHead.sItemValue = TmpSaleMaster.bednames;
                            break;
                        default:
                            break;
                    }

                    //判断是否是数值类型
                    if (TmpPrnHead.iItemValueType == 1)
                    {
                        // Numeric header items are formatted with iItemDigits even when the value
                        // is empty. iItemDigits must have a value, because reading Value on a null
                        // nullable int throws InvalidOperationException. That exception would end
                        // the body in the catch with only the lines built so far.
                        TmpPrnHead.sItemValue = NumsFormatStr(TmpPrnHead.iItemDigits.Value, TmpPrnHead.sItemValue);
                    }

                    //获取打印值输出字符串
                    if (string.IsNullOrWhiteSpace(TmpPrnHead.sItemValue))
                    {
                        iTDataS = 0;
                        // A blank value becomes an empty string here, so the label concatenation
                        // below never sees null. iTDataS 0 marks the item as empty for the skip
                        // test.
                        TmpPrnHead.sItemValue = "";
                    }
                    else
                    {
                        iTDataS = 1;
                    }

                    // The label is always the item name, and whatever sUserDefStr held before is
                    // overwritten. A custom label stored in the template does not survive this
                    // line.
                    TmpPrnHead.sUserDefStr = TmpPrnHead.sItemName;

                    // With iItemNamePrnYN 0 only the value prints, and any other setting prints
                    // name, colon and value. For example, 单号 with value S001 and iItemNamePrnYN 1
                    // gives 单号:S001. An empty value with the label on still gives 单号:, so such an
                    // item prints unless the skip rule below removes it.
                    sOutStr = TmpPrnHead.iItemNamePrnYN == 0 ? TmpPrnHead.sItemValue : TmpPrnHead.sUserDefStr + ":" + TmpPrnHead.sItemValue;

                    // An empty value that would be the only column of a row it also closes would
                    // print a blank line, so the item is skipped. An empty value inside a wider
                    // row still takes its column, which keeps the other columns aligned.
                    if (iTICK == 1 && iTDataS == 0)
                    {
                        if (TmpPrnHead.iAutoWordrap == 1 && bAutoOverWordYN == false)
                        {
                            continue;
                        }
                    }

                    // Only items whose name contains 票头 keep over-width mode 2; all other header
                    // items use 1.
                    if (string.IsNullOrWhiteSpace(TmpPrnHead.sItemName) ||
                        !TmpPrnHead.sItemName.Contains("票头"))
                    {
                        TmpPrnHead.iOverWidth = 1;
                    }
                    // PrnItemWordCutAndLine gets the item text, the item width and its over-width
                    // mode. sweigthstr comes back by ref and is the text that SplitStrByLen cuts
                    // into pieces. The @ branch below builds its pieces from sItemValue directly
                    // instead.
                    PrnItemWordCutAndLine(sOutStr, TmpPrnHead.iItemWidth.Value, TmpPrnHead.iOverWidth.Value, ref sweigthstr, ref icolumns);
                    // A 票头 item whose value contains @ prints one line per @-separated part and
                    // ignores width and alignment. Empty parts are dropped, so "A@@B" gives two
                    // lines.
                    if (!string.IsNullOrWhiteSpace(TmpPrnHead.sItemName) &&
                        !string.IsNullOrWhiteSpace(TmpPrnHead.sItemValue) &&
                        TmpPrnHead.sItemName.Contains("票头") &&
                        TmpPrnHead.sItemValue.Contains("@"))
                    {
                        lData = TmpPrnHead.sItemValue.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    }
                    else
                    {
                        // SplitStrByLen turns the prepared text into this column's pieces using
                        // the item's width and alignment. The number of pieces is the number of
                        // printed lines this column needs, and the tallest column sets the height
                        // of the whole row.
                        lData = SplitStrByLen(sweigthstr, TmpPrnHead.iItemWidth.Value, TmpPrnHead.iPrnAlign.Value);                 //(中间10字长度)
                    }

                    lines.Add(lData);
                    ni.Add(TmpPrnHead.iItemWidth.Value);
                    // Row layout. Each template item adds one column: its wrapped pieces go into
                    // lines and its width into ni, and iTICK counts the columns gathered so far.
                    // An item with iAutoWordrap == 1 closes the row. All columns are padded to the
                    // tallest one, then joined piece by piece, and each joined string becomes one
                    // printed line. For example, three columns that wrap to 1, 2 and 1 pieces give
                    // two lines; on the second line the first and third columns are filled with
                    // blank cells.
                    if (TmpPrnHead.iAutoWordrap == 1)
                    {
                        //计算最大行数
                        fmax = 1;
                        for (int i = 0; i < iTICK; i++)
                        {
                            // fmax starts at 1 and is compared with >=, so a closed row always
                            // yields at least one printed line, even when no column produced a
                            // piece.
                            if (lines[i].Count >= fmax)
                            {
                                fmax = lines[i].Count;
                            }
                        }

                        //填充不足行数的格子
                        for (int i = 0; i < iTICK; i++)
                        {
                            // fsb is how much shorter column i is than the tallest column, as a
                            // negative number. For example, a column of 1 piece in a row of height
                            // 3 gives -2, so two filler cells are added and every column ends with
                            // 3 pieces.
                            fsb = lines[i].Count - fmax;
                            if (fsb < 0)
                            {
                                for (int j = 0; j < 0 - fsb; j++)
                                {
                                    // The filler is as wide as its own column, so the columns to
                                    // its right stay at their positions.
                                    lines[i].Add(StrSame.SubStringByCharRight(ni[i], " "));
                                }
                            }
                        }

                        //按行合并格子，放到tDataS里面
                        for (int i = 0; i < fmax; i++)
                        {
                            FString = "";
                            for (int j = 0; j < iTICK; j++)
                            {
                                // After padding, every column has exactly fmax pieces, so
                                // lines[j][i] exists for each j below iTICK and each i below fmax.
                                FString += lines[j][i];
                            }
                            tDataS.Add(FString);
                            //此处生成所有小票明细行，这里根据最大行生成，
                            PrnTicketInfo newPrnLine = new PrnTicketInfo();
                            newPrnLine.sPrnLineStr = FString;
                            newPrnLine.iUnderLine = 0;
                            // Font, bold and height come from the item that closed the row. The
                            // settings of earlier columns in the same row do not affect the
                            // printed line, so a bold left column next to a plain closing item
                            // prints plain.
                            newPrnLine.iPrnFontNo = TmpPrnHead.iPrnFontNo.Value;
                            newPrnLine.iSolid = TmpPrnHead.iSolid.Value;
                            newPrnLine.iHeigtTimes = TmpPrnHead.iHeigtTimes.Value;
                            PrnTicketList.Add(newPrnLine);

                            // A spacer line follows the store name. A return bill (billflag 1)
                            // then adds a centred notice and the original bill number.
                            if (TmpPrnHead.sItemName == "店名")
                            {
                                //添加下划线行，
                                var oneLine = new PrnTicketInfo();
                                // The check looks at the item that closed the row, so the spacer
                                // and return notice follow only when 店名 ends its row. Port
                                // printing and USB driver printing get two spaces here, and other
                                // setups get a dot centred in PrnWordWidth, the same choice as for
                                // the feed lines.
                                if (PrnReceipt.PrnPortType == "端口打印" || (PrnReceipt.PrnDrvByUSB == "1" && PrnReceipt.PrnPortType == "驱动打印"))
                                {
                                    oneLine.sPrnLineStr = "  ";
                                }
                                else
                                {
                                    oneLine.sPrnLineStr = ".".SubStringByCharCenter(int.Parse(PrnReceipt.PrnWordWidth), " ", 1);
                                }

                                oneLine.iUnderLine = 0;
                                // The spacer and the return lines use font number 8 with bold and
                                // height set to 0, whatever the store name's own settings are.
                                oneLine.iPrnFontNo = 8;
                                oneLine.iSolid = 0;
                                oneLine.iHeigtTimes = 0;
                                PrnTicketList.Add(oneLine);
                                if (TmpSaleMaster.billflag == 1)
                                {
                                    var oneLine1 = new PrnTicketInfo();

                                    // The return notice is centred across PrnWordWidth with * as
                                    // the fill character, so it stretches to the full line width.
                                    oneLine1.sPrnLineStr = "此单为退货单".SubStringByCharCenter(int.Parse(PrnReceipt.PrnWordWidth), "*", 1);
                                    oneLine1.iUnderLine = 0;
                                    oneLine1.iPrnFontNo = 8;
                                    oneLine1.iSolid = 0;
                                    oneLine1.iHeigtTimes = 0;
                                    PrnTicketList.Add(oneLine1);

                                    var oneLine2 = new PrnTicketInfo();

                                    // returnbillno is placed after the 原单号: label as it is,
                                    // without going through PrnItemWordCutAndLine or
                                    // SplitStrByLen. A long number is therefore not cut or aligned
                                    // to any column width here.
                                    oneLine2.sPrnLineStr = "原单号:" + TmpSaleMaster.returnbillno;
                                    oneLine2.iUnderLine = 0;
                                    oneLine2.iPrnFontNo = 8;
                                    oneLine2.iSolid = 0;
                                    oneLine2.iHeigtTimes = 0;
                                    PrnTicketList.Add(oneLine2);
                                }
                            }
                        }
                        //清空项目
                        iTICK = 0;
                        ni.Clear();
                        ti.Clear();
                        lines.Clear();
                    }

                    // Items skipped by the continue above leave the loop before they reach this
                    // increment. iTICK therefore counts only items whose pieces were added to
                    // lines, and a skipped item never takes a column.
                    iTICK++;
                }
                // Only closed rows are printed. If the last header item does not have iAutoWordrap
                // 1, the columns still open at this point are dropped by this clear and produce no
                // lines.
                lines.Clear();
                tDataS.Clear();
                ni.Clear();
                ti.Clear();
                iTICK = 1;
                #endregion

                #endregion
                #region--2、小票项目或商品(通过循环生成打印行)--
                //-------小票(多种布局型，重复次数·直接明细查询出列-------
                lines.Clear();
                tDataS.Clear();
                ni.Clear();
                ti.Clear();
                iTICK = 1;
                k = 1;
                o = 0;
                // Project rows are read only through this local list for the rest of the method,
                // including the footer's total quantity. It stays an empty list when the sale has
                // no projects.
                List<t_sale_projectDto> TmpSaleProjectDtos = new List<t_sale_projectDto>();
                if (TmpSaleMaster.SaleProjectDtos != null && TmpSaleMaster.SaleProjectDtos.Count > 0)
                {
                    TmpSaleProjectDtos = TmpSaleMaster.SaleProjectDtos?.ToList();
                }
                else
                {
                    // With no projects k is 0, so the project loop below does not run.
                    k = 0;
                }

                if (TmpSaleProjectDtos != null && TmpSaleProjectDtos.Count > 0)
                {
                    // k is the number of project rows, and each row runs the whole detail template
                    // once. Three projects and a detail template with two rows of columns produce
                    // at least six printed lines.
                    k = TmpSaleProjectDtos.Count;
                }
                else
                {
                    k = 0;
                }

                // o keeps the project count so that product 序号 numbering continues after the
                // projects.
                o += k;
                //开始循环明细行
                for (int iPrnMiddle = 0; iPrnMiddle < k; iPrnMiddle++)
                {
                    // a is the 1-based position of the current item in the sorted PrnMiddList.
                    // When a equals PrnMiddList.Count, the row just closed was closed by the last
                    // template item, and only then can the member-card count line follow.
                    p = 1;
                    int a = 1;
                    // The same PrnItemSet objects are reused for every row and written in place. A
                    // field that this row does not assign keeps the previous row's value, and the
                    // caller's PrnMiddList holds the last row's values afterward.
                    foreach (PrnItemSet TmpPrnMid in PrnMiddList.OrderBy(c => c.iPrnSortNo))
                    {

                        // PrnWordWrap "1" gives every detail item over-width mode 2, and any other
                        // value gives mode 1. Unlike the header, the mode does not depend on the
                        // item's name, and it is set again for every sale row.
                        if (PrnReceipt.PrnWordWrap == "1")
                        {
                            TmpPrnMid.iOverWidth = 2;
                        }
                        else
                        {
                            TmpPrnMid.iOverWidth = 1;
                        }
                        // Room cell: the room is looked up by the row's roomid, otherwise the
                        // sale's roomnames is used. Then (hand card no) is added when present.
                        // bednames comes from the sale itself, so every row repeats it.
                        if (TmpPrnMid.sItemName == Constants.Main_Name.GetXmlLocalizedString(""))
                        {
                            var str = "";
                            if (!string.IsNullOrWhiteSpace(TmpSaleProjectDtos[iPrnMiddle].roomid))
                            {
                                // GetRoomInfoByRoomId may return null. The null-conditional then
                                // gives a null name, which is replaced with an empty string so
                                // that the hand card part can still be added. For example, a room
                                // named A12 with hand card 305 gives A12(305).
                                str = roomBusines.GetRoomInfoByRoomId(TmpSaleProjectDtos[iPrnMiddle].roomid)?.name;
                                if (string.IsNullOrWhiteSpace(str))
                                {
                                    str = "";
                                }
                                if (!string.IsNullOrWhiteSpace(TmpSaleProjectDtos[iPrnMiddle].handcardno))
                                {
                                    str += "(" + TmpSaleProjectDtos[iPrnMiddle].handcardno + ")";
                                }
                            }
                            else
                            {
                                // Without a roomid the sale's roomnames is used. With hand card
                                // 305 and roomnames R1 the cell reads R1(305), and with no hand
                                // card it reads R1.
                                if (string.IsNullOrWhiteSpace(TmpSaleProjectDtos[iPrnMiddle].handcardno))
                                {
                                    str = TmpSaleMaster.roomnames;
                                }
                                else
                                {
                                    str = TmpSaleMaster.roomnames + "(" + TmpSaleProjectDtos[iPrnMiddle].handcardno + ")";
                                }
                            }
                            // With bednames B2, the earlier example becomes A12(305)(B2). The
                            // duration, when there is one, is added after all of these parts.
                            if (!string.IsNullOrWhiteSpace(TmpSaleMaster.bednames))
                            {
                                str += "(" + TmpSaleMaster.bednames + ")";
                            }

                            var timestr = "";
                            // Only rows with this projectid get a duration, and both times must be
                            // present. Minutes are truncated: 95 min 40 s gives (1时35分).
                            if (TmpSaleProjectDtos[iPrnMiddle].projectid == "00000000000000000001")
                            {
                                if (TmpSaleProjectDtos[iPrnMiddle].endtime != null)
                                {
                                    if (TmpSaleProjectDtos[iPrnMiddle].starttime != null)
                                    {
                                        var timetotal = TmpSaleProjectDtos[iPrnMiddle].endtime.Value - TmpSaleProjectDtos[iPrnMiddle].starttime.Value;
                                        var time = (int)timetotal.TotalMinutes;
                                        timestr = $"({time / 60}时{time % 60}分)";
                                    }
                                }
                            }

                            TmpPrnMid.sItemValue = str + timestr;
                        }
                        else if (TmpPrnMid.sItemName == "计费时间" && TmpSaleProjectDtos[iPrnMiddle].projectid == "00000000000000000001"
                            && TmpSaleProjectDtos[iPrnMiddle].endtime != null && TmpSaleProjectDtos[iPrnMiddle].starttime != null)
                        {
                            // This branch is reached for 计费时间 on the fixed projectid when both
                            // times are set. The value is the start and end time of day, for
                            // example 14:00:00-15:35:40. The date is dropped, so a span that
                            // crosses midnight shows only the two clock times.
                            if (TmpSaleProjectDtos[iPrnMiddle].projectid == "00000000000000000001")
                            {
                                if (TmpSaleProjectDtos[iPrnMiddle].endtime != null)
                                {
                                    if (TmpSaleProjectDtos[iPrnMiddle].starttime != null)
                                    {
                                        TmpPrnMid.sItemValue = TmpSaleProjectDtos[iPrnMiddle].starttime.Value.ToString("HH:mm:ss") + "-" + TmpSaleProjectDtos[iPrnMiddle].endtime.Value.ToString("HH:mm:ss");
                                    }
                                    else
                                    {
                                        TmpPrnMid.sItemValue = "";
                                    }
                                }
                                else
                                {
                                    TmpPrnMid.sItemValue = "";
                                }
                            }
                            else
                            {
                                TmpPrnMid.sItemValue = "";
                            }
                        }
                        else if (TmpPrnMid.sItemName == "计费时间" && TmpSaleProjectDtos[iPrnMiddle].upclocktype == 2
                            && TmpSaleProjectDtos[iPrnMiddle].endtime != null && TmpSaleProjectDtos[iPrnMiddle].starttime != null)
                        {
                            // This branch is reached for any other 计费时间 row whose upclocktype is 2
                            // and that has both times. The cell shows the same start-end clock
                            // range as the fixed-projectid case.
                            if (TmpSaleProjectDtos[iPrnMiddle].upclocktype != 0)
                            {
                                if (TmpSaleProjectDtos[iPrnMiddle].endtime != null)
                                {
                                    if (TmpSaleProjectDtos[iPrnMiddle].starttime != null)
                                    {
                                        TmpPrnMid.sItemValue = TmpSaleProjectDtos[iPrnMiddle].starttime.Value.ToString("HH:mm:ss") + "-" + TmpSaleProjectDtos[iPrnMiddle].endtime.Value.ToString("HH:mm:ss");
                                    }
                                    else
                                    {
                                        TmpPrnMid.sItemValue = "";
                                    }
                                }
                                else
                                {
                                    TmpPrnMid.sItemValue = "";
                                }
                            }
                            else
                            {
                                TmpPrnMid.sItemValue = "";
                            }
                        }
                        else if (TmpPrnMid.sItemName == "计费时间")
                        {
                            // Every remaining 计费时间 cell is blank. Its output text then stays empty
                            // and its data flag is cleared further down, so it never prints its
                            // label on its own.
                            TmpPrnMid.sItemValue = "";
                        }
                        else if (TmpPrnMid.sItemName == Constants.Main_ServiceName.GetXmlLocalizedString(""))
                        {
                            // POSpcusercodeShow 0 shows the server's name; any other value shows
                            // the code.
                            TmpPrnMid.sItemValue = CheckParameter.POSpcusercodeShow == 0 ? TmpSaleProjectDtos[iPrnMiddle].tname : TmpSaleProjectDtos[iPrnMiddle].tcode;
                        }

                        // The room-name item takes the sale's roomnames for every project row, so
                        // it shows the same text on each row, unlike the per-row room lookup
                        // above.
                        if (TmpPrnMid.sItemName == Constants.Main_PrnRoomName.GetXmlLocalizedString(""))
                        {
                            TmpPrnMid.sItemValue = TmpSaleMaster.roomnames;
                        }
                        else if (TmpPrnMid.sItemName == Constants.Main_PrnServiceCode.GetXmlLocalizedString(""))
                        {
                            // Server cell: the name when PMHServicerName is "1", the code when
                            // PMHServicerCode is "1", and name(code) when both are set. With
                            // neither set, the code is used.
                            var str = "";
                            if (PrnReceipt.PMHServicerName == "1")
                            {
                                str = TmpSaleProjectDtos[iPrnMiddle].tname;
                            }
                            if (PrnReceipt.PMHServicerCode == "1")
                            {
                                if (string.IsNullOrWhiteSpace(str))
                                {
                                    str = TmpSaleProjectDtos[iPrnMiddle].tcode;
                                }
                                else
                                {
                                    str += "(" + TmpSaleProjectDtos[iPrnMiddle].tcode + ")";
                                }
                            }

                            if (string.IsNullOrWhiteSpace(str))
                            {
                                TmpPrnMid.sItemValue = TmpSaleProjectDtos[iPrnMiddle].tcode;
                            }
                            else
                            {
                                TmpPrnMid.sItemValue = str;
                            }
                        }

                        switch (TmpPrnMid.sItemName)
                        {
                            case "序号":
                                // 序号 counts from 1 over the project rows, so the third project
                                // prints 3. The product section continues from the project count.
                                TmpPrnMid.sItemValue = (iPrnMiddle + 1).ToString();
                                break;
                            case "品名":
                                // Prefix precedence is gift (paytype 1), then voucher (2), then
                                // discount. A gifted row that also has a discount shows only [赠].
                                if (TmpSaleProjectDtos[iPrnMiddle].paytype == 1)//赠送
                                {
                                    TmpPrnMid.sItemValue = "[赠]" + TmpSaleProjectDtos[iPrnMiddle].projectname;
                                }
                                else if (TmpSaleProjectDtos[iPrnMiddle].paytype == 2)//抵扣
                                {
                                    TmpPrnMid.sItemValue = "[券]" + TmpSaleProjectDtos[iPrnMiddle].projectname;
                                }
                                else if (TmpSaleProjectDtos[iPrnMiddle].discount != 100)
                                {
                                    TmpPrnMid.sItemValue = "[折]" + TmpSaleProjectDtos[iPrnMiddle].projectname;
                                }
                                else
                                {
                                    TmpPrnMid.sItemValue = TmpSaleProjectDtos[iPrnMiddle].projectname;
                                }
                                break;
                            case "数量":
                                // ####0.00# prints two to three decimals: 2.5 gives 2.50 and 1.125
                                // gives 1.125.
                                TmpPrnMid.sItemValue = TmpSaleProjectDtos[iPrnMiddle].qty.ToString("####0.00#");
                                break;
                            case "实售价":
                                // 实售价 prints the row's amt with a ￥ sign. Unlike products, gifted
                                // or voucher-paid projects still show their amt here instead of
                                // ￥0.
                                TmpPrnMid.sItemValue = "￥" + TmpSaleProjectDtos[iPrnMiddle].amt.ToString("####0.00#");
                                break;
                            case "单价":
                                // 单价 for projects comes from rprice, while the product section
                                // uses sellprice. The default template's 原价 multiplies the same
                                // field by the quantity in each section.
                                TmpPrnMid.sItemValue = "￥" + TmpSaleProjectDtos[iPrnMiddle].rprice.ToString("####0.00#");
                                break;
                            case "原价":
                                if (PrnReceipt.PrnTabModelNameNew == "默认格式(不能修改)" || string.IsNullOrWhiteSpace(PrnReceipt.PrnTabModelNameNew))
                                {
                                    // 原价 here is unit price times quantity, so 38 x 2 gives
                                    // ￥76.00. It is filled only for the default template.
                                    TmpPrnMid.sItemValue = "￥" + (TmpSaleProjectDtos[iPrnMiddle].rprice * TmpSaleProjectDtos[iPrnMiddle].qty).ToString("####0.00#");
                                }
                                break;
                            case "折扣":
                                if (TmpSaleProjectDtos[iPrnMiddle].discount != 100)
                                {
                                    // discount is on a 100 scale and printed in tenths, so 85
                                    // gives 8.50折. 100 gives 无折扣, which the output step below
                                    // turns into no text.
                                    TmpPrnMid.sItemValue = (TmpSaleProjectDtos[iPrnMiddle].discount / 10).ToString("####0.00#") + "折";
                                }
                                else if (TmpSaleProjectDtos[iPrnMiddle].discount == 100 || TmpSaleProjectDtos[iPrnMiddle].discount == decimal.Zero)
                                {
                                    TmpPrnMid.sItemValue = "无折扣";
                                }
                                break;
                            case "手牌号":
                                if (string.IsNullOrWhiteSpace(TmpSaleProjectDtos[iPrnMiddle].handcardno))
                                {
                                    TmpPrnMid.sItemValue = "";
                                }
                                else
                                {
                                    TmpPrnMid.sItemValue = TmpSaleProjectDtos[iPrnMiddle].handcardno;
                                }
                                break;
                            default:
                                break;
                        }

                        //判断是否是数值类型
                        if (TmpPrnMid.iItemValueType == 1)
                        {
                            try
                            {
                                var temp = "";
                                // Numeric detail items always get 2 digits, and their alignment is
                                // set here over the template: 原价 gets 0 and all others get 1. If
                                // formatting throws, a single space is stored, which then counts
                                // as empty.
                                TmpPrnMid.iItemDigits = 2;
                                // NumsFormatStr receives the text built above, which may already
                                // carry a ￥ sign or a 折 suffix. Anything it throws is caught just
                                // below, and the item then stores a single space.
                                temp = NumsFormatStr(TmpPrnMid.iItemDigits.Value, TmpPrnMid.sItemValue);
                                if (TmpPrnMid.sItemName == "原价")
                                {
                                    TmpPrnMid.iPrnAlign = 0;
                                }
                                else
                                {
                                    TmpPrnMid.iPrnAlign = 1;
                                }
                                TmpPrnMid.sItemValue = temp;
                            }
                            catch
                            {
                                TmpPrnMid.sItemValue = " ";
                            }
                        }
                        // A 计费时间 item always starts out marked as having data. It is marked empty
                        // only after its text is built, when that text is blank.
                        if (TmpPrnMid.sItemName == "计费时间")
                        {
                            iTDataS = 1;
                        }
                        else if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                        {
                            iTDataS = 0;
                            TmpPrnMid.sItemValue = "";
                        }
                        else
                        {
                            iTDataS = 1;
                        }

                        TmpPrnMid.sUserDefStr = TmpPrnMid.sItemName;
                        // For these item names a blank value produces no output text, so the label
                        // is never printed on its own. 折扣 also hides the 无折扣 marker. Other items
                        // print their label even without a value.
                        if (TmpPrnMid.sItemName == "折扣"
                            || TmpPrnMid.sItemName == Constants.Main_Name.GetXmlLocalizedString("")
                            || TmpPrnMid.sItemName == Constants.Main_ServiceName.GetXmlLocalizedString("")
                            || TmpPrnMid.sItemName == Constants.Main_PrnRoomName.GetXmlLocalizedString("")
                            || TmpPrnMid.sItemName == Constants.Main_PrnServiceName.GetXmlLocalizedString("")
                            || TmpPrnMid.sItemName == Constants.Main_PrnServiceCode.GetXmlLocalizedString(""))
                        {
                            if (TmpPrnMid.sItemName == Constants.Main_Name.GetXmlLocalizedString(""))
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                            else if (TmpPrnMid.sItemName == Constants.Main_ServiceName.GetXmlLocalizedString(""))
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                            else if (TmpPrnMid.sItemName == Constants.Main_PrnRoomName.GetXmlLocalizedString(""))
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                            else if (TmpPrnMid.sItemName == Constants.Main_PrnServiceCode.GetXmlLocalizedString(""))
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                            else if (TmpPrnMid.sItemName == "折扣")
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else if (TmpPrnMid.sItemValue == "无折扣")
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                        }
                        else if (TmpPrnMid.sItemName == "计费时间")
                        {
                            // 计费时间 always carries its label when it has a value and ignores
                            // iItemNamePrnYN. For example, 14:00:00-15:35:40 prints as
                            // 计费时间:14:00:00-15:35:40, and a blank value gives empty output with
                            // iTDataS 0.
                            sOutStr = string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue) ? "" : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                            if (string.IsNullOrWhiteSpace(sOutStr))
                            {
                                iTDataS = 0;
                            }
                        }
                        else
                        {
                            // All other detail items follow iItemNamePrnYN even when their value
                            // is empty. With the label on, an empty 单价 still prints 单价:.
                            sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                        }

                        if (iTICK == 1 && iTDataS == 0)
                        {
                            if (TmpPrnMid.iAutoWordrap == 1 && bAutoOverWordYN == false)
                            {
                                // a is advanced even for skipped items. It therefore keeps
                                // matching the item's position in PrnMiddList, and the last-item
                                // check below stays valid.
                                a++;
                                continue;
                            }
                        }

                        // Layout then follows the header's row rules: the same skip test, width
                        // preparation, padding to the tallest column and line-by-line joining. The
                        // row height is kept in a counter local to this loop.
                        PrnItemWordCutAndLine(sOutStr, TmpPrnMid.iItemWidth.Value, TmpPrnMid.iOverWidth.Value, ref sweigthstr, ref icolumns);

                        lData = SplitStrByLen(sweigthstr, TmpPrnMid.iItemWidth.Value, TmpPrnMid.iPrnAlign.Value);                 //(中间10字长度)
                        lines.Add(lData);
                        ni.Add(TmpPrnMid.iItemWidth.Value);
                        if (TmpPrnMid.iAutoWordrap == 1)
                        {
                            //计算最大行数
                            int fmaxNo2 = 1;
                            for (int i = 0; i < iTICK; i++)
                            {
                                if (lines[i].Count >= fmaxNo2)
                                {
                                    fmaxNo2 = lines[i].Count;
                                }
                            }
                            //填充不足行数的格子
                            for (int i = 0; i < iTICK; i++)
                            {
                                fsb = lines[i].Count - fmaxNo2;
                                if (fsb < 0)
                                {
                                    for (int j = 0; j < 0 - fsb; j++)
                                    {
                                        lines[i].Add(StrSame.SubStringByCharRight(ni[i], " "));
                                    }
                                }
                            }

                            //按行合并格子，放到tDataS里面
                            for (int i = 0; i < fmaxNo2; i++)
                            {
                                FString = "";
                                for (int j = 0; j < iTICK; j++)
                                {
                                    FString += lines[j][i];
                                }
                                tDataS.Add(FString);
                                //生成所有小票明细行
                                PrnTicketInfo newPrnLine = new PrnTicketInfo();
                                newPrnLine.sPrnLineStr = FString;
                                newPrnLine.iUnderLine = 0;
                                // As in the header, the printed line's font, bold and height come
                                // from the item that closed the row.
                                newPrnLine.iPrnFontNo = TmpPrnMid.iPrnFontNo.Value;
                                newPrnLine.iSolid = TmpPrnMid.iSolid.Value;
                                newPrnLine.iHeigtTimes = TmpPrnMid.iHeigtTimes.Value;
                                PrnTicketList.Add(newPrnLine);
                            }
                            // The member-card count line is added only after the row closed by the
                            // last template item, and only for paytype 3 rows. If the last item in
                            // PrnMiddList does not close a row (iAutoWordrap != 1), this line is
                            // never added.
                            if (a == PrnMiddList.Count() && TmpSaleProjectDtos[iPrnMiddle].paytype == 3)
                            {
                                MemberCardNumDto tempModel = new MemberCardNumDto();
                                // entityData holds only cards whose project is in this sale. If
                                // one project has several cards, the first one is used.
                                if (entityData.Where(c => c.projectid == TmpSaleProjectDtos[iPrnMiddle].projectid).Count() > 0)
                                {
                                    // The Count check just above guarantees a match, so
                                    // FirstOrDefault returns a card in this branch. tempModel is
                                    // null only when no card in entityData has this row's
                                    // projectid.
                                    tempModel = entityData.Where(c => c.projectid == TmpSaleProjectDtos[iPrnMiddle].projectid).FirstOrDefault();
                                }
                                else
                                {
                                    tempModel = null;
                                }

                                if (tempModel != null)
                                {
                                    PrnTicketInfo newPrnLine1 = new PrnTicketInfo();
                                    newPrnLine1.iUnderLine = 0;
                                    newPrnLine1.iPrnFontNo = 8;
                                    newPrnLine1.iSolid = 0;
                                    newPrnLine1.iHeigtTimes = TmpPrnMid.iHeigtTimes.Value;
                                    // Widths are counted in bytes of Encoding.Default, so a
                                    // character that takes two bytes there counts as two columns.
                                    // The gap is PrnWordWidth - A - B - 2. For example, width 48
                                    // with both halves at 14 bytes gives an 18-space gap, which
                                    // pushes the remaining count to the right edge.
                                    int A = Encoding.Default.GetBytes("本次消费：" + tempModel.cardnum.ToString("0.00")).Length;
                                    int B = Encoding.Default.GetBytes("剩余次数：" + tempModel.havenum.ToString("0.00")).Length;
                                    // For example, cardnum 1 and havenum 9 print 本次消费：1.00, then
                                    // the gap of spaces, then 剩余次数：9.00, all on one line in font
                                    // 8.
                                    newPrnLine1.sPrnLineStr = "本次消费：" + tempModel.cardnum.ToString("0.00") + StringExtensions.SubStringByCharRight(" ", int.Parse(PrnReceipt.PrnWordWidth) - A - B - 2, " ") + "剩余次数：" + tempModel.havenum.ToString("0.00");
                                    PrnTicketList.Add(newPrnLine1);
                                }
                                else
                                {
                                    PrnTicketInfo newPrnLine1 = new PrnTicketInfo();
                                    newPrnLine1.iUnderLine = 0;
                                    newPrnLine1.iPrnFontNo = 8;
                                    newPrnLine1.iSolid = 0;
                                    newPrnLine1.iHeigtTimes = TmpPrnMid.iHeigtTimes.Value;
                                    // Without a matching card, only this use is shown, and it is
                                    // taken from the row's quantity.
                                    newPrnLine1.sPrnLineStr = "本次消费：" + TmpSaleProjectDtos[iPrnMiddle].qty.ToString("0.00");
                                    PrnTicketList.Add(newPrnLine1);
                                }
                            }
                            //处理多项目
                            p++;
                            //清空项目
                            iTICK = 0;
                            ni.Clear();
                            ti.Clear();
                            lines.Clear();
                        }
                        iTICK++;
                        a++;
                    }

                }
                // As in the header, columns still open after the last project row are dropped here
                // instead of printed, and the scratch state is reset for the products.
                lines.Clear();
                tDataS.Clear();
                ni.Clear();
                ti.Clear();
                iTICK = 1;
                #region--3、小票商品(通过循环生成打印行)--
                //-------小票(多种布局型，重复次数·直接明细查询出列-------
                k = 1;
                // The product section reuses k. o is not increased here, so it still holds the
                // project count used to number the products.
                if (TmpSaleMaster.SaleProductDtos != null && TmpSaleMaster.SaleProductDtos.Count > 0)
                {
                    k = TmpSaleMaster.SaleProductDtos.Count;
                }
                else
                {
                    k = 0;
                }
                for (int iPrnMiddle = 0; iPrnMiddle < k; iPrnMiddle++)
                {
                    p = 1;
                    int a = 1;
                    // Products are laid out with the same PrnMiddList objects as projects. Each
                    // item therefore enters this loop carrying the last project row's values until
                    // this loop assigns it again, and items the switch does not touch keep them.
                    foreach (PrnItemSet TmpPrnMid in PrnMiddList.OrderBy(c => c.iPrnSortNo))
                    {
                        if (PrnReceipt.PrnWordWrap == "1")
                        {
                            TmpPrnMid.iOverWidth = 2;
                        }
                        else
                        {
                            TmpPrnMid.iOverWidth = 1;
                        }

                        // The product room cell checks the hand card first and then the roomid,
                        // and it never adds a duration. For example, a roomid that resolves to A12
                        // with hand card 305 gives A12(305). No roomid and no hand card gives the
                        // sale's roomnames, and bednames is added in both cases.
                        if (TmpPrnMid.sItemName == Constants.Main_Name.GetXmlLocalizedString(""))
                        {
                            var str = "";
                            if (string.IsNullOrWhiteSpace(TmpSaleMaster.SaleProductDtos[iPrnMiddle].handcardno))
                            {
                                if (!string.IsNullOrWhiteSpace(TmpSaleMaster.SaleProductDtos[iPrnMiddle].roomid))
                                {
                                    str = roomBusines.GetRoomInfoByRoomId(TmpSaleMaster.SaleProductDtos[iPrnMiddle].roomid)?.name;
                                    if (string.IsNullOrWhiteSpace(str))
                                    {
                                        str = "";
                                    }
                                }
                                else
                                {
                                    str = TmpSaleMaster.roomnames;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(TmpSaleMaster.SaleProductDtos[iPrnMiddle].roomid))
                                {
                                    str = roomBusines.GetRoomInfoByRoomId(TmpSaleMaster.SaleProductDtos[iPrnMiddle].roomid)?.name;
                                    if (string.IsNullOrWhiteSpace(str))
                                    {
                                        str = "";
                                    }
                                    str += "(" + TmpSaleMaster.SaleProductDtos[iPrnMiddle].handcardno + ")";
                                }
                                else
                                {
                                    str = TmpSaleMaster.roomnames + "(" + TmpSaleMaster.SaleProductDtos[iPrnMiddle].handcardno + ")";
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(TmpSaleMaster.bednames))
                            {
                                str += "(" + TmpSaleMaster.bednames + ")";
                            }
                            TmpPrnMid.sItemValue = str;
                        }
                        else if (TmpPrnMid.sItemName == Constants.Main_ServiceName.GetXmlLocalizedString(""))
                        {
                            // Products have no server, so this cell is blanked.
                            TmpPrnMid.sItemValue = "";
                        }

                        // The room-name item again takes the sale's roomnames, and the server-code
                        // item is cleared. Together with the server-name line above, product rows
                        // show no server at all.
                        if (TmpPrnMid.sItemName == Constants.Main_PrnRoomName.GetXmlLocalizedString(""))
                        {
                            TmpPrnMid.sItemValue = TmpSaleMaster.roomnames;
                        }
                        else if (TmpPrnMid.sItemName == Constants.Main_PrnServiceCode.GetXmlLocalizedString(""))
                        {
                            TmpPrnMid.sItemValue = "";
                        }

                        switch (TmpPrnMid.sItemName)
                        {
                            case "序号":
                                // Numbering continues after the projects: with 3 projects, the
                                // first product is numbered 4.
                                TmpPrnMid.sItemValue = (iPrnMiddle + o + 1).ToString();
                                break;
                            case "品名":
                                //商品
                                if (TmpSaleMaster.SaleProductDtos[iPrnMiddle].paytype == 1)//赠送
                                {
                                    TmpPrnMid.sItemValue = "[赠]" + TmpSaleMaster.SaleProductDtos[iPrnMiddle].productname;
                                }
                                else if (TmpSaleMaster.SaleProductDtos[iPrnMiddle].paytype == 2)//抵扣
                                {
                                    TmpPrnMid.sItemValue = "[券]" + TmpSaleMaster.SaleProductDtos[iPrnMiddle].productname;
                                }
                                else if (TmpSaleMaster.SaleProductDtos[iPrnMiddle].discount != 100)
                                {
                                    TmpPrnMid.sItemValue = "[折]" + TmpSaleMaster.SaleProductDtos[iPrnMiddle].productname;
                                }
                                else
                                {
                                    TmpPrnMid.sItemValue = TmpSaleMaster.SaleProductDtos[iPrnMiddle].productname;
                                }
                                break;
                            case "数量":
                                // Quantities use the same ####0.00# format as projects, so 3
                                // prints 3.00 and 0.125 prints 0.125.
                                TmpPrnMid.sItemValue = TmpSaleMaster.SaleProductDtos[iPrnMiddle].qty.ToString("####0.00#");
                                break;
                            case "实售价":
                                // Products paid by gift or voucher show ￥0 as the actual price;
                                // only paytype 0 shows the amount.
                                if (TmpSaleMaster.SaleProductDtos[iPrnMiddle].paytype == (int)PublicEnum.ProductOrProjectPaytype.normal)//赠送和券为0
                                {
                                    TmpPrnMid.sItemValue = "￥" + TmpSaleMaster.SaleProductDtos[iPrnMiddle].amt.ToString("####0.00#");
                                }
                                else
                                {
                                    TmpPrnMid.sItemValue = "￥0";
                                }
                                break;
                            case "单价":
                                TmpPrnMid.sItemValue = "￥" + TmpSaleMaster.SaleProductDtos[iPrnMiddle].sellprice.ToString("####0.00#");
                                break;
                            case "原价":
                                if (PrnReceipt.PrnTabModelNameNew == "默认格式(不能修改)" || string.IsNullOrWhiteSpace(PrnReceipt.PrnTabModelNameNew))
                                {
                                    // 原价 for products is sellprice times quantity and is filled
                                    // only for the default template. For example, 12.5 x 2 gives
                                    // ￥25.00. A custom template keeps whatever value the item
                                    // already held.
                                    TmpPrnMid.sItemValue = "￥" + (TmpSaleMaster.SaleProductDtos[iPrnMiddle].sellprice * TmpSaleMaster.SaleProductDtos[iPrnMiddle].qty).ToString("####0.00#");
                                }
                                break;
                            case "折扣":
                                if (TmpSaleMaster.SaleProductDtos[iPrnMiddle].discount != 100)
                                {
                                    TmpPrnMid.sItemValue = (TmpSaleMaster.SaleProductDtos[iPrnMiddle].discount / 10).ToString("####0.00#") + "折";
                                }
                                else if (TmpSaleMaster.SaleProductDtos[iPrnMiddle].discount == 100 || TmpSaleMaster.SaleProductDtos[iPrnMiddle].discount == decimal.Zero)
                                {
                                    TmpPrnMid.sItemValue = "无折扣";
                                }
                                break;
                            case "手牌号":
                                if (string.IsNullOrWhiteSpace(TmpSaleMaster.SaleProductDtos[iPrnMiddle].handcardno))
                                {
                                    TmpPrnMid.sItemValue = "";
                                }
                                else
                                {
                                    TmpPrnMid.sItemValue = TmpSaleMaster.SaleProductDtos[iPrnMiddle].handcardno;
                                }
                                break;
                            case "计费时间":
                                // Products never show a 计费时间 value. The empty value then marks the
                                // item as empty in the data-flag step below.
                                TmpPrnMid.sItemValue = "";
                                break;
                            default:
                                break;
                        }

                        //判断是否是数值类型
                        if (TmpPrnMid.iItemValueType == 1)
                        {
                            try
                            {
                                var temp = "";
                                TmpPrnMid.iItemDigits = 2;
                                temp = NumsFormatStr(TmpPrnMid.iItemDigits.Value, TmpPrnMid.sItemValue);
                                if (TmpPrnMid.sItemName == "原价")
                                {
                                    TmpPrnMid.iPrnAlign = 0;
                                }
                                else
                                {
                                    TmpPrnMid.iPrnAlign = 1;
                                }
                                TmpPrnMid.sItemValue = temp;
                            }
                            catch
                            {
                                TmpPrnMid.sItemValue = " ";
                            }
                        }

                        // Products have no 计费时间 exception here. Every blank value, 计费时间 included,
                        // is marked empty at once.
                        if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                        {
                            iTDataS = 0;
                            TmpPrnMid.sItemValue = "";
                        }
                        else
                        {
                            iTDataS = 1;
                        }
                        TmpPrnMid.sUserDefStr = TmpPrnMid.sItemName;

                        if (TmpPrnMid.sItemName == "折扣"
                            || TmpPrnMid.sItemName == Constants.Main_Name.GetXmlLocalizedString("")
                            || TmpPrnMid.sItemName == Constants.Main_ServiceName.GetXmlLocalizedString("")
                            || TmpPrnMid.sItemName == Constants.Main_PrnRoomName.GetXmlLocalizedString("")
                            || TmpPrnMid.sItemName == Constants.Main_PrnServiceName.GetXmlLocalizedString("")
                            || TmpPrnMid.sItemName == Constants.Main_PrnServiceCode.GetXmlLocalizedString(""))
                        {
                            if (TmpPrnMid.sItemName == Constants.Main_Name.GetXmlLocalizedString(""))
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                            else if (TmpPrnMid.sItemName == Constants.Main_ServiceName.GetXmlLocalizedString(""))
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                            else if (TmpPrnMid.sItemName == Constants.Main_PrnRoomName.GetXmlLocalizedString(""))
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                            else if (TmpPrnMid.sItemName == Constants.Main_PrnServiceCode.GetXmlLocalizedString(""))
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                            else if (TmpPrnMid.sItemName == "折扣")
                            {
                                if (string.IsNullOrWhiteSpace(TmpPrnMid.sItemValue))
                                {
                                    sOutStr = "";
                                }
                                else if (TmpPrnMid.sItemValue == "无折扣")
                                {
                                    sOutStr = "";
                                }
                                else
                                {
                                    sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                                }
                            }
                        }
                        else
                        {
                            // As with projects, other items print the name and a colon even when
                            // their value is empty, if iItemNamePrnYN is not 0.
                            sOutStr = TmpPrnMid.iItemNamePrnYN == 0 ? TmpPrnMid.sItemValue : TmpPrnMid.sUserDefStr + ":" + TmpPrnMid.sItemValue;
                        }

                        if (iTICK == 1 && iTDataS == 0)
                        {
                            if (TmpPrnMid.iAutoWordrap == 1 && bAutoOverWordYN == false)
                            {
                                continue;
                            }
                        }

                        PrnItemWordCutAndLine(sOutStr, TmpPrnMid.iItemWidth.Value, TmpPrnMid.iOverWidth.Value, ref sweigthstr, ref icolumns);

                        lData = SplitStrByLen(sweigthstr, TmpPrnMid.iItemWidth.Value, TmpPrnMid.iPrnAlign.Value);                 //(中间10字长度)
                        lines.Add(lData);
                        ni.Add(TmpPrnMid.iItemWidth.Value);
                        if (TmpPrnMid.iAutoWordrap == 1)
                        {
                            //计算最大行数
                            int fmaxNo3 = 1;
                            for (int i = 0; i < iTICK; i++)
                            {
                                if (lines[i].Count >= fmaxNo3)
                                {
                                    fmaxNo3 = lines[i].Count;
                                }
                            }
                            //填充不足行数的格子
                            for (int i = 0; i < iTICK; i++)
                            {
                                fsb = lines[i].Count - fmaxNo3;
                                if (fsb < 0)
                                {
                                    for (int j = 0; j < 0 - fsb; j++)
                                    {
                                        lines[i].Add(StrSame.SubStringByCharRight(ni[i], " "));
                                    }
                                }
                            }

                            //按行合并格子，放到tDataS里面
                            for (int i = 0; i < fmaxNo3; i++)
                            {
                                FString = "";
                                for (int j = 0; j < iTICK; j++)
                                {
                                    FString += lines[j][i];
                                }
                                tDataS.Add(FString);

                                //此处生成所有小票明细行，这里根据最大行生成
                                PrnTicketInfo newPrnLine = new PrnTicketInfo();
                                newPrnLine.sPrnLineStr = FString;
                                newPrnLine.iUnderLine = 0;
                                newPrnLine.iPrnFontNo = TmpPrnMid.iPrnFontNo.Value;
                                newPrnLine.iSolid = TmpPrnMid.iSolid.Value;
                                newPrnLine.iHeigtTimes = TmpPrnMid.iHeigtTimes.Value;
                                PrnTicketList.Add(newPrnLine);
                            }

                            //处理多项目
                            p++;
                            //清空项目
                            iTICK = 0;
                            ni.Clear();
                            ti.Clear();
                            lines.Clear();
                        }
                        iTICK++;
                        a++;
                    }
                }
                // Open product columns are dropped here as well, and the scratch state is reset
                // again before the footer.
                lines.Clear();
                tDataS.Clear();
                ni.Clear();
                ti.Clear();
                iTICK = 1;
                #endregion
                #endregion
                #region--5.小票票尾--
                lines.Clear();
                tDataS.Clear();
                ni.Clear();
                ti.Clear();
                iTICK = 1;

                //会员信息隐藏方案
                var add = CommBusiness.systemParam.SelectMemberPrivate ?? "Normal";
                //开始循环明细行
                foreach (PrnItemSet TmpPrnEnd in PrnEndList.OrderBy(c => c.iPrnSortNo))
                {
                    sOutStr = "";
                    // Every footer item starts with over-width mode 2 and is set to 2 again just
                    // before layout, so no footer item uses mode 1.
                    TmpPrnEnd.iOverWidth = 2;

                    switch (TmpPrnEnd.sItemName)
                    {
                        case "应收":
                            // Amounts are formatted with two fixed decimals, so 128.5 gives
                            // 128.50.
                            TmpPrnEnd.sItemValue = TmpSaleMaster.amt.ToString("0.00");
                            break;
                        case "会员卡号":
                            // For a sale without a member this reads the placeholder's vipno,
                            // because VipMasterInfo is never null by this point.
                            TmpPrnEnd.sItemValue = VipMasterInfo != null ? VipMasterInfo.vipno : "";
                            break;
                        case "找零":
                            TmpPrnEnd.sItemValue = TmpSaleMaster.changeamt.ToString("0.00");
                            break;
                        case "会员姓名":
                            if (VipMasterInfo != null && add.ToLower().Equals("hidelast"))
                            {
                                // hidelast keeps the first character of a two-character name and
                                // the first two characters of longer ones: "AB" gives "A*" and
                                // "ABCD" gives "AB**". A blank or one-character name leaves the
                                // item's value as it was.
                                if (!string.IsNullOrWhiteSpace(VipMasterInfo.name) && VipMasterInfo.name.Length == 2)
                                {
                                    TmpPrnEnd.sItemValue = VipMasterInfo.name.Substring(0, 1) + "*";
                                }
                                else if (!string.IsNullOrWhiteSpace(VipMasterInfo.name) && VipMasterInfo.name.Length > 2)
                                {
                                    StringBuilder newStr = new StringBuilder(VipMasterInfo.name.Substring(0, 2));
                                    for (int i = 0; i < VipMasterInfo.name.Length - 2; i++)
                                    {
                                        newStr.Append("*");
                                    }
                                    TmpPrnEnd.sItemValue = newStr.ToString();
                                }
                            }
                            else if (VipMasterInfo != null && add.ToLower().Equals("hidecenter"))
                            {
                                // hidecenter keeps the first and last characters: "ABCD" gives
                                // "A**D" and "ABC" gives "A*C". A two-character name gives "A*".
                                if (!string.IsNullOrWhiteSpace(VipMasterInfo.name) && VipMasterInfo.name.Length == 2)
                                {
                                    TmpPrnEnd.sItemValue = VipMasterInfo.name.Substring(0, 1) + "*";
                                }
                                else if (!string.IsNullOrWhiteSpace(VipMasterInfo.name) && VipMasterInfo.name.Length > 2)
                                {
                                    StringBuilder newStr = new StringBuilder(VipMasterInfo.name.Substring(0, 1));
                                    for (int i = 0; i < VipMasterInfo.name.Length - 2; i++)
                                    {
                                        newStr.Append("*");
                                    }
                                    newStr.Append(VipMasterInfo.name[VipMasterInfo.name.Length - 1]);
                                    TmpPrnEnd.sItemValue = newStr.ToString();
                                }
                            }
                            else
                            {
                                TmpPrnEnd.sItemValue = VipMasterInfo != null ? VipMasterInfo.name : "";
                            }
                            break;
                        case "会员电话":
                            // hidelast keeps the first three digits: "12345678901" gives
                            // "123********". A number of three or fewer characters prints as
                            // empty.
                            if (VipMasterInfo != null && !string.IsNullOrWhiteSpace(VipMasterInfo.mobile) && add.ToLower().Equals("hidelast"))
                            {
                                StringBuilder newStr1 = new StringBuilder();
                                if (VipMasterInfo.mobile.Length > 3)
                                {
                                    newStr1.Append(VipMasterInfo.mobile.Substring(0, 3));
                                    for (int i = 0; i < VipMasterInfo.mobile.Length - 3; i++)
                                    {
                                        newStr1.Append("*");
                                    }
                                }
                                TmpPrnEnd.sItemValue = newStr1.ToString();
                            }
                            else if (VipMasterInfo != null && !string.IsNullOrWhiteSpace(VipMasterInfo.mobile) && add.ToLower().Equals("hidecenter") && VipMasterInfo.mobile.Length > 7)
                            {
                                // hidecenter applies only to numbers longer than seven characters
                                // and keeps the first three and the last four. For example,
                                // 12345678901 gives 123****8901. Shorter numbers fall through to
                                // the branch below and print in full.
                                StringBuilder newStr1 = new StringBuilder(VipMasterInfo.mobile.Substring(0, 3));
                                for (int i = 0; i < VipMasterInfo.mobile.Length - 7; i++)
                                {
                                    newStr1.Append("*");
                                }
                                newStr1.Append(VipMasterInfo.mobile.Substring(VipMasterInfo.mobile.Length - 4));
                                TmpPrnEnd.sItemValue = newStr1.ToString();
                            }
                            else
                            {
                                TmpPrnEnd.sItemValue = VipMasterInfo != null ? VipMasterInfo.mobile : "";
                            }
                            break;
                        case "储卡余额":
                            // The placeholder member created at the start carries 普通消费, so sales
                            // without a member print no stored-card balance. A real member's
                            // balance is also written to the log.
                            if (VipMasterInfo.typename == "普通消费")
                            {
                                TmpPrnEnd.sItemValue = "";
                            }
                            else
                            {
                                // VipMasterInfo is never null here, so the balance always comes
                                // from nowmoney with two decimals, for example 120 gives 120.00.
                                // The log line is written every time this branch runs.
                                TmpPrnEnd.sItemValue = VipMasterInfo == null ? "" : VipMasterInfo.nowmoney.ToString("0.00");
                                if (VipMasterInfo != null)
                                {
                                    SeviceLayer.Log4NetService.NotesToFile($"发送的打印余额信息,会员姓名：{VipMasterInfo.name}," +
                                    $"打印的储卡余额：{TmpPrnEnd.sItemValue}");
                                }
                            }

                            break;
                        case "聚客一卡通余额":
                            // The 聚客一卡通 balance comes from the payway record and not from the
                            // member. It therefore prints even for a sale without a member
                            // whenever that payway was used.
                            if (TmpSaleMaster.SalePaywayDtos != null && TmpSaleMaster.SalePaywayDtos.Count > 0)
                            {
                                // Only the first payway with payid PAY_JKONECARD is used.
                                if (TmpSaleMaster.SalePaywayDtos.Where(c => c.payid == Constants.PAY_JKONECARD).Count() > 0)
                                {
                                    var entity = TmpSaleMaster.SalePaywayDtos.Where(c => c.payid == Constants.PAY_JKONECARD).FirstOrDefault();
                                    if (entity != null)
                                    {
                                        // vipnowmoney is printed with two decimals, so 300 gives
                                        // 300.00.
                                        TmpPrnEnd.sItemValue = entity.vipnowmoney.ToString("0.00");
                                    }
                                    else
                                    {
                                        TmpPrnEnd.sItemValue = "";
                                    }
                                }
                                else
                                {
                                    TmpPrnEnd.sItemValue = "";
                                }
                            }
                            else
                            {
                                TmpPrnEnd.sItemValue = "";
                            }

                            break;
                        case "开卡门店":
                            TmpPrnEnd.sItemValue = VipMasterInfo != null ? VipMasterInfo.bname : "";
                            break;
                        case "会员类型":
                            // For a sale without a member this prints 普通消费, the typename given to
                            // the placeholder at the start.
                            TmpPrnEnd.sItemValue = VipMasterInfo != null ? VipMasterInfo.typename : "";
                            break;
                        case "累计积分":
                            // nowpoint is printed with its default ToString and no fixed number of
                            // decimals.
                            TmpPrnEnd.sItemValue = VipMasterInfo == null ? "" : VipMasterInfo.nowpoint.ToString();
                            break;
                        case "付款明细":
                            if (TmpSaleMaster.SalePaywayDtos != null && TmpSaleMaster.SalePaywayDtos.Count > 0)
                            {
                                // The default and custom templates build the payment text the same
                                // way. Only the custom branch honours PMEVipPayInfo for card
                                // payments.
                                if (PrnReceipt.PrnTabModelNameNew == "默认格式(不能修改)" || string.IsNullOrWhiteSpace(PrnReceipt.PrnTabModelNameNew))
                                {
                                    var PayMentstr = "";
                                    // Each payway is put in front of the text built so far, so the
                                    // printed order is the reverse of SalePaywayDtos: A then B
                                    // prints "B: … A: …". A payway with a null name is set to ""
                                    // and adds nothing.
                                    foreach (var item in TmpSaleMaster.SalePaywayDtos)
                                    {
                                        if (item.payname == null)
                                        {
                                            item.payname = "";
                                        }
                                        else if (item.payname.Contains("抹零"))
                                        {
                                            // When RemoveNegNumNoPrn is "1", a 抹零 amount is
                                            // printed only when it is above zero.
                                            if (PrnReceipt.RemoveNegNumNoPrn == "1")
                                            {
                                                if (item.payamt > decimal.Zero)
                                                {
                                                    PayMentstr = item.payname + ": " + item.payamt.ToString("0.00") + " " + PayMentstr;
                                                }
                                            }
                                            else
                                            {
                                                PayMentstr = item.payname + ": " + item.payamt.ToString("0.00") + " " + PayMentstr;
                                            }
                                        }
                                        else if (item.payname.Contains("会员卡"))
                                        {
                                            // Card payments are labelled 储卡消费 whatever their
                                            // payname is.
                                            PayMentstr = "储卡消费: " + item.payamt.ToString("0.00") + " " + PayMentstr;
                                        }
                                        else
                                        {
                                            // Each entry ends with a space. For example, payway X
                                            // of 50 followed by a 会员卡 payment of 30 gives "储卡消费:
                                            // 30.00 X: 50.00 ", with the card payment first
                                            // because of the reversed order.
                                            PayMentstr = item.payname + ": " + item.payamt.ToString("0.00") + " " + PayMentstr;
                                        }
                                    }
                                    TmpPrnEnd.sItemValue = PayMentstr;
                                }
                                else
                                {
                                    var PayMentstr = "";
                                    foreach (var item in TmpSaleMaster.SalePaywayDtos)
                                    {
                                        if (item.payname == null)
                                        {
                                            item.payname = "";
                                        }
                                        else if (item.payname.Contains("抹零"))
                                        {
                                            if (PrnReceipt.RemoveNegNumNoPrn == "1")
                                            {
                                                if (item.payamt > decimal.Zero)
                                                {
                                                    PayMentstr = item.payname + ": " + item.payamt.ToString("0.00") + " " + PayMentstr;
                                                }
                                            }
                                            else
                                            {
                                                PayMentstr = item.payname + ": " + item.payamt.ToString("0.00") + " " + PayMentstr;
                                            }
                                        }
                                        else if (item.payname.Contains("会员卡"))
                                        {
                                            // In a custom template, PMEVipPayInfo "1" leaves card
                                            // payments out of this list.
                                            if (PrnReceipt.PMEVipPayInfo != "1")
                                            {
                                                PayMentstr = "储卡消费: " + item.payamt.ToString("0.00") + " " + PayMentstr;
                                            }
                                        }
                                        else
                                        {
                                            PayMentstr = item.payname + ": " + item.payamt.ToString("0.00") + " " + PayMentstr;
                                        }
                                    }
                                    TmpPrnEnd.sItemValue = PayMentstr;
                                }
                            }
                            else
                            {
                                TmpPrnEnd.sItemValue = "";
                            }
                            break;
                        case "会员付款明细":
                            if (TmpSaleMaster.SalePaywayDtos != null && TmpSaleMaster.SalePaywayDtos.Count > 0)
                            {
                                // Only payments whose payname contains 会员卡 add to this text, each
                                // as 储卡消费 and its amount, in reverse list order like 付款明细. Other
                                // payways and 抹零 entries add nothing.
                                var PayMentstr = "";
                                foreach (var item in TmpSaleMaster.SalePaywayDtos)
                                {
                                    if (item.payname == null)
                                    {
                                        item.payname = "";
                                    }
                                    else if (item.payname.Contains("会员卡"))
                                    {
                                        PayMentstr = "储卡消费: " + item.payamt.ToString("0.00") + " " + PayMentstr;
                                    }
                                }
                                TmpPrnEnd.sItemValue = PayMentstr;
                            }
                            else
                            {
                                TmpPrnEnd.sItemValue = "";
                            }
                            break;
                        case "总数量":
                            // Total quantity adds products and projects. TmpSaleProjectDtos is an
                            // empty list, not null, when the sale has no projects.
                            TmpPrnEnd.sItemValue = ((TmpSaleMaster.SaleProductDtos?.Sum(c => c.qty) ?? 0) + TmpSaleProjectDtos.Sum(c => c.qty)).ToString("0.00");
                            break;
                        case "总金额":
                            // 总金额 prints retailamt with two decimals. 原价 below prints the same
                            // field without a format.
                            TmpPrnEnd.sItemValue = TmpSaleMaster.retailamt.ToString("0.00");
                            break;
                        case "原价":
                            // Unlike 总金额, this value is printed without a fixed format.
                            TmpPrnEnd.sItemValue = TmpSaleMaster.retailamt.ToString();
                            break;
                        case "优惠":
                            // 优惠 and 折扣金额 are set only when above zero; otherwise the item keeps
                            // the value it already had.
                            if (TmpSaleMaster.preferentialamt > decimal.Zero)
                            {
                                // For example, a preferentialamt of 5 prints 5.00, while 0 leaves
                                // the value the template item already held.
                                TmpPrnEnd.sItemValue = TmpSaleMaster.preferentialamt.ToString("0.00");
                            }
                            break;
                        case "折扣金额":
                            if (TmpSaleMaster.discountamt > decimal.Zero)
                            {
                                TmpPrnEnd.sItemValue = TmpSaleMaster.discountamt.ToString("0.00");
                            }
                            break;
                        case "时间":
                            // An unset updatetime (the DateTime default) falls back to the
                            // creation time.
                            if (TmpSaleMaster.updatetime == default(DateTime))
                            {
                                TmpPrnEnd.sItemValue = TmpSaleMaster.createtime.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            else
                            {
                                TmpPrnEnd.sItemValue = TmpSaleMaster.updatetime.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            break;
                        case "备注":
                            // memo, and 支付单号 below, are copied as they are. A null value becomes
                            // an empty value in the blank check further down.
                            TmpPrnEnd.sItemValue = TmpSaleMaster.memo;
                            break;
                        case "支付单号":
                            TmpPrnEnd.sItemValue = TmpSaleMaster.BillWxTrade;
                            break;
                        case "票尾1":
                            if (PrnReceipt.PrnTabModelNameNew == "默认格式(不能修改)" || string.IsNullOrWhiteSpace(PrnReceipt.PrnTabModelNameNew))
                            {
                                // The default template always ends with 谢谢惠顾. A custom template
                                // uses PMETicketEndNote1, which may contain @ to split it into
                                // several lines.
                                TmpPrnEnd.sItemValue = "谢谢惠顾";
                            }
                            else
                            {
                                // PMETicketEndNote1 is used as it is. A blank note leaves the item
                                // empty, and the skip rule may then drop it.
                                TmpPrnEnd.sItemValue = PrnReceipt.PMETicketEndNote1;
                            }
                            break;
                        default:
                            break;
                    }
                    //判断是否是数值类型
                    if (TmpPrnEnd.iItemValueType == 1 && !string.IsNullOrWhiteSpace(TmpPrnEnd.sItemValue))
                    {
                        // Unlike the header, numeric footer items are formatted only when they
                        // already have text, so blank values never reach NumsFormatStr.
                        TmpPrnEnd.sItemValue = NumsFormatStr(TmpPrnEnd.iItemDigits.Value, TmpPrnEnd.sItemValue);
                        // A numeric value with content starts out marked as having data; the zero
                        // check below may turn that off again.
                        iTDataS = 1;
                    }

                    if (string.IsNullOrWhiteSpace(TmpPrnEnd.sItemValue))
                    {
                        iTDataS = 0;
                        TmpPrnEnd.sItemValue = "";
                    }
                    else
                    {
                        if (TmpPrnEnd.iItemValueType == 1)
                        {
                            decimal num;
                            // Numeric footer values that do not parse as a decimal, or that equal
                            // zero, are treated as empty, so a zero amount set up as numeric
                            // leaves no text of its own. 储卡余额 is exempt and still prints 0.00.
                            if (!decimal.TryParse(TmpPrnEnd.sItemValue, out num) || num == decimal.Zero)
                            {
                                if (TmpPrnEnd.sItemName != "储卡余额")
                                {
                                    iTDataS = 0;
                                }
                            }
                        }
                        else
                        {
                            iTDataS = 1;
                        }

                    }
                    TmpPrnEnd.sUserDefStr = TmpPrnEnd.sItemName;

                    // When PrnTotalAmt is not "1", the total amount prints no text, whether the
                    // item is named 总金额 or TotalAmt.
                    if (PrnReceipt.PrnTotalAmt != "1")
                    {
                        if (TmpPrnEnd.sItemName == "总金额" || TmpPrnEnd.sItemName == "TotalAmt")
                        {
                            sOutStr = "";
                        }
                        else
                        {
                            // For example, 应收 with value 88.00 and iItemNamePrnYN 1 gives
                            // 应收:88.00, and with 0 only 88.00 prints.
                            sOutStr = TmpPrnEnd.iItemNamePrnYN == 0 ? TmpPrnEnd.sItemValue : TmpPrnEnd.sUserDefStr + ":" + TmpPrnEnd.sItemValue;
                        }
                    }
                    else
                    {
                        sOutStr = TmpPrnEnd.iItemNamePrnYN == 0 ? TmpPrnEnd.sItemValue : TmpPrnEnd.sUserDefStr + ":" + TmpPrnEnd.sItemValue;
                    }

                    // Items with iPrnCurrentItem 0 get a value above but are never laid out or
                    // printed.
                    if (TmpPrnEnd.iPrnCurrentItem != 0)
                    {
                        if (iTICK == 1 && iTDataS == 0)
                        {
                            if (TmpPrnEnd.iAutoWordrap == 1 && bAutoOverWordYN == false)
                            {
                                continue;
                            }
                        }
                        TmpPrnEnd.iOverWidth = 2;
                        if (TmpPrnEnd.sItemName == "会员付款明细")//add 会员付款明细
                        {
                            // Member payment details are split on ";" rather than by width, so
                            // PrnItemWordCutAndLine is not used for this item.
                            lData = SplitStrBySpecItem(sOutStr, ";");
                        }
                        else
                        {
                            PrnItemWordCutAndLine(sOutStr, TmpPrnEnd.iItemWidth.Value, TmpPrnEnd.iOverWidth.Value, ref sweigthstr, ref icolumns);

                            // The same @ rule applies to 票尾 items, so a custom end note can span
                            // several lines.
                            if (!string.IsNullOrWhiteSpace(TmpPrnEnd.sItemName) &&
                                !string.IsNullOrWhiteSpace(TmpPrnEnd.sItemValue) &&
                                TmpPrnEnd.sItemName.Contains("票尾") &&
                                TmpPrnEnd.sItemValue.Contains("@"))
                            {
                                lData = TmpPrnEnd.sItemValue.Split(new string[] { "@" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            }
                            else
                            {
                                lData = SplitStrByLen(sweigthstr, TmpPrnEnd.iItemWidth.Value, TmpPrnEnd.iPrnAlign.Value);                 //(中间10字长度)
                            }
                        }
                        lines.Add(lData);
                        ni.Add(TmpPrnEnd.iItemWidth.Value);
                        // From here the footer row logic matches the header. Columns are collected
                        // until an item with iAutoWordrap 1, padded to the tallest column and
                        // joined line by line, and the line's settings come from the closing item.
                        if (TmpPrnEnd.iAutoWordrap == 1)
                        {
                            //计算最大行数
                            fmax = 1;
                            for (int i = 0; i < iTICK; i++)
                            {
                                if (lines[i].Count >= fmax)
                                {
                                    fmax = lines[i].Count;
                                }
                            }

                            //填充不足行数的格子
                            for (int i = 0; i < iTICK; i++)
                            {
                                fsb = lines[i].Count - fmax;
                                if (fsb < 0)
                                {
                                    for (int j = 0; j < 0 - fsb; j++)
                                    {
                                        lines[i].Add(StrSame.SubStringByCharRight(ni[i], " "));
                                    }
                                }
                            }

                            //按行合并格子，放到tDataS里面
                            for (int i = 0; i < fmax; i++)
                            {
                                FString = "";
                                for (int j = 0; j < iTICK; j++)
                                {
                                    FString += lines[j][i];
                                }
                                tDataS.Add(FString);

                                //此处生成所有小票明细行，这里根据最大行生成
                                PrnTicketInfo newPrnLine = new PrnTicketInfo();
                                newPrnLine.sPrnLineStr = FString;
                                newPrnLine.iUnderLine = 0;
                                newPrnLine.iPrnFontNo = TmpPrnEnd.iPrnFontNo.Value;
                                newPrnLine.iSolid = TmpPrnEnd.iSolid.Value;
                                newPrnLine.iHeigtTimes = TmpPrnEnd.iHeigtTimes.Value;
                                PrnTicketList.Add(newPrnLine);
                            }
                            //清空项目
                            iTICK = 0;
                            ni.Clear();
                            ti.Clear();
                            lines.Clear();
                        }

                        // Only items that pass the iPrnCurrentItem check and are not skipped reach
                        // this increment, so hidden items never take a column in the row.
                        iTICK++;
                    }
                }

                #endregion
            }
            catch (Exception err)
            {
                // Any failure is logged, and the lines built so far are returned instead of an
                // exception.
                SeviceLayer.Log4NetService.NotesToFile("生成PrnTicketList异常:" + err.Message);
            }
            // This code runs after the catch. Reprint and pre-print marks and the end logo are
            // still appended to whatever lines were built before the body stopped on an exception.
            // PrnWordWidth is parsed here outside the try, so a non-numeric width throws to the
            // caller.
            int Num1 = 0;
            int Num2 = 0;
            int Num3 = 0;
            // Num2 is the full line width in columns. Num1 and Num3 are the left dash counts for
            // the label line and the time line of each mark.
            Num2 = int.Parse(PrnReceipt.PrnWordWidth);
            // 12 columns are left for the mark text. The left dashes take half of the remainder
            // and the right side gets the rest, so an odd remainder goes to the right. Width 48
            // gives 18 dashes on each side; width 47 gives 17 on the left and 18 on the right.
            Num1 = Num2 - 12;
            Num1 = Num1 / 2;
            // 29 columns are set aside for the label and timestamp. Width 48 gives 9 dashes on the
            // left and 10 on the right.
            Num3 = int.Parse(PrnReceipt.PrnWordWidth) - 29;
            Num3 = Num3 / 2;
            if (PrnSendParam.TicketRePrint)//判断是否是重打印小票
            {
                PrnTicketInfo RePrintLine1 = new PrnTicketInfo();
                // For example, at width 40 Num1 is (40 - 12) / 2 = 14, so the line is 14 dashes,
                // the label, and 40 - 12 - 14 = 14 dashes.
                RePrintLine1.sPrnLineStr = string.Empty.SubStringByCharRight(Num1, "-") + "此单为重打单" + string.Empty.SubStringByCharRight(Num2 - 12 - Num1, "-");
                RePrintLine1.iUnderLine = 0;
                RePrintLine1.iPrnFontNo = 8;
                RePrintLine1.iSolid = 0;
                RePrintLine1.iHeigtTimes = 0;
                PrnTicketList.Add(RePrintLine1);

                PrnTicketInfo RePrintLine2 = new PrnTicketInfo();
                // TicketLanguage 英文小票 changes only this time line, to ReprintTime:. The dash
                // counts are still the ones computed for 29 columns, and the first reprint line
                // and both pre-print lines stay in Chinese.
                if (PrnReceipt.TicketLanguage != "英文小票")
                {
                    // For example, at width 40 Num3 is (40 - 29) / 2 = 5, so the label and current
                    // time get 5 dashes on the left and 40 - 29 - 5 = 6 on the right.
                    RePrintLine2.sPrnLineStr = string.Empty.SubStringByCharRight(Num3, "-") + "重打时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + string.Empty.SubStringByCharRight(Num2 - 29 - Num3, "-");
                }
                else
                {
                    RePrintLine2.sPrnLineStr = string.Empty.SubStringByCharRight(Num3, "-") + "ReprintTime:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + string.Empty.SubStringByCharRight(Num2 - 29 - Num3, "-");
                }
                RePrintLine2.iUnderLine = 0;
                RePrintLine2.iPrnFontNo = 8;
                RePrintLine2.iSolid = 0;
                RePrintLine2.iHeigtTimes = 0;
                PrnTicketList.Add(RePrintLine2);
            }

            if (PrnSendParam.TicketPrePrint)//判断是否是预打印小票
            {
                PrnTicketInfo PrePrintLine1 = new PrnTicketInfo();
                // The pre-print mark uses the same dash arithmetic as the reprint mark, so both
                // are placed the same way. When both flags are set, the reprint lines come first.
                PrePrintLine1.sPrnLineStr = string.Empty.SubStringByCharRight(Num1, "-") + "此单为预打单" + string.Empty.SubStringByCharRight(Num2 - 12 - Num1, "-");
                PrePrintLine1.iUnderLine = 0;
                PrePrintLine1.iPrnFontNo = 8;
                PrePrintLine1.iSolid = 0;
                PrePrintLine1.iHeigtTimes = 0;
                PrnTicketList.Add(PrePrintLine1);

                PrnTicketInfo PrePrintLine2 = new PrnTicketInfo();
                // The pre-print time line always uses the Chinese label and has no English
                // variant.
                PrePrintLine2.sPrnLineStr = string.Empty.SubStringByCharRight(Num3, "-") + "预打时间:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + string.Empty.SubStringByCharRight(Num2 - 29 - Num3, "-");
                PrePrintLine2.iUnderLine = 0;
                PrePrintLine2.iPrnFontNo = 8;
                PrePrintLine2.iSolid = 0;
                PrePrintLine2.iHeigtTimes = 0;
                PrnTicketList.Add(PrePrintLine2);
            }

            //尾部
            if (PrnReceipt.PrnTabModelNameNew != "默认格式(不能修改)" && !string.IsNullOrWhiteSpace(PrnReceipt.PrnTabModelNameNew) && !string.IsNullOrWhiteSpace(PrnReceipt.EndLogoUrl))
            {
                // The end logo comes last, after any reprint or pre-print marks.
                var oneLine = new PrnTicketInfo();
                oneLine.sPrnLogoPath = PrnReceipt.EndLogoUrl;
                // The end logo has the same fixed 100 by 100 size as the head logo and carries no
                // text.
                oneLine.imageheigth = 100;
                oneLine.imagewidth = 100;
                PrnTicketList.Add(oneLine);
            }

            // The list is in print order and may be partial when the body stopped on an exception.
            // The caller gets it in either case, unless a parse outside the try throws first.
            return PrnTicketList;
        }
    }
}
