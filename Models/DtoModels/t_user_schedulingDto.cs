/*
 * A flat scheduling record for one user and shift: the day, shift times, break window, clock-in
 * and clock-out times and addresses, leave window, several status ints and audit fields. All
 * members are plain auto-properties, so none raise change notifications even though the class
 * derives from BaseModel.
 */
using Models.DBModels;
using System;

namespace Models.DtoModels
{
    public class t_user_schedulingDto : BaseModel
    {
        public long id { get; set; }
        public int sid { get; set; }
        public int spid { get; set; }
        public string usid { get; set; }
        public string userid { get; set; }
        public string shiftid { get; set; }
        /// <summary>
        /// The DateTime members are not nullable, so a time that was never set reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime datetime { get; set; }
        public DateTime workshift { get; set; }
        public DateTime closingtime { get; set; }
        public DateTime startbreak { get; set; }
        public DateTime endbreak { get; set; }
        public string agid { get; set; }
        public string days { get; set; }
        public DateTime onclockintime { get; set; }
        public DateTime offclockintime { get; set; }
        public DateTime leavestarttime { get; set; }
        public DateTime leaveendtime { get; set; }
        public int sbstatus { get; set; }
        public int xbstatus { get; set; }
        public int qjstatus { get; set; }
        public int status { get; set; }
        public DateTime createtime { get; set; }
        public string createid { get; set; }
        public string createname { get; set; }
        public DateTime updatetime { get; set; }
        public string updateid { get; set; }
        public string updatename { get; set; }
        public string onadr { get; set; }
        public string offadr { get; set; }
        public int iSort { get; set; }
    }
}
