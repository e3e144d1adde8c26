/*
 * Records one room used on a sale, linked by saleid and handcardid, with the room name, an integer
 * qty and a remark. The MaxLength attributes cap the ids at 20 characters, roomname at 30 and
 * remark at 100.
 */
using System.ComponentModel.DataAnnotations;


namespace Models.DtoModels
{
    public class t_sale_roomDto:BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        [MaxLength(20)]
        public string saleid { get; set; }

        [MaxLength(20)]
        public string roomid { get; set; }

        [MaxLength(20)]
        public string handcardid { get; set; }

        [MaxLength(30)]
        public string roomname { get; set; }

        public int qty { get; set; }

        [MaxLength(100)]
        public string remark { get; set; }

        #endregion
    }
}
