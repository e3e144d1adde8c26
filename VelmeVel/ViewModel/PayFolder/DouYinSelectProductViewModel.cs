/*
 * Lets the cashier pick one product in each choice group of a voucher package before accepting it.
 * The constructor picks the window title by businesstype and copies into ProductGroups the groups
 * that offer more than one option. selectProductInfoCommand keeps the choice single per group by
 * clearing IsSelected on every item of the clicked item's group and then setting it on that item.
 * okCommand checks that every listed group has a selected item before calling _OkcloseAction. The
 * selections are stored on the item objects of the passed model.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using Models.DtoModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// 功能描述    ：抖音团购商品选择界面ViewModel
    /// </summary>
    public class DouYinSelectProductViewModel : BaseViewModel
    {
        #region 属性

        /// <summary>
        /// The voucher model passed to the constructor; ProductGroups holds references to items of
        /// its prolist, so IsSelected changes made here show up on those items.
        /// </summary>
        private DouYinFavourableModel _douYinFavourable;

        private DouYinProdInfoSignDetailModel m_SelectProductInfo;
        /// <summary>
        /// 选择项目
        /// </summary>
        public DouYinProdInfoSignDetailModel SelectProductInfo
        {
            get { return m_SelectProductInfo; }
            set
            {
                m_SelectProductInfo = value;
                RaisePropertyChanged("SelectProductInfo");
            }
        }
        /// <summary>
        /// Created at declaration so the constructor can add groups to it directly.
        /// </summary>
        private ObservableCollection<DouYinProdInfoModel> m_ProductGroups = new ObservableCollection<DouYinProdInfoModel>();
        /// <summary>
        /// 可选团购套餐的商品组
        /// </summary>
        public ObservableCollection<DouYinProdInfoModel> ProductGroups
        {
            get
            {
                return m_ProductGroups;
            }
            set
            {
                m_ProductGroups = value;
                RaisePropertyChanged("ProductGroups");
            }
        }
        

        private DouYinProdInfoModel m_SelectGroup;
        /// <summary>
        /// 当前选择组
        /// </summary>
        public DouYinProdInfoModel SelectGroup
        {
            get
            {
                return m_SelectGroup;
            }
            set
            {
                m_SelectGroup = value;
                RaisePropertyChanged("SelectGroup");
            }
        }

        /// <summary>
        /// Set once in the constructor from the number of groups that passed the filter.
        /// </summary>
        private int m_GroupCount;
        /// <summary>
        /// 团购套餐一共选择几组
        /// </summary>
        public int GroupCount
        {
            get
            {
                return m_GroupCount;
            }
            set
            {
                m_GroupCount = value;
                RaisePropertyChanged("GroupCount");
            }
        }
        #endregion

        #region 命令

        /// <summary>
        /// 确定
        /// </summary>
        public System.Windows.Input.ICommand OKCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(okCommand);
            }
        }
        /// <summary>
        /// 关闭界面
        /// </summary>
        public System.Windows.Input.ICommand CloseCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(Closecommand);
            }
        }

        public System.Windows.Input.ICommand SelectProductInfoCommand
        {
            get
            {
                // The command parameter is the clicked detail item.
                return new GalaSoft.MvvmLight.Command.RelayCommand<Object>(selectProductInfoCommand);
            }
        }
        #endregion

        #region  构造函数

        public DouYinSelectProductViewModel(DouYinFavourableModel douYinFavourable)
        {
            this._douYinFavourable = douYinFavourable;
            // businesstype 1 and 3 get their own titles; any other value falls back to the default
            // title.
            switch (douYinFavourable.businesstype)
            {
                case 1:
                    WinTitle = "美团团购商品选择";
                    break;
                case 3:
                    WinTitle = "快手团购商品选择";
                    break;
                default:
                    WinTitle = "抖音团购商品选择";
                    break;
            }
            foreach (var item in douYinFavourable.prolist)
            {
                // Only groups with signtype 1 and more than one sale detail are listed, so
                // okCommand never asks about the rest.
                if (item.signtype == 1 && item.SaleDetailCount > 1)
                {
                    ProductGroups.Add(item);
                }
            }
            GroupCount = ProductGroups.Count();
        }

        #endregion

        #region 方法

        private void selectProductInfoCommand(Object obj)
        {
            // A null parameter is ignored.
            if (obj == null)
                return;
            var product = (DouYinProdInfoSignDetailModel)obj;

            // The owning group is found by productgroupid; if none matches, nothing is cleared but
            // the clicked item is still marked selected.
            var mainproduct = ProductGroups.FirstOrDefault(c => c.productgroupid == product.productgroupid);
            if (mainproduct != null)
            {
                foreach (var OrderProduct in mainproduct.detail)
                {
                    OrderProduct.IsSelected = false;
                }
            }
            product.IsSelected = true;
        }

        /// <summary>
        /// Stops at the first group with no selected item and names it in the message; with no
        /// groups listed it closes at once.
        /// </summary>
        public void okCommand()
        {
            foreach (var group in ProductGroups)
            {
                if (!group.detail.Any(c => c.IsSelected))
                {
                    CMessageBox.Show($"分组 [{group.productgroupname}] 未选择商品，请选择", Button: CMessageBoxButton.OK);
                    return;
                }
            }
            _OkcloseAction();
        }

        /// <summary>
        /// Closes through BaseClose without checking any selection, unlike okCommand.
        /// </summary>
        private void Closecommand()
        {
            BaseClose();
        }


        #endregion
    }
}
