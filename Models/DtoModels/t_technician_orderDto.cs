/*
 * One technician order line for a room or bed, with project, technician, referrer, prices,
 * discount, Min and JMin values and state. StartDateTime and EndDateTime are nullable and call
 * RaisePropertyChanged when set, so an order can exist before it starts or ends; OrderDateTime is
 * non-nullable. All other members are plain auto-properties.
 */
using System;

namespace Models.DtoModels
{
    public class t_technician_orderDto : BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public string roomid { get; set; }

        public string handid { get; set; }

        public string userid { get; set; }

        public string Cashname { get; set; }

        public Decimal Count { get; set; }

        public string Name { get; set; }

        public DateTime OrderDateTime { get; set; }

        public bool IsGiving { get; set; }

        public string Technician { get; set; }

        public string bedid { get; set; }

        public string bedname { get; set; }

        public string roomname { get; set; }

        /// <summary>
        /// The three price fields are stored independently; nothing in this class derives
        /// ActualPrice or SellPrice from OriginalPrice and Discount.
        /// </summary>
        public decimal OriginalPrice { get; set; }
        public decimal ActualPrice { get; set; }
        public decimal SellPrice { get; set; }

        public string projectId { get; set; }

        public string ctype { get; set; }

        public string tid { get; set; }

        public string tjid { get; set; }

        public string Referees { get; set; }

        public string remark { get; set; }
        public decimal Discount { get; set; }

        public string tlid { get; set; }

        /// <summary>
        /// Min and JMin are stored as given; nothing here relates them to StartDateTime and
        /// EndDateTime.
        /// </summary>
        public decimal Min { get; set; }
        public decimal JMin { get; set; }
        public string refjobid { get; set; }

        public string DisplayTechnician { get; set; }

        public int State { get; set; }


        private DateTime? m_StartDateTime;

        public DateTime? StartDateTime
        {
            get { return m_StartDateTime; }
            set
            {
                m_StartDateTime = value;
                this.RaisePropertyChanged("StartDateTime");
            }
        }

        private DateTime? m_EndDateTime;

        public DateTime? EndDateTime
        {
            get { return m_EndDateTime; }
            set
            {
                m_EndDateTime = value;
                this.RaisePropertyChanged("EndDateTime");
            }
        }

        public string billid { get; set; }
        #endregion
    }
}
