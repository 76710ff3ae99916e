/*
 * Exports or prints uncertainty evaluation records through a configuration dialog and an
 * export-progress view model. Both single-record entry points lead into
 * ExportUncertaintyRecord(list, type). That method shows the configuration dialog, checks Office
 * components when PDF is chosen, and then runs the export either directly or inside a progress
 * dialog. Printing also requires an installed printer and Excel with PDF support.
 */
namespace Cal2.Wpf.Business
{
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.Uncertainty;
    using Cal2.DomainModel.Uncertainty.EvaluationDatas;
    using Cal2.Wpf.Business.ViewModels;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Cal2.Core.Extensions;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using Cal2.Wpf.Business.Enums;
    using Cal2.Core.Services;
    using Cal2.Windows;

    /// <summary>
    /// UncertaintyRecordHelper
    /// </summary>
    public class UncertaintyRecordHelper
    {
        /// <summary>
        /// Export uncertainty evaluation record
        /// </summary>
        /// <param name="record">uncertainty evaluation record</param>
        public static void ExportUncertaintyRecord(UncertaintyEvaluationRecord record)
        {
            // On success the confirmation shows record.RecordFilePath, read after the export. When
            // configured, the shell then opens that path if it exists as a file or folder.
            if (ExportUncertaintyRecord(new List<UncertaintyEvaluationRecord> { record }, ExcelOperationType.Export))
            {
                var fileName = record.RecordFilePath;
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                sb.AppendLine(fileName);
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                     sb.ToString()); ;

                if (GlobalParam.Instance.IsOpenCertificateAfterExport)
                    if (System.IO.File.Exists(fileName) || System.IO.Directory.Exists(fileName))
                        Process.Start(fileName);
            }
        }

        /// <summary>
        /// Print uncertainty evaluation record
        /// </summary>
        /// <param name="record">uncertainty evaluation record</param>
        public static void PrintUncertaintyRecord(UncertaintyEvaluationRecord record)
        {
            PrintUncertaintyRecordWithConfigTemplate(new List<UncertaintyEvaluationRecord> { record });
        }

        /// <summary>
        /// Print uncertainty evaluation record
        /// </summary>
        /// <param name="urList">uncertainty evaluation records</param>
        public static void PrintUncertaintyRecordWithConfigTemplate(IEnumerable<UncertaintyEvaluationRecord> urList)
        {
            //Check printer
            if (!Util.OfficeHelper.IsPrinterInstalled())
            {

                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_NOPRINTERINSTALLED");
                return;

            }

            // These checks run before the configuration dialog appears; the bool returned by the
            // print run is not used here.
            if (!OfficeHelper.CheckOfficeComponents(true, true))
                return;

            ExportUncertaintyRecord(urList, ExcelOperationType.Print);

            return;
        }

        /// <summary>
        /// Export uncertainty evaluation record
        /// </summary>
        /// <param name="urList">uncertainty evaluation records</param>
        public static bool ExportUncertaintyRecord(IEnumerable<UncertaintyEvaluationRecord> urList, ExcelOperationType operationType)
        {
            // Returns true only when the dialog is confirmed and at least one record was written;
            // a cancelled dialog returns false.
            IUIVisualizer _uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            var exportVm = UncertaintyExportConifgViewModel.ShowDialog(_uiVisualizer, null, operationType, urList);
            if (exportVm.DialogResult)
            {
                if (exportVm.SelectedExportFormat.ID == SaveFormatType.PDF.ID)
                {
                    if (!OfficeHelper.CheckOfficeComponents(true, true))
                    {
                        return false;
                    }
                }


                ExportProgressViewModel epVm = new ExportProgressViewModel(exportVm);

                // One record, or any backup, runs on the calling thread with no progress window.
                // Several records run inside the modal progress dialog, which the WPF dispatcher
                // opens on the UI thread. That case succeeds only if the dialog returns true and
                // at least one record was written.
                if (urList.Count() == 1 || operationType == ExcelOperationType.Backup)
                {
                    epVm.ExportUncertaintyRecord();
                    return epVm.BackupSuccessCount > 0;
                }
                else
                {
                    bool? result = null;

                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_ExportProgressView", epVm);
                        }));
                    return result != null && result.Value && epVm.BackupSuccessCount > 0;
                }
            }

            return false;
        }
    }
}
