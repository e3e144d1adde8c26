/*
 * Measures the time elapsed since construction against a fixed limit. lastTicks is set once in the
 * constructor, and each check recomputes elapsedTicks from the current clock. isTimeOut reads the
 * interval as seconds, while isTimeOutByMilliseconds reads the same number as milliseconds, so one
 * instance gives different limits depending on which method is called. lastTicks is public, so a
 * caller can restart the measurement by assigning it.
 */
using System;

namespace ComBusinessLayer.WebApiBusiness
{
    /// <summary>
    /// 超时服务类
    /// </summary>
    public class TimeOutService
    {
        private int TimeoutInterVal = 10;           //超时时间
        public long lastTicks = 0;                  //最后心跳时间
        public long elapsedTicks = 0;               //已过时间

        /// <summary>
        /// 实例化超时服务类
        /// </summary>
        /// <param name="interval">设置超时时间，单位秒</param>
        public TimeOutService(int interval)
        {
            TimeoutInterVal = interval;
            lastTicks = DateTime.Now.Ticks;          //最后心跳时间
        }

        /// <summary>
        /// 判断是否超时
        /// </summary>
        /// <returns></returns>
        public bool isTimeOut()
        {
            // A DateTime tick is 100 ns, so 25,000,000 ticks is 2.5 s. That exceeds an interval of
            // 2 but not an interval of 3.
            elapsedTicks = DateTime.Now.Ticks - lastTicks;    //已过时间
            TimeSpan timeSpan = new TimeSpan(elapsedTicks);

            // The comparison is strict, so elapsed time exactly equal to the interval is not a
            // timeout.
            if (timeSpan.TotalSeconds > TimeoutInterVal)       //认为超时
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否超时(按毫秒)
        /// </summary>
        /// <returns></returns>
        public bool isTimeOutByMilliseconds()
        {
            elapsedTicks = DateTime.Now.Ticks - lastTicks;    //已过时间
            TimeSpan timeSpan = new TimeSpan(elapsedTicks);

            // With an interval of 10, the limit here is 10 ms, so 150,000 ticks (15 ms) returns
            // true.
            if (timeSpan.TotalMilliseconds > TimeoutInterVal)       //认为超时
            {
                return true;
            }
            return false;
        }
    }
}
