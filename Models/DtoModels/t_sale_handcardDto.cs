/*
 * Links one hand card to a sale through saleid, together with the card number and room. The
 * MaxLength attributes cap the string columns, from 20 characters for the ids up to 100 for
 * remark.
 */
using System.ComponentModel.DataAnnotations;
namespace Models.DtoModels
{
    public class t_sale_handcardDto:BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        [MaxLength(20)]
        public string saleid { get; set; }

        [MaxLength(20)]
        public string handcardid { get; set; }

        [MaxLength(30)]
        public string handcardno { get; set; }

        [MaxLength(20)]
        public string roomid { get; set; }

        [MaxLength(100)]
        public string remark { get; set; }

        #endregion
    }
}
