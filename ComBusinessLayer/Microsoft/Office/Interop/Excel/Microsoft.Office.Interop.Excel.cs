#pragma warning disable 1591

namespace Microsoft.Office.Interop.Excel
{
    // Summary:
    //     The Sheets collection represents all the sheets in the given workbook.
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("000208D7-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("00020820-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Excel.Sheets")]
    public interface Sheets : System.Collections.IEnumerable
    {
        //
        // Summary:
        //     Returns a single object from a collection.
        // Parameters:
        //   Index:
        //     The index number of the object to be retrieved, or an array with multiple
        //     index values to retrieve the objects in a collection returned from a PivotCell
        //     or PivotField object.
        // Returns:
        //     For Item, a single object from a collection. For Item, if the collection
        //     is unnamed, a copy of the object. If the collection is named, the name of
        //     the referenced object (read/write).
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        object this[[System.Runtime.InteropServices.In] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index] { [System.Runtime.InteropServices.DispIdAttribute(0)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)] get; }
    }

    // Summary:
    //     The Font object represents the font used when displaying or printing the chart
    //     text.
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0002084D-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("0002084D-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Excel.Font")]
    public interface Font
    {
        //
        // Summary:
        //     Returns a Variant representing the size.
        //
        // Returns:
        //     A Variant representing the size.
        object Size { [System.Runtime.InteropServices.DispIdAttribute(104)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] get; [System.Runtime.InteropServices.DispIdAttribute(104)] [param: System.Runtime.InteropServices.In] [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] set; }
    }

    // Summary:
    //     Represents a single cell or a range of cells.
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("00020846-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("00020846-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Excel.Range")]
    public interface Range : System.Collections.IEnumerable
    {
        //
        // Summary:
        //     Returns the entire column or columns.
        //
        // Returns:
        //     Returns the column object.
        Range EntireColumn { [System.Runtime.InteropServices.DispIdAttribute(246)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        //
        // Summary:
        //     Returns a Font object that represents the font of the specified object.
        //
        // Returns:
        //     The font.
        Font Font { [System.Runtime.InteropServices.DispIdAttribute(146)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] get; }
        //
        // Summary:
        //     Returns or sets a value that represents the index number of an object.
        //
        // Parameters:
        //   RowIndex:
        //     An optional parameter representing the index of the row or column.
        //
        //   ColumnIndex:
        //     An optional parameter representing the index of the column.
        //
        // Returns:
        //     The Range.
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        object this[[System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object RowIndex, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Optional] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object ColumnIndex] { [System.Runtime.InteropServices.DispIdAttribute(0)] [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] get; [System.Runtime.InteropServices.DispIdAttribute(0)] [param: System.Runtime.InteropServices.In] [param: System.Runtime.InteropServices.Optional] [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] set; }
        //
        // Summary:
        //     The AutoFit method automatically sizes rows or columns of a range on a worksheet
        //     to fit the data.
        //
        // Returns:
        //     True for success, False for failure.
        [System.Runtime.InteropServices.DispIdAttribute(237)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object AutoFit();
    }
}
