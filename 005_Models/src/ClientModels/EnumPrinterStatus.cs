namespace Models.ClientModels
{
    /// <summary>
    /// Normal is the only positive value and every failure is negative. No member equals 0, so
    /// default(EnumPrinterStatus) is an unnamed value, not Normal.
    /// </summary>
    public enum EnumPrinterStatus
    {
        Normal = 1,
        NetError = -1,
        OutOfPaper = -2,
        OffLine = -3,
        Exception = -4,
        Printing = -5,
        SetInfoError = -6,
        PrnError = -7,
        PrnRepError = -8,
        PrnSetError = -9,
    }
}
