/*
 * Runs a helper executable with one argument, waits for it to exit, and shows a localized error
 * box if it cannot start or exits with -1. The box is dispatched to the WPF UI thread when an
 * application exists, otherwise shown on the caller's thread.
 */
using System;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using System.Windows.Threading;

namespace Cal2.Wpf.Business.Helper
{
    public class RegistryFixHelper
    {
        public static void Fix()
        {
            var exitCode = -1;
            var process = new System.Diagnostics.Process();

            try
            {
                process.StartInfo = new System.Diagnostics.ProcessStartInfo("Cal2.Wpf.Business.UAC.exe", "FIPS");
                process.Start();
                process.WaitForExit();
                exitCode = process.ExitCode;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
                exitCode = -1;
            }

            // Only -1 counts as failure; any other exit code is silent.
            if (exitCode == -1)
            {
                Action action = () => { ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MESSAGE_FIPSMETHOD")); };
                
                if (Application.Current != null) Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action);
                else action();
            }
        }
    }
}
