/*
 * Rebinds each calibration point of every test item to the task-level test solution and reference
 * sensors, and reports whether the reference sensors cover every point's temperature. For each
 * test item the extended info is refreshed first. Then each point's choice lists are rebuilt from
 * tsDicts and tSensorDicts, which map each candidate to the temperatures it covers. A test
 * solution that is not offered only leaves the point's selection empty, while a reference sensor
 * that is not offered fails the check and adds a localized message naming the point.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DataAccess;
using Cal2.Util;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Converters;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Views;
using Cal2Chart;
using MimeZo.Dto;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// 3·1   新建温度计量任务
    /// </summary>
    public partial class NewTemperatureCalTaskViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        private bool CheckTempCalItemCalPointTs()
        {
            var result = true;
            var info = new StringBuilder();
            foreach (var testItemVM in this.TestItemViewModels)
            {
                // A fresh task is filled from the view model's current values on each pass, so
                // non-hysteresis items get extended info that matches the current form state.
                TemperatureCalTask ptemp = new TemperatureCalTask();
                this.GetValueToCalTask(ptemp);
                if (testItemVM.TestItem.Type == TemperatureCalibrationItemType.Hysteresis)
                {
                    // Hysteresis items take their data from the task they belong to instead of the
                    // freshly filled one, and the cast requires that parent to be a
                    // TemperatureCalTask.
                    TemperatureCalTask csytask = (TemperatureCalTask)testItemVM.TestItem.ParentTask;
                    testItemVM.UpdateHystersisTestItem(csytask);
                }
                else
                {
                    testItemVM.UpdateExtendInfo(ptemp);
                }
                testItemVM.CalPointList.ForAll(tcpInfo =>
                {
                    // The selection is reset before matching, so a point keeps no stale solution
                    // when the task has none or when the task's solution is not offered for this
                    // point.
                    tcpInfo.EnabledTaskTestSolution = false;
                    tcpInfo.SelectedTestSolution = null;
                    if (SelectedTestSolution != null)
                    {
                        tcpInfo.AvailableTestSolutionList = new ObservableCollection<NewTestSolution>();
                        foreach (var item in tsDicts)
                        {
                            // A solution is offered when its temperature set is null or empty or
                            // holds this point's temperature, and homologous-point and
                            // thermal-simulation items accept every solution regardless of
                            // temperature.
                            if (item.Value == null || item.Value.IsEmpty() || item.Value.Contains(tcpInfo.BindingCalPointTemperature)
                                || testItemVM.TestItem.Type == TemperatureCalibrationItemType.HomologousPoint
                                || testItemVM.TestItem.Type == TemperatureCalibrationItemType.ThermalSimulation)
                            {
                                tcpInfo.AvailableTestSolutionList.Add(item.Key);
                            }
                        }
                        if (tcpInfo.AvailableTestSolutionList != null)
                        {
                            // The task-level solution is matched by ID. If it is missing from the
                            // point's list, the point stays without a solution and the check still
                            // passes.
                            var selItem = tcpInfo.AvailableTestSolutionList.FirstOrDefault(t => t.ID == SelectedTestSolution.ID);
                            if (selItem != null)
                            {
                                tcpInfo.SelectedTestSolution = selItem;
                                tcpInfo.TestSolutionID = SelectedTestSolution.ID;
                                tcpInfo.EnabledTaskTestSolution = true;
                            }
                        }
                    }
                    tcpInfo.EnabledTaskReference = true;
                    tcpInfo.Reference = null;
                    tcpInfo.Reference2 = null;
                    if (Reference != null)
                    {
                        tcpInfo.AvailableTemperatureSensorList = new ObservableCollection<LabDevice>();
                        foreach (var item in tSensorDicts)
                        {
                            // Unlike solutions, a sensor with a null temperature set is never
                            // offered, and neither is one whose set lacks this point's
                            // temperature.
                            if (item.Value != null && item.Value.Contains(tcpInfo.BindingCalPointTemperature))
                            {
                                tcpInfo.AvailableTemperatureSensorList.Add(item.Key);
                            }
                        }
                        // Example: if the reference sensor's set lists 100 but not -40, a -40
                        // point finds no match, fails the check and gets a message with index 1
                        // and its set point joined to its unit.
                        var selItem = tcpInfo.AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == Reference.DeviceID);
                        if (selItem != null)
                        {
                            tcpInfo.Reference = selItem;
                            // Reference2 of the point is cleared beforehand, so when the task has
                            // no second reference, or it is not found, the point holds none.
                            if (Reference2 != null)
                            {
                                var selItem2 = tcpInfo.AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == Reference2.DeviceID);
                                if (selItem2 != null)
                                {
                                    tcpInfo.Reference2 = selItem2;
                                    tcpInfo.EnabledTaskReference = true;
                                }
                                else
                                {
                                    result = false;
                                    // Index 2 marks the second reference in the message, and the
                                    // first reference stays selected on the point.
                                    info.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_REFRANGEISINVALID"), 2, tcpInfo.BindingSetPoint + tcpInfo.Unit));
                                }
                            }
                            else
                            {
                                tcpInfo.EnabledTaskReference = true;
                            }
                        }
                        else
                        {
                            result = false;
                            info.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_REFRANGEISINVALID"), 1, tcpInfo.BindingSetPoint + tcpInfo.Unit));
                        }
                    }
                    // The lambda returns true for every point, and failures are recorded only
                    // through result and info.
                    return true;
                });
            }
            if (info != null)
            {
                if (!result)
                {
                    // On failure a general closing line follows the per-point lines, and on
                    // success the builder is emptied. Only result leaves the method.
                    info.AppendLine(LanguageHelper.Instance.GetString("LANG_Cal2_TCommon_TestItemRangeIsInvalid"));
                }
                else
                {
                    info.Clear();
                }
            }
            return result;
        }
    }
}
