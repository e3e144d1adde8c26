/*
 * Describes an unpaid bill for a member: bill amount, prepaid and paid amounts, rooms and sales
 * staff, with a selection flag for list views.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class MemberWrittenDto : BaseModel
    {
        public int sid { get; set; }
        public string billid { get; set; }
        public string billno { get; set; }
        public decimal  billamt { get; set; }
        public decimal prepayamt { get; set; }
        public decimal payamt { get; set; }
        public string rooms { get; set; }
        public string salesname  { get; set; }
        
        /// <summary>
        /// Only IsSelected raises a change notification; the other fields are plain data.
        /// </summary>
        private bool m_IsSelected;
        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }
}
