/*
 * Holds a large set of receipt-printing settings, almost all as strings and two as ints, each
 * behind a property whose setter stores the value in a private m_ field and then passes the
 * property's own name to RaisePropertyChanged from NotificationObject. PrnPageType and
 * PrnPageWidthType are the only setters with extra logic. Setting the page type picks a width type
 * from whether its text contains "58" or "76", and setting the width type in turn picks
 * PrnWordWidth. Defaults come only from field initializers, which run without the setters, so the
 * three coupled fields start at values that already agree with one another. Nothing is parsed or
 * validated here: flags, widths, sort numbers and font sizes are kept exactly as the text given.
 */
using System;


namespace Models.DtoModels
{
    /// <summary>
    /// Field-based serializers such as BinaryFormatter write and restore the private m_ fields
    /// directly instead of calling the setters. On such a restore the PrnPageType and
    /// PrnPageWidthType derivations do not run and no change names reach RaisePropertyChanged, so
    /// the saved PrnWordWidth is used as stored.
    /// </summary>
    [Serializable]
    public class PrinterParamDto: NotificationObject 
    {
        /// <summary>
        /// Each backing field is m_ plus its property's name and carries the default value. With
        /// field-based serialization these field names are what gets stored, so renaming one
        /// changes the saved form and earlier saved data will no longer match it.
        /// </summary>
        private string m_JustPrintSaleReport = "0";
        /// <summary>
        /// Virtual, so a subclass can override it. An override that never calls this setter skips
        /// both the store into m_JustPrintSaleReport and the RaisePropertyChanged call.
        /// </summary>
        public virtual string JustPrintSaleReport
        {
            // No equality check is made: assigning the value the property already holds still
            // stores it and still calls RaisePropertyChanged. The same holds for every setter in
            // this class.
            set
            {
                m_JustPrintSaleReport = value;
                // The literal passed here has to match the property name exactly, or listeners
                // that look up changes by name will miss it. Renaming a property means editing
                // this string as well; the same applies to every other setter.
                RaisePropertyChanged("JustPrintSaleReport");
            }
            get
            { return m_JustPrintSaleReport; }
        }
        /// <summary>
        /// Defaults to the text "NONE", the same default PrnPort uses. The setter accepts any
        /// string, including null, without checking it.
        /// </summary>
        private string m_PrnName = "NONE";
        public string PrnName
        {
            set
            {
                m_PrnName = value;
                RaisePropertyChanged("PrnName");
            }
            get
            { return m_PrnName; }
        }
        /// <summary>
        /// Besides direct assignment, this value is overwritten by the PrnPageType and
        /// PrnPageWidthType setters. A width set here by hand lasts only until one of those two is
        /// assigned again, so when restoring several saved settings, assign the page type and width
        /// type first and PrnWordWidth last.
        /// </summary>
        private string m_PrnWordWidth = "42";
        public string PrnWordWidth
        {
            set
            {
                m_PrnWordWidth = value;
                RaisePropertyChanged("PrnWordWidth");
            }
            get
            { return m_PrnWordWidth; }
        }
        /// <summary>
        /// The default text contains neither "58" nor "76", so the setter's final branch would map
        /// it to width "42" and width type "1". Those are exactly the initial values of
        /// m_PrnWordWidth and m_PrnPageWidthType, and because initializers bypass the setters, that
        /// agreement exists only because the literals match.
        /// </summary>
        private string m_PrnPageType = "佳博80系列";
        public string PrnPageType
        {
            set
            {
                m_PrnPageType = value;
                // The page type's own change is announced before the derived values move. A
                // listener reacting to PrnPageType therefore still reads the old PrnWordWidth and
                // PrnPageWidthType at that moment.
                RaisePropertyChanged("PrnPageType");
                // The match is by substring and tested in this order: a value containing both "58"
                // and "76" takes the "58" branch, and anything with neither takes the last branch.
                // A null value is stored and announced first, and then Contains throws
                // NullReferenceException, leaving PrnWordWidth and PrnPageWidthType unchanged.
                if(m_PrnPageType.Contains("58"))
                {
                    // PrnWordWidth is set here and then set again to the same value inside the
                    // PrnPageWidthType setter, so its change is reported twice. Trace for a "58"
                    // type: width becomes "32", then width type "0" maps back to "32".
                    PrnWordWidth = "32";
                    PrnPageWidthType = "0";
                }
                else if(m_PrnPageType.Contains("76"))
                {
                    // For a "76" type, the width becomes "40". Width type "2" then falls to the
                    // last branch of the PrnPageWidthType setter, which also yields "40", so the
                    // two setters agree.
                    PrnWordWidth = "40";
                    PrnPageWidthType = "2";
                }
                else
                {
                    // Any other page type gives "42" with width type "1". Width type "1" maps back
                    // to "42", so the fields end at the same pair they are initialised to.
                    PrnWordWidth = "42";
                    PrnPageWidthType = "1";
                }
            }
            get
            { return m_PrnPageType; }
        }
        /// <summary>
        /// Not updated by the PrnPageType setter: choosing a "58" page type leaves this value as it
        /// was, and the same goes for PrnPage80.
        /// </summary>
        private string m_PrnPage58 = "0";
        public string PrnPage58
        {
            set
            {
                m_PrnPage58 = value;
                RaisePropertyChanged("PrnPage58");
            }
            get
            { return m_PrnPage58;}
        }
        /// <summary>
        /// NameSolid and the other ...Solid values down to EndLine3Solid all default to "0". Each
        /// is a plain stored string with no link to the others, so setting one never changes
        /// another.
        /// </summary>
        private string m_NameSolid = "0";
        public string NameSolid
        {
            set
            {
                m_NameSolid = value;
                RaisePropertyChanged("NameSolid");
            }
            get
            { return m_NameSolid; }
        }
        /// <summary>
        /// Like NameSolid, this is an independent value with no validation; any text, including
        /// null, is stored and announced.
        /// </summary>
        private string m_NumsSolid = "0";
        public string NumsSolid
        {
            set
            {
                m_NumsSolid = value;
                RaisePropertyChanged("NumsSolid");
            }
            get
            { return m_NumsSolid; }
        }
        /// <summary>
        /// PriceSolid has no link to ProductPriceWidth, ProductPriceSortNo or PMMProductPrice; each
        /// is set and read on its own.
        /// </summary>
        private string m_PriceSolid = "0";
        public string PriceSolid
        {
            set
            {
                m_PriceSolid = value;
                RaisePropertyChanged("PriceSolid");
            }
            get
            { return m_PriceSolid; }
        }
        private string m_ServicerSolid = "0";
        public string ServicerSolid
        {
            set
            {
                m_ServicerSolid = value;
                RaisePropertyChanged("ServicerSolid");
            }
            get
            { return m_ServicerSolid; }
        }
        /// <summary>
        /// TotalSolid is separate from TicketTotalFontNo and PrnTotalAmt; none of the three setters
        /// touches the others.
        /// </summary>
        private string m_TotalSolid = "0";
        public string TotalSolid
        {
            set
            {
                m_TotalSolid = value;
                RaisePropertyChanged("TotalSolid");
            }
            get
            { return m_TotalSolid; }
        }
        /// <summary>
        /// BarCodeSolid is independent of PMMProductBarCode and PrnBillNoBarCode; setting it
        /// changes neither.
        /// </summary>
        private string m_BarCodeSolid = "0";
        public string BarCodeSolid
        {
            set
            {
                m_BarCodeSolid = value;
                RaisePropertyChanged("BarCodeSolid");
            }
            get
            { return m_BarCodeSolid; }
        }
        private string m_ProductOrgPriceSolid = "0";
        public string ProductOrgPriceSolid
        {
            set
            {
                m_ProductOrgPriceSolid = value;
                RaisePropertyChanged("ProductOrgPriceSolid");
            }
            get
            { return m_ProductOrgPriceSolid; }
        }
        /// <summary>
        /// HeadTitleSolid is unrelated in code to PMHTicketTitle and TicketTitleFontNo; all three
        /// are stored and announced separately.
        /// </summary>
        private string m_HeadTitleSolid = "0";
        public string HeadTitleSolid
        {
            set
            {
                m_HeadTitleSolid = value;
                RaisePropertyChanged("HeadTitleSolid");
            }
            get
            { return m_HeadTitleSolid; }
        }
        private string m_StoreNameSolid = "0";
        public string StoreNameSolid
        {
            set
            {
                m_StoreNameSolid = value;
                RaisePropertyChanged("StoreNameSolid");
            }
            get
            { return m_StoreNameSolid; }
        }

