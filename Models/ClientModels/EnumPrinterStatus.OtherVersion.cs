/*
 * Printer status codes: Normal is 1, and each other state is a distinct negative value from -1 to
 * -9, so 0 names no member.
 */
namespace Models.ClientModels
{
    using System;
    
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
