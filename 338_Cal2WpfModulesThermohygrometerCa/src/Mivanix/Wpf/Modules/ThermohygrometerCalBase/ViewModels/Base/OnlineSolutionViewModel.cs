/*
 * Prepares an online thermohygrometer calibration session in one part of a view model. It binds
 * the commands, finds which devices of the working solution fill the generator and reference
 * roles, and sets panel visibility flags from whether those roles share a device. It then attaches
 * lab device records to get the display decimal digits, and rebuilds the chart lines from the same
 * role comparisons. Communication lines and communicable DUT devices are rebuilt with a
 * placeholder first entry. InializeDigitalDUTPanelList then matches digital DUT panels against
 * those two lists, so the lists must be filled first.
 */
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.Device.Base.Communications;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Selbera.DynamicDataDisplay.Controls;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.Lines;
using Selbera.DynamicDataDisplay.Controls.Points;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base
{
    public partial class OnlineSolutionViewModel : ViewModel, ILockSharingDeviceViewModel
    {
        /// <summary>
        /// Each call creates new command instances and replaces any previously bound ones.
        /// SetDeviceModeToOtherTestPanel is the only handler that takes a command parameter.
        /// </summary>
        public void InitializeCommands()
        {
            StartCalibrationCommand = new DelegateCommand(StartCalibration);
            HandleStopCalibrationCommand = new DelegateCommand(HandleStopCalibration);
            VerifyCommunicationCommand = new DelegateCommand(VerifyCommunication);
            MuiltiChannelSettingCommand = new DelegateCommand(MuiltiChannelSetting);
            CommunicationSettingCommand = new DelegateCommand(CommunicationSetting);
            CollectDataCommand = new DelegateCommand(CollectData);
            OpenAddTaskMenuCommand = new DelegateCommand(OpenAddTaskMenu);
            NewTaskCommand = new DelegateCommand(NewTask);
            BrowseTaskCommand = new DelegateCommand(BrowseTask);
            CloseTestProgramCommand = new DelegateCommand(CloseTestProgram);
            ShowThermohygroBoxControlPanelCommand = new DelegateCommand(ShowThermohygroBoxControlPanel);
            ManualStandbyCommand = new DelegateCommand(ManualStandby);
            ManualControlCommand = new DelegateCommand(ManualControl);
            SaveCommunicationConfigCommand = new DelegateCommand(SaveCommunicationConfig);
            AutoScanConfigurableDevicesCommand = new DelegateCommand(AutoScanConfigurableDevices);
            SetDeviceModeToOtherTestPanelCommand = new DelegateCommand<object>(SetDeviceModeToOtherTestPanel);
            CommunicationLinesManagementCommand = new DelegateCommand(CommunicationLinesManagement);
            PauseCalibrationCommand = new DelegateCommand(PauseCalibration);
            ContinueCalibrationCommand = new DelegateCommand(ContinueCalibration);
        }

        /// <summary>
        /// Does nothing at all when WorkingSolution is null, so the flags, devices and digits keep
        /// their earlier values.
        /// </summary>
        public void InitializeWorkingSolution()
        {
            if (WorkingSolution != null)
            {
                // Loads the solution's configuration from the global configurable device list
                // before the role lookups below read from the same solution.
                WorkingSolution.LoadConfig(TestConfigurationGlobal.AllConfigurableDeviceList);
                UsingReferenceIDs = WorkingSolution.LoadReferenceConfig();
                // Each role is looked up by the simple name of its interface type. A role may come
                // back null, and one physical device may fill several roles. The visibility logic
                // below depends on comparing roles with !=.
                WorkingTemperatureGenerator = GetWorkingInterfaceDevice(WorkingSolution, typeof(IThermoController).Name);
                WorkingHumidityGenerator = GetWorkingInterfaceDevice(WorkingSolution, typeof(IHygroController).Name);
                WorkingDewpointGenerator = GetWorkingInterfaceDevice(WorkingSolution, typeof(IDewpointController).Name);


                WorkingMultiChannelTemperatureCollector = GetWorkingInterfaceDevice(WorkingSolution, typeof(IMultiChannelTemperatureCollector).Name);
                WorkingTemperatureReference = GetWorkingInterfaceDevice(WorkingSolution, typeof(ITemperatureReference).Name);
                WorkingHumidityReference = GetWorkingInterfaceDevice(WorkingSolution, typeof(IHumidityReference).Name);
                WorkingDewpointReference = GetWorkingInterfaceDevice(WorkingSolution, typeof(IDewpointReference).Name);

                // Every visibility flag is cleared first, so only the flags set by the branch
                // taken below end up true.
                IsShowHumidityGenerator = IsShowTemperatureGenerator = IsShowDewpointGenerator = IsShowComboGenerator = false;

                IsShowHumidityReference = IsShowTemperatureReference = IsShowDewpointReference = IsShowComboReference = false;

                if (CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER) // 露点仪作为Generator
                {
                    IsShowDewpointGenerator = true;

                    // The reference panel is shown only when the dewpoint reference is a different
                    // device from the dewpoint generator.
                    if (WorkingDewpointGenerator != WorkingDewpointReference)
                        IsShowDewpointReference = true;

                }
                else if (CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR && (WorkingTemperatureGenerator == null || WorkingTemperatureReference == null))//露点湿度作为Generator、Reference
                {
                    IsShowHumidityGenerator = true;
                    if (WorkingHumidityGenerator != WorkingHumidityReference)
                        IsShowHumidityReference = true;
                }
                else
                {
                    // Separate temperature and humidity generators get two generator panels. A
                    // single device that generates both gets one combo generator panel instead.
                    if (WorkingHumidityGenerator != WorkingTemperatureGenerator)
                    {
                        IsShowHumidityGenerator = IsShowTemperatureGenerator = true;

                        if (WorkingHumidityGenerator != WorkingHumidityReference)
                        {
                            // When the humidity and temperature references are the same device,
                            // one combo reference panel replaces the two separate panels.
                            if (WorkingHumidityReference != WorkingTemperatureReference)
                            {
                                IsShowHumidityReference = true;
                                // The temperature reference panel is hidden when the temperature
                                // reference is the temperature generator itself.
                                if (WorkingTemperatureReference != WorkingTemperatureGenerator)
                                    IsShowTemperatureReference = true;
                            }
                            else
                                IsShowComboReference = true;
                        }
                        else
                        {
                            if (WorkingTemperatureGenerator != WorkingTemperatureReference)
                                IsShowTemperatureReference = true;
                        }
                    }
                    else
                    {
                        // Example: generator G fills both generator roles, with humidity reference
                        // H and temperature reference T. If H and T are distinct,
                        // IsShowHumidityReference is set, and IsShowTemperatureReference is also
                        // set because T != G. If H == T, only IsShowComboReference is set.
                        IsShowComboGenerator = true;
                        WorkingGenerator = WorkingHumidityGenerator;
                        if (WorkingHumidityReference != WorkingHumidityGenerator)
                        {
                            if (WorkingHumidityReference != WorkingTemperatureReference)
                            {
                                IsShowHumidityReference = true;
                                if (WorkingHumidityGenerator != WorkingTemperatureReference)
                                    IsShowTemperatureReference = true;
                            }
                            else
                                IsShowComboReference = true;
                        }
                        else
                        {
                            if (WorkingHumidityGenerator != WorkingTemperatureReference)
                                IsShowTemperatureReference = true;
                        }
                    }
                    // WorkingReference is assigned only in the combo case; otherwise it keeps
                    // whatever value it had before.
                    if (IsShowComboReference)
                        WorkingReference = WorkingHumidityReference;

                    if (WorkingTemperatureReference != null)
                    {
                        // True only when the temperature reference's device type ID equals the
                        // temperature sensor type.
                        IsTemperatureReferenceSensor = WorkingTemperatureReference.DeviceTypeID == DeviceType.TemperatureSensor.ID;
                    }

                    if (!string.IsNullOrEmpty(WorkingSolution.DefaultReferenceTemperatureSensorID) && WorkingTemperatureReference != null)
                    {
                        // The lab record for the default temperature sensor ID replaces the
                        // reference's LabDeviceInfo. The digits come from its thermometer
                        // indicator, or from its temperature-sensor indicator when there is none.
                        // If the record or both indicators are missing, RefTemperatureDigits keeps
                        // its previous value.
                        WorkingTemperatureReference.LabDeviceInfo = LabDeviceDAO.GetLabDeviceByDeviceID(WorkingSolution.DefaultReferenceTemperatureSensorID);

                        TGaugeTechnicalIndicator tempGaugeTechnicalIndicator = WorkingTemperatureReference.LabDeviceInfo?.TechnicalIndicatorManager.GetThermometerTechnicalIndicator();
                        if (tempGaugeTechnicalIndicator != null)
                            RefTemperatureDigits = tempGaugeTechnicalIndicator.TDecimalDigits;
                        else//针对标温计是一支PRT
                        {
                            TSensorTechnicalIndicator sensorGaugeTechnicalIndicator = WorkingTemperatureReference.LabDeviceInfo?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                            if (sensorGaugeTechnicalIndicator != null)
                                RefTemperatureDigits = sensorGaugeTechnicalIndicator.TDecimalDigits;
                        }
                    }
                }
                // The dewpoint meter's lab info is loaded here even when it is the same device ID
                // as the temperature sensor, so the humidity reference and digits are always set.
                if (!string.IsNullOrEmpty(WorkingSolution.DefaultReferenceDewPointMeterID))
                {
                    // This single lab record serves every dewpoint-meter use below, for
                    // temperature digits, humidity digits and the reference devices.
                    LabDevice refDewPointMeterDevice = LabDeviceDAO.GetLabDeviceByDeviceID(WorkingSolution.DefaultReferenceDewPointMeterID);

                    // The dewpoint meter sets the temperature digits only when no temperature lab
                    // record is attached. That includes the case where there is no temperature
                    // reference at all, and it leaves digits taken from the temperature sensor
                    // above untouched.
                    if (WorkingTemperatureReference?.LabDeviceInfo == null)
                    {
                        TGaugeTechnicalIndicator tempGaugeTechnicalIndicator = refDewPointMeterDevice.TechnicalIndicatorManager.GetThermometerTechnicalIndicator();
                        if (tempGaugeTechnicalIndicator != null)
                            RefTemperatureDigits = tempGaugeTechnicalIndicator.TDecimalDigits;
                    }
                    HygroGaugeTechnicalIndicator humidityGaugeTechnicalIndicator = refDewPointMeterDevice.TechnicalIndicatorManager.GetHygroGaugeTechnicalIndicator();
                    if (humidityGaugeTechnicalIndicator != null)
                        RefHumidityDigits = humidityGaugeTechnicalIndicator.DecimalDigits;
                    // The humidity reference receives the dewpoint meter record for any UUT type.
                    // The dewpoint reference receives it only when the UUT is a dewpoint meter.
                    if (WorkingHumidityReference != null)
                    {
                        WorkingHumidityReference.LabDeviceInfo = refDewPointMeterDevice;
                    }
                    if (WorkingDewpointReference != null && CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                    {
                        WorkingDewpointReference.LabDeviceInfo = refDewPointMeterDevice;
                    }
                }

                // Runs last, after every role, flag and digit count has been set, so each test
                // program builds its DUT panels from the final state.
                foreach (ThermohygrometerTestProgramViewModelBase vm in TestProgramViewModels)
                {
                    vm.InitDUTTestPanel();
                }
            }
        }

        /// <summary>
        /// The whole rebuild runs inside DispatcherInvoke. Its branch conditions mirror
        /// InitializeWorkingSolution, so the chart layout matches the panels chosen there.
        /// </summary>
        public void InitializeChart()
        {
            DispatcherInvoke(() =>
            {
                // Clearing DataLines and resetting AdditionalChart keeps a repeated call from
                // leaving lines or a secondary axis from an earlier setup.
                DataLines.Clear();
                string strSetTemperature = LanguageHelper.Instance.GetString("LANG_TESTPROGRAM_CONTROLT");
                string strSetHumidity = LanguageHelper.Instance.GetString("LANG_TESTPROGRAM_CONTROLH");
                string strSetDewpoint = LanguageHelper.Instance.GetString("LANG_TESTPROGRAM_CONTROLD");
                string strStandardTemperature = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCETEMPERATURE");
                string strStandardHumidity = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCEHUMIDITY");
                string strStandardDewpoint = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REFERENCEDEWPOINT");

                AdditionalChart = null;
                if (CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                {
                    ChartTitle = LanguageHelper.Instance.GetString("LANG_TESTPROGRAM_DEWPOINT") + "℃";

                    // The standard (reference) dewpoint line in blue is added only when the
                    // reference panel is shown. The box dewpoint line in red is always added.
                    if (IsShowDewpointReference)
                    {
                        StandardDewpointLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strStandardDewpoint, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Blue, 1d));
                        DataLines.Add(StandardDewpointLine);
                    }

                    BoxDewpointLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strSetDewpoint, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Red, 1d));
                    DataLines.Add(BoxDewpointLine);
                }
                else if (CurrentUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR && (WorkingTemperatureGenerator == null || WorkingTemperatureReference == null))
                {
                    ChartTitle = LanguageHelper.Instance.GetString("LANG_COMMON_HUMIDITY") + "%RH";
                    // Same pattern for humidity: blue reference line only when its panel is shown,
                    // and the red box line always.
                    if (IsShowHumidityReference)
                    {
                        StandardHumidityLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strStandardHumidity, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Blue, 1d));
                        DataLines.Add(StandardHumidityLine);
                    }

                    BoxHumidityLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strSetHumidity, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Red, 1d));
                    DataLines.Add(BoxHumidityLine);


                }
                else
                {

                    ChartTitle = LanguageHelper.Instance.GetString("LANG_COMMON_TEMPERATURE") + "℃";
                    // Temperature is plotted on the main axis. Humidity gets an additional chart
                    // named "HumidityLine" with its own right-hand vertical axis, and lines whose
                    // ChartName is "HumidityLine" are drawn against that axis.
                    AdditionalChart = new TimeAxisLineAdditionalChart()
                    {
                        Name = "HumidityLine",
                        VerticalAxisTitleText = LanguageHelper.Instance.GetString("LANG_COMMON_HUMIDITY") + "%RH",
                        ConjunctionMode = ChartConjunctionMode.ThroughoutIndependentAxes,
                        IsVerticalAxisVisible = true,
                        VerticalAxisPlacement = System.Windows.Controls.Dock.Right,
                        IsVerticalAxisTitleVisible = true,
                        IsHorizontalAxisVisible = false,
                        HorizontalAxisPlacement = System.Windows.Controls.Dock.Bottom,
                        IsHorizontalAxisTitleVisible = false
                    };


                    // Colors depend on whether the roles share a device. A separate temperature
                    // reference is drawn red with a green box line; otherwise the box line alone
                    // is red.
                    if (WorkingTemperatureReference != WorkingTemperatureGenerator)
                    {
                        StandardTemperatureLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strStandardTemperature, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Red, 1d));

                        BoxTemperatureLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strSetTemperature, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Green, 1d));


                        // The standard temperature line is added here, ahead of the box lines,
                        // giving the order: standard temperature, standard humidity, box
                        // temperature, box humidity.
                        DataLines.Add(StandardTemperatureLine);

                    }
                    else
                    {
                        BoxTemperatureLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strSetTemperature, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Red, 1d));
                    }

                    // For humidity, a separate reference gives a blue standard line and a purple
                    // box line; a shared device gives a single blue box line.
                    if (WorkingHumidityReference != WorkingHumidityGenerator)
                    {
                        StandardHumidityLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strStandardHumidity, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Blue, 1d));

                        BoxHumidityLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strSetHumidity, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Purple, 1d));
                        StandardHumidityLine.ChartName = "HumidityLine";

                        DataLines.Add(StandardHumidityLine);
                    }
                    else
                    {
                        BoxHumidityLine = new TimeAxisLineChartPolyLine<TimeAxisLineChartPoint>(strSetHumidity, new List<TimeAxisLineChartPoint>(), new Pen(Brushes.Blue, 1d));
                    }
                    // The box humidity line is always tied to the humidity axis, whichever branch
                    // created it.
                    BoxHumidityLine.ChartName = "HumidityLine";
                    DataLines.Add(BoxTemperatureLine);
                    DataLines.Add(BoxHumidityLine);
                }
            });
        }

        /// <summary>
        /// Reuses the existing collection when there is one, so anything bound to it keeps the same
        /// instance.
        /// </summary>
        private void InitializeCommunicationLines()
        {
            if (CommunicationLines == null)
                CommunicationLines = new ObservableCollection<CommunicationLine>();
            else
                CommunicationLines.Clear();
            // A default CommunicationLine always sits at index 0, followed only by the solution's
            // checked lines. When no line is checked, the LastOrDefault fallback in
            // InializeDigitalDUTPanelList therefore picks this default.
            CommunicationLines.Add(new CommunicationLine());
            if (WorkingSolution.CommunicationLines != null)
            {
                foreach(var commLine in WorkingSolution.CommunicationLines)
                {
                    if (commLine.IsChecked)
                        CommunicationLines.Add(commLine);
                }
            }
        }

        /// <summary>
        /// Rebuilt the same way as the communication lines: UnknownDevice always comes first, then
        /// the catalog entries matching the solution's model primary keys.
        /// </summary>
        private void InitializeCommunicableDUTDevice()
        {
            if (CommunicableDUTDeviceList == null)
                CommunicableDUTDeviceList = new ObservableCollection<CommunicableDUTDeviceInfo>();
            else
                CommunicableDUTDeviceList.Clear();
            CommunicableDUTDeviceList.Add(MeteorologicalDeviceHelper.UnknownDevice);
            if (WorkingSolution.CurrrentUUTTypeModelPrimaryKeyList != null)
            {
                foreach (string primaryKey in WorkingSolution.CurrrentUUTTypeModelPrimaryKeyList)
                {
                    // Dewpoint meter UUTs search the dewpoint meter catalog and sensor UUTs search
                    // the humidity sensor catalog. A key with no match is skipped, a repeated key
                    // is added again, and any other UUT type leaves only UnknownDevice in the
                    // list.
                    if (WorkingSolution.SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                    {
                        CommunicableDUTDeviceInfo dewPointMeter = MeteorologicalDeviceHelper.GetDewPointMeter().FirstOrDefault(x => x.PrimaryKey == primaryKey);
                        if (dewPointMeter != null)
                            CommunicableDUTDeviceList.Add(dewPointMeter);
                    }
                    if (WorkingSolution.SelectedUUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
                    {
                        CommunicableDUTDeviceInfo dewPointMeter = MeteorologicalDeviceHelper.GetHumiditySensor().FirstOrDefault(x => x.PrimaryKey == primaryKey);
                        if (dewPointMeter != null)
                            CommunicableDUTDeviceList.Add(dewPointMeter);
                    }
                }
            }            
        }

        /// <summary>
        /// With isRemove true, the matching digital panels of vm are removed; otherwise each one is
        /// given a device and a communication line, then added. A panel counts as digital when its
        /// UUT is a dewpoint meter, or a sensor with the sub-type ID tested here.
        /// </summary>
        public void InializeDigitalDUTPanelList(ThermohygrometerTestProgramViewModelBase vm, bool isRemove = false)
        {
            if (isRemove)
            {
                foreach (ThermohygrometerDUTTestPanel dut in vm.DUTTestPanelList)
                {
                    if (dut.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER || (dut.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR && dut.UUTInfo.SubUUTType.UUTTypeID == 60004002))
                        DigitalDUTPanelList.Remove(dut);
                }
            }
            else
            {
                foreach (ThermohygrometerDUTTestPanel dut in vm.DUTTestPanelList)
                {
                    if (dut.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER || (dut.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR && dut.UUTInfo.SubUUTType.UUTTypeID == 60004002))
                    {
                        // The device is resolved in three steps. First the stored primary key.
                        // Then a model substring match in either direction, skipped when the DUT
                        // model is empty: for example, DUT model "X10-A" matches a catalog model
                        // "X10". Finally the UnknownDevice entry.
                        dut.CommunicableDUTDevice = CommunicableDUTDeviceList.Where(t => t.PrimaryKey == dut.UUTInfo.CommunicableDUTDevicePrimaryKey).FirstOrDefault()
                                                                            ?? CommunicableDUTDeviceList.FirstOrDefault(t => !string.IsNullOrEmpty(dut.UUTInfo.Model) && (dut.UUTInfo.Model.Contains(t.Model) || t.Model.Contains(dut.UUTInfo?.Model)))
                                                                            ?? CommunicableDUTDeviceList.FirstOrDefault(t => t.PrimaryKey == MeteorologicalDeviceHelper.UnknownDevice.PrimaryKey);
                        // The line is resolved in three steps. First a line whose No, as a string,
                        // equals the stored line number. Then a valid line whose No equals the
                        // DUT's sequence number. Finally the last line in the list.
                        dut.CommunicationLine =  CommunicationLines.FirstOrDefault(t => t.No.ToString() == dut.UUTInfo.CommunicationLineNo)
                                               ?? CommunicationLines.FirstOrDefault(t => t.IsValid && t.No == dut.UUTInfo.SequenceNumber)
                                               ?? CommunicationLines.LastOrDefault();
                                                
                        DigitalDUTPanelList.Add(dut);
                    }
                }
            }
            // Raised in both modes, after DigitalDUTPanelList has changed.
            RaisePropertyChanged(() => IsShowAutoReadingPanel);
        }
    }
}
