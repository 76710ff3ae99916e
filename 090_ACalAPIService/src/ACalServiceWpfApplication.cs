/*
 * Wraps the current user for the WPF module framework. UserInfo is assigned from outside, and the
 * user-name, login-time and ID properties and the permission checks all read from it, returning
 * null, an empty string or false while it is unset. InitialAppResources clears the merged resource
 * dictionaries and sets the culture from the client culture file; AppServiceHelper calls it right
 * after construction so that localized strings resolve. The message mediator is resolved from the
 * service locator on first access and then reused.
 */
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Windows;

namespace ACalAPIService
{
    public class ACalServiceWpfApplication : Application, IApp
    {
        private IMessageMediator _MessageMediator;

        public void InitialAppResources()
        {
            this.Resources.MergedDictionaries.Clear();

            LanguageHelper.Instance.SetCulture(Cal2FileSystem.Instance.ClientUserCultureFile);
        }
        public string LoginUser
        {
            get
            {
                return this.UserInfo?.UserName;
            }
        }

        public string UserLatestLoginTime
        {
            get
            {
                return this.UserInfo?.LatestLoginTimeStr;
            }
        }

        public string NewUserID
        {
            get
            {
                // Unlike LoginUser and UserLatestLoginTime, this returns an empty string instead
                // of null when no user is set.
                if (this.UserInfo == null) return "";
                else return this.UserInfo?.NewUserID;
            }
        }

        public Cal2.DomainModel.User UserInfo { get; set; }

        /// <summary>
        /// Scans every module authority of every user group and returns true at the first match.
        /// The comparison upper-cases both sides, so "auth_x" matches a tag "AUTH_X".
        /// </summary>
        public bool HasAuthority(string name)
        {
            if (this.UserInfo?.UserGroups == null) return false;
            foreach (var iterUserGroup in this.UserInfo?.UserGroups)
            {
                foreach (var iterAuthority in iterUserGroup.ModuleAuthorities)
                {
                    if (iterAuthority.AuthorityTag.ToUpper().Equals(name.ToUpper()))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Most module IDs map to a tag by prefixing "Auth_", so "Module_Foo" is checked as
        /// "Auth_Module_Foo". The user-device module is checked against a different tag. Modules
        /// that product info forbids are denied before any authority lookup.
        /// </summary>
        public bool CanAccessModule(string moduleID)
        {
            // 模塊訪問權限號和模塊 ID 不一致（但不是重要的模塊項：如 User Management、User Registration、Password Change）
            if (moduleID.Equals("Module_SystemProfiles_UserDevice"))
            {
                return this.HasAuthority("Auth_MODULE_LABPROFILES_LABSOLUTIONS");
            }
            // 授權功能項
            else if (ACalProductInfo.IsForbidLoadingModuleOfACalStandalone(moduleID))
                return false;
            else
                return this.HasAuthority("Auth_" + moduleID);
        }

        public IMessageMediator Messager
        {
            get
            {
                // Resolved once and cached in the field, so later reads return the same instance.
                if (this._MessageMediator == null) this._MessageMediator = Cal2.Core.Services.ServiceLocator.Instance.Resolve<Cal2.Core.Interfaces.IMessageMediator>();
                return this._MessageMediator;
            }
        }
    }
}
