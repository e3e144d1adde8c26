namespace Models.DtoModels
{
    /// <summary>
    /// None is 0, so an unset field reads as None.
    /// </summary>
    public enum ClockWayEnum
    {
        None = 0,
        RoundClock = 1,
        XClock = 2,
        DClock = 3,
        CClock = 4,
        JClock = 5,
    }
}
