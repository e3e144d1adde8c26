/*
 * Builds the print-layout rows for two slips, a per-technician project summary and an order slip,
 * one area at a time. The caller passes an area number and gets a new list of PrnItemSet rows,
 * each with its area, sort number, font, alignment, flags and a width from GetItemLen. The summary
 * finds optional titles and notes on PrinterParamDto by reflection and numbers those rows with a
 * running counter. The order slip uses fixed sort numbers and reads shared CommBusiness state.
 * Area 1 column labels are padded to the area 2 column widths, so the two areas change together.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Models.PrintModels;
using Models.DtoModels;
using ComBusinessLayer.IBaseBusiness;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 打印模板Business
    /// </summary>
    public partial class PrnModelBusiness : IPrnModelBusiness
    {

        /// <summary>
        /// Builds the layout rows of the per-technician project summary for one area: 1 for the
        /// header, 2 for one detail line's columns and 3 for the footer. The area blocks are
        /// independent, so any other iTmpAreaSort returns an empty list.
        /// </summary>
        private List<PrnItemSet> GetCommissionLDParamItemSetList(PrinterParamDto PrnReceipt, int iTmpAreaSort, bool bPreviewFlag, PrnSendModelDto PrnSendParam)
        {
            List<PrnItemSet> tmpPrnSetLsit = new List<PrnItemSet>();
            // Every row below replaces this variable with a new PrnItemSet before filling it, so
            // each list entry is a distinct object; filling one shared instance would leave every
            // entry holding the last row's values.
            PrnItemSet tmpPrnSetItem = new PrnItemSet();
            // PrnWordWidth must be an integer string. int.Parse throws on null or non-numeric text
            // before any area is checked, even for an unknown iTmpAreaSort.
            int prnlen = int.Parse(PrnReceipt.PrnWordWidth);
            Type type = PrnReceipt.GetType();
            // GetProperties with no arguments returns public properties only, so a non-public
            // member with one of the matched names never produces a row. The same array serves
            // both the header loop and the footer loop.
            PropertyInfo[] PropertyList = type.GetProperties();
            if (iTmpAreaSort == 1)
            {
                // iNum is the next free sort number for area 1. It rises only when a row is
                // actually added, so a missing optional row leaves no gap in the numbering.
                int iNum = 1;
                // Header rows are numbered in the order GetProperties enumerates PrinterParamDto's
                // properties, not in the order of the cases below. Each case matches a property
                // name as an exact string, so renaming one of those properties drops its row
                // without any error.
                foreach (PropertyInfo prp in PropertyList)
                {                 
                    object obj0 = prp.GetValue(PrnReceipt, null);
                    string strName0 = prp.Name.Substring(3);
                    // Properties whose names match no case add nothing; only the title, the store
                    // name and the three head notes are looked for in this pass.
                    switch (prp.Name)
                    {
                        case "PMHTicketTitle":
                            // Only a null title is skipped. An empty or blank title still adds a
                            // row, unlike the store name, which treats blank text as missing.
                            if (PrnReceipt.PMHTicketTitle != null)
                            {
                                // Title row: font 16, iSolid 1, alignment 2 and the full prnlen
                                // width. The store name, summary title and head note rows repeat
                                // these same settings.
                                tmpPrnSetItem = new PrnItemSet();
                                tmpPrnSetItem.iAreaSort = 1;
                                tmpPrnSetItem.iPrnSortNo = iNum;
                                tmpPrnSetItem.iAutoWordrap = 1;
                                tmpPrnSetItem.sItemName = "抬头";
                                tmpPrnSetItem.sItemValue = "";
                                tmpPrnSetItem.iItemValueType = 0;
                                tmpPrnSetItem.iItemNamePrnYN = 0;
                                tmpPrnSetItem.iPrnFontNo = 16;
                                // The font number 16 is passed to GetItemLen as a literal, so
                                // changing iPrnFontNo on this row alone leaves the width computed
                                // for font 16.
                                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, 16, bPreviewFlag);
                                tmpPrnSetItem.iSolid = 1;
                                tmpPrnSetItem.iOverWidth = 2;
                                tmpPrnSetItem.iPrnAlign = 2;
                                // The real value is assigned last and replaces the empty string
                                // set a few lines above.
                                tmpPrnSetItem.sItemValue = PrnReceipt.PMHTicketTitle.ToString();
                                iNum++;
                                tmpPrnSetLsit.Add(tmpPrnSetItem);
                            }
                            break;
                        case "PMHStoreName":
                            tmpPrnSetItem = new PrnItemSet();
                            tmpPrnSetItem.iAreaSort = 1;
                            tmpPrnSetItem.iPrnSortNo = iNum;
                            tmpPrnSetItem.iAutoWordrap = 1;
                            tmpPrnSetItem.sItemName = "店名";
                            tmpPrnSetItem.sItemValue = "";
                            tmpPrnSetItem.iItemValueType = 0;
                            tmpPrnSetItem.iItemNamePrnYN = 0;
                            tmpPrnSetItem.iPrnFontNo = 16;
                            tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, 16, bPreviewFlag);
                            tmpPrnSetItem.iSolid = 1;
                            tmpPrnSetItem.iOverWidth = 2;
                            tmpPrnSetItem.iPrnAlign = 2;
                            // A null, empty or whitespace store name falls back to the configured
                            // store name, so this row is added on every call for area 1.
                            tmpPrnSetItem.sItemValue = string.IsNullOrWhiteSpace(PrnReceipt.PMHStoreName) ? CommBusiness.systemParam.StoreInfo.name : PrnReceipt.PMHStoreName;
                            iNum++;
                            tmpPrnSetLsit.Add(tmpPrnSetItem);
                            // The 项目汇总单 title row is added only in this case. It therefore always
                            // follows the store name row, wherever that property falls in the
                            // enumeration, and is printed whenever the store name is.
                            tmpPrnSetItem = new PrnItemSet();
                            tmpPrnSetItem.iAreaSort = 1;
                            tmpPrnSetItem.iPrnSortNo = iNum;
                            tmpPrnSetItem.iAutoWordrap = 1;
                            tmpPrnSetItem.sItemName = "项目汇总单";
                            tmpPrnSetItem.sItemValue = "";
                            tmpPrnSetItem.iItemValueType = 0;
                            tmpPrnSetItem.iItemNamePrnYN = 0;
                            tmpPrnSetItem.iPrnFontNo = 16;
                            tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, 16, bPreviewFlag);
                            tmpPrnSetItem.iSolid = 1;
                            tmpPrnSetItem.iOverWidth = 2;
                            tmpPrnSetItem.iPrnAlign = 2;
                            // Both the name and the value are the literal 项目汇总单, so this row
                            // prints fixed text and takes nothing from PrnReceipt.
                            tmpPrnSetItem.sItemValue = "项目汇总单";
                            iNum++;
                            tmpPrnSetLsit.Add(tmpPrnSetItem);

                            break;

                        case "PMHTicketHeadNote1":
                            // Head note 1 follows the title's rule: only null skips it, so an
                            // empty string still adds a row and takes a sort number.
                            if (PrnReceipt.PMHTicketHeadNote1 != null)
                            {
                                tmpPrnSetItem = new PrnItemSet();
                                tmpPrnSetItem.iAreaSort = 1;
                                tmpPrnSetItem.iPrnSortNo = iNum;
                                tmpPrnSetItem.iAutoWordrap = 1;
                                tmpPrnSetItem.sItemName = "票头1";
                                tmpPrnSetItem.sItemValue = "";
                                tmpPrnSetItem.iItemValueType = 0;
                                tmpPrnSetItem.iItemNamePrnYN = 0;
                                tmpPrnSetItem.iPrnFontNo = 16;
                                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, 16, bPreviewFlag);
                                tmpPrnSetItem.iSolid = 1;
                                tmpPrnSetItem.iOverWidth = 2;
                                tmpPrnSetItem.iPrnAlign = 2;
                                // The note text is copied as it is, without the blank-text
                                // fallback that the store name gets.
                                tmpPrnSetItem.sItemValue = PrnReceipt.PMHTicketHeadNote1;
                                // Counting before the Add is harmless, because iPrnSortNo has
                                // already been copied from iNum.
                                iNum++;
                                tmpPrnSetLsit.Add(tmpPrnSetItem);
                            }
                            break;

                        case "PMHTicketHeadNote2":
                            // Head notes 2 and 3 repeat note 1 with their own property and item
                            // name. Each is checked on its own, so note 3 can appear without notes
                            // 1 or 2.
                            if (PrnReceipt.PMHTicketHeadNote2 != null)
                            {
                                tmpPrnSetItem = new PrnItemSet();
                                tmpPrnSetItem.iAreaSort = 1;
                                tmpPrnSetItem.iPrnSortNo = iNum;
                                tmpPrnSetItem.iAutoWordrap = 1;
                                tmpPrnSetItem.sItemName = "票头2";
                                tmpPrnSetItem.sItemValue = "";
                                tmpPrnSetItem.iItemValueType = 0;
                                tmpPrnSetItem.iItemNamePrnYN = 0;
                                tmpPrnSetItem.iPrnFontNo = 16;
                                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, 16, bPreviewFlag);
                                tmpPrnSetItem.iSolid = 1;
                                tmpPrnSetItem.iOverWidth = 2;
                                tmpPrnSetItem.iPrnAlign = 2;
                                tmpPrnSetItem.sItemValue = PrnReceipt.PMHTicketHeadNote2;
                                iNum++;
                                tmpPrnSetLsit.Add(tmpPrnSetItem);
                            }
                            break;
                        case "PMHTicketHeadNote3":
                            if (PrnReceipt.PMHTicketHeadNote3 != null)
                            {
                                tmpPrnSetItem = new PrnItemSet();
                                tmpPrnSetItem.iAreaSort = 1;
                                tmpPrnSetItem.iPrnSortNo = iNum;
                                tmpPrnSetItem.iAutoWordrap = 1;
                                tmpPrnSetItem.sItemName = "票头3";
                                tmpPrnSetItem.sItemValue = "";
                                tmpPrnSetItem.iItemValueType = 0;
                                tmpPrnSetItem.iItemNamePrnYN = 0;
                                tmpPrnSetItem.iPrnFontNo = 16;
                                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, 16, bPreviewFlag);
                                tmpPrnSetItem.iSolid = 1;
                                tmpPrnSetItem.iOverWidth = 2;
                                tmpPrnSetItem.iPrnAlign = 2;
                                tmpPrnSetItem.sItemValue = PrnReceipt.PMHTicketHeadNote3;
                                iNum++;
                                tmpPrnSetLsit.Add(tmpPrnSetItem);
                            }
                            break;
                    }
                }
                // The fixed rows continue from iNum after the optional rows, so their sort numbers
                // depend on which titles and notes are present. For example, with a title, the
                // store name and no head notes, the title is 1, the store name 2 and the summary
                // title 3, so this technician row gets 4.
                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = iNum;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "技师";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                // The technician row differs from the rows above: it has iItemNamePrnYN 1, font
                // 10, iSolid 0 and alignment 0, and its value stays empty in this layout.
                tmpPrnSetItem.iItemNamePrnYN = 1;
                tmpPrnSetItem.iPrnFontNo = 10;
                // From here on, widths are computed from iPrnFontNo itself, so changing a row's
                // font also changes the width passed to GetItemLen.
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                // Each remaining fixed row increments iNum before it is built. Continuing the
                // example above, the start time gets 5, the end time 6, the list header 7 and the
                // separator 8.
                iNum++;
                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = iNum;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "开始时间";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 1;
                // The start and end time rows use font 8 and, like the technician row, have
                // iItemNamePrnYN 1 and an empty value.
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                iNum++;
                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = iNum;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "结束时间";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 1;
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                iNum++;
                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = iNum;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "列表头";
                // The widths passed here are the same as the GetItemLen widths of the area 2
                // columns: prnlen - 25, 8, 9 and 9. Change both together or the labels no longer
                // sit over their values. For example, with PrnWordWidth 32 the item column is 7.
                tmpPrnSetItem.sItemValue = "项目".SubStringByCharRight(prnlen - 25, " ") + "总钟数".SubStringByCharRight(8, " ") + "销售金额".SubStringByCharRight(9, " ") + "提成金额".SubStringByCharRight(9, " ");
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                // The list header row is given the full prnlen width, because its value already
                // holds all four padded labels side by side.
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 2;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                iNum++;
                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = iNum;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "分隔线";
                // The separator is built with the same helper at width prnlen, so its length
                // follows PrnWordWidth just like the list header above it.
                tmpPrnSetItem.sItemValue = "-".SubStringByCharRight(prnlen, "-");
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 2;
                tmpPrnSetLsit.Add(tmpPrnSetItem);
            }

            // Area 2 describes one detail line as four columns with fixed sort numbers 1 to 4 and
            // no counter. It is the same on every call, whatever titles or notes PrnReceipt holds.
            if (iTmpAreaSort == 2)  //业绩明细
            {
                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 2;
                tmpPrnSetItem.iPrnSortNo = 1;
                // iAutoWordrap is 0 for the first three columns, while every area 1 and area 3 row
                // uses 1.
                tmpPrnSetItem.iAutoWordrap = 0;
                tmpPrnSetItem.sItemName = "项目";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                // The item column gets whatever the three fixed columns (8, 9 and 9) leave, which
                // keeps it in step with the list header in area 1. A PrnWordWidth below 25 makes
                // this width zero or negative.
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen - 25, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 2;
                tmpPrnSetItem.iPrnSortNo = 2;
                tmpPrnSetItem.iAutoWordrap = 0;
                tmpPrnSetItem.sItemName = "总钟数量";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                // Width 8 is the width the 总钟数 label is padded to in the area 1 list header, so
                // the count stays under its label.
                tmpPrnSetItem.iItemWidth = GetItemLen(8, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                // The clock-count column uses alignment 2, while the item column and both amount
                // columns use 0.
                tmpPrnSetItem.iPrnAlign = 2;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 2;
                tmpPrnSetItem.iPrnSortNo = 3;
                tmpPrnSetItem.iAutoWordrap = 0;
                tmpPrnSetItem.sItemName = "销售金额";
                tmpPrnSetItem.sItemValue = "";
                // The two amount columns use value type 1. The item and clock-count columns use 0.
                tmpPrnSetItem.iItemValueType = 1;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                // Width 9 matches the 销售金额 label in the list header; the 提成金额 column below uses 9
                // for the same reason.
                tmpPrnSetItem.iItemWidth = GetItemLen(9, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 2;
                tmpPrnSetItem.iPrnSortNo = 4;
                // Last column of the detail line. It is the only column with iAutoWordrap 1, the
                // same pattern as the order slip's detail row.
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "提成金额";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 1;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(9, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);
            }

            // Area 3 is the summary footer: a separator, the 结束 row and whichever end notes are
            // present.
            if (iTmpAreaSort == 3)
            {
                int iNum = 1;
                tmpPrnSetItem = new PrnItemSet();
                // The separator, the 结束 row and the end-note rows below all carry iAreaSort 3.
                tmpPrnSetItem.iAreaSort = 3;
                tmpPrnSetItem.iPrnSortNo = 1;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "分隔线";
                tmpPrnSetItem.sItemValue = "-".SubStringByCharRight(prnlen, "-");
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 2;
                tmpPrnSetLsit.Add(tmpPrnSetItem);
                // iNum becomes 2 here and 3 after the 结束 row, ready for the end notes.
                iNum++;

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 3;
                tmpPrnSetItem.iPrnSortNo = 3;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "结束";
                // Name and value are both 结束, with iItemNamePrnYN 1 and value type 1, unlike the
                // separator above.
                tmpPrnSetItem.sItemValue = "结束";
                tmpPrnSetItem.iItemValueType = 1;
                tmpPrnSetItem.iItemNamePrnYN = 1;
                tmpPrnSetItem.iPrnFontNo = 8;
                // This row's width is prnlen - 16, for example 16 at a PrnWordWidth of 32. A
                // PrnWordWidth below 16 makes it zero or negative.
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen - 16, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 2;
                tmpPrnSetLsit.Add(tmpPrnSetItem);
                iNum++;

                // After the two fixed rows iNum is 3, so the end notes that are present take sort
                // numbers 3, 4 and 5 in enumeration order. The first of them shares sort number 3
                // with the 结束 row, which sets its number directly instead of taking it from iNum.
                foreach (PropertyInfo prp in PropertyList)
                {
                    object obj0 = prp.GetValue(PrnReceipt, null);
                    string strName0 = prp.Name.Substring(3);
                    switch (prp.Name)
                    {
                        case "PMETicketEndNote1":
                            if (PrnReceipt.PMETicketEndNote1 != null)
                            {
                                tmpPrnSetItem = new PrnItemSet();
                                tmpPrnSetItem.iAreaSort = 3;
                                tmpPrnSetItem.iPrnSortNo = iNum;
                                tmpPrnSetItem.iAutoWordrap = 1;
                                tmpPrnSetItem.sItemName = "票尾1";
                                tmpPrnSetItem.sItemValue = "";
                                tmpPrnSetItem.iItemValueType = 0;
                                tmpPrnSetItem.iItemNamePrnYN = 0;
                                // End notes use font 12, where the head notes use 16, and keep
                                // iSolid 1 and alignment 2.
                                tmpPrnSetItem.iPrnFontNo = 12;
                                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                                tmpPrnSetItem.iSolid = 1;
                                tmpPrnSetItem.iOverWidth = 2;
                                tmpPrnSetItem.iPrnAlign = 2;
                                tmpPrnSetItem.sItemValue = PrnReceipt.PMETicketEndNote1;
                                // A null note takes no number, so later notes move up. For
                                // example, if only note 3 is set, it gets sort number 3.
                                iNum++;
                                tmpPrnSetLsit.Add(tmpPrnSetItem);
                            }
                            break;
                        case "PMETicketEndNote2":
                            if (PrnReceipt.PMETicketEndNote2 != null)
                            {
                                tmpPrnSetItem = new PrnItemSet();
                                tmpPrnSetItem.iAreaSort = 3;
                                tmpPrnSetItem.iPrnSortNo = iNum;
                                tmpPrnSetItem.iAutoWordrap = 1;
                                tmpPrnSetItem.sItemName = "票头2";
                                tmpPrnSetItem.sItemValue = "";
                                tmpPrnSetItem.iItemValueType = 0;
                                tmpPrnSetItem.iItemNamePrnYN = 0;
                                tmpPrnSetItem.iPrnFontNo = 12;
                                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                                tmpPrnSetItem.iSolid = 1;
                                tmpPrnSetItem.iOverWidth = 2;
                                tmpPrnSetItem.iPrnAlign = 2;
                                tmpPrnSetItem.sItemValue = PrnReceipt.PMETicketEndNote2;
                                iNum++;
                                tmpPrnSetLsit.Add(tmpPrnSetItem);
                            }
                            break;
                        case "PMETicketEndNote3":
                            if (PrnReceipt.PMETicketEndNote3 != null)
                            {
                                tmpPrnSetItem = new PrnItemSet();
                                tmpPrnSetItem.iAreaSort = 3;
                                tmpPrnSetItem.iPrnSortNo = iNum;
                                tmpPrnSetItem.iAutoWordrap = 1;
                                tmpPrnSetItem.sItemName = "票尾3";
                                tmpPrnSetItem.sItemValue = "";
                                tmpPrnSetItem.iItemValueType = 0;
                                tmpPrnSetItem.iItemNamePrnYN = 0;
                                tmpPrnSetItem.iPrnFontNo = 12;
                                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                                tmpPrnSetItem.iSolid = 1;
                                tmpPrnSetItem.iOverWidth = 2;
                                tmpPrnSetItem.iPrnAlign = 2;
                                tmpPrnSetItem.sItemValue = PrnReceipt.PMETicketEndNote3;
                                iNum++;
                                tmpPrnSetLsit.Add(tmpPrnSetItem);
                            }
                            break;
                    }
                }
            }

            // Area 1 returns 7 to 11 rows: five fixed rows, the store name pair, and up to four
            // optional title and note rows. Area 2 always returns 4 rows, and area 3 returns 2 to
            // 5.
            return tmpPrnSetLsit;
        }

        /// <summary>
        /// Builds the layout rows of the order slip, which lists items, quantities and actual sale
        /// prices, for one area: 1 for the header, 2 for the detail columns and 3 for the footer.
        /// Any other iTmpAreaSort returns an empty list.
        /// </summary>
        private List<PrnItemSet> GetCommissionParamItemSetList1(PrinterParamDto PrnReceipt, int iTmpAreaSort, bool bPreviewFlag, PrnSendModelDto PrnSendParam)
        {
            List<PrnItemSet> tmpPrnSetLsit = new List<PrnItemSet>();
            PrnItemSet tmpPrnSetItem = new PrnItemSet();
            // As in the summary layout, PrnWordWidth must parse as an integer or this throws
            // before any row is built.
            int prnlen = int.Parse(PrnReceipt.PrnWordWidth);

            // Unlike the summary, this header writes its sort numbers as literals and reads no
            // titles or notes from PrnReceipt, so only CommBusiness state changes which rows
            // appear.
            if (iTmpAreaSort == 1)
            {
                // The store name row leaves sItemValue empty here. The summary layout instead
                // fills it from the receipt or the store info.
                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = 1;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "店名";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                // The order slip's store name uses font 12, smaller than the 16 used in the
                // summary header.
                tmpPrnSetItem.iPrnFontNo = 12;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 1;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 2;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                // When OperationMode is "2" the row labelled with the localized Main_Name string
                // is left out. In this method sort numbers are fixed rather than counted, so sort
                // number 2 then goes unused.
                if (CommBusiness.OperationMode != OperationModeEnum.美发.ToString("d"))
                {
                    tmpPrnSetItem = new PrnItemSet();
                    tmpPrnSetItem.iAreaSort = 1;
                    tmpPrnSetItem.iPrnSortNo = 2;
                    tmpPrnSetItem.iAutoWordrap = 1;
                    // The row name comes from a localized string lookup rather than a literal, so
                    // it follows the current language. Like the other labelled rows below, it has
                    // iItemNamePrnYN 1.
                    tmpPrnSetItem.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_Name, "");
                    tmpPrnSetItem.sItemValue = "";
                    tmpPrnSetItem.iItemValueType = 0;
                    tmpPrnSetItem.iItemNamePrnYN = 1;
                    tmpPrnSetItem.iPrnFontNo = 8;
                    tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                    tmpPrnSetItem.iSolid = 0;
                    tmpPrnSetItem.iOverWidth = 2;
                    tmpPrnSetItem.iPrnAlign = 0;
                    tmpPrnSetLsit.Add(tmpPrnSetItem);
                }

                // The bed number row is added only when chescardflag is 0. It shares sort number 3
                // with the hand tag and order time rows that follow, and those two are always
                // added.
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)//美容床号
                {
                    tmpPrnSetItem = new PrnItemSet();
                    tmpPrnSetItem.iAreaSort = 1;
                    tmpPrnSetItem.iPrnSortNo = 3;
                    tmpPrnSetItem.iAutoWordrap = 1;
                    tmpPrnSetItem.sItemName = "床位号";
                    tmpPrnSetItem.sItemValue = "";
                    tmpPrnSetItem.iItemValueType = 0;
                    tmpPrnSetItem.iItemNamePrnYN = 1;
                    tmpPrnSetItem.iPrnFontNo = 8;
                    tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                    tmpPrnSetItem.iSolid = 0;
                    tmpPrnSetItem.iOverWidth = 2;
                    tmpPrnSetItem.iPrnAlign = 0;
                    tmpPrnSetLsit.Add(tmpPrnSetItem);
                }

                // The hand tag and order time rows are added on every call, with font 8, alignment
                // 0 and iItemNamePrnYN 1, the same as the bed number row.
                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = 3;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "手牌号";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 1;
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = 3;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "下单时间";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 1;
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                // The remark row takes sort number 4 whichever of the rows above were skipped.
                tmpPrnSetItem.iPrnSortNo = 4;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "备注";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 1;
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = 5;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "列表头";
                // Header labels use widths prnlen - 16, 8 and 8, for example 16, 8 and 8 at a
                // width of 32. The detail columns in area 2 use prnlen - 18, 8 and 10, for example
                // 14, 8 and 10. Both sets add up to prnlen.
                tmpPrnSetItem.sItemValue = "项目/商品".SubStringByCharRight(prnlen - 16, " ") + "数量".SubStringByCharRight(8, " ") + "实售价".SubStringByCharRight(8, " ");
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                // The header row gets the full prnlen width. At a PrnWordWidth of 32 its labels
                // are padded to 16, 8 and 8, which fill it exactly.
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 2;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 1;
                // Area 1 therefore has 6 to 8 rows. Store name, hand tag, order time, remark, list
                // header and separator are always present; the Main_Name and bed number rows are
                // added when their conditions hold.
                tmpPrnSetItem.iPrnSortNo = 6;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "分隔线";
                tmpPrnSetItem.sItemValue = "-".SubStringByCharRight(prnlen, "-");
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 2;
                tmpPrnSetLsit.Add(tmpPrnSetItem);
            }

            // Area 2 of the order slip has three columns, name, quantity and actual sale price,
            // with fixed sort numbers 1 to 3.
            if (iTmpAreaSort == 2)  //业绩明细
            {
                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 2;
                tmpPrnSetItem.iPrnSortNo = 1;
                // The name and quantity columns use iAutoWordrap 0.
                tmpPrnSetItem.iAutoWordrap = 0;
                tmpPrnSetItem.sItemName = "品名";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                // Name column width plus the quantity column (8) and the price column (10) comes
                // to prnlen. A PrnWordWidth below 18 makes this width zero or negative.
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen - 18, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 0;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 2;
                tmpPrnSetItem.iPrnSortNo = 2;
                tmpPrnSetItem.iAutoWordrap = 0;
                tmpPrnSetItem.sItemName = "数量";
                tmpPrnSetItem.sItemValue = "";
                // Quantity and price both use value type 1 and alignment 1. The name column uses 0
                // for both.
                tmpPrnSetItem.iItemValueType = 1;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                // Width 8 lines up with the 数量 label, which is also padded to 8 in the area 1
                // header.
                tmpPrnSetItem.iItemWidth = GetItemLen(8, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 1;
                tmpPrnSetLsit.Add(tmpPrnSetItem);

                tmpPrnSetItem = new PrnItemSet();
                tmpPrnSetItem.iAreaSort = 2;
                tmpPrnSetItem.iPrnSortNo = 3;
                // Last column of the detail line, and the only one with iAutoWordrap 1.
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "实售价";
                tmpPrnSetItem.sItemValue = "";
                tmpPrnSetItem.iItemValueType = 1;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                // The price column is given width 10 as a literal, independent of PrnWordWidth.
                tmpPrnSetItem.iItemWidth = GetItemLen(10, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 1;
                tmpPrnSetLsit.Add(tmpPrnSetItem);
            }

            // The order slip footer is a single separator row whose width follows prnlen.
            if (iTmpAreaSort == 3)
            {
                tmpPrnSetItem = new PrnItemSet();
                // The footer separator is tagged iAreaSort 1 even though it is built for area 3.
                tmpPrnSetItem.iAreaSort = 1;
                tmpPrnSetItem.iPrnSortNo = 1;
                tmpPrnSetItem.iAutoWordrap = 1;
                tmpPrnSetItem.sItemName = "分隔线";
                tmpPrnSetItem.sItemValue = "-".SubStringByCharRight(prnlen, "-");
                tmpPrnSetItem.iItemValueType = 0;
                tmpPrnSetItem.iItemNamePrnYN = 0;
                tmpPrnSetItem.iPrnFontNo = 8;
                tmpPrnSetItem.iItemWidth = GetItemLen(prnlen, (int)tmpPrnSetItem.iPrnFontNo, bPreviewFlag);
                tmpPrnSetItem.iSolid = 0;
                tmpPrnSetItem.iOverWidth = 2;
                tmpPrnSetItem.iPrnAlign = 2;
                tmpPrnSetLsit.Add(tmpPrnSetItem);
            }

            return tmpPrnSetLsit;
        }
    }   
}
