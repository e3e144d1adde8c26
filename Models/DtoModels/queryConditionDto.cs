/*
 * Holds the filter conditions for a query: a date range, a bill number, a store number, a type and
 * several id and code strings. Each property stores its value and raises a change notification.
 * The constructor sets the end of the range to the last second of today, and the endTime setter
 * turns a date-only value into that day's 23:59:59. startTime is left at DateTime.MinValue until
 * it is set.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 查询条件实体类
    /// </summary>
    public class queryConditionDto : BaseModel
    {
        public queryConditionDto()
        {
            // Today 00:00 plus one day, minus one second, gives today 23:59:59. The field is
            // assigned directly, so no notification is raised.
            DateTime dateTime = DateTime.Today;
            dateTime = dateTime.AddDays(1);
            m_endTime = dateTime.AddSeconds(-1);
            // These three strings start empty; billNo and userid start null.
            m_code = "";
            m_typeid = "";
            m_typecode = "";
        }
        /// <summary>
        /// No default is set, so startTime starts at DateTime.MinValue. The setter does not
        /// normalize the time of day.
        /// </summary>
        private DateTime m_startTime;
        /// <summary>
        /// 查询开始日期
        /// </summary>
        public DateTime startTime
        {
            get
            {
                return m_startTime;
            }
            set
            {
                m_startTime = value;
                RaisePropertyChanged("startTime");
            }
        }
        private DateTime m_endTime;
        /// <summary>
        /// 查询结束日期
        /// </summary>
        public DateTime endTime
        {
            get
            {
                return m_endTime;
            }
            set
            {
                // Only a value at exactly midnight is widened, to 23:59:59.000 of the same day, so
                // a date picked on its own covers the whole day. Any other time is kept as given.
                if(value==value.Date)
                    m_endTime =new DateTime(value.Year,value.Month,value.Day,23,59,59);
                else
                    m_endTime = value;

                RaisePropertyChanged("endTime");
            }
        }
        private string m_billNo;
        /// <summary>
        /// 账单编号
        /// </summary>
        public string billNo
        {
            get
            {
                return m_billNo;
            }
            set
            {
                m_billNo = value;
                RaisePropertyChanged("billNo");
            }
        }
        /// <summary>
        /// Defaults to 0.
        /// </summary>
        private int m_sid;
        /// <summary>
        /// 门店号
        /// </summary>
        public int sid
        {
            get
            {
                return m_sid;
            }
            set
            {
                m_sid = value;
                RaisePropertyChanged("sid");
            }
        }
        /// <summary>
        /// Defaults to 0; its meaning is set by each caller.
        /// </summary>
        private int m_type;
        /// <summary>
        /// 查询类型（根据不同的业务有不同的含义）
        /// </summary>
        public int type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
                RaisePropertyChanged("type");
            }
        }
        private string m_code;
        /// <summary>
        /// 编码
        /// </summary>
        public string code
        {
            get
            {
                return m_code;
            }
            set
            {
                m_code = value;
                RaisePropertyChanged("code");
            }
        }
        private string m_typeid;
        /// <summary>
        /// typeid
        /// </summary>
        public string typeid
        {
            get
            {
                return m_typeid;
            }
            set
            {
                m_typeid = value;
                RaisePropertyChanged("typeid");
            }
        }
        private string m_typecode;
        /// <summary>
        /// typecode
        /// </summary>
        public string typecode
        {
            get
            {
                return m_typecode;
            }
            set
            {
                m_typecode = value;
                RaisePropertyChanged("typecode");
            }
        }
        private string m_userid;
        /// <summary>
        /// userid
        /// </summary>
        public string userid
        {
            get
            {
                return m_userid;
            }
            set
            {
                m_userid = value;
                RaisePropertyChanged("userid");
            }
        }
        /// <summary>
        /// readflag
        /// </summary>
        private int m_readflag;

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public int readflag
        {
            get { return m_readflag; }
            set
            {
                m_readflag = value;
                RaisePropertyChanged("readflag");
            }
        }
    }
}
