using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using VelmeVel.CommControls;
using Models.DtoModels;

namespace VelmeVel.CommControls
{
    /// <summary>
    /// Interaction logic for MultiSelectComboBox.xaml
    /// </summary>
    public partial class ProjectTypeMultiSelectComboBox :UserControl
    {

        /// <summary>
        /// 记录下拉框列表数据
        /// </summary>
        ObservableCollection<Node> _nodeList;

        public ProjectTypeMultiSelectComboBox()
        {
            InitializeComponent();
            // These are the nodes the drop-down shows. When ItemsSource is not empty, index 0 is
            // the "全部" node and the rest follow ItemsSource order.
            _nodeList = new ObservableCollection<Node>();
        }

        //可绑定的数据源
        public ObservableCollection<t_bi_project_typeDto> ItemsSource
        {
            get { return (ObservableCollection<t_bi_project_typeDto>)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ItemsSource.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<t_bi_project_typeDto>), typeof(ProjectTypeMultiSelectComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourceChanged)));

        /// <summary>
        /// 选择的数据源
        /// </summary>
        public ObservableCollection<t_bi_project_typeDto> SelectedItems
        {
            get { return (ObservableCollection<t_bi_project_typeDto>)this.GetValue(SelectedItemsProperty); }
            set { this.SetValue(SelectedItemsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedItems.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(ObservableCollection<t_bi_project_typeDto>), typeof(ProjectTypeMultiSelectComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemsChanged)));

        /// <summary>
        /// 属性值变化
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (ProjectTypeMultiSelectComboBox)d;
            item.DisplayInControl();
        }

        /// <summary>
        /// 选定值变化
        /// </summary>
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (ProjectTypeMultiSelectComboBox)d;
            item.SelectNodes();
            item.SetText();
        }

        //勾选项点击
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var ckbx = (CheckBox)sender;
            // Ticking "全部" ticks every node, and unticking it clears every node.
            if (ckbx.Content == "全部")
            {
                bool isChecked = (bool)ckbx.IsChecked;
                if (isChecked)
                {
                    foreach (var node in _nodeList)
                    {
                        node.IsSelected = true;
                    }
                }
                else
                {
                    foreach (var node in _nodeList)
                    {
                        node.IsSelected = false;
                    }
                }
            }
            else
            {
                // Counts ticked nodes other than "全部". For example, 3 types give 4 nodes: 3 ticked
                // also ticks "全部", and anything less unticks it.
                int count = 0;
                foreach (var node in _nodeList)
                {
                    if (node.IsSelected && node.Title != "全部")
                    {
                        count++;
                    }
                }
                if (count == _nodeList.Count - 1)
                {
                    // A clicked node other than "全部" means the list is not empty, so the "全部" node
                    // exists.
                    _nodeList.FirstOrDefault(i => i.Title == "全部").IsSelected = true;
                }
                else
                {
                    _nodeList.FirstOrDefault(i => i.Title == "全部").IsSelected = false;
                }
            }
            // SelectedItems is refilled before the text is built from the nodes.
            SetSelectedItems();
            SetText();
        }

        /// <summary>
        /// dto转配为node，记住id，所以从配置里选
        /// </summary>
        private void SelectNodes()
        {
            // Clears all ticks, then ticks by projecttypeid; ids not in the list are
            // skipped. It needs _nodeList built from ItemsSource first, so a selection set before
            // ItemsSource ticks nothing. The "全部" node is only unticked here.
            if (SelectedItems == null)
            {
                return;
            }
            foreach (var node in _nodeList)
            {
                node.IsSelected = false;
            }
            foreach (var keyValue in SelectedItems)
            {
                var node = _nodeList.FirstOrDefault(i => i.Id == keyValue.projecttypeid);
                if (node != null)
                {
                    node.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// 根据勾选的节点设置选择的数据源
        /// </summary>
        private void SetSelectedItems()
        {
            // A new collection is filled before it is assigned, because assigning it raises
            // OnSelectedItemsChanged, which reticks the nodes from it. An existing instance is
            // cleared and refilled, which raises only collection change events, not a property
            // change.
            var selectedItems = SelectedItems ?? new ObservableCollection<t_bi_project_typeDto>();
            selectedItems.Clear();
            foreach (var node in _nodeList)
            {
                if (node.IsSelected && node.Title != "全部" && ItemsSource.Count > 0)
                {
                    selectedItems.Add(ItemsSource.FirstOrDefault(I => I.projecttypeid == node.Id));
                }
            }
            SelectedItems = selectedItems;
        }

        /// <summary>
        /// 输出数据
        /// </summary>
        private void DisplayInControl()
        {
            // Rebuilding drops all ticks, and they are then restored from SelectedItems. A
            // node counts as "全部" by its title alone.
            _nodeList.Clear();
            if (ItemsSource != null && ItemsSource.Count > 0)
            {
                _nodeList.Add(new Node("全部"));
            }
            foreach (var item in ItemsSource ?? Enumerable.Empty<t_bi_project_typeDto>())
            {
                var node = new Node(item.name);
                node.Id = item.projecttypeid;
                _nodeList.Add(node);
            }
            MultiSelectCombo.ItemsSource = _nodeList;
            SelectNodes();
            SetText();
        }

        /// <summary>
        /// 设置下拉框显示的文本
        /// </summary>
        private void SetText()
        {
            if (SelectedItems != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var node in _nodeList)
                {
                    // When "全部" is ticked, the text is just "全部". Otherwise the ticked titles are
                    // joined, e.g. "A,B" once the trailing comma is trimmed.
                    if (node.IsSelected && node.Title == "全部")
                    {
                        sb = new StringBuilder();
                        sb.Append("全部");
                        break;
                    }
                    else if (node.IsSelected && node.Title != "全部")
                    {
                        sb.Append(node.Title);
                        sb.Append(',');
                    }
                }
                Text = sb.ToString().TrimEnd(new char[] { ',' });
            }
            // Empty text, including when SelectedItems is null, falls back to DefaultText.
            if (string.IsNullOrEmpty(Text))
            {
                Text = DefaultText;
            }
        }

        /// <summary>
        /// 文本框值改变
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 默认文本
        /// </summary>
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(ProjectTypeMultiSelectComboBox), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty DefaultTextProperty =
        DependencyProperty.Register("DefaultText", typeof(string), typeof(ProjectTypeMultiSelectComboBox), new UIPropertyMetadata(string.Empty));

    }
}
