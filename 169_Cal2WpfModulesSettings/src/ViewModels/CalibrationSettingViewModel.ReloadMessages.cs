/*
 * Two handlers show localized message boxes reporting the outcome of a reload. Both use the same
 * information title and call style, and differ only in the message key they look up.
 */
using System.Text;
using System.Windows;
using Cal2.DataAccess;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.Settings.Views;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        /// <summary>
        /// Both strings are resolved through the shared language helper at display time, so the
        /// text follows the current language.
        /// </summary>
        private void ReloadSuccessfulEvent()
        {
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RELOADSUCCESSFUL"));
        }

        /// <summary>
        /// Mirrors the success handler and also uses the information box; only the message key
        /// differs.
        /// </summary>
        private void ReloadFailedEvent()
        {
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RELOADFAILED"));
        }
    }
}
