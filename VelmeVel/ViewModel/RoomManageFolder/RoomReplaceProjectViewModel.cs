/*
 * Lets the user pick a new service project for a room's technician. Projects can be filtered by
 * type and name, and each price is shown according to the room's ctype. The constructor loads the
 * project types and runs the first search. Choosing a type re-runs the search. Choosing a project
 * records it for OK, which warns when the technician lacks that project's skill and then closes
 * through BaseOKClose.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomReplaceProjectViewModel : BaseViewModel
    {

        #region 属性
        /// <summary>
        /// Supplied by the caller. ctype picks the price column, and tid and Technician are used by
        /// the skill check.
        /// </summary>
        public RoomDetailsDto SelectroomDetailsDto { get; set; }
        private ObservableCollection<t_bi_project_typeDto> m_ProjectTypeList;

        public ObservableCollection<t_bi_project_typeDto> ProjectTypeList
        {
            get { return m_ProjectTypeList; }
            set { m_ProjectTypeList = value; RaisePropertyChanged(() => ProjectTypeList); }
        }
        private ObservableCollection<t_project_infoDto> m_ProjectList;

        public ObservableCollection<t_project_infoDto> ProjectList
        {
            get { return m_ProjectList; }
            set { m_ProjectList = value; RaisePropertyChanged(() => ProjectList); }
        }

        private string m_ProjectName;

        public string ProjectName
        {
            get { return m_ProjectName; }
            set { m_ProjectName = value; RaisePropertyChanged(() => ProjectName); }
        }
        private string m_NewProject;

        public string NewProject
        {
            get { return m_NewProject; }
            set { m_NewProject = value; RaisePropertyChanged(() => NewProject); }
        }

        public t_project_infoDto SelectProject { get; set; }
        /// <summary>
        /// Null until a type is chosen, which makes the search use an empty type id.
        /// </summary>
        private t_bi_project_typeDto SelectProjectType { get; set; }
        #endregion

        #region 绑定命令
        public ICommand SearchQueryCommand { get { return new RelayCommand(ActionSearchQueryCommand); } }
        public ICommand SelectedTypeCommand { get { return new RelayCommand<t_bi_project_typeDto>(ActionSelectedProjectTypeCommand); } }
        public ICommand SelectProjectCommand { get { return new RelayCommand<t_project_infoDto>(ActionSelectProjectCommand); } } 
        public ICommand OkCommand { get { return new RelayCommand(ActionOkCommand); } }
        
        #endregion

        #region 服务接口
        private IProjectBusiness projectBusiness = new ProjectBusiness();
        private ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        #endregion

        #region 构造函数
        public RoomReplaceProjectViewModel(RoomDetailsDto selectroomDetailsDto) 
        {
            this.SelectroomDetailsDto = selectroomDetailsDto;
            // The "全部" entry inserted at index 0 sets only a name, so selecting it passes that
            // item's projecttypeid to the search.
            var tmpList = projectBusiness.GetProjectTypeList();
            this.ProjectTypeList = tmpList?.ToObservableCollection();
            this.ProjectTypeList?.Insert(0, new t_bi_project_typeDto() { name = "全部" });
            // Runs the search once so the list is filled before the user does anything.
            ActionSearchQueryCommand();
        }
        #endregion

        #region 按钮命令方法
        private void ActionSearchQueryCommand() 
        {
            string typeid = this.SelectProjectType != null ? SelectProjectType.projecttypeid : "";
            // ProjectName acts as the name filter and is null if the user has typed nothing.
            var tmpList = projectBusiness.GetProjectList(typeid, this.ProjectName);
            this.ProjectList = tmpList?.ToObservableCollection();
            foreach (var item in ProjectList)
            {
                // Shows the price column that matches the room's ctype: for "3", Price takes
                // dprice. Any other ctype leaves Price unchanged.
                switch (SelectroomDetailsDto.ctype)
                {
                    case "1":
                        item.Price = item.lprice;
                        break;
                    case "2":
                        item.Price = item.xprice;
                        break;
                    case "3":
                        item.Price = item.dprice;
                        break;
                    case "4":
                        item.Price = item.cprice;
                        break;
                    case "5":
                        item.Price = item.jprice;
                        break;
                }
            } 
        }

        /// <summary>
        /// 选择项目类型
        /// </summary>
        /// <param name="selectItem"></param>
        private void ActionSelectedProjectTypeCommand(t_bi_project_typeDto selectItem) 
        {
            SelectProjectType = selectItem;
            // A new type triggers a fresh query. SelectProject is not cleared by this.
            ActionSearchQueryCommand();
        }

        private void ActionSelectProjectCommand(t_project_infoDto select) 
        {
            SelectProject = select;
            // NewProject shows the chosen name, while SelectProject is what OK checks.
            NewProject = select.name;
        }

        private void ActionOkCommand() 
        {
            if (SelectProject == null)
            {
                CMessageBox.Show("请选择要换的项目");
                return;
            }
            // A missing skill does not block the change: the user can confirm with Yes or cancel.
            if (!technicianBusiness.IsExistTechnicianByProject(SelectroomDetailsDto.tid, SelectProject.projectid))
            {
                var msg = CMessageBox.Show(SelectroomDetailsDto.Technician + LangHelper.GetXmlLocalizedString(Constants.Main_ServiceName) + "没有" + SelectProject.name + "技能，是否仍选择？", "换项目", CMessageBoxButton.YesNO);
                if (msg != CMessageBoxResult.Yes)
                {
                    return;
                }
            } 
            // Reached only with a project selected and either the skill present or the user
            // confirming.
            base.BaseOKClose();
        }
        #endregion
    }
}
