/*
 * Reads the module layout from an XML configuration file into a two-level tree of ModuleInfo
 * entries, caches it in one shared instance, and builds the view for a chosen module.
 * LoadModuleConfigs fills the cache and GetModuleInfo looks entries up in it. CreateModuleView
 * then builds a classification view for a module with sub-modules, or creates a leaf view by
 * reflection from its TypeName, returning an ErrorMsgControl when construction throws. The
 * ShowView overloads open views through an IUIVisualizer and keep CurrentModuleActivatedViewKey
 * pointing at the view being shown.
 */
using Cal2.Dongles.Client.Interfaces;
using Cal2.Metro.Controls.Dialogs;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Cal2.Wpf.ModuleBase
{
    public class ModuleManager
    {
        static ModuleManager _Instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static ModuleManager Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new ModuleManager();
                return _Instance;
            }
        }

        /// <summary>
        /// Cache in file order; only the returned copies are sorted. The copies share the same
        /// ModuleInfo objects, so changing an entry taken from a returned list changes the cache.
        /// </summary>
        List<ModuleInfo> moduleClassList;

        public System.Windows.Window MainWindow { get; set; }

        /// <summary>
        /// Returns a sorted copy of the cached list once it holds any module; an empty load is not cached and the
        /// file is read again on the next call.
        /// </summary>
        public List<ModuleInfo> LoadModuleConfigs()
        {
            if (moduleClassList != null && moduleClassList.Count > 0)
                return moduleClassList.OrderBy(ml => ml.ModuleIndex).ToList();
            // The cache is emptied before the file is read; if loading or parsing throws, it stays
            // empty and the next call reads the file again.
            moduleClassList = new List<ModuleInfo>();
            XmlDocument xmlDoc = new XmlDocument();
            //根据开机类型选择开机软件模块配置文件
            if (ACalProductInfo.SoftwareVersion == WelteNixwareVersion.PENetFramework40NoDongle)
                xmlDoc.Load(Cal2FileSystem.Instance.XCalModuleConfigFile);
            else
                xmlDoc.Load(Cal2FileSystem.Instance.ModuleConfigFile);
            // The absolute path takes ModuleInfo elements directly under a ModuleDefinition
            // element; nested ones are read below through a relative path, so only two levels are
            // loaded.
            XmlNodeList xmlNodeList = xmlDoc.SelectNodes("//ModuleDefinition/ModuleInfo");

            foreach (XmlNode node in xmlNodeList)
            {
                int enable = XmlHelper.GetAttributeIntValue(node, "Enable");
                // A disabled top-level entry is skipped together with all of its sub-modules.
                if (enable <= 0)
                    continue;
                ModuleInfo moduleInfo = new ModuleInfo();
                moduleInfo.ModuleID = XmlHelper.GetAttributeStringValue(node, "ModuleID");
                moduleInfo.ModuleName = XmlHelper.GetAttributeStringValue(node, "ModuleName");
                // A non-empty localized string keyed by ModuleID replaces the ModuleName
                // attribute.
                string moduleName = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(moduleInfo.ModuleID);
                if (!String.IsNullOrEmpty(moduleName))
                    moduleInfo.ModuleName = moduleName;
                moduleInfo.ModuleIndex = XmlHelper.GetAttributeIntValue(node, "ModuleIndex");
                moduleInfo.ModuleImageKey = XmlHelper.GetAttributeStringValue(node, "ModuleImageIndex");
                // Always true here, since entries whose Enable is not above zero were skipped.
                moduleInfo.Enable = (XmlHelper.GetAttributeIntValue(node, "Enable") > 0);
                moduleInfo.ModuleTag = XmlHelper.GetAttributeStringValue(node, "ModuleTag");
                moduleInfo.TypeName = XmlHelper.GetAttributeStringValue(node, "TypeName");
                moduleInfo.ViewHeight = XmlHelper.GetAttributeStringValue(node, "ViewHeight");
                moduleInfo.SubModuleList = new List<ModuleInfo>();
                XmlNodeList subNodeList = node.SelectNodes("ModuleInfo");
                foreach (XmlNode subNode in subNodeList)
                {
                    int subEnable = XmlHelper.GetAttributeIntValue(subNode, "Enable");
                    if (subEnable <= 0)
                        continue;
                    ModuleInfo subModuleInfo = new ModuleInfo();
                    subModuleInfo.ModuleID = XmlHelper.GetAttributeStringValue(subNode, "ModuleID");
                    subModuleInfo.ModuleName = XmlHelper.GetAttributeStringValue(subNode, "ModuleName");
                    string subModuleName = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(subModuleInfo.ModuleID);
                    if (!String.IsNullOrEmpty(subModuleName))
                        subModuleInfo.ModuleName = subModuleName;
                    subModuleInfo.ModuleIndex = XmlHelper.GetAttributeIntValue(subNode, "ModuleIndex");
                    subModuleInfo.ModuleImageKey = XmlHelper.GetAttributeStringValue(subNode, "ModuleImageIndex");
                    subModuleInfo.Enable = (XmlHelper.GetAttributeIntValue(subNode, "Enable") > 0);
                    subModuleInfo.ModuleTag = XmlHelper.GetAttributeStringValue(subNode, "ModuleTag");
                    subModuleInfo.TypeName = XmlHelper.GetAttributeStringValue(subNode, "TypeName");
                    subModuleInfo.ViewHeight = XmlHelper.GetAttributeStringValue(subNode, "ViewHeight");
                    moduleInfo.SubModuleList.Add(subModuleInfo);
                }
                // OrderBy is stable, so sub-modules with equal ModuleIndex keep file order;
                // indexes 3, 1, 1 come out as 1, 1, 3 with the two 1s in their original order.
                moduleInfo.SubModuleList = moduleInfo.SubModuleList.OrderBy(m => m.ModuleIndex).ToList();
                moduleClassList.Add(moduleInfo);
            }
            return moduleClassList.OrderBy(ml => ml.ModuleIndex).ToList();
        }

        public ModuleInfo GetModuleInfo(string moduleID)
        {
            // Called only to fill the cache. The search then runs over the unsorted cache,
            // checking each top-level module before its own sub-modules, so with a repeated
            // ModuleID the first in file order wins.
            LoadModuleConfigs();

            foreach (ModuleInfo mInfo in moduleClassList)
            {
                if (mInfo.ModuleID == moduleID)
                    return mInfo;
                else
                {
                    var sub = mInfo.SubModuleList.Where(mi => mi.ModuleID == moduleID);
                    if (sub.Count() > 0)
                        return sub.First();
                }
            }
            return null;
        }

        /// <summary>
        /// parentModule stays null when the match is a top-level module or nothing matches, and is
        /// the containing top-level module when a sub-module matches.
        /// </summary>
        public ModuleInfo GetModuleInfo(string moduleID, out ModuleInfo parentModule)
        {
            LoadModuleConfigs();
            parentModule = null;

            foreach (ModuleInfo mInfo in moduleClassList)
            {
                if (mInfo.ModuleID == moduleID)
                    return mInfo;
                else
                {
                    var sub = mInfo.SubModuleList.Where(mi => mi.ModuleID == moduleID);
                    if (sub.Count() > 0)
                    {
                        parentModule = mInfo;
                        return sub.First();
                    }
                }
            }
            return null;
        }

        public ModuleViewBase CreateModuleView(IApp app, ModuleInfo moduleInfo)
        {
            // A module with a null or empty SubModuleList is treated as a leaf.
            if (moduleInfo.SubModuleList == null || moduleInfo.SubModuleList.Count == 0)
            {
                return CreateSingleModuleView(app, moduleInfo);
            }
            else
            {
                return CreateClassModuleView(app, moduleInfo);
            }
        }

        private ModuleViewBase CreateClassModuleView(IApp app, ModuleInfo moduleInfo)
        {
            try
            {
                // Any exception from building the classification view or its sub-modules becomes
                // an error view; this path does not log it.
                UcClassificationModuleView classView = new UcClassificationModuleView(app, moduleInfo);
                classView.InitSubModule();
                return classView;
            }
            catch (Exception ex)
            {
                return CreateErrorView(ex);
            }
        }

        internal ModuleViewBase CreateSingleModuleView(IApp app, ModuleInfo moduleInfo)
        {
            try
            {
                Cal2Logger.Instance.Debug(moduleInfo.TypeName);
                // Type.GetType needs an assembly-qualified name unless the type lives in the
                // calling assembly or mscorlib; when it returns null, CreateInstance throws and
                // the catch below returns an error view.
                Type type = Type.GetType(moduleInfo.TypeName);
                Cal2Logger.Instance.Debug(type != null ? moduleInfo.TypeName + "!=null" : moduleInfo.TypeName + "=null");
                // A type that is not a ModuleViewBase yields null through as, which is reported as
                // NoFoundModuleException.
                ModuleViewBase view = Activator.CreateInstance(type) as ModuleViewBase;
                // A missing DataContext is only logged, and creation goes on.
                if (view != null && view.DataContext == null)
                {
                    Cal2Logger.Instance.Debug("DataContext is null ,delay");
                }
                if (view == null)
                {
                    throw new NoFoundModuleException(moduleInfo.TypeName);
                }
                Cal2Logger.Instance.Debug("view is not empty.");
                view.Initialize(app, moduleInfo);
                return view;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return CreateErrorView(ex);
            }
        }

        private ModuleViewBase CreateErrorView(Exception ex)
        {
            ErrorMsgControl errorMsgControl = new ErrorMsgControl();
            // Only one level is unwrapped: a TargetInvocationException from CreateInstance shows
            // the constructor's own exception, but deeper inner exceptions are not reached.
            if (ex.InnerException == null)
                errorMsgControl.ErrorMsg = ex;
            else
                errorMsgControl.ErrorMsg = ex.InnerException;
            return errorMsgControl;
        }

        public string CurrentModuleID { get; set; }
        /// <summary>
        /// Set to a view's key while it is shown; the dialog overloads put the previous key back
        /// when they return.
        /// </summary>
        public string CurrentModuleActivatedViewKey { get; set; }

        /// <summary>
        /// Modal show from the view that is active now; the active key is set back to it when the
        /// dialog closes.
        /// </summary>
        public bool? ShowView(IUIVisualizer _uiVisualizer, string viewKey, object viewModel)
        {
            return ShowView(_uiVisualizer, viewKey, viewModel, CurrentModuleActivatedViewKey);
        }

        public bool? ShowView(IUIVisualizer _uiVisualizer, string viewKey, object viewModel, string parentViewKey)
        {
            try
            {
                // The finally block restores parentViewKey even when ShowDialog throws. An
                // exception is logged and returned as false, the same value a rejected dialog
                // gives.
                CurrentModuleActivatedViewKey = viewKey;
                bool? result = _uiVisualizer.ShowDialog(viewKey, viewModel);
                return result;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            finally
            {
                CurrentModuleActivatedViewKey = parentViewKey;
            }
        }

        public void ShowView(IUIVisualizer _uiVisualizer, string viewKey, object viewModel, object owner)
        {
            try
            {
                // The key is not restored afterwards, so it stays at viewKey until another
                // ShowView call changes it; exceptions are logged and dropped.
                CurrentModuleActivatedViewKey = viewKey;
                _uiVisualizer.Show(viewKey, viewModel, owner, null);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
            }
        }

        public bool? ShowView(IUIVisualizer _uiVisualizer, string viewKey, object viewModel, string parentViewKey, object owner)
        {
            try
            {
                // Works like the parentViewKey overload but passes owner on to ShowDialog.
                CurrentModuleActivatedViewKey = viewKey;
                bool? result = _uiVisualizer.ShowDialog(viewKey, viewModel, owner);
                return result;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            finally
            {
                CurrentModuleActivatedViewKey = parentViewKey;
            }
        }
    }
}
