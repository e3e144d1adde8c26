/*
 * Produces the layout rows, as PrnItemSet objects, for one area of a printed slip chosen by an
 * area number: area 1 is the heading block, area 2 the column definitions for an item line, and
 * area 3 the closing block. Optional texts are found by walking the receipt DTO's properties
 * through reflection and matching property names, so such a text appears only if the DTO type has
 * that property and its value is not null. Each row's width comes from GetItemLen, given a
 * character count derived from the receipt's PrnWordWidth, a font number and the preview flag. In
 * areas 1 and 3 a running counter assigns print order numbers, so a skipped optional row uses up
 * no number.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using Models.PrintModels;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// Returns the rows for the area given by iTmpAreaSort. A value other than 1, 2 or 3
        /// matches none of the blocks below and yields an empty list. bPreviewFlag is only passed
        /// on to GetItemLen, and PrnReceipt supplies both the slip width and the optional texts.
        /// </summary>
        private List<PrnItemSet> GetLDParamItemSetList(PrinterParamDto PrnReceipt, Int32 iTmpAreaSort, Boolean bPreviewFlag, PrnSendModelDto PrnSendParam)
        {
            List<PrnItemSet> prnItemSetList = new List<PrnItemSet>();
            PrnItemSet prnItemSet = new PrnItemSet();
            // PrnWordWidth holds the slip width in characters as a string. int.Parse throws if it
            // is null, not a whole number or out of Int32 range, and it runs before any area
            // check, so a bad value fails the call for every area. Every width and column split
            // below is derived from this number.
            var Width80Print = int.Parse(PrnReceipt.PrnWordWidth);
            // Properties of PrnReceipt's runtime type, so properties declared on a derived type
            // are included. The loops below emit rows in the order these come back, and
            // GetProperties does not promise a fixed order, so the sort numbers follow that order
            // rather than the order of the switch cases.
            var propertyInfos = PrnReceipt.GetType().GetProperties();
            // Area 1, the heading: an optional title, the store name with a fixed slip label, and
            // up to three head notes. Fixed rows follow for tag number, order taker, order time,
            // the column header and a separator.
            if(iTmpAreaSort == 1)
            {
                // Running print order number for area 1. Each emitted row takes the current value
                // and then increments it, so the fixed rows after the loop continue from wherever
                // the optional rows stopped. Example: if only the store name and one head note are
                // present, those add three rows numbered 1 to 3, and the tag number row gets 4.
                var tmpNo = 1;
                foreach(var itemProp in propertyInfos)
                {
                    var tmpValue = itemProp.GetValue(PrnReceipt, null);
                    var tmpName = itemProp.Name.Substring(3);
                    // Rows are chosen by the exact property name. A renamed DTO property therefore
                    // matches no case and its row disappears without error, and every other
                    // property falls to default and emits nothing.
                    switch (itemProp.Name)
                    {
                        case "PMHTicketTitle":
                            string tmpPMHTicketTitle = PrnReceipt.PMHTicketTitle;
                            // Only null skips the title; an empty or whitespace string still
                            // produces a row carrying that value. continue moves the foreach on to
                            // the next property without touching tmpNo, so no number is used up.
                            if (tmpPMHTicketTitle == null)
                            {
                                continue;
                            }
                            prnItemSet = new PrnItemSet();
                            prnItemSet.iAreaSort = 1;
                            prnItemSet.iPrnSortNo = tmpNo;
                            prnItemSet.iAutoWordrap = 1;
                            prnItemSet.sItemName = "抬头";
                            prnItemSet.sItemValue = "";
                            prnItemSet.iItemValueType = 0;
                            prnItemSet.iItemNamePrnYN = 0;
                            prnItemSet.iPrnFontNo = 16;
                            // Heading texts use the full slip width with font 16, iSolid 1,
                            // iOverWidth 2 and iPrnAlign 2. The same settings are repeated for the
                            // store name, the slip label and each head note, so a change to the
                            // heading style has to be made in every one of those cases.
                            prnItemSet.iItemWidth = GetItemLen(Width80Print, 16, bPreviewFlag);
                            prnItemSet.iSolid = 1;
                            prnItemSet.iOverWidth = 2;
                            prnItemSet.iPrnAlign = 2;
                            prnItemSet.sItemValue = PrnReceipt.PMHTicketTitle;
                            tmpNo++;
                            prnItemSetList.Add(prnItemSet);
                            break;
                        // Unlike the title and notes, the store name has no null check. Whenever
                        // the DTO type has this property, the case emits two rows, the store name
                        // and a fixed slip label, and advances tmpNo by two.
                        case "PMHStoreName":
                            prnItemSet = new PrnItemSet();
                            prnItemSet.iAreaSort = 1;
                            prnItemSet.iPrnSortNo = tmpNo;
                            prnItemSet.iAutoWordrap = 1;
                            prnItemSet.sItemName = "店名";
                            prnItemSet.sItemValue = "";
                            prnItemSet.iItemValueType = 0;
                            prnItemSet.iItemNamePrnYN = 0;
                            prnItemSet.iPrnFontNo = 16;
                            prnItemSet.iItemWidth = GetItemLen(Width80Print, 16, bPreviewFlag);
                            prnItemSet.iSolid = 1;
                            prnItemSet.iOverWidth = 2;
                            prnItemSet.iPrnAlign = 2;
                            // A null, empty or whitespace-only PMHStoreName falls back to the name
                            // held in CommBusiness.systemParam.StoreInfo, so a blank receipt
                            // setting is replaced rather than printed.
                            prnItemSet.sItemValue = string.IsNullOrWhiteSpace(PrnReceipt.PMHStoreName) ? CommBusiness.systemParam.StoreInfo.name : PrnReceipt.PMHStoreName;
                            tmpNo++;
                            prnItemSetList.Add(prnItemSet);
                            // Second row of this case: the fixed label 出品单, printed in the same
                            // heading style directly after the store name.
                            prnItemSet = new PrnItemSet();
                            prnItemSet.iAreaSort = 1;
                            prnItemSet.iPrnSortNo = tmpNo;
                            prnItemSet.iAutoWordrap = 1;
                            prnItemSet.sItemName = "出品单";
                            prnItemSet.sItemValue = "";
                            prnItemSet.iItemValueType = 0;
                            prnItemSet.iItemNamePrnYN = 0;
                            prnItemSet.iPrnFontNo = 16;
                            prnItemSet.iItemWidth = GetItemLen(Width80Print, 16, bPreviewFlag);
                            prnItemSet.iSolid = 1;
                            prnItemSet.iOverWidth = 2;
                            prnItemSet.iPrnAlign = 2;
                            prnItemSet.sItemValue = "出品单";
                            tmpNo++;
                            prnItemSetList.Add(prnItemSet);
                            break;
                        case "PMHTicketHeadNote1":
                            string tmpPMHTicketHeadNote1 = PrnReceipt.PMHTicketHeadNote1;
                            // Head note 1 follows the title's rule: null skips the row without
                            // consuming a number, and any other string, even an empty one, is
                            // printed.
                            if (tmpPMHTicketHeadNote1 == null)
                            {
                                continue;
                            }
                            prnItemSet = new PrnItemSet();
                            prnItemSet.iAreaSort = 1;
                            prnItemSet.iPrnSortNo = tmpNo;
                            prnItemSet.iAutoWordrap = 1;
                            prnItemSet.sItemName = "票头1";
                            prnItemSet.sItemValue = "";
                            prnItemSet.iItemValueType = 0;
                            prnItemSet.iItemNamePrnYN = 0;
                            prnItemSet.iPrnFontNo = 16;
                            prnItemSet.iItemWidth = GetItemLen(Width80Print, 16, bPreviewFlag);
                            prnItemSet.iSolid = 1;
                            prnItemSet.iOverWidth = 2;
                            prnItemSet.iPrnAlign = 2;
                            prnItemSet.sItemValue = PrnReceipt.PMHTicketHeadNote1;
                            tmpNo++;
                            prnItemSetList.Add(prnItemSet);
                            break;
                        case "PMHTicketHeadNote2":
                            // Head notes 2 and 3 repeat the same null rule and settings; the three
                            // note cases differ only in the property read and the row name.
                            string sPMHTicketHeadNote2 = PrnReceipt.PMHTicketHeadNote2;
                            if (sPMHTicketHeadNote2 == null)
                            {
                                continue;
                            }
                            prnItemSet = new PrnItemSet();
                            prnItemSet.iAreaSort = 1;
                            prnItemSet.iPrnSortNo = tmpNo;
                            prnItemSet.iAutoWordrap = 1;
                            prnItemSet.sItemName = "票头2";
                            prnItemSet.sItemValue = "";
                            prnItemSet.iItemValueType = 0;
                            prnItemSet.iItemNamePrnYN = 0;
                            prnItemSet.iPrnFontNo = 16;
                            prnItemSet.iItemWidth = GetItemLen(Width80Print, 16, bPreviewFlag);
                            prnItemSet.iSolid = 1;
                            prnItemSet.iOverWidth = 2;
                            prnItemSet.iPrnAlign = 2;
                            prnItemSet.sItemValue = PrnReceipt.PMHTicketHeadNote2;
                            tmpNo++;
                            prnItemSetList.Add(prnItemSet);
                            break;
                        case "PMHTicketHeadNote3":
                            string sPMHTicketHeadNote3 = PrnReceipt.PMHTicketHeadNote3;
                            if (sPMHTicketHeadNote3 == null)
                            {
                                continue;
                            }
                            prnItemSet = new PrnItemSet();
                            prnItemSet.iAreaSort = 1;
                            prnItemSet.iPrnSortNo = tmpNo;
                            prnItemSet.iAutoWordrap = 1;
                            prnItemSet.sItemName = "票头3";
                            prnItemSet.sItemValue = "";
                            prnItemSet.iItemValueType = 0;
                            prnItemSet.iItemNamePrnYN = 0;
                            prnItemSet.iPrnFontNo = 16;
                            prnItemSet.iItemWidth = GetItemLen(Width80Print, 16, bPreviewFlag);
                            prnItemSet.iSolid = 1;
                            prnItemSet.iOverWidth = 2;
                            prnItemSet.iPrnAlign = 2;
                            prnItemSet.sItemValue = PrnReceipt.PMHTicketHeadNote3;
                            tmpNo++;
                            prnItemSetList.Add(prnItemSet);
                            break;
                        default:
                            break;
                    }
                }
                // These fixed rows are always added in area 1, whatever the optional texts were,
                // and their sItemValue is left empty here. Unlike the heading rows they set
                // iItemNamePrnYN to 1, iSolid to 0 and iPrnAlign to 0.
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = tmpNo;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "手牌号";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 10;
                // The width is computed from the font just assigned, read back through the
                // nullable iPrnFontNo, so changing the font number alone also resizes the row. The
                // tag number row uses font 10; the order taker and order time rows use font 8.
                prnItemSet.iItemWidth = GetItemLen(Width80Print, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                prnItemSetList.Add(prnItemSet);
                tmpNo++;
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = tmpNo;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "下单员";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(Width80Print, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                prnItemSetList.Add(prnItemSet);
                tmpNo++;
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = tmpNo;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "下单时间";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(Width80Print, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                prnItemSetList.Add(prnItemSet);
                tmpNo++;
                // Column header row. Unlike the rows above, its text is built here and
                // iItemNamePrnYN is 0.
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = tmpNo;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "列表头";
                // The three captions get SubStringByCharRight widths of Width80Print - 16, 8 and
                // 8, which add up to the full slip width; for a 48 character slip that is 32, 8
                // and 8. The first width is positive only when Width80Print is greater than 16.
                prnItemSet.sItemValue = "项目/商品".SubStringByCharRight(Width80Print - 16, " ") + "数量".SubStringByCharRight(8, " ") + "价格".SubStringByCharRight(8, " ");
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(Width80Print, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                prnItemSetList.Add(prnItemSet);
                tmpNo++;
                // Separator closing the heading. The dash string is requested at the full slip
                // width, and this is the last row of area 1, so tmpNo is not advanced after it.
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = tmpNo;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "分隔线";
                prnItemSet.sItemValue = "-".SubStringByCharRight(Width80Print, "-");
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(Width80Print, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                prnItemSetList.Add(prnItemSet);
            }
            // Area 2, the column definitions for one item line. Sort numbers are fixed at 1 to 5
            // rather than counted, because none of these rows is optional.
            if (iTmpAreaSort == 2)
            {
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 1;
                prnItemSet.iAutoWordrap = 0;
                prnItemSet.sItemName = "品名";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 16;
                // Item name column at Width80Print - 18, with iAutoWordrap 0 like the quantity
                // column after it. Name, quantity (6) and price (10) together take Width80Print -
                // 2 characters, for example 30 + 6 + 10 = 46 on a 48 character slip.
                prnItemSet.iItemWidth = GetItemLen(Width80Print - 18, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                prnItemSetList.Add(prnItemSet);
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 2;
                prnItemSet.iAutoWordrap = 0;
                prnItemSet.sItemName = "数量";
                prnItemSet.sItemValue = "";
                // Quantity and price set iItemValueType and iPrnAlign to 1, where the text columns
                // use 0 for both. Their widths are the literals 6 and 10, so unlike the name
                // column they do not change with the slip width.
                prnItemSet.iItemValueType = 1;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 16;
                prnItemSet.iItemWidth = GetItemLen(6, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 1;
                prnItemSetList.Add(prnItemSet);
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 3;
                // Price is the first row of area 2 with iAutoWordrap 1; the flavor and technician
                // rows after it also use 1.
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "价格";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 1;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 16;
                prnItemSet.iItemWidth = GetItemLen(10, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 1;
                prnItemSetList.Add(prnItemSet);
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 4;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "口味";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 16;
                // The flavor row shares the item name's Width80Print - 18 width and left settings,
                // but wraps.
                prnItemSet.iItemWidth = GetItemLen(Width80Print - 18, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                prnItemSetList.Add(prnItemSet);
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 5;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "技师";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 16;
                // The technician row is the only one in area 2 with iItemNamePrnYN 1. It is sized
                // at Width80Print - 16, two characters wider than the name and flavor rows.
                prnItemSet.iItemWidth = GetItemLen(Width80Print - 16, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                prnItemSetList.Add(prnItemSet);
            }
            // Area 3, the closing block: a separator, the total, then up to three end notes.
            if (iTmpAreaSort == 3)
            {
                // Counter for area 3, starting at 1. It is advanced after the separator and again
                // after the total, so it is 3 when the end note scan begins.
                int tmpNo = 1;
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 3;
                prnItemSet.iPrnSortNo = 1;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "分隔线";
                prnItemSet.sItemValue = "-".SubStringByCharRight(Width80Print, "-");
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(Width80Print, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                prnItemSetList.Add(prnItemSet);
                tmpNo++;
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 3;
                // Total row: font 8, iItemValueType 1 and iItemNamePrnYN 1, sized at Width80Print
                // - 16, with its value left empty here.
                prnItemSet.iPrnSortNo = 3;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "合计";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 1;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(Width80Print - 16, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                prnItemSetList.Add(prnItemSet);
                tmpNo++;
                // Same reflection scan as in area 1, now matching only the end note properties. If
                // all three are present and come back in the order of the cases, they get sort
                // numbers 3, 4 and 5.
                foreach (var itemProp in propertyInfos)
                {
                    var tmpValue = itemProp.GetValue(PrnReceipt, null);
                    var tmpName = itemProp.Name.Substring(3);
                    switch (itemProp.Name)
                    {
                        case "PMETicketEndNote1":
                            string sPMETicketEndNote1 = PrnReceipt.PMETicketEndNote1;
                            // End notes follow the head note rule: null skips the row and leaves
                            // tmpNo unchanged, and any other string is printed. They use font 12
                            // with iSolid 1 and iPrnAlign 2 at full width.
                            if (sPMETicketEndNote1 == null)
                            {
                                continue;
                            }
                            prnItemSet = new PrnItemSet();
                            prnItemSet.iAreaSort = 3;
                            prnItemSet.iPrnSortNo = tmpNo;
                            prnItemSet.iAutoWordrap = 1;
                            prnItemSet.sItemName = "票尾1";
                            prnItemSet.sItemValue = "";
                            prnItemSet.iItemValueType = 0;
                            prnItemSet.iItemNamePrnYN = 0;
                            prnItemSet.iPrnFontNo = 12;
                            prnItemSet.iItemWidth = GetItemLen(Width80Print, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                            prnItemSet.iSolid = 1;
                            prnItemSet.iOverWidth = 2;
                            prnItemSet.iPrnAlign = 2;
                            prnItemSet.sItemValue = PrnReceipt.PMETicketEndNote1;
                            tmpNo++;
                            prnItemSetList.Add(prnItemSet);
                            break;
                        case "PMETicketEndNote2":
                            // End notes 2 and 3 repeat the same null rule and settings; only the
                            // property read and sItemName differ.
                            string sPMETicketEndNote2 = PrnReceipt.PMETicketEndNote2;
                            if (sPMETicketEndNote2 == null)
                            {
                                continue;
                            }
                            prnItemSet = new PrnItemSet();
                            prnItemSet.iAreaSort = 3;
                            prnItemSet.iPrnSortNo = tmpNo;
                            prnItemSet.iAutoWordrap = 1;
                            prnItemSet.sItemName = "票头2";
                            prnItemSet.sItemValue = "";
                            prnItemSet.iItemValueType = 0;
                            prnItemSet.iItemNamePrnYN = 0;
                            prnItemSet.iPrnFontNo = 12;
                            prnItemSet.iItemWidth = GetItemLen(Width80Print, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                            prnItemSet.iSolid = 1;
                            prnItemSet.iOverWidth = 2;
                            prnItemSet.iPrnAlign = 2;
                            prnItemSet.sItemValue = PrnReceipt.PMETicketEndNote2;
                            tmpNo++;
                            prnItemSetList.Add(prnItemSet);
                            break;
                        case "PMETicketEndNote3":
                            string sPMETicketEndNote3 = PrnReceipt.PMETicketEndNote3;
                            if (sPMETicketEndNote3 == null)
                            {
                                continue;
                            }
                            prnItemSet = new PrnItemSet();
                            prnItemSet.iAreaSort = 3;
                            prnItemSet.iPrnSortNo = tmpNo;
                            prnItemSet.iAutoWordrap = 1;
                            prnItemSet.sItemName = "票尾3";
                            prnItemSet.sItemValue = "";
                            prnItemSet.iItemValueType = 0;
                            prnItemSet.iItemNamePrnYN = 0;
                            prnItemSet.iPrnFontNo = 12;
                            prnItemSet.iItemWidth = GetItemLen(Width80Print, prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                            prnItemSet.iSolid = 1;
                            prnItemSet.iOverWidth = 2;
                            prnItemSet.iPrnAlign = 2;
                            prnItemSet.sItemValue = PrnReceipt.PMETicketEndNote3;
                            tmpNo++;
                            prnItemSetList.Add(prnItemSet);
                            break;
                        default:
                            break;
                    }
                }
            }
            // Only the rows of the requested area are returned, so building a whole slip takes one
            // call per area number. The list is created anew on each call and is empty for an
            // unknown area.
            return prnItemSetList;
        }
    }
}
