/*
 * One time band of a room pricing mode, found by pricingmodeid. Its start and end times are kept
 * as strings, alongside a minute count, a regular price, a week price and an isort order.
 */
using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    public class t_room_pricingmode_time : BaseModel
    {

        public int sid { get; set; }
		public int spid { get; set; }
        public string pricingmodeid { get; set; }
        public string starttime { get; set; }
        public string endtime { get; set; }
        public int min { get; set; }
        public decimal price { get; set; }
        public decimal weekprice { get; set; }
        public int isort { get; set; }

    }
}