        /// <summary>
        /// HeadLine1Solid to HeadLine3Solid and EndLine1Solid to EndLine3Solid are six separate
        /// fields, not an indexed list. Supporting a fourth line means adding another field and
        /// property pair with its own name literal.
        /// </summary>
        private string m_HeadLine1Solid = "0";
        public string HeadLine1Solid
        {
            set
            {
                m_HeadLine1Solid = value;
                RaisePropertyChanged("HeadLine1Solid");
            }
            get
            { return m_HeadLine1Solid; }
        }

        private string m_HeadLine2Solid = "0";
        public string HeadLine2Solid
        {
            set
            {
                m_HeadLine2Solid = value;
                RaisePropertyChanged("HeadLine2Solid");
            }
            get
            { return m_HeadLine2Solid; }
        }

        private string m_HeadLine3Solid = "0";
        public string HeadLine3Solid
        {
            set
            {
                m_HeadLine3Solid = value;
                RaisePropertyChanged("HeadLine3Solid");
            }
            get
            { return m_HeadLine3Solid; }
        }

        private string m_EndLine1Solid = "0";
        public string EndLine1Solid
        {
            set
            {
                m_EndLine1Solid = value;
                RaisePropertyChanged("EndLine1Solid");
            }
            get
            { return m_EndLine1Solid; }
        }

        private string m_EndLine2Solid = "0";
        public string EndLine2Solid
        {
            set
            {
                m_EndLine2Solid = value;
                RaisePropertyChanged("EndLine2Solid");
            }
            get
            { return m_EndLine2Solid; }
        }

        private string m_EndLine3Solid = "0";
        public string EndLine3Solid
        {
            set
            {
                m_EndLine3Solid = value;
                RaisePropertyChanged("EndLine3Solid");
            }
            get
            { return m_EndLine3Solid; }
        }
        /// <summary>
        /// Holds whatever text is assigned. This class neither checks that the text is a valid URL
        /// or path nor loads anything from it, and EndLogoUrl behaves the same way.
        /// </summary>
        private string m_HeadLogoUrl = "";
        public string HeadLogoUrl
        {
            set
            {
                m_HeadLogoUrl = value;
                RaisePropertyChanged("HeadLogoUrl");
            }
            get
            { return m_HeadLogoUrl; }
        }
        private string m_EndLogoUrl = "";
        public string EndLogoUrl
        {
            set
            {
                m_EndLogoUrl = value;
                RaisePropertyChanged("EndLogoUrl");
            }
            get
            { return m_EndLogoUrl; }
        }
        /// <summary>
        /// Defaults to "1" while PrnPage58 defaults to "0". Neither is kept in step with the other
        /// or with PrnPageType, so all three can disagree if assigned separately.
        /// </summary>
        private string m_PrnPage80 = "1";
        public string PrnPage80
        {
            set
            {
                m_PrnPage80 = value;
                RaisePropertyChanged("PrnPage80");
            }
            get
            { return m_PrnPage80; }
        }
        /// <summary>
        /// Three states are handled by the setter below: "0", "1", and everything else. PrnPageType
        /// only ever writes "0", "1" or "2" here, but direct assignment can store any text.
        /// </summary>
        private string m_PrnPageWidthType = "1";
        public string PrnPageWidthType
        {
            set
            {
                // The field is stored first, then PrnWordWidth is set, and only then is
                // PrnPageWidthType announced, so listeners see the width change before the type
                // change.
                m_PrnPageWidthType = value;
                // The comparison is exact string equality. "0" gives "32", "1" gives "42", and any
                // other value gives "40", including "2", "", null, " 1" or "01". A null value does
                // not throw here.
                if (value == "0")
                {
                    PrnWordWidth = "32";
                }
                else if (value == "1")
                {
                    PrnWordWidth = "42";
                }
                else
                {
                    PrnWordWidth = "40";
                }
                RaisePropertyChanged("PrnPageWidthType");
            }
            get
            { return m_PrnPageWidthType; }
        }
        /// <summary>
        /// Changing the port type does not clear or alter PrnPort, PrnIPAddress, PrnBaud or
        /// PrnDrvByUSB. Those keep their own values whichever port type is chosen.
        /// </summary>
        private string m_PrnPortType = "驱动打印";
        public string PrnPortType
        {
            set
            {
                m_PrnPortType = value;
                RaisePropertyChanged("PrnPortType");
            }
            get
            { return m_PrnPortType; }
        }
        /// <summary>
        /// Stored as the string "0" or whatever is assigned; nothing here ties it to PrnPortType.
        /// </summary>
        private string m_PrnDrvByUSB = "0";
        public string PrnDrvByUSB
        {
            set
            {
                m_PrnDrvByUSB = value;
                RaisePropertyChanged("PrnDrvByUSB");
            }
            get
            { return m_PrnDrvByUSB; }
        }
        /// <summary>
        /// Shares the "NONE" default with PrnName, and the two are separate fields; setting one
        /// leaves the other unchanged.
        /// </summary>
        private string m_PrnPort = "NONE";
        public string PrnPort
        {
            set
            {
                m_PrnPort = value;
                RaisePropertyChanged("PrnPort");
            }
            get
            { return m_PrnPort; }
        }
        /// <summary>
        /// Kept as text and not parsed as an address here, so malformed input is stored as given.
        /// The default is the loopback address 127.0.0.1.
        /// </summary>
        private string m_PrnIPAddress = "127.0.0.1";
        public string PrnIPAddress
        {
            set
            {
                m_PrnIPAddress = value;
                RaisePropertyChanged("PrnIPAddress");
            }
            get
            { return m_PrnIPAddress; }
        }
        /// <summary>
        /// The baud rate is a string, so a consumer has to parse it. The setter does not check that
        /// the text is numeric or that it names a supported rate.
        /// </summary>
        private string m_PrnBaud = "9600";
        public string PrnBaud
        {
            set
            {
                m_PrnBaud = value;
                RaisePropertyChanged("PrnBaud");
            }
            get
            { return m_PrnBaud; }
        }
        /// <summary>
        /// The command text is stored verbatim; this class does not encode, split or send it.
        /// </summary>
        private string m_CutPageCmd = "";
        public string CutPageCmd
        {
            set
            {
                m_CutPageCmd = value;
                RaisePropertyChanged("CutPageCmd");
            }
            get
            { return m_CutPageCmd; }
        }

