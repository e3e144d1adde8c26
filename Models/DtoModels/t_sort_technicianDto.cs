/*
 * One technician row with sort fields and per-day counters, keyed by tid and dated by Ddate.
 * Almost every numeric field is nullable, so a missing count or order reads as null rather than 0;
 * only spid, sid and sex are non-nullable ints. All members are plain auto-properties with no
 * derived values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DtoModels
{
    public class t_sort_technicianDto : BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public int? Sort { get; set; }

        public int sex { get; set; }

        public DateTime Ddate { get; set; }

        public string tid { get; set; }

        public string jobid { get; set; }

        public string code { get; set; }

        public string techname { get; set; }

        public string tlid { get; set; }

        public int? iSubSort { get; set; }

        /// <summary>
        /// The counters are decimal? rather than int?, so fractional counts can be held, and
        /// summing them needs a choice for null values.
        /// </summary>
        public decimal? iTodayDzNums { get; set; }

        public decimal? iTodayLzNums { get; set; }

        public decimal? iTodayAddNums { get; set; }

        public string sPlayRoomName { get; set; }

        public int? iLastOrder { get; set; }

        public int? iLastStartType { get; set; }

        public int? iPaiXuFlag { get; set; }

        public int? iSerInWorkFlag { get; set; }

        public int? iPlayOrderNo { get; set; }

        public decimal? iTodayCzNums { get; set; }

        public decimal? iTodayXzNums { get; set; }

        public int? iCurrLunPaiNo { get; set; }

        public int? iLastLunPaiNo { get; set; }

        public int? iLastXuHao { get; set; }

        public string sLastItemCode { get; set; }

        public string sPlayOrderStr { get; set; }

        public string sPlayMemo { get; set; }
        #endregion
    }
}
