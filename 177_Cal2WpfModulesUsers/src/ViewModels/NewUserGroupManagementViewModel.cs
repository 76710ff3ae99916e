/*
 * Backs the dialog for creating or editing a user group and its module permissions. The
 * constructor loads the full permission tree, prunes it when the installed version equals the
 * runtime edition, and, when the group reports it is not new, reloads the group and marks tree
 * nodes whose IDs appear among the group's authorities. Save stamps creation data only when the
 * dialog was opened without a group, updates the modification time, hands the group and the whole
 * tree to the data access object and closes with its result. OK is enabled only while the group
 * name is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using System.Collections.ObjectModel;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.Wpf.Modules.Users.Views;

namespace Cal2.Wpf.Modules.Users.ViewModels
{
    [ExportViewModel("Cal2Module_NewUserGroupManagement")]
    public class NewUserGroupManagementViewModel : Windows.Mvvm.ViewModel
    {
        private string _title;
        private bool _IsNew;
        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, "Title"); }
        }
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, "IsNew"); }
        }

        /// <summary>
        /// Reads UserGroup.GroupName, so UserGroup must be non-null; the constructor makes sure of
        /// that by creating an empty group when none is passed.
        /// </summary>
        public Boolean CanSave
        {
            get
            {
                return !string.IsNullOrEmpty(UserGroup.GroupName);
            }
        }

        private UserGroup _UserGroup;
        public UserGroup UserGroup
        {
            get { return _UserGroup; }
            set { SetPropertyValue(ref _UserGroup, value, "UserGroup"); }
        }

        private ObservableCollection<ModuleAuthority> _ModuleAuthorityList;
        public ObservableCollection<ModuleAuthority> ModuleAuthorityList
        {
            get { return _ModuleAuthorityList; }
            set { SetPropertyValue(ref _ModuleAuthorityList, value, "ModuleAuthorityList"); }
        }

        #region XCal version limit
        /// <summary>
        /// Compares the installer profile's software version with the runtime edition and is
        /// evaluated afresh on each read.
        /// </summary>
        public Boolean IsXCal
        {
            get
            {
                return (ModuleBase.Installer.ACalInstallerProfile.Current.InstallerParameter.SoftVersion ==
                    Dongles.Client.Interfaces.WelteNixwareVersion.RunTime);
            }
        }
        /// <summary>
        /// Authority IDs that GetSetXCalAuthority removes at any depth of the permission tree.
        /// </summary>
        private static List<long> XCalaRemoveItems = new List<long>() { 
            3070L, 3080L, 3100L, 3110L, 3120L, 3130L, 501080L, 501090L, 501100L, 501120L, 5020L, 5030L, 5040L, 5050L, 601070L, 6020L, 6030L, 7025L, 7070L };
        #endregion


        public NewUserGroupManagementViewModel(UserGroup userGroup)
        {
            // IsNew is fixed from the argument before a null argument is replaced by a fresh
            // group.
            IsNew = userGroup == null;

            UserGroup = userGroup;
            if (UserGroup == null)
                UserGroup = new UserGroup();
            if (userGroupDAO == null)
                userGroupDAO = new UserGroupDAO();
            // Set on the passed or new object; when the group is reloaded below, the reloaded
            // object replaces this one.
            UserGroup.IsEnable = true;
            ModuleAuthorityList = userGroupDAO.GetModuleAuthorityData();
            #region XCal version limit
            if (IsXCal)
            {
                // ID 40 is dropped from the top level only, and then the recursive pass removes
                // the listed IDs at every depth.
                ModuleAuthorityList = new ObservableCollection<ModuleAuthority>
                    (ModuleAuthorityList.Where(t => (t.AuthorityID != 40L)).ToList());
                GetSetXCalAuthority(ModuleAuthorityList);
            }
            #endregion
            

            // This checks the group's own IsNew flag, not the view model's. The group is fetched
            // again by NewGroupID, and its authorities are copied into a list so that matches can
            // be flagged.
            if (!UserGroup.IsNew)
            {
                UserGroup = userGroupDAO.GetUserGroupData(UserGroup.NewGroupID);
                //权限识别 
                List<ModuleAuthority> UserAuthorityList = new List<ModuleAuthority>();
                
                foreach (ModuleAuthority moduleAuthority in UserGroup.ModuleAuthorities )
                {
                    UserAuthorityList.Add(moduleAuthority);
                }
                GetSetModuleAuthority(ModuleAuthorityList, UserAuthorityList);
                
            }
            OKCommand = new DelegateCommand(Save, () => this.CanSave);
        }

        List<Int64> AuthorityIDList = new List<Int64>();
        /// <summary>
        /// 用于判断自动赋父节点ModuleAuthority
        /// </summary>
        /// <param name="moduleAuthorityList"></param>
        /// <param name="AuthorityIDList"></param>
        public void GetAllSelectedAuthorityList(ICollection<ModuleAuthority> moduleAuthorityList, ref List<Int64> AuthorityIDList)
        {
            // Adds every node's ID depth-first, parents before children, whether or not the node
            // is checked; inner nodes differ from leaves only in that they recurse. Example:
            // parent 10 with children 11 and 12 yields 10, 11, 12.
            foreach (ModuleAuthority moduleAuthority in moduleAuthorityList)
            {
                if (moduleAuthority.ChildModuleAuthorities.Count == 0)
                {
                    AuthorityIDList.Add(moduleAuthority.AuthorityID);
                    continue;
                }
                else
                {
                    AuthorityIDList.Add(moduleAuthority.AuthorityID);
                    GetAllSelectedAuthorityList(moduleAuthority.ChildModuleAuthorities, ref AuthorityIDList);
                }
            }
        }

        #region XCal version limit
        public void GetSetXCalAuthority(ICollection<ModuleAuthority> moduleAuthorityList)
        {
            // Iterates a ToList snapshot so removals from the live collection don't disturb the
            // loop.
            foreach (ModuleAuthority ma in moduleAuthorityList.ToList())
            {
                // A listed ID is removed along with its whole subtree.
                if (IsXCal && XCalaRemoveItems.Contains(ma.AuthorityID))
                {
                    moduleAuthorityList.Remove(ma);
                }
                else
                {
                    // Other nodes are pruned recursively first; then a node left with exactly one
                    // child takes that child's children in its place, collapsing one level.
                    // Example: A with only child B(C, D) becomes A(C, D).
                    if (ma.ChildModuleAuthorities.Count > 0) GetSetXCalAuthority(ma.ChildModuleAuthorities);
                    if (IsXCal && ma.ChildModuleAuthorities.Count == 1) ma.ChildModuleAuthorities = ma.ChildModuleAuthorities.First().ChildModuleAuthorities;
                }
            }
        }
        #endregion

        /// <summary>
        /// For each tree node, the method walks the group's authorities. An authority already
        /// flagged IsChecked is skipped, and the inner loop stops once a leaf node is checked. A
        /// matching ID checks both the node and the authority, so that authority never matches
        /// again. Inner nodes recurse into their children once for each authority that isn't
        /// skipped.
        /// </summary>
        public void GetSetModuleAuthority(ICollection<ModuleAuthority> moduleAuthorityList, ICollection<ModuleAuthority> UserAuthorityList)
        {
            foreach (ModuleAuthority moduleAuthority in moduleAuthorityList)
            {
                foreach (ModuleAuthority ua in UserAuthorityList)
                {
                    if (ua.IsChecked)
                    {
                        continue;
                    }
                    else if (moduleAuthority.IsChecked && moduleAuthority.ChildModuleAuthorities.Count == 0)
                    {
                        break;
                    }
                    if (ua.AuthorityID == moduleAuthority.AuthorityID)
                    {
                        moduleAuthority.IsChecked = true;
                        ua.IsChecked = true;
                    }
                    if (moduleAuthority.ChildModuleAuthorities.Count > 0)
                        GetSetModuleAuthority(moduleAuthority.ChildModuleAuthorities, UserAuthorityList);
                }
            }
        }

        #region 数据操作
        public void Save()
        {
            try
            {
                // IsDelete is cleared on every save, while creation date, creator and the
                // non-system flag are set only for a dialog opened without a group.
                UserGroup.IsDelete = false;
                if (IsNew)
                {
                    UserGroup.CreateDate = DateTime.Now;
                    IApp app = System.Windows.Application.Current as IApp;
                    UserGroup.CreateUser = app.LoginUser;
                    UserGroup.IsSystemGroup = false;
                }
                UserGroup.UpdateDate = DateTime.Now;

                // The whole permission tree, with its IsChecked flags, goes to the DAO. Its
                // nullable result becomes the close result, and when an exception is thrown no
                // close is requested.
                Boolean? result = userGroupDAO.Save(UserGroup, ModuleAuthorityList);
                RaiseCloseRequest(result);

            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }


        /// <summary>
        /// Created in the constructor, which runs after this initializer, and then reused for
        /// loading and saving.
        /// </summary>
        private UserGroupDAO userGroupDAO = null;
        #endregion
    }
}
