/*
 * Hosts a window whose RoomProductTastePracticeViewModel is built either from a product id or from
 * a ready list of t_bi_memodataDto items. Apart from that argument the two constructors are the
 * same: each wires the view model to the window's Close and OkClose and sets the window as its
 * owner.
 */
using VelmeVel.ViewModel.RoomManageFolder;
using Models.DtoModels;
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Windows.Controls;

namespace VelmeVel.View.RoomManageFolder
{
    /// <summary>
    /// 商品口味练习
    /// </summary>
    public partial class RoomProductTastePracticeView : BaseWindow
    {
        /// <summary>
        /// Assigned by whichever constructor runs; it is also the window's DataContext.
        /// </summary>
        private RoomProductTastePracticeViewModel vm;

        /// <summary>
        /// 商品口味练习
        /// </summary>
        /// <param name="productid"></param>
        public RoomProductTastePracticeView(string productid)
        {
            this.InitializeComponent();

            this.DataContext = this.vm = new RoomProductTastePracticeViewModel(productid);
            this.vm._closeAction = this.Close;
            this.vm._OkcloseAction = base.OkClose;
            this.vm.OwnerWindow = this;
        }

        /// <summary>
        /// 商品口味练习
        /// </summary>
        /// <param name="memodataList"></param>
        public RoomProductTastePracticeView(List<t_bi_memodataDto> memodataList)
        {
            this.InitializeComponent();

            this.DataContext = this.vm = new RoomProductTastePracticeViewModel(memodataList);
            this.vm._closeAction = this.Close;
            this.vm._OkcloseAction = base.OkClose;
            this.vm.OwnerWindow = this;
        }
    }
}
