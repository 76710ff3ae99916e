/*
 * Sends a caught exception to the application logger, to a localized error box, or to both. The
 * three HandleException overloads differ only in which of those two steps they run, and every
 * overload returns early on a null exception. The box takes its title and text from the
 * exception's type. Any type it does not recognize gets a generic title with the exception's own
 * message. As extension methods, they let a catch block write ex.HandleException().
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data.Entity.Core;
using Cal2.Wpf.ModuleBase;
using System.Data.Entity.Core.Objects;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase
{
    public static class ExceptionHelper
    {
        public static void HandleException(this Exception exception)
        {
            // A null exception returns here, so nothing is logged and no box appears.
            if (exception == null)
                return;

            Cal2Logger.Instance.Exception(exception);

            ShowExceptionMessageBox(exception);
        }

        /// <summary>
        /// This overload always logs, and the flag only decides whether the user also sees the box.
        /// </summary>
        public static void HandleException(this Exception exception, bool isShowMessageBox)
        {
            if (exception == null)
                return;

            Cal2Logger.Instance.Exception(exception);

            if (isShowMessageBox)
                ShowExceptionMessageBox(exception);
        }

        /// <summary>
        /// With both flags false, the call does nothing at all.
        /// </summary>
        public static void HandleException(this Exception exception, bool isShowMessageBox, bool isSaveLog)
        {
            if (exception == null)
                return;

            if (isSaveLog)
                Cal2Logger.Instance.Exception(exception);

            if (isShowMessageBox)
                ShowExceptionMessageBox(exception);
        }

        /// <summary>
        /// The messages of the exception and of each inner exception, outermost first, with the
        /// innermost one's stack trace (the user plug-in's <see cref="Cal2.UserPlugin.SearchUUTHelper.GetInnerExceptionMessage"/>);
        /// an empty text for a null exception.
        /// </summary>
        public static string GetExceptionMessages(Exception exception)
        {
            return Cal2.UserPlugin.SearchUUTHelper.GetInnerExceptionMessage(exception);
        }

        /// <summary>
        /// The log level of a caught exception: Error (Off for a null exception, which is ignored
        /// as in <see cref="HandleException(Exception)"/>).
        /// </summary>
        public static NLog.LogLevel GetExceptionLevel(Exception exception)
        {
            return exception == null ? NLog.LogLevel.Off : NLog.LogLevel.Error;
        }

        private static void ShowExceptionMessageBox(Exception exception)
        {
            // Dispatcher.Invoke is synchronous, so this method returns only after the delegate
            // that shows the box has returned.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
            {
                // The order of these tests matters. EntityCommandExecutionException derives from
                // EntityException, so it must be tested before EntityException, or it would get
                // the connection message instead of the database-error one. SqlException,
                // EntityException and ProviderIncompatibleException all share the same connection
                // title and text.
                if (exception is SqlException)
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_DATABASECONNECTIONABNORMAL"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_CHECKNETWORKORCONTRACTSERVERADMINISTRATOR"));
                else if (exception is EntityCommandExecutionException)
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_DATABASEERROR"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_DATABASEERRORCONTRACTSOFTWAREVENDOR"));
                else if (exception is EntityException)
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_DATABASECONNECTIONABNORMAL"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_CHECKNETWORKORCONTRACTSERVERADMINISTRATOR"));
                else if (exception is ProviderIncompatibleException)
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_DATABASECONNECTIONABNORMAL"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_CHECKNETWORKORCONTRACTSERVERADMINISTRATOR"));
                else
                    ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_UNKNOWNERROR"), exception.Message);
            }));
        }
    }
}