        /// <summary>
        /// Independent of CutPageCmd in this class: setting either one leaves the other as it was.
        /// </summary>
        private string m_JudgeCutPage = "0";
        public string JudgeCutPage
        {
            set
            {
                m_JudgeCutPage = value;
                RaisePropertyChanged("JudgeCutPage");
            }
            get
            { return m_JudgeCutPage; }
        }
        /// <summary>
        /// The default is the literal text "22". Like CutPageCmd, it is stored as text and sent
        /// nowhere by this class.
        /// </summary>
        private string m_PrnStatusCmd = "22";
        public string PrnStatusCmd
        {
            set
            {
                m_PrnStatusCmd = value;
                RaisePropertyChanged("PrnStatusCmd");
            }
            get
            { return m_PrnStatusCmd; }
        }
        /// <summary>
        /// Separate from PrnStatusCmd; the two are stored and announced independently.
        /// </summary>
        private string m_JudgePrnStatus = "1";
        public string JudgePrnStatus
        {
            set
            {
                m_JudgePrnStatus = value;
                RaisePropertyChanged("JudgePrnStatus");
            }
            get
            { return m_JudgePrnStatus; }
        }
        /// <summary>
        /// One of only two int properties, so it cannot hold null. The setter accepts zero or
        /// negative counts as readily as positive ones.
        /// </summary>
        private int m_PrnNums = 1;
        public int PrnNums
        {
            set
            {
                m_PrnNums = value;
                RaisePropertyChanged("PrnNums");
            }
            get
            { return m_PrnNums; }
        }
        /// <summary>
        /// Stored as text with default "1"; no set of allowed values is enforced here.
        /// </summary>
        private string m_PrnRoundType = "1";
        public string PrnRoundType
        {
            set
            {
                m_PrnRoundType = value;
                RaisePropertyChanged("PrnRoundType");
            }
            get
            { return m_PrnRoundType; }
        }
        /// <summary>
        /// Both feeding counts, FeedingHeadLines and FeedingEndLines, are strings, so non-numeric
        /// text is accepted and left for the reader to handle.
        /// </summary>
        private string m_FeedingHeadLines = "0";
        public string FeedingHeadLines
        {
            set
            {
                m_FeedingHeadLines = value;
                RaisePropertyChanged("FeedingHeadLines");
            }
            get
            { return m_FeedingHeadLines; }
        }
        private string m_FeedingEndLines = "0";
        public string FeedingEndLines
        {
            set
            {
                m_FeedingEndLines = value;
                RaisePropertyChanged("FeedingEndLines");
            }
            get
            { return m_FeedingEndLines; }
        }
        /// <summary>
        /// A template file name stored as text. No check is made that such a file exists or that
        /// the name ends in a particular extension.
        /// </summary>
        private string m_PrnRepModelName = "系统标签销售单.rmf";
        public string PrnRepModelName
        {
            set
            {
                m_PrnRepModelName = value;
                RaisePropertyChanged("PrnRepModelName");
            }
            get
            { return m_PrnRepModelName; }
        }
        /// <summary>
        /// PrnTabModelName and PrnTabModelNameNew are two separate template names. Setting one does
        /// not update the other, and they start from different defaults.
        /// </summary>
        private string m_PrnTabModelName = "品名-数量-金额";
        public string PrnTabModelName
        {
            set
            {
                m_PrnTabModelName = value;
                RaisePropertyChanged("PrnTabModelName");
            }
            get
            { return m_PrnTabModelName; }
        }

        private string m_PrnTabModelNameNew = "默认格式(不能修改)";
        public string PrnTabModelNameNew
        {
            set
            {
                m_PrnTabModelNameNew = value;
                RaisePropertyChanged("PrnTabModelNameNew");
            }
            get
            { return m_PrnTabModelNameNew; }
        }
        
        /// <summary>
        /// Virtual header settings start here, mostly as pairs of a text or flag and a matching
        /// ...FontNo value. The font sizes are strings such as "16" or "15" and are not
        /// range-checked.
        /// </summary>
        private string m_PMHTicketTitle = "";
        public virtual string PMHTicketTitle
        {
            set
            {
                m_PMHTicketTitle = value;
                RaisePropertyChanged("PMHTicketTitle");
            }
            get
            { return m_PMHTicketTitle; }
        }

        /// <summary>
        /// Font number as text; the default "16" matches StoreNameFontNo. The two are otherwise
        /// independent.
        /// </summary>
        private string m_TicketTitleFontNo = "16";
        public virtual string TicketTitleFontNo
        {
            set
            {
                m_TicketTitleFontNo = value;
                RaisePropertyChanged("TicketTitleFontNo");
            }
            get
            { return m_TicketTitleFontNo; }
        }

        /// <summary>
        /// PMHRoomName, PMHHandName and PMHBedName all default to "1", while PMHServicerName and
        /// PMHServicerCode default to "0". Each is a separate stored value.
        /// </summary>
        private string m_PMHRoomName = "1";
        public virtual string PMHRoomName
        {
            set
            {
                m_PMHRoomName = value;
                RaisePropertyChanged("PMHRoomName");
            }
            get
            { return m_PMHRoomName; }
        }
        private string m_PMHHandName = "1";
        public virtual string PMHHandName
        {
            set
            {
                m_PMHHandName = value;
                RaisePropertyChanged("PMHHandName");
            }
            get
            { return m_PMHHandName; }
        }
        private string m_PMHBedName = "1";
        public virtual string PMHBedName
        {
            set
            {
                m_PMHBedName = value;
                RaisePropertyChanged("PMHBedName");
            }
            get
            { return m_PMHBedName; }
        }
        /// <summary>
        /// Separate from PMHServicerCode and from the body-column setting PMMServicer; changing one
        /// leaves the others untouched.
        /// </summary>
        private string m_PMHServicerName = "0";
        public virtual string PMHServicerName
        {
            set
            {
                m_PMHServicerName = value;
                RaisePropertyChanged("PMHServicerName");
            }
            get
            { return m_PMHServicerName; }
        }

        private string m_PMHServicerCode = "0";
        public virtual string PMHServicerCode
        {
            set
            {
                m_PMHServicerCode = value;
                RaisePropertyChanged("PMHServicerCode");
            }
            get
            { return m_PMHServicerCode; }
        }

        /// <summary>
        /// Unlike the "1"/"0" flags around it, this holds free text and, with StoreNameFontNo,
        /// forms a text-plus-size pair.
        /// </summary>
        private string m_PMHStoreName = "";
        public virtual string PMHStoreName
        {
            set
            {
                m_PMHStoreName = value;
                RaisePropertyChanged("PMHStoreName");
            }
            get
            { return m_PMHStoreName; }
        }

        private string m_StoreNameFontNo = "16";
        public virtual string StoreNameFontNo
        {
            set
            {
                m_StoreNameFontNo = value;
                RaisePropertyChanged("StoreNameFontNo");
            }
            get
            { return m_StoreNameFontNo; }
        }

        /// <summary>
        /// The three header notes, each with its own FontNo defaulting to "15", are independent
        /// fields rather than a collection, matching the three ticket end notes further down.
        /// </summary>
        private string m_PMHTicketHeadNote1 = "";
        public virtual string PMHTicketHeadNote1
        {
            set
            {
                m_PMHTicketHeadNote1 = value;
                RaisePropertyChanged("PMHTicketHeadNote1");
            }
            get
            { return m_PMHTicketHeadNote1; }
        }
        private string m_TicketHeadNote1FontNo = "15";
        public virtual string TicketHeadNote1FontNo
        {
            set
            {
                m_TicketHeadNote1FontNo = value;
                RaisePropertyChanged("TicketHeadNote1FontNo");
            }
            get
            { return m_TicketHeadNote1FontNo; }
        }
        private string m_PMHTicketHeadNote2 = "";
        public virtual string PMHTicketHeadNote2
        {
            set
            {
                m_PMHTicketHeadNote2 = value;
                RaisePropertyChanged("PMHTicketHeadNote2");
            }
            get
            { return m_PMHTicketHeadNote2; }
        }
        private string m_TicketHeadNote2FontNo = "15";
        public virtual string TicketHeadNote2FontNo
        {
            set
            {
                m_TicketHeadNote2FontNo = value;
                RaisePropertyChanged("TicketHeadNote2FontNo");
            }
            get
            { return m_TicketHeadNote2FontNo; }
        }

