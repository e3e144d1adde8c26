/*
 * Holds one line of a room's order: item name, quantity, several price and discount figures,
 * technician, service times, room and bed placement and payment state, on top of BaseModel. Two
 * read-only properties build comma-joined keys from the placement fields. Each key uses bedid
 * first, falls back to handcardid when bedid is blank or whitespace, and uses roomid alone when
 * both are blank.
 */
using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    public class t_room_order_details : BaseModel
    {
        ////
        //// 摘要:
        ////     登记顺序主键
        public int spid { get; set; }
        //
        // 摘要:
        //     门店编号
        public int sid { get; set; }
        public String Name { get; set; }
        public decimal Count { get; set; }
        public decimal SellPrice { get; set; }
        public decimal OriginalPrice { get; set; }
        public decimal Discount { get; set; }
        public string DiscountDispaly { get; set; }
        public decimal ActualPrice { get; set; }
        public decimal Price { get; set; }
        public decimal DiscountPrice { get; set; }
        public bool IsGiving { get; set; }
        public string IsGivingText { get; set; }
        public string Technician { get; set; }
        public string DisplayTechnician { get; set; }
        public DateTime? StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }

        public DateTime OrderDateTime { get; set; }
        public string Cashname { get; set; }
        public string refname { get; set; }
        public int State { get; set; }
        public bool IsSelected { set; get; }
        public int Type { set; get; }

        public string bedid { get; set; }

        public string bedname { get; set; }
        public string roomid { get; set; }
        public string roomname { get; set; }

        public int detailsType { set; get; }

        public string productId { get; set; }

        public string projectId { get; set; }
        public string ctype { get; set; }
        public string tid { set; get; }
        public string tjid { get; set; }
        public string remark { set; get; }

        public int PayStatus { get; set; }
        /// <summary>
        ///  摘要:
        ///     登记流水号
        /// </summary>
        public string saleid { get; set; }

        /// <summary>
        /// Joins the seat identifier and roomid with a comma. For example, bedid "B1" and roomid
        /// "R2" give "B1,R2". A blank bedid with handcardid "H5" gives "H5,R2". If both are blank
        /// the result is just "R2". A null roomid adds nothing after the comma, because C# string
        /// concatenation treats null as empty.
        /// </summary>
        public string bedidandroomid
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(bedid))
                {
                    return bedid + "," + roomid;
                }
                if (!string.IsNullOrWhiteSpace(handcardid))
                {
                    return handcardid + "," + roomid;
                }
                return roomid;
            }
        }

        /// <summary>
        /// Extends the same key with a comma, then productId followed directly by projectId with no
        /// separator between them. For example, bedid "B1", roomid "R2", productId "P7" and
        /// projectId "X" give "B1,R2,P7X".
        /// </summary>
        public string roomorderid
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(bedid))
                {
                    return bedid + "," + roomid + "," + productId + projectId;
                }
                if (!string.IsNullOrWhiteSpace(handcardid))
                {
                    return handcardid + "," + roomid + "," + productId + projectId;
                }
                return roomid + "," + productId + projectId;
            }
        }

        /// <summary>
        ///  摘要:
        ///     登记小票号
        /// </summary>
        public string billid { get; set; }

        /// <summary>
        /// Both composite-key properties read this field as their fallback when bedid is blank.
        /// </summary>
        public string handcardid { get; set; }
        /// <summary>
        ///  摘要:
        ///     手牌号
        /// </summary>
        public string handcardno { get; set; }

        public decimal Min { set; get; }
        public decimal JMin { set; get; }

        public decimal JPrice { set; get; }

        public string tlid { set; get; }

        public string refjobid { set; get; }

        public string tcode { set; get; }

        public string reftlid { set; get; }
    }
}
