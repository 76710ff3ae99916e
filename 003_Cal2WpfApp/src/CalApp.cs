/*
 * Sets up the WPF application's look and exposes the logged-in user's identity and permissions to
 * the rest of the program. InitialAppResources rebuilds the merged resource dictionaries: shared
 * Metro styles, a fixed accent and base theme, the app's own styles, and fonts chosen by the
 * current culture. It then applies the BaseLight theme and Blue accent through ThemeManager. The
 * user members all read UserInfo, which must be assigned after login; only NewUserID tolerates it
 * being null. CanAccessModule maps module IDs onto authority tags that HasAuthority looks up
 * across the user's groups.
 */
using Cal2.Core.Interfaces;
using Cal2.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Metro;
using Cal2.DomainModel;

namespace Cal2.Wpf.App
{
    public class CalApp:Application,IApp
    {
        private AppTheme currentTheme;
        private global::Cal2.Metro.Accent currentAccent;
        private IMessageMediator _MessageMediator;

        public void InitialAppResources()
        {

            // Clearing first lets a repeated call rebuild the list instead of stacking duplicate
            // dictionaries.
            Resources.MergedDictionaries.Clear();

           
            //current culture
            LanguageHelper.Instance.SetCulture();

            #region Themes
            //Merge language and theme
            var uriListToLoad = new List<Uri>();

            //metro and base theme
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Controls.xaml"));
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Colors.xaml"));

            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Accents/Blue.xaml"));
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Accents/BaseLight.xaml"));
            


            //private resources
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2;component/Styles/LeftTab.xaml"));
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2;component/Styles/ButtonStyle.xaml"));
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2;component/Styles/SysButtonStyle.xaml"));
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2;component/Styles/MenuItemStyle.xaml"));
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2;component/Styles/ButtonResource.xaml")); 
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2;component/Styles/TabControlStyle.xaml"));
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2;component/Styles/BrushStyle.xaml"));

            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2.Metro.Resources;component/Icons.xaml"));
            uriListToLoad.Add(new Uri("pack://application:,,,/Cal2;component/Controls/DraggableDataGridResourse.xaml"));

             //language
            if (LanguageHelper.Instance.CurrentCulture == "zh-CHS")
            {
                uriListToLoad.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Fonts(zh-CHS).xaml"));

            }
            else
            {
                uriListToLoad.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Fonts.xaml"));
            }

            // Dictionaries are merged in list order, and WPF searches merged dictionaries from
            // last to first, so on a duplicate key a later entry, such as the font file, wins.
            for (int i = 0; i < uriListToLoad.Count; i++)
            {
                ResourceDictionary resourceDictionaryToLoad = new ResourceDictionary();
                resourceDictionaryToLoad.Source = uriListToLoad[i];
                Resources.MergedDictionaries.Add(resourceDictionaryToLoad);
            } 
          

            // First throws if ThemeManager has no theme or accent with that name.
            currentTheme = ThemeManager.AppThemes.First(x => x.Name == "BaseLight");
            currentAccent = ThemeManager.Accents.First(x => x.Name == "Blue");
            ThemeManager.ChangeAppStyle(System.Windows.Application.Current, currentAccent, currentTheme); 
            #endregion
        }

        public string LoginUser
        {
            get
            {
               // Unlike NewUserID, this reads UserInfo without a null check, so UserInfo must
               // already be set.
               return UserInfo.UserName;
            }
        }

        public string UserLatestLoginTime
        {
            get
            {
                return UserInfo.LatestLoginTimeStr;
            }
        }

        /// <summary>
        /// 获取刚登录的用户ID
        /// </summary>
        public string NewUserID
        {
            get
            {
                //called before loging.
                if (UserInfo == null)
                    return "";
                return UserInfo.NewUserID; 
            }
        }

        public User UserInfo
        {
            get;set;
        }

        /// <summary>
        /// 判断当前用户是否拥有指定权限
        /// </summary>
        /// <param name="name">权限标签</param>
        /// <returns>若有权限，返回true；否则返回false</returns>
        public bool HasAuthority(string name)
        {
            // Returns on the first tag that matches across all groups, comparing both sides
            // upper-cased so case is ignored. Returns false when the user has no groups or no tag
            // matches.
            foreach (UserGroup usergroup in UserInfo.UserGroups)
            {
                foreach (ModuleAuthority auth in usergroup.ModuleAuthorities)
                {
                    if (auth.AuthorityTag.ToUpper().Equals(name.ToUpper()))
                        return true;
                }
            }
            return false;
        }

        public bool CanAccessModule(string moduleID)
        {
            // Module IDs here are compared case-sensitively, though HasAuthority ignores case. For
            // example, "Module_Reports" is checked as the tag "Auth_Module_Reports".
            if (moduleID.Equals("Module_SystemProfiles_UserDevice"))
            {
                return HasAuthority("Auth_MODULE_LABPROFILES_LABSOLUTIONS");
            }
            else if (moduleID.Equals("Module_Class_Uncertainty"))
            {
                return false;
            }
            else
            {
                // This remap happens before the standalone check, so "MODULE_DUTMODELMANAGEMENT"
                // is judged exactly like "Module_Customer" and needs "Auth_Module_Customer".
                if (moduleID.Equals("MODULE_DUTMODELMANAGEMENT"))
                {
                    moduleID = "Module_Customer";
                }
                if (ACalProductInfo.IsForbidLoadingModuleOfACalStandalone(moduleID))
                    return false;
                return HasAuthority("Auth_" + moduleID);
            }
        }

        public IMessageMediator Messager
        {
            get
            {
                // The mediator is resolved on first access and cached. If Resolve returns null,
                // the next access tries again.
                if (_MessageMediator == null)
                    _MessageMediator = ServiceLocator.Instance.Resolve<IMessageMediator>();
                return _MessageMediator;
            }
        }
          
        
    }
}
