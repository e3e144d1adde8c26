/*
 * Holds one product record for transfer: codes and names, prices, stock limits, deduction values
 * and a set of flags, mostly as plain auto-properties. Only purchaseqty calls RaisePropertyChanged
 * when it changes, so it is the only value a view can follow without being rebound. A product can
 * also carry a list of memo totals next to memoflag.
 */
using System.Collections.Generic;

namespace Models.DtoModels
{
    public class t_bi_productDto : BaseModel
    {
        #region ctor

        #endregion

        #region field
        #endregion

        #region prop
        public string productid { get; set; }
        public int spid { get; set; }
        public string barcode { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string shortname { get; set; }
        public string helpcode { get; set; }
        public string size { get; set; }
        public string typeid { get; set; }
        public string typename { get; set; }
        public string unit { get; set; }
        public string brandname { get; set; }
        /// <summary>
        /// The nullable flags such as itemtype, stockflag and deducttype stay null until assigned.
        /// The non-nullable ints and decimals start at 0 instead.
        /// </summary>
        public int? itemtype { get; set; }
        public int itemstatus { get; set; }
        public decimal inprice { get; set; }
        public decimal sellprice { get; set; }
        public decimal minsellprice { get; set; }
        public decimal mprice1 { get; set; }
        public int? stockflag { get; set; }
        public decimal maxstock { get; set; }
        public decimal minstock { get; set; }
        public int validday { get; set; }
        public int? deducttype { get; set; }
        public decimal deductvalue { get; set; }
        public decimal recdeductvalue { get; set; }
        public decimal pedeductvalue { get; set; }
        public decimal spadeductvalue { get; set; }
        public int initstorageflag { get; set; }
        public decimal initstorage { get; set; }
        public int? sellflag { get; set; }
        public int? changepriceflag { get; set; }
        public int? dscflag { get; set; }
        public int? presentflag { get; set; }
        public int? needtoboxflag { get; set; }
        public string vendorid { get; set; }
        public string vendorname { get; set; }
        public string imageurl { get; set; }
        public int? status { get; set; }
        public int isort { get; set; }

        #region 进货数量
        private decimal m_purchaseqty;
        /// <summary>
        /// The backing field starts at 0, and each set reports the change through
        /// RaisePropertyChanged("purchaseqty"). Editing any other property here raises nothing.
        /// </summary>
        public decimal purchaseqty
        {
            get { return m_purchaseqty; }
            set
            {
                m_purchaseqty = value;
                RaisePropertyChanged("purchaseqty");
            }
        }
        #endregion

        #region 0:无备注 1：有备注
        public int memoflag { get; set; }
        #endregion

        /// <summary>
        /// It is not created here, so it is null until a caller assigns a list, and readers must
        /// check for null. Nothing keeps its contents in step with memoflag.
        /// </summary>
        public List<t_bi_memodataTotalDto> MemoDataList { get; set; }

        #endregion
    }
}
