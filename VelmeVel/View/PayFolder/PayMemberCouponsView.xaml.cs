/*
 * Presents the member's gift certificates for the current sale. Its view model is built from the
 * member id, the sale master, the project and product lines, and the certificate list. Clicking a
 * check box copies that box's state onto every check box found in the certificate grid, so the box
 * works as select-all or clear-all.
 */
using StyleCommon.BaseControls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.View.PayFolder
{
    public partial class PayMemberCouponsView : BaseWindow
    {
        private ViewModel.PayFolder.PayMemberCouponsViewModel vm;

        public PayMemberCouponsView(string vipid, Models.DtoModels.t_sale_masterDto saleMaster, List<Models.DtoModels.t_sale_projectDto> listProject, List<Models.DtoModels.t_sale_productDto> productlist, List<Models.DtoModels.VipGiftCertificateDto> vipGiftCertificateDtoList)
        {
            InitializeComponent();
            this.DataContext = vm = new ViewModel.PayFolder.PayMemberCouponsViewModel(vipid, saleMaster, listProject, productlist, vipGiftCertificateDtoList);
            vm._closeAction = this.Close;
            vm._OkcloseAction = this.OkClose;
            vm.OwnerWindow = this;
        }
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            List<CheckBox> boxes = ViewModelHelper.BaseHelper.FindVisualChild<CheckBox>(this.giftCertificatedatagrid);
            var mybox = sender as CheckBox;
            // A sender that is not a CheckBox changes nothing.
            if (mybox != null)
            {
                foreach (var box in boxes)
                {
                    // Each box found takes the clicked state, the clicked box included. .Value
                    // expects a two-state box, because a null IsChecked would throw.
                    box.IsChecked = mybox.IsChecked.Value;
                }
            }
        }

    }
}
