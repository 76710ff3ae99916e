/*
 * Runs the import of the selected TAU application data entries and then finishes the run. Each
 * selected entry goes through importDataFunction, and the outcome sorts it into the success list,
 * the failure list, or neither. If AlreadyExistingDataInfos holds anything afterwards, the user is
 * asked once whether to overwrite. On yes, every entry in AlreadyExistingDatas is saved again as
 * calibration records. Progress and status text are pushed to the UI through DispatcherInvoke. The
 * run ends with a summary box, optional deletion of the imported source data, a reset of the
 * progress state and closing the TAU device.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    using Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant.Data;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.Calibrator.ViewModels;
    using Cal2.Windows.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using Selbera.Comm.Data;
    using Selbera.Comm.Data.TAU;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.TAU;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.Wpf.Business.Base;

    public partial class TAUTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// The entries importApplicationData goes through; it keeps only the selected ones.
        /// </summary>
        private List<TAUApplicationDataInfo> dataList;

        /// <summary>
        /// Imports one entry for importApplicationData and tells how it went.
        /// </summary>
        private Func<TAUApplicationDataInfo, ImportResultType> importDataFunction;

        /// <summary>
        /// isEnableDelete decides whether successfully imported entries are removed from the source
        /// afterwards through DeleteTestResult. The counters importSuccessedCount and
        /// importACalRecordCount and the list importFailInfos are only added to here. Their values
        /// from before the call are carried into the final message.
        /// </summary>
        private void importApplicationData(bool isEnableDelete)
        {
            // Narrows dataList in place, so later readers of dataList see only the selected
            // entries.
            this.dataList = this.dataList.Where(t => t.IsSelected).ToList();
            List<TAUApplicationDataInfo> importSuccessInfos = new List<TAUApplicationDataInfo>();

            foreach (TAUApplicationDataInfo data in dataList)
            {
                if (false == data.IsSelected) continue;

                // BarCurrentValue counts entries as they start, so "(3/10)" means the third of ten
                // entries is being imported.
                this.BarCurrentValue++;
                this.DispatcherInvoke(new Action(() =>
                {
                    ImportShowInfo = string.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"),
                    this.BarCurrentValue.ToString(), this.BarMaxValue.ToString());
                    ImportShowDetail = string.Format(LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_APPLICATIONTYPES") + ":{0}," +
                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME") + ":{1}",
                        data.ApplicationName, data.TaskName);
                }));

                // Any result other than Success, Failed or AlreadyExisting falls through all
                // branches and is counted nowhere.
                ImportResultType result = this.importDataFunction(data);
                if (result == ImportResultType.Success)
                {
                    importSuccessInfos.Add(data);
                    importSuccessedCount++;
                }
                else if (result == ImportResultType.Failed)
                {
                    // ImportShowDetail is the text last written by the dispatched action, so the
                    // failure line names the application type and task of the current entry.
                    importFailInfos.Add(ImportShowDetail);
                }
                else if (result == ImportResultType.AlreadyExisting)
                {
                    // AlreadyExisting entries are neither successes nor failures at this point.
                    // They only count if they are overwritten below.
                    continue;
                }
            }

            if (AlreadyExistingDataInfos.Count > 0)
            {
                // Starts as No, so the overwrite branch runs only if the dispatched question
                // actually returns Yes or OK.
                MessageBoxResult overwriteOldData = MessageBoxResult.No;
                string msg = LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_DATAALREADYEXISTING");
                // Each existing-data description goes on its own line between the lead-in text and
                // the overwrite question.
                msg += "\r\n" + string.Join("\r\n", this.AlreadyExistingDataInfos) + "\r\n";
                msg += "\r\n" + LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_OVERWIRTEOLDDATA");

                this.DispatcherInvoke(new Action(() =>
                {
                    overwriteOldData = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), msg);
                }));
                if (overwriteOldData == MessageBoxResult.Yes || overwriteOldData == MessageBoxResult.OK)
                {
                    // The progress bar restarts for the overwrite pass, sized by the number of
                    // existing-data descriptions.
                    this.BarCurrentValue = 0;
                    this.BarMaxValue = this.AlreadyExistingDataInfos.Count();

                    // Each key is one import entry and each value is its list of saved data
                    // models, and each model becomes one calibration record.
                    foreach (KeyValuePair<TAUApplicationDataInfo, List<PBDataSaveModelBase>> de in AlreadyExistingDatas)
                    {
                        this.BarCurrentValue++;
                        List<PBDataSaveModelBase> oldDatas = de.Value;
                        TAUApplicationDataInfo dataInfo = de.Key;
                        this.DispatcherInvoke(new Action(() =>
                        {
                            ImportShowInfo = string.Format("{0}({1}/{2})", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"),
                                this.BarCurrentValue.ToString(), this.BarMaxValue.ToString());
                            ImportShowDetail = string.Format(LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_APPLICATIONTYPES") + ":{0}," +
                                LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_TASKNAME") + ":{1}",
                                dataInfo.ApplicationName, dataInfo.TaskName);
                        }));

                        List<string> guidList = null;

                        bool isOk = true;
                        foreach (PBDataSaveModelBase data in oldDatas)
                        {
                            // A single GUID list is built per entry, from the first
                            // PBDataSaveModel_SE met, with one GUID per set point. With three set
                            // points, three GUIDs are made and passed unchanged to every record of
                            // that entry.
                            if (data is Selbera.Comm.Data.TAU.PBDataSaveModel_SE && guidList == null)
                            {
                                guidList = new List<string>();
                                foreach (double pointValue in (data as Selbera.Comm.Data.TAU.PBDataSaveModel_SE).SetPointsValue)
                                {
                                    guidList.Add(Cal2.Core.Cal2Guid.NewGuid());
                                }
                            }
                            CalibrationRecord record = new CalibrationRecord();
                            record = this.CreateCalibrationRecord(this.labInfo, data, dataInfo, guidList);

                            // The first failed save stops this entry. Records saved before it stay
                            // saved and stay counted in importACalRecordCount.
                            if (!Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.SaveForDataCenter(record))
                            {
                                isOk = false;
                                break;
                            }

                            // Counts every record written, across all entries, for the total shown
                            // in the finish message.
                            this.importACalRecordCount++;
                        }
                        if (isOk)
                        {
                            importSuccessInfos.Add(dataInfo);
                            importSuccessedCount++;
                        }
                        else
                        {
                            // A failed overwrite is listed as a failure and is not added to
                            // importSuccessInfos, so its source data is not deleted.
                            importFailInfos.Add(ImportShowDetail);
                        }
                    }
                }
            }
            // Emptied whether or not the user chose to overwrite, so the next run starts with no
            // leftover existing data.
            this.AlreadyExistingDataInfos.Clear();
            this.AlreadyExistingDatas.Clear();

            // Any single success selects the finished branch; only when nothing counted does
            // the run report failure.
            if (importSuccessedCount > 0)
            {
                // Deletion only touches importSuccessInfos, which holds the entries that succeeded
                // on first import or on overwrite.
                if (isEnableDelete)
                {
                    this.DispatcherInvoke(new Action(() =>
                    {
                        ImportShowInfo = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_DELETESYNCTESTDATAING");
                    }));
                    this.DeleteTestResult(importSuccessInfos);
                }
                this.DispatcherInvoke(new Action(() =>
                {
                    ImportShowInfo = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFINISHED");
                }));
                this.StatusFlag = 3;
                var msg = string.Format("{0} {1} {2}\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORT_ACAL_FINISH"), importACalRecordCount, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ACAL_TASKCOUNTS"));
                // Failures are appended to the finish message only when there are some: their
                // count, then one line per failed entry.
                if (this.importFailInfos.Count > 0)
                {
                    msg += Environment.NewLine + string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_IMPORT_FAIL_INFO"), this.importFailInfos.Count);
                    msg += Environment.NewLine + string.Join(Environment.NewLine, this.importFailInfos);
                }
                this.DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), msg);
                }));
            }
            else
            {
                this.DispatcherInvoke(new Action(() =>
                {
                    ImportShowInfo = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILED");
                }));
                // The all-failed branch gives a fixed message and does not list the individual
                // failures.
                this.StatusFlag = 4;
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string msg = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                this.DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(info, msg);
                }));

            }
            // This reset runs on both branches, so the toolbar and progress bar return to idle
            // however the run ended.
            this.EnableToolbar = true;
            this.CoursorFlag = false;
            this.BarMaxValue = 0;
            this.BarCurrentValue = 0;

            // The device is closed at the very end, after any deletion through DeleteTestResult
            // has run.
            this.TAUdeviceInstance.Close();
        }
    }
}
