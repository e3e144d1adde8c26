/*
 * Holds one service project record: ids, type ids, discount settings, five prices from lprice to
 * jprice and five int values from lmin to jmin. It also carries editable view state: the chosen
 * Price and Min, purchase and original deducted quantities, a category code in ptype, and three
 * Visibility values. The billid setter drives AmtVisibility, collapsing it once a bill id is
 * present.
 */
using System.Windows;

namespace Models.DtoModels
{
    public class t_project_infoDto : BaseModel
    {
        #region ctor

        #endregion

        #region field
        #endregion

        #region prop
        public int spid { get; set; }
        public int sid { get; set; }
        public string projectid { get; set; }
        public string code { get; set; }
        public string name { get; set; }
        public string ptypeid { get; set; }
        public string dtypeid { get; set; }
        public int stopflag { get; set; }
        public int isdiscount { get; set; }
        public decimal dsc { get; set; }
        public int bsid { get; set; }
        public int ctflag { get; set; }
        public int lmin { get; set; }
        public int xmin { get; set; }
        public int dmin { get; set; }
        public int cmin { get; set; }
        public int jmin { get; set; }
        public decimal lprice { get; set; }
        public decimal xprice { get; set; }
        public decimal dprice { get; set; }
        public decimal cprice { get; set; }
        public decimal jprice { get; set; }
        public string images { get; set; }
        public string remark { get; set; }
        public int? status { get; set; }

        #region 项目价格
        private decimal m_Price;
        /// <summary>
        /// Price is independent of lprice to jprice. Nothing here picks one of them, so the caller
        /// must copy the chosen value in.
        /// </summary>
        public decimal Price
        {
            get { return m_Price; }
            set
            {
                m_Price = value;
                RaisePropertyChanged("Price");
            }
        }


        private decimal m_Min;
        /// <summary>
        /// Min is a decimal, while lmin to jmin are ints, so copying those in widens them without
        /// loss.
        /// </summary>
        public decimal Min
        {
            get { return m_Min; }
            set
            {
                m_Min = value;
                RaisePropertyChanged("Min");
            }
        }
        #endregion

        #region 采购数量
        private int m_purchaseqty;
        /// <summary>
        /// Here purchaseqty is an int, while on t_bi_productDto it is a decimal.
        /// </summary>
        public int purchaseqty
        {
            get { return m_purchaseqty; }
            set
            {
                m_purchaseqty = value;
                RaisePropertyChanged("purchaseqty");
            }
        }
        #endregion

        #region  原扣数量
        private int m_HCpurchaseqty;
        /// <summary>
        /// HCpurchaseqty has its own field and notifies separately. Nothing here links it to
        /// purchaseqty.
        /// </summary>
        public int HCpurchaseqty
        {
            get { return m_HCpurchaseqty; }
            set
            {
                m_HCpurchaseqty = value;
                RaisePropertyChanged("HCpurchaseqty");
            }
        }
        #endregion
       
        #region 单次最大数
        /// <summary>
        /// smin is a plain int with no notice, and nothing here limits purchaseqty by it.
        /// </summary>
        public int smin  { get; set; }
        #endregion

        #region 类别:0服务项目1套餐系列2手卡系列3抵用系列
        private int m_ptype;
        /// <summary>
        /// ptype takes any int. Values outside 0 to 3 are stored without a check.
        /// </summary>
        public int ptype
        {
            get { return m_ptype; }
            set
            {
                m_ptype = value;
                RaisePropertyChanged("ptype");

            }
        }
        #endregion

        #region 钟标志0修改服务项目的价格1不能修改服务项目的价格
        public int tsflag { get; set; }
        #endregion

        #region billid
        private string m_billid;
        /// <summary>
        /// The setter raises no notice for billid itself; it only sets AmtVisibility, which does
        /// notify.
        /// </summary>
        public string billid
        {
            get { return m_billid; }
            set
            {
                m_billid = value;
                // Only a non-blank value collapses the amount control. Setting "B1" and then "" or
                // null leaves AmtVisibility at Collapsed, because nothing here sets it back to
                // Visible.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    AmtVisibility = Visibility.Collapsed;
                }

            }
        }
        #endregion
        #region 明显账单编号
        public string mbillid { get; set; }
        #endregion
        #region 明显数量
        /// <summary>
        /// mbillid and qty are plain auto-properties. qty is separate from purchaseqty.
        /// </summary>
        public decimal qty { get; set; }
        #endregion
        #region 金额控件显隐
        private Visibility m_AmtVisibility;
        /// <summary>
        /// It defaults to Visibility.Visible, the enum's zero value, until billid or a caller
        /// changes it.
        /// </summary>
        public Visibility AmtVisibility
        {
            get { return m_AmtVisibility; }
            set
            {
                m_AmtVisibility = value;
                RaisePropertyChanged("AmtVisibility");
            }
        }
        #endregion
         #region 套餐赠送布尔标识数字
        private Visibility m_TCGBVisibility;
        /// <summary>
        /// TCGBVisibility and TCVisibility both start at Visibility.Visible. Nothing in this class
        /// changes either one.
        /// </summary>
        public Visibility TCGBVisibility
        {
            get { return m_TCGBVisibility; }
            set
            {
                m_TCGBVisibility = value;
                RaisePropertyChanged("TCGBVisibility");
            }
        }
	    #endregion
             #region 套餐手卡  /系列 显隐
        private Visibility m_TCVisibility;
        public Visibility TCVisibility
        {
            get { return m_TCVisibility; }
            set
            {
                m_TCVisibility = value;
                RaisePropertyChanged("TCVisibility");
            }
        }
        #endregion

        #endregion
    }
}
