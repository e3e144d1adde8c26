namespace Models.DtoModels
{
    /// <summary>
    /// Six options numbered 0 to 5; None, the default, is 0.
    /// </summary>
    public enum ClockWayEnum
    {
        
        None,
        
        RoundClock,
        
        XClock,
        
        DClock,
        
        CClock,
        
        JClock,
    }
}
