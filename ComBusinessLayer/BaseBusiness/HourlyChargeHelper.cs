/*
 * Prices a room's time from its list of alternating start and stop times, according to
 * PricingInfo.modetype. Mode 1 bills per block of minutes; mode 2 bills a start price plus blocks,
 * with overflow and surcharge-window rules. Mode 3 prices each start/stop pair against time-of-day
 * bands loaded through the shared roomBusines, and mode 4 returns a flat price. HourlyCharge turns
 * each pair into seconds with GetDayToDaySS and, when a surcharge window is set,
 * CalculateTotalCharge; mode 3 hands each pair to CalculateCost. The helpers read dates through
 * ConvertDatatime, which throws on text it cannot parse.
 */
using ComBusinessLayer.IBaseBusiness;
using Models;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ComBusinessLayer.BaseBusiness
{
    public class HourlyChargeHelper
    {
        /// <summary>
        /// A single static instance, created with the type and used only by mode 3 to load the
        /// pricing mode's time bands.
        /// </summary>
        static IRoomBusines roomBusines = new RoomBusines();
        public static decimal HourlyCharge(t_room_infoDto room)
        {
            // Works on a copy, so appending below leaves room.pricinglist unchanged. An odd count
            // means the last session is still running. For example, [10:00, 11:00, 12:00] gains an
            // end of room.SystemDateTime, or DateTime.Now if reading that throws.
            List<DateTime> TimeData = room.pricinglist.DeepClone();
            if (TimeData.Count % 2 != 0)
            {
                try
                {
                    TimeData.Add(room.SystemDateTime);
                }
                catch (Exception ex)
                {
                    TimeData.Add(DateTime.Now);
                    Log4NetService.NotesToFile("获取系统时间异常" + ex.Message);
                }
            }
            int totalTime = 0;
            long addpriceTotalTime = 0;
            DateTime? t1 = null;
            DateTime? t2 = null;
            // Even indexes are starts and odd indexes are stops, so each odd index closes the pair
            // opened just before it. For each pair, the whole seconds go into totalTime. Only when
            // both surcharge window strings are set do the seconds inside that window go into
            // addpriceTotalTime.
            for (int i = 0; i < TimeData.Count; i++)
            {
                if (i % 2 == 0)
                {
                    t1 = TimeData[i];
                }
                if (i % 2 != 0)
                {
                    t2 = TimeData[i];
                    if (t1.HasValue && t2.HasValue)
                    {
                        totalTime += GetDayToDaySS(t1.Value.ToString("yyyy-MM-dd HH:mm:ss"), t2.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                       if (string.IsNullOrEmpty(room.PricingInfo.addpricestarttime)==false&&
                         string.IsNullOrEmpty(room.PricingInfo.addpriceendtime)==false)
                        addpriceTotalTime += CalculateTotalCharge(t1.Value.ToString("yyyy-MM-dd HH:mm:ss"), t2.Value.ToString("yyyy-MM-dd HH:mm:ss"), room.PricingInfo.addpricestarttime, room.PricingInfo.addpriceendtime);
                    }
                }
            }
           
            // Rounds the summed seconds up to whole minutes, so 61 seconds bills as 2 minutes; the
            // surcharge seconds are rounded the same way.
            decimal fnMin = Math.Ceiling(totalTime / 60.0m);
            decimal addpriMin = Math.Ceiling(addpriceTotalTime / 60.0m);
            decimal result = 0;
            if (room.PricingInfo.modetype == 1) //1-按分钟计费
            {
                // Charges started blocks of mmin minutes. For example, 95 minutes with mmin 30 and
                // mprice 10 is ceil(3.17) = 4 blocks, giving 40. mmin must be non-zero here,
                // because decimal division by zero throws. maxamt caps the result only when it is
                // positive.
                result = Math.Ceiling(fnMin / room.PricingInfo.mmin) * room.PricingInfo.mprice;
                if (result > room.PricingInfo.maxamt && room.PricingInfo.maxamt > 0)
                {
                    result = room.PricingInfo.maxamt;
                }
            }
            else if (room.PricingInfo.modetype == 2) //2-按小时计费
            {
                // startprice covers the first starthour hours. With mmin > 0, AfterMin is the time
                // left past that period after whole mmin blocks. For example, 150 minutes with
                // starthour 1 and mmin 60 gives floor(90 / 60) = 1 block and AfterMin 30.
                result = room.PricingInfo.startprice;
                decimal totalHour = 1;
                decimal AfterMin = 0;
                if (room.PricingInfo.mmin > 0)
                {
                    var onceTimeAmt = Math.Floor((fnMin - (room.PricingInfo.starthour * 60)) / room.PricingInfo.mmin);
                    AfterMin = fnMin - (room.PricingInfo.starthour * 60) - (onceTimeAmt * room.PricingInfo.mmin);
                }
                else
                {
                    AfterMin = fnMin;
                }

                //超出第一个时长
                if (AfterMin > room.PricingInfo.exceedmin1
                    && AfterMin < room.PricingInfo.exceedminstatistics1)
                {
                    // Both bounds are exclusive, and the whole of exceedminstatistics1 is added to
                    // fnMin rather than rounding up to it. For example, AfterMin 30 with bounds 10
                    // and 60 turns 150 minutes into 210. The second rule below is checked
                    // separately, so both can add.
                    fnMin += room.PricingInfo.exceedminstatistics1;
                }
              
                ////超出第2个时长 可以提前计算
                if (AfterMin > room.PricingInfo.exceedmin
                    && AfterMin < room.PricingInfo.exceedminstatistics)
                {
                    fnMin +=room.PricingInfo.exceedminstatistics;
                }
                if (room.PricingInfo.maxhour > 0)
                {
                    totalHour = Math.Ceiling(Math.Ceiling(fnMin / 60) / room.PricingInfo.maxhour);
                }
                // Adds addprice per full addpricemin block inside the window, so 45 minutes with
                // addpricemin 30 and addprice 5 adds floor(1.5) × 5 = 5. This is added before the
                // cap, and the cap is only applied in the next block. A stay within the start
                // period therefore returns startprice plus surcharge uncapped.
                if (addpriMin > 0 && room.PricingInfo.addpricemin > 0)
                {
                    var onceTimeAmt = Math.Floor(addpriMin / room.PricingInfo.addpricemin);
                    result += (onceTimeAmt * room.PricingInfo.addprice);
                }
                if ((fnMin - (room.PricingInfo.starthour * 60)) > 0 && room.PricingInfo.mmin > 0)
                {
                    if (totalHour > 1)
                    {
                        totalHour -= 1;
                    }
                    // Adds mprice for each full mmin block past the start period, using fnMin
                    // after the overflow additions. For example, 210 minutes with starthour 1,
                    // mmin 60 and mprice 20 adds floor(150 / 60) × 20 = 40. maxamt then caps the
                    // total if it is positive.
                    var onceTimeAmt = Math.Floor((fnMin - (room.PricingInfo.starthour * 60)) / room.PricingInfo.mmin);
                    result += (onceTimeAmt * room.PricingInfo.mprice);
                    if (result > room.PricingInfo.maxamt && room.PricingInfo.maxamt > 0)
                    {
                        result = room.PricingInfo.maxamt;
                    }
                }
            }
            else if (room.PricingInfo.modetype == 3) //3-分时段计费
            {
                // A null list is logged and the charge is 0. Mode 3 bills each start/stop pair by the
                // bands and adds them up.
                var timeList = roomBusines.GetRoomPricigmodeById(room.PricingInfo.pricingmodeid);
                if (timeList == null)
                {
                    Log4NetService.NotesToFile("当前房间计费规则未设置时间段，请前往后台检查该计费规则！" + room.PricingInfo.pricingmodeid);
                    return result;
                }
                // TimeData has an even count after the append above, so i + 1 stays in range. Each
                // pair is priced on its own, so band blocks restart at every start time.
                for (int i = 0; i < TimeData.Count; i += 2)
                {
                    var starttime = TimeData[i];
                    var endtime = TimeData[i + 1];

                    // Rounds each pair to two decimals by formatting and parsing back, both in the
                    // current culture.
                    result += decimal.Parse(string.Format("{0:F2}",
                                           CalculateCost(room.PricingInfo.exceedtype, starttime.ToString("yyyy-MM-dd HH:mm:ss"), endtime.ToString("yyyy-MM-dd HH:mm:ss"), timeList)));
                }
            }
            else if (room.PricingInfo.modetype == 4)
            {
                // Mode 4 charges mprice once whatever the duration. Any other modetype returns 0.
                result = room.PricingInfo.mprice;
            }
            return result;
        }



        /// <summary>
        /// 计算开始时间和结束时间之间落在加价时间段内的时长
        /// </summary>
        /// <param name="startTimeStr">开始时间字符串，格式为"yyyy-MM-dd HH:mm:ss"</param>
        /// <param name="endTimeStr">结束时间字符串，格式为"yyyy-MM-dd HH:mm:ss"</param>
        /// <param name="start">开始时间段</param>
        /// <param name="end">结束时间段</param>
        /// <returns>加价时间段内的总秒数</returns>
        private static long CalculateTotalCharge(string startTimeStr, string endTimeStr, string start, string end)
        {
            // 如果开始时间或结束时间段为空，则返回0
            if (string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end))
            {
                return 0;
            }

            // 解析开始时间和结束时间
            DateTime startTime = ConvertDatatime(startTimeStr);
            DateTime endTime = ConvertDatatime(endTimeStr);

            // 获取第一天的开始时间和结束时间
            string startDateStr = startTime.ToString("yyyy-MM-dd");
            DateTime startHourTime = ConvertDatatime(startDateStr + " " + start);
            DateTime endHourTime = ConvertDatatime(startDateStr + " " + end);

            DateTime startHourTimeYesterday = ConvertDatatime(startDateStr + " " + start);
            DateTime endHourTimeNextday = ConvertDatatime(startDateStr + " " + end);

            // Samples one instant per minute from startTime and counts 60 seconds whenever it
            // falls strictly inside the window. The result is therefore a multiple of 60, and a
            // sample exactly on a window edge is not counted. start and end must read as a time of
            // day after the date, such as 'HH:mm:ss', or ConvertDatatime throws.
            long totalSeconds = 0;
            // 按分钟遍历时间点
            for (DateTime time = startTime; time < endTime; time = time.AddSeconds(60))
            {
                // 获取当前时间点对应的日期字符串
                string timeDateStr = time.ToString("yyyy-MM-dd");
                bool isTwice = false;
                // GetDateMin is true when start is later than end on the same day, meaning the
                // window crosses midnight, such as 22:00 to 06:00. Otherwise the window runs from
                // that day's start to its end.
                if (!ComBusinessLayer.BaseBusiness.HourlyChargeHelper.GetDateMin($"{timeDateStr} {start}", $"{timeDateStr} {end}"))
                {
                    startHourTime = ConvertDatatime(timeDateStr + " " + start);
                    endHourTime = ConvertDatatime(timeDateStr + " " + end);
                }
                else
                {
                    isTwice = true;
                    // A window that crosses midnight is tested as two intervals: yesterday's start
                    // to today's end, and today's start to tomorrow's end.
                    startHourTime = ConvertDatatime(ComBusinessLayer.BaseBusiness.HourlyChargeHelper.GetDateAfterStrYYYYMMDD(ComBusinessLayer.BaseBusiness.HourlyChargeHelper.GetDate(timeDateStr, "yyyy-MM-dd"), -1) + " " + start); ;
                    endHourTime = ConvertDatatime(timeDateStr + " " + end);
                    startHourTimeYesterday = ConvertDatatime(timeDateStr + " " + start);
                    endHourTimeNextday = ConvertDatatime(ComBusinessLayer.BaseBusiness.HourlyChargeHelper.GetDateAfterStrYYYYMMDD(ComBusinessLayer.BaseBusiness.HourlyChargeHelper.GetDate(timeDateStr, "yyyy-MM-dd"), 1) + " " + end); ;
                }
                if (time > startHourTime && time < endHourTime)
                {
                    totalSeconds += 60;
                }
                // For example, a session from 21:30:00 to 23:00:00 with a window of 22:00:00 to
                // 06:00:00 samples 21:30 through 22:59. Only 22:01 to 22:59 fall inside the second
                // interval, giving 59 × 60 = 3540 seconds.
                if (isTwice && (time > startHourTimeYesterday && time < endHourTimeNextday))
                {
                    totalSeconds += 60;
                }

            }

            return totalSeconds;
        }



        /// <summary>
        /// 获取date1到date2之间的时间戳
        /// format yyyy-MM-dd HH:mm:ss
        /// </summary>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        public static int GetDayToDaySS(string date1, string date2)//格式为yyyy-MM-dd HH:mm:ss
        {
            try
            {
                // Returns date2 minus date1 in whole seconds, truncated and negative when date2 is
                // earlier; 10:00:00 to 10:01:30 gives 90.
                DateTime odate1 = ConvertDatatime(date1);
                DateTime odate2 = ConvertDatatime(date2);
                TimeSpan osub = odate2 - odate1;
                return (int)osub.TotalSeconds;
            }
            catch (FormatException ex)
            {
                // 解析失败，返回 -1
                Log4NetService.NotesToFile(ex.Message);
                return -1;
            }
        }
        /// <summary>
        /// 返回时间Date类型数据
        /// </summary>
        /// <param name="time">需转换的时间字符串</param>
        /// <param name="pattern">格式,如:"yyyy-MM-dd"或"yyyy-MM-dd HH:mm:ss"</param>
        /// <returns></returns>
        public static DateTime? GetDate(string time, string pattern)
        {
            DateTime date;
            // A null provider means the current culture. On a mismatch the text is logged and null
            // is returned instead of an exception.
            if (DateTime.TryParseExact(time, pattern, null, System.Globalization.DateTimeStyles.None, out date))
            {
                return date;
            }
            else
            {
                Log4NetService.NotesToFile($"日期解析失败: {time} 格式应为 {pattern}");
                return null;
            }
        }
        /// <summary>
        /// 获取n天后的日期
        /// </summary>
        /// <param name="odate"></param>
        /// <param name="day"></param>
        /// <returns>yyyy-MM-dd</returns>
        public static string GetDateAfterStrYYYYMMDD(DateTime? odate, int day)
        {
            // odate must have a value: .Value throws InvalidOperationException on null, which
            // GetDate returns for text it cannot parse.
            DateTime n = odate.Value.AddDays(day);
            return n.ToString("yyyy-MM-dd");
        }
        public static bool GetDateMin(string datetime, string datetime1)
        {
            try
            {

                DateTime odate = ConvertDatatime(datetime);
                DateTime odate1 = ConvertDatatime(datetime1);
                int result = odate.CompareTo(odate1);
                // True only when the first moment is strictly later, so equal times give false.
                return result > 0;
            }
            catch (FormatException ex)
            {
                // 解析失败
                Log4NetService.NotesToFile("日期格式必须为 yyyy-MM-dd HH:mm:ss");
                return false;
            }
        }
        /// <summary>
        /// 开始时间戳，结束时间戳，时间段集合，返回金额
        /// </summary>
        /// <param name="startdate"></param>
        /// <param name="enddate"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        static decimal CalculateCost(int exceedtype, string startdate, string enddate, List<t_room_pricingmode_timeDto> list)
        {
            DateTime startTime = ConvertDatatime(startdate);
            DateTime endTime = ConvertDatatime(enddate);
            decimal cost = 0;

            // 计算每一分钟的费用
            DateTime currentTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, startTime.Hour, startTime.Minute, startTime.Second);
            while (currentTime < endTime)
            {
                decimal currentCost = 0;
                int min = 0;
                bool isLastTime = true;
                // The first segment in list order whose start time of day is at or before the
                // current time of day sets the block length and price, so the result depends on
                // the order of the list. Each starttime is joined to today's date and must read as
                // 'HH:mm:ss', or .Value throws; only its time of day is used.
                foreach (var timeSegment in list)
                {
                    DateTime t1 = GetDate(DateTime.Now.ToString("yyyy-MM-dd") + " " + timeSegment.starttime, "yyyy-MM-dd HH:mm:ss").Value;
                    Console.WriteLine(t1.Hour.ToString() + "_" + t1.Minute.ToString() + "_" + t1.Second.ToString());
                    if (currentTime.TimeOfDay >= new TimeSpan(t1.Hour, t1.Minute, t1.Second))
                    {
                        min = timeSegment.min;
                        // Saturday and Sunday, judged by the block's start, use weekprice.
                        if (IsWeekend(currentTime))
                        {
                            currentCost = timeSegment.weekprice;
                        }
                        else
                        {

                            currentCost = timeSegment.price;
                        }

                        isLastTime = false;
                        break;
                    }
                }

                // Reached only when the current time of day is before every segment's start, which
                // also makes the check below true. Such times take list[0]'s block length and
                // prices. An empty list throws here at list[list.Count - 1].
                if (isLastTime)
                {
                    //最后一个时段
                    DateTime t2 = GetDate(DateTime.Now.ToString("yyyy-MM-dd") + " " + list[list.Count - 1].starttime, "yyyy-MM-dd HH:mm:ss").Value;
                    Console.WriteLine(t2.Hour.ToString() + "_" + t2.Minute.ToString() + "_" + t2.Second.ToString());
                    if (currentTime.TimeOfDay < new TimeSpan(t2.Hour, t2.Minute, t2.Second))
                    {
                        min = list[0].min;
                        if (IsWeekend(currentTime))
                        {
                            currentCost = list[0].weekprice;
                        }
                        else
                        {

                            currentCost = list[0].price;
                        }
                    }
                }
                // A band with min 0 falls back to 60-minute blocks.
                if (min == 0)
                {
                    min = 60;
                }
                DateTime newdate = currentTime.AddMinutes(min);
                TimeSpan span = newdate - currentTime;
                // The last block is clipped to the stop time, so span can be shorter than min.
                if (newdate > endTime)
                {
                    span = endTime - currentTime;
                }

                // 0. 不足收费 1、正常 2、折半 3、倍数1天
                //计算时间
                if (Math.Min(span.TotalMinutes, min) == min)
                {
                    //比当前时间段多
                    cost += currentCost;
                }
                else
                {
                    // A short final block is billed by exceedtype. With a 30-minute band at 12 and
                    // 10 minutes left, 1 charges 12, 2 charges 6 and 3 charges 12 / 30 × 10 = 4 by
                    // started minute. Any other value adds nothing.
                    var sp = endTime - currentTime;

                    if (exceedtype == 1)
                    {
                        cost += currentCost;
                    }
                    else if (exceedtype == 2)
                    {
                        cost += (currentCost / 2);
                    }
                    else if (exceedtype == 3)
                    {
                        var baseday = Math.Ceiling((decimal)(Math.Abs(sp.TotalSeconds)) / 60);
                        cost += ((currentCost / min) * baseday);
                    }

                }

                // Steps by the full block even when it was clipped, so the loop ends once the stop
                // time is passed.
                currentTime = newdate;
            }

            return cost;
        }
        static string GetMapStr(Dictionary<string, object> map, string key, string defaultValue)
        {
            // Returns the value's ToString when the key is present and non-null, and the default
            // otherwise. GetMapInt and GetMapDouble also return the default when that text does
            // not parse in the current culture.
            if (map.TryGetValue(key, out var value) && value != null)
            {
                return value.ToString();
            }
            return defaultValue;
        }
        static int GetMapInt(Dictionary<string, object> map, string key, int defaultValue)
        {
            if (map.TryGetValue(key, out var value) && value != null)
            {
                if (int.TryParse(value.ToString(), out int result))
                {
                    return result;
                }
            }
            return defaultValue;
        }
        static double GetMapDouble(Dictionary<string, object> map, string key, double defaultValue)
        {
            if (map.TryGetValue(key, out var value) && value != null)
            {
                if (double.TryParse(value.ToString(), out double result))
                {
                    return result;
                }
            }
            return defaultValue;
        }
        static bool IsWeekend(DateTime date)
        {
            return date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday;
        }
        static DateTime ConvertDatatime(string datatime)
        {
            DateTimeStyles styleFlag = DateTimeStyles.None;

            // Every pattern includes a time, so date-only text fails. The 'H:mm:ss' variants
            // accept single-digit hours.
            string[] formats = new[]
            {
                "yyyy-MM-dd H:mm:ss",
                "yyyy-MM-dd HH:mm:ss",
                "yyyy年MM月dd日 HH:mm:ss",
                "yyyy/M/dd/ddd HH:mm:ss",
                "yyyy/MM/dd HH:mm:ss",
                "yyyy/M/d/ddd HH:mm:ss",
                "yyyy/M/d/ddd H:mm:ss",
                "yyyy/M/d HH:mm:ss",
                "yyyy/MM/d HH:mm:ss",
                "yyyy/M/dd HH:mm:ss",
                "yyyy/M/d H:mm:ss",
                "yyyy/MM/dd HH:mm:ss"



            };
            // Weekday names are removed, and the style switches to AllowInnerWhite so the leftover
            // spacing is tolerated.
            if (datatime.Contains("星期"))
            {
                //TIME 时间格式的会带星期
                //2023/6/30/星期五 15:16:21 2023/10/19/星期四 10:25:05
                datatime = datatime.Replace("星期一", "")
                                   .Replace("星期二", "")
                                   .Replace("星期三", "")
                                   .Replace("星期四", "")
                                   .Replace("星期五", "")
                                   .Replace("星期六", "")
                                   .Replace("星期日", "")
                                   .Trim();
                styleFlag = DateTimeStyles.AllowInnerWhite;
            }

            if (datatime.Contains("上午") || datatime.Contains("下午") || datatime.Contains("晚上"))
            {
                // The morning, afternoon and evening markers are removed without shifting the
                // hour, so the clock value is read as written.
                datatime = datatime.Replace("上午", "")
                    .Replace("下午", "")
                    .Replace("晚上", "")
                    .Trim();
                styleFlag = DateTimeStyles.AllowInnerWhite;
            }
            // 创建一个针对中国文化的DateTimeFormatInfo
            System.Globalization.CultureInfo chineseCulture = new System.Globalization.CultureInfo("zh-CN");
            // 尝试使用指定的格式解析字符串
            DateTime dateTime;
            // Parses with the zh-CN culture. Text matching no pattern is logged, and a plain
            // Exception is thrown, which HourlyCharge does not catch.
            if (DateTime.TryParseExact(datatime, formats, chineseCulture, styleFlag, out dateTime))
            {
                return dateTime;
            }
            Log4NetService.NotesToFile("时间转换失败" + datatime);
            throw new Exception("时间转换失败" + datatime);
        }

    }

}
