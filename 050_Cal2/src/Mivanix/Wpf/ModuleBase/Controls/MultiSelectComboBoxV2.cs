/*
 * Drives a drop-down of checkbox items that starts with an all entry, and builds a comma-joined
 * summary in Text. Replacing ItemsSource calls Bind, which rebuilds the private display list as
 * the shared all item followed by the caller's own item instances, then calls SetText. Each
 * checkbox click either pushes the all entry's state to every item or recomputes the all entry
 * from the others, and then SetText refreshes Text. Selection state lives on the items themselves,
 * so the caller's collection reflects what the user checked.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.Controls
{
    /// <summary>
    /// MultiSelectComboBoxV2.xaml 的交互逻辑
    /// </summary>
    public partial class MultiSelectComboBoxV2 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// ID reserved for the all entry. A caller item with this ID would be treated as the all
        /// entry by the click handler and by the lookups below.
        /// </summary>
        public const string AllTypeID = "0";

        /// <summary>
        /// 数据源
        /// </summary>
        public ObservableCollection<MultiSelectComboBoxItem> ItemsSource
        {
            get { return (ObservableCollection<MultiSelectComboBoxItem>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<MultiSelectComboBoxItem>),
            typeof(MultiSelectComboBoxV2), new FrameworkPropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// 选择值组合
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
               DependencyProperty.Register("Text", typeof(string), typeof(MultiSelectComboBoxV2), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// 当没有选中节点时显示的值
        /// </summary>
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public static readonly DependencyProperty DefaultTextProperty =
                DependencyProperty.Register("DefaultText", typeof(string), typeof(MultiSelectComboBoxV2), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Runs only when the property is assigned a different collection. Adding or removing items
        /// in the same collection does not rebuild the list.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (MultiSelectComboBoxV2)d;
            view.Bind();
        }

        private ObservableCollection<MultiSelectComboBoxItem> _cboDataSource;
        /// <summary>
        /// One instance per control, reused on every rebind; its IsSelected is cleared on each
        /// ItemsSource change and then derived from the new items.
        /// </summary>
        private MultiSelectComboBoxItem allItem = new MultiSelectComboBoxItem(AllTypeID, LanguageHelper.Instance.GetString("LANG_COMMON_ALL"), null);

        public MultiSelectComboBoxV2()
        {
            InitializeComponent();
            _cboDataSource = new ObservableCollection<MultiSelectComboBoxItem>();
        }

        /// <summary>
        /// 绑定下拉框
        /// </summary>
        private void Bind()
        {
            // The display list is reused, so it is cleared first. With a null or empty source it
            // stays empty and no all entry is added.
            _cboDataSource.Clear();
            if (ItemsSource != null && ItemsSource.Count > 0)
            {
                allItem.IsSelected = false;
                _cboDataSource.Add(allItem);

                foreach (var item in ItemsSource)
                {
                    // Items are added by reference, so checkbox changes write IsSelected straight
                    // back onto the caller's objects.
                    _cboDataSource.Add(item);
                }
            }
            MultiSelectCombo.ItemsSource = _cboDataSource;
            SetText();
        }

        /// <summary>
        /// CheckBox的Click事件
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var cb = (CheckBox)sender;
            var node = cb.Tag as MultiSelectComboBoxItem;
            //选择第一项时
            if (node.ID == AllTypeID)
            {
                foreach (MultiSelectComboBoxItem item in _cboDataSource)
                    item.IsSelected = cb.IsChecked.Value;
            }
            else
            {
                // Counts checked items other than the all entry. With three real items the list
                // holds four, so the all entry becomes checked only when all three are checked,
                // and is cleared otherwise.
                int selectedItemCount = _cboDataSource.Count(t => t.IsSelected && t.ID != AllTypeID);

                //全部子项都被选中,自动把All项选中
                if (selectedItemCount == _cboDataSource.Count - 1)
                    _cboDataSource.FirstOrDefault(i => i.ID == AllTypeID).IsSelected = true;
                //取消选中时，去掉All项的状态
                else
                    _cboDataSource.FirstOrDefault(i => i.ID == AllTypeID).IsSelected = false;
            }
            SetText();
        }

        /// <summary>
        /// 计算选中节点的文本内容
        /// </summary>
        private void SetText()
        {
            var sb = new StringBuilder();
            // There are three cases. If the all entry is checked, Text is its title alone. If
            // every real item is checked, Text is the same title and the all entry is checked too,
            // which syncs that flag after Bind. Otherwise the titles of the checked items are
            // joined.
            var allNode = _cboDataSource.FirstOrDefault(node => node.ID == AllTypeID);
            if (allNode != null && allNode.IsSelected)
            {
                sb = new StringBuilder();
                sb.Append(allItem.Title);
            }
            else if (_cboDataSource.Where(node => node.ID != AllTypeID).All(t => t.IsSelected))
            {
                sb = new StringBuilder();
                sb.Append(allItem.Title);
                if (allNode != null)
                {
                    allNode.IsSelected = true;
                }
            }
            else
            {
                foreach (var item in _cboDataSource)
                {
                    if (item.IsSelected && item.ID != AllTypeID)
                    {
                        sb.Append(item.Title);
                        sb.Append(',');
                    }
                }
            }

            // The trailing comma is trimmed: checked A and C give "A,C," and then "A,C". Nothing
            // checked gives an empty string, which DefaultText replaces.
            Text = sb.ToString().TrimEnd(',');
            if (string.IsNullOrEmpty(Text))
            {
                Text = DefaultText;
            }
        }
    }
}
