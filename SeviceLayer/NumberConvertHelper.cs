/*
 * Turns a decimal amount into its spoken Chinese money reading. ToString rounds to fen and splits
 * the amount into yuan, jiao and fen. It reads the yuan part through IntegerToChinese, which cuts
 * the number into four-digit sections (亿, 万, units) and reads each section with SectionToChinese.
 * Zeros are added between and within sections so that a gap reads as a single 零.
 */
using System;
using System.Text;

namespace SeviceLayer
{
    /// <summary>
    /// 金额转中文读法（用于语音播报），如 12.35 为“十二元三角五分”，0.05 为“五分”，105 为“一百零五元”。
    /// 金额为负或不小于一万亿时为“金额超出范围”。
    /// </summary>
    public class NumberConvertHelper
    {
        private const string Digits = "零一二三四五六七八九";
        private static readonly string[] Units = { "", "十", "百", "千" };
        private static readonly string[] Sections = { "", "万", "亿" };

        private readonly decimal _number;

        public NumberConvertHelper(decimal number)
        {
            _number = number;
        }

        public override string ToString()
        {
            // Rounding happens before the range check, so 0.005 becomes 0.01, and 999999999999.995
            // becomes 1000000000000 and is then out of range.
            decimal amount = Math.Round(_number, 2, MidpointRounding.AwayFromZero);
            if (amount < 0 || amount >= 1000000000000M)
            {
                return "金额超出范围";
            }
            long yuan = (long)Math.Floor(amount);
            // After rounding the fraction has at most two digits, so the cast is exact: 12.35
            // gives yuan 12, cents 35, jiao 3 and fen 5.
            int cents = (int)((amount - yuan) * 100);
            int jiao = cents / 10;
            int fen = cents % 10;

            var sb = new StringBuilder();
            // The yuan part is read when there is one, or when the whole amount is zero so that 0
            // reads 零元; 0.05 skips it and reads only 五分.
            if (yuan > 0 || cents == 0)
            {
                sb.Append(IntegerToChinese(yuan)).Append("元");
            }
            if (jiao > 0)
            {
                sb.Append(Digits[jiao]).Append("角");
            }
            if (fen > 0)
            {
                // 零 fills a missing jiao only after a yuan part: 12.05 reads 十二元零五分, while 0.05
                // has no leading 零.
                if (jiao == 0 && yuan > 0)
                {
                    sb.Append("零");
                }
                sb.Append(Digits[fen]).Append("分");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 整数读法，10 到 19 读作“十…”（如 12 为“十二”）
        /// </summary>
        private static string IntegerToChinese(long number)
        {
            if (number == 0)
            {
                return "零";
            }
            var sb = new StringBuilder();
            bool needZero = false;
            // Sections run from 亿 (2) through 万 (1) down to units (0); the amount limit keeps the
            // 亿 part below 10000.
            for (int section = 2; section >= 0; section--)
            {
                int part = (int)(number / (long)Math.Pow(10000, section) % 10000);
                if (part == 0)
                {
                    // A zero section marks a pending 零 only once something has been written, so
                    // leading zero sections add nothing.
                    if (sb.Length > 0)
                        needZero = true;
                    continue;
                }
                // 零 also goes before a section under 1000 when higher digits come before it. 10500
                // reads 一万零五百, and 100000005 reads 一亿零五, with one 零 standing for the empty 万
                // section.
                if (sb.Length > 0 && (needZero || part < 1000))
                {
                    sb.Append("零");
                }
                needZero = false;
                sb.Append(SectionToChinese(part)).Append(Sections[section]);
            }
            var text = sb.ToString();
            // Only a reading that starts with 一十 loses its 一. So 12 reads 十二 and 120000 reads 十二万,
            // while 112 keeps 一百一十二.
            return text.StartsWith("一十") ? text.Substring(1) : text;
        }

        /// <summary>
        /// 0 到 9999 的读法
        /// </summary>
        private static string SectionToChinese(int part)
        {
            var sb = new StringBuilder();
            bool zero = false;
            for (int i = 3; i >= 0; i--)
            {
                // Digits are read from thousands down. A zero sets a pending 零 only after a
                // nonzero digit, so trailing zeros vanish: 1005 reads 一千零五, and 1500 reads 一千五百.
                int digit = part / (int)Math.Pow(10, i) % 10;
                if (digit == 0)
                {
                    if (sb.Length > 0)
                        zero = true;
                    continue;
                }
                if (zero)
                {
                    sb.Append("零");
                    zero = false;
                }
                sb.Append(Digits[digit]).Append(Units[i]);
            }
            return sb.ToString();
        }
    }
}
