
/*
 * Holds one service project line of a discount bill, keyed by mbillid and projectid. It carries
 * five prices, lprice, xprice, dprice, cprice and jprice, which share their names with the price
 * fields of t_project_infoDto.
 */
namespace Models.DtoModels
{
    public class t_discount_detail_projectDto : BaseModel
    {
    

        #region ctor

        #endregion

        #region field
        #endregion

        #region prop
        public int spid { get; set; }
        public int sid { get; set; }
        public string mbillid { get; set; }
        public string projectid { get; set; }
        public decimal lprice { get; set; }
        public decimal xprice { get; set; }
        public decimal dprice { get; set; }
        public decimal cprice { get; set; }
        public decimal jprice { get; set; }
        public int isort { get; set; }
        #endregion
    }
}
