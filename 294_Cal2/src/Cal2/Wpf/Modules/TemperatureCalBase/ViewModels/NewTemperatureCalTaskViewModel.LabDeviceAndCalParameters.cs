/*
 * Handles the lab device chosen as the device under test and the calibration parameters of a new
 * temperature calibration task. When a lab device is picked, default set points are built from its
 * temperature field range, and the selectable test solutions are filtered by UUT type,
 * configuration and device ID. A calibration setting can come from a saved parameter picked
 * automatically for a new task, from the management dialog, or from the edit dialog. Once a
 * setting is accepted, UpdateCalParameter pushes it into the profile, the summary texts and the
 * test items, then recomputes progress and down-trip exclusion flags. Thermocouple helpers adjust
 * the diameter label and, for two cheap-metal configurations, each UUT's thermocouple type and
 * default profile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using Cal2.Core;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Dongles.Client.Interfaces;
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        /// <summary>
        /// Builds default set points from the device's temperature field range and replaces any
        /// existing points. A bath gets two points, the range's lower and upper bounds. A furnace
        /// gets one fixed 1000 °C point, and the range only decides whether it is created. Each new
        /// point's InnerID is mapped to the IDs of all UUTs currently in the task. With a null or
        /// empty range, only the bath item's points are cleared.
        /// </summary>
        private void CreateDefaultLabDeviceCalProfile(LabDevice device)
        {
            if (device.TemperatureFieldRange != null && !device.TemperatureFieldRange.IsEmpty())
            {
                if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH)
                {
                    if (TestItemOfThermostaticBath != null)
                    {
                        // A new collection replaces the old one instead of appending to it, so
                        // points from an earlier device selection do not survive.
                        TestItemOfThermostaticBath.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                        GeneralTemperatureTaskCalPointInfo cpInfo1 = new GeneralTemperatureTaskCalPointInfo(device.TemperatureFieldRange.Lower);
                        TestItemOfThermostaticBath.TestItem.Points.Add(cpInfo1);
                        InitializeTestGroupProgress(cpInfo1);
                        // Every UUT in the task is assigned to this point; a UUT added later is
                        // not in this list.
                        TestItemOfThermostaticBath.TestItem.SetPointConfigDicts.Add(cpInfo1.InnerID, Task.UUTList.Select((t) => t.UUTID).ToList());
                        GeneralTemperatureTaskCalPointInfo cpInfo3 = new GeneralTemperatureTaskCalPointInfo(device.TemperatureFieldRange.Upper);
                        TestItemOfThermostaticBath.TestItem.Points.Add(cpInfo3);
                        InitializeTestGroupProgress(cpInfo3);
                        TestItemOfThermostaticBath.TestItem.SetPointConfigDicts.Add(cpInfo3.InnerID, Task.UUTList.Select((t) => t.UUTID).ToList());
                        // Renumbering runs once, after both points are added, so the lower bound
                        // comes first and the upper bound second. For example, a range of -40 to
                        // 150 gives -40 then 150.
                        RefreshCalPointsSequenceNumber(TestItemOfThermostaticBath);
                    }
                }
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE)
                {
                    if (TestItemOfCalibrationFurnace != null)
                    {
                        TestItemOfCalibrationFurnace.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                        // The value is fixed at 1000 °C and does not depend on the device's range.
                        GeneralTemperatureTaskCalPointInfo cpInfo5 = new GeneralTemperatureTaskCalPointInfo(1000, TemperatureUnit.C.Display);
                        TestItemOfCalibrationFurnace.TestItem.Points.Add(cpInfo5);
                        InitializeTestGroupProgress(cpInfo5);
                        TestItemOfCalibrationFurnace.TestItem.SetPointConfigDicts.Add(cpInfo5.InnerID, Task.UUTList.Select((t) => t.UUTID).ToList());
                        RefreshCalPointsSequenceNumber(TestItemOfCalibrationFurnace);
                    }
                }
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
                {
                }
            }
            else
            {
                // Each level is null-checked because the bath item, its TestItem and its Points
                // may not be built yet when the range is empty.
                if (TestItemOfThermostaticBath != null
                    && TestItemOfThermostaticBath.TestItem != null
                    && TestItemOfThermostaticBath.TestItem.Points != null

                    )
                    TestItemOfThermostaticBath.TestItem.Points.Clear();
            }
            // Runs on every path, including an empty range, so the test solution list always
            // follows the current DUT.
            InitializeLabDeviceTestSolutions();
        }

        /// <summary>
        /// Collects the allowed interface types and device IDs for the current UUT type, then
        /// filters AvailableTestSolutionList through TestSolutionAuthorityHelper. Bath and furnace
        /// allow ITemperatureField for the DUT's own device ID plus one fixed ID each. A multiplex
        /// switch depends on the configuration and the DUT ID. Other UUT types pass two empty
        /// lists. Without a DUT, the list is empty.
        /// </summary>
        private void InitializeLabDeviceTestSolutions()
        {
            if (Task.LabDeviceDUTInfo != null)
            {
                List<string> allowedDeviceID = new List<string>();
                List<Type> allowedTestSolutionType = new List<Type>();
                if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH)
                {
                    allowedTestSolutionType.Add(typeof(ITemperatureField));
                    allowedDeviceID.Add(Task.LabDeviceDUTInfo.SystemDeviceID);
                    allowedDeviceID.Add("FCA20F1E4A1F45E8A569F1B79BCF0933");
                }
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE)
                {
                    allowedTestSolutionType.Add(typeof(ITemperatureField));
                    allowedDeviceID.Add(Task.LabDeviceDUTInfo.SystemDeviceID);
                    allowedDeviceID.Add("40E10A0776424E399829F7537E50979D");
                }
                else if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
                {
                    // For this configuration the DUT itself is the switch target, whatever its
                    // device ID.
                    if (SelectedUUTConfiguration.ID == "16B73314C77A48129938486F321CDAF8")
                    {
                        allowedTestSolutionType.Add(typeof(IMultiplexChannelSwitch));
                        allowedDeviceID.Add(Task.LabDeviceDUTInfo.SystemDeviceID);
                    }
                    else
                    {
                        // For this DUT ID the allowed solutions target a collector interface with
                        // a different fixed device ID, not the DUT's own. If the DUT ID matches
                        // neither branch, both lists stay empty.
                        if (Task.LabDeviceDUTInfo.SystemDeviceID == "FFDAC4C03CE74375B3AFA4D270EFECCC")
                        {
                            allowedTestSolutionType.Add(typeof(IMultiChannelTemperatureCollector));
                            allowedDeviceID.Add("F5D6FF4BF0A94E55851B8A8C1499EA30");
                        }
                        else if (Task.LabDeviceDUTInfo.SystemDeviceID == "1CFB5BC805FB4192897BEE2864FDACBA"
                                 || Task.LabDeviceDUTInfo.SystemDeviceID == "70C6CAAE7A23451489605F335057402B")
                        {
                            allowedTestSolutionType.Add(typeof(IMultiplexChannelSwitch));
                            allowedDeviceID.Add(Task.LabDeviceDUTInfo.SystemDeviceID);
                        }
                    }
                }

                AvailableLabDeviceTestSolutionList = TestSolutionAuthorityHelper.GetTestSolutionByInterfaceAndDeviceID(AvailableTestSolutionList,allowedTestSolutionType.ToArray(), allowedDeviceID);
            }
            else
            {
                AvailableLabDeviceTestSolutionList = new ObservableCollection<NewTestSolution>();
            }
            // The selector is enabled exactly when a DUT is present, matching the two branches
            // above.
            IsEnableLabDeviceTestSolutions = Task.LabDeviceDUTInfo != null;
        }

        /// <summary>
        /// Handles a double click on the set-point grid. A click that lands on the scroll viewer or
        /// a column header is marked handled without opening the editor, so double-clicking empty
        /// grid space or a header does nothing. Both paths set Handled to stop further routing of
        /// the event.
        /// </summary>
        public void DoubleEditDUTCertificateSetPointData(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            SetDUTCertificateData();
            e.Handled = true;
        }

        private void SetDUTCertificateData()
        {
            // The dialog gets SelectedUUT itself, and its result is not read back here.
            var vm = new TemperatureDUTCertificateDataViewModel(SelectedUUT);
            _uiVisualizer.ShowDialog("Cal2UI_TemperatureDUTCertificateDataView", vm, this.MyViewWindow);
        }

        #region 热偶通用方法
        /// <summary>
        /// Applies only to thermocouple UUT types. It starts from the generic electrode diameter
        /// label and switches to the outer-diameter label for one cheap-metal configuration. It
        /// then syncs each UUT's thermocouple type, so selecting a configuration updates both.
        /// </summary>
        private void SetDiameterDescrption()
        {
            if (!SelectedUUTType.IsTC())
                return;
            DiameterDescrption = LanguageHelper.Instance.GetString("LANG_UUT_TC_ELECTRODEDIAMETER");
            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC)
            {
                if (SelectedUUTConfiguration.ID == "EED14C8B3E2C42D6998B566F733212EE")
                {
                    DiameterDescrption = LanguageHelper.Instance.GetString("LANG_UUT_TC_OUTERELECTRODEDIAMETER");
                }
            }
            SetCheapMetalTCCalibrationPoints();

        }

        /// <summary>
        /// For cheap-metal thermocouples, one configuration forces each UUT to Sheathed and another
        /// to BaseMetal. A UUT's DUTProfile is regenerated only when its type actually changes, so
        /// UUTs that already match keep their current profile. Other configurations leave UUTs
        /// untouched.
        /// </summary>
        private void SetCheapMetalTCCalibrationPoints()
        {
            if (!SelectedUUTType.IsTC())
                return;
            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC)
            {
                if (SelectedUUTConfiguration.ID == "EED14C8B3E2C42D6998B566F733212EE")
                {
                    // ToList takes a snapshot, and entries without a UUT are skipped.
                    Task.UUTList.ToList().ForEach(t =>
                    {
                        if (t.UUT != null && t.UUT.CheapMetalTCType != CheapMetalTCType.Sheathed)
                        {
                            t.UUT.CheapMetalTCType = CheapMetalTCType.Sheathed;
                            // The type is set before the default profile is rebuilt, so the new
                            // profile is created with the changed type and the current CalSetting.
                            t.DUTProfile =
                                TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(t, SelectedUUTConfiguration, Task.CalSetting);
                        }
                    });
                }
                else if (SelectedUUTConfiguration.ID == "8365C7234A00443A8496B72C5809DF54")
                {
                    Task.UUTList.ToList().ForEach(t =>
                    {
                        if (t.UUT != null && t.UUT.CheapMetalTCType != CheapMetalTCType.BaseMetal)
                        {
                            t.UUT.CheapMetalTCType = CheapMetalTCType.BaseMetal;
                            t.DUTProfile =
                                TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(t, SelectedUUTConfiguration, Task.CalSetting);
                        }
                    });
                }
            }
        }

        #endregion

        #region 校准参数
        #region 校准参数

        public IDelegateCommand ManageCalParameterCommand { get; private set; }

        public IDelegateCommand EditCalParameterCommand { get; private set; }

        /// <summary>
        /// For HART transmitter tasks, the setter appends "label:selected HART" straight onto the
        /// assigned text with no separator. The stored string therefore differs from the value
        /// assigned.
        /// </summary>
        public string BaseProfileInfo
        {
            get { return _BaseProfileInfo; }
            set
            {
                if (Task.IsCalibrationHARTTransmitter())
                    value += string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETHART"), Task.CalSetting.SelectedHART);
                SetPropertyValue(ref _BaseProfileInfo, value, () => BaseProfileInfo);
            }
        }

        public string CalProcedureProfileInfo
        {
            get { return _CalProcedureProfileInfo; }
            set { SetPropertyValue(ref _CalProcedureProfileInfo, value, () => CalProcedureProfileInfo); }
        }

        /// <summary>
        /// Opens the parameter management dialog. Only when it returns true and the selected
        /// parameter has a setting does that setting object become Task.CalSetting directly. The
        /// setting is then converted to the task's set-point unit and propagated. The dialog view
        /// model is disposed whatever the result.
        /// </summary>
        private void ManageCalParameter()
        {
            var vm = new TemperatureUUTCalParameterManagementViewModel(SelectedUUTType, SelectedUUTConfiguration, true);
            var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Temperature_UUTCalParameter_Management_View", vm, "Cal2UINewTemperatureCalTaskView", this.MyViewWindow);
            if (ret.HasValue && ret.Value)
            {
                if (vm.SelectedParameter != null && vm.SelectedParameter.CalibrationSetting != null)
                {
                    Task.CalSetting = vm.SelectedParameter.CalibrationSetting;
                    // Conversion keeps the unit already chosen for the task instead of the saved
                    // parameter's unit; it is skipped when no unit is selected.
                    if (!SelectedSetPointUnit.IsEmpty()) Task.CalSetting.SetUnitAndAutoConvert(SelectedSetPointUnit);
                    UpdateCalParameter();
                }
            }
            vm.Dispose();
            vm = null;
        }

        private void EditCalParameter()
        {
            // The dialog receives the result of CloneSerialiableObject rather than Task.CalSetting
            // itself. Task.CalSetting is reassigned only when the dialog returns true, and the
            // dialog is read-only when the task cannot be modified.
            var setting = CloneHelper.CloneSerialiableObject(Task.CalSetting);
            var vm = new NewTemperatureUUTCalParameterViewModel(SelectedUUTType, SelectedUUTConfiguration,
                setting, !CanModifyTask);
            vm.IsShowHartSetting = Task.IsCalibrationHARTTransmitter();
            var ret = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_Temperature_UUTCalParameter_Edit_View", vm, "Cal2UINewTemperatureCalTaskView", this.MyViewWindow);
            if (ret.HasValue && ret.Value)
            {
                if (vm.UUTParameter != null && vm.UUTParameter.CalibrationSetting != null)
                {
                    Task.CalSetting = vm.UUTParameter.CalibrationSetting;
                    UpdateCalParameter();
                    // The HART process value is recomputed after UpdateCalParameter, so it reads
                    // the newly accepted setting.
                    if (vm.IsShowHartSetting)
                        Task.SetHARTTransmitterProcessValue();
                }
            }
            vm.Dispose();
            vm = null;
        }

        /// <summary>
        /// Propagates Task.CalSetting into the summary texts, the set-point unit, the profile and
        /// the first test item of each type. It ends by clearing CalSettingParmeterChanged. When
        /// the unit changes, only the Unit text of points in enabled items is rewritten; values are
        /// not converted here, and disabled items keep their old unit.
        /// </summary>
        private void UpdateCalParameter()
        {
            BaseProfileInfo = Task.CalSetting.GetBaseProfileInfo(SelectedUUTType, SelectedUUTConfiguration);
            CalProcedureProfileInfo = Task.CalSetting.GetProcedureProfileInfo(SelectedUUTType, SelectedUUTConfiguration);
            if (SelectedSetPointUnit != Task.CalSetting.SetPointUnit)
            {
                SelectedSetPointUnit = Task.CalSetting.SetPointUnit;
                foreach (TemperatureCalibrationItemViewModel vm in TestItemViewModels)
                {
                    if (vm.TestItem.IsEnable && vm.TestItem.Points != null)
                    {
                        foreach (GeneralTemperatureTaskCalPointInfo pInfo in vm.TestItem.Points)
                        {
                            pInfo.Unit = SelectedSetPointUnit.Display;
                        }
                    }

                }
            }
            // These profile fields are read later by UpdateDownTripCalibrationStates, so they must
            // be set before it runs.
            Task.CalProfile.PointDivisionMethod = Task.CalSetting.PointDivisionMethod;
            Task.CalProfile.EnabledExcludeDownTripLowerPoint = Task.CalSetting.EnabledExcludeDownTripLowerPoint;
            Task.CalProfile.EnabledExcludeDownTripUpperPoint = Task.CalSetting.EnabledExcludeDownTripUpperPoint;
            var indicatorTestItem = TestItemViewModels.FirstOrDefault(t => t.TestItem.Type == TemperatureCalibrationItemType.Indicator);
            if (indicatorTestItem != null)
            {
                indicatorTestItem.TestItem.Cycles = Task.CalSetting.NumberOfDataAcquistion;
                indicatorTestItem.TestItem.Groups = Task.CalSetting.TestGroupsOfIndicatorItem;
                indicatorTestItem.TestItem.Interval = Task.CalSetting.DataAcquisitionInterval;
                if (indicatorTestItem.TestItem is TemperatureIndicatorCalibrationItem)
                {
                    (indicatorTestItem.TestItem as TemperatureIndicatorCalibrationItem).STDCollectionMode = Task.CalSetting.SelectedSTDCollectionMode;
                    (indicatorTestItem.TestItem as TemperatureIndicatorCalibrationItem).EnabledContinueCollection = Task.CalSetting.EnabledContinueCollection;
                }
                // One-way division means no down-trip pass. For example,
                // DownTripTestGroupsOfIndicatorItem = 3 gives 0 under OneWay and 3 under the other
                // methods.
                indicatorTestItem.TestItem.DownTripGroups = Task.CalSetting.PointDivisionMethod == CalibrationPointDivisionMethod.OneWay ? 0 : Task.CalSetting.DownTripTestGroupsOfIndicatorItem;
            }
            var switchTestItem = TestItemViewModels.FirstOrDefault(t => t.TestItem.Type == TemperatureCalibrationItemType.Switch);
            if (switchTestItem != null)
            {
                // The switch item uses one setting for cycles, groups and down-trip groups, so a
                // value of 5 gives 5, 5 and 5.
                switchTestItem.TestItem.Cycles = Task.CalSetting.NumberOfSwitchDataAcquistion;
                switchTestItem.TestItem.Groups = Task.CalSetting.NumberOfSwitchDataAcquistion;
                switchTestItem.TestItem.DownTripGroups = Task.CalSetting.NumberOfSwitchDataAcquistion;
            }
            var sensorCheckTestItem = TestItemViewModels.FirstOrDefault(t => t.TestItem.Type == TemperatureCalibrationItemType.SensorCheckTestItem);
            if (sensorCheckTestItem != null)
            {
                // A single cycle is forced regardless of the setting.
                sensorCheckTestItem.TestItem.Cycles = 1;
                sensorCheckTestItem.TestItem.DownTripGroups = 0;//传感器零点检查和冰点检查没有降温方向
            }
            var offsetCalTestItem = TestItemViewModels.FirstOrDefault(t => t.TestItem.Type == TemperatureCalibrationItemType.OffsetCalculateTestItem);
            if (offsetCalTestItem != null)
            {
                offsetCalTestItem.TestItem.Cycles = Task.CalSetting.NumberOfDataAcquistion;
            }
            var multiDownTripTestItem = TestItemViewModels.FirstOrDefault(t => t.TestItem.Type == TemperatureCalibrationItemType.MultiDownTripTestItem);
            if (multiDownTripTestItem != null)
            {
                multiDownTripTestItem.TestItem.Cycles = Task.CalSetting.NumberOfDataAcquistion;
            }
            var muxScanningTestItem = TestItemViewModels.FirstOrDefault(t => t.TestItem.Type == TemperatureCalibrationItemType.MuxScanningFailureRateTestItem
            || t.TestItem.Type == TemperatureCalibrationItemType.MuxScanningRateTestItem
                );
            if (muxScanningTestItem != null)
            {
                // Board info and cycles for the mux-scanning item are set only when a lab device
                // DUT exists. Configurations other than the two checked keep their existing
                // BoxsInfo.
                if(Task.LabDeviceDUTInfo!=null)
                {
                if (SelectedUUTConfiguration.ID == "16B73314C77A48129938486F321CDAF8")
                {
                    Task.CalSetting.BoxsInfo = ParasiticPotentialDataAcquisitionBoardInfo.GetDefaultBoxsInfoList(Task.LabDeviceDUTInfo.SystemDeviceID, true);
                }
                else if (SelectedUUTConfiguration.ID == "163F09A4DBDD4D5DA60E1DF749DFFCB6")
                {
                    // The thermocouple flag comes from the parent UUT type of the analog sensor
                    // type chosen in the settings, not from the selected UUT type.
                    UUTType ut = UUTTypeHelper.GetUUTTypeBySubUUTTypeID(Task.CalSetting.AnalogTemperatureSensorType.UUTTypeID);
                    Task.CalSetting.BoxsInfo = ParasiticPotentialDataAcquisitionBoardInfo.GetDefaultBoxsInfoList(Task.LabDeviceDUTInfo.SystemDeviceID, ut.IsTC());
                }
                muxScanningTestItem.TestItem.Cycles = Task.CalSetting.NumberOfDataAcquistion;
                }
            }
            // Both run after the items and profile are updated; the down-trip pass reads the
            // profile fields set above.
            UpdateTestGroupProgress();
            UpdateDownTripCalibrationStates();
            Task.CalProfile.CalSettingParmeterChanged = false;
        }

        /// <summary>
        /// Applies only to symmetric division when an indicator item exists. The lowest point gets
        /// the lower exclusion flag, the highest gets the upper flag, and interior points are
        /// cleared. For example, set points "100", "0" and "50" with sorting on give 0 (lower
        /// flag), 50 (false) and 100 (upper flag). A single point gets only the lower flag, and an
        /// empty list changes nothing.
        /// </summary>
        private void UpdateDownTripCalibrationStates()
        {
            if (Task.CalProfile.PointDivisionMethod != CalibrationPointDivisionMethod.Symmetric)
                return;
            if (TestItemViewModels.FirstOrDefault(t => t.TestItem.Type == TemperatureCalibrationItemType.Indicator) == null)
                return;
            ObservableCollection<GeneralTemperatureTaskCalPointInfo> calPointInfoList = null;
            // The sorted collection holds the same point objects as the indicator item, so the
            // flags set below land on the item's own points.
            if (Task.CalSetting.AutoSortingSetPoint)
            {
                // Only runs for the Symmetric division method when an indicator test item
                // exists. Assumes its Points is non-null.
                calPointInfoList = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(TestItemViewModels.FirstOrDefault(t => t.TestItem.Type == TemperatureCalibrationItemType.Indicator).TestItem.Points.OrderBy((cpInfo) =>
                   {
                       double parsedData;
                       // A set point that does not parse sorts as double.MinValue, so it comes
                       // first and takes the lower-point flag.
                       if (double.TryParse(cpInfo.BindingSetPoint, out  parsedData))
                           return parsedData;
                       else
                           return double.MinValue;
                   }));
            }
            else
            {
                // Without sorting, list order decides which points count as the ends, whatever
                // their values.
                calPointInfoList = TestItemViewModels.FirstOrDefault(t => t.TestItem.Type == TemperatureCalibrationItemType.Indicator).TestItem.Points;
            }
            for (int i = 0; i < calPointInfoList.Count; i++)
            {

                if (i == 0)
                {
                    calPointInfoList[i].IsExcludeDownTripPoint = Task.CalProfile.EnabledExcludeDownTripLowerPoint;
                }
                else if (i == calPointInfoList.Count - 1)
                {
                    calPointInfoList[i].IsExcludeDownTripPoint = Task.CalProfile.EnabledExcludeDownTripUpperPoint;
                }
                else
                {
                    calPointInfoList[i].IsExcludeDownTripPoint = false;
                }
            }
        }
        /// <summary>
        /// Runs only for a new task with a selected UUT type. It loads the saved parameters for the
        /// type and configuration, and the overload picks one of them. If none is chosen or it has
        /// no setting, a new TemperatureCalibrationSettings is used. Then the test-item flags and
        /// unit are applied and the setting is propagated.
        /// </summary>
        private void AutoChooseCalParameter()
        {
            if (!IsNew)
                return;
            if (SelectedUUTType == null)
                return;
            List<TemperatureUUTCalibrationParameter> parameters = TemperatureUUTCalibrationParameterDAO.GetData(SelectedUUTType, SelectedUUTConfiguration).ToList();
            var param = AutoChooseCalParameter(parameters);
            if (param != null && param.CalibrationSetting != null)
            {
                Task.CalSetting = param.CalibrationSetting;
            }
            else
            {
                Task.CalSetting = new TemperatureCalibrationSettings();
            }
            // These flags come from the UUT type and overwrite whatever the chosen parameter held;
            // a furnace gets the field flag but not the bath flag.
            Task.CalSetting.IsContainThermostaticBathTestItem = SelectedUUTType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH;
            Task.CalSetting.IsContainTemperatureFieldTestItem = SelectedUUTType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH || SelectedUUTType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE;
            if (!SelectedSetPointUnit.IsEmpty()) Task.CalSetting.SetUnitAndAutoConvert(SelectedSetPointUnit);
            UpdateCalParameter();
        }


        #endregion
        #endregion
    }
}
