 /*
  * Builds the print layout entries for a commission receipt, one section per call, with
  * iTmpAreaSort choosing the section. Section 1 returns the header rows: store name, an optional
  * area row, an optional bed-number row, hand tag number, remark, column header and a dash
  * separator. Section 2 returns the name and quantity detail columns, and section 3 returns a
  * closing separator. Each entry is a new PrnItemSet whose iItemWidth comes from GetItemLen, given
  * a character count, the entry's font number and the preview flag.
  */
 using Models.PrintModels;
 using System.Collections.Generic;
 using System;
 using Models.DtoModels;
 using ComBusinessLayer.IBaseBusiness;
 using Newtonsoft.Json;
 using ComBusinessLayer.BaseBusiness;
 namespace ComBusinessLayer.BaseBusiness
 {
     public partial class PrnModelBusiness : IPrnModelBusiness
     {
         /// <summary>
         /// Returns a new list on each call, and the three if blocks are independent, so each call
         /// yields exactly one section's entries. Most entries leave sItemValue empty; only the
         /// column header and separator rows carry literal text built here.
         /// </summary>
         private List<PrnItemSet> GetCommissionParamItemSetList2(PrinterParamDto PrnReceipt, int iTmpAreaSort, Boolean bPreviewFlag, PrnSendModelDto PrnSendParam)
         {
             List<PrnItemSet> PrnItemSetList = new List<PrnItemSet>();
             PrnItemSet aPrnItemSet = new PrnItemSet();
             // PrnWordWidth must parse as an integer, or int.Parse throws before any entry is
             // built. The result is the full line width used for padding and, directly or reduced,
             // as the character count passed to GetItemLen.
             int iWidth = int.Parse(PrnReceipt.PrnWordWidth);
             if (iTmpAreaSort == 1)
             {
                 //二.打印小票抬头
                 //6.1 门店
                 aPrnItemSet = new PrnItemSet();
                 aPrnItemSet.iAreaSort = 1;
                 aPrnItemSet.iPrnSortNo = 1;
                 aPrnItemSet.iAutoWordrap = 1;
                 aPrnItemSet.sItemName = "店名";
                 aPrnItemSet.sItemValue = "";
                 aPrnItemSet.iItemValueType = 0;
                 aPrnItemSet.iItemNamePrnYN = 0;
                 // The store name uses font number 12 and iSolid 1, while every other entry uses
                 // font 8 and iSolid 0.
                 aPrnItemSet.iPrnFontNo = 12;
                 aPrnItemSet.iItemWidth = GetItemLen(iWidth, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                 aPrnItemSet.iSolid = 1;
                 aPrnItemSet.iOverWidth = 2;
                 aPrnItemSet.iPrnAlign = 2;
                 PrnItemSetList.Add(aPrnItemSet);
                 //6.2 区域
                 if (CommBusiness.OperationMode != OperationModeEnum.美发.ToString("d"))  //自助模式不显示区域
                 {
                     aPrnItemSet = new PrnItemSet();
                     aPrnItemSet.iAreaSort = 1;
                     aPrnItemSet.iPrnSortNo = 2;
                     aPrnItemSet.iAutoWordrap = 1;
                     // Unlike the other labels, this one is looked up through LangHelper, with an
                     // empty string as the second argument, instead of being written as a literal.
                     aPrnItemSet.sItemName = LangHelper.GetXmlLocalizedString(Constants.Main_Name, "");//区域
                     aPrnItemSet.sItemValue = "";
                     aPrnItemSet.iItemValueType = 0;
                     aPrnItemSet.iItemNamePrnYN = 1;
                     aPrnItemSet.iPrnFontNo = 8;
                     aPrnItemSet.iItemWidth = GetItemLen(iWidth, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                     aPrnItemSet.iSolid = 0;
                     aPrnItemSet.iOverWidth = 2;
                     aPrnItemSet.iPrnAlign = 0;
                     PrnItemSetList.Add(aPrnItemSet);
                 }
                 //6.3 床位号
                 if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                 {
                     aPrnItemSet = new PrnItemSet();
                     aPrnItemSet.iAreaSort = 1;
                     aPrnItemSet.iPrnSortNo = 3;
                     aPrnItemSet.iAutoWordrap = 1;
                     aPrnItemSet.sItemName = "床位号";
                     aPrnItemSet.sItemValue = "";
                     aPrnItemSet.iItemValueType = 0;
                     aPrnItemSet.iItemNamePrnYN = 1;
                     aPrnItemSet.iPrnFontNo = 8;
                     aPrnItemSet.iItemWidth = GetItemLen(iWidth, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                     aPrnItemSet.iSolid = 0;
                     aPrnItemSet.iOverWidth = 2;
                     aPrnItemSet.iPrnAlign = 0;
                     PrnItemSetList.Add(aPrnItemSet);
                 }
                 //6.4 手牌号
                 aPrnItemSet = new PrnItemSet();
                 aPrnItemSet.iAreaSort = 1;
                 // This row repeats iPrnSortNo 3 from the bed-number row, so when both are present
                 // two entries share that sort number; their order in the list still puts this one
                 // second.
                 aPrnItemSet.iPrnSortNo = 3;
                 aPrnItemSet.iAutoWordrap = 1;
                 aPrnItemSet.sItemName = "手牌号";
                 aPrnItemSet.sItemValue = "";
                 aPrnItemSet.iItemValueType = 0;
                 aPrnItemSet.iItemNamePrnYN = 1;
                 aPrnItemSet.iPrnFontNo = 8;
                 aPrnItemSet.iItemWidth = GetItemLen(iWidth, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                 aPrnItemSet.iSolid = 0;
                 aPrnItemSet.iOverWidth = 2;
                 aPrnItemSet.iPrnAlign = 0;
                 PrnItemSetList.Add(aPrnItemSet);

                 //6.4 备注
                 aPrnItemSet = new PrnItemSet();
                 aPrnItemSet.iAreaSort = 1;
                 aPrnItemSet.iPrnSortNo = 4;
                 aPrnItemSet.iAutoWordrap = 1;
                 aPrnItemSet.sItemName = "备注";
                 aPrnItemSet.sItemValue = "";
                 aPrnItemSet.iItemValueType = 0;
                 aPrnItemSet.iItemNamePrnYN = 1;
                 aPrnItemSet.iPrnFontNo = 8;
                 aPrnItemSet.iItemWidth = GetItemLen(iWidth, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                 aPrnItemSet.iSolid = 0;
                 aPrnItemSet.iOverWidth = 2;
                 aPrnItemSet.iPrnAlign = 0;
                 PrnItemSetList.Add(aPrnItemSet);


                 //6. 三.打印小票列表头
                 aPrnItemSet = new PrnItemSet();
                 aPrnItemSet.iAreaSort = 1;
                 aPrnItemSet.iPrnSortNo = 5;
                 aPrnItemSet.iAutoWordrap = 1;
                 aPrnItemSet.sItemName = "列表头";
                 // The header pads the two labels with spaces to iWidth - 8 and 8 characters,
                 // matching the widths of the section 2 columns. With a width of 32, "服务名称" takes
                 // 24 characters and "数量" takes 8, giving a 32-character line.
                 aPrnItemSet.sItemValue = "服务名称".SubStringByCharRight(iWidth - 8, " ") + "数量".SubStringByCharRight(8, " ");
                 aPrnItemSet.iItemValueType = 0;
                 aPrnItemSet.iItemNamePrnYN = 0;
                 aPrnItemSet.iPrnFontNo = 8;
                 aPrnItemSet.iItemWidth = GetItemLen(iWidth, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                 aPrnItemSet.iSolid = 0;
                 aPrnItemSet.iOverWidth = 2;
                 aPrnItemSet.iPrnAlign = 2;
                 PrnItemSetList.Add(aPrnItemSet);

                 //6. 四.打印小票列表分隔线
                 aPrnItemSet = new PrnItemSet();
                 aPrnItemSet.iAreaSort = 1;
                 aPrnItemSet.iPrnSortNo = 6;
                 aPrnItemSet.iAutoWordrap = 1;
                 aPrnItemSet.sItemName = "分隔线";
                 // A single dash filled out with dashes to iWidth characters, so the separator
                 // spans the full line width.
                 aPrnItemSet.sItemValue = "-".SubStringByCharRight(iWidth, "-");
                 aPrnItemSet.iItemValueType = 0;
                 aPrnItemSet.iItemNamePrnYN = 0;
                 aPrnItemSet.iPrnFontNo = 8;
                 aPrnItemSet.iItemWidth = GetItemLen(iWidth, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                 aPrnItemSet.iSolid = 0;
                 aPrnItemSet.iOverWidth = 2;
                 aPrnItemSet.iPrnAlign = 2;
                 PrnItemSetList.Add(aPrnItemSet);



             }

             if (iTmpAreaSort == 2)
             {
                 //四.打印明细
                 //服务名称
                 aPrnItemSet = new PrnItemSet();
                 aPrnItemSet.iAreaSort = 2;
                 aPrnItemSet.iPrnSortNo = 1;
                 // The name column has iAutoWordrap 0, while the quantity column beside it keeps
                 // 1.
                 aPrnItemSet.iAutoWordrap = 0;
                 aPrnItemSet.sItemName = "服务名称";
                 aPrnItemSet.sItemValue = "";
                 aPrnItemSet.iItemValueType = 0;
                 aPrnItemSet.iItemNamePrnYN = 0;
                 aPrnItemSet.iPrnFontNo = 8;
                 // The name column gets iWidth - 8 characters, leaving exactly 8 for the quantity
                 // column; with a width of 32 it gets 24.
                 aPrnItemSet.iItemWidth = GetItemLen(iWidth - 8, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                 aPrnItemSet.iSolid = 0;
                 aPrnItemSet.iOverWidth = 2;
                 aPrnItemSet.iPrnAlign = 0;
                 PrnItemSetList.Add(aPrnItemSet);

                 //数量
                 aPrnItemSet = new PrnItemSet();
                 aPrnItemSet.iAreaSort = 2;
                 aPrnItemSet.iPrnSortNo = 2;
                 aPrnItemSet.iAutoWordrap = 1;
                 aPrnItemSet.sItemName = "数量";
                 aPrnItemSet.sItemValue = "";
                 // The quantity entry is the only one in this method with iItemValueType 1; every
                 // other entry uses 0.
                 aPrnItemSet.iItemValueType = 1;
                 aPrnItemSet.iItemNamePrnYN = 0;
                 aPrnItemSet.iPrnFontNo = 8;
                 // The quantity width is fixed at 8 characters whatever the line width, which
                 // keeps it aligned with the "数量" header padding.
                 aPrnItemSet.iItemWidth = GetItemLen(8, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                 aPrnItemSet.iSolid = 0;
                 aPrnItemSet.iOverWidth = 2;
                 aPrnItemSet.iPrnAlign = 0;
                 PrnItemSetList.Add(aPrnItemSet);

             }
             if (iTmpAreaSort == 3)
             {
                 //五.明细打印分隔线
                 aPrnItemSet = new PrnItemSet();
                 // Although this entry is built for section 3, it is tagged iAreaSort 1 and
                 // iPrnSortNo 1, the same values as the store name row.
                 aPrnItemSet.iAreaSort = 1;
                 aPrnItemSet.iPrnSortNo = 1;
                 aPrnItemSet.iAutoWordrap = 1;
                 aPrnItemSet.sItemName = "分隔线";
                 aPrnItemSet.sItemValue = "-".SubStringByCharRight(iWidth, "-");
                 aPrnItemSet.iItemValueType = 0;
                 aPrnItemSet.iItemNamePrnYN = 0;
                 aPrnItemSet.iPrnFontNo = 8;
                 aPrnItemSet.iItemWidth = GetItemLen(iWidth, aPrnItemSet.iPrnFontNo.Value, bPreviewFlag);
                 aPrnItemSet.iSolid = 0;
                 aPrnItemSet.iOverWidth = 2;
                 aPrnItemSet.iPrnAlign = 2;
                 PrnItemSetList.Add(aPrnItemSet);
             }
             // If iTmpAreaSort is anything other than 1, 2 or 3, no block runs and the list comes
             // back empty.
             return PrnItemSetList;
         }
     }
 }