        private string m_PMHTicketHeadNote3 = "";
        public virtual string PMHTicketHeadNote3
        {
            set
            {
                m_PMHTicketHeadNote3 = value;
                RaisePropertyChanged("PMHTicketHeadNote3");
            }
            get
            { return m_PMHTicketHeadNote3; }
        }
        private string m_TicketHeadNote3FontNo = "15";
        public virtual string TicketHeadNote3FontNo
        {
            set
            {
                m_TicketHeadNote3FontNo = value;
                RaisePropertyChanged("TicketHeadNote3FontNo");
            }
            get
            { return m_TicketHeadNote3FontNo; }
        }

        /// <summary>
        /// PMHBillNo, PMHCashierNo, PMHOpenHandCard and PMHMachineNo all default to "1" and have no
        /// font or order companions.
        /// </summary>
        private string m_PMHBillNo = "1";
        public virtual string PMHBillNo
        {
            set
            {
                m_PMHBillNo = value;
                RaisePropertyChanged("PMHBillNo");
            }
            get
            { return m_PMHBillNo; }
        }
        private string m_PMHCashierNo = "1";
        public virtual string PMHCashierNo
        {
            set
            {
                m_PMHCashierNo = value;
                RaisePropertyChanged("PMHCashierNo");
            }
            get
            { return m_PMHCashierNo; }
        }

        private string m_PMHOpenHandCard = "1";
        public virtual string PMHOpenHandCard
        {
            set
            {
                m_PMHOpenHandCard = value;
                RaisePropertyChanged("PMHOpenHandCard");
            }
            get
            { return m_PMHOpenHandCard; }
        }

        private string m_PMHMachineNo = "1";
        public virtual string PMHMachineNo
        {
            set
            {
                m_PMHMachineNo = value;
                RaisePropertyChanged("PMHMachineNo");
            }
            get
            { return m_PMHMachineNo; }
        }

        /// <summary>
        /// The default is a fixed header string padded with spaces. Its spacing is not computed
        /// from ProductNameWidth or the other column widths, so changing those widths does not
        /// realign this text.
        /// </summary>
        private string m_PMHTabHeadTitle = "项目/商品                数量    实售价";
        public virtual string PMHTabHeadTitle
        {
            set
            {
                m_PMHTabHeadTitle = value;
                RaisePropertyChanged("PMHTabHeadTitle");
            }
            get
            { return m_PMHTabHeadTitle; }
        }

        /// <summary>
        /// Defaults to "12", smaller than the "15" and "16" used for the notes and titles. Like the
        /// other FontNo values, it stays text.
        /// </summary>
        private string m_TabHeadTitleFontNo = "12";
        public virtual string TabHeadTitleFontNo
        {
            set
            {
                m_TabHeadTitleFontNo = value;
                RaisePropertyChanged("TabHeadTitleFontNo");
            }
            get
            { return m_TabHeadTitleFontNo; }
        }

        /// <summary>
        /// PMHHeadLine and PMEEndLine both default to "------" but are separate fields; editing one
        /// does not change the other.
        /// </summary>
        private string m_PMHHeadLine = "------";
        public virtual string PMHHeadLine
        {
            set
            {
                m_PMHHeadLine = value;
                RaisePropertyChanged("PMHHeadLine");
            }
            get
            { return m_PMHHeadLine; }
        }
        //序号
        private string m_PMMXuHao = "1";
        /// <summary>
        /// Body columns follow a pattern: a PMM... value, defaulting to "1" or "0", plus for most
        /// columns a ...SortNo, a ...Width and a ...Line companion. The sort numbers are strings,
        /// so ordering them as text puts "10" before "2"; they have to be parsed before sorting.
        /// </summary>
        public virtual string PMMXuHao
        {
            set
            {
                m_PMMXuHao = value;
                RaisePropertyChanged("PMMXuHao");
            }
            get
            { return m_PMMXuHao; }
        }

        /// <summary>
        /// The default sort number "1" is the lowest among the columns. This column has a sort
        /// number but no Width or Line companion in this class.
        /// </summary>
        private string m_XuHaoSortNo = "1";
        public virtual string XuHaoSortNo
        {
            set
            {
                m_XuHaoSortNo = value;
                RaisePropertyChanged("XuHaoSortNo");
            }
            get
            { return m_XuHaoSortNo; }
        }

        private string m_PMMProductName = "1";
        public virtual string PMMProductName
        {
            set
            {
                m_PMMProductName = value;
                RaisePropertyChanged("PMMProductName");
            }
            get
            { return m_PMMProductName; }
        }
        /// <summary>
        /// ...Line values default to "0" for every column except ProductAmountLine, which defaults
        /// to "1".
        /// </summary>
        private string m_ProductNameLine = "0";
        public virtual string ProductNameLine
        {
            set
            {
                m_ProductNameLine = value;
                RaisePropertyChanged("ProductNameLine");
            }
            get
            { return m_ProductNameLine; }
        }

        /// <summary>
        /// Column widths are independent strings. This class does not compare them with
        /// PrnWordWidth; for example, 15 + 8 + 8 + 8 for the name, quantity, price and amount
        /// widths makes 39, against the default width of 42.
        /// </summary>
        private string m_ProductNameWidth = "15";
        public virtual string ProductNameWidth
        {
            set
            {
                m_ProductNameWidth = value;
                RaisePropertyChanged("ProductNameWidth");
            }
            get
            { return m_ProductNameWidth; }
        }
        /// <summary>
        /// Shares the default sort number "2" with ServicerSortNo. Nothing here keeps sort numbers
        /// unique, so two columns can hold the same position.
        /// </summary>
        private string m_ProductNameSortNo = "2";
        public virtual string ProductNameSortNo
        {
            set
            {
                m_ProductNameSortNo = value;
                RaisePropertyChanged("ProductNameSortNo");
            }
            get
            { return m_ProductNameSortNo; }
        }

        /// <summary>
        /// Body column with the same default width of "15" and sort number "2" as the product name
        /// column.
        /// </summary>
        private string m_PMMServicer = "1";
        public virtual string PMMServicer
        {
            set
            {
                m_PMMServicer = value;
                RaisePropertyChanged("PMMServicer");
            }
            get
            { return m_PMMServicer; }
        }
        private string m_ServicerLine = "0";
        public virtual string ServicerLine
        {
            set
            {
                m_ServicerLine = value;
                RaisePropertyChanged("ServicerLine");
            }
            get
            { return m_ServicerLine; }
        }

        private string m_ServicerWidth = "15";
        public virtual string ServicerWidth
        {
            set
            {
                m_ServicerWidth = value;
                RaisePropertyChanged("ServicerWidth");
            }
            get
            { return m_ServicerWidth; }
        }
        /// <summary>
        /// Defaults to "2", the same value as ProductNameSortNo. Any ordering done from these
        /// values has to decide how to break such ties.
        /// </summary>
        private string m_ServicerSortNo = "2";
        public virtual string ServicerSortNo
        {
            set
            {
                m_ServicerSortNo = value;
                RaisePropertyChanged("ServicerSortNo");
            }
            get
            { return m_ServicerSortNo; }
        }

