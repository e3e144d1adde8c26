/*
 * Lists the kitchen print schemes and handles adding, editing and deleting them. Init loads the
 * list from the kitchen business object, and each command works on the schemes whose IsSelected
 * flag is set. Add and edit open KitchenAddView as a modal dialog with operation 0 or 1 and reload
 * the list only when the dialog returns true. Delete asks for confirmation, removes all selected
 * IDs in one call and reloads on success.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.SetManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using VelmeVel.ViewModelHelper;

namespace VelmeVel.ViewModel.SetManageFolder
{
    public class KitchenSettingUserControlViewModel : BaseViewModel
    {
        #region 属性绑定
        /// <summary>
        /// Replaced as a whole by Init after every successful change, so the selection flags come
        /// from the newly loaded objects.
        /// </summary>
        private ObservableCollection<t_bi_print_infoDto> m_PrintInfolList = new ObservableCollection<t_bi_print_infoDto>();
        public ObservableCollection<t_bi_print_infoDto> PrintInfolList
        {
            get
            {
                return m_PrintInfolList;
            }
            set
            {
                m_PrintInfolList = value;
                this.RaisePropertyChanged("PrintInfolList");
            }
        }
        private IKitchenBusiness kitchenBusiness = new KitchenBusiness();
        #endregion

        public KitchenSettingUserControlViewModel()
        {
            Init();
        }
        public void Init()
        {
            // A null result from GetKitchenList becomes an empty collection, so the commands'
            // queries over the list never meet null.
            PrintInfolList = kitchenBusiness.GetKitchenList()?.ToObservableCollection<t_bi_print_infoDto>() ?? new ObservableCollection<t_bi_print_infoDto>();
        }
        /// <summary>
        /// 修改厨打方案命令
        /// </summary>
        private void ActionUpdateKitchenCommand()
        {
            // Editing needs exactly one selected scheme: no selection and several selections are
            // each rejected with a message before the dialog opens.
            if(PrintInfolList.Where(i=>i.IsSelected == true).Count()==0)
            {
                CMessageBox.Show("请选择要修改的方案");
                return;
            }
            if (PrintInfolList.Where(i => i.IsSelected == true).Count() > 1)
            {
                CMessageBox.Show("请选择一个要修改的方案");
                return;
            }
            t_bi_print_infoDto info = PrintInfolList.Where(i => i.IsSelected == true).FirstOrDefault();

            // Operation 1 tells KitchenAddView to edit the scheme with this ID.
            KitchenAddView op = new KitchenAddView(1,info.ID);
            var bRet = op.ShowDialog();
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as cancelled and skips the reload.
            if (bRet== true)
            {
                Init();
            }
        }
        /// <summary>
        /// 新增厨打方案命令
        /// </summary>
        private void ActionAddKitchenCommand()
        {
            // Operation 0 with id 0 opens the dialog for a new scheme.
            KitchenAddView op = new KitchenAddView(0,0);
            var bRet = op.ShowDialog();
            if (bRet == true)
            {
                Init();
            }
        }

        /// <summary>
        /// 删除厨打方案命令
        /// </summary>
        private void ActionDeleteKitchenCommand()
        {
            // Unlike editing, deletion accepts any number of selected schemes.
            if(PrintInfolList.Where(i=>i.IsSelected==true).Any() == false)
            {
                CMessageBox.Show("请选择要删除的方案");
                return;
            }
            var m = CMessageBox.Show("是否要删除厨打方案","提示", CMessageBoxButton.YesNO);
            if (m == CMessageBoxResult.Yes)
            {
                // All selected IDs go in one DeleteKitchen call; the list is reloaded only when
                // the call reports success, so on failure the selections stay as they were.
                List<int> idlist = PrintInfolList.Where(i => i.IsSelected == true).Select(i => i.ID).ToList<int>();
                //调用业务
                var bRet = kitchenBusiness.DeleteKitchen(idlist);
                if (bRet)
                {
                    CMessageBox.Show("删除成功");
                    Init();
                }
                else
                {
                    CMessageBox.Show("删除失败");
                }
            }
        }
        /// <summary>
        /// 增加厨打方案命令
        /// </summary>
        public ICommand AddKitchenCommand
        {
            // Each read returns a new RelayCommand with no CanExecute condition; the selection
            // checks happen inside the action methods instead.
            get
            {
                return new RelayCommand(ActionAddKitchenCommand);
            }
        }
        /// <summary>
        /// 删除厨打方案命令
        /// </summary>
        public ICommand DeleteKitchenCommand
        {
            get
            {
                return new RelayCommand(ActionDeleteKitchenCommand);
            }
        }
        /// <summary>
        /// 修改厨打方案命令
        /// </summary>
        public ICommand UpdateKitchenCommand
        {
            get
            {
                return new RelayCommand(ActionUpdateKitchenCommand);
            }
        }
    }
}
