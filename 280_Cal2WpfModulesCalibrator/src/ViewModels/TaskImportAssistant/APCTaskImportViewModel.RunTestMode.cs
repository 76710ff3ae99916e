/*
 * Adds two public test-mode entry points for scanned tasks to the import view model; both bodies
 * are empty, so calls return without effect.
 */
using System.ComponentModel.Composition;
using Selbera.Domain;
using Cal2.Core;
using Cal2.Util;
using Cal2.DataAccess;
using System.Data.Entity;

using Cal2.MetrologyBase;

using Cal2.Device.Base;
using Cal2.Metro.Controls;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        public void RunTestMode(ScanedTask scanedTask)
        {
        }
        /// <summary>
        /// Passing by ref lets assignments here replace the caller's variable; the empty body
        /// leaves it as passed.
        /// </summary>
        public void RunTestMode2(ref ScanedTask scanedTask)
        {
        }
    }
}
