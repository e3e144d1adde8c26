/*
 * One service entry recorded on a sale, with room, bed and hand card placement, status, cashier
 * and courier names, and an operation time. servicestatus, IsSelected and opertime notify on
 * change. Unlike the room order service line, there is no status text or combined room and bed
 * name here, so roomname and bedname are plain auto-properties.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DtoModels
{
    [Serializable]
    public class t_sale_serviceDto : BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public string saleid { get; set; }

        

        public string serviceid { get; set; }

        public string servicename { get; set; }

        public decimal qty { get; set; }

        private int m_servicestatus;
        public int servicestatus
        {
            get { return m_servicestatus; }
            set { m_servicestatus = value;
            this.RaisePropertyChanged("servicestatus");
            }
        }
        public string remark { get; set; }
        public string roomid { get; set; }
        public string bedid { get; set; }

        public string handcardid { get; set; }
        
        public string handcardno { get; set; }


        /// <summary>
        /// Starts as true, so a newly created entry reads as selected until a caller sets it to
        /// false.
        /// </summary>
        private bool m_IsSelected=true;
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }
        public string Cashname { get; set; }
        public string CourierName { get; set; }

        private DateTime? m_opertime;

        public DateTime? opertime
        {
            get { return m_opertime; }
            set { m_opertime = value;
            this.RaisePropertyChanged("opertime");
            }
        }

        public string roomname { get; set; }

        public string bedname { get; set; }
        #endregion

        public string onlyid { get; set; }
    }
}
