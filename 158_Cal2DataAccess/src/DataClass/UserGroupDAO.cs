/*
 * Manages user groups and the module-authority tree used to grant their permissions. Static calls
 * open their own Cal2Context, while instance calls share one context created by the constructor.
 * Besides the groups stored in the database, three built-in station groups come from
 * CreateUserGroup, built from fixed IDs and fixed authority-ID arrays. GetData appends these
 * groups to the loaded list, or overwrites the stored copies' names, resource keys and authorities
 * with them; GetUserGroupData does the same for a single ID. Save walks a tree of checked
 * ModuleAuthority nodes, such as the one GetModuleAuthorityData returns on the same instance, and
 * attaches them to the group before writing. SetResources localizes names and descriptions before
 * groups are returned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel;
using System.Data.Entity;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DataAccess.DataClass
{
    public class UserGroupDAO
    {
        /// <summary>
        /// These are the fixed NewGroupID values of the three station groups. CreateUserGroup
        /// recognizes only these IDs and returns null for any other.
        /// </summary>
        private static readonly string operatorStationUserGroupID = "1200";
        private static readonly string auditorStationUserGroupID = "1300";
        private static readonly string approverStationUserGroupID = "1400";
        /// <summary>
        /// These authority IDs are kept out of the permission tree: GetModuleAuthorityData never
        /// offers either one as a root. AuthorityTopID is also skipped when checked nodes are
        /// gathered and assigned in Save.
        /// </summary>
        private const long AuthorityTopID = 66L;
        private const long AdministratorAuthorityID = -1L;
        /// <summary>
        /// Shared by every instance method. Entities loaded by one call stay tracked, so
        /// GetUserGroupData and Save see the authorities loaded by earlier calls on the same
        /// instance.
        /// </summary>
        private Cal2Context context = null;
        public UserGroupDAO()
        {
            context = Cal2Context.CreateInstance(false);
        }

        /// <summary>
        /// 得到所有用户组数据
        /// </summary>
        public static ObservableCollection<UserGroup> GetData()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Each group comes with its authorities and users. These Includes also put the
                // referenced authorities into ModuleAuthorities.Local, which is the set
                // AddStationUserGroup picks from.
                context.UserGroups
                        .Include(t => t.ModuleAuthorities)
                        .Include(t => t.Users)
                        .OrderByDescending(t => t.UpdateDate).Load();
                ObservableCollection<UserGroup> result = context.UserGroups.Local;
                // Station groups are merged after sorting, so any that are newly appended sit at
                // the end whatever their UpdateDate.
                AddStationUserGroup(context, result);
                // Runs after the merge so the station groups' built-in resource keys are localized
                // too.
                SetResources(result);
                return result;
            }
        }

        /// <summary>
        /// 根据GroupID删除用户组(物理删除)
        /// </summary>
        /// <param name="groupID">用户组ID</param>
        /// <returns>成功或失败</returns>
        public static bool Delete(string groupID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // This is a physical delete: the row is removed, not flagged. The group's
                // authorities and users are loaded with it, so those relationships are tracked by
                // the context when the group is removed.
                UserGroup userGroup = context.UserGroups
                                                .Include(t => t.ModuleAuthorities)
                                                .Include(t => t.Users)
                                                .FirstOrDefault(t => t.NewGroupID.Equals(groupID));
                // An unknown ID returns false and nothing is saved.
                if (userGroup == null) return false;
                context.UserGroups.Remove(userGroup);
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 得到树型列表显示的权限列表
        /// </summary>
        public ObservableCollection<ModuleAuthority> GetModuleAuthorityData()
        {
            // Loads every authority with both navigation sides, so each node's
            // ChildModuleAuthorities is filled from the same tracked set and the tree can be
            // walked from its roots.
            var query = context.ModuleAuthorities
                                .Include(t => t.ChildModuleAuthorities)
                                .Include(t => t.ParentModuleAuthority);
            query.Load();
            ObservableCollection<ModuleAuthority> topModuleAuthorities = new ObservableCollection<ModuleAuthority>();
            foreach (ModuleAuthority item in context.ModuleAuthorities.Local)
            {
                // Roots are nodes whose ParentID is -1. Of these, AuthorityTopID,
                // AdministratorAuthorityID and disabled roots are left out, and each kept root has
                // its disabled descendants pruned.
                if (item.ParentID == -1 && item.AuthorityID != AuthorityTopID && item.AuthorityID != AdministratorAuthorityID && item.IsEnable == true)
                {
                    // Pruning edits the child collections of entities tracked by this instance's
                    // context, so later calls on the same instance see the pruned tree.
                    RemoveDisabledAuthority(item);
                    topModuleAuthorities.Add(item);
                }
            }
            return topModuleAuthorities;
        }

        /// <summary>
        /// 移除禁用的权限
        /// </summary>
        private void RemoveDisabledAuthority(ModuleAuthority authority)
        {
            // A null node or a node with no children ends the recursion.
            if (authority == null || authority.ChildModuleAuthorities == null || authority.ChildModuleAuthorities.Count == 0)
            {
                return;
            }
            // Disabled children are copied to a list first, so ChildModuleAuthorities is not
            // changed while the Where query still reads it. A removed child takes its whole
            // subtree with it, because the recursion below only visits the children that remain.
            List<ModuleAuthority> authorityList = authority.ChildModuleAuthorities.Where(t => t.IsEnable == false).ToList();
            if (authorityList != null && authorityList.Count() > 0)
            {
                foreach (ModuleAuthority item in authorityList)
                {
                    authority.ChildModuleAuthorities.Remove(item);
                }
            }
            foreach (ModuleAuthority child in authority.ChildModuleAuthorities)
            {
                RemoveDisabledAuthority(child);
            }
        }

        /// <summary>
        /// 获取单个用户组数据
        /// </summary>
        /// <param name="groupID">用户组ID</param>
        public UserGroup GetUserGroupData(string groupID)
        {
            // Loads only the row or rows with this ID. The Includes also bring that group's
            // authorities into ModuleAuthorities.Local for CreateUserGroup below.
            context.UserGroups.Where(t => t.NewGroupID == groupID)
                       .Include(t => t.ModuleAuthorities)
                       .Include(t => t.Users)
                       .Load();
            // Local can also hold groups loaded by earlier calls on this instance, so the lookup
            // filters by ID again rather than taking the first entry.
            UserGroup ug = context.UserGroups.Local == null ? null : context.UserGroups.Local.FirstOrDefault(t => t.NewGroupID == groupID);
            if (ug == null)
            {
                // With no stored row, a station ID yields its built-in definition and any other ID
                // yields null. Its authorities come only from ModuleAuthorities.Local, that is,
                // from what this instance has already loaded, such as the full set after
                // GetModuleAuthorityData.
                UserGroup newGroup = CreateUserGroup(groupID, context.ModuleAuthorities.Local);
                if (newGroup != null)
                {
                    SetResources(new List<UserGroup>() { newGroup });
                    return newGroup;
                }
                else
                {
                    return null;
                }
                
            }
            else
            {
                // For a station ID, the stored group keeps its identity and user links but takes
                // the built-in names, resource keys and authorities.
                UserGroup newGroup = CreateUserGroup(ug.NewGroupID, context.ModuleAuthorities.Local);
                if (newGroup != null)
                {
                    ug.GroupName = newGroup.GroupName;
                    ug.Description = newGroup.Description;
                    ug.ResxGroupName = newGroup.ResxGroupName;
                    ug.ResxDescription = newGroup.ResxDescription;
                    ug.ModuleAuthorities = newGroup.ModuleAuthorities;
                }
                // Localizes every group tracked by this context, not just the one returned.
                SetResources(context.UserGroups.Local);
                return ug;
            }
        }

        /// <summary>
        /// 保存用户组数据
        /// </summary>
        public bool Save(UserGroup userGroup, ICollection<ModuleAuthority> moduleAuthorityList)
        {
            //得到带孩子不带父亲的模块权限数组
            ICollection<ModuleAuthority> arrModuleAuthority = new List<ModuleAuthority>();
            // The checked nodes are collected depth-first before the group's current authorities
            // are cleared below.
            GetAllModuleAuthority(moduleAuthorityList, ref arrModuleAuthority);
            //给用户组添加模块权限对象
            userGroup.ModuleAuthorities.Clear();//可能在编辑情况下，先去掉之前的模块权限对象
            foreach (ModuleAuthority item in arrModuleAuthority)
            {
                if (item.AuthorityID != AuthorityTopID) userGroup.ModuleAuthorities.Add(item);
            }
            // An empty NewGroupID means a new group: it gets a Cal2Guid ID and is added. Otherwise
            // the shared context updates the row with that ID.
            if (string.IsNullOrEmpty(userGroup.NewGroupID))
            {
                userGroup.NewGroupID = Cal2Guid.NewGuid();
                context.UserGroups.Add(userGroup);
            }
            else
                context.Update(userGroup.NewGroupID, userGroup);

            // Returns true only if SaveChanges reports at least one written entry.
            return context.SaveChanges() > 0;

        }

        /// <summary>
        /// 得到所有被选中的节点及其被选中的子节点
        /// </summary>
        public void GetAllModuleAuthority(ICollection<ModuleAuthority> moduleAuthorityList, ref ICollection<ModuleAuthority> ModuleAuthorityList)
        {
            // Walks depth-first, and an unchecked node is skipped together with its whole subtree,
            // even when some descendants are checked. Example: a checked root R has children A
            // (checked) and B (unchecked, with a checked child C); the walk adds R, then A, and
            // never adds B or C. The AuthorityTopID node is skipped the same way.
            foreach (ModuleAuthority moduleAuthority in moduleAuthorityList)
            {
                if (!moduleAuthority.IsChecked || moduleAuthority.AuthorityID == AuthorityTopID)
                {
                    continue;
                }
                ModuleAuthorityList.Add(moduleAuthority);
                GetAllModuleAuthority(moduleAuthority.ChildModuleAuthorities, ref ModuleAuthorityList);
            }
        }

        /// <summary>
        /// Replaces GroupName and Description in place with the localized text for ResxGroupName
        /// and ResxDescription. A null or empty lookup keeps the current value, and a null list is
        /// ignored.
        /// </summary>
        public static void SetResources(ICollection<UserGroup> userGroupList)
        {
            if (userGroupList == null) return;
            foreach (UserGroup g in userGroupList)
            {
                string name = LanguageHelper.Instance.GetString(g.ResxGroupName);
                if (!string.IsNullOrEmpty(name))
                    g.GroupName = name;

                string description = LanguageHelper.Instance.GetString(g.ResxDescription);
                if (!string.IsNullOrEmpty(description))
                    g.Description = description;
            }
        }

        /// <summary>
        /// Builds an unsaved system group for one of the three station IDs, with a default Chinese
        /// name and description that SetResources can replace through the resource keys. Any other
        /// ID yields null.
        /// </summary>
        internal static UserGroup CreateUserGroup(string newGroupID, ICollection<ModuleAuthority> allModuleAuthorities)
        {
            UserGroup userGroup = new UserGroup()
            {
                GroupName = "",
                Description = "",
                IsDelete = false,
                IsEnable = true,
                CreateDate = new System.DateTime(2023, 12, 1, 9, 0, 0),
                UpdateDate = new System.DateTime(2023, 12, 1, 9, 0, 0),
                CreateUser = "admin",
                IsSystemGroup = true,
                ResxGroupName = "",
                ResxDescription = "",
                NewGroupID=newGroupID
            };

            if (newGroupID == operatorStationUserGroupID)
            {
                userGroup.GroupName = "操作员（工位模式）";
                userGroup.Description = "具有被检仪表检校权限、仪表管理权限，工位模式适用";
                userGroup.ResxDescription = "LANG_USERGROUPS_DESC_OPERATORS_STATION";
                userGroup.ResxGroupName="LANG_USERGROUPS_NAME_OPERATORS_STATION";
                // Authorities are picked from the passed collection by whether their ID is in the
                // station's array. An ID with no matching entity in the collection is simply
                // absent, so the result depends on what the caller has loaded.
                userGroup.ModuleAuthorities = allModuleAuthorities
                    .Where(t => operatorStationAuthorities.Contains(t.AuthorityID))
                    .ToList();
            }
            else if (newGroupID == auditorStationUserGroupID)
            {
                userGroup.GroupName = "核验员（工位模式）";
                userGroup.Description = "除了具有操作员的权限外，还具有核验相关的权限，工位模式适用";
                userGroup.ResxDescription = "LANG_USERGROUPS_DESC_AUDITORS_STATION";
                userGroup.ResxGroupName = "LANG_USERGROUPS_NAME_AUDITORS_STATION";
                userGroup.ModuleAuthorities = allModuleAuthorities
                    .Where(t => auditorStationAuthorities.Contains(t.AuthorityID))
                    .ToList();
            }
            else if (newGroupID == approverStationUserGroupID)
            {
                userGroup.GroupName = "批准人（工位模式）";
                userGroup.Description = "除了具有操作员的权限外，还具有批准相关的权限，工位模式适用";
                userGroup.ResxDescription = "LANG_USERGROUPS_DESC_APPROVERS_STATION";
                userGroup.ResxGroupName = "LANG_USERGROUPS_NAME_APPROVER_STATION";
                userGroup.ModuleAuthorities = allModuleAuthorities
                    .Where(t => approverStationAuthorities.Contains(t.AuthorityID))
                    .ToList();
            }
            else
            {
                userGroup = null;
            }
            return userGroup;
        }

        /// <summary>
        /// Authority IDs granted to each station group, matched against
        /// ModuleAuthority.AuthorityID. Only Contains reads them, so their order does not matter.
        /// </summary>
        private static long[] operatorStationAuthorities = new long[] {
            10L, 20L, 30L, 80L, 900L, 100L,
            2010L, 2030L, 2040L, 2050L, 2060L, 2070L,
            3010L, 3020L, 3030L, 3040L, 3070L, 3090L, 3100L, 3110L, 3120L, 3130L,
            8020L, 90001L
        };

        private static long[] auditorStationAuthorities = new long[] {
            10L, 20L, 30L, 80L, 900L, 100L,
            2010L, 2030L, 2040L, 2050L, 2060L,
            3010L, 3020L, 3030L, 3040L, 3050L, 3070L, 3080L, 3090L, 3100L, 3110L, 3120L, 3130L,
            8020L, 90002L
        };

        private static long[] approverStationAuthorities = new long[] {
            10L, 20L, 30L, 40L, 80L, 900L, 100L,
            2010L, 2030L, 2040L, 2050L, 2060L,
            3010L, 3020L, 3030L, 3040L, 3070L, 3080L, 3090L, 3100L, 3110L, 3120L, 3130L,
            4010L, 4020L, 4030L, 4050L, 4070L, 4080L, 4110L, 4120L, 4130L, 4140L,
            8020L, 90003L
        };

        /// <summary>
        /// For each station group, appends the built-in definition when result has no group with
        /// that ID. Otherwise it overwrites the stored group's names, resource keys and
        /// authorities, and keeps its identity, users and other fields.
        /// </summary>
        internal static void AddStationUserGroup(Cal2Context ctx,ObservableCollection<UserGroup> result)
        {
            // Uses whatever authorities the context already tracks. In GetData these are only the
            // ones included with the loaded groups, so a freshly appended station group gets only
            // authorities that some stored group also references.
            ObservableCollection<ModuleAuthority> allModuleAuthorities = ctx.ModuleAuthorities.Local;
            UserGroup operatorStationUserGroup = CreateUserGroup(operatorStationUserGroupID, allModuleAuthorities);
            if (operatorStationUserGroup != null)
            {
                UserGroup existUserGroup = result.FirstOrDefault(t => t.NewGroupID == operatorStationUserGroupID);
                //存在用户组定义则使用
                if (existUserGroup == null)
                {
                    result.Add(operatorStationUserGroup);
                }
                else
                {
                    existUserGroup.GroupName = operatorStationUserGroup.GroupName;
                    existUserGroup.Description = operatorStationUserGroup.Description;
                    existUserGroup.ResxGroupName = operatorStationUserGroup.ResxGroupName;
                    existUserGroup.ResxDescription = operatorStationUserGroup.ResxDescription;
                    existUserGroup.ModuleAuthorities = operatorStationUserGroup.ModuleAuthorities;
                }
            }

            UserGroup auditorStationUserGroup = CreateUserGroup(auditorStationUserGroupID, allModuleAuthorities);
            if (auditorStationUserGroup != null)
            {
                UserGroup existUserGroup = result.FirstOrDefault(t => t.NewGroupID == auditorStationUserGroupID);
                //存在用户组定义则使用
                if (existUserGroup == null)
                {
                    result.Add(auditorStationUserGroup);
                }
                else
                {
                    existUserGroup.GroupName = auditorStationUserGroup.GroupName;
                    existUserGroup.Description = auditorStationUserGroup.Description;
                    existUserGroup.ResxGroupName = auditorStationUserGroup.ResxGroupName;
                    existUserGroup.ResxDescription = auditorStationUserGroup.ResxDescription;
                    existUserGroup.ModuleAuthorities = auditorStationUserGroup.ModuleAuthorities;
                }
            }

            // The approver station group is added only when the product's Company is not Telveria.
            if (ACalProductInfo.Company != CompanyName.GALDERO)
            {
                // The approver group is built only when the ACalProductInfo.Company check above
                // passes. When it fails, no approver group is appended, and a stored group with ID
                // 1400 keeps its own values.
                UserGroup approverStationUserGroup = CreateUserGroup(approverStationUserGroupID, allModuleAuthorities);
                if (approverStationUserGroup != null)
                {
                    UserGroup existUserGroup = result.FirstOrDefault(t => t.NewGroupID == approverStationUserGroupID);
                    //存在用户组定义则使用
                    if (existUserGroup == null)
                    {
                        result.Add(approverStationUserGroup);
                    }
                    else
                    {
                        existUserGroup.GroupName = approverStationUserGroup.GroupName;
                        existUserGroup.Description = approverStationUserGroup.Description;
                        existUserGroup.ResxGroupName = approverStationUserGroup.ResxGroupName;
                        existUserGroup.ResxDescription = approverStationUserGroup.ResxDescription;
                        existUserGroup.ModuleAuthorities = approverStationUserGroup.ModuleAuthorities;
                    }
                }
            }
        }
    }
}
