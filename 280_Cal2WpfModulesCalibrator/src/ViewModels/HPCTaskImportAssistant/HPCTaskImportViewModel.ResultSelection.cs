/*
 * Lets the user switch an HPC task import between two views of read results, pick which results to
 * import, and start the device and task imports. ModeSwitch moves each read task's results between
 * one merged ResultList and the split FoundResultList (MASTER) and LeftResultList (SLAVE). It then
 * flips SelectedTaskType.SettingMode, so the next call goes the other way. The three select
 * handlers toggle IsSelected on the chosen entry, and the found and left handlers also clear the
 * other entries of their list. Import hands each DUT to ImportDUT, which converts its instrument
 * and saves it.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System.Data;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.Calibrator.Views;
using Cal2.Wpf.Modules.Calibrator.ViewModels;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.DataAccess;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Modules.LabDevices;
using Selbera.Comm.Devices;
using Selbera.Comm.Common;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel :TaskImportBaseViewModel
    {
        /// <summary>
        /// Only tasks with IsHaveReadTask are changed, but the branch taken for all of them depends
        /// on the one SettingMode flag of the task type as it stands before the flip at the end.
        /// </summary>
        void ModeSwitch()
        {
            if (null != SelectedTaskType)
            {
                for (int i = 0; i < SelectedTaskType.ScanedTaskList.Count; i++)
                {
                    if (SelectedTaskType.ScanedTaskList[i].IsHaveReadTask)
                    {
                        // Merging puts found results first and left ones after them, so index
                        // FoundResultList.Count in ResultList is the first left result. Example: 2
                        // found and 3 left give found entries at 0-1 and left entries at 2-4, with
                        // index 2 holding the first left entry.
                        if (SelectedTaskType.SettingMode)
                        {
                            if (SelectedTaskType.ScanedTaskList[i].FoundResultList.Count > 0)
                            {
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].FoundResultList.Count; j++)
                                {
                                    TaskResultInfo resultitem = new TaskResultInfo();
                                    resultitem = SelectedTaskType.ScanedTaskList[i].FoundResultList[j];
                                    resultitem.IsSelected = false;
                                    SelectedTaskType.ScanedTaskList[i].ResultList.Add(resultitem);
                                }
                                // The first found result is the default selection in the merged
                                // list.
                                SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = true;
                            }
                            if (SelectedTaskType.ScanedTaskList[i].LeftResultList.Count > 0)
                            {
                                for (int j = 0; j < SelectedTaskType.ScanedTaskList[i].LeftResultList.Count; j++)
                                {
                                    TaskResultInfo resultitem = new TaskResultInfo();
                                    SelectedTaskType.ScanedTaskList[i].LeftResultList[j].IsSelected = false;
                                    resultitem = SelectedTaskType.ScanedTaskList[i].LeftResultList[j];
                                    SelectedTaskType.ScanedTaskList[i].ResultList.Add(resultitem);
                                }
                                // With no found results, the merged list starts with the first
                                // left result, and that result gets selected.
                                if (SelectedTaskType.ScanedTaskList[i].FoundResultList.Count == 0)
                                {
                                        SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = true;
                                }
                                else
                                {
                                    // If the first left result ran at the same time as the first
                                    // found one or later, the selection moves to the left result,
                                    // so a tie goes to the left result.
                                    if ((SelectedTaskType.ScanedTaskList[i].LeftResultList[0].TaskResultInstance.ExecuteDateTime >= SelectedTaskType.ScanedTaskList[i].FoundResultList[0].TaskResultInstance.ExecuteDateTime))
                                    {
                                        SelectedTaskType.ScanedTaskList[i].ResultList[0].IsSelected = false;
                                        SelectedTaskType.ScanedTaskList[i].ResultList[SelectedTaskType.ScanedTaskList[i].FoundResultList.Count].IsSelected = true;
                                    }
                                }
                            }
                            // The split lists are replaced with new empty collections, so their
                            // entries now sit only in ResultList.
                            SelectedTaskType.ScanedTaskList[i].FoundResultList = new ObservableCollection<TaskResultInfo>();
                            SelectedTaskType.ScanedTaskList[i].LeftResultList = new ObservableCollection<TaskResultInfo>();
                        }
                        else
                        {
                            // When ResultList is empty nothing is split, so the found and left
                            // lists keep whatever they already held.
                            if (SelectedTaskType.ScanedTaskList[i].ResultList.Count > 0)
                            {
                                // All flags are cleared first, so no selection from the merged
                                // view carries over into the split lists.
                                for (var j = 0; j < SelectedTaskType.ScanedTaskList[i].ResultList.Count; j++)
                                {
                                    SelectedTaskType.ScanedTaskList[i].ResultList[j].IsSelected = false;
                                }
                                for (var j = 0; j < SelectedTaskType.ScanedTaskList[i].ResultList.Count; j++)
                                {
                                    TaskResultInfo resultitem = new TaskResultInfo();
                                    resultitem = SelectedTaskType.ScanedTaskList[i].ResultList[j];
                                    // MASTER results go to the found list and SLAVE results to the
                                    // left list. A result of any other type goes to neither list
                                    // and is dropped when ResultList is replaced below. Setting
                                    // index 0 after every add leaves the first entry of each list
                                    // selected.
                                    if (SelectedTaskType.ScanedTaskList[i].ResultList[j].TaskResultInstance.ResultType
                                        == Selbera.Comm.Devices.HPCTask.TaskResultTypes.MASTER)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].FoundResultList.Add(resultitem);
                                        SelectedTaskType.ScanedTaskList[i].FoundResultList[0].IsSelected = true;
                                    }
                                    if (SelectedTaskType.ScanedTaskList[i].ResultList[j].TaskResultInstance.ResultType
                                        == Selbera.Comm.Devices.HPCTask.TaskResultTypes.SLAVE)
                                    {
                                        SelectedTaskType.ScanedTaskList[i].LeftResultList.Add(resultitem);
                                        SelectedTaskType.ScanedTaskList[i].LeftResultList[0].IsSelected = true;
                                    }
                                }
                                SelectedTaskType.ScanedTaskList[i].ResultList = new ObservableCollection<TaskResultInfo>();
                            }
                        }
                    }
                }
                // The flag is flipped after the loop, so every task of the type is switched in the
                // same direction.
                SelectedTaskType.SettingMode = !SelectedTaskType.SettingMode;
            }
        }
        /// <summary>
        /// Toggles the chosen found result and clears every other entry in the task's found list,
        /// so a second click on the same entry leaves the list with no entry selected.
        /// </summary>
        void FoundResultSelect()
        {
                if (null != MySelectedTask)
                {
                    if (null != SelectedFoundResult)
                    {
                        SelectedFoundResult.IsSelected = !SelectedFoundResult.IsSelected;
                        foreach (var tmpresult in MySelectedTask.FoundResultList)
                        {
                            if(tmpresult != SelectedFoundResult)
                            {
                                 tmpresult.IsSelected = false;
                            }
                        }
                    }
                }
        }
        /// <summary>
        /// Uses the same toggle rule as FoundResultSelect, applied to the left list.
        /// </summary>
        void LeftResultSelect()
        {
            if (null != MySelectedTask )
            {
                if (null != SelectedLeftResult )
                {
                    SelectedLeftResult.IsSelected = !SelectedLeftResult.IsSelected;
                    foreach (var tmpresult in MySelectedTask.LeftResultList)
                    {
                        if(tmpresult != SelectedLeftResult)
                        {
                            tmpresult.IsSelected = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Unlike the split lists, the merged list only toggles the chosen entry, so several
        /// results can be selected at once.
        /// </summary>
        void ResultSelect()
        {
            if (null != MySelectedTask)
            {
                if (null != SelectedResult)
                {
                    SelectedResult.IsSelected = !SelectedResult.IsSelected;
                }
            }
        }
        void Import()
        {
            // Each DUT reaches ImportDUT through ImportDutInfo. Cast throws InvalidCastException
            // when enumeration reaches an entry that is not HPCDutData.
            ImportDutInfo(DutList.Cast<HPCDutData>(), ImportDUT);
        }
        /// <summary>
        /// Any exception from ImportTask is logged and clears IsImportTask, as no import is then
        /// running; otherwise the import thread clears it when it ends.
        /// </summary>
        void ImportTaskComd()
        {
            bool imported = false;
            try
            {
                try
                {
                    ImportTask();
                    imported = true;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            finally
            {
                if (!imported)
                    IsImportTask = false;
            }
        }

        /// <summary>
        /// Returns true only when the instrument converts to a UUT and Save reports success. A
        /// missing instrument is logged together with the device name and gives false.
        /// </summary>
        bool ImportDUT(HPCDutData dut)
        {
            if (dut.DIInstrument == null)
            {
                Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":"
                    + string.Format("Get {0} failed!", dut.DeviceName)));

                return false;
            }

            bool updateMode;
            // The conversion sets updateMode, which is passed unchanged to Save. A null UUT gives
            // false without saving.
            var uut = DIInstrumentToUUT(dut.DIInstrument, out updateMode);
            if (uut != null)
                return Cal2.DataAccess.DataClass.UUTDAO.Save(uut, updateMode);
            
            return false;
        }
    }
}
