/*
 * Links a product to one memo code with a sort position and a status, as observable properties:
 * each setter stores its field and raises PropertyChanged with the property's own name, so edits
 * made in a bound list show at once.
 */
namespace Models.DtoModels
{
    /// <summary>
    /// BaseModel
    /// </summary>
    public class t_bi_product_memodataDto:BaseModel
    {
        #region 字段
        private int m_spid;
        private int m_sid;
        private string m_productid;
        private string m_memocode;
        private int m_isort;
        /// <summary>
        /// All int fields start at 0 and the string fields at null until values are assigned.
        /// </summary>
        private int m_status;
        #endregion

        #region 属性
        public int spid
        {
            get
            {
                return this.m_spid;
            }
            set
            {
                // Each setter raises the notification even when the new value equals the old one,
                // so assigning the same spid again still triggers bound refreshes.
                this.m_spid = value;
                RaisePropertyChanged("spid");
            }
        }

        public int sid
        {
            get
            {
                return this.m_sid;
            }
            set
            {
                this.m_sid = value;
                RaisePropertyChanged("sid");
            }
        }

        /// <summary>
        /// 产品ID
        /// </summary>
        public string productid
        {
            get
            {
                return this.m_productid;
            }
            set
            {
                this.m_productid = value;
                RaisePropertyChanged("productid");
            }
        }

        /// <summary>
        /// 备注码
        /// </summary>
        public string memocode
        {
            get
            {
                return this.m_memocode;
            }
            set
            {
                this.m_memocode = value;
                RaisePropertyChanged("memocode");
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        public int isort
        {
            get
            {
                return this.m_isort;
            }
            set
            {
                this.m_isort = value;
                RaisePropertyChanged("isort");
            }
        }

        public int status
        {
            get
            {
                return this.m_status;
            }
            set
            {
                this.m_status = value;
                RaisePropertyChanged("status");
            }
        }
        #endregion
    }
}
