/*
 * An order line booked to a technician, keyed by billid, which is both Unique and the primary key.
 * It carries room, hand card and user, item and price details, times and a state. Most properties
 * are plain auto-properties. StartDateTime and EndDateTime instead store into private fields and
 * call RaisePropertyChanged with their own names on every set, even when the value is unchanged.
 */
using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// Many members share names with t_room_order_details, such as Name, Count, SellPrice,
    /// Technician, Min and JMin. Here handid takes the place of handcardid, and billid is the key.
    /// </summary>
    public class t_technician_order : BaseModel
    {


        ////
        //// 摘要:
        ////     登记顺序主键
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string billid { get; set; }

        public int spid { get; set; }
        //
        // 摘要:
        //     门店编号
        public int sid { get; set; }
        [MaxLength(20)]
        public string roomid { get; set; }
        [MaxLength(20)]
        public string handid { get; set; }
        [MaxLength(20)]
        public string userid { get; set; }
        public string Cashname { get; set; }
        public decimal Count { get; set; }
        public string Name { get; set; }
        public DateTime OrderDateTime { get; set; }
        public bool IsGiving { get; set; }
        public string Technician { get; set; }
        public string bedid { get; set; }

        public string bedname { get; set; }
        public string roomname { get; set; }
        public decimal OriginalPrice { get; set; }
        public decimal ActualPrice { get; set; }
        public decimal SellPrice { get; set; }

        public string projectId { get; set; }
        public string ctype { get; set; }

        public string tid { set; get; }
        public string tjid { get; set; }

        public string refname { get; set; }
        public string remark { set; get; }
        public decimal Discount { get; set; }

        public string tlid { set; get; }

        public decimal Min { set; get; }
        public decimal JMin { set; get; }

        public string refjobid { set; get; }


        public string DisplayTechnician { get; set; }
        public int State { get; set; }
        private DateTime? m_StartDateTime;
        /// <summary>
        /// The string passed to RaisePropertyChanged must match the property name exactly. Renaming
        /// the property without changing the string leaves listeners notified about a name that no
        /// longer exists.
        /// </summary>
        public DateTime? StartDateTime
        {
            get { return m_StartDateTime; }
            set
            {
                m_StartDateTime = value;
                RaisePropertyChanged("StartDateTime");
            }
        }
        private DateTime? m_EndDateTime;
        public DateTime? EndDateTime
        {
            get { return m_EndDateTime; }
            set
            {
                m_EndDateTime = value;
                RaisePropertyChanged("EndDateTime");
            }
        }
    }
}