        /// <summary>
        /// The getter is written as a block but behaves like the one-line getters: it returns the
        /// field unchanged.
        /// </summary>
        private string m_PMMProductNums = "1";
        public virtual string PMMProductNums
        {
            set
            {
                m_PMMProductNums = value;
                RaisePropertyChanged("PMMProductNums");
            }
            get
            {
                return m_PMMProductNums;
            }
        }
        /// <summary>
        /// Width "8", the same default as ProductPriceWidth and ProductAmountWidth.
        /// </summary>
        private string m_ProductNumsWidth = "8";
        public virtual string ProductNumsWidth
        {
            set
            {
                m_ProductNumsWidth = value;
                RaisePropertyChanged("ProductNumsWidth");
            }
            get
            { return m_ProductNumsWidth; }
        }
        /// <summary>
        /// Sort "3" follows product name and servicer, which both sit at "2".
        /// </summary>
        private string m_ProductNumsSortNo = "3";
        public virtual string ProductNumsSortNo
        {
            set
            {
                m_ProductNumsSortNo = value;
                RaisePropertyChanged("ProductNumsSortNo");
            }
            get
            { return m_ProductNumsSortNo; }
        }
        private string m_ProductNumsLine = "0";
        public virtual string ProductNumsLine
        {
            set
            {
                m_ProductNumsLine = value;
                RaisePropertyChanged("ProductNumsLine");
            }
            get
            { return m_ProductNumsLine; }
        }

        /// <summary>
        /// This column is off by default ("0"), and its width "2" is the smallest of the column
        /// widths. Sort number "4" places it between quantity and price.
        /// </summary>
        private string m_PMMProductUnit = "0";
        public virtual string PMMProductUnit
        {
            set
            {
                m_PMMProductUnit = value;
                RaisePropertyChanged("PMMProductUnit");
            }
            get
            { return m_PMMProductUnit; }
        }
        private string m_ProductUnitWidth = "2";
        public virtual string ProductUnitWidth
        {
            set
            {
                m_ProductUnitWidth = value;
                RaisePropertyChanged("ProductUnitWidth");
            }
            get
            { return m_ProductUnitWidth; }
        }
        private string m_ProductUnitSortNo = "4";
        public virtual string ProductUnitSortNo
        {
            set
            {
                m_ProductUnitSortNo = value;
                RaisePropertyChanged("ProductUnitSortNo");
            }
            get
            { return m_ProductUnitSortNo; }
        }
        private string m_ProductUnitLine = "0";
        public virtual string ProductUnitLine
        {
            set
            {
                m_ProductUnitLine = value;
                RaisePropertyChanged("ProductUnitLine");
            }
            get
            { return m_ProductUnitLine; }
        }

        /// <summary>
        /// Price column defaults: flag "1", width "8", sort "5", line "0".
        /// </summary>
        private string m_PMMProductPrice = "1";
        public virtual string PMMProductPrice
        {
            set
            {
                m_PMMProductPrice = value;
                RaisePropertyChanged("PMMProductPrice");
            }
            get
            { return m_PMMProductPrice; }
        }
        private string m_ProductPriceWidth = "8";
        public virtual string ProductPriceWidth
        {
            set
            {
                m_ProductPriceWidth = value;
                RaisePropertyChanged("ProductPriceWidth");
            }
            get
            { return m_ProductPriceWidth; }
        }
        private string m_ProductPriceSortNo = "5";
        public virtual string ProductPriceSortNo
        {
            set
            {
                m_ProductPriceSortNo = value;
                RaisePropertyChanged("ProductPriceSortNo");
            }
            get
            { return m_ProductPriceSortNo; }
        }
        private string m_ProductPriceLine = "0";
        public virtual string ProductPriceLine
        {
            set
            {
                m_ProductPriceLine = value;
                RaisePropertyChanged("ProductPriceLine");
            }
            get
            { return m_ProductPriceLine; }
        }
        /// <summary>
        /// Flag "0", width "4", sort "6". It is separate from ProductOrgPriceSolid and from
        /// PrnProductOrgDetailTotal.
        /// </summary>
        private string m_PMMProductOrgPrice = "0";
        public virtual string PMMProductOrgPrice
        {
            set
            {
                m_PMMProductOrgPrice = value;
                RaisePropertyChanged("PMMProductOrgPrice");
            }
            get
            { return m_PMMProductOrgPrice; }
        }
        private string m_ProductOrgPriceWidth = "4";
        public virtual string ProductOrgPriceWidth
        {
            set
            {
                m_ProductOrgPriceWidth = value;
                RaisePropertyChanged("ProductOrgPriceWidth");
            }
            get
            { return m_ProductOrgPriceWidth; }
        }
        private string m_ProductOrgPriceSortNo = "6";
        public virtual string ProductOrgPriceSortNo
        {
            set
            {
                m_ProductOrgPriceSortNo = value;
                RaisePropertyChanged("ProductOrgPriceSortNo");
            }
            get
            { return m_ProductOrgPriceSortNo; }
        }
        private string m_ProductOrgPriceLine = "0";
        public virtual string ProductOrgPriceLine
        {
            set
            {
                m_ProductOrgPriceLine = value;
                RaisePropertyChanged("ProductOrgPriceLine");
            }
            get
            { return m_ProductOrgPriceLine; }
        }

        /// <summary>
        /// Has a sort number ("10") but no Width or Line companion, unlike the main columns.
        /// </summary>
        private string m_PMMProductSpecFlag = "0";
        public virtual string PMMProductSpecFlag
        {
            set
            {
                m_PMMProductSpecFlag = value;
                RaisePropertyChanged("PMMProductSpecFlag");
            }
            get
            { return m_PMMProductSpecFlag; }
        }
        private string m_ProductSpecFlagSortNo = "10";
        public virtual string ProductSpecFlagSortNo
        {
            set
            {
                m_ProductSpecFlagSortNo = value;
                RaisePropertyChanged("ProductSpecFlagSortNo");
            }
            get
            { return m_ProductSpecFlagSortNo; }
        }

        /// <summary>
        /// Sort "11" is the highest default sort number. Compared as text, though, "11" sorts
        /// before "2", which is why the sort strings need parsing before ordering.
        /// </summary>
        private string m_PMMProductNumsAndPrice = "0";
        public virtual string PMMProductNumsAndPrice
        {
            set
            {
                m_PMMProductNumsAndPrice = value;
                RaisePropertyChanged("PMMProductNumsAndPrice");
            }
            get
            { return m_PMMProductNumsAndPrice; }
        }
        private string m_ProductNumsAndPriceSortNo = "11";
        public virtual string ProductNumsAndPriceSortNo
        {
            set
            {
                m_ProductNumsAndPriceSortNo = value;
                RaisePropertyChanged("ProductNumsAndPriceSortNo");
            }
            get
            { return m_ProductNumsAndPriceSortNo; }
        }
        /// <summary>
        /// A bill-level flag stored as "0", unrelated in code to the per-item PMMProductBarCode
        /// column.
        /// </summary>
        private string m_PrnBillNoBarCode = "0";
        public virtual string PrnBillNoBarCode
        {
            set
            {
                m_PrnBillNoBarCode = value;
                RaisePropertyChanged("PrnBillNoBarCode");
            }
            get
            { return m_PrnBillNoBarCode; }
        }
        /// <summary>
        /// Defaults to "1". Nothing here alters column widths or other values when it changes.
        /// </summary>
        private string m_PrnWordWrap = "1";
        public virtual string PrnWordWrap
        {
            set
            {
                m_PrnWordWrap = value;
                RaisePropertyChanged("PrnWordWrap");
            }
            get
            { return m_PrnWordWrap; }
        }
        /// <summary>
        /// Separate from the individual HeadLine and EndLine ...Solid values; setting it does not
        /// propagate to them.
        /// </summary>
        private string m_PrnHeadEndSolid = "0";
        public virtual string PrnHeadEndSolid
        {
            set
            {
                m_PrnHeadEndSolid = value;
                RaisePropertyChanged("PrnHeadEndSolid");
            }
            get
            { return m_PrnHeadEndSolid; }
        }
        /// <summary>
        /// Amount column defaults: flag "1", width "8", sort "7".
        /// </summary>
        private string m_PMMProductAmount = "1";
        public virtual string PMMProductAmount
        {
            set
            {
                m_PMMProductAmount = value;
                RaisePropertyChanged("PMMProductAmount");
            }
            get
            { return m_PMMProductAmount; }
        }
        private string m_ProductAmountWidth = "8";
        public virtual string ProductAmountWidth
        {
            set
            {
                m_ProductAmountWidth = value;
                RaisePropertyChanged("ProductAmountWidth");
            }
            get
            { return m_ProductAmountWidth; }
        }
        private string m_ProductAmountSortNo = "7";
        public virtual string ProductAmountSortNo
        {
            set
            {
                m_ProductAmountSortNo = value;
                RaisePropertyChanged("ProductAmountSortNo");
            }
            get
            { return m_ProductAmountSortNo; }
        }

