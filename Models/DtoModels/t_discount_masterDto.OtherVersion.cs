/*
 * Heads a discount bill and owns two detail lists, one for products and one for service projects.
 * Neither list is created here, so both are null until assigned.
 */
using System.Collections.Generic;

namespace Models.DtoModels
{
    public class t_discount_masterDto : BaseModel
    {
        #region ctor

        #endregion

        #region field
        #endregion

        #region prop
        public int spid { get; set; }
        public int sid { get; set; }
        public string billid { get; set; }
        public string name { get; set; }
        public int pcflag { get; set; }
        public int stopflag { get; set; }
        public int? status { get; set; }

        /// <summary>
        /// Nothing here checks that a line's mbillid matches this header's billid.
        /// </summary>
        public List<t_discount_detail_productDto> discountdetailproductList { get; set; }

        public List<t_discount_detail_projectDto> discountdetailprojectList { get; set; }

        #endregion
    }
}
