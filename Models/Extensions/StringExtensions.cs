namespace Models.Extensions
{
    /// <summary>
    /// 按打印宽度截取、补齐字符串。ASCII 字符占 1 个宽度，其他字符（汉字、全角符号）占 2 个，
    /// 与中文系统下 Encoding.Default（GBK）的字节数一致。
    /// 名字里的 Right/Left 指补齐字符的位置：Right 补在右边（文字靠左），Left 补在左边（文字靠右）。
    /// 文字超出宽度时三种方法都保留前面能放下的部分。
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 取前面宽度不超过 width 的部分，右边用 pad 补足 width
        /// </summary>
        /// <param name="str">字符串，null 按空串</param>
        /// <param name="width">宽度</param>
        /// <param name="pad">补齐用的字符串</param>
        public static string SubStringByCharRight(this string str, int width, string pad = " ")
        {
            string text = Cut(str, width);
            return text + Fill(pad, width - GetWidth(text));
        }

        /// <summary>
        /// 取前面宽度不超过 width 的部分，左边用 pad 补足 width
        /// </summary>
        /// <param name="str">字符串，null 按空串</param>
        /// <param name="width">宽度</param>
        /// <param name="pad">补齐用的字符串</param>
        public static string SubStringByCharLeft(this string str, int width, string pad = " ")
        {
            string text = Cut(str, width);
            return Fill(pad, width - GetWidth(text)) + text;
        }

        /// <summary>
        /// 在 width 内居中：左边补一半空位（奇数时多的一个在左边）；
        /// bothSides 为 1 时右边也补齐到 width，用于"----标题----"这类整行
        /// </summary>
        /// <param name="str">字符串，null 按空串</param>
        /// <param name="width">宽度</param>
        /// <param name="pad">补齐用的字符串</param>
        /// <param name="bothSides">1 两边都补，其他只补左边</param>
        public static string SubStringByCharCenter(this string str, int width, string pad = " ", int bothSides = 0)
        {
            string text = Cut(str, width);
            int space = width - GetWidth(text);
            int left = (space + 1) / 2;
            string result = Fill(pad, left) + text;
            if (bothSides == 1)
            {
                result += Fill(pad, space - left);
            }
            return result;
        }

        /// <summary>
        /// 字符串的打印宽度
        /// </summary>
        private static int GetWidth(string str)
        {
            int width = 0;
            foreach (char c in str)
            {
                width += CharWidth(c);
            }
            return width;
        }

        private static int CharWidth(char c)
        {
            return c < 0x80 ? 1 : 2;
        }

        /// <summary>
        /// 取前面宽度不超过 width 的部分
        /// </summary>
        private static string Cut(string str, int width)
        {
            if (string.IsNullOrEmpty(str) || width <= 0)
            {
                return string.Empty;
            }
            int used = 0;
            int i = 0;
            for (; i < str.Length; i++)
            {
                int w = CharWidth(str[i]);
                if (used + w > width)
                {
                    break;
                }
                used += w;
            }
            return str.Substring(0, i);
        }

        /// <summary>
        /// 用 pad 的字符拼成宽度 width 的串（调用处的 pad 都是一个 ASCII 字符）；pad 为空时用空格
        /// </summary>
        private static string Fill(string pad, int width)
        {
            return width <= 0 ? string.Empty : new string(string.IsNullOrEmpty(pad) ? ' ' : pad[0], width);
        }
    }
}
