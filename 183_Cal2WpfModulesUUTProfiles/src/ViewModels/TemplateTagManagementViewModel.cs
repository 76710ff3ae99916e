/*
 * Drives a tree editor for document tags. The constructor loads the root nodes from
 * DocumentTagDAO, the view reports the selected node through OnSelectedItemChangedCommand, and
 * Add, Edit and Delete act on that node. Adding or editing only puts a node into edit mode. The
 * change reaches storage when ConfirmEditCommand runs with that node, and CancelEditCommand
 * discards it. A node whose DataContext is not a DocumentTag is treated as a new, unsaved tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;

namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    public class TemplateTagManagementViewModel : ModuleViewModel
    {
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand OnSelectedItemChangedCommand { get; private set; }
        public IDelegateCommand ConfirmEditCommand { get; private set; }
        public IDelegateCommand CancelEditCommand { get; private set; }

        public ObservableCollection<TemplateTagTreeViewNode> RootTagNodes
        {
            get { return _RootTagNodes; }
            set { SetPropertyValue(ref this._RootTagNodes, value, () => this.RootTagNodes); }
        }
        private ObservableCollection<TemplateTagTreeViewNode> _RootTagNodes;

        public TemplateTagTreeViewNode SelectedTagNode
        {
            get { return _SelectedTagNode; }
            set { SetPropertyValue(ref this._SelectedTagNode, value, () => this.SelectedTagNode); }
        }
        private TemplateTagTreeViewNode _SelectedTagNode;

        public TemplateTagManagementViewModel()
        {
            this.AddCommand = new DelegateCommand(Add, CanAdd);
            this.EditCommand = new DelegateCommand(Edit, CanEdit);
            this.DeleteCommand = new DelegateCommand(Delete, CanDelete);
            this.OnSelectedItemChangedCommand = new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(
                     OnSelectedItemChanged);
            this.ConfirmEditCommand = new DelegateCommand(new Action<object>(ConfirmEdit));
            this.CancelEditCommand = new DelegateCommand(new Action<object>(CancelEdit));

            this.RootTagNodes = DocumentTagDAO.BuildRootTreeNodes();
        }

        /// <summary>
        /// Add inserts at index 0, so a first child in edit mode means a pending new or renamed
        /// node is open. Further adding under that parent is blocked until that node is confirmed
        /// or cancelled.
        /// </summary>
        private bool CanAdd()
        {
            if (SelectedTagNode == null)
                return false;

            var firstChildNode = SelectedTagNode.Nodes.FirstOrDefault() as TemplateTagTreeViewNode; // 首个子标签节点
            if (firstChildNode == null)
                return true;

            if (firstChildNode.IsEditMode)
                return false;

            return true;
        }
        private void Add()
        {
            // The new node has no DataContext, which ConfirmEdit and CancelEdit use to recognise
            // it as unsaved. The parent is expanded so the editor is visible.
            var child = new TemplateTagTreeViewNode();
            child.IsEditMode = true;
            child.ParentNode = SelectedTagNode;
            SelectedTagNode.Nodes.Insert(0, child);
            SelectedTagNode.IsExpanded = true;
        }

        /// <summary>
        /// Only nodes backed by a DocumentTag that is not system built-in can be renamed.
        /// </summary>
        private bool CanEdit()
        {
            if (SelectedTagNode == null)
                return false;

            var dataContext = SelectedTagNode.DataContext as DocumentTag;
            if (dataContext == null)
                return false;

            return !dataContext.IsSystemBuildin;
        }
        private void Edit()
        {
            // The edit text starts from the current name; Name itself changes only after a
            // successful confirm.
            SelectedTagNode.EditingName = SelectedTagNode.Name;
            SelectedTagNode.IsEditMode = true;
        }

        /// <summary>
        /// Applies the same rule as CanEdit plus a parent requirement, so root nodes are never
        /// deletable and Delete has a parent collection to remove the node from.
        /// </summary>
        private bool CanDelete()
        {
            if (SelectedTagNode == null)
                return false;

            if (SelectedTagNode.ParentNode == null)
                return false;

            var dataContext = SelectedTagNode.DataContext as DocumentTag;
            if (dataContext == null)
                return false;

            return !dataContext.IsSystemBuildin;
        }
        private void Delete()
        {
            if (ACalMessageBox.WarningOkCancel("警告", "确认删除选中标签及其子标签？") != System.Windows.MessageBoxResult.OK)
                return;

            var dataContext = SelectedTagNode.DataContext as DocumentTag;
            // The node is removed from the tree only when the DAO reports a successful delete; on
            // cancel or failure the tree is unchanged.
            if (DocumentTagDAO.Delete(dataContext))
            {
                var parent = SelectedTagNode.ParentNode as TemplateTagTreeViewNode;
                parent.Nodes.Remove(SelectedTagNode);
            }
        }

        private void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> args)
        {
            // Items that are not TemplateTagTreeViewNode become null, which disables Add, Edit and
            // Delete.
            SelectedTagNode = args.NewValue as TemplateTagTreeViewNode;
        }

        private void ConfirmEdit(object param)
        {
            var node = param as TemplateTagTreeViewNode;
            // A blank or whitespace name is ignored and the node stays in edit mode.
            if (string.IsNullOrWhiteSpace(node.EditingName))
                return;
            var parent = node.ParentNode as TemplateTagTreeViewNode;
            var parentTag = parent.DataContext as DocumentTag;

            var tag = node.DataContext as DocumentTag;
            var now = DateTime.Now;

            // A new node gets a fresh tag under the parent's tag ID; if the parent has no
            // DocumentTag, nothing is saved. CreateDate and UpdateDate share the same timestamp.
            if (tag == null) // 新增
            {
                if (parentTag == null)
                    return;
                tag = new DocumentTag
                {
                    ParentID = parentTag.ID,
                    IsSystemBuildin = false,

                    CreateDate = now
                };
            }

            tag.TagName = node.EditingName;
            tag.UpdateDate = now;
            tag.Operator = GlobalParam.Instance.LoginUser.UserName;

            // The node shows the new name, takes the saved tag as its DataContext and leaves edit
            // mode only after a successful save. On failure it stays editable.
            if (DocumentTagDAO.Save(tag))
            {
                node.Name = tag.TagName;
                node.DataContext = tag;
                node.IsEditMode = false;
            }
        }
        private void CancelEdit(object param)
        {
            var node = param as TemplateTagTreeViewNode;
            var tag = node.DataContext as DocumentTag;
            // An unsaved new node is removed from its parent. An existing node just leaves edit
            // mode, discarding EditingName and keeping its Name.
            if (tag == null) // 新增模式
            {
                var parent = node.ParentNode as TemplateTagTreeViewNode;
                parent.Nodes.Remove(node);
            }
            node.IsEditMode = false;
        }
    }
}
