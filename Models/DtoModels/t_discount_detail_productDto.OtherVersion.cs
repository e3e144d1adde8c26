
/*
 * Holds one product line of a discount bill, keyed by mbillid and productid, with a discount
 * value, a price and isort for ordering. All members are plain auto-properties.
 */
namespace Models.DtoModels
{
    public class t_discount_detail_productDto : BaseModel
    {

        #region ctor

        #endregion

        #region field
        #endregion

        #region prop
        public int spid { get; set; }
        public int sid { get; set; }
        public string mbillid { get; set; }
        public string productid { get; set; }
        public decimal discount { get; set; }
        public decimal price { get; set; }
        public int isort { get; set; }
        #endregion
    }
}
