namespace Models.PrintModels
{
    /// <summary>
    /// 打印代码只引用 Models.PrintModels，这里转给 Models.Extensions.StringExtensions，
    /// 让 "x".SubStringByCharRight(...) 和 StringExtensions.SubStringByCharRight(x, ...) 两种写法都能用
    /// </summary>
    public static class StringExtensions
    {
        public static string SubStringByCharRight(this string str, int width, string pad = " ")
        {
            return Models.Extensions.StringExtensions.SubStringByCharRight(str, width, pad);
        }

        public static string SubStringByCharLeft(this string str, int width, string pad = " ")
        {
            return Models.Extensions.StringExtensions.SubStringByCharLeft(str, width, pad);
        }

        public static string SubStringByCharCenter(this string str, int width, string pad = " ", int bothSides = 0)
        {
            return Models.Extensions.StringExtensions.SubStringByCharCenter(str, width, pad, bothSides);
        }
    }
}
