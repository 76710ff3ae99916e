/*
 * Lets the user pick document tags from a tree of check-box nodes and keeps the bound
 * PickedTemplateTags collection in step with the checks. When a new tree collection is bound, the
 * property-changed callback flattens it into _AllChildTreeViewNodes and clears every check, and
 * both commands then work on that list and on the picked collection. Checking a node adds its
 * DocumentTag and unchecking removes it. Unpicking a tag directly also unchecks every node that
 * carries it. PickedTemplateTags must be set before either command runs, since both call members
 * on it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;


namespace Cal2.Wpf.Modules.UUTProfiles.UserControls
{
    /// <summary>
    /// Interaction logic for UcTemplateTagPickUp.xaml
    /// </summary>
    public partial class UcTemplateTagPickUp : UserControl
    {
        public UcTemplateTagPickUp()
        {
            InitializeComponent();

            // Builds the command objects that the XAML binds to for unpicking a tag and for
            // reacting to check changes.
            Initialize();
        }

        #region Public Fields & Properties

        /// <summary>
        /// DependencyProperty. 已拾取的证书模板标签
        /// </summary>
        public static readonly DependencyProperty PickedTemplateTagsProperty =
            DependencyProperty.Register("PickedTemplateTags", typeof(ObservableCollection<DocumentTag>),
                        typeof(UcTemplateTagPickUp), new PropertyMetadata());

        /// <summary>
        /// 已拾取的证书模板标签
        /// </summary>
        public ObservableCollection<DocumentTag> PickedTemplateTags
        {
            get { return (ObservableCollection<DocumentTag>)GetValue(PickedTemplateTagsProperty); }
            set { SetValue(PickedTemplateTagsProperty, value); }
        }

        /// <summary>
        /// DependencyProperty. 证书标签数(Tree)
        /// </summary>
        public static readonly DependencyProperty TemplateTagTreeViewNodesProperty =
            DependencyProperty.Register("TemplateTagTreeViewNodes", typeof(ObservableCollection<TemplateTagTreeViewNode>),
                        typeof(UcTemplateTagPickUp), new PropertyMetadata(TemplateTagTreeViewNodesPropertyChanged));

        /// <summary>
        /// 处理
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void TemplateTagTreeViewNodesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcTemplateTagPickUp ucPickUp = d as UcTemplateTagPickUp;

            // The callback only acts when the new value is a node collection, so setting the
            // property to null keeps the previous flattened list and leaves the checks as they
            // were.
            if (e.NewValue != null && e.NewValue is ObservableCollection<TemplateTagTreeViewNode>)
            {
                ObservableCollection<TemplateTagTreeViewNode> templateTagTreeViewNodes = e.NewValue
                    as ObservableCollection<TemplateTagTreeViewNode>;

                if (templateTagTreeViewNodes != null)
                {
                    // 直接对templateTagTreeViewNodes组树,不必借助root
                    // 而_AllChildTreeViewNodes分组树是为了便于搜索,而不必遍历全部节点
                    TemplateTagTreeViewNode root = new TemplateTagTreeViewNode();
                    // A temporary root wraps the bound top-level nodes, so a single depth-first
                    // walk from it can reach the nodes on every level.
                    root.Nodes = new ObservableCollection<TreeViewNode>(templateTagTreeViewNodes);

                    // The flat list lets later lookups scan all nodes in one pass instead of
                    // walking the tree again.
                    ucPickUp._AllChildTreeViewNodes = Enumerable.Select(root.GetChildrenDepthFirst(false), n => n as TemplateTagTreeViewNode).ToList();
                    foreach (TemplateTagTreeViewNode node in ucPickUp._AllChildTreeViewNodes)
                    {
                        // Every node starts unchecked for each newly bound tree, so earlier checks
                        // do not carry over. PickedTemplateTags is left untouched here.
                        node.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// 证书标签数(Tree)
        /// </summary>
        public ObservableCollection<TemplateTagTreeViewNode> TemplateTagTreeViewNodes
        {
            get { return (ObservableCollection<TemplateTagTreeViewNode>)GetValue(TemplateTagTreeViewNodesProperty); }
            set { SetValue(TemplateTagTreeViewNodesProperty, value); }
        }

        /// <summary>
        /// 取消已选择的证书标签
        /// </summary>
        public IDelegateCommand UnpickTemplateTagCommand { get; private set; }

        /// <summary>
        /// treeViewNode的IsCheck属性发生改变
        /// </summary>
        public IDelegateCommand TreeViewNodeIsCheckedChangedCommand { get; private set; }
        #endregion

        #region Initialize
        private void Initialize()
        {
            UnpickTemplateTagCommand = new DelegateCommand(UnpickTemplateTag);
            TreeViewNodeIsCheckedChangedCommand = new DelegateCommand(TreeViewNodeIsCheckedChanged);
        }
        #endregion

        #region Commands

        /// <summary>
        /// 取消拾取证书标签
        /// </summary>
        /// <param name="param"></param>
        private void UnpickTemplateTag(object param)
        {
            DocumentTag unpickedTemplateTag = param as DocumentTag;

            // The tag is removed before the nodes are unchecked. If TreeViewNodeIsCheckedChanged
            // then runs for those nodes, it finds the tag already absent and changes nothing.
            bool isContains = PickedTemplateTags.Contains(unpickedTemplateTag);   // 目的是为了判断isCheck是true还是false
            if (isContains)
            {
                PickedTemplateTags.Remove(unpickedTemplateTag);
            }

            // Nodes are matched by reference on DataContext, so every node bound to this same tag
            // object is unchecked. For example, two nodes that share one tag both lose their
            // check.
            List<TemplateTagTreeViewNode> foundTemplateTagTreeViewNodes = _AllChildTreeViewNodes.Where(n => n.DataContext ==
                   unpickedTemplateTag).ToList();      // 可能出现多个checkBox选择的情况
            foreach (TemplateTagTreeViewNode templateTagTreeViewNode in foundTemplateTagTreeViewNodes)
            {
                templateTagTreeViewNode.IsChecked = false;
            }
        }

        /// <summary>
        /// checkbox is checked
        /// </summary>
        /// <param name="param"></param>
        private void TreeViewNodeIsCheckedChanged(object param)
        {
            TemplateTagTreeViewNode treeViewNode = param as TemplateTagTreeViewNode;

            // A null IsChecked, the indeterminate state of the check box, leaves the picked
            // collection unchanged.
            if (treeViewNode.IsChecked != null)
            {
                DocumentTag documentTag = treeViewNode.DataContext as DocumentTag;
                // The Contains guard keeps each tag in the collection at most once: checking a
                // second node with the same tag adds nothing, and removing a tag that is absent is
                // skipped.
                bool isContains = PickedTemplateTags.Contains(documentTag);    // 目的是为了判断isCheck是true还是false
                if (treeViewNode.IsChecked.Value)           
                {
                    if (!isContains)
                        PickedTemplateTags.Add(documentTag);
                }
                else   
                {
                    if (isContains)
                        PickedTemplateTags.Remove(documentTag);
                }
            }
        }

        #endregion


        #region private fields
        /// <summary>
        /// 证书标签树, 仅second_order节点可供选择
        /// AllChildTreeViewNodes是分组树, 是为了便于搜索2级节点而不必遍历所有的节点, 搜索效率较高
        /// </summary>
        List<TemplateTagTreeViewNode> _AllChildTreeViewNodes;
        #endregion
    }
}
