/*
 * Works out the amount to round off a money value, using the global system parameters, and offers
 * a rounding helper that rounds midpoints away from zero.
 */
using ComBusinessLayer.BaseBusiness;
using System;

namespace ComBusinessLayer.ServiceHelper
{
    /// <summary>
    /// 金额处理（抹零）
    /// </summary>
    public static class AmountHandleBusiness
    {
        /// <summary>
        /// 按系统参数取整到元后要抹去的金额（原金额 - 取整后金额）。
        /// AmountHandle 为 "1" 时处理，否则返回 0；AmountHandleType：0四舍五入，1向上取元，2向下取元。
        /// 例：12.30 按 0 得 0.30，按 1 得 -0.70，按 2 得 0.30。
        /// </summary>
        public static decimal AmountHandle(decimal amt)
        {
            // systemParam is read on every call, so changing it takes effect at once.
            if (CommBusiness.systemParam == null || CommBusiness.systemParam.AmountHandle != "1")
            {
                return 0;
            }
            decimal handled;
            switch (CommBusiness.systemParam.AmountHandleType)
            {
                case "1":
                    handled = Math.Ceiling(amt);
                    break;
                case "2":
                    handled = Math.Floor(amt);
                    break;
                default:
                    // Any type other than "1" or "2" rounds halves away from zero, e.g. 12.50 →
                    // 13, so 12.50 - 13 = -0.50 is returned.
                    handled = Math.Round(amt, 0, MidpointRounding.AwayFromZero);
                    break;
            }
            return amt - handled;
        }

        /// <summary>
        /// 四舍五入到 decimals 位小数
        /// </summary>
        public static decimal Round(decimal amt, int decimals)
        {
            // Halves go away from zero: Round(2.345m, 2) → 2.35 and Round(-2.5m, 0) → -3.
            return Math.Round(amt, decimals, MidpointRounding.AwayFromZero);
        }
    }
}
