/*
 * Header of one sale bill, keyed by saleid. It carries totals, member and cashier details, and
 * child lists for products, projects, pay ways, rooms, hand cards, beds and services. The child
 * lists are plain List properties with no initialiser, so they stay null until a caller assigns
 * them. A few defaults differ from the type defaults: saletype and status start at 1, and bednames
 * and roomnames start as empty strings rather than null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;
namespace Models.DtoModels
{
    [Serializable]
    public class t_sale_masterDto : BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        /// <summary>
        /// Marked both Unique and PrimaryKey, so saleid is the identity of the bill; the child DTOs
        /// carry the same value in their own saleid field.
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string saleid { get; set; }

        [MaxLength(30)]
        public string billno { get; set; }

        public DateTime billdate { get; set; }

        [MaxLength(20)]
        public string cashid { get; set; }

        [MaxLength(30)]
        public string cashname { get; set; }

        [MaxLength(20)]
        public string vipid { get; set; }

        [MaxLength(50)]
        public string vipname { get; set; }

        [MaxLength(30)]
        public string vipno { get; set; }

        [MaxLength(30)]
        public string vipmobile { get; set; }

        [MaxLength(20)]
        public string machno { get; set; }

        public decimal retailamt { get; set; }

        public decimal discountamt { get; set; }

        public decimal roundamt { get; set; }

        public decimal amt { get; set; }

        public decimal payment { get; set; }

        /// <summary>
        /// Initialised to 1, so a new bill has saletype 1 unless set otherwise; the property raises
        /// no notification.
        /// </summary>
        private int m_saletype = 1;

        
        public int saletype { get { return m_saletype; } set { m_saletype = value; } }
        [MaxLength(200)]
        public string memo { get; set; }

        public int makedataflag { get; set; }

        public int upflag { get; set; }

        /// <summary>
        /// Status also defaults to 1 through its backing field, rather than 0.
        /// </summary>
        private int m_status = 1;
        public int status { get { return m_status; } set { m_status = value; } }

        public int billflag { get; set; }

        [MaxLength(30)]
        public string returnbillno { get; set; }

        [MaxLength(10)]
        public string clienttype { get; set; }

        /// <summary>
        /// Each child list is null until assigned; no constructor here creates them, so adding to
        /// one on a fresh bill needs a list assigned first.
        /// </summary>
        public List<t_sale_productDto> SaleProductDtos { get; set; }
        public List<t_sale_projectDto> SaleProjectDtos { get; set; }
        public List<t_sale_paywayDto> SalePaywayDtos { get; set; }
        public List<t_sale_roomDto> SaleRoomDtos { get; set; }
        public List<t_sale_handcardDto> SaleHandcardDtos { get; set; }

        public List<t_sale_bedDto> SaleBedDtos { get; set; }

        public List<t_sale_serviceDto> SaleServiceDtos { get; set; }

        /// <summary>
        /// 支付状态. 1未支付 2一部分已支付 3全部支付
        /// </summary>
        public int paystatus { get; set; }

        public decimal changeamt { get; set; }
        public decimal preferentialamt { get; set; }

        [MaxLength(20)]
        public string disid { get; set; }

        public string bedno
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as an empty string, so reading bednames on a new bill gives "" rather than null;
        /// roomnames below works the same way.
        /// </summary>
        private string m_bednames="";

        public string bednames
        {
            get { return  m_bednames;}
            set { m_bednames = value; }
        }

        public string handcardnos { get; set; }

        public decimal reductionamt { get; set; }

        public string BillWxTrade { get; set; }
        private string m_roomnames = "";

        public string roomnames
        {
            get { return m_roomnames; }
            set { m_roomnames = value; }
        }

        public int returnpay { get; set; }

        public decimal retqty { get; set; }

        public int mallorderflag { get; set; }

        public string payname { get; set; }
        #endregion
    }
}
