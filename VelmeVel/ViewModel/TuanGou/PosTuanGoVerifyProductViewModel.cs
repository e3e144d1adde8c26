/*
 * Shows the product groups of a group-buy coupon and builds the list of products to redeem. The
 * constructor sets the window title from the business type. It pre-selects the only product of any
 * single-product choice group and makes the first group current. SelectProductInfoCommand keeps at
 * most one selected product per group. OK gathers every product of signtype 0 groups plus the
 * selected product of each other group into TuanGouProductList, then closes with an OK result.
 * Re-verify only sets ReVerifyFlag and closes, leaving the list unset.
 */
using VelmeVel.CommControls.CMessageBox;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace VelmeVel.ViewModel.TuanGou
{
    /// <summary>
    /// 功能描述    ：团购验券商品选择界面ViewModel（开台前置核销）
    /// 券的每个商品分组：signtype 0 的分组全部商品都核销，signtype 1 的分组选一个商品。
    /// </summary>
    public class PosTuanGoVerifyProductViewModel : BaseViewModel
    {
        #region 属性

        private ObservableCollection<DouYinProdInfoModel> m_ProductGroups = new ObservableCollection<DouYinProdInfoModel>();
        /// <summary>
        /// 团购券的商品分组
        /// </summary>
        public ObservableCollection<DouYinProdInfoModel> ProductGroups
        {
            get { return m_ProductGroups; }
            // Assigning a new collection raises the change notification; the constructor instead
            // adds to the existing instance.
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
            get { return m_SelectGroup; }
            set
            {
                m_SelectGroup = value;
                RaisePropertyChanged("SelectGroup");
            }
        }

        /// <summary>
        /// 需要重新核销（返回验券界面重新输入券码）
        /// </summary>
        public bool ReVerifyFlag { get; set; }

        /// <summary>
        /// 要核销的团购商品
        /// </summary>
        public List<DouYinProdInfoSignDetailModel> TuanGouProductList { get; set; }

        #endregion

        #region 命令

        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OKCommand
        {
            // Every read builds a new RelayCommand; none of them holds state.
            get { return new RelayCommand(ActionOkCommand); }
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public ICommand CloseCommand
        {
            get { return new RelayCommand(BaseClose); }
        }

        /// <summary>
        /// 重新验券
        /// </summary>
        public ICommand ReVerifyCommand
        {
            get { return new RelayCommand(ActionReVerifyCommand); }
        }

        /// <summary>
        /// 选择分组中的商品
        /// </summary>
        public ICommand SelectProductInfoCommand
        {
            get { return new RelayCommand<Object>(ActionSelectProductInfoCommand); }
        }

        #endregion

        #region 构造函数

        public PosTuanGoVerifyProductViewModel(DouYinFavourableModel douYinFavourable)
        {
            // Only business types 1 and 3 get their own titles; any other value, including 0, gets
            // the default title.
            switch (douYinFavourable.businesstype)
            {
                case 1:
                    WinTitle = "美团团购验券";
                    break;
                case 3:
                    WinTitle = "快手团购验券";
                    break;
                default:
                    WinTitle = "抖音团购验券";
                    break;
            }
            foreach (var item in douYinFavourable.prolist)
            {
                // 只有一个商品的选择组直接选中
                if (item.signtype == 1 && item.detail.Count == 1)
                {
                    // Groups with several products keep whatever IsSelected values they arrived
                    // with.
                    item.detail[0].IsSelected = true;
                }
                ProductGroups.Add(item);
            }
            // Null when prolist is empty; OK then succeeds with an empty product list.
            SelectGroup = ProductGroups.FirstOrDefault();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 同一分组只能选一个商品
        /// </summary>
        private void ActionSelectProductInfoCommand(Object obj)
        {
            if (obj == null)
                return;
            // Throws InvalidCastException if the command parameter is any other type.
            var product = (DouYinProdInfoSignDetailModel)obj;
            // The group is matched by productgroupid without checking signtype. If no group
            // matches, nothing is cleared but the product is still marked selected.
            var group = ProductGroups.FirstOrDefault(c => c.productgroupid == product.productgroupid);
            if (group != null)
            {
                foreach (var item in group.detail)
                {
                    item.IsSelected = false;
                }
            }
            product.IsSelected = true;
        }

        /// <summary>
        /// 每个选择组都要选了商品，才能核销
        /// </summary>
        private void ActionOkCommand()
        {
            var list = new List<DouYinProdInfoSignDetailModel>();
            foreach (var group in ProductGroups)
            {
                // Any signtype other than 0 is handled as a pick-one group.
                if (group.signtype == 0)
                {
                    list.AddRange(group.detail);
                }
                else
                {
                    // If a group somehow has several selected products, only the first is taken.
                    var product = group.detail.FirstOrDefault(c => c.IsSelected);
                    if (product == null)
                    {
                        CMessageBox.Show($"分组 [{group.productgroupname}] 未选择商品，请选择", Button: CMessageBoxButton.OK);
                        // Returning here keeps the window open and leaves TuanGouProductList
                        // untouched; the products collected so far are discarded.
                        return;
                    }
                    list.Add(product);
                }
            }
            // Example: group A (signtype 0, two products) and group B (signtype 1, product X
            // selected) give three entries: both A products, then X.
            TuanGouProductList = list;
            BaseOKClose();
        }

        private void ActionReVerifyCommand()
        {
            // Set before closing so the flag is already true once the window has closed.
            ReVerifyFlag = true;
            BaseClose();
        }

        #endregion
    }
}
