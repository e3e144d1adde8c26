/*
 * Plain record for one product line attached to a project, with prices, quantity, discount and
 * flags, and no behaviour.
 */
namespace Models.DtoModels
{
    public class ProjectSendItemDto
    {
        public string productid { get; set; }
        public int presentflag { get; set; }
        public decimal discountsellprice { get; set; }
        public decimal amt { get; set; }
        public int discount { get; set; }
        public decimal yprice { get; set; }
        public int dscflag { get; set; }
        public string productname { get; set; }
        public string unit { get; set; }
        public string size { get; set; }
        public int noroomfeeflag { get; set; }
        public decimal price { get; set; }
        /// <summary>
        /// The quantity is decimal, so fractional amounts can be held.
        /// </summary>
        public decimal qty { get; set; }
        public decimal sellprice { get; set; }
        public decimal rprice { get; set; }
        public string typeid { get; set; }
        public string projectid { get; set; }
        public string typename { get; set; }
    }
}
