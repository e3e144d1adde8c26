/*
 * Backs the dialog for creating or editing one kitchen print scheme, held in a t_bi_print_infoDto.
 * The constructor first calls Init, which loads the product and project categories and fills the
 * fixed option lists and the installed printer names. It then either gives a new scheme the
 * machine's default printer, or loads an existing scheme and rebuilds the category selections from
 * its comma-separated id strings. OkCommand checks that the categories for the scheme's
 * CDPrintType are selected, writes them back as comma-separated ids and saves through the kitchen
 * business object. The SelectPrintType setter switches which of the two category pickers is
 * visible.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using VelmeVel.ViewModelHelper;
using System.Windows;
using System.Windows.Forms;

namespace VelmeVel.ViewModel.SetManageFolder
{
    public class KitchenAddViewModel : BaseViewModel
    {
        #region 属性绑定
        /// <summary>
        /// Starts as an empty DTO so a new scheme can be filled in directly; in edit mode the
        /// constructor replaces it with the scheme loaded by id, which raises PropertyChanged.
        /// </summary>
        private t_bi_print_infoDto m_PrintInfo = new t_bi_print_infoDto();
        public t_bi_print_infoDto PrintInfo
        {
            get { return m_PrintInfo; }
            set
            {
                m_PrintInfo = value;
                this.RaisePropertyChanged(() => PrintInfo);
            }
        }
        /// <summary>
        /// 打印方式列表
        /// </summary>
        private ObservableCollection<object> m_PrintWayList = new ObservableCollection<object>();
        /// <summary>
        /// Items are anonymous objects with Key and Value, filled in Init; adding to the existing
        /// collection notifies through the collection itself, while assigning a new one raises
        /// PropertyChanged.
        /// </summary>
        public ObservableCollection<object> PrintWayList
        {
            get
            {
                return m_PrintWayList;
            }
            set
            {
                m_PrintWayList = value;
                this.RaisePropertyChanged("PrintWayList");
            }
        }
        /// <summary>
        /// 端口类型列表
        /// </summary>
        private ObservableCollection<object> m_RepPortTypeList = new ObservableCollection<object>();
        public ObservableCollection<object> RepPortTypeList
        {
            get
            {
                return m_RepPortTypeList;
            }
            set
            {
                m_RepPortTypeList = value;
                this.RaisePropertyChanged("RepPortTypeList");
            }
        }
        /// <summary>
        /// Null until Init assigns it, unlike the print way and port lists, which start empty; the
        /// constructor calls Init before anything else.
        /// </summary>
        private ObservableCollection<object> m_PrinterPageTypeList;
        /// <summary>
        /// 打印机纸张类型
        /// </summary>
        public ObservableCollection<object> PrinterPageTypeList
        {
            get
            {
                return m_PrinterPageTypeList;
            }
            set
            {
                m_PrinterPageTypeList = value;
                this.RaisePropertyChanged("PrinterPageTypeList");
            }
        }

        private ObservableCollection<object> m_DriverPrnNameList;
        /// <summary>
        /// 当前系统的驱动打印机
        /// </summary>
        public ObservableCollection<object> DriverPrnNameList
        {
            get
            {
                return m_DriverPrnNameList;
            }
            set
            {
                m_DriverPrnNameList = value;
                this.RaisePropertyChanged("DriverPrnNameList");
            }
        }
        #endregion

        /// <summary>
        /// Full list of product categories loaded in Init; edit mode filters it by code to rebuild
        /// SelectedItems, so it must be loaded before that step.
        /// </summary>
        private ObservableCollection<t_bi_typeDto> m_ProductTypeList;
        public ObservableCollection<t_bi_typeDto> ProductTypeList
        {
            get { return m_ProductTypeList; }
            set
            {
                m_ProductTypeList = value;
                this.RaisePropertyChanged(() => ProductTypeList);
            }
        }
        /// <summary>
        /// Stays null for a new scheme until the view assigns it; ActionOkCommand treats null the
        /// same as an empty selection.
        /// </summary>
        private ObservableCollection<t_bi_typeDto> m_SelectedItems;
        /// <summary>
        /// 已选中的商品类别
        /// </summary>
        public ObservableCollection<t_bi_typeDto> SelectedItems
        {
            get { return m_SelectedItems; }
            set
            {
                m_SelectedItems = value;
                this.RaisePropertyChanged(() => SelectedItems);
            }
        }
        /// <summary>
        /// Full list of project categories loaded in Init; edit mode matches it by projecttypeid to
        /// rebuild SelectedProjectItems.
        /// </summary>
        private ObservableCollection<t_bi_project_typeDto> m_ProjectTypeList;
        public ObservableCollection<t_bi_project_typeDto> ProjectTypeList
        {
            get { return m_ProjectTypeList; }
            set
            {
                m_ProjectTypeList = value;
                this.RaisePropertyChanged(() => ProjectTypeList);
            }
        }
        private ObservableCollection<t_bi_project_typeDto> m_SelectedProjectItems;
        /// <summary>
        /// 已选中的项目类别
        /// </summary>
        public ObservableCollection<t_bi_project_typeDto> SelectedProjectItems
        {
            get { return m_SelectedProjectItems; }
            set
            {
                m_SelectedProjectItems = value;
                this.RaisePropertyChanged(() => SelectedProjectItems);
            }
        }
        /// <summary>
        /// Builds a new two-entry dictionary on every read; through SelectPrintType, key "0" shows
        /// the product picker and any other key shows the project picker.
        /// </summary>
        public Dictionary<string, string> PrintTypeList
        {
            get
            {
                var d = new Dictionary<string, string>
                {
                    {"0","商品" },
                    {"1","项目" }
                };
                return d;
            }
        }
        /// <summary>
        /// Defaults to a KeyValuePair with a null key; its setter is the only place the two
        /// visibilities change, and any key other than "0", including null, shows the project
        /// picker.
        /// </summary>
        private KeyValuePair<string, string> m_SelectPrintType;
        public KeyValuePair<string, string> SelectPrintType
        {
            get { return m_SelectPrintType; }
            set
            {
                m_SelectPrintType = value;
                if(value.Key == "0")
                {
                    ProductTypeVisibility = Visibility.Visible;
                    ProjectTypeVisibility = Visibility.Collapsed;
                }
                else
                {
                    ProductTypeVisibility = Visibility.Collapsed;
                    ProjectTypeVisibility = Visibility.Visible;
                }
                this.RaisePropertyChanged(() => SelectPrintType);
            }
        }
        /// <summary>
        /// Visibility's default value is Visible, so both pickers show until SelectPrintType is
        /// first assigned.
        /// </summary>
        private Visibility m_ProductTypeVisibility;
        public Visibility ProductTypeVisibility
        {
            get { return m_ProductTypeVisibility; }
            set
            {
                m_ProductTypeVisibility = value;
                this.RaisePropertyChanged(() => ProductTypeVisibility);
            }
        }
        private Visibility m_ProjectTypeVisibility;
        public Visibility ProjectTypeVisibility
        {
            get { return m_ProjectTypeVisibility; }
            set
            {
                m_ProjectTypeVisibility = value;
                this.RaisePropertyChanged(() => ProjectTypeVisibility);
            }
        }

        private IProductBusiness productBusiness = new ProductBusiness();
        private IProjectBusiness projectBusiness = new ProjectBusiness();
        private IKitchenBusiness kitchenBusiness = new KitchenBusiness();

        /// <summary>
        /// Operation 0 creates a new scheme and ignores kitchenid; any other value loads the scheme
        /// with that id. Init runs first because the edit branch filters the category lists it
        /// loads.
        /// </summary>
        public KitchenAddViewModel(int operation, int kitchenid)
        {
            Init();
            if (operation == 0) //新增
            {
                WinTitle = "新增打印机方案";
                // A newly created PrintDocument's PrinterSettings reports the system default
                // printer, which becomes the initial printer name.
                PrintDocument pd = new PrintDocument();
                string pName = pd.PrinterSettings.PrinterName;
                //此处获取默认打印机名称
                PrintInfo.sPrinterName = pName;
            }
            else
            {
                WinTitle = "修改打印机方案";
                PrintInfo = kitchenBusiness.GetKitchen(kitchenid);
                if(!string.IsNullOrWhiteSpace(PrintInfo.ProductTypeId))
                {
                    // Ids are matched by exact string comparison: e.g. ProductTypeId "3,7" selects
                    // the categories whose code is "3" or "7", and ids with no matching category
                    // are dropped.
                    string[] selectprodcttypeid = PrintInfo.ProductTypeId.Split(',');
                    SelectedItems = ProductTypeList.Where(i => selectprodcttypeid.Contains(i.code)).ToObservableCollection();
                }
                if(!string.IsNullOrWhiteSpace(PrintInfo.ProjectTypeId))
                {
                    string[] selectprojecttypeid = PrintInfo.ProjectTypeId.Split(',');
                    SelectedProjectItems = ProjectTypeList.Where(i => selectprojecttypeid.Contains(i.projecttypeid)).ToObservableCollection();
                }
            }
        }
        /// <summary>
        /// Saves the scheme. CDPrintType 0 needs at least one product category and 1 needs at least
        /// one project category; any other value skips both checks and both id rebuilds. Only the
        /// id string for the active type is rewritten, so the other keeps the value it was loaded
        /// with.
        /// </summary>
        private void ActionOkCommand()
        {
            if (PrintInfo.CDPrintType == 0)
            {
                if (SelectedItems == null || SelectedItems.Count == 0)
                {
                    CMessageBox.Show("请选择关联的类别");
                    return;
                }
            }
            if (PrintInfo.CDPrintType == 1)
            {
                if (SelectedProjectItems == null || SelectedProjectItems.Count == 0)
                {
                    CMessageBox.Show("请选择关联的类别");
                    return;
                }
            }

            // The null checks repeat the validation above, which has already returned if the
            // selection for this type is null.
            if (PrintInfo.CDPrintType == 0 && SelectedItems != null)
            {
                // E.g. selected codes "3" and "7" are stored as "3,7", the form the constructor
                // splits in edit mode.
                PrintInfo.ProductTypeId = String.Join(",", SelectedItems.Select(i=>i.code));
            }
            if(PrintInfo.CDPrintType == 1 && SelectedProjectItems != null)
            {
                PrintInfo.ProjectTypeId = String.Join(",", SelectedProjectItems.Select(i => i.projecttypeid));
            }

            //调用业务处理
            bool bRet = kitchenBusiness.OperationKitchen(PrintInfo);
            // _OkcloseAction runs only after a successful save; on failure it is not called and
            // the current selections are kept for another attempt.
            if (bRet)
            {
                CMessageBox.Show("保存成功");
                _OkcloseAction();
            }
            else
            {
                CMessageBox.Show("保存失败");
            }
        }

        /// <summary>
        /// Each read creates a new RelayCommand that wraps ActionOkCommand with no CanExecute
        /// condition, so the validation happens only inside the action.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        /// <summary>
        /// Public and called from the constructor; calling it again replaces every list, including
        /// the category lists the selections were matched against.
        /// </summary>
        public void Init()
        {
            ProductTypeList = productBusiness.GetProductTypeList().ToObservableCollection();
            ProjectTypeList = projectBusiness.GetProjectTypeList().ToObservableCollection();
            #region 打印方案
            PrintWayList = new ObservableCollection<object>();
            // Key is the stored integer and Value the displayed text for each anonymous option
            // object.
            PrintWayList.Add(new { Key = 1, Value = "整单打印" });
            PrintWayList.Add(new { Key = 0, Value = "一品一单" });
            #endregion
            #region 端口类型
            RepPortTypeList = new ObservableCollection<object>();
            RepPortTypeList.Add(new { Key = 1, Value = "驱动打印" });
            RepPortTypeList.Add(new { Key = 0, Value = "网口指令打印" });
            #endregion
            #region 打印机纸张类型
            PrinterPageTypeList = new ObservableCollection<object>();
            // Key holds the same number as the displayed Value text, but as an int.
            PrinterPageTypeList.Add(new { Key = 80, Value = "80" });
            PrinterPageTypeList.Add(new { Key = 76, Value = "76" });
            PrinterPageTypeList.Add(new { Key = 58, Value = "58" });
            #endregion
            #region 驱动打印机
            DriverPrnNameList = new ObservableCollection<object>();
            // InstalledPrinters enumerates the names of the printers installed on this machine;
            // each name serves as both Key and Value, and the list stays empty if none are
            // installed.
            foreach (string s in PrinterSettings.InstalledPrinters)
            {
                DriverPrnNameList.Add(new { Key = s, Value = s });
            }
            #endregion
        }
    }
}
