/*
 * Reads a contactless card's serial number through the reader functions on
 * ServiceHelper.iccardcommon, using the port and baud set in CommBusiness.systemParam. Read_Card
 * opens the device with rf_init, polls for a card with rf_card, beeps, and formats the serial with
 * getICCardSNR. Its finally block always closes the device through ExitCard. The serial and last
 * status are static, so all instances share the latest read, while port settings and the device
 * handle belong to each instance.
 */
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.ServiceHelper;
using SeviceLayer;
using System;

namespace ComBusinessLayer.BaseBusiness
{
    public class ICCardBusiness : IICCardBusiness
    {
        static ushort tagtype;
        static byte size;
        public static short st;
        public static int sec = 0;
        static uint snr; //卡序列号
        
        public string ReadCard()
        {
            return Read_Card();
        }

        /// <summary>
        /// 读取卡序列号
        /// </summary>
        /// <returns></returns>
        public  string Read_Card()
        {
            string str = "";
            snr = 0;
            // A reader port of NONE, in any letter case, turns reading off and returns an empty
            // string without touching the device.
            if (CommBusiness.systemParam.ICReaderPort.ToUpper() == "NONE")
            {
                return str;
            }
            try
            {
                portname = CommBusiness.systemParam.ICReaderPort;
                // Walks back over trailing digits to take the number off the port name, e.g. COM3
                // gives 3, which the decrement below turns into 2 before rf_init.
                int digitStart = portname.Length;
                while (digitStart > 0 && char.IsDigit(portname[digitStart - 1])) digitStart--;
                Int16.TryParse(portname.Substring(digitStart), out port);
                baud = int.Parse(CommBusiness.systemParam.ICReaderBaud);
                port--;
                icdev = ServiceHelper.iccardcommon.rf_init(port, baud);
                if (icdev < 0)
                {
                    Log4NetService.NotesToFile("初始化读卡器失败");
                    ExitCard();
                    return "";
                }
                st = ServiceHelper.iccardcommon.rf_card(icdev, 0, out snr);
                if (st != 0) { ExitCard(); return ""; }
                ServiceHelper.iccardcommon.rf_beep(icdev, 10);
               str = getICCardSNR();
                Log4NetService.NotesToFile("读卡成功：" + str);

            }
            catch
            {
            }
            finally
            {
                ExitCard();
            }
            return str;
        }

        /// <summary>
        /// 关闭端口
        /// </summary>
        public  void ExitCard()
        {
            try
            {
                ServiceHelper.iccardcommon.rf_reset(icdev, 10);
                ServiceHelper.iccardcommon.rf_exit(icdev);
            }
            catch
            {

            }
        }


        /// <summary>
        /// 获取卡序列号
        /// </summary>
        /// <returns></returns>
        public  string getICCardSNR()
        {
            // snr is a uint, whose largest value has ten digits, so padding to ten always gives a
            // fixed width, e.g. 12345 becomes 0000012345.
            return snr.ToString().PadLeft(10, '0');
        }


        string portname = "COM1";
        int baud = 4;
        short port;
        public int icdev = 0;

    }
}
