/*
 * Tree node for user-template tags that adds change-notifying state for a tri-state check box, an
 * edit mode and an editing name. Each setter goes through SetPropertyValue with an expression
 * naming the property.
 */
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq.Expressions;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTagTreeViewNode : TreeViewNode
    {
        #region Field
        private bool? _IsChecked;
        private bool _IsEditMode;
        private string _EditingName;
        #endregion

        #region Property
        public override bool? IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // bool? allows the indeterminate third state of a tri-state check box.
                this.SetPropertyValue<bool?>(ref _IsChecked, value, () => this.IsChecked);
            }
        }

        public bool IsEditMode
        {
            get { return _IsEditMode; }
            set
            {
                this.SetPropertyValue<bool>(ref _IsEditMode, value, () => this.IsEditMode);
            }
        }

        public string EditingName
        {
            get { return _EditingName; }
            set
            {
                this.SetPropertyValue<string>(ref _EditingName, value, () => this.EditingName);
            }
        }
        #endregion
    }
}
