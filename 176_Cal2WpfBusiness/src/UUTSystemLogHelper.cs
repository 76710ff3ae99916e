/*
 * Writes an operation entry to the system log for one or more units under test, but only when
 * GlobalParam enables system logging. The public AddSystemLog overloads wrap single items in a
 * list and project each UUT or UUTView to its factory number and distinct type name.
 * SaveUUTOperationLog formats those with localized labels, takes module and page names from
 * ModuleManager's current module, and stores the entry through SystemLogDAO.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Core.Extensions;

namespace Cal2.Wpf.Business
{
    public class UUTSystemLogHelper
    {
        /// <summary>
        /// Builds and stores one SystemLog. With a parent module, the module name comes from the
        /// parent and the page name from the current module; without one, the module is the current
        /// module and the page is the joined instrument types. Example: factory numbers F1 and F2
        /// give "  [F1]  [F2]", and types A and B give "A  B". An empty input leaves its text part
        /// empty. Returns AddLog's result.
        /// </summary>
        private static bool SaveUUTOperationLog(
            IEnumerable<String> factoryNums,
            IEnumerable<String> instrumentTypes,
            String operationTypeResxName)
        {

            StringBuilder tempFactoryNums = new StringBuilder();
            factoryNums.ForEach(t => tempFactoryNums.Append("  [" + t + "]"));

            var tempInstrumentTypes = String.Join("  ", instrumentTypes)??"";


            ModuleInfo module = null;
            ModuleInfo pModule;
            ModuleManager moduleMgr = ModuleManager.Instance;

            module = moduleMgr.GetModuleInfo(moduleMgr.CurrentModuleID, out pModule);

            string strModuleName;
            string strPageName;
            if (pModule != null)
            {

                strModuleName = LanguageHelper.Instance.GetString(pModule.ModuleID);
                strPageName = LanguageHelper.Instance.GetString(module?.ModuleID);
            }
            else
            {
                strModuleName = LanguageHelper.Instance.GetString(module?.ModuleID);
                strPageName = tempInstrumentTypes.Trim();
            }

            String factoryText = String.Empty;
            String instrumentTypeText = String.Empty;
            if (tempFactoryNums.Length > 0)
            {
                factoryText = String.Format("{0}:{1},    ", LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"), tempFactoryNums);
            }
            if (!String.IsNullOrEmpty(tempInstrumentTypes))
            {
                instrumentTypeText = LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_INSTRUMENTTYPE") + ":  " + tempInstrumentTypes;
            }

            string operationTypeText = LanguageHelper.Instance.GetString(operationTypeResxName);

            SystemLog log = SystemLog.CreateLog(
                    strModuleName,
                    strPageName,
                    operationTypeText,
                    factoryText,
                    instrumentTypeText);

            SystemLogDAO logDao = new SystemLogDAO();
            return logDao.AddLog(log);

        }

        public static bool AddSystemLog(Cal2.DomainModel.UUT uUT, string operationTypeResxName)
        {
            return AddSystemLog(new List<Cal2.DomainModel.UUT>() { uUT }, operationTypeResxName);
        }

        public static bool AddSystemLog(IEnumerable<Cal2.DomainModel.UUT> uUTs, string operationTypeResxName)
        {
            // Returns false without logging when recording is off or the collection is null. The
            // projections are lazy and run inside SaveUUTOperationLog. Each UUT needs a UUTTypeID
            // value, because .Value on a null id throws InvalidOperationException.
            if (GlobalParam.Instance.IsRecordSystemLog && uUTs != null)
            {
                return SaveUUTOperationLog(
                   uUTs.Select(t => t.FactoryNo),
                   uUTs.Select(t => Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(t.UUTTypeID.Value).Name).Distinct(),
                    operationTypeResxName);
            }
            else return false;

        }

        public static bool AddSystemLog(Cal2.DomainModel.UUTView uUTView, string operationTypeResxName)
        {
            return AddSystemLog(new List<Cal2.DomainModel.UUTView>() { uUTView }, operationTypeResxName);
        }

        public static bool AddSystemLog(IEnumerable<Cal2.DomainModel.UUTView> uUTViews, string operationTypeResxName)
        {
            if (GlobalParam.Instance.IsRecordSystemLog && uUTViews != null)
            {
                return SaveUUTOperationLog(
                   uUTViews.Select(t => t.FactoryNo),
                   uUTViews.Select(t => Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(t.UUTTypeID.Value).Name).Distinct(),
                    operationTypeResxName);
            }
            else return false;

        }
    }
}
