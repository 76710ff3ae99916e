/*
 * Edits the set points of a temperature calibration task's test items: deleting a point and
 * picking a neighbour as the new selection, reloading default points for the selected UUT or all
 * UUTs, adding and removing thermal-simulation current points, and building indicator points from
 * a glass-liquid thermometer, an auto-divide profile or an automatic range division. The
 * glass-thermometer and auto-divide paths register each new point in SetPointConfigDicts under its
 * InnerID, with the IDs of every UUT in the task. Adding or removing a UUT then edits those
 * per-point UUT lists. SetPointTextChanged reacts to an edited set point by clearing or deriving
 * switch recognition windows and tolerances, then refreshing linked test solutions, references and
 * down-trip states.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;

using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        /// <summary>
        /// Removes the selected point and its UUT configuration entry, renumbers what is left and
        /// moves the selection to a neighbouring point.
        /// </summary>
        private void DeleteTestItemSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            // Nothing to delete without an item or a selected point.
            if (testItemVM == null || testItemVM.SelectedCalPoint == null) return;

            // While the task is calibrating, deletion needs a confirming count-down question, and
            // any answer other than Yes cancels it.
            if (Task.Status == TemperatureCalTaskStatus.Calibrating)
            {
                if (ACalMessageBox.ShowQuestionWithCountDown(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MOUDLE_UUT_DELETEMESSAGE"), MessageBoxResult.None, 10) != MessageBoxResult.Yes)
                    return;
            }
            // The position is captured before removal, so the point that slides into that slot can
            // become the new selection.
            var index = testItemVM.TestItem.Points.IndexOf(testItemVM.SelectedCalPoint);
            // The configuration entry is keyed by the point's InnerID and is dropped together with
            // the point, keeping both collections in step.
            if (testItemVM.TestItem.SetPointConfigDicts.ContainsKey(testItemVM.SelectedCalPoint.InnerID))
                testItemVM.TestItem.SetPointConfigDicts.Remove(testItemVM.SelectedCalPoint.InnerID);
            testItemVM.TestItem.Points.Remove(testItemVM.SelectedCalPoint);

            // Renumbering happens before selection, so the newly selected point already shows its
            // updated sequence number.
            RefreshCalPointsSequenceNumber(testItemVM);

            if (testItemVM.TestItem.Points.Count == 0)
            {
                testItemVM.SelectedCalPoint = null;
            }
            else
            {
                // Example: with four points, deleting index 1 selects the old third point, now at
                // index 1. Deleting index 3 leaves three, so 3 is out of range, index drops to 2
                // and the new last point is selected.
                do
                {
                    if (index == 0)
                    {
                        testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[0];
                        break;
                    }
                    if (index < testItemVM.TestItem.Points.Count)
                    {
                        testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[index];
                        break;
                    }
                    index = index - 1;

                } while (index >= 0);
                // Reached only when points remain; in the None or Pending states the profile is
                // flagged as changed and the calibration parameters are recomputed.
                if (Task.Status == TemperatureCalTaskStatus.None ||
                    Task.Status == TemperatureCalTaskStatus.Pending)
                {
                    Task.CalProfile.CalSettingParmeterChanged = true;
                    UpdateCalParameter();
                }
            }
        }

        private void OpenGetDefaultPointMenu()
        {
            // Each call flips the default-point menu between open and closed.
            IsOpenGetDefaultPointMenu = !IsOpenGetDefaultPointMenu;
        }

        /// <summary>
        /// Closes the menu, wipes every point and its configuration, then rebuilds the item's
        /// profile with SelectedUUT passed in.
        /// </summary>
        private void SetSeletedUUTDefaultTestItemSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            IsOpenGetDefaultPointMenu = false;
            testItemVM.TestItem.Points.Clear();
            testItemVM.TestItem.SetPointConfigDicts.Clear();
            CreateTestItemProfile(testItemVM, SelectedUUT);
        }

        /// <summary>
        /// Same reset as for the selected UUT, but CreateTestItemProfile gets no UUT argument.
        /// </summary>
        private void SetAllUUTDefaultTestItemSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            IsOpenGetDefaultPointMenu = false;
            testItemVM.TestItem.Points.Clear();
            testItemVM.TestItem.SetPointConfigDicts.Clear();
            CreateTestItemProfile(testItemVM);
        }

        private void AddTestItemCurrentSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            // Only valid for thermal-simulation items, since TestItem is cast to
            // ThermalSimulationCalibrationItem; the new current point uses fixed initial arguments
            // in mA.
            ThermalSimulationCurrentPointInfo newSimulationPoint = new ThermalSimulationCurrentPointInfo(1440, CurrentUnit.mA, 38);
            ((ThermalSimulationCalibrationItem)testItemVM.TestItem).CurrentPoints.Add(newSimulationPoint);
            // Sequence numbers are reassigned over the whole collection; All with a lambda that
            // always returns true visits every point, so each raises its change notification.
            SequencingService.SetCollectionSequence(((ThermalSimulationCalibrationItem)testItemVM.TestItem).CurrentPoints);
            ((ThermalSimulationCalibrationItem)testItemVM.TestItem).CurrentPoints.All(point =>
            {
                point.RaiseSequenceNumberPropertyChanged();
                return true;
            });
        }

        private void DeleteTestItemCurrentSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            // The selected current point is removed only when the collection holds it; renumbering
            // and notifications run either way.
            if (((ThermalSimulationCalibrationItem)testItemVM.TestItem).CurrentPoints.Contains(((ThermalSimulationCalibrationItem)testItemVM.TestItem).SelectedCurrentCalPoint))
                ((ThermalSimulationCalibrationItem)testItemVM.TestItem).CurrentPoints.Remove(((ThermalSimulationCalibrationItem)testItemVM.TestItem).SelectedCurrentCalPoint);
            SequencingService.SetCollectionSequence(((ThermalSimulationCalibrationItem)testItemVM.TestItem).CurrentPoints);
            ((ThermalSimulationCalibrationItem)testItemVM.TestItem).CurrentPoints.All(point =>
            {
                point.RaiseSequenceNumberPropertyChanged();
                return true;
            });
        }

        private void QueryGlassLiquidThermometer()
        {
            // The dialog is filtered by the selected UUT's sub-type.
            GetDefaultGlassLiquidThermometerInfoViewModel getDefaultGlassLiquidThermometerInfoViewModel = new GetDefaultGlassLiquidThermometerInfoViewModel(SelectedUUT.SubUUTType);
            var result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_GetDefaultGlassLiquidThermometerInfoView", getDefaultGlassLiquidThermometerInfoViewModel);
            // Points are loaded only when the dialog returned true and the chosen thermometer has
            // a Number.
            if (result.HasValue && result.GetValueOrDefault() && getDefaultGlassLiquidThermometerInfoViewModel.SelectedThermometer.Number != null)
            {
                // Existing indicator points are discarded before the thermometer's points are
                // added.
                TestItemOfIndicator.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();

                // The divided points are not used here; the glass thermometer's points are loaded
                // whenever it has any.
                var CalPoints = TestItemOfIndicator.AutoDevisionIndicatorSetPoint(AutoDivideSetPointRange, NumbersOfIndicatorSetPoint, PostiveNumbersOfIndicatorSetPoint, NegativeNumbersOfIndicatorSetPoint);
                // A thermometer without calibration points leaves the indicator item with an empty
                // point list.
                if (getDefaultGlassLiquidThermometerInfoViewModel.SelectedThermometer.CalibrationPoints != null)
                {
                    foreach (double i in getDefaultGlassLiquidThermometerInfoViewModel.SelectedThermometer.CalibrationPoints)
                    {
                        // Each thermometer value becomes a point in the currently selected
                        // set-point unit, and every UUT in the task is attached to it.
                        GeneralTemperatureTaskCalPointInfo point = TestItemOfIndicator.NewPoint(i, SelectedSetPointUnit.Display);
                        TestItemOfIndicator.TestItem.Points.Add(point);
                        TestItemOfIndicator.TestItem.SetPointConfigDicts.Add(point.InnerID, Task.UUTList.Select(t => t.UUTID).ToList());
                        InitializeSetPointTestSolutionAndReferenceProfile(point);
                    }
                    if (TestItemOfIndicator.TestItem.Points.Count > 0)
                    {
                        // Points is reassigned with a copy of itself before renumbering, updating
                        // the item profile and selecting the first point.
                        TestItemOfIndicator.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(TestItemOfIndicator.TestItem.Points);
                        RefreshCalPointsSequenceNumber(TestItemOfIndicator);
                        UpdateTestItemProfile(TestItemOfIndicator);
                        TestItemOfIndicator.SelectedCalPoint = TestItemOfIndicator.TestItem.Points[0];
                    }
                }
            }
        }

        /// <summary>
        /// Loads the calibration point profiles for the selected UUT type and prepares their view
        /// models before the menu opens.
        /// </summary>
        private void OpenAutoDivideIndicatorSetPointMenu()
        {
            TestItemOfIndicator.GetCalibrationPointProfiles(SelectedUUTType.UUTTypeID);
            TestItemOfIndicator.InitPointProfileVM();
            IsOpenAutoDivideSetPointMenu = true;
            return;
        }

        /// <summary>
        /// Replaces the indicator points with those of the chosen auto-divide profile, keeping each
        /// profile point's own value and unit.
        /// </summary>
        private void SaveAutoDividRangeTools()
        {
            TestItemOfIndicator.TestItem.Points.Clear();
            foreach (CalibrationPointInfo c in TestItemOfIndicator.AutoDividePointProfile.Points)
            {
                GeneralTemperatureTaskCalPointInfo point = TestItemOfIndicator.NewPoint(c.SetPoint, c.Unit);
                TestItemOfIndicator.TestItem.Points.Add(point);
                TestItemOfIndicator.TestItem.SetPointConfigDicts.Add(point.InnerID, Task.UUTList.Select(t => t.UUTID).ToList());
                // Test solutions and reference profiles are set up per point only in advanced
                // configuration mode.
                if (IsAdvancedConfigMode)
                {
                    InitializeSetPointTestSolutionAndReferenceProfile(point);
                }
            }
            // Test-group progress is set up for every point regardless of mode.
            TestItemOfIndicator.TestItem.Points.ToList().ForEach(t => InitializeTestGroupProgress(t));

            RefreshCalPointsSequenceNumber(TestItemOfIndicator);
            // The last point is selected; LastOrDefault gives null when the profile had no points.
            TestItemOfIndicator.SelectedCalPoint = TestItemOfIndicator.TestItem.Points.LastOrDefault();
            IsOpenAutoDivideSetPointMenu = false;
        }

        /// <summary>
        /// Requires a non-null, non-empty range.
        /// </summary>
        private void ExecuteAutoDevisionIndicatorSetPoint()
        {
            if (AutoDivideSetPointRange != null && !AutoDivideSetPointRange.IsEmpty())
            {
                // The point list is replaced before dividing, so a division that returns nothing
                // leaves the item with no points.
                TestItemOfIndicator.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();

                var CalPoints = TestItemOfIndicator.AutoDevisionIndicatorSetPoint(AutoDivideSetPointRange, NumbersOfIndicatorSetPoint, PostiveNumbersOfIndicatorSetPoint, NegativeNumbersOfIndicatorSetPoint);
                if (CalPoints.Count > 0)
                {
                    foreach (GeneralTemperatureTaskCalPointInfo c in CalPoints)
                    {
                        // Only the set point value comes from each divided point; the unit is
                        // always the currently selected set-point unit.
                        GeneralTemperatureTaskCalPointInfo point = TestItemOfIndicator.NewPoint(c.SetPoint, SelectedSetPointUnit.Display);
                        TestItemOfIndicator.TestItem.Points.Add(point);
                        TestItemOfIndicator.TestItem.SetPointConfigDicts.Add(point.InnerID, Task.UUTList.Select(t => t.UUTID).ToList());
                        InitializeSetPointTestSolutionAndReferenceProfile(point);
                    }
                    if (TestItemOfIndicator.TestItem.Points.Count > 0)
                    {
                        TestItemOfIndicator.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(TestItemOfIndicator.TestItem.Points);
                        RefreshCalPointsSequenceNumber(TestItemOfIndicator);
                        UpdateTestItemProfile(TestItemOfIndicator);
                        TestItemOfIndicator.SelectedCalPoint = TestItemOfIndicator.TestItem.Points[0];
                    }
                }
            }
        }

        /// <summary>
        /// Adds a UUT to every test item; an item with no points gets a fresh profile built for
        /// that UUT.
        /// </summary>
        private void AddUUTForEachCalPoint(TemperatureUUTInfo uutInfo)
        {
            foreach (var testItemVM in TestItemViewModels)
            {
                if (testItemVM.TestItem.Points.Count == 0)
                {
                    CreateTestItemProfile(testItemVM, uutInfo);
                }
                else
                {
                    // Enabled items that have points get the UUT ID appended to each point's UUT
                    // list; disabled items are left unchanged.
                    if (testItemVM.TestItem.IsEnable)
                    {
                        foreach (var spProfile in testItemVM.TestItem.SetPointConfigDicts)
                        {
                            spProfile.Value.Add(uutInfo.UUTID);
                        }
                    }
                }
            };
            // If no test item is enabled, the selected index keeps its old value.
            var firstEnabledTestItem = TestItemViewModels.FirstOrDefault(t => t.TestItem.IsEnable);
            // The selection moves to the first enabled test item.
            if (firstEnabledTestItem != null)
                SelectedTestIndex = firstEnabledTestItem.Index;
        }

        /// <summary>
        /// Removes the UUT ID from every point list of enabled items only, so disabled items keep
        /// it.
        /// </summary>
        private void RemoveUUTForEachCalPoint(TemperatureUUTInfo uutInfo)
        {
            var list = TestItemViewModels.Where(t => t.TestItem.IsEnable).ToList();
            
            foreach (var testItemVM in list)
            {
                if (testItemVM.TestItem.IsEnable)
                {
                    foreach (var spProfile in testItemVM.TestItem.SetPointConfigDicts)
                    {
                        spProfile.Value.Remove(uutInfo.UUTID);
                    }
                }
            };
        }

        #region 事件控制
        //设定点被改变时的分发事件
        private void SetPointTextChanged(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
            // An empty temperature means no valid set point, so the solution, references and
            // candidate sensor and thermometer lists are all cleared.
            if (currCalPoint.BindingCalPointTemperature.IsEmpty())
            {
                currCalPoint.AvailableTestSolutionList = null;
                currCalPoint.SelectedTestSolution = null;
                currCalPoint.TestSolutionID = "";
                currCalPoint.EReferenceID = "";
                currCalPoint.ReferenceID = "";
                currCalPoint.AvailableTemperatureSensorList = null;
                currCalPoint.AvailableThermometerList = null;
                currCalPoint.Reference = null;
                currCalPoint.EReference = null;
                if (currCalPoint is TemperatureSwitchCalPointInfo)
                {
                    //如果是空温控门限点则搜集的值都要置空
                    TemperatureSwitchCalPointInfo currSwicthPointForHistorisis = currCalPoint as TemperatureSwitchCalPointInfo;
                    // The three variables refer to the same object, so the chained assignment
                    // nulls four recognition bounds on one switch point.
                    TemperatureSwitchCalPointInfo currSwicthPointForH = currCalPoint as TemperatureSwitchCalPointInfo;
                    TemperatureSwitchCalPointInfo currSwicthPointForL = currCalPoint as TemperatureSwitchCalPointInfo;

                    double? l = null;

                    currSwicthPointForL.LowActionRecognizationURV =  currSwicthPointForH.ActionRecognizationURV = currSwicthPointForHistorisis.LowActionRecognizationLRV = currSwicthPointForL.ActionRecognizationLRV = l;
                }
                UpdateDownTripCalibrationStates();//设定点被写成空则必须更新温控被校系统的窗体的设定点内容
            }
            else
            {
                if (currCalPoint is TemperatureSwitchCalPointInfo)
                {
                    //如果是温控门限点
                    TemperatureSwitchCalPointInfo currSwicthPoint = currCalPoint as TemperatureSwitchCalPointInfo;
                    // Example for a single-control switch: set point 25 gives a recognition window
                    // from 15 to 35, copied to both the normal and the low window.
                    if (!currSwicthPoint.IsHighAndLowControlType)//复式保持原来的逻辑
                    {
                        //设置默认搜集动作点的值
                        //默认搜集LRV=设定点-10，URV=设定点+10
                        currSwicthPoint.ActionRecognizationLRV = currSwicthPoint.LowActionRecognizationLRV = double.Parse(currSwicthPoint.BindingSetPoint) - 10;
                        currSwicthPoint.ActionRecognizationURV = currSwicthPoint.LowActionRecognizationURV =
                            double.Parse(currSwicthPoint.BindingSetPoint) + 10;
                    }
                    else    //如果是高低位控温
                    {
                        //设定高低控
                        currSwicthPoint.UpperSetPoint = double.Parse(currSwicthPoint.BindingSetPoint); //高控下限等于高控设定点
                        // For high/low control, the upper and lower set points both take the
                        // entered value.
                        currSwicthPoint.LowerSetPoint = double.Parse(currSwicthPoint.BindingSetPoint);  //低控上限等于低控设定点
                    }

                    //设置容差，以主工装为准
                    if (Task?.UUTList?.Count > 0)
                    {
                        // Tolerances come from the first UUT flagged IsCalibrating; with no such
                        // UUT, or an empty range, the existing tolerances stay as they are.
                        var mainUUT = Task.UUTList.FirstOrDefault(t => t.IsCalibrating);
                        if (mainUUT != null)
                        {
                            var range = mainUUT.GetTolerance(currCalPoint.BindingCalPointTemperature);
                            if (range != null && !range.IsEmpty())
                            {
                                //因为是对称容差，所以主被校不用区分多个容差值，直接拷过去
                                currSwicthPoint.ToleranceOfLowerLRV = currSwicthPoint.ToleranceOfUpperLRV = range.Lower.Value;
                                currSwicthPoint.ToleranceOfLowerURV = currSwicthPoint.ToleranceOfUpperURV = range.Upper.Value;
                            }
                        }
                    }
                }
                //如果温控门限点选择了测试方案或者参考或者主被校方案要初始化其余联动属性
                InitializeSetPointTestSolutionAndReferenceProfile(currCalPoint);
                // Both branches end by refreshing the down-trip calibration states, so the switch
                // view follows every set-point edit.
                UpdateDownTripCalibrationStates();
            }
        }

        private void OnSetPointReferenceChanged(GeneralTemperatureTaskCalPointInfo currCalPoint)
        {
        }
        #endregion
    }
}
