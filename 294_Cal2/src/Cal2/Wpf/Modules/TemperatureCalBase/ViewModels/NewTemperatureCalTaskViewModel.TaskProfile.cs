/*
 * Builds and edits the calibration points of a temperature calibration task's test items, and
 * restores the task's test solution, reference sensors and set-point unit. CreateTestItemProfile
 * merges the points of every UUT's profile, or of a default profile, into one test item. It keeps
 * one point per set point and records in SetPointConfigDicts which UUTs use each point, then sorts
 * and renumbers the points. InitializeTaskProfile fills tsDicts with test solutions and their
 * temperature ranges and loads sensors and thermometers into tSensorDicts and thermometerDicts;
 * outside advanced mode it then picks the solution, references and unit from the first enabled
 * point. AddTestItemSetPoint and InsertTestItemSetPoint add one point, register it for all UUTs
 * and renumber the points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Util;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using Cal2.Wpf.Modules.UUT.Views;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Selbera.Domain.Thermology;
using Cal2.Wpf.Business.Helper;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        #region ----------------任务配置----------------
        /// <summary>
        /// 为点打上配置标记
        /// </summary>
        /// <param name="testItemVM"></param>
        private void CreateTestItemProfile(TemperatureCalibrationItemViewModel testItemVM)
        {
            // Both collections are replaced, so points from an earlier call are dropped and the
            // points and their per-point UUT lists are rebuilt from scratch.
            testItemVM.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            testItemVM.TestItem.SetPointConfigDicts = new Dictionary<string, List<string>>();

            // Maps a set point value to the InnerID of the first point added with that value, so a
            // later UUT with the same set point is attached to that point instead of adding a
            // duplicate; the double key means matching is exact.
            var pointDicts = new Dictionary<double, string>();

            foreach (var uut in this.Task.UUTList)
            {
                var profile = uut.DUTProfile as TemperatureDUTCalibrationProfile;
                // The default profile replaces the UUT's own profile when that profile is missing
                // or has no test items, and also in every case when the selected configuration is
                // a repeatability or GB configuration.
                if (profile == null || profile.TestItems == null || profile.TestItems.Count == 0 ||
                    UUTConfigurationIDManager.IsRepeatabilityConfiguration(SelectedUUTConfiguration.ID) || UUTConfigurationIDManager.IsGBConfiguration(SelectedUUTConfiguration.ID))
                {
                    profile = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(uut, SelectedUUTConfiguration, this.Task.CalSetting);
                }

                if (profile != null && profile.TestItems != null)
                {
                    // Only the first enabled test item of the same type is used; a UUT without
                    // points for this type adds nothing, so the item is enabled only if some UUT
                    // supplies points.
                    var sourceTestItem = profile.TestItems.FirstOrDefault(t => t.Type == testItemVM.TestItem.Type && t.IsEnable);
                    if (sourceTestItem == null || sourceTestItem.Points == null || sourceTestItem.Points.Count <= 0)
                    {
                        continue;
                    }
                    testItemVM.TestItem.IsEnable = true;

                    foreach (var sourcePoint in sourceTestItem.Points)
                    {
                        // The unit of the first merged point becomes SelectedSetPointUnit, and
                        // every rebuilt point after it is created with that unit's display and the
                        // source's raw SetPoint number.
                        if (testItemVM.TestItem.Points.Count == 0)
                        {
                            this.SelectedSetPointUnit = TemperatureUnit.Parse(sourcePoint.Unit);
                        }

                        GeneralTemperatureTaskCalPointInfo point;
                        // SPRT fixed points are copied whole; other points are rebuilt from set
                        // point and unit alone, so of their other values only the switch action
                        // recognition limits below are carried over.
                        if (sourcePoint is SPRTFixedCalPointInfo)
                        {
                            point = sourcePoint.NewCopy();
                        }
                        else
                        {
                            point = testItemVM.NewPoint(sourcePoint.SetPoint, this.SelectedSetPointUnit.Display);
                        }

                        if (testItemVM.TestItem.Type == TemperatureCalibrationItemType.Switch)
                        {
                            var pointTargetSwitch = point as TemperatureSwitchCalPointInfo;
                            var pointSourceSwitch = sourcePoint as TemperatureSwitchCalPointInfo;
                            if (pointTargetSwitch != null && pointSourceSwitch != null)
                            {
                                pointTargetSwitch.ActionRecognizationLRV = pointSourceSwitch.ActionRecognizationLRV;
                                pointTargetSwitch.ActionRecognizationURV = pointSourceSwitch.ActionRecognizationURV;
                            }
                        }

                        // Example: UUT A gives 0 and 100, UUT B gives 100 and 200; the result is
                        // points 0, 100 and 200 with UUT lists 0→[A], 100→[A,B] and 200→[B]. Only
                        // newly added points get their solution and reference profile set here.
                        if (!testItemVM.TestItem.Points.Select(t => t.SetPoint).ToList().Contains(point.SetPoint))
                        {
                            pointDicts.Add(point.SetPoint, point.InnerID);
                            testItemVM.TestItem.Points.Add(point);
                            testItemVM.TestItem.SetPointConfigDicts.Add(point.InnerID, new List<string>() { uut.UUTID });

                            InitializeSetPointTestSolutionAndReferenceProfile(point);
                        }
                        else
                        {
                            string point_innerid;
                            // The lookup guards against a set point that reached the point list
                            // without an entry in pointDicts.
                            if (pointDicts.TryGetValue(point.SetPoint, out point_innerid)) testItemVM.TestItem.SetPointConfigDicts[point_innerid].Add(uut.UUTID);
                        }
                    }

                    // CurrentPoints is rebuilt for each UUT that supplies this item, so the last
                    // such UUT's current points win; each copy is forced to mA.
                    if (testItemVM.TestItem.Type == TemperatureCalibrationItemType.ThermalSimulation)
                    {
                        var targetProfile = testItemVM.TestItem as ThermalSimulationCalibrationItem;
                        var sourceProfile = sourceTestItem as ThermalSimulationCalibrationItem;
                        if (targetProfile != null && sourceProfile != null)
                        {
                            targetProfile.CurrentPoints = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.Temperatures.ThermalSimulationCurrentPointInfo>();
                            foreach (var item in sourceProfile.CurrentPoints)
                            {
                                targetProfile.CurrentPoints.Add(new DomainModel.Calibration.CalibrationPoint.Temperatures.ThermalSimulationCurrentPointInfo(item.SetPoint, Selbera.Domain.Electricity.CurrentUnit.mA, item.AdditionTemperature));
                            }
                            SequencingService.SetCollectionSequence((testItemVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints);
                        }
                    }
                }
            }

            // When every UUT is an SPRT, a point at exactly 0.01 is moved to the front and the
            // rest sorted descending, e.g. 100, 0.01, 231.928 becomes 0.01, 231.928, 100. Without
            // a 0.01 point the order is left as merged, though numbering and profiles are still
            // refreshed.
            if (Task.UUTList.All(t => t.UUTType.UUTTypeID == UUTTypeConstant.T_SPRT))
            {
                var pointRemove = testItemVM.TestItem.Points.FirstOrDefault(t => t.SetPoint == 0.01);
                if (pointRemove != null)
                {
                    testItemVM.TestItem.Points.Remove(pointRemove);
                    // Removing 0.01 before sorting keeps it out of the descending order, so
                    // inserting it at index 0 puts it first.
                    testItemVM.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(testItemVM.TestItem.Points.OrderByDescending(t => t.SetPoint));
                    testItemVM.TestItem.Points.Insert(0, pointRemove);
                }
                this.RefreshCalPointsSequenceNumber(testItemVM);

                this.UpdateTestItemProfile(testItemVM);
                if (testItemVM.TestItem.Points != null) testItemVM.SelectedCalPoint = testItemVM.TestItem.Points.FirstOrDefault();
            }
            else if (testItemVM.TestItem.Points.Count > 0)
            {
                // Other UUT types get ascending set points; with no points at all nothing is
                // sorted, renumbered or selected.
                testItemVM.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(testItemVM.TestItem.Points.OrderBy(t => t.SetPoint));
                this.RefreshCalPointsSequenceNumber(testItemVM);

                this.UpdateTestItemProfile(testItemVM);
                if (testItemVM.TestItem.Points != null) testItemVM.SelectedCalPoint = testItemVM.TestItem.Points.FirstOrDefault();
            }
        }

        /// <summary>
        /// 更新点的测试方案配置
        /// </summary>
        private void UpdateAllTestItemProfile()
        {
            // Re-applies the solution and reference profile of every point in every test item,
            // then renumbers each item's points.
            foreach (var tiVM in TestItemViewModels)
            {
                UpdateTestItemProfile(tiVM);
                RefreshCalPointsSequenceNumber(tiVM);
            }
        }

        private void UpdateTestItemProfile(TemperatureCalibrationItemViewModel testItemVM)
        {
            if (testItemVM.TestItem.Points.Count > 0)
            {
                foreach (var point in testItemVM.TestItem.Points)
                {
                    InitializeSetPointTestSolutionAndReferenceProfile(point);
                }
            }
        }

        /// <summary>
        /// Clears the calibration status of every test item, whether enabled or not.
        /// </summary>
        public void ResetAllTestItemCalibrationState()
        {
            foreach (var tiVM in TestItemViewModels)
            {
                tiVM.TestItem.ResetCalibrationStatus();
            }
        }

        private void InitializeTaskProfile()
        {
            // Empty strings mean nothing is selected yet, which lets the fallback below take the
            // IDs from the first enabled point.
            var testSolutionID = this.SelectedTestSolution != null ? this.SelectedTestSolution.ID : "";
            var referenceID = this.Reference != null ? this.Reference.DeviceID : "";
            var referenceID2 = this.Reference2 != null ? this.Reference2.DeviceID : "";

            // 获取任务关联测试方案ID
            var tsIdList = new List<string>();
            // For an existing task, the test solution IDs already used by its points are
            // collected, duplicates included, and passed to the DAO together with IsNew.
            if (!this.IsNew)
            {
                foreach (var tiVM in TestItemViewModels)
                {
                    foreach (var point in tiVM.TestItem.Points)
                    {
                        if (!string.IsNullOrEmpty(point.TestSolutionID)) tsIdList.Add(point.TestSolutionID);
                    }
                }
            }

            // 获取测试方案列表
            tsDicts = new Dictionary<NewTestSolution, TemperatureRange>();
            // Passed empty to the DAO call and later read by solution ID to give non-fixed
            // temperature fields their range.
            var gaugeRangeDicts = new Dictionary<string, TemperatureRange>();
            this.AvailableTestSolutionList = NewTestSolutionDAO.GetTemperatureTestSolutions(this.IsNew, tsIdList, gaugeRangeDicts);
            var cdeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();
            foreach (var ns in this.AvailableTestSolutionList)
            {
                ns.LoadConfig(cdeviceList);
                // A solution whose device list is still null after LoadConfig stays in
                // AvailableTestSolutionList but gets no tsDicts entry.
                if (ns.SolutionDeviceList == null) continue;
                // The entry starts with a null range, which remains unless a temperature field
                // device can be created and reports a range.
                tsDicts.Add(ns, null);
                var cdevice = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(ns, typeof(ITemperatureField));
                if (cdevice != null && cdevice.CreateCommInstance())
                {
                    var tf = cdevice.CommInstance as ITemperatureField;
                    if (tf != null)
                    {
                        // Fixed-range fields report their set-point range from the device
                        // instance; other fields take the range looked up by solution ID, if there
                        // is one.
                        if (tf.IsFixedTemperatureRange)
                        {
                            var range = tf.GetTemperatureFieldSetPointRange();
                            if (range != null && !range.IsEmpty()) // 设置点加载工厂信息
                            {
                                tsDicts[ns] = range;
                            }
                        }
                        else
                        {
                            //添加非CD的温场信息
                            if (gaugeRangeDicts.ContainsKey(ns.ID))
                            {
                                tsDicts[ns] = gaugeRangeDicts[ns.ID];
                            }
                        }
                    }
                }
            }

            // Sensors must be loaded before the reference lookups below, which search
            // AvailableTemperatureSensorList.
            InitializeLabDeviceTestSolutions();
            InitializeReferenceTemperatureSensorAndThermometer();

            // Advanced mode only refreshes each point's profile; the solution, references and unit
            // are not restored.
            if (this.IsAdvancedConfigMode)
            {
                UpdateAllTestItemProfile();
            }
            else
            {
                // A task without a calibration profile gets a new one, and the unit falls back to
                // the global default temperature unit.
                if (this.Task.CalProfile == null)
                {
                    this.Task.CalProfile = new TemperatureCalibrationProfile();
                    this.SelectedSetPointUnit = TemperatureUnitList.FirstOrDefault(t => t.Display == (GlobalParam.Instance.DefaultTemperatureUnit.Display));
                }
                else
                {
                    // Only the first enabled test item is consulted; its first point sets the unit
                    // and supplies any solution or reference ID that is still empty.
                    var tiVM = TestItemViewModels.FirstOrDefault(t => t.TestItem.IsEnable);
                    if (tiVM != null && tiVM.TestItem != null && tiVM.TestItem.Points.Count > 0)
                    {
                        tiVM.SelectedCalPoint = tiVM.TestItem.Points[0];
                        this.SelectedSetPointUnit = TemperatureUnitList.FirstOrDefault(t => t.Display == (tiVM.SelectedCalPoint.Unit));
                        if (string.IsNullOrEmpty(testSolutionID)) testSolutionID = tiVM.SelectedCalPoint.TestSolutionID;
                        if (string.IsNullOrEmpty(referenceID)) referenceID = tiVM.SelectedCalPoint.ReferenceID;
                        if (string.IsNullOrEmpty(referenceID2)) referenceID2 = tiVM.SelectedCalPoint.ReferenceID2;
                    }
                }

                // Multiplex channel switches always take the solution ID stored on the calibration
                // profile, overriding what was found above.
                if (this.SelectedUUTType.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
                {
                    testSolutionID = this.Task.CalProfile.TestSolutionID;
                }

                if (this.AvailableTestSolutionList != null)
                {
                    this.SelectedTestSolution = this.AvailableTestSolutionList.FirstOrDefault(t => t.ID == testSolutionID);
                    // An unknown or empty ID falls back to the first available solution, which is
                    // null if the list is empty.
                    if (this.SelectedTestSolution == null)
                    {
                        this.SelectedTestSolution = this.AvailableTestSolutionList.FirstOrDefault();
                    }
                }

                // A reference ID not found among the loaded sensors sets the reference to null.
                if (!string.IsNullOrEmpty(referenceID)) this.Reference = this.AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == referenceID);
                if (!string.IsNullOrEmpty(referenceID2)) this.Reference2 = this.AvailableTemperatureSensorList.FirstOrDefault(t => t.DeviceID == referenceID2);
            }

            // In advanced mode CalProfile is not created above, so it must already exist here; an
            // unlisted division method is reset to OneWay.
            if (!this.PointDivisionMethodList.Any(t => t.ID == this.Task.CalProfile.PointDivisionMethod.ID))
            {
                this.Task.CalProfile.PointDivisionMethod = CalibrationPointDivisionMethod.OneWay;
            }
        }

        private void InitializeReferenceTemperatureSensorAndThermometer()
        {
            // Every list and dictionary is replaced, so repeated calls do not accumulate devices.
            this.tSensorDicts = new Dictionary<LabDevice, TemperatureRange>();
            this.AvailableTemperatureSensorList = new ObservableCollection<LabDevice>();
            this.AvailableRTDSensorList = new ObservableCollection<LabDevice>();
            this.AvailableTCSensorList = new ObservableCollection<LabDevice>();
            var tSensorList = LabDeviceViewDAO.GetLabDevices(DeviceType.TemperatureSensor);
            foreach (var t in tSensorList)
            {
                var tr = t.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                // Sensors with no indicator or an empty range are left out of every list.
                if (tr == null || tr.Range.IsEmpty()) continue;
                t.RaiseTemperatureTechnicalSpecificationPropertyChanged();

                this.AvailableTemperatureSensorList.Add(t);
                this.tSensorDicts.Add(t, tr.Range);

                // The RTD check comes first; a sensor that is neither RTD nor TC stays only in the
                // general list.
                if (t.IsRTDReference()) this.AvailableRTDSensorList.Add(t);
                else if (t.IsTCReference()) this.AvailableTCSensorList.Add(t);
            }

            // 获取温度计
            this.thermometerDicts = new Dictionary<LabDevice, TemperatureRange>();
            tSensorList = LabDeviceViewDAO.GetLabDevices(DeviceType.TemperatureGauge);
            this.AvailableThermometerList = new ObservableCollection<LabDevice>();
            foreach (var t in tSensorList)
            {
                var tr = t.TechnicalIndicatorManager.GetThermometerTechnicalIndicator();
                if (tr == null || tr.Range.IsEmpty()) continue;

                this.AvailableThermometerList.Add(t);
                this.thermometerDicts.Add(t, tr.Range);
                t.RaiseTemperatureTechnicalSpecificationPropertyChanged();
            }

            // 添加E分度数据
            ERefereceCacheList = new ObservableCollection<LabDevice>();
        }

        /// <summary>
        /// 增加点
        /// </summary>
        /// <param name="testItemVM"></param>
        private void AddTestItemSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            // Nothing is added to a test item view model that has not been initialized.
            if (!IsInitiaizedTestItemViewModel(testItemVM)) return;

            // The new point copies the last point; an empty item starts at set point 0 in the
            // selected unit.
            var sourcePoint = testItemVM.TestItem.Points.LastOrDefault();
            GeneralTemperatureTaskCalPointInfo point = null;
            if (sourcePoint == null)
            {
                point = testItemVM.NewPoint(0, this.SelectedSetPointUnit.Display);
            }
            else
            {
                point = sourcePoint.NewCopy();
                // A copy of an SPRT fixed point loses its item name and is excluded from indexing,
                // so the fixed point is not counted twice.
                if (point is SPRTFixedCalPointInfo)
                {
                    point.IsParticipateInIndexing = false;
                    (point as SPRTFixedCalPointInfo).ItemName = "";
                }
            }

            testItemVM.TestItem.Points.Add(point);

            // Advanced mode sets the point's solution and reference profile; otherwise the point's
            // test group progress is set up instead.
            if (this.IsAdvancedConfigMode)
            {
                InitializeSetPointTestSolutionAndReferenceProfile(point);
            }
            else
            {
                InitializeTestGroupProgress(point);
            }

            // A manually added point is used by all UUTs, unlike merged points, which list only
            // the UUTs that supplied them.
            testItemVM.TestItem.SetPointConfigDicts.Add(point.InnerID, this.Task.UUTList.Select(t => t.UUTID).ToList());

            this.RefreshCalPointsSequenceNumber(testItemVM);
            testItemVM.SelectedCalPoint = testItemVM.TestItem.Points.LastOrDefault();

            // Parameters are marked changed and recalculated only while the task is None or
            // Pending, so later stages keep their parameters.
            if (this.Task.Status == TemperatureCalTaskStatus.None || this.Task.Status == TemperatureCalTaskStatus.Pending)
            {
                this.Task.CalProfile.CalSettingParmeterChanged = true;
                this.UpdateCalParameter();
            }
        }

        private void InsertTestItemSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            // Insertion needs a selected point, because the copy is placed at its position.
            if (testItemVM == null || testItemVM.SelectedCalPoint == null) return;

            int index;
            // The copy takes the selected point's index and the selected point moves down one,
            // e.g. selected at 2 gives the copy at 2 and the original at 3; the selection then
            // moves to the copy.
            index = testItemVM.TestItem.Points.IndexOf(testItemVM.SelectedCalPoint);
            var point = testItemVM.SelectedCalPoint.NewCopy();
            // Only the unit label is switched to the selected unit; the copied set point number is
            // kept unchanged.
            point.Unit = this.SelectedSetPointUnit.Display;
            testItemVM.TestItem.Points.Insert(index, point);

            if (this.IsAdvancedConfigMode)
            {
                InitializeSetPointTestSolutionAndReferenceProfile(point);
            }
            else
            {
                InitializeTestGroupProgress(point);
            }

            testItemVM.TestItem.SetPointConfigDicts.Add(point.InnerID, this.Task.UUTList.Select(t => t.UUTID).ToList());

            this.RefreshCalPointsSequenceNumber(testItemVM);
            testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[index];

            if (this.Task.Status == TemperatureCalTaskStatus.None || this.Task.Status == TemperatureCalTaskStatus.Pending)
            {
                this.Task.CalProfile.CalSettingParmeterChanged = true;
                this.UpdateCalParameter();
            }
        }
        #endregion

    }
}
