/*
 * One selected line in a combined product and project order, holding a project object, a product
 * object, a quantity and UI state (visibility and enabled). Only Qty raises a change notification;
 * the other setters just store the value.
 */
using System.Windows;
using Models.WebApiDto;

namespace Models.DtoModels.LDModelDto
{
    public class LDSelectedProductAndProjectDto : BaseModel
    {
        /// <summary>
        /// Project and Product start as new empty objects, so they are not null on a fresh
        /// instance.
        /// </summary>
        private SetProjectInfo m_Project = new SetProjectInfo();
        public SetProjectInfo Project { get { return m_Project; } set { m_Project = value; } }
        private SetProductInfoDto m_Product = new SetProductInfoDto();
        public SetProductInfoDto Product { get { return m_Product; } set { m_Product = value; } }
        private decimal m_Qty = 0;
        public decimal Qty
        {
            get
            {
                return m_Qty;
            }
            set
            {
                m_Qty = value;
                RaisePropertyChanged("Qty");
            }
        }
        private int m_type;
        public int type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
                // type drives IsEnabled: 0 sets it false, and any other value (1, 2 or -1) sets it
                // true.
                if(value == 0)
                {
                    IsEnabled = false;
                }
                else
                {
                    IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// The project and product parts start collapsed, and the option part starts visible.
        /// </summary>
        private Visibility m_ProjectVisibilitity = Visibility.Collapsed;
        public Visibility ProjectVisibilitity
        {
            get { return m_ProjectVisibilitity; }
            set
            {
                m_ProjectVisibilitity = value;
            }
        }
        private Visibility m_ProductVisibilitity = Visibility.Collapsed;
        public Visibility ProductVisibilitity
        {
            get { return m_ProductVisibilitity; }
            set
            {
                m_ProductVisibilitity = value;
            }
        }
        private Visibility m_OptionVisitity = Visibility.Visible;
        public Visibility OptionVisitity
        {
            get { return m_OptionVisitity; }
            set
            {
                m_OptionVisitity = value;
            }
        }
        /// <summary>
        /// Set through type as well as directly; whichever runs last wins.
        /// </summary>
        private bool m_IsEnabled;
        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set
            {
                m_IsEnabled = value;
            }
        }
        public long currenttimemillis { get; set; }
    }
}
