/*
 * One service-project line on a bill, linking sale, project, room, hand card, bed, the assigned
 * technician and the referrer. It holds quantities, prices, clock status, and start and end times.
 * For returns, IsSelected and currentrtnqty notify on change, and ktrtnqty derives the quantity
 * still returnable on every read. The other members are plain auto-properties. starttime and
 * endtime are nullable, so a line can exist without times, while validdate and opentime are not.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace Models.DtoModels
{
    [Serializable]
    public class t_sale_projectDto : BaseModel
    {
        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public string saleid { get; set; }

        public string projectid { get; set; }

        public string roomid { get; set; }

        public string handcardid { get; set; }

        [MaxLength(20)]
        public string tid { get; set; }

        public string refid { get; set; }

        [MaxLength(20)]
        public string ctype { get; set; }

        public decimal qty { get; set; }

        public decimal discount { get; set; }

        public decimal price { get; set; }

        public decimal amt { get; set; }

        public string remark { get; set; }

        public decimal rprice { get; set; }

        public string bedid { get; set; }

        /// <summary>
        /// 支付状态. 0未支付 1已支付
        /// </summary>
        public int paystatus { get; set; }
        /// <summary>
        /// 0,1
        /// </summary>
        public int paytype { get; set; }

        /// <summary>
        /// 1已上钟可以加钟  2 超出最大时间自动加钟 3特殊加钟
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public Nullable<DateTime> starttime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public Nullable<DateTime> endtime { get; set; }

        public string projectname { get; set; }

        public string tname { get; set; }

        public string refname { get; set; }

        public string tlid { get; set; }

        public string refjobid { get; set; }

        public string billid { get; set; }

        public string reftlid { get; set; }

        /// <summary>
        /// min is stored as given; nothing here derives it from starttime and endtime.
        /// </summary>
        public decimal min { get; set; }

        public string roomname { get; set; }

        public string handcardno { get; set; }

        /// <summary>
        /// 卡/券编号
        /// </summary>
        public string cardno { get; set; }

        /// <summary>
        /// batch_subject_id, batch_id, couponType_id
        /// </summary>
        public string typeid { get; set; }

        public DateTime validdate { get; set; }

        /// <summary>
        /// ktrtnqty reads this as qty minus retqty; for example, qty 3 with retqty 1 leaves 2
        /// returnable. Assigning ktrtnqty only calls RaisePropertyChanged and keeps no value.
        /// </summary>
        public decimal retqty { get; set; }
        /// <summary>
        /// Selection flag for the line; every assignment calls RaisePropertyChanged, even if the
        /// value is unchanged.
        /// </summary>
        private bool m_IsSelected;

        /// <summary>
        /// 选择标记
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Quantity entered for the current return; this class does not compare it with ktrtnqty.
        /// </summary>
        private decimal m_currentrtnqty;

        public decimal currentrtnqty
        {
            get { return m_currentrtnqty; }
            set { m_currentrtnqty = value;
            this.RaisePropertyChanged("currentrtnqty");
            }

        }

        public decimal roundamt { get; set; }

        public string productid { get; set; }

        public string onlyid { get; set; }
        /// <summary>
        /// 可退数量
        /// </summary>
        public decimal ktrtnqty { get { return this.qty - this.retqty; } set { this.RaisePropertyChanged("ktrtnqty"); }  }

        /// <summary>
        /// 每天第一次消费标记
        /// </summary>
        public int mpptflag { get; set; }
        /// <summary>
        /// 每天第一次开单单号
        /// </summary>
        public string mpptbillid { get; set; }

        public string setmealbillid {get;set;}

        public int setmealinflag { get; set; }

        public string tcode { get; set; }

        public int douyinflag { get; set; }

        /// <summary>
        /// opentime is a non-nullable DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime opentime { get; set; }

        public decimal preferentialamt { get; set; }

        public string counterid { get; set; }
        public string countername { get; set; }

        public int upclocktype { get; set; }
        #endregion

    }
}