        /// <summary>
        /// The only ...Line value that defaults to "1"; the Line value of every other column starts
        /// at "0".
        /// </summary>
        private string m_ProductAmountLine = "1";
        public virtual string ProductAmountLine
        {
            set
            {
                m_ProductAmountLine = value;
                RaisePropertyChanged("ProductAmountLine");
            }
            get
            { return m_ProductAmountLine; }
        }
        /// <summary>
        /// Off by default. Its companions are ProductBarCodeWidth "6" and ProductBarCodeSortNo "8".
        /// </summary>
        private string m_PMMProductBarCode = "0";
        public virtual string PMMProductBarCode
        {
            set
            {
                m_PMMProductBarCode = value;
                RaisePropertyChanged("PMMProductBarCode");
            }
            get
            { return m_PMMProductBarCode; }
        }

        /// <summary>
        /// The setter accepts any text for this value, like the other flags, with no check on its
        /// content.
        /// </summary>
        private string m_PrnProductDisCount = "0";
        public virtual string PrnProductDisCount
        {
            set
            {
                m_PrnProductDisCount = value;
                RaisePropertyChanged("PrnProductDisCount");
            }
            get
            { return m_PrnProductDisCount; }
        }
        /// <summary>
        /// Stored separately from PMETradeAssistant, which defaults to "1". The two are not
        /// reconciled here, so both can be "1" at once.
        /// </summary>
        private string m_NoPrnTradeAssistant = "0";
        public virtual string NoPrnTradeAssistant
        {
            set
            {
                m_NoPrnTradeAssistant = value;
                RaisePropertyChanged("NoPrnTradeAssistant");
            }
            get
            { return m_NoPrnTradeAssistant; }
        }
        /// <summary>
        /// Independent of PMMProductNums and PMMProductPrice; setting it leaves those column flags
        /// as they are.
        /// </summary>
        private string m_NoPrnNumPrice = "0";
        public virtual string NoPrnNumPrice
        {
            set
            {
                m_NoPrnNumPrice = value;
                RaisePropertyChanged("NoPrnNumPrice");
            }
            get
            { return m_NoPrnNumPrice; }
        }

        /// <summary>
        /// The Elec... values start here: ElecPrnActSalePrice and ElecPrnMemo default to "0",
        /// ElecPrnSpec and ElecPrnColorSize to "1". They are stored independently of the
        /// body-column flags.
        /// </summary>
        private string m_ElecPrnActSalePrice = "0";
        public virtual string ElecPrnActSalePrice
        {
            set
            {
                m_ElecPrnActSalePrice = value;
                RaisePropertyChanged("ElecPrnActSalePrice");
            }
            get
            { return m_ElecPrnActSalePrice; }
        }
        private string m_ElecPrnMemo = "0";
        public virtual string ElecPrnMemo
        {
            set
            {
                m_ElecPrnMemo = value;
                RaisePropertyChanged("ElecPrnMemo");
            }
            get
            { return m_ElecPrnMemo; }
        }

        /// <summary>
        /// A separate flag from ElecPrnMemo; it is stored even when ElecPrnMemo is "0".
        /// </summary>
        private string m_ElecPrnMemoBigFont = "0";
        public virtual string ElecPrnMemoBigFont
        {
            set
            {
                m_ElecPrnMemoBigFont = value;
                RaisePropertyChanged("ElecPrnMemoBigFont");
            }
            get
            { return m_ElecPrnMemoBigFont; }
        }
        private string m_ElecPrnSpec = "1";
        public virtual string ElecPrnSpec
        {
            set
            {
                m_ElecPrnSpec = value;
                RaisePropertyChanged("ElecPrnSpec");
            }
            get
            { return m_ElecPrnSpec; }
        }
        private string m_ElecPrnColorSize = "1";
        public virtual string ElecPrnColorSize
        {
            set
            {
                m_ElecPrnColorSize = value;
                RaisePropertyChanged("ElecPrnColorSize");
            }
            get
            { return m_ElecPrnColorSize; }
        }

        private string m_ProductBarCodeWidth = "6";
        public virtual string ProductBarCodeWidth
        {
            set
            {
                m_ProductBarCodeWidth = value;
                RaisePropertyChanged("ProductBarCodeWidth");
            }
            get
            { return m_ProductBarCodeWidth; }
        }
        /// <summary>
        /// Shares the default sort number "8" with AddAlignItemSortNo; uniqueness is not enforced.
        /// </summary>
        private string m_ProductBarCodeSortNo = "8";
        public virtual string ProductBarCodeSortNo
        {
            set
            {
                m_ProductBarCodeSortNo = value;
                RaisePropertyChanged("ProductBarCodeSortNo");
            }
            get
            { return m_ProductBarCodeSortNo; }
        }
        private string m_ProductBarCodeLine = "0";
        public virtual string ProductBarCodeLine
        {
            set
            {
                m_ProductBarCodeLine = value;
                RaisePropertyChanged("ProductBarCodeLine");
            }
            get
            { return m_ProductBarCodeLine; }
        }

        /// <summary>
        /// An optional extra column, off by default, with width "6", sort "8" and line "0". Its
        /// sort number collides with the bar code column's.
        /// </summary>
        private string m_PMMAddAlignItem = "0";
        public virtual string PMMAddAlignItem
        {
            set
            {
                m_PMMAddAlignItem = value;
                RaisePropertyChanged("PMMAddAlignItem");
            }
            get
            { return m_PMMAddAlignItem; }
        }
        private string m_AddAlignItemWidth = "6";
        public virtual string AddAlignItemWidth
        {
            set
            {
                m_AddAlignItemWidth = value;
                RaisePropertyChanged("AddAlignItemWidth");
            }
            get
            { return m_AddAlignItemWidth; }
        }
        private string m_AddAlignItemSortNo = "8";
        public virtual string AddAlignItemSortNo
        {
            set
            {
                m_AddAlignItemSortNo = value;
                RaisePropertyChanged("AddAlignItemSortNo");
            }
            get
            { return m_AddAlignItemSortNo; }
        }
        private string m_AddAlignItemLine = "0";
        public virtual string AddAlignItemLine
        {
            set
            {
                m_AddAlignItemLine = value;
                RaisePropertyChanged("AddAlignItemLine");
            }
            get
            { return m_AddAlignItemLine; }
        }

        /// <summary>
        /// Footer (PME...) settings begin here. Like the header values, each is an independent
        /// string; most flags default to "1" for totals and payment and to "0" for member details.
        /// </summary>
        private string m_PMEEndLine = "------";
        public virtual string PMEEndLine
        {
            set
            {
                m_PMEEndLine = value;
                RaisePropertyChanged("PMEEndLine");
            }
            get
            { return m_PMEEndLine; }
        }
        /// <summary>
        /// Defaults to "1" while NoPrnTradeAssistant defaults to "0". Their combination is left to
        /// whatever reads them.
        /// </summary>
        private string m_PMETradeAssistant = "1";
        public virtual string PMETradeAssistant
        {
            set
            {
                m_PMETradeAssistant = value;
                RaisePropertyChanged("PMETradeAssistant");
            }
            get
            { return m_PMETradeAssistant; }
        }


