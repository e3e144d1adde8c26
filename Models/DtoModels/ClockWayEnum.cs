namespace Models.DtoModels
{
    /// <summary>
    /// None is 0, so an unset field reads as None.
    /// 1–5 are the same numbers as the ctype of a project line (1轮钟 2选钟 3点钟 4Call钟 5无钟).
    /// </summary>
    public enum ClockWayEnum
    {
        None = 0,
        RoundClock = 1,
        XClock = 2,
        DClock = 3,
        CClock = 4,
        JClock = 5,

        // 以下是调用处使用的别名，值同上
        默认 = None,
        轮钟 = RoundClock,
        选钟 = XClock,
        点钟 = DClock,
        Call钟 = CClock,
        无钟 = JClock,
        // 换技师时按钟类选单价：钟/单钟 lprice，小 xprice，点/X钟 dprice，超/C钟 cprice
        钟 = RoundClock,
        单钟 = RoundClock,
        小 = XClock,
        点 = DClock,
        X钟 = DClock,
        超 = CClock,
        C钟 = CClock,
    }
}
