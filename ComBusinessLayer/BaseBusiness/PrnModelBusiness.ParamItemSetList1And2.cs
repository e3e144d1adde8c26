/*
 * Builds the printer item settings for two receipt layouts of an order or service slip, one area
 * at a time. GetParamItemSetList1 and GetParamItemSetList2 each take the receipt width from
 * PrinterParamDto.PrnWordWidth. Each returns a new list of PrnItemSet rows for the requested area:
 * 1 is the header, 2 is the per-item row template and 3 is the footer. Both read the shared
 * CommBusiness operation mode and store flag to decide which optional header rows to add. Every
 * row width is converted through GetItemLen with the row's own font number and the preview flag.
 */
using Models.DtoModels;
using System.Collections.Generic;
using ComBusinessLayer.IBaseBusiness;
using Models.PrintModels;
using Newtonsoft.Json;
using System.Management;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// Printer management partial class
    /// </summary>
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        #region PrnReceipt receipt area

        /// <summary>
        /// Build the data for the order/service area layout 1
        /// </summary>
        /// <param name="PrnReceipt">printer receipt settings</param>
        /// <param name="iTmpAreaSort">area type</param>
        /// <param name="bPreviewFlag">whether this is a preview</param>
        /// <param name="PrnSendParam">print parameters</param>
        private List<PrnItemSet> GetParamItemSetList1(PrinterParamDto PrnReceipt, int iTmpAreaSort, bool bPreviewFlag, PrnSendModelDto PrnSendParam)
        {
            // A new list is built on each call. Only one of the three area blocks below matches,
            // so any iTmpAreaSort other than 1, 2 or 3 returns an empty list. The rows are added
            // in print order, and that order matters wherever rows share a sort number.
            List<PrnItemSet> lstItemSet = new List<PrnItemSet>();
            PrnItemSet prnItemSet = new PrnItemSet();
            // int.Parse throws FormatException if PrnWordWidth is not numeric and
            // ArgumentNullException if it is null. Every width and padding length in this method
            // comes from this value, so a bad setting fails before any row is built.
            int iItemLen = int.Parse(PrnReceipt.PrnWordWidth); // receipt width, letters

            if (iTmpAreaSort == 1)
            {
                //----header area start----
                // ---- store name ----
                prnItemSet = new PrnItemSet();
                // Header rows all carry iAreaSort 1. The store name is the only row here with font
                // 12 and iSolid 1. Its value is left empty, and iItemNamePrnYN is 0, so the label
                // is not flagged for printing.
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 1;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "店名";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 12;
                // GetItemLen receives the width in letters, this row's font number and the preview
                // flag. Each row is therefore converted with its own font and not with one shared
                // value.
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 1;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                lstItemSet.Add(prnItemSet);
                // ToString("d") turns the enum member into its numeric value as a string, so this
                // compares OperationMode with that number. In 美发 mode the cashier row is not
                // added, which leaves a gap at sort number 2.
                if (CommBusiness.OperationMode != OperationModeEnum.美发.ToString("d"))
                {
                    // ---- cashier name ----
                    prnItemSet = new PrnItemSet();
                    prnItemSet.iAreaSort = 1;
                    prnItemSet.iPrnSortNo = 2;
                    prnItemSet.iAutoWordrap = 1;
                    // The label comes from the localized string for Constants.Main_Name and not
                    // from a fixed literal. Unlike the store name, iItemNamePrnYN is 1 here.
                    prnItemSet.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_Name, "");
                    prnItemSet.sItemValue = "";
                    prnItemSet.iItemValueType = 0;
                    prnItemSet.iItemNamePrnYN = 1;
                    prnItemSet.iPrnFontNo = 8;
                    prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                    prnItemSet.iSolid = 0;
                    prnItemSet.iOverWidth = 2;
                    prnItemSet.iPrnAlign = 0;
                    lstItemSet.Add(prnItemSet);
                }
                // The bed number row is added only when chescardflag is exactly 0. Any other value
                // skips it, and the hand tag row becomes the first row at sort number 3.
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                {
                    // ---- item (bed number) ----
                    prnItemSet = new PrnItemSet();
                    prnItemSet.iAreaSort = 1;
                    prnItemSet.iPrnSortNo = 3;
                    prnItemSet.iAutoWordrap = 1;
                    prnItemSet.sItemName = "床位号";
                    prnItemSet.sItemValue = "";
                    prnItemSet.iItemValueType = 0;
                    prnItemSet.iItemNamePrnYN = 1;
                    prnItemSet.iPrnFontNo = 8;
                    prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                    prnItemSet.iSolid = 0;
                    prnItemSet.iOverWidth = 2;
                    prnItemSet.iPrnAlign = 0;
                    lstItemSet.Add(prnItemSet);
                }

                // ---- item (hand tag number) ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                // The hand tag, order time and optional bed number rows all use sort number 3.
                // Within this method only the order of the Add calls separates them.
                prnItemSet.iPrnSortNo = 3;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "手牌号";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                lstItemSet.Add(prnItemSet);
                // ---- item (order time) ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 3;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "下单时间";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                lstItemSet.Add(prnItemSet);
                // ---- item (remark) ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                // The sort numbers are fixed values and are not counted up. Skipping the optional
                // rows does not renumber the remark row or the rows after it.
                prnItemSet.iPrnSortNo = 4;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "备注";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                lstItemSet.Add(prnItemSet);
                // ---- Item list header ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 5;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "列表头";
                // The column widths are iItemLen - 16, 8 and 8, so they add up to the receipt
                // width for any width. For example, a 32-letter width gives 16 + 8 + 8 = 32. A
                // width under 16 makes the first width negative.
                prnItemSet.sItemValue =
                    ("项目/商品").SubStringByCharRight(iItemLen - 16, " ") +
                    ("数量").SubStringByCharRight(8, " ") +
                    ("实售价").SubStringByCharRight(8, " ");
                prnItemSet.iItemValueType = 0;
                // The value already holds the whole prebuilt column line, so the name is flagged
                // not to print (iItemNamePrnYN 0). The same holds for the split line below.
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                lstItemSet.Add(prnItemSet);
                // ---- split line ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 6;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "分隔线";
                // A single "-" is passed with width iItemLen and "-" as the fill text, so this
                // row's value depends only on the receipt width.
                prnItemSet.sItemValue = ("-").SubStringByCharRight(iItemLen, "-");
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                lstItemSet.Add(prnItemSet);
                //----header area end----
            }

            if (iTmpAreaSort == 2)
            {
                //----item list start----
                // ---- product name ----
                prnItemSet = new PrnItemSet();
                // Area 2 rows describe one item line and leave every value empty. The name and
                // quantity have iAutoWordrap 0, and only the price has iAutoWordrap 1. All three
                // rows use font 16, twice the header's font 8.
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 1;
                prnItemSet.iAutoWordrap = 0;
                prnItemSet.sItemName = "品名";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 16;
                // The name column gets iItemLen - 18, with fixed widths of 6 and 10 for quantity
                // and price. For 32 letters this passes 14, 6 and 10, which add up to 30. The
                // header columns at this width are 16, 8 and 8.
                prnItemSet.iItemWidth = GetItemLen(iItemLen - 18, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                lstItemSet.Add(prnItemSet);
                // ---- quantity ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 2;
                prnItemSet.iAutoWordrap = 0;
                prnItemSet.sItemName = "数量";
                prnItemSet.sItemValue = "";
                // The quantity and price rows set iItemValueType to 1. Every text row in this
                // method uses 0.
                prnItemSet.iItemValueType = 1;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 16;
                prnItemSet.iItemWidth = GetItemLen(6, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                // The quantity and price use iPrnAlign 1. The name uses 0, and the header and
                // separator rows use 2.
                prnItemSet.iPrnAlign = 1;
                lstItemSet.Add(prnItemSet);
                // ---- actual price ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 3;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "实售价";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 1;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 16;
                // The price width is a fixed 10 letters, whatever the receipt width. Only the name
                // column grows or shrinks with PrnWordWidth.
                prnItemSet.iItemWidth = GetItemLen(10, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 1;
                lstItemSet.Add(prnItemSet);
                //----item list end----
            }

            // The footer is one split line built the same way as the header's split line: the same
            // value, font 8 and alignment 2. Its sort number is 1.
            if (iTmpAreaSort == 3)
            {
                //----footer area start----
                // ---- split line ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 1;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "分隔线";
                // The footer dashes are rebuilt from iItemLen on each call, so they match the
                // header line for the same printer setting.
                prnItemSet.sItemValue = ("-").SubStringByCharRight(iItemLen, "-");
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                lstItemSet.Add(prnItemSet);
                //----footer area end----
            }

            // The caller gets only the rows for the one area it asked for. Building a full receipt
            // takes a separate call for each of areas 1, 2 and 3.
            return lstItemSet;
        }

        /// <summary>
        /// Build the data for the order/service area layout 2
        /// </summary>
        /// <param name="PrnReceipt">printer receipt settings</param>
        /// <param name="iTmpAreaSort">area type</param>
        /// <param name="bPreviewFlag">whether this is a preview</param>
        /// <param name="PrnSendParam">print parameters</param>
        private List<PrnItemSet> GetParamItemSetList2(PrinterParamDto PrnReceipt, int iTmpAreaSort, bool bPreviewFlag, PrnSendModelDto PrnSendParam)
        {
            // This layout follows the same area scheme as GetParamItemSetList1, with three
            // differences. There is no order time row. The list header has two columns, service
            // name and quantity. Every item row uses font 8 instead of 16.
            List<PrnItemSet> lstItemSet = new List<PrnItemSet>();
            PrnItemSet prnItemSet = new PrnItemSet();
            // The same parse rule applies here. A missing or non-numeric PrnWordWidth throws
            // before any row is added.
            int iItemLen = int.Parse(PrnReceipt.PrnWordWidth); // receipt width, letters

            if (iTmpAreaSort == 1)
            {
                //----header area start----
                // ---- store name ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 1;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "店名";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 12;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 1;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                lstItemSet.Add(prnItemSet);
                // The same 美发 mode check as layout 1 drops the cashier row, and its sort number 2
                // stays unused.
                if (CommBusiness.OperationMode != OperationModeEnum.美发.ToString("d"))
                {
                    // ---- cashier name ----
                    prnItemSet = new PrnItemSet();
                    prnItemSet.iAreaSort = 1;
                    prnItemSet.iPrnSortNo = 2;
                    prnItemSet.iAutoWordrap = 1;
                    prnItemSet.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_Name, "");
                    prnItemSet.sItemValue = "";
                    prnItemSet.iItemValueType = 0;
                    prnItemSet.iItemNamePrnYN = 1;
                    prnItemSet.iPrnFontNo = 8;
                    prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                    prnItemSet.iSolid = 0;
                    prnItemSet.iOverWidth = 2;
                    prnItemSet.iPrnAlign = 0;
                    lstItemSet.Add(prnItemSet);
                }
                // The bed number row again depends on chescardflag being 0. Without it, the hand
                // tag row is the only header row at sort number 3.
                if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                {
                    // ---- item (bed number) ----
                    prnItemSet = new PrnItemSet();
                    prnItemSet.iAreaSort = 1;
                    prnItemSet.iPrnSortNo = 3;
                    prnItemSet.iAutoWordrap = 1;
                    prnItemSet.sItemName = "床位号";
                    prnItemSet.sItemValue = "";
                    prnItemSet.iItemValueType = 0;
                    prnItemSet.iItemNamePrnYN = 1;
                    prnItemSet.iPrnFontNo = 8;
                    prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                    prnItemSet.iSolid = 0;
                    prnItemSet.iOverWidth = 2;
                    prnItemSet.iPrnAlign = 0;
                    lstItemSet.Add(prnItemSet);
                }

                // ---- item (hand tag number) ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                // With the order time row absent, at most the bed number and hand tag rows share
                // sort number 3 in this layout.
                prnItemSet.iPrnSortNo = 3;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "手牌号";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                lstItemSet.Add(prnItemSet);
                // ---- item (remark) ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 4;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "备注";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 1;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                lstItemSet.Add(prnItemSet);
                // ---- Item list header ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 5;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "列表头";
                // Two columns of iItemLen - 8 and 8 add up to the receipt width. For example, 32
                // letters gives 24 + 8. These widths match the service name and quantity item rows
                // below.
                prnItemSet.sItemValue =
                    ("服务名称").SubStringByCharRight(iItemLen - 8, " ") +
                    ("数量").SubStringByCharRight(8, " ");
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                lstItemSet.Add(prnItemSet);
                // ---- split line ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 6;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "分隔线";
                prnItemSet.sItemValue = ("-").SubStringByCharRight(iItemLen, "-");
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                lstItemSet.Add(prnItemSet);
                //----header area end----
            }

            if (iTmpAreaSort == 2)
            {
                //----item list start----
                // ---- service name ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 1;
                // The service name does not wrap (iAutoWordrap 0) and uses font 8, the same font
                // as the header, unlike the font 16 product name in layout 1.
                prnItemSet.iAutoWordrap = 0;
                prnItemSet.sItemName = "服务名称";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                // For a 32-letter width this passes 24 to GetItemLen, the same width as the
                // header's service name column.
                prnItemSet.iItemWidth = GetItemLen(iItemLen - 8, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                lstItemSet.Add(prnItemSet);
                // ---- quantity ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 2;
                prnItemSet.iPrnSortNo = 2;
                // Here the quantity row has iAutoWordrap 1 and iPrnAlign 0. In layout 1 the
                // quantity row uses 0 and 1.
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "数量";
                prnItemSet.sItemValue = "";
                prnItemSet.iItemValueType = 1;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                // The quantity width is a fixed 8 letters, matching the 8 reserved for the
                // quantity heading in the list header.
                prnItemSet.iItemWidth = GetItemLen(8, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 0;
                lstItemSet.Add(prnItemSet);
                //----item list end----
            }

            // The footer block matches layout 1 setting for setting: one full-width dash line at
            // font 8.
            if (iTmpAreaSort == 3)
            {
                //----footer area start----
                // ---- split line ----
                prnItemSet = new PrnItemSet();
                prnItemSet.iAreaSort = 1;
                prnItemSet.iPrnSortNo = 1;
                prnItemSet.iAutoWordrap = 1;
                prnItemSet.sItemName = "分隔线";
                prnItemSet.sItemValue = ("-").SubStringByCharRight(iItemLen, "-");
                prnItemSet.iItemValueType = 0;
                prnItemSet.iItemNamePrnYN = 0;
                prnItemSet.iPrnFontNo = 8;
                prnItemSet.iItemWidth = GetItemLen(iItemLen, (int)prnItemSet.iPrnFontNo, bPreviewFlag);
                prnItemSet.iSolid = 0;
                prnItemSet.iOverWidth = 2;
                prnItemSet.iPrnAlign = 2;
                lstItemSet.Add(prnItemSet);
                //----footer area end----
            }

            // As in layout 1, an unmatched iTmpAreaSort reaches this line with the list still
            // empty.
            return lstItemSet;
        }
        #endregion
    }
}
