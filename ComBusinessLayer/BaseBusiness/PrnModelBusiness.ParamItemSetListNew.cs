/*
 * Turns the saved receipt print settings into a list of PrnItemSet layout entries for one receipt
 * area per call: the header, the item lines or the footer. The method reflects over the settings
 * object's public properties and keeps those whose name holds the area prefix and whose value
 * passes a flag-or-text test. It then fills one entry for each property name that a switch case
 * recognises. Widths come from the paper width, from fixed column counts, from per-column settings
 * or from GetItemLen. Labels come from TicketLanguage, from LangHelper or from fixed Chinese text.
 * Besides the settings object, it reads the static CommBusiness.sysPrnParam and
 * CommBusiness.OperationMode, and each entry is given an area number and a sort number.
 */
using AutoMapper;
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using Models.PrintModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// Builds the printable fields of one receipt area from the saved print settings. An area
        /// of 1 gives the header, 2 the item lines and 3 the footer; any other number gives an
        /// empty list. Fields are found by reflecting over PrnReceipt's public properties. A
        /// property becomes a field only when its name carries the area prefix and a case below
        /// handles it. Settings are read with int.Parse, which throws on null or non-numeric text,
        /// so every font, width, bold and wrap setting that a reached case reads must hold digits.
        /// </summary>
        private List<PrnItemSet> GetParamItemSetListNew(PrinterParamDto PrnReceipt, int iTmpAreaSort, bool bPreviewFlag, PrnSendModelDto PrnSendParam)
        {
            // This single list is filled by whichever area block runs and is then returned.
            // Entries are only appended to it; nothing in the method removes or reorders them.
            List<PrnItemSet> list = new List<PrnItemSet>();
            // A null settings object returns the empty list before any setting is parsed.
            if (PrnReceipt == null)
            {
                // Returning here also means GetItemLen is never called and no setting is parsed
                // for a null settings object.
                return list;
            }
            // This call uses Convert.ToInt32, which turns a null string into 0, whereas the
            // int.Parse calls further down throw on null. Its result is not kept. Each field below
            // calls GetItemLen again with its own font and the preview flag.
            GetItemLen(Convert.ToInt32(PrnReceipt.PrnWordWidth), Convert.ToInt32(PrnReceipt.AllTicketFontNo), false);
            // Reflection does not promise any property order. The order of entries in the returned
            // list is therefore not the print order; each entry carries iPrnSortNo for that.
            PropertyInfo[] properties = PrnReceipt.GetType().GetProperties();
            // The area tests are separate if statements, not an else-if chain. After this block
            // finishes, control still passes through the area-2 test and the later area-3 check.
            if (iTmpAreaSort == 1)
            {
                // array refers to the same PropertyInfo array as properties, so the header loop
                // sees exactly the set of properties read once above.
                PropertyInfo[] array = properties;
                // Each property produces at most one entry, so a given field appears in the header
                // list at most once per call.
                foreach (PropertyInfo prnClass in array)
                {
                    // The prefix is matched with Contains, not StartsWith, so "PMH" anywhere in a
                    // property name passes. Only the names listed in the switch below get a label
                    // and settings; any other PMH property reaches the switch without a matching
                    // case.
                    if (prnClass.Name.Contains("PMH"))
                    {
                        // A new entry is created for each property, so no value from one field
                        // carries into the next. Any member a case does not assign keeps whatever
                        // PrnItemSet starts with.
                        PrnItemSet prnItemSet = new PrnItemSet();
                        // The value is read as an object and turned into text. A null property
                        // value throws on ToString, so every PMH property needs a value.
                        object value2 = prnClass.GetValue(PrnReceipt, null);
                        // The property name drives both the exemption test and the switch below.
                        // Renaming a property in PrinterParamDto therefore stops its case from
                        // matching.
                        string name2 = prnClass.Name;
                        // Drops the three-letter prefix and keeps the rest of the property name as
                        // the memo: "PMHBillNo" gives "BillNo".
                        string sMemo = name2.Substring(3);
                        // A field is kept when its setting is "1" or is text longer than one
                        // character. "0", an empty string or any other single character skips it.
                        // The title, the store name and all three head notes are exempt, so they
                        // produce an entry even when their text is empty. The test
                        // Contains("PMHTicketHeadNote") covers notes 1, 2 and 3.
                        if (!(value2.ToString() == "1") && value2.ToString().Length <= 1 && !name2.Contains("PMHTicketTitle") && !name2.Contains("PMHTicketHeadNote") && !name2.Contains("PMHStoreName"))
                        {
                            // A skipped property never reaches the switch, so its font, width and
                            // bold settings are not parsed and cannot throw.
                            continue;
                        }
                        // The case labels are compared exactly and case-sensitively against the
                        // full property name, unlike the looser Contains test above.
                        switch (name2)
                        {
                            case "PMHTicketTitle":
                                // The title prints its text with no label (iItemNamePrnYN 0) in
                                // its own font. Its width is whatever GetItemLen returns for the
                                // paper width, this font and the preview flag. The title and store
                                // name are the only header fields given iPrnAlign 2. They take
                                // sort numbers 1 and 2.
                                prnItemSet.sItemName = "抬头";
                                // sMemo receives the name without its prefix, which is
                                // "TicketTitle" for this case.
                                prnItemSet.sMemo = sMemo;
                                // The printed title is copied from the same settings object whose
                                // value has just passed the exemption above.
                                prnItemSet.sItemValue = PrnReceipt.PMHTicketTitle;
                                // Each header case writes iAreaSort 1 itself. The value is not
                                // copied from iTmpAreaSort.
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 0;
                                // The title and store name each have their own font and bold
                                // settings, read separately from AllTicketFontNo.
                                prnItemSet.iPrnFontNo = int.Parse(PrnReceipt.TicketTitleFontNo);
                                prnItemSet.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                                prnItemSet.iAutoWordrap = 1;
                                // HeadTitleSolid is parsed straight into iSolid. Any integer
                                // passes through unchanged, not only 0 or 1, and text that is not
                                // a number throws.
                                prnItemSet.iSolid = int.Parse(PrnReceipt.HeadTitleSolid);
                                // Only the title, the store name and the three head notes set
                                // iOverWidth 2 in the header. The labelled header fields and the
                                // list-header rows leave it unset.
                                prnItemSet.iOverWidth = 2;
                                prnItemSet.iPrnSortNo = 1;
                                prnItemSet.iPrnAlign = 2;
                                break;
                            case "PMHStoreName":
                                // The store-name label stays in sItemName even though
                                // iItemNamePrnYN is 0. The length test after the switch depends on
                                // that label.
                                prnItemSet.sItemName = "店名";
                                prnItemSet.sMemo = sMemo;
                                // The printed store name comes from CommBusiness.sysPrnParam, not
                                // from PrnReceipt. The PrnReceipt property only brings this field
                                // into the switch. Because that property is exempt from the filter
                                // above, its value is never tested.
                                prnItemSet.sItemValue = CommBusiness.sysPrnParam.PMHStoreName;
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 0;
                                // Because PMHStoreName is exempt from the filter, every area-1
                                // call that has this property reaches this case and parses
                                // StoreNameFontNo and StoreNameSolid. The title and the head notes
                                // work the same way.
                                prnItemSet.iPrnFontNo = int.Parse(PrnReceipt.StoreNameFontNo);
                                prnItemSet.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                                prnItemSet.iAutoWordrap = 1;
                                prnItemSet.iSolid = int.Parse(PrnReceipt.StoreNameSolid);
                                prnItemSet.iOverWidth = 2;
                                prnItemSet.iPrnSortNo = 2;
                                prnItemSet.iPrnAlign = 2;
                                break;
                            case "PMHTicketHeadNote1":
                                // Thanks to the exemption, a head note reaches this case even when
                                // its text is blank. It still becomes an entry, with an empty or
                                // whitespace value.
                                prnItemSet.sItemName = "票头1";
                                prnItemSet.sMemo = sMemo;
                                // The note text is assigned first because the width test below
                                // reads it from sItemValue.
                                prnItemSet.sItemValue = PrnReceipt.PMHTicketHeadNote1;
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 0;
                                // Each note reads its own font setting, so the three notes can
                                // print at three different sizes.
                                prnItemSet.iPrnFontNo = int.Parse(PrnReceipt.TicketHeadNote1FontNo);
                                // Head-note width depends on the note text. Blank text, and text
                                // without an at sign, goes through GetItemLen with the note's own
                                // font. Text containing the ASCII '@' or the full-width '＠' takes
                                // the raw paper width instead. Both forms of the sign are tested.
                                if (!string.IsNullOrWhiteSpace(prnItemSet.sItemValue))
                                {
                                    // String.Contains with a string argument compares ordinally,
                                    // so only these two exact characters match, and they may
                                    // appear anywhere in the text. For example, a note reading
                                    // "Tel@123" on a 32-column paper gets width 32 whatever its
                                    // font.
                                    if (prnItemSet.sItemValue.Contains("@") || prnItemSet.sItemValue.Contains("＠"))
                                    {
                                        // This path bypasses GetItemLen, so the note's font does
                                        // not affect its width.
                                        prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                    }
                                    else
                                    {
                                        prnItemSet.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                                    }
                                }
                                else
                                {
                                    // Empty or whitespace-only text lands here and is sized
                                    // exactly like a plain note without an at sign.
                                    prnItemSet.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                                }
                                prnItemSet.iAutoWordrap = 1;
                                // The bold value for this note comes from HeadLine1Solid, not from
                                // a setting named after the note.
                                prnItemSet.iSolid = int.Parse(PrnReceipt.HeadLine1Solid);
                                prnItemSet.iOverWidth = 2;
                                // The head notes set no iPrnAlign, unlike the title and store
                                // name. They take sort numbers 3 to 5.
                                prnItemSet.iPrnSortNo = 3;
                                break;
                            case "PMHTicketHeadNote2":
                                // Note 2 repeats note 1 step for step. Only the source text, the
                                // font setting, the bold setting and the sort number differ.
                                prnItemSet.sItemName = "票头2";
                                prnItemSet.sMemo = sMemo;
                                prnItemSet.sItemValue = PrnReceipt.PMHTicketHeadNote2;
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 0;
                                prnItemSet.iPrnFontNo = int.Parse(PrnReceipt.TicketHeadNote2FontNo);
                                if (!string.IsNullOrWhiteSpace(prnItemSet.sItemValue))
                                {
                                    if (prnItemSet.sItemValue.Contains("@") || prnItemSet.sItemValue.Contains("＠"))
                                    {
                                        prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                    }
                                    else
                                    {
                                        prnItemSet.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                                    }
                                }
                                else
                                {
                                    prnItemSet.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                                }
                                prnItemSet.iAutoWordrap = 1;
                                // HeadLine2Solid supplies the bold value for note 2 and is parsed
                                // with int.Parse like the others.
                                prnItemSet.iSolid = int.Parse(PrnReceipt.HeadLine2Solid);
                                prnItemSet.iOverWidth = 2;
                                prnItemSet.iPrnSortNo = 4;
                                break;
                            case "PMHTicketHeadNote3":
                                {
                                    // Note 3 matches notes 1 and 2. The braces around this case
                                    // only scope its statements and change nothing else.
                                    prnItemSet.sItemName = "票头3";
                                    prnItemSet.sMemo = sMemo;
                                    prnItemSet.sItemValue = PrnReceipt.PMHTicketHeadNote3;
                                    prnItemSet.iAreaSort = 1;
                                    prnItemSet.iItemValueType = 0;
                                    prnItemSet.iItemNamePrnYN = 0;
                                    prnItemSet.iPrnFontNo = int.Parse(PrnReceipt.TicketHeadNote3FontNo);
                                    if (!string.IsNullOrWhiteSpace(prnItemSet.sItemValue))
                                    {
                                        if (prnItemSet.sItemValue.Contains("@") || prnItemSet.sItemValue.Contains("＠"))
                                        {
                                            prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                        }
                                        else
                                        {
                                            prnItemSet.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                                        }
                                    }
                                    else
                                    {
                                        prnItemSet.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet.iPrnFontNo.Value, bPreviewFlag);
                                    }
                                    prnItemSet.iAutoWordrap = 1;
                                    // HeadLine3Solid supplies the bold value for note 3.
                                    prnItemSet.iSolid = int.Parse(PrnReceipt.HeadLine3Solid);
                                    prnItemSet.iOverWidth = 2;
                                    prnItemSet.iPrnSortNo = 5;
                                    break;
                                }
                            case "PMHMachineNo":
                                // TicketLanguage is compared with ==, which is an exact ordinal
                                // match. Any other spelling, extra spaces or a null value falls
                                // through to the English label.
                                if (PrnReceipt.TicketLanguage == "中文小票")
                                {
                                    prnItemSet.sItemName = "机号";
                                }
                                else if (PrnReceipt.TicketLanguage == "繁體小票")
                                {
                                    prnItemSet.sItemName = "機號";
                                }
                                else
                                {
                                    prnItemSet.sItemName = "MachineNo";
                                }
                                // Labelled fields copy their chosen label into sUserDefStr and
                                // leave sItemValue empty. The label is printed because
                                // iItemNamePrnYN is 1.
                                prnItemSet.sUserDefStr = prnItemSet.sItemName;
                                prnItemSet.sMemo = sMemo;
                                // The value is set explicitly to an empty string rather than left
                                // at its starting value. Only the label and the layout come from
                                // this method.
                                prnItemSet.sItemValue = "";
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 1;
                                prnItemSet.iPrnSortNo = 6;
                                // When PrnHeadEndSolid is "1", the machine number gets a fixed 12
                                // columns and the cashier gets the paper width less 12, so the two
                                // add up to the paper width. On a 32-column paper that is 12 + 20.
                                // Otherwise each takes half the paper width: 16 + 16 on 32
                                // columns. On an odd width such as 33, integer division gives 16
                                // each and one column is left over.
                                if (PrnReceipt.PrnHeadEndSolid == "1")
                                {
                                    // PrnHeadEndSolid equal to "1" also turns bold on for this
                                    // field. Any other value, including null, leaves iSolid at 0.
                                    prnItemSet.iSolid = 1;
                                    prnItemSet.iItemWidth = 12;
                                    // The machine number is built with wrapping off, while the
                                    // cashier beside it wraps.
                                    prnItemSet.iAutoWordrap = 0;
                                }
                                else
                                {
                                    prnItemSet.iSolid = 0;
                                    prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth) / 2;
                                    // Wrapping is 0 in both branches, so PrnHeadEndSolid changes
                                    // only this field's bold flag and width.
                                    prnItemSet.iAutoWordrap = 0;
                                }
                                break;
                            case "PMHCashierNo":
                                if (PrnReceipt.TicketLanguage == "中文小票")
                                {
                                    prnItemSet.sItemName = "收银员";
                                }
                                else if (PrnReceipt.TicketLanguage == "繁體小票")
                                {
                                    prnItemSet.sItemName = "收銀員";
                                }
                                else
                                {
                                    prnItemSet.sItemName = "Cashier";
                                }
                                // As with the machine number, the chosen label is copied into
                                // sUserDefStr.
                                prnItemSet.sUserDefStr = prnItemSet.sItemName;
                                prnItemSet.sMemo = sMemo;
                                prnItemSet.sItemValue = "";
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 1;
                                prnItemSet.iPrnSortNo = 7;
                                if (PrnReceipt.PrnHeadEndSolid == "1")
                                {
                                    prnItemSet.iSolid = 1;
                                    // A paper width under 12 gives zero or a negative cashier
                                    // width here.
                                    prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth) - 12;
                                    // The cashier wraps and is aligned 0 in both branches. Only
                                    // its width and its bold flag depend on PrnHeadEndSolid.
                                    prnItemSet.iAutoWordrap = 1;
                                    prnItemSet.iPrnAlign = 0;
                                }
                                else
                                {
                                    prnItemSet.iSolid = 0;
                                    prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth) / 2;
                                    prnItemSet.iAutoWordrap = 1;
                                    prnItemSet.iPrnAlign = 0;
                                }
                                break;
                            case "PMHOpenHandCard":
                                // The label follows TicketLanguage like the other labelled
                                // fields. This entry shares iPrnSortNo 7 with the cashier.
                                if (PrnReceipt.TicketLanguage == "中文小票")
                                {
                                    prnItemSet.sItemName = "开单时间";
                                }
                                else if (PrnReceipt.TicketLanguage == "繁體小票")
                                {
                                    prnItemSet.sItemName = "開單時間";
                                }
                                else
                                {
                                    prnItemSet.sItemName = "OpenTime";
                                }
                                prnItemSet.sUserDefStr = prnItemSet.sItemName;
                                prnItemSet.sMemo = sMemo;
                                prnItemSet.sItemValue = "";
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 1;
                                prnItemSet.iPrnSortNo = 7;
                                // The opening time is sized at the full paper width, unlike the
                                // machine number and the cashier, which split the width between
                                // them.
                                prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                // Both branches set the same wrap, so PrnHeadEndSolid changes only
                                // iSolid for this field.
                                if (PrnReceipt.PrnHeadEndSolid == "1")
                                {
                                    prnItemSet.iSolid = 1;
                                    prnItemSet.iAutoWordrap = 1;
                                }
                                else
                                {
                                    prnItemSet.iSolid = 0;
                                    prnItemSet.iAutoWordrap = 1;
                                }
                                break;
                            case "PMHBillNo":
                                if (PrnReceipt.TicketLanguage == "中文小票")
                                {
                                    prnItemSet.sItemName = "单号";
                                }
                                else if (PrnReceipt.TicketLanguage == "繁體小票")
                                {
                                    prnItemSet.sItemName = "單號";
                                }
                                else
                                {
                                    prnItemSet.sItemName = "BillNo";
                                }
                                prnItemSet.sUserDefStr = prnItemSet.sItemName;
                                prnItemSet.sMemo = sMemo;
                                prnItemSet.sItemValue = "";
                                prnItemSet.iAreaSort = 1;
                                // The bill number, room, bed and hand-card entries all set
                                // iPrnAlign 0 explicitly.
                                prnItemSet.iPrnAlign = 0;
                                prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 1;
                                prnItemSet.iPrnSortNo = 8;
                                prnItemSet.iAutoWordrap = 1;
                                // The bill number, room name and bed name all take the full paper
                                // width and share iPrnSortNo 8. Only PrnHeadEndSolid differs
                                // between the branches, and it sets just the bold flag.
                                if (PrnReceipt.PrnHeadEndSolid == "1")
                                {
                                    prnItemSet.iSolid = 1;
                                }
                                else
                                {
                                    prnItemSet.iSolid = 0;
                                }
                                break;
                            case "PMHRoomName":
                                // The room label is looked up through LangHelper, so it follows
                                // the application's language setting rather than TicketLanguage.
                                // The bed and hand-card labels below are fixed Chinese text
                                // whatever TicketLanguage holds.
                                prnItemSet.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_PrnRoomName, "");
                                // The localized text becomes both the label and sUserDefStr.
                                // Whether the entry is kept then depends on that text passing the
                                // length test after the switch.
                                prnItemSet.sUserDefStr = prnItemSet.sItemName;
                                prnItemSet.sMemo = sMemo;
                                prnItemSet.sItemValue = "";
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iPrnAlign = 0;
                                prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 1;
                                prnItemSet.iPrnSortNo = 8;
                                prnItemSet.iAutoWordrap = 1;
                                if (PrnReceipt.PrnHeadEndSolid == "1")
                                {
                                    prnItemSet.iSolid = 1;
                                }
                                else
                                {
                                    prnItemSet.iSolid = 0;
                                }
                                break;
                            case "PMHBedName":
                                // Apart from its fixed label, the bed entry is built with the same
                                // values as the room entry.
                                prnItemSet.sItemName = "床位号";
                                prnItemSet.sUserDefStr = prnItemSet.sItemName;
                                prnItemSet.sMemo = sMemo;
                                prnItemSet.sItemValue = "";
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iPrnAlign = 0;
                                prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 1;
                                prnItemSet.iPrnSortNo = 8;
                                prnItemSet.iAutoWordrap = 1;
                                if (PrnReceipt.PrnHeadEndSolid == "1")
                                {
                                    prnItemSet.iSolid = 1;
                                }
                                else
                                {
                                    prnItemSet.iSolid = 0;
                                }
                                break;
                            case "PMHHandName":
                                // The hand-card entry also copies the room layout. Only its fixed
                                // label and its sort number differ.
                                prnItemSet.sItemName = "手牌号";
                                prnItemSet.sUserDefStr = prnItemSet.sItemName;
                                prnItemSet.sMemo = sMemo;
                                prnItemSet.sItemValue = "";
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iPrnAlign = 0;
                                prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 1;
                                // The hand card takes sort number 9, after the three fields at 8.
                                prnItemSet.iPrnSortNo = 9;
                                prnItemSet.iAutoWordrap = 1;
                                if (PrnReceipt.PrnHeadEndSolid == "1")
                                {
                                    prnItemSet.iSolid = 1;
                                }
                                else
                                {
                                    prnItemSet.iSolid = 0;
                                }
                                break;
                            // Chinese receipts print the configured list-header text unchanged.
                            // Traditional and English receipts convert six fixed column words by
                            // plain substring replacement, so only exactly those simplified words
                            // change and any other text is kept. For example, "品名 数量 金额" becomes
                            // "Name Nums Amount" on an English receipt. The replacements do not
                            // feed one another, because no output word contains a later search
                            // word.
                            case "PMHTabHeadTitle":
                                {
                                    // This label is fixed. The printed text comes from
                                    // PMHTabHeadTitle, which has no exemption, so that text must
                                    // be "1" or longer than one character to get this far.
                                    prnItemSet.sItemName = "列表头";
                                    prnItemSet.sMemo = sMemo;
                                    if (PrnReceipt.TicketLanguage == "中文小票")
                                    {
                                        prnItemSet.sItemValue = PrnReceipt.PMHTabHeadTitle;
                                    }
                                    else if (PrnReceipt.TicketLanguage == "繁體小票")
                                    {
                                        string new_sItemValue2 = "";
                                        // The traditional branch starts from the configured text
                                        // and rewrites it one word at a time.
                                        new_sItemValue2 = PrnReceipt.PMHTabHeadTitle;
                                        // "品名" is written the same in both scripts, so this step
                                        // leaves the text as it is.
                                        new_sItemValue2 = new_sItemValue2.Replace("品名", "品名");
                                        // For example, "条码 单价" becomes "條碼 單價" after this line and
                                        // the next.
                                        new_sItemValue2 = new_sItemValue2.Replace("条码", "條碼");
                                        new_sItemValue2 = new_sItemValue2.Replace("单价", "單價");
                                        new_sItemValue2 = new_sItemValue2.Replace("数量", "數量");
                                        new_sItemValue2 = new_sItemValue2.Replace("金额", "金額");
                                        new_sItemValue2 = new_sItemValue2.Replace("原价", "原價");
                                        prnItemSet.sItemValue = new_sItemValue2;
                                    }
                                    else
                                    {
                                        string new_sItemValue = "";
                                        new_sItemValue = PrnReceipt.PMHTabHeadTitle;
                                        // Each Chinese word is replaced in place, and spaces and
                                        // other characters around it are kept. For example,
                                        // "原价/金额" becomes "Oprice/Amount".
                                        new_sItemValue = new_sItemValue.Replace("品名", "Name");
                                        new_sItemValue = new_sItemValue.Replace("条码", "Code");
                                        new_sItemValue = new_sItemValue.Replace("单价", "Price");
                                        new_sItemValue = new_sItemValue.Replace("数量", "Nums");
                                        new_sItemValue = new_sItemValue.Replace("金额", "Amount");
                                        new_sItemValue = new_sItemValue.Replace("原价", "Oprice");
                                        prnItemSet.sItemValue = new_sItemValue;
                                    }
                                    prnItemSet.iAreaSort = 1;
                                    prnItemSet.iItemValueType = 0;
                                    // As with the title, iItemNamePrnYN is 0, so only sItemValue
                                    // is marked for print.
                                    prnItemSet.iItemNamePrnYN = 0;
                                    // The list header and its separator use font 8 whatever
                                    // AllTicketFontNo holds, and take the full paper width.
                                    // Neither sets iSolid.
                                    prnItemSet.iPrnFontNo = 8;
                                    // The list header and its separator take sort numbers 10 and
                                    // 11. These are higher than any other header sort number,
                                    // which stop at 9.
                                    prnItemSet.iPrnSortNo = 10;
                                    prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                    prnItemSet.iAutoWordrap = 1;
                                    break;
                                }
                            case "PMHHeadLine":
                                // The separator is not exempt from the filter, so PMHHeadLine
                                // itself must be "1" or longer than one character for this line to
                                // be built.
                                prnItemSet.sItemName = "列表头分隔线";
                                prnItemSet.sMemo = sMemo;
                                // The separator is built by the SubStringByCharRight extension
                                // from an empty string, "-" and the paper width less 2, for
                                // example 30 on a 32-column paper. The item width stays at the
                                // full 32.
                                prnItemSet.sItemValue = string.Empty.SubStringByCharRight(int.Parse(PrnReceipt.PrnWordWidth) - 2, "-");
                                prnItemSet.iAreaSort = 1;
                                prnItemSet.iItemValueType = 0;
                                prnItemSet.iItemNamePrnYN = 0;
                                prnItemSet.iPrnFontNo = 8;
                                prnItemSet.iPrnSortNo = 11;
                                prnItemSet.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                prnItemSet.iAutoWordrap = 1;
                                break;
                        }
                        // Every case above sets a label of at least two characters, so this check
                        // keeps every entry that a case built.
                        if (prnItemSet.sItemName.Length > 1)
                        {
                            // This Add is the only place header entries enter the list.
                            list.Add(prnItemSet);
                        }
                    }
                }
            }
            // The paper width is parsed once for the item area. It sizes the PMH-based cases and
            // the four fixed entries appended after the loop.
            if (iTmpAreaSort == 2)
            {
                // The parse happens before the property scan, so a missing or non-numeric
                // PrnWordWidth throws on an area-2 request even when no item column is enabled.
                int iMaxWordLeng = int.Parse(PrnReceipt.PrnWordWidth);
                PropertyInfo[] array2 = properties;
                // The same property array is walked again. Each property adds at most one entry to
                // the item area.
                foreach (PropertyInfo prnClass2 in array2)
                {
                    // The item area scans both PMM and PMH properties. Of the PMH ones, only
                    // RoomName, ServicerName and ServicerCode have cases here. They become
                    // line-level entries at font 8, separate from the header entries of the same
                    // names.
                    if (!prnClass2.Name.Contains("PMM") && !prnClass2.Name.Contains("PMH"))
                    {
                        continue;
                    }
                    // A new entry for each property again. The PMH cases below leave sMemo
                    // unassigned, so those entries keep PrnItemSet's starting value for it.
                    PrnItemSet prnItemSet4 = new PrnItemSet();
                    object value3 = prnClass2.GetValue(PrnReceipt, null);
                    string name3 = prnClass2.Name;
                    // The memo text is computed for every property, but only the five PMM cases
                    // assign it.
                    string sMemo2 = name3.Substring(3);
                    // This area has no exemptions. A setting must be "1" or longer than one
                    // character, so a "0" or empty setting leaves that column out.
                    if (value3.ToString() != "1" && value3.ToString().Length <= 1)
                    {
                        // With no exemptions, this test alone decides whether each item column is
                        // built. For example, a ProductNums setting of "0" drops the quantity
                        // column.
                        continue;
                    }
                    // Here, too, the cases match the full property name exactly.
                    switch (name3)
                    {
                        // Each item column takes its width, wrap and bold from its own settings
                        // (the Width, Line and Solid properties) and its font from
                        // AllTicketFontNo. The width is used as configured, without passing
                        // through GetItemLen. The name column alone is built with iPrnAlign 0 and
                        // iOverWidth 2.
                        case "PMMProductName":
                            // The name, unit-price, quantity and actual-price labels are fixed
                            // Chinese text whatever TicketLanguage holds. Only the servicer label
                            // is looked up through LangHelper.
                            prnItemSet4.sItemName = "品名";
                            prnItemSet4.sMemo = sMemo2;
                            prnItemSet4.sItemValue = "";
                            prnItemSet4.iAreaSort = 2;
                            prnItemSet4.iItemValueType = 0;
                            prnItemSet4.iItemNamePrnYN = 0;
                            prnItemSet4.iPrnAlign = 0;
                            prnItemSet4.iOverWidth = 2;
                            prnItemSet4.iPrnSortNo = 1;
                            prnItemSet4.iItemWidth = int.Parse(PrnReceipt.ProductNameWidth);
                            // ProductNameLine is parsed straight into iAutoWordrap, so wrapping
                            // for this column is a user setting rather than the fixed 1 used by
                            // most other entries.
                            prnItemSet4.iAutoWordrap = int.Parse(PrnReceipt.ProductNameLine);
                            // The name column takes its bold value from NameSolid, not from a
                            // ProductName-prefixed setting.
                            prnItemSet4.iSolid = int.Parse(PrnReceipt.NameSolid);
                            prnItemSet4.iPrnFontNo = int.Parse(PrnReceipt.AllTicketFontNo);
                            break;
                        // This entry is tagged area 3, although only an area-2 request builds it.
                        // Its width, wrap and bold come from the ProductOrgPrice settings.
                        case "PMMProductOrgPrice":
                            prnItemSet4.sItemName = "单价";
                            prnItemSet4.sMemo = sMemo2;
                            prnItemSet4.sItemValue = "";
                            prnItemSet4.iAreaSort = 3;
                            // Unit price, quantity and actual price are marked iItemValueType 1;
                            // the name and servicer columns are 0.
                            prnItemSet4.iItemValueType = 1;
                            prnItemSet4.iItemNamePrnYN = 0;
                            // Unit price, servicer, quantity and actual price are built with
                            // iPrnAlign 1. Only the name column uses 0.
                            prnItemSet4.iPrnAlign = 1;
                            prnItemSet4.iItemWidth = int.Parse(PrnReceipt.ProductOrgPriceWidth);
                            // Sort numbers 1 to 5 give the column order: name, unit price,
                            // servicer, quantity, actual price.
                            prnItemSet4.iPrnSortNo = 2;
                            prnItemSet4.iAutoWordrap = int.Parse(PrnReceipt.ProductOrgPriceLine);
                            // Unit price reads ProductOrgPriceSolid, whereas quantity and actual
                            // price read NumsSolid and PriceSolid.
                            prnItemSet4.iSolid = int.Parse(PrnReceipt.ProductOrgPriceSolid);
                            prnItemSet4.iPrnFontNo = int.Parse(PrnReceipt.AllTicketFontNo);
                            break;
                        case "PMMServicer":
                            // The servicer column's label is looked up with the same localization
                            // key as PMHServicerCode below.
                            prnItemSet4.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_PrnServiceCode, "");
                            prnItemSet4.sMemo = sMemo2;
                            prnItemSet4.sItemValue = "";
                            prnItemSet4.iAreaSort = 2;
                            prnItemSet4.iItemValueType = 0;
                            prnItemSet4.iItemNamePrnYN = 0;
                            prnItemSet4.iPrnAlign = 1;
                            // ServicerWidth, ServicerLine and ServicerSolid are parsed only when
                            // the servicer column passes the filter.
                            prnItemSet4.iItemWidth = int.Parse(PrnReceipt.ServicerWidth);
                            prnItemSet4.iPrnSortNo = 3;
                            prnItemSet4.iAutoWordrap = int.Parse(PrnReceipt.ServicerLine);
                            prnItemSet4.iSolid = int.Parse(PrnReceipt.ServicerSolid);
                            prnItemSet4.iPrnFontNo = int.Parse(PrnReceipt.AllTicketFontNo);
                            break;
                        case "PMMProductNums":
                            prnItemSet4.sItemName = "数量";
                            prnItemSet4.sMemo = sMemo2;
                            prnItemSet4.sItemValue = "";
                            prnItemSet4.iAreaSort = 2;
                            prnItemSet4.iItemValueType = 1;
                            prnItemSet4.iItemNamePrnYN = 0;
                            prnItemSet4.iPrnAlign = 1;
                            // Quantity width comes from ProductNumsWidth as configured. For
                            // example, a setting of "4" gives a 4-column field at the
                            // AllTicketFontNo font.
                            prnItemSet4.iItemWidth = int.Parse(PrnReceipt.ProductNumsWidth);
                            prnItemSet4.iPrnSortNo = 4;
                            prnItemSet4.iAutoWordrap = int.Parse(PrnReceipt.ProductNumsLine);
                            prnItemSet4.iSolid = int.Parse(PrnReceipt.NumsSolid);
                            prnItemSet4.iPrnFontNo = int.Parse(PrnReceipt.AllTicketFontNo);
                            break;
                        case "PMMProductPrice":
                            prnItemSet4.sItemName = "实售价";
                            prnItemSet4.sMemo = sMemo2;
                            prnItemSet4.sItemValue = "";
                            prnItemSet4.iAreaSort = 2;
                            prnItemSet4.iItemValueType = 1;
                            prnItemSet4.iItemNamePrnYN = 0;
                            prnItemSet4.iPrnAlign = 1;
                            // The actual-price width is taken as configured. The configured column
                            // widths are not checked against the paper width here.
                            prnItemSet4.iItemWidth = int.Parse(PrnReceipt.ProductPriceWidth);
                            prnItemSet4.iPrnSortNo = 5;
                            prnItemSet4.iAutoWordrap = int.Parse(PrnReceipt.ProductPriceLine);
                            prnItemSet4.iSolid = int.Parse(PrnReceipt.PriceSolid);
                            prnItemSet4.iPrnFontNo = int.Parse(PrnReceipt.AllTicketFontNo);
                            break;
                        case "PMHRoomName":
                            // When OperationMode is "2", the label becomes a fixed hand-card
                            // label; every other setting is the same in both branches. Both
                            // branches use sort number 6 and a width from GetItemLen for the paper
                            // width at font 8.
                            if (CommBusiness.OperationMode != OperationModeEnum.美发.ToString("d"))
                            {
                                // ToString("d") renders the enum member as its decimal number, so
                                // the test above compares OperationMode with that numeric text.
                                prnItemSet4.iAreaSort = 2;
                                prnItemSet4.iPrnSortNo = 6;
                                prnItemSet4.iAutoWordrap = 1;
                                prnItemSet4.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_Name, "");
                                prnItemSet4.sItemValue = "";
                                prnItemSet4.iItemValueType = 0;
                                prnItemSet4.iItemNamePrnYN = 1;
                                prnItemSet4.iPrnFontNo = 8;
                                // iMaxWordLeng is the paper width parsed once above. It is passed
                                // with font 8 and the preview flag.
                                prnItemSet4.iItemWidth = GetItemLen(iMaxWordLeng, prnItemSet4.iPrnFontNo.Value, bPreviewFlag);
                                prnItemSet4.iSolid = 0;
                                prnItemSet4.iOverWidth = 2;
                                prnItemSet4.iPrnAlign = 0;
                            }
                            else
                            {
                                // Apart from sItemName, this branch assigns the same values as the
                                // one above, so OperationMode changes only the label of this
                                // entry.
                                prnItemSet4.iAreaSort = 2;
                                prnItemSet4.iPrnSortNo = 6;
                                prnItemSet4.iAutoWordrap = 1;
                                prnItemSet4.sItemName = "手牌号";
                                prnItemSet4.sItemValue = "";
                                prnItemSet4.iItemValueType = 0;
                                prnItemSet4.iItemNamePrnYN = 1;
                                prnItemSet4.iPrnFontNo = 8;
                                prnItemSet4.iItemWidth = GetItemLen(iMaxWordLeng, prnItemSet4.iPrnFontNo.Value, bPreviewFlag);
                                prnItemSet4.iSolid = 0;
                                prnItemSet4.iOverWidth = 2;
                                prnItemSet4.iPrnAlign = 0;
                            }
                            break;
                        case "PMHServicerName":
                            prnItemSet4.iAreaSort = 2;
                            prnItemSet4.iPrnSortNo = 7;
                            // The servicer name takes sort number 7 and the servicer code 9. The
                            // fixed service-name entry appended after the loop sits between them
                            // at 8.
                            prnItemSet4.iAutoWordrap = 1;
                            // This label uses the Main_ServiceName key. The fixed service-name
                            // entry below uses a different key, Main_PrnServiceName.
                            prnItemSet4.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName, "");
                            prnItemSet4.sItemValue = "";
                            prnItemSet4.iItemValueType = 0;
                            prnItemSet4.iItemNamePrnYN = 1;
                            prnItemSet4.iPrnFontNo = 8;
                            prnItemSet4.iItemWidth = GetItemLen(iMaxWordLeng, prnItemSet4.iPrnFontNo.Value, bPreviewFlag);
                            prnItemSet4.iSolid = 0;
                            prnItemSet4.iOverWidth = 2;
                            prnItemSet4.iPrnAlign = 0;
                            break;
                        case "PMHServicerCode":
                            prnItemSet4.iAreaSort = 2;
                            prnItemSet4.iPrnSortNo = 9;
                            prnItemSet4.iAutoWordrap = 1;
                            prnItemSet4.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_PrnServiceCode, "");
                            prnItemSet4.sItemValue = "";
                            prnItemSet4.iItemValueType = 0;
                            prnItemSet4.iItemNamePrnYN = 1;
                            prnItemSet4.iPrnFontNo = 8;
                            prnItemSet4.iItemWidth = GetItemLen(iMaxWordLeng, prnItemSet4.iPrnFontNo.Value, bPreviewFlag);
                            prnItemSet4.iSolid = 0;
                            prnItemSet4.iOverWidth = 2;
                            prnItemSet4.iPrnAlign = 0;
                            break;
                    }
                    if (prnItemSet4.sItemName.Length > 1)
                    {
                        // Configured entries are added during the scan. The four fixed entries are
                        // appended after it, so in the list they always follow the scanned ones.
                        list.Add(prnItemSet4);
                    }
                }
                // These four entries are appended on every area-2 request, whatever the settings
                // hold. They are service name (sort 8), original price (10), discount (11) and
                // billing time (12). They fit between the configured entries at sort numbers 6, 7
                // and 9. All four use font 8 and no bold.
                PrnItemSet prnItemSet5 = new PrnItemSet();
                // The fixed entries assign neither sMemo nor sUserDefStr. Those members keep
                // PrnItemSet's starting values.
                prnItemSet5.iAreaSort = 2;
                prnItemSet5.iPrnSortNo = 8;
                prnItemSet5.iAutoWordrap = 1;
                // This lookup runs on every area-2 call, even when no item column is enabled.
                prnItemSet5.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_PrnServiceName, "");
                prnItemSet5.sItemValue = "";
                prnItemSet5.iItemValueType = 0;
                prnItemSet5.iItemNamePrnYN = 1;
                prnItemSet5.iPrnFontNo = 8;
                prnItemSet5.iItemWidth = GetItemLen(iMaxWordLeng, prnItemSet5.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet5.iSolid = 0;
                prnItemSet5.iOverWidth = 2;
                prnItemSet5.iPrnAlign = 0;
                list.Add(prnItemSet5);
                // A new object is created before each fixed entry. Without it, the following
                // assignments would change the entry already added to the list.
                prnItemSet5 = new PrnItemSet();
                prnItemSet5.iAreaSort = 2;
                prnItemSet5.iPrnSortNo = 10;
                // Original price is the only fixed entry built with wrapping off.
                prnItemSet5.iAutoWordrap = 0;
                // This original-price label is fixed. The footer's PMEProductOrgAmount instead
                // picks its label by TicketLanguage.
                prnItemSet5.sItemName = "原价";
                prnItemSet5.sItemValue = "";
                // Original price and discount are the only fixed entries marked iItemValueType 1.
                // Service name and billing time are 0.
                prnItemSet5.iItemValueType = 1;
                prnItemSet5.iItemNamePrnYN = 1;
                prnItemSet5.iPrnFontNo = 8;
                // Original price and discount split the paper between them. Original price is
                // sized from a fixed 16 columns and discount from the paper width less 16, each
                // passed through GetItemLen at font 8. On 32 columns the arguments are 16 and 16;
                // on 48 columns they are 16 and 32. A paper width under 16 passes a negative
                // number to the discount call.
                prnItemSet5.iItemWidth = GetItemLen(16, prnItemSet5.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet5.iSolid = 0;
                prnItemSet5.iOverWidth = 2;
                // Original price is aligned 0 and discount 1. The other two fixed entries are
                // aligned 0.
                prnItemSet5.iPrnAlign = 0;
                list.Add(prnItemSet5);
                prnItemSet5 = new PrnItemSet();
                prnItemSet5.iAreaSort = 2;
                prnItemSet5.iPrnSortNo = 11;
                prnItemSet5.iAutoWordrap = 1;
                prnItemSet5.sItemName = "折扣";
                prnItemSet5.sItemValue = "";
                prnItemSet5.iItemValueType = 1;
                prnItemSet5.iItemNamePrnYN = 1;
                prnItemSet5.iPrnFontNo = 8;
                prnItemSet5.iItemWidth = GetItemLen(iMaxWordLeng - 16, prnItemSet5.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet5.iSolid = 0;
                prnItemSet5.iOverWidth = 2;
                prnItemSet5.iPrnAlign = 1;
                list.Add(prnItemSet5);
                prnItemSet5 = new PrnItemSet();
                prnItemSet5.iAreaSort = 2;
                prnItemSet5.iPrnSortNo = 12;
                prnItemSet5.iAutoWordrap = 1;
                // Billing time is sized from the full paper width at font 8, like the service-name
                // entry.
                prnItemSet5.sItemName = "计费时间";
                prnItemSet5.sItemValue = "";
                prnItemSet5.iItemValueType = 0;
                prnItemSet5.iItemNamePrnYN = 1;
                prnItemSet5.iPrnFontNo = 8;
                prnItemSet5.iItemWidth = GetItemLen(iMaxWordLeng, prnItemSet5.iPrnFontNo.Value, bPreviewFlag);
                prnItemSet5.iSolid = 0;
                prnItemSet5.iOverWidth = 2;
                prnItemSet5.iPrnAlign = 0;
                list.Add(prnItemSet5);
            }
            // Areas 1 and 2 return here. Only 3 goes on to the footer loop, and any other number
            // returns the list still empty.
            if (iTmpAreaSort != 3)
            {
                // Returning here keeps a header or item request from also scanning footer
                // properties.
                return list;
            }
            PropertyInfo[] array3 = properties;
            // The footer loop walks the same reflected array. Each PME property yields at most one
            // footer entry.
            foreach (PropertyInfo prnClass3 in array3)
            {
                // The prefix is again matched with Contains, so "PME" anywhere in a property name
                // passes.
                if (!prnClass3.Name.Contains("PME"))
                {
                    continue;
                }
                // A new entry per footer property. Members a case does not assign, such as the
                // font for most labelled fields, keep PrnItemSet's starting values.
                PrnItemSet prnItemSet6 = new PrnItemSet();
                object value4 = prnClass3.GetValue(PrnReceipt, null);
                string name4 = prnClass3.Name;
                string sMemo3 = name4.Substring(3);
                // This is the same flag rule as the header, but only the three ticket end notes
                // are exempt. Every other footer field, including the separator line, needs "1" or
                // text longer than one character.
                if (value4.ToString() != "1" && value4.ToString().Length <= 1 && !name4.Contains("PMETicketEndNote"))
                {
                    // For a skipped footer field, settings such as TicketTotalFontNo or an
                    // end-note font are never read.
                    continue;
                }
                switch (name4)
                {
                    case "PMEEndLine":
                        // The separator's label and value do not depend on TicketLanguage.
                        prnItemSet6.sItemName = "表尾区分隔线";
                        // The footer separator is built like the header separator: width less 2
                        // passed to SubStringByCharRight, for example 30 on a 32-column paper,
                        // with the item width at the full paper width. It sets no font and no
                        // iSolid.
                        prnItemSet6.sItemValue = string.Empty.SubStringByCharRight(int.Parse(PrnReceipt.PrnWordWidth) - 2, "-");
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 0;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        // The separator comes first in the footer, at sort number 1.
                        prnItemSet6.iPrnSortNo = 1;
                        break;
                    // Most footer fields follow one pattern. The label depends on TicketLanguage:
                    // "中文小票" picks the simplified label, "繁體小票" the traditional one, and any other
                    // value the English one. The value is left empty, the width is the full paper
                    // width, and bold is set only when PrnHeadEndSolid is "1". Comments on later
                    // cases note only where a case departs from this.
                    case "PMETradeAssistant":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "营业员";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "營業員";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "SalesClerk";
                        }
                        // The chosen label is copied into sUserDefStr here as well.
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        // Trade assistant is sort 2, directly after the separator.
                        prnItemSet6.iPrnSortNo = 2;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipCardNo":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "会员卡号";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "會員卡號";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "MemberCardNo";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        // Card number and identity number both use sort 3. Member name and type
                        // share 4, and telephone and address follow at 5 and 6.
                        prnItemSet6.iPrnSortNo = 3;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    // The identity number shares iPrnSortNo 3 with PMEVipCardNo.
                    case "PMEIdentityNo":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "身份证号";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "身份證號";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "IDNumber";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 3;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipName":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "会员姓名";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "會員姓名";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "MemberName";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 4;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    // The member type shares iPrnSortNo 4 with PMEVipName.
                    case "PMEVipType":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "会员类型";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "會員類型";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "MemberType";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 4;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipTel":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "会员电话";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "會員電話";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "MemberTel";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 5;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipAddress":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "会员地址";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "會員地址";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "MemberAdd";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 6;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipCardYe":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "储卡余额";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "儲卡餘額";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "CardBalance";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        // Balances, points, totals and change are marked iItemValueType 1. Text
                        // fields such as names, card numbers and the address are 0.
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        // The stored-card balance is sort 7, and the second balance field shares
                        // that number.
                        prnItemSet6.iPrnSortNo = 7;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipJKYKTYe":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "聚客一卡通余额";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            // Outside Chinese receipts this label is the same text as the
                            // stored-card balance label. The entry also shares iPrnSortNo 7 with
                            // PMEVipCardYe.
                            prnItemSet6.sItemName = "儲卡餘額";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "CardBalance";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 7;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipBCJiFen":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "本次积分";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "本次積分";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "ThisIntegral";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        // This-time points, cumulative points, cumulative spending and member
                        // change take sorts 8, 9, 10 and 11, one field each.
                        prnItemSet6.iPrnSortNo = 8;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipLJJiFen":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "累计积分";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "纍計積分";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "CumulativeIntegral";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 9;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipSaleTotal":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "会员累计消费金额";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "會員纍計消費金額";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "CumulativeConsumption";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 10;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipChange":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "会员零钱";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "會員零錢";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "MemberChange";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 11;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    // The card-issuing store always uses a fixed Chinese label, whatever
                    // TicketLanguage holds. It takes sort number 12.
                    case "PMEIssueStore":
                        prnItemSet6.sItemName = "开卡门店";
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 12;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    // The member payment detail shares iPrnSortNo 12 with PMEIssueStore. It prints
                    // no label (iItemNamePrnYN 0).
                    case "PMEVipItemTimes":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "会员付款明细";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "會員付款明細";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "MemberPayDetail";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 0;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 12;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMETotalPackageNums":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "总件数";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "總件數";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "TotalPieces";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        // Total pieces opens the totals group at sort 13. Total quantity, total
                        // amount, original amount, discount and amount due follow at 14 to 18.
                        prnItemSet6.iPrnSortNo = 13;
                        prnItemSet6.iAutoWordrap = 1;
                        // The total-pieces font is read with Convert.ToInt32, so a null
                        // TicketTotalFontNo gives font 0 here rather than an exception. The same
                        // holds for the total amount and the amount due.
                        prnItemSet6.iPrnFontNo = Convert.ToInt32(PrnReceipt.TicketTotalFontNo);
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMETotalNums":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "总数量";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "總數量";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "TotalNums";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        // Total quantity sits between total pieces at 13 and total amount at 15.
                        prnItemSet6.iPrnSortNo = 14;
                        // The total quantity uses the fixed font 8, not the total font used by the
                        // neighbouring totals.
                        prnItemSet6.iPrnFontNo = 8;
                        // When PrnHeadEndSolid is "1", the total quantity takes the full paper
                        // width and wraps. Otherwise it takes half the width, 16 on 32 columns,
                        // with wrapping off.
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                            prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                            prnItemSet6.iAutoWordrap = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                            prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth) / 2;
                            prnItemSet6.iAutoWordrap = 0;
                        }
                        break;
                    case "PMETotalAmount":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "总金额";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "總金額";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "TotalAmt";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        // Convert.ToInt32 turns only null into 0. Non-numeric text such as "a"
                        // still throws a FormatException.
                        prnItemSet6.iPrnFontNo = Convert.ToInt32(PrnReceipt.TicketTotalFontNo);
                        // The total amount follows the same full-or-half width split as the total
                        // quantity, but it wraps in both branches and uses iPrnAlign 0.
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                            prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                            prnItemSet6.iAutoWordrap = 1;
                            prnItemSet6.iPrnAlign = 0;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                            // With the half width, 32 columns give 16, and 33 columns also give 16
                            // because of integer division.
                            prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth) / 2;
                            prnItemSet6.iAutoWordrap = 1;
                            prnItemSet6.iPrnAlign = 0;
                        }
                        prnItemSet6.iPrnSortNo = 15;
                        break;
                    case "PMEProductOrgAmount":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "原价";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "原價";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "OrgPrice";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        // The original amount takes the full paper width when PrnHeadEndSolid is
                        // "1" and a fixed 12 columns otherwise. It wraps in both cases.
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                            prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                            prnItemSet6.iAutoWordrap = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                            // This fixed 12 does not depend on the paper width. On a 48-column
                            // paper the original amount still takes 12 columns when
                            // PrnHeadEndSolid is not "1".
                            prnItemSet6.iItemWidth = 12;
                            prnItemSet6.iAutoWordrap = 1;
                        }
                        // Original amount is sort 16, after total amount at 15 and before discount
                        // at 17.
                        prnItemSet6.iPrnSortNo = 16;
                        break;
                    case "PMETotalYh":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "折扣金额";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "優惠";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "Discount";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        // Both branches set the same width, wrap and alignment, so PrnHeadEndSolid
                        // changes only the bold flag of the discount.
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                            prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                            prnItemSet6.iAutoWordrap = 1;
                            prnItemSet6.iPrnAlign = 0;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                            prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                            prnItemSet6.iAutoWordrap = 1;
                            prnItemSet6.iPrnAlign = 0;
                        }
                        prnItemSet6.iPrnSortNo = 17;
                        break;
                    case "PMEMustPay":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "应收";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "應收金額";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "AmountReceive";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        // The amount due uses the total font and the full paper width. Its bold
                        // flag follows PrnHeadEndSolid like the other footer fields.
                        prnItemSet6.iPrnFontNo = Convert.ToInt32(PrnReceipt.TicketTotalFontNo);
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        // The amount due is sort 18, the last of the totals group.
                        prnItemSet6.iPrnSortNo = 18;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    // The payment detail and the member payment detail always use fixed Chinese
                    // labels and print no label. They take sort numbers 19 and 20.
                    case "PMEPayTypeInfo":
                        prnItemSet6.sItemName = "付款明细";
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        // iItemNamePrnYN 0 here matches the member payment detail entries. Their
                        // fixed labels stay in sItemName for the length test.
                        prnItemSet6.iItemNamePrnYN = 0;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 19;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEVipPayInfo":
                        prnItemSet6.sItemName = "会员付款明细";
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 0;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnSortNo = 20;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMERetPay":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "找零";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            // Simplified and traditional receipts get the same label for change.
                            prnItemSet6.sItemName = "找零";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "GiveChange";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 1;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        // Change is sized at the paper width less 20: 12 columns on a 32-column
                        // paper. A paper width of 20 or less gives zero or a negative width. Its
                        // sort number 23 leaves 21 and 22 unused in this method.
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth) - 20;
                        // Change is aligned 1. The other labelled footer fields either set 0 or
                        // leave alignment unassigned.
                        prnItemSet6.iPrnAlign = 1;
                        prnItemSet6.iPrnSortNo = 23;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    // The payment number and voucher number are full-width text fields with
                    // iPrnAlign 0. They take sort numbers 24 and 25.
                    case "PMEWxTrade":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "支付单号";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "支付單號";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "PaymentNo";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        // The payment number sets iPrnAlign 0 explicitly, as the voucher number
                        // does below.
                        prnItemSet6.iPrnAlign = 0;
                        prnItemSet6.iPrnSortNo = 24;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEPayVoucher":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "凭证号";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "憑證號";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "PayVoucher";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        prnItemSet6.iPrnAlign = 0;
                        prnItemSet6.iPrnSortNo = 25;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    // The settlement time takes sort number 26. It is the last labelled field
                    // before the memo and the end notes.
                    case "PMESettleTime":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "时间";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "時間";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "PayTime";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                        // Settlement time uses the full paper width and follows PrnHeadEndSolid
                        // for bold only.
                        prnItemSet6.iPrnSortNo = 26;
                        prnItemSet6.iAutoWordrap = 1;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    case "PMEBillMemo":
                        if (PrnReceipt.TicketLanguage == "中文小票")
                        {
                            prnItemSet6.sItemName = "备注";
                        }
                        else if (PrnReceipt.TicketLanguage == "繁體小票")
                        {
                            prnItemSet6.sItemName = "備註";
                        }
                        else
                        {
                            prnItemSet6.sItemName = "Remarks";
                        }
                        prnItemSet6.sUserDefStr = prnItemSet6.sItemName;
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = "";
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 1;
                        // The memo width is what GetItemLen gives for the paper width and this
                        // entry's font, less 6, and never below 2. If GetItemLen gives 32, the
                        // width is 26. If it gives 5, the result is -1 and becomes 2. The starting
                        // value of 2 is always overwritten by the next line.
                        int iMaxItemWidth = 2;
                        // The memo font is read from AllTicketFontNo through Convert.ToInt32, so
                        // null gives font 0. The paper width is still parsed with int.Parse, which
                        // throws on null.
                        prnItemSet6.iPrnFontNo = Convert.ToInt32(PrnReceipt.AllTicketFontNo);
                        iMaxItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet6.iPrnFontNo.Value, bPreviewFlag) - 6;
                        // Zero or a negative result is replaced by the floor of 2, so a very
                        // narrow paper or a large font still yields a usable width.
                        if (iMaxItemWidth <= 0)
                        {
                            iMaxItemWidth = 2;
                        }
                        prnItemSet6.iItemWidth = iMaxItemWidth;
                        prnItemSet6.iPrnSortNo = 27;
                        prnItemSet6.iAutoWordrap = 1;
                        if (PrnReceipt.PrnHeadEndSolid == "1")
                        {
                            prnItemSet6.iSolid = 1;
                        }
                        else
                        {
                            prnItemSet6.iSolid = 0;
                        }
                        break;
                    // The end notes follow the same rules as the head notes. Each has its own font
                    // and bold settings, a width from GetItemLen unless the text holds '@' or '＠',
                    // and iOverWidth 2. They take sort numbers 28 to 30.
                    case "PMETicketEndNote1":
                        prnItemSet6.sItemName = "票尾1";
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = PrnReceipt.PMETicketEndNote1;
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 0;
                        // End notes are exempt from the footer filter, so this font setting is
                        // parsed on every area-3 call that has the property, even for a blank
                        // note.
                        prnItemSet6.iPrnFontNo = int.Parse(PrnReceipt.TicketEndNote1FontNo);
                        if (!string.IsNullOrWhiteSpace(prnItemSet6.sItemValue))
                        {
                            if (prnItemSet6.sItemValue.Contains("@") || prnItemSet6.sItemValue.Contains("＠"))
                            {
                                prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                            }
                            else
                            {
                                prnItemSet6.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet6.iPrnFontNo.Value, bPreviewFlag);
                            }
                        }
                        else
                        {
                            prnItemSet6.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet6.iPrnFontNo.Value, bPreviewFlag);
                        }
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iOverWidth = 2;
                        prnItemSet6.iPrnSortNo = 28;
                        // EndLine1Solid is parsed last. A non-numeric width or font setting above
                        // would already have thrown before it is read.
                        prnItemSet6.iSolid = int.Parse(PrnReceipt.EndLine1Solid);
                        break;
                    case "PMETicketEndNote2":
                        prnItemSet6.sItemName = "票尾2";
                        prnItemSet6.sMemo = sMemo3;
                        prnItemSet6.sItemValue = PrnReceipt.PMETicketEndNote2;
                        prnItemSet6.iAreaSort = 3;
                        prnItemSet6.iItemValueType = 0;
                        prnItemSet6.iItemNamePrnYN = 0;
                        // Note 2 reads its own font setting, so each end note can use a different
                        // size.
                        prnItemSet6.iPrnFontNo = int.Parse(PrnReceipt.TicketEndNote2FontNo);
                        if (!string.IsNullOrWhiteSpace(prnItemSet6.sItemValue))
                        {
                            if (prnItemSet6.sItemValue.Contains("@") || prnItemSet6.sItemValue.Contains("＠"))
                            {
                                prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                            }
                            else
                            {
                                prnItemSet6.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet6.iPrnFontNo.Value, bPreviewFlag);
                            }
                        }
                        else
                        {
                            prnItemSet6.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet6.iPrnFontNo.Value, bPreviewFlag);
                        }
                        prnItemSet6.iAutoWordrap = 1;
                        prnItemSet6.iOverWidth = 2;
                        prnItemSet6.iPrnSortNo = 29;
                        // EndLine2Solid supplies the bold value for end note 2.
                        prnItemSet6.iSolid = int.Parse(PrnReceipt.EndLine2Solid);
                        break;
                    case "PMETicketEndNote3":
                        {
                            prnItemSet6.sItemName = "票尾3";
                            prnItemSet6.sMemo = sMemo3;
                            prnItemSet6.sItemValue = PrnReceipt.PMETicketEndNote3;
                            prnItemSet6.iAreaSort = 3;
                            prnItemSet6.iItemValueType = 0;
                            prnItemSet6.iItemNamePrnYN = 0;
                            // Note 3 mirrors notes 1 and 2. The braces only scope the case body.
                            prnItemSet6.iPrnFontNo = int.Parse(PrnReceipt.TicketEndNote3FontNo);
                            if (!string.IsNullOrWhiteSpace(prnItemSet6.sItemValue))
                            {
                                if (prnItemSet6.sItemValue.Contains("@") || prnItemSet6.sItemValue.Contains("＠"))
                                {
                                    prnItemSet6.iItemWidth = int.Parse(PrnReceipt.PrnWordWidth);
                                }
                                else
                                {
                                    prnItemSet6.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet6.iPrnFontNo.Value, bPreviewFlag);
                                }
                            }
                            else
                            {
                                prnItemSet6.iItemWidth = GetItemLen(int.Parse(PrnReceipt.PrnWordWidth), prnItemSet6.iPrnFontNo.Value, bPreviewFlag);
                            }
                            prnItemSet6.iAutoWordrap = 1;
                            prnItemSet6.iOverWidth = 2;
                            prnItemSet6.iPrnSortNo = 30;
                            // EndLine3Solid supplies the bold value for end note 3.
                            prnItemSet6.iSolid = int.Parse(PrnReceipt.EndLine3Solid);
                            break;
                        }
                }
                // Every footer case sets a label of at least two characters, so this check keeps
                // every entry that a case built.
                if (prnItemSet6.sItemName.Length > 1)
                {
                    // This is the only place footer entries enter the list.
                    list.Add(prnItemSet6);
                }
            }
            // The list comes back in reflection order with area and sort numbers on each entry.
            // This method never sorts it.
            return list;
        }
    }
}
