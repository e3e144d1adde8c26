/*
 * Elapsed-time check based on a start time captured in the constructor. Each check recomputes
 * elapsedTicks from that start and compares it with one stored interval, which is read as seconds
 * or milliseconds depending on the method called.
 */
using System;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// Checks whether a given interval has elapsed since creation.
    /// </summary>
    public class TimeOutService
    {
        /// <summary>
        /// Set only in the constructor, so every check measures from creation. elapsedTicks is
        /// overwritten on each call.
        /// </summary>
        public long lastTicks;
        public long elapsedTicks;
        private int TimeoutInterVal = 10;

        public TimeOutService(int interval)
        {
            TimeoutInterVal = interval;
            lastTicks = DateTime.Now.Ticks;
        }

        /// <summary>
        /// 判断是否超时（单位：秒）
        /// </summary>
        public bool isTimeOut()
        {
            elapsedTicks = DateTime.Now.Ticks - lastTicks;
            TimeSpan span = new TimeSpan(elapsedTicks);
            if (span.TotalSeconds > TimeoutInterVal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reuses the same interval in milliseconds. With an interval of 10, this returns true
        /// after more than 10 ms, while isTimeOut needs more than 10 s.
        /// </summary>
        public bool isTimeOutByMilliseconds()
        {
            elapsedTicks = DateTime.Now.Ticks - lastTicks;
            TimeSpan span = new TimeSpan(elapsedTicks);
            if (span.TotalMilliseconds > TimeoutInterVal)
            {
                return true;
            }
            return false;
        }
    }
}
