namespace Models.ClientModels
{
    /// <summary>
    /// Two keys, valued 0 and 1; names match SystemParam properties.
    /// </summary>
    public enum EnumServerParam
    {
        
        AmountHandleType,
        
        AmountHandle,
    }
}
