/*
 * One service catalogue entry with content, status and stop flag. Only purchaseqty calls
 * RaisePropertyChanged when set. status is a nullable int, so it can be absent, while stopflag
 * defaults to 0.
 */
using System.ComponentModel.DataAnnotations;
namespace Models.DtoModels
{
    public class t_service_infoDto : BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public int bsid { get; set; }

        public string serviceid { get; set; }

        public string content { get; set; }

        public string remark { get; set; }

        public int? status { get; set; }


        private int m_purchaseqty;

        public int purchaseqty {
            get { return m_purchaseqty; }
            set { m_purchaseqty = value;
                this.RaisePropertyChanged("purchaseqty");
            }
        }

        public int stopflag { get; set; }


        #endregion
    }
}
