/*
 * Records one bed attached to a sale, linked by saleid and placed by bedid and roomid, with its
 * bedname and a remark.
 */
using System.ComponentModel.DataAnnotations;
namespace Models.DtoModels
{
    public class t_sale_bedDto:BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public string saleid { get; set; }

        public string bedid { get; set; }

        public string roomid { get; set; }

        public string bedname { get; set; }

        public string remark { get; set; }

        #endregion
    }
}
