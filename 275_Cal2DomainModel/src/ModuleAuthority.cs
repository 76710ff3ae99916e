/*
 * A node in a tree of module authorities, linked to its parent, its children and its user groups,
 * with a not-mapped IsChecked flag for a checkbox tree. SetChildrenChecked pushes a node's state
 * down the tree and SetParentChecked pushes it up. getChildrenChecked tells whether any direct
 * child is checked, so that unchecking stops at a parent that still has a checked child.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Windows.Mvvm;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    public class ModuleAuthority : SimpleViewModel
    {
        private bool _isChecked;
        #region 数据库字段
        /// <summary>
        /// The collections start empty so the tree walks below can iterate them on a new node
        /// without null checks.
        /// </summary>
        public ModuleAuthority()
        {
            ChildModuleAuthorities = new List<ModuleAuthority>();
            UserGroups = new List<UserGroup>();
            _isChecked = false;
        }
        
        public System.Int64 AuthorityID { get; set; }

        public System.String ModuleID { get; set; }

        public System.String AuthorityTag { get; set; }

        public System.String LangResxName { get; set; }

        public System.Nullable<bool> IsEnable { get; set; }

        public System.Nullable<Int64> ParentID { get; set; }

        public virtual System.Collections.Generic.ICollection<ModuleAuthority> ChildModuleAuthorities { get; set; }

        public virtual ModuleAuthority ParentModuleAuthority { get; set; }

        public virtual System.Collections.Generic.ICollection<UserGroup> UserGroups { get; set; }
        #endregion

        #region 不映射到数据库中的字段
        [NotMapped]
        public string ToolTip { get { return AuthorityTag; } }

        [NotMapped]
        public string AuthorityName { get { return LanguageHelper.Instance.GetString(LangResxName); } }

        [NotMapped]
        public bool IsChecked
        {
            get { return _isChecked; }
            set 
            {
                if (value != _isChecked)
                {
                        SetPropertyValue(ref _isChecked, value, "IsChecked");
                }
            }
        }

        /// <summary>
        /// Copies this node's current IsChecked, not the argument, onto every descendant, depth
        /// first. A node with no children is left unchanged.
        /// </summary>
        public void SetChildrenChecked(bool isChecked)
        {
            foreach (ModuleAuthority mod in ChildModuleAuthorities)
            {
                mod.IsChecked = IsChecked;
                mod.SetChildrenChecked(IsChecked);
            }
        }

        /// <summary>
        /// Walks up the tree. Checking sets an unchecked parent and continues upward; unchecking
        /// clears the parent only when none of its children is still checked. Example: clearing the
        /// last checked child of A clears A, then tests A's parent the same way. Clearing one of
        /// two checked children leaves A checked and stops.
        /// </summary>
        public void SetParentChecked(bool isChecked)
        {
            if (ParentModuleAuthority != null)
            {
                if (isChecked && ParentModuleAuthority.IsChecked == false)
                {
                    ParentModuleAuthority.IsChecked = IsChecked;
                    ParentModuleAuthority.SetParentChecked(isChecked);
                }
                else
                {
                    if ((isChecked==false) && (ParentModuleAuthority.getChildrenChecked()==false))
                    {
                        ParentModuleAuthority.IsChecked = IsChecked;
                        ParentModuleAuthority.SetParentChecked(isChecked);
                    }
                }
            }
        }
        /// <summary>
        /// Looks only at direct children and stops at the first checked one; with no children it
        /// returns false.
        /// </summary>
        public bool getChildrenChecked()
        {
            bool isChildChecked = false;
            foreach (ModuleAuthority mod in ChildModuleAuthorities)
            {
                if (mod.IsChecked == true)
                {
                    isChildChecked = true;
                    break;
                }
            }
            return isChildChecked;
        }
        #endregion
    }
}