        //PMEVipCardNo
        private string m_PMEVipCardNo = "0";
        /// <summary>
        /// PMEVipCardNo and the member values after it, through PMEVipType, all default to "0".
        /// Each is a separate property with no grouping object.
        /// </summary>
        public virtual string PMEVipCardNo
        {
            set
            {
                m_PMEVipCardNo = value;
                RaisePropertyChanged("PMEVipCardNo");
            }
            get
            { return m_PMEVipCardNo; }
        }
        private string m_PMEVipName = "0";
        public virtual string PMEVipName
        {
            set
            {
                m_PMEVipName = value;
                RaisePropertyChanged("PMEVipName");
            }
            get
            { return m_PMEVipName; }
        }
        private string m_PMEVipTel = "0";
        public virtual string PMEVipTel
        {
            set
            {
                m_PMEVipTel = value;
                RaisePropertyChanged("PMEVipTel");
            }
            get
            { return m_PMEVipTel; }
        }
        private string m_PMEIdentityNo = "0";
        public virtual string PMEIdentityNo
        {
            set
            {
                m_PMEIdentityNo = value;
                RaisePropertyChanged("PMEIdentityNo");
            }
            get
            { return m_PMEIdentityNo;  }
        }

        /// <summary>
        /// PMEVipCardYe and PMEVipJKYKTYe are two distinct stored flags, and setting one does not
        /// affect the other.
        /// </summary>
        private string m_PMEVipCardYe = "0";
        public virtual string PMEVipCardYe
        {
            set
            {
                m_PMEVipCardYe = value;
                RaisePropertyChanged("PMEVipCardYe");
            }
            get
            { return m_PMEVipCardYe; }
        }
        private string m_PMEVipJKYKTYe = "0";
        public virtual string PMEVipJKYKTYe
        {
            set
            {
                m_PMEVipJKYKTYe = value;
                RaisePropertyChanged("PMEVipJKYKTYe");
            }
            get
            { return m_PMEVipJKYKTYe; }
        }

        /// <summary>
        /// PMEVipBCJiFen and PMEVipLJJiFen are likewise independent values, both defaulting to "0".
        /// </summary>
        private string m_PMEVipBCJiFen = "0";
        public virtual string PMEVipBCJiFen
        {
            set
            {
                m_PMEVipBCJiFen = value;
                RaisePropertyChanged("PMEVipBCJiFen");
            }
            get
            { return m_PMEVipBCJiFen; }
        }
        private string m_PMEVipLJJiFen = "0";
        public virtual string PMEVipLJJiFen
        {
            set
            {
                m_PMEVipLJJiFen = value;
                RaisePropertyChanged("PMEVipLJJiFen");
            }
            get
            { return m_PMEVipLJJiFen;}
        }
        /// <summary>
        /// Sits among the member flags but is stored and announced on its own, with default "0".
        /// </summary>
        private string m_RemoveNegNumNoPrn = "0";
        public virtual string RemoveNegNumNoPrn
        {
            set
            {
                m_RemoveNegNumNoPrn = value;
                RaisePropertyChanged("RemoveNegNumNoPrn");
            }
            get
            { return m_RemoveNegNumNoPrn; }
        }
        private string m_PMEVipSaleTotal = "0";
        public virtual string PMEVipSaleTotal
        {
            set
            {
                m_PMEVipSaleTotal = value;
                RaisePropertyChanged("PMEVipSaleTotal");
            }
            get
            { return m_PMEVipSaleTotal; }
        }

        private string m_PMEVipChange = "0";
        public virtual string PMEVipChange
        {
            set
            {
                m_PMEVipChange = value;
                RaisePropertyChanged("PMEVipChange");
            }
            get
            { return m_PMEVipChange; }
        }
        private string m_PMEVipAddress = "0";
        public virtual string PMEVipAddress
        {
            set
            {
                m_PMEVipAddress = value;
                RaisePropertyChanged("PMEVipAddress");
            }
            get
            { return m_PMEVipAddress; }
        }
        private string m_PMEVipItemTimes = "0";
        public virtual string PMEVipItemTimes
        {
            set
            {
                m_PMEVipItemTimes = value;
                RaisePropertyChanged("PMEVipItemTimes");
            }
            get
            { return m_PMEVipItemTimes;}
        }
        private string m_PMEVipType = "0";
        public virtual string PMEVipType
        {
            set
            {
                m_PMEVipType = value;
                RaisePropertyChanged("PMEVipType");
            }
            get
            { return m_PMEVipType; }
        }

        /// <summary>
        /// PMETotalNums, PMETotalPackageNums, PMETotalAmount, PMEProductOrgAmount and PMETotalYh
        /// all default to "1".
        /// </summary>
        private string m_PMETotalNums = "1";
        public virtual string PMETotalNums
        {
            set
            {
                m_PMETotalNums = value;
                RaisePropertyChanged("PMETotalNums");
            }
            get
            { return m_PMETotalNums; }
        }
        private string m_PMETotalPackageNums = "1";
        public virtual string PMETotalPackageNums
        {
            set
            {
                m_PMETotalPackageNums = value;
                RaisePropertyChanged("PMETotalPackageNums");
            }
            get
            { return m_PMETotalPackageNums;  }
        }
        private string m_PMETotalAmount = "1";
        public virtual string PMETotalAmount
        {
            set
            {
                m_PMETotalAmount = value;
                RaisePropertyChanged("PMETotalAmount");
            }
            get
            { return m_PMETotalAmount; }
        }
        private string m_PMEProductOrgAmount = "1";
        public virtual string PMEProductOrgAmount
        {
            set
            {
                m_PMEProductOrgAmount = value;
                RaisePropertyChanged("PMEProductOrgAmount");
            }
            get
            { return m_PMEProductOrgAmount; }
        }

        private string m_PMETotalYh = "1";
        public virtual string PMETotalYh
        {
            set
            {
                m_PMETotalYh = value;
                RaisePropertyChanged("PMETotalYh");
            }
            get
            { return m_PMETotalYh; }
        }

        /// <summary>
        /// Defaults to "0", unlike the neighbouring total and payment flags, which start at "1".
        /// </summary>
        private string m_PMEIssueStore = "0";
        public virtual string PMEIssueStore
        {
            set
            {
                m_PMEIssueStore = value;
                RaisePropertyChanged("PMEIssueStore");
            }
            get
            { return m_PMEIssueStore; }
        }
        /// <summary>
        /// PMEPayTypeInfo and PMEVipPayInfo are separate flags; either can be set without the
        /// other.
        /// </summary>
        private string m_PMEPayTypeInfo = "1";
        public virtual string PMEPayTypeInfo
        {
            set
            {
                m_PMEPayTypeInfo = value;
                RaisePropertyChanged("PMEPayTypeInfo");
            }
            get
            { return m_PMEPayTypeInfo; }
        }
        private string m_PMEVipPayInfo = "1";
        public virtual string PMEVipPayInfo
        {
            set
            {
                m_PMEVipPayInfo = value;
                RaisePropertyChanged("PMEVipPayInfo");
            }
            get
            { return m_PMEVipPayInfo; }
        }
        /// <summary>
        /// PMEMustPay, PMERealPay and PMERetPay are three independent flags, each defaulting to
        /// "1". No rule here keeps them consistent.
        /// </summary>
        private string m_PMEMustPay = "1";
        public virtual string PMEMustPay
        {
            set
            {
                m_PMEMustPay = value;
                RaisePropertyChanged("PMEMustPay");
            }
            get
            { return m_PMEMustPay; }
        }

