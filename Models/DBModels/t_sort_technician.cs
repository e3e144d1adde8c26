/*
 * Holds one technician's row in a dated ordering. It has sort and sub-sort positions, sex, job,
 * code and type identifiers, and several nullable counters for the day. It also has nullable
 * integer last-order and position fields and short texts about the current room and play order.
 */
using System;
using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    public class t_sort_technician : BaseModel
    {        
        public int spid { get; set; }        
        public int sid { get; set; }
        /// <summary>
        /// Sort and iSubSort are nullable, so a row with no position holds null rather than 0, and
        /// any ordering by them has to place nulls somewhere.
        /// </summary>
        public int? Sort { get; set; }
        public int sex { get; set; }
        public DateTime Ddate { get; set; }

        [MaxLength(20)]
        public string tid { get; set; }
        [MaxLength(20)]
        public string jobid { get; set; }
        [MaxLength(20)]
        public string code { get; set; }
        [MaxLength(30)]
        public string techname { get; set; }
        [MaxLength(20)]
        public string tlid { get; set; }
        public int? iSubSort { get; set; }
        /// <summary>
        /// The iToday counts are nullable decimals, so they can hold fractional values, and a count
        /// never set stays null rather than zero.
        /// </summary>
        public decimal? iTodayDzNums { get; set; }
        public decimal? iTodayLzNums { get; set; }
        public decimal? iTodayAddNums { get; set; }
        [MaxLength(20)]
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
        [MaxLength(20)]
        public string sLastItemCode { get; set; }
        [MaxLength(20)]
        public string sPlayOrderStr { get; set; }
        [MaxLength(90)]
        public string sPlayMemo { get; set; }
    }
}
