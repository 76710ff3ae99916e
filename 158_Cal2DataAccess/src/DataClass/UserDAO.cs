/*
 * Reads and writes User records through Cal2Context and keeps a static, process-wide
 * AllUserBaseInfos collection of users, keyed by NewUserID. Static methods each open and dispose a
 * short-lived context. Instance methods share one context, created in the constructor and released
 * by Dispose, so the entities they return stay tracked by it. Reads pass their results through
 * SetResources, which fills an empty FullName from localized resources and merges the users into
 * AllUserBaseInfos. Deletion is soft: IsDelete is set, and queries keep only rows where IsDelete
 * != true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.Core;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Common;
using System.Data.Entity;

namespace Cal2.DataAccess.DataClass
{
    public class UserDAO : IDisposable
    {
        /// <summary>
        /// Owned by this instance; every instance method uses it, so they need a UserDAO that has
        /// not been disposed.
        /// </summary>
        private Cal2Context context;

        #region 属性
        /// <summary>
        /// Stays null until UpdateAllUserBaseInfos first runs, so the getter can return null.
        /// </summary>
        private static ObservableCollection<User> _AllUserBaseInfos;
        public static ObservableCollection<User> AllUserBaseInfos
        {
            get
            {
                return _AllUserBaseInfos;
            }
        }
        #endregion

        #region 静态方法
        /// <summary>
        /// Each user replaces any entry with the same NewUserID by removal and re-adding, so an
        /// updated user moves to the end; for example [A, B] merged with [A'] becomes [B, A']. Null
        /// users are skipped.
        /// </summary>
        public static void UpdateAllUserBaseInfos(IEnumerable<User> users)
        {
            if (_AllUserBaseInfos == null)
            {
                _AllUserBaseInfos = new ObservableCollection<User>();
            }

            foreach (var user in users)
            {
                if (user == null) continue;

                var item = _AllUserBaseInfos.FirstOrDefault(u => u != null && user != null && u.NewUserID == user.NewUserID);
                if (item != null)
                {
                    _AllUserBaseInfos.Remove(item);
                }

                _AllUserBaseInfos.Add(user);
            }
        }

        /// <summary>
        /// Returns the Local collection of a context that is disposed on return, so later changes
        /// to these users are not saved through it.
        /// </summary>
        public static ObservableCollection<User> GetAllUserBaseInfo()
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                context.Users.Where(t => t.IsDelete != true).OrderByDescending(t => t.UpdateDate).Load();
                SetResources(context.Users.Local);
                return context.Users.Local;
            }
        }

        /// <summary>
        /// Same as GetAllUserBaseInfo, but only users with IsEnable == true.
        /// </summary>
        public static ObservableCollection<User> GetAllEnableUserBaseInfo()
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                context.Users.Where(t => t.IsDelete != true && t.IsEnable == true).OrderByDescending(t => t.UpdateDate).Load();
                SetResources(context.Users.Local);
                return context.Users.Local;
            }
        }

        /// <summary>
        /// Same filter as GetAllUserBaseInfo, but also loads each user's UserGroups.
        /// </summary>
        public static ObservableCollection<User> GetData()
        {
            using (var context = Cal2Context.CreateInstance(false))
            {
                context.Users.Include(t => t.UserGroups).Where(t => t.IsDelete != true).OrderByDescending(t => t.UpdateDate).Load();
                SetResources(context.Users.Local);
                return context.Users.Local;
            }
        }

        /// <summary>
        /// Returns false when no user has this ID. Otherwise it sets IsDelete and returns true only
        /// if SaveChanges wrote at least one row. AllUserBaseInfos is not touched.
        /// </summary>
        public static bool Delete(string userID)
        {
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                var user = ctx.Users.FirstOrDefault(t => t.NewUserID.Equals(userID));
                if (user == null) return false;

                user.IsDelete = true;
                ctx.Update(user.NewUserID, user);

                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Stores the password exactly as passed in and stamps UpdateDate with local time.
        /// </summary>
        public static bool UpdatePassword(string userID, string password)
        {
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                var user = ctx.Users.FirstOrDefault(t => t.NewUserID.Equals(userID));
                if (user == null) return false;

                user.Password = password;
                user.UpdateDate = DateTime.Now;

                ctx.Update(user.NewUserID, user);

                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Leaves UpdateDate unchanged, so a login does not reorder the lists sorted by UpdateDate.
        /// </summary>
        public static bool UpdateLatestLoginTime(string userID, DateTime date)
        {
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                var user = ctx.Users.FirstOrDefault(t => t.NewUserID.Equals(userID));
                if (user == null) return false;

                user.LatestLoginTime = date;

                ctx.Update(user.NewUserID, user);

                return ctx.SaveChanges() > 0;
            }
        }
        #endregion

        public UserDAO()
        {
            context = Cal2Context.CreateInstance(false);
        }

        /// <summary>
        /// Soft-deleted users are ignored, so a name held only by a deleted user is reported as
        /// free.
        /// </summary>
        public static bool IsExist(string userName)
        {
            using (var ctx = Cal2Context.CreateInstance(false))
            {
                var user = ctx.Users.Where(t => t.IsDelete != true).Where(t => t.UserName.Equals(userName)).FirstOrDefault();
                return user != null;
            }
        }

        /// <summary>
        /// Replaces the user's group memberships with the given list, then inserts the user with a
        /// new GUID or updates the existing one. Before saving, a FullName equal to its localized
        /// resource text is blanked, so the translation is stored as empty; SetResources fills it
        /// back in after the save.
        /// </summary>
        public bool AddUserGroup(User user, ICollection<UserGroup> userGroupList)
        {
            user.UserGroups.Clear();
            foreach (var g in userGroupList)
            {
                user.UserGroups.Add(g);
            }

            if (user.IsNew)
            {
                user.NewUserID = Cal2Guid.NewGuid();
                context.Users.Add(user);
            }
            else
            {
                if (!string.IsNullOrEmpty(user.ResxFullName))
                {
                    string value = LanguageHelper.Instance.GetString(user.ResxFullName);
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (value == user.FullName)
                        {
                            user.FullName = string.Empty;
                        }
                    }
                }

                context.Update(user.NewUserID, user);
            }

            #region 多语言
            // Gives the same blanking to every system user this context tracks, so their
            // translated names are not written back either.
            var systemUsers = context.Users.Local.Where(t => t.IsSystemUser == true);
            foreach (var u in systemUsers)
            {
                if (!string.IsNullOrEmpty(u.ResxFullName))
                {
                    string value = LanguageHelper.Instance.GetString(u.ResxFullName);
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (value == u.FullName)
                        {
                            u.FullName = string.Empty;
                        }
                    }
                }
            }
            #endregion   

            // After the save, the tracked users get their localized names back and are handed to
            // UserHelper.Initialize. The method returns true only if rows were written.
            var result = context.SaveChanges();

            SetResources(context.Users.Local);
            UserHelper.Initialize(context.Users.Local);

            return result > 0;
        }

        /// <summary>
        /// Same insert-or-update as AddUserGroup, but leaves groups and localized names as they
        /// are.
        /// </summary>
        public bool UpdateUser(User user)
        {
            if (user.IsNew)
            {
                user.NewUserID = Cal2Guid.NewGuid();
                context.Users.Add(user);
            }
            else
            {
                context.Update(user.NewUserID, user);
            }

            return context.SaveChanges() > 0;
        }

        public DomainModel.User GetUserByID(string userID)
        {
            //加载用户
            User user = context.Users.Include(t => t.UserGroups).Where(t => t.NewUserID.Equals(userID) && t.IsDelete != true).FirstOrDefault();
            // Returns the query result itself, so other users tracked by this context are not
            // returned in its place.
            SetResources(context.Users.Local);
            // Returns null when the ID is missing or soft-deleted; otherwise the user's groups are
            // localized first.
            if (user != null)
            {
                UserGroupDAO.SetResources(user.UserGroups);
                return user;
            }
            else
                return null;
        }

        /// <summary>
        /// Loads every user group with its ModuleAuthorities first, so that
        /// context.ModuleAuthorities.Local holds the authorities that CreateUserGroup draws on
        /// below.
        /// </summary>
        public DomainModel.User GetUser(string userName)
        {
            //加载用户组
            context.UserGroups.Include(t => t.ModuleAuthorities).Load();

            //加载用户
            User user = context.Users.Include(t => t.UserGroups).Where(t => t.UserName.Equals(userName) && t.IsDelete != true).FirstOrDefault();
            if (user == null) return null;

            List<DomainModel.User> userList = new List<User>() { user };
            SetResources(userList);
            // userList always holds exactly the found user here, so this branch runs whenever a
            // user was found.
            if (userList != null && userList.Count > 0)
            {
                // Uses the found user, whatever other users the context already tracks.
                User u = user;
                foreach (var ug in u.UserGroups)
                {
                    // Each group gets its names, descriptions, resource keys and authorities from
                    // the group that CreateUserGroup builds; a group for which it returns null
                    // keeps its loaded values.
                    UserGroup userGroup = UserGroupDAO.CreateUserGroup(ug.NewGroupID, context.ModuleAuthorities.Local);
                    if (userGroup != null)
                    {
                        ug.GroupName = userGroup.GroupName;
                        ug.Description = userGroup.Description;
                        ug.ResxGroupName = userGroup.ResxGroupName;
                        ug.ResxDescription = userGroup.ResxDescription;
                        ug.ModuleAuthorities = userGroup.ModuleAuthorities;
                    }
                }
                UserGroupDAO.SetResources(u.UserGroups);

                return u;
            }
            else
                return null;
        }

        /// <summary>
        /// Loads all groups with their authorities and users into the shared context. The tracked
        /// Local collection is passed to AddStationUserGroup and then returned, so edits to it can
        /// be saved by this instance.
        /// </summary>
        public ObservableCollection<UserGroup> GetUserGroupData()
        {
            //加载地方的用户组
            context.UserGroups.Include(t => t.ModuleAuthorities).Include(t => t.Users).Load();
            var result = context.UserGroups.Local;

            UserGroupDAO.AddStationUserGroup(context, result);

            UserGroupDAO.SetResources(result);

            return result;
        }

        /// <summary>
        /// FullName is filled from the ResxFullName resource text only when FullName is empty and
        /// the text is not, so a stored name always wins. The list is then merged into
        /// AllUserBaseInfos.
        /// </summary>
        public static void SetResources(ICollection<User> userList)
        {
            if (userList == null) return;

            foreach (var user in userList)
            {
                string value = LanguageHelper.Instance.GetString(user.ResxFullName);
                if (!string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(user.FullName))
                    {
                        user.FullName = value;
                    }
                }
            }

            UpdateAllUserBaseInfos(userList);
        }

        #region IDisposable
        /// <summary>
        /// Releases the shared context; instance methods need a new UserDAO after this.
        /// </summary>
        public void Dispose()
        {
            if (context != null)
                context.Dispose();
        }
        #endregion
    }

}
