/*
 * Builds the fixed default list of receipt print items for one area of a slip: the title block
 * (area 1), the per-line detail block (area 2) or the footer block (area 3). GetParamItemSetList
 * reads the printable character width from PrinterParamDto and sizes every item's iItemWidth from
 * it through GetItemLen, passing the preview flag along. In area 2 it also reads the PMH flags and
 * CommBusiness.OperationMode to decide which optional items go in. Each item is a new PrnItemSet,
 * appended in a fixed order, and the method returns a list holding only the requested area's
 * items.
 */
using System;
using System.Collections.Generic;
using Models.PrintModels;
using Models.DtoModels;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : ComBusinessLayer.IBaseBusiness.IPrnModelBusiness
    {
        #region 获取参数项目

        /// <summary>
        /// Returns the default item layout for the area named by iTmpAreaSort; the three if blocks
        /// test distinct values, so at most one runs, and any value other than 1, 2 or 3 returns an
        /// empty list. Widths are given as character counts derived from PrnReceipt.PrnWordWidth,
        /// and bPreviewFlag is passed to every GetItemLen call so preview and printed widths can
        /// differ. PrnSendParam is not read in this body.
        /// </summary>
        private List<PrnItemSet> GetParamItemSetList(PrinterParamDto PrnReceipt, int iTmpAreaSort, bool bPreviewFlag, PrnSendModelDto PrnSendParam)
        {
            // Collects the items in Add order; callers get them in exactly the sequence the blocks
            // below append them.
            List<PrnItemSet> PrnItemSetMain = new List<PrnItemSet>();
            PrnItemSet PrnItemSetTemp = new PrnItemSet();
            // Int32.Parse throws on a null or non-numeric PrnWordWidth, so a bad printer setting
            // fails here before any item is built. There is no lower bound, so a width under 18
            // leads to negative counts below (for example w - 18 in the detail area).
            int iPrnWordWidth = Int32.Parse(PrnReceipt.PrnWordWidth);
            #region 列头项目(标题)
            // Title area: shop name, machine and cashier on one line, bill number, open time, the
            // column header text and a dashed separator.
            if (iTmpAreaSort == 1)
            {
                // A fresh PrnItemSet is created before each item's fields are set. The list stores
                // references, so reusing one object would leave every entry pointing at the last
                // item's values.
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 1;
                PrnItemSetTemp.iPrnSortNo = 1;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "店名";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 0;
                PrnItemSetTemp.iPrnFontNo = 12;
                // iPrnFontNo is nullable; .Value is read right after it is set to 12, so it cannot
                // be null here. The width is the full line width at this font.
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 1;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 2;
                // Added first, so the shop name leads the title area in the returned list.
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 1;
                PrnItemSetTemp.iPrnSortNo = 2;
                PrnItemSetTemp.iAutoWordrap = 0;
                PrnItemSetTemp.sItemName = "机号";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                // The machine item takes a fixed 16 characters and the cashier item after it takes
                // iPrnWordWidth - 16, so the two together span one line; with a width of 32 that
                // is 16 + 16.
                PrnItemSetTemp.iItemWidth = GetItemLen(16, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 1;
                PrnItemSetTemp.iPrnSortNo = 3;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "收银员";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                // Complements the 16 characters used by the machine item; changing either count
                // without the other changes how much of the line the pair covers.
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth - 16, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 1;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 1;
                PrnItemSetTemp.iPrnSortNo = 4;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "单号";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 1;
                // Shares iPrnSortNo 4 with the bill number item above; within the returned list it
                // still follows it because entries keep Add order.
                PrnItemSetTemp.iPrnSortNo = 4;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "开单时间";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 1;
                PrnItemSetTemp.iPrnSortNo = 5;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "列表头";
                // The header text is built from three segments requested at lengths iPrnWordWidth
                // - 16, 8 and 8, which sum to the line width. With a width of 32 the segments are
                // 16, 8 and 8 characters. The output depends on
                // StringExtensions.SubStringByCharRight.
                PrnItemSetTemp.sItemValue = StringExtensions.SubStringByCharRight("项目/商品", (iPrnWordWidth - 16) , " ")
                    + StringExtensions.SubStringByCharRight("数量", 8, " ")
                    + StringExtensions.SubStringByCharRight("实售价", 8, " ");
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 0;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 2;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 1;
                PrnItemSetTemp.iPrnSortNo = 6;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "分隔线";
                // Separator value is built by SubStringByCharRight from "-" with "-" as the fill,
                // at a length of iPrnWordWidth, so it is as long as the header above.
                PrnItemSetTemp.sItemValue = StringExtensions.SubStringByCharRight("-", iPrnWordWidth, "-");
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 0;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 2;
                PrnItemSetMain.Add(PrnItemSetTemp);
            }
            #endregion

            #region 列表头(明细）
            // Detail area: one set of items per sold line, with name, quantity and actual price,
            // then optional room and servicer items, service name, original price and discount,
            // and billing time.
            if (iTmpAreaSort == 2)
            {
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 2;
                PrnItemSetTemp.iPrnSortNo = 1;
                PrnItemSetTemp.iAutoWordrap = 0;
                PrnItemSetTemp.sItemName = "品名";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 0;
                PrnItemSetTemp.iPrnFontNo = 8;
                // The name column is iPrnWordWidth - 18 characters, followed by quantity (6) and
                // price (10). With a width of 32 this gives 14 + 6 + 10 = 30 characters, not the
                // 16/8/8 split used by the title-area header text.
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth - 18, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 2;
                PrnItemSetTemp.iPrnSortNo = 2;
                PrnItemSetTemp.iAutoWordrap = 0;
                PrnItemSetTemp.sItemName = "数量";
                PrnItemSetTemp.sItemValue = "";
                // iItemValueType is 1 on the quantity and price-type items in this method and 0 on
                // the text items.
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 0;
                PrnItemSetTemp.iPrnFontNo = 8;
                // Quantity is a fixed 6-character column whatever the paper width, so on wider
                // paper only the name column grows.
                PrnItemSetTemp.iItemWidth = GetItemLen(6, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 1; 
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 2;
                PrnItemSetTemp.iPrnSortNo = 3;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "实售价";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 0;
                PrnItemSetTemp.iPrnFontNo = 8;
                // Price is a fixed 10-character column; with quantity this leaves iPrnWordWidth -
                // 18 for the name column, matching the name item above.
                PrnItemSetTemp.iItemWidth = GetItemLen(10, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 1;
                PrnItemSetMain.Add(PrnItemSetTemp);

                // The flag is compared as the exact string "1"; null, empty or any other text
                // skips both room-type items.
                if (PrnReceipt.PMHRoomName == "1")
                {
                    // ToString("d") gives the enum member's numeric value as a decimal string, so
                    // OperationMode must hold that number as text for the 美发 branch to be taken.
                    if (CommBusiness.OperationMode != OperationModeEnum.美发.ToString("d"))
                    {
                        PrnItemSetTemp = new PrnItemSet();
                        PrnItemSetTemp.iAreaSort = 2;
                        PrnItemSetTemp.iPrnSortNo = 4;
                        PrnItemSetTemp.iAutoWordrap = 1;
                        // The item name comes from the localized string for Constants.Main_Name,
                        // so the label printed can change with the language resources, not with
                        // this code.
                        PrnItemSetTemp.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_Name, "");
                        PrnItemSetTemp.sItemValue = "";
                        PrnItemSetTemp.iItemValueType = 0;
                        PrnItemSetTemp.iItemNamePrnYN = 1;
                        PrnItemSetTemp.iPrnFontNo = 8;
                        PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                        PrnItemSetTemp.iSolid = 0;
                        PrnItemSetTemp.iOverWidth = 2;
                        PrnItemSetTemp.iPrnAlign = 0;
                        PrnItemSetMain.Add(PrnItemSetTemp);
                    }
                    else
                    {
                        // In the 美发 operation mode the same slot (sort 4) is filled by a fixed 手牌号
                        // item instead of the localized one.
                        PrnItemSetTemp = new PrnItemSet();
                        PrnItemSetTemp.iAreaSort = 2;
                        PrnItemSetTemp.iPrnSortNo = 4;
                        PrnItemSetTemp.iAutoWordrap = 1;
                        PrnItemSetTemp.sItemName = "手牌号";
                        PrnItemSetTemp.sItemValue = "";
                        PrnItemSetTemp.iItemValueType = 0;
                        PrnItemSetTemp.iItemNamePrnYN = 1;
                        PrnItemSetTemp.iPrnFontNo = 8;
                        PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                        PrnItemSetTemp.iSolid = 0;
                        PrnItemSetTemp.iOverWidth = 2;
                        PrnItemSetTemp.iPrnAlign = 0;
                        PrnItemSetMain.Add(PrnItemSetTemp);
                    }
                }
                // Optional servicer name item, again added only when the flag is exactly "1"; its
                // label comes from Constants.Main_ServiceName.
                if (PrnReceipt.PMHServicerName == "1")
                {
                    PrnItemSetTemp = new PrnItemSet();
                    PrnItemSetTemp.iAreaSort = 2;
                    PrnItemSetTemp.iPrnSortNo = 5;
                    PrnItemSetTemp.iAutoWordrap = 1;
                    PrnItemSetTemp.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName, "");
                    PrnItemSetTemp.sItemValue = "";
                    PrnItemSetTemp.iItemValueType = 0;
                    PrnItemSetTemp.iItemNamePrnYN = 1;
                    PrnItemSetTemp.iPrnFontNo = 8;
                    PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                    PrnItemSetTemp.iSolid = 0;
                    PrnItemSetTemp.iOverWidth = 2;
                    PrnItemSetTemp.iPrnAlign = 0;
                    PrnItemSetMain.Add(PrnItemSetTemp);
                }

                // Added unconditionally, so at least one item with iPrnSortNo 5 exists in the
                // detail area. Up to three sort-5 items (servicer name, this one, servicer code)
                // can appear, in the order they are added here.
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 2;
                PrnItemSetTemp.iPrnSortNo = 5;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_PrnServiceName, "");
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);

                // Optional servicer code item, gated on PMHServicerCode being exactly "1" and
                // placed after the unconditional service name item.
                if (PrnReceipt.PMHServicerCode == "1")
                {
                    PrnItemSetTemp = new PrnItemSet();
                    PrnItemSetTemp.iAreaSort = 2;
                    PrnItemSetTemp.iPrnSortNo = 5;
                    PrnItemSetTemp.iAutoWordrap = 1;
                    PrnItemSetTemp.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_PrnServiceCode, "");
                    PrnItemSetTemp.sItemValue = "";
                    PrnItemSetTemp.iItemValueType = 0;
                    PrnItemSetTemp.iItemNamePrnYN = 1;
                    PrnItemSetTemp.iPrnFontNo = 8;
                    PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                    PrnItemSetTemp.iSolid = 0; 
                    PrnItemSetTemp.iOverWidth = 2;
                    PrnItemSetTemp.iPrnAlign = 0;
                    PrnItemSetMain.Add(PrnItemSetTemp);
                }

                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 2;
                PrnItemSetTemp.iPrnSortNo = 6;
                PrnItemSetTemp.iAutoWordrap = 0;
                PrnItemSetTemp.sItemName = "原价";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                // Original price takes 16 characters and the discount item after it takes
                // iPrnWordWidth - 16, the same line split as the machine and cashier pair.
                PrnItemSetTemp.iItemWidth = GetItemLen(16, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 2;
                PrnItemSetTemp.iPrnSortNo = 7;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "折扣";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                // Completes the 16 + (w - 16) pair with the original price item above; with a
                // width of 32 both are 16 characters.
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth - 16, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 1;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 2;
                PrnItemSetTemp.iPrnSortNo = 8;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "计费时间";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                // Billing time uses font number 12, and its width is computed at that font, so it
                // may fit fewer characters than the font 8 items at the same iPrnWordWidth.
                PrnItemSetTemp.iPrnFontNo = 12;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag) ;
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
            }
            #endregion

            #region 票尾项目
            // Footer area: separator, totals, discounts, amount due, payment detail, change,
            // member card data, payment number, tag number, time, remark and the closing footer
            // text.
            if (iTmpAreaSort == 3 )
            {
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 1;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "分隔线";
                // Same full-width dashed separator as the title area, opening the footer.
                PrnItemSetTemp.sItemValue = StringExtensions.SubStringByCharRight("-", iPrnWordWidth, "-");
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 0;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 2;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 2;
                PrnItemSetTemp.iAutoWordrap = 0;
                PrnItemSetTemp.sItemName = "总数量";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                // Total quantity takes 16 characters and total amount takes iPrnWordWidth - 16, so
                // the two totals share one line.
                PrnItemSetTemp.iItemWidth = GetItemLen(16, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 3;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "总金额";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                // The other half of the totals pair; with a width of 40 this is 24 characters
                // after the 16 taken by total quantity.
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth-16, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);

                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 4;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "优惠";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                // The discount item is the only footer item besides the closing text that uses
                // font 12 and iSolid 1; its width is computed at font 12.
                PrnItemSetTemp.iPrnFontNo = 12;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 1;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);

                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 5;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "折扣金额";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);

                // Amount due follows the discount and discount amount items; all three are value
                // type 1 at full line width.
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 6;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "应收";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 7;
                PrnItemSetTemp.iAutoWordrap = 1;
                // Payment detail has iItemNamePrnYN 0 and value type 0, like the other items in
                // this method that use 0 there, such as the separators and header text.
                PrnItemSetTemp.sItemName = "付款明细";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 0;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                // Sort number jumps from 7 to 9 here; the returned order is still the Add order.
                PrnItemSetTemp.iPrnSortNo = 9;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "找零";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 1;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                // The font is passed as the literal 8 rather than iPrnFontNo.Value, so changing
                // iPrnFontNo on this item alone would not change its computed width.
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth - 16, 8, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);

                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 10;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "会员卡号";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                // The member card number, name, phone, card store and card balance items also pass
                // the literal font 8 to GetItemLen, with the same effect on later font changes.
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, 8, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 11;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "会员姓名";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, 8, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                // Member phone shares iPrnSortNo 11 with member name and is added right after it.
                PrnItemSetTemp.iPrnSortNo = 11;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "会员电话";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, 8, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 12;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "开卡门店";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, 8, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 13;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "储卡余额";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, 8, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 14;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "支付单号";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 15;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "手牌号";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 16;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "时间";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                // Sort number skips 17; remark is the last item before the closing footer text.
                PrnItemSetTemp.iPrnSortNo = 18;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "备注";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 1;
                PrnItemSetTemp.iPrnFontNo = 8;
                PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                PrnItemSetTemp.iSolid = 0;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 0;
                PrnItemSetMain.Add(PrnItemSetTemp);

                // The closing footer text is a large (font 12), iSolid 1 item with iPrnAlign 2,
                // like the shop name that opens the title area.
                PrnItemSetTemp = new PrnItemSet();
                PrnItemSetTemp.iAreaSort = 3;
                PrnItemSetTemp.iPrnSortNo = 19;
                PrnItemSetTemp.iAutoWordrap = 1;
                PrnItemSetTemp.sItemName = "票尾1";
                PrnItemSetTemp.sItemValue = "";
                PrnItemSetTemp.iItemValueType = 0;
                PrnItemSetTemp.iItemNamePrnYN = 0;
                PrnItemSetTemp.iPrnFontNo = 12;
                // Preview uses the full width from GetItemLen; for printing, 8 is subtracted from
                // the same result, so with a GetItemLen result of X the printed item gets X - 8.
                if (bPreviewFlag)
                    PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag);
                else
                    PrnItemSetTemp.iItemWidth = GetItemLen(iPrnWordWidth, PrnItemSetTemp.iPrnFontNo.Value, bPreviewFlag) - 8;
                PrnItemSetTemp.iSolid = 1;
                PrnItemSetTemp.iOverWidth = 2;
                PrnItemSetTemp.iPrnAlign = 2;
                PrnItemSetMain.Add(PrnItemSetTemp);
            }
            #endregion

            // Returns the list for the one area requested; for an unmatched iTmpAreaSort it is
            // empty, not null.
            return PrnItemSetMain;
        }
        #endregion
    }
}