        private string m_PMERealPay = "1";
        public virtual string PMERealPay
        {
            set
            {
                m_PMERealPay = value;
                RaisePropertyChanged("PMERealPay");
            }
            get
            { return m_PMERealPay; }
        }
        private string m_PMERetPay = "1";
        public virtual string PMERetPay
        {
            set
            {
                m_PMERetPay = value;
                RaisePropertyChanged("PMERetPay");
            }
            get
            { return m_PMERetPay; }
        }

        /// <summary>
        /// PMEWxTrade, PMEBillMemo and PMESettleTime default to "1" and carry no companion values.
        /// </summary>
        private string m_PMEWxTrade = "1";
        public virtual string PMEWxTrade
        {
            set
            {
                m_PMEWxTrade = value;
                RaisePropertyChanged("PMEWxTrade");
            }
            get
            { return m_PMEWxTrade; }
        }
        private string m_PMEBillMemo = "1";
        public virtual string PMEBillMemo
        {
            set
            {
                m_PMEBillMemo = value;
                RaisePropertyChanged("PMEBillMemo");
            }
            get
            { return m_PMEBillMemo; }
        }
        private string m_PMESettleTime = "1";
        public virtual string PMESettleTime
        {
            set
            {
                m_PMESettleTime = value;
                RaisePropertyChanged("PMESettleTime");
            }
            get
            { return m_PMESettleTime; }
        }

        /// <summary>
        /// The three end notes mirror the header notes: free text paired with a FontNo defaulting
        /// to "15".
        /// </summary>
        private string m_PMETicketEndNote1 = "";
        public virtual string PMETicketEndNote1
        {
            set
            {
                m_PMETicketEndNote1 = value;
                RaisePropertyChanged("PMETicketEndNote1");
            }
            get
            { return m_PMETicketEndNote1; }
        }
        /// <summary>
        /// Font number kept as text like the others, so "15" and " 15" are different stored values.
        /// </summary>
        private string m_TicketEndNote1FontNo = "15";
        public virtual string TicketEndNote1FontNo
        {
            set
            {
                m_TicketEndNote1FontNo = value;
                RaisePropertyChanged("TicketEndNote1FontNo");
            }
            get
            { return m_TicketEndNote1FontNo; }
        }

        private string m_PMETicketEndNote2 = "";
        public virtual string PMETicketEndNote2
        {
            set
            {
                m_PMETicketEndNote2 = value;
                RaisePropertyChanged("PMETicketEndNote2");
            }
            get
            { return m_PMETicketEndNote2; }
        }
        private string m_TicketEndNote2FontNo = "15";
        public virtual string TicketEndNote2FontNo
        {
            set
            {
                m_TicketEndNote2FontNo = value;
                RaisePropertyChanged("TicketEndNote2FontNo");
            }
            get
            { return m_TicketEndNote2FontNo; }
        }

        private string m_PMETicketEndNote3 = "";
        public virtual string PMETicketEndNote3
        {
            set
            {
                m_PMETicketEndNote3 = value;
                RaisePropertyChanged("PMETicketEndNote3");
            }
            get
            { return m_PMETicketEndNote3; }
        }
        private string m_TicketEndNote3FontNo = "15";
        public virtual string TicketEndNote3FontNo
        {
            set
            {
                m_TicketEndNote3FontNo = value;
                RaisePropertyChanged("TicketEndNote3FontNo");
            }
            get
            { return m_TicketEndNote3FontNo; }
        }
        /// <summary>
        /// Defaults to "1"; stored as text with no allowed set of values enforced by the setter.
        /// </summary>
        private string m_PMEPayVoucher = "1";
        public virtual string PMEPayVoucher
        {
            set
            {
                m_PMEPayVoucher = value;
                RaisePropertyChanged("PMEPayVoucher");
            }
            get
            { return m_PMEPayVoucher; }
        }
        //登记流水打印备注

        private string m_PrnRegisterBillRemark = "0";
        /// <summary>
        /// Virtual like the footer settings around it; the setter stores the text and announces the
        /// change like any other.
        /// </summary>
        public virtual string PrnRegisterBillRemark
        {
            set
            {
                m_PrnRegisterBillRemark = value;
                RaisePropertyChanged("PrnRegisterBillRemark");
            }
            get
            { return m_PrnRegisterBillRemark; }
        }
        /// <summary>
        /// The default is a text label. This class compares it with nothing, so any language text
        /// can be assigned.
        /// </summary>
        private string m_TicketLanguage = "中文小票";
        public virtual string TicketLanguage
        {
            set
            {
                m_TicketLanguage = value;
                RaisePropertyChanged("TicketLanguage");
            }
            get
            { return m_TicketLanguage; }
        }
        /// <summary>
        /// Separate from PMHBillNo and PrnBillNoBarCode; each of the three is set independently.
        /// </summary>
        private string m_PrnPayBillNo = "1";
        public virtual string PrnPayBillNo
        {
            set
            {
                m_PrnPayBillNo = value;
                RaisePropertyChanged("PrnPayBillNo");
            }
            get
            { return m_PrnPayBillNo; }
        }

        /// <summary>
        /// Defaults to "0"; a plain flag that does not alter any width, feeding or font value when
        /// set.
        /// </summary>
        private string m_PrnRowHeightMore = "0";
        public virtual string PrnRowHeightMore
        {
            set
            {
                m_PrnRowHeightMore = value;
                RaisePropertyChanged("PrnRowHeightMore");
            }
            get
            { return m_PrnRowHeightMore; }
        }
        /// <summary>
        /// PrnTotalAmt defaults to "1" while PrnProductSellPrice and PrnProductOrgDetailTotal
        /// default to "0". The three are not linked to one another.
        /// </summary>
        private string m_PrnTotalAmt = "1";
        public virtual string PrnTotalAmt
        {
            set
            {
                m_PrnTotalAmt = value;
                RaisePropertyChanged("PrnTotalAmt");
            }
            get
            { return m_PrnTotalAmt; }
        }
        private string m_PrnProductSellPrice = "0";
        public virtual string PrnProductSellPrice
        {
            set
            {
                m_PrnProductSellPrice = value;
                RaisePropertyChanged("PrnProductSellPrice");
            }
            get
            { return m_PrnProductSellPrice; }
        }
        private string m_PrnProductOrgDetailTotal = "0";
        public virtual string PrnProductOrgDetailTotal
        {
            set
            {
                m_PrnProductOrgDetailTotal = value;
                RaisePropertyChanged("PrnProductOrgDetailTotal");
            }
            get
            { return m_PrnProductOrgDetailTotal;}
        }

        /// <summary>
        /// These last three properties are not virtual, so a subclass cannot override them, unlike
        /// most of the header, body and footer settings above.
        /// </summary>
        private string m_AllTicketFontNo = "8";
        public string AllTicketFontNo
        {
            set
            {
                m_AllTicketFontNo = value;
                RaisePropertyChanged("AllTicketFontNo");
            }
            get
            { return m_AllTicketFontNo; }
        }
        /// <summary>
        /// A string font number with default "8", the same as AllTicketFontNo. Setting one does not
        /// change the other.
        /// </summary>
        private string m_TicketTotalFontNo = "8";
        public string TicketTotalFontNo
        {
            set
            {
                m_TicketTotalFontNo = value;
                RaisePropertyChanged("TicketTotalFontNo");
            }
            get
            { return m_TicketTotalFontNo; }
        }
        /// <summary>
        /// The only font size held as an int, so it cannot be null. Readers of the font settings
        /// must handle it alongside the string ones, and its default of 9 differs from the "8" used
        /// by the two above.
        /// </summary>
        private int m_TicketDetailFontNo = 9;
        public int TicketDetailFontNo
        {
            set
            {
                m_TicketDetailFontNo = value;
                RaisePropertyChanged("TicketDetailFontNo");
            }
            get
            { return m_TicketDetailFontNo; }
        }
    }
}
