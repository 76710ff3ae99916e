/*
 * View model that checks whether the devices of a subscribed test solution can be reached before a
 * test runs. Initial loads the solution configuration and starts Verify on a background thread.
 * Verify creates communication instances, opens each device in use and reads its code. Outside
 * test mode it also finds or saves lab device records for the device and for the external, inner
 * and multimeter modules the device reports. Failed devices go into NoPassDeviceList; the dialog
 * closes with true only when that list stays empty, otherwise the result grid is shown for the
 * commands in the Actions part.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DataAccess.Config;

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    public partial  class VerifyTestSolutionViewModel : ViewModel
    {
        /// <summary>
        /// Solution under verification. It is replaced by Initial and by Reselect, and Verify reads
        /// it from the background thread.
        /// </summary>
        public SubscribedTestSolutionDataView _TestSolution;
        /// <summary>
        /// Filled by MEF composition through Import; until then it is null. Config and Reselect
        /// pass it to the dialogs they open.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// The two grid visibilities switch between the progress view and the result view. Initial
        /// and Verify always set one of them Visible and the other Collapsed.
        /// </summary>
        private Visibility _VerifyGridVisibility;
        private Visibility _ResultGridVisibility;
        private Visibility _ReselectButtonVisibility = Visibility.Visible;
        /// <summary>
        /// Set from SystemTestDevice.IsTestMode each time Initial runs.
        /// </summary>
        public bool CanSkipVerify
        {
            get { return _CanSkipVerify; }
            set { SetPropertyValue<bool>(ref _CanSkipVerify, value, () => CanSkipVerify); }
        }
        private bool _CanSkipVerify = false;
     
        public Visibility VerifyGridVisibility
        {
            get { return _VerifyGridVisibility; }
            set { SetPropertyValue<Visibility>(ref _VerifyGridVisibility, value, () => VerifyGridVisibility); }
        }

        public Visibility ResultGridVisibility
        {
            get { return _ResultGridVisibility; }
            set { SetPropertyValue<Visibility>(ref _ResultGridVisibility, value, () => ResultGridVisibility); }
        }

        public Visibility ReselectButtonVisibility
        {
            get { return _ReselectButtonVisibility; }
            set { SetPropertyValue<Visibility>(ref _ReselectButtonVisibility, value, () => ReselectButtonVisibility); }
        }


        /// <summary>
        /// Devices from the loaded solution config. It is set only when ConfigXml is non-empty, so
        /// otherwise it keeps its previous value or stays null.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _SolutionDeviceList;        
        public ObservableCollection<ConfigurableDevice> SolutionDeviceList
        {
            get { return _SolutionDeviceList; }
            set { SetPropertyValue<ObservableCollection<ConfigurableDevice>>(ref _SolutionDeviceList, value, () => SolutionDeviceList); }
        }

        

        /// <summary>
        /// Devices that failed verification. Verify creates a new collection at the start of each
        /// run and adds to it only through DispatcherInvoke, so changes happen on the dispatcher
        /// thread.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _NoPassDeviceList;
        public ObservableCollection<ConfigurableDevice> NoPassDeviceList
        {
            get { return _NoPassDeviceList; }
            set { SetPropertyValue<ObservableCollection<ConfigurableDevice>>(ref _NoPassDeviceList, value, () => NoPassDeviceList); }
        }

        /// <summary>
        /// Every device returned by DeviceDAO. It is reloaded in Initial and passed to LoadConfig,
        /// both there and in Config.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> AllDeviceList;

        /// <summary>
        /// Thread running Verify. Retry replaces it, and Abort checks IsAlive before aborting it.
        /// </summary>
        private Thread verifyThread;


        #region Constructors
        /// <summary>
        /// Wires the five commands and then calls Initial. Because Initial starts verification,
        /// building this view model already begins talking to devices.
        /// </summary>
        public VerifyTestSolutionViewModel(SubscribedTestSolutionDataView testsolution, UUTType uutType)
        {
            CancelCommand = new DelegateCommand(Cancel);
            RetryCommand = new DelegateCommand(Retry);
            ConfigCommand = new DelegateCommand(Config);
            SkipCommand = new DelegateCommand(Skip);
            ReselectCommand = new DelegateCommand(Reselect);
            Initial(testsolution, uutType);
        }
        /// <summary>
        /// UUT type of the current run. It selects the devices in use, is passed to
        /// InitializeDevice, and is handed to the browser by Reselect.
        /// </summary>
        UUTType currentUUTType;
        /// <summary>
        /// Resets the grids to the progress view, stores the solution and UUT type, and reloads all
        /// devices. It loads the config only when ConfigXml is non-empty, then starts Verify on a
        /// new background culture-set thread. Reselect calls it again for a newly chosen solution.
        /// </summary>
        private void Initial(SubscribedTestSolutionDataView testsolution, UUTType uutType)
        {
            VerifyGridVisibility = Visibility.Visible;
            ResultGridVisibility = Visibility.Collapsed;

            CanSkipVerify = Cal2.Device.Base.SystemTestDevice.IsTestMode;

            _TestSolution = testsolution;
            this.currentUUTType = uutType;
            AllDeviceList = Cal2.DataAccess.Config.DeviceDAO.GetAllDevices();
            if (!string.IsNullOrEmpty(_TestSolution.ConfigXml))
            {
                
                _TestSolution.LoadConfig(AllDeviceList);

                SolutionDeviceList = _TestSolution.SolutionDeviceList;
            }

          

            verifyThread = new Thread(Verify);
            verifyThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(verifyThread);
            verifyThread.Start();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Runs on the background thread in phases. It installs drivers if needed, then creates
        /// communication instances and publishes global pressure-controller flags. It stops early
        /// on a creation failure or on unconfigured real hardware. Otherwise it checks each device
        /// in use, and closes with true only if none failed.
        /// </summary>
        void Verify()
        {
            VerifyGridVisibility = Visibility.Visible;
            ResultGridVisibility = Visibility.Collapsed;


            // Detection and installation run through DispatcherInvoke, on the dispatcher thread,
            // and only when the solution reports devices that need drivers.
            if (_TestSolution.TestSolution.HasInstallDriverDevices())
                DispatcherInvoke(() =>
                {
                    _TestSolution.TestSolution.DetectAndAutoInstallDeviceDrivers(true);
                });

            // A fresh list each run, so a Retry starts from an empty result.
            this.NoPassDeviceList = new ObservableCollection<ConfigurableDevice>();
           bool existsConnect = false;
           bool existsCanNotGetStableReadingPPC = false;
          bool IsInitError = false;
            // First pass over all solution devices. The first device whose CreateCommInstance
            // returns false stops the loop and marks an init error. existsConnect becomes true if
            // any created device is not virtual. The stable-reading flag is reassigned for each
            // non-virtual pressure controller, so the last one decides. Example: controller A
            // implements ICanNotGetStableState and a later controller B does not, so the flag ends
            // false.
            foreach (ConfigurableDevice device in _TestSolution.TestSolution.SolutionDeviceList)
            {
               if(!device.CreateCommInstance())
               {
                   IsInitError = true;
                   break;
               }
                if (!device.CommInstance.IsVirtualed)
                {
                    existsConnect = true;

                    if (device.CommInstance is IPressureController)
                    {
                        existsCanNotGetStableReadingPPC = device.CommInstance is ICanNotGetStableState ;
                    }
                }
            }
           // Written before the init-error check, so these flags reflect only the devices created
           // before any failure.
           GlobalParam.Instance.IsStableByPressureController = existsConnect;
            GlobalParam.Instance.CanPressureControllerGetStable = !existsCanNotGetStableReadingPPC;

          
            // A creation failure shows the result grid while NoPassDeviceList is still empty, and
            // the dialog stays open.
            if (IsInitError)
            {
                VerifyGridVisibility = Visibility.Collapsed;
                ResultGridVisibility = Visibility.Visible;
                return;
            }
           
            // Real hardware with no saved device config: every non-virtual device gets the
            // localized not-configured message and is listed as failed. Verification stops here
            // without opening any device.
            if (existsConnect && string.IsNullOrEmpty(_TestSolution.SolutionDeviceConfigXML))
            {
                foreach (ConfigurableDevice device in _TestSolution.TestSolution.SolutionDeviceList)
                {
                    if (!device.CommInstance.IsVirtualed)
                    {
                        device.CommunicationVerifyMessage =
                            LanguageHelper.Instance.GetString("LANG_DOMAIN_DUTCONNECTSTATUS_NOTCONFIGURED");

                        DispatcherInvoke(() =>
                                             {
                                                 NoPassDeviceList.Add(device);
                                             });

                    }
                }
                VerifyGridVisibility = Visibility.Collapsed;
                ResultGridVisibility = Visibility.Visible;
                return;            
            }

            // Second pass, limited to the devices in use for the current UUT type.
            ObservableCollection<ConfigurableDevice> solutionDevices =  _TestSolution.TestSolution.GetUsingSolutionDevices(currentUUTType);

            foreach (var device in solutionDevices)
            {
                // The try covers the whole check of one device, so an error fails only that device
                // and the loop continues. A ThreadAbortException raised by Abort is caught here
                // without marking a failure, but .NET raises it again at the end of the catch, so
                // the finally block runs and the loop ends.
                try
                {
                    // An invalid communication config fails the device before anything is opened.
                    // A null config view model skips this check.
                    if (device.CommunicationConfigViewModel != null && !device.CommunicationConfigViewModel.
                        ValidCommunicationConfig())
                    {
                        DispatcherInvoke(() =>
                                             {
                                                 NoPassDeviceList.Add(device);
                                             });

                        continue;
                    }

                    // In HostToRelay mode the selected relay's communication instance becomes the
                    // host, assigned before InitializeCommunication and Open.
                    if (device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.HostToRelay &&
                        device.CommunicationConfigViewModel != null &&
                        device.CommunicationConfigViewModel.SelectedHostToRelayDevice != null)
                    {
                        device.CommInstance.HostDevice = device.CommunicationConfigViewModel.SelectedHostToRelayDevice.CommInstance;
                    }

                    // Cascade and Custom devices are neither opened nor checked, so they count as
                    // passed. The finally block still runs and closes Custom-mode devices that are
                    // not virtual.
                    if (device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Cascade || device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.Custom)
                    {
                        continue;
                    }


                    device.CommInstance.InitializeCommunication(device.CurrentCommunicationConfig);

                    // Open returning false fails the device; the finally block still calls Close.
                    if (!device.CommInstance.Open())
                    {
                        DispatcherInvoke(() =>
                                            {
                                                NoPassDeviceList.Add(device);
                                            });
                        continue;
                    }
                    // Retries are set to 0 for the IsExist probe, so an absent device gets a
                    // single attempt. They are set back to 2 for the reads that follow, and again
                    // after Close in finally.
                    if (device.CommInstance.DeviceCommInstance != null) device.CommInstance.DeviceCommInstance.RetryCount = 0;
                    if (!device.CommInstance.IsExist())
                    {
                        DispatcherInvoke(() =>
                        {
                            NoPassDeviceList.Add(device);
                        });
                        continue;
                    }

                    if (device.CommInstance.DeviceCommInstance != null) device.CommInstance.DeviceCommInstance.RetryCount = 2;
                    // The code read from the device is the key for looking up, creating and saving
                    // its lab device record.
                    string deviceNo = device.CommInstance.GetDeviceCode();             
                  
                   
                    // Devices implementing IIgnoreAddStdInstrument pass once they answer, with no
                    // lab record work.
                    var ignoreAddStdInstrument = device.CommInstance as IIgnoreAddStdInstrument;
                    if (ignoreAddStdInstrument != null)
                    {
                        continue;
                    }

				    // A serial rejected by ValidateDeviceSN skips all record work, but the device
				    // is still not counted as failed.
				    IValidationDeviceSN valSNDevice = device.CommInstance as IValidationDeviceSN;
                    if (valSNDevice != null && !valSNDevice.ValidateDeviceSN(deviceNo))
                    {
                        continue;
                    }

                    // The lookup by device ID and code runs even in test mode. Only outside test
                    // mode are missing records created and linked modules registered.
                    device.LabDeviceInfo = LabDeviceDAO.GetLabDeviceByDeviceNo(device.ID, deviceNo);
                    if (!Cal2.Device.Base.SystemTestDevice.IsTestMode)
                    {
                        // No stored record, so a new one is built and its pressure range is filled
                        // from the first source that provides one. The technical specification is
                        // then serialized and the record saved. LabDeviceInfo is set only if Save
                        // succeeds, and every later module step in this block requires it.
                        if (device.LabDeviceInfo == null)
                        {
                            LabDevice labDevice = device.CreateLabDeviceInstance();
                           
                            labDevice.DeviceNo = deviceNo;

                            // Range sources are tried in order while PressureGauge_Range is still
                            // empty. First come the inner pressure modules, then a multi-range
                            // device, then a single-range gauge. The variable pressureGauge holds
                            // the IMultiPressureRange cast and multiPressureRangeDevice holds the
                            // IPressureGauge cast.
                            if (string.IsNullOrEmpty(labDevice.PressureGauge_Range))
                            {
                                var pressureControllerDevice = device.CommInstance as IGetInnerPressureModuleInfo;
                                if (pressureControllerDevice != null)
                                {
                                    List<PressureModuleInfo> moduleInfo = pressureControllerDevice.GetInnerPressureModuleInfo();
                                    List<PressureRange> pressureRange = GetPressureRangeFromPressureModuleInfo(moduleInfo);
                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref labDevice, pressureRange);
                                }
                            }
                            if (string.IsNullOrEmpty(labDevice.PressureGauge_Range))
                            {
                                var pressureGauge = device.CommInstance as IMultiPressureRange;
                                var multiPressureRangeDevice = device.CommInstance as IPressureGauge;
                                if (pressureGauge != null)
                                {
                                    MultiPressureRange pressureRange = pressureGauge.GetMultiPressureRange();
                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref labDevice, pressureRange.Ranges);
                                   
                                }
                                else if (multiPressureRangeDevice != null)
                                {
                                    if (device.CommInstance != null)
                                    {
                                        // The gauge is initialized as IPressureGauge with the
                                        // current UUT type and global work mode before its range
                                        // is read.
                                        device.CommInstance.InitializeDevice(new DeviceInitializationArgument {UUTType = currentUUTType, InterfaceTypes = new List<System.Type>
                                            {  
                                                typeof(IPressureGauge)
                                            }, WorkMode = GlobalParam.Instance.WorkMode});
                                    }
                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref labDevice,new List<PressureRange>{multiPressureRangeDevice.GetPressureRange()} );


                                }
                            }
                            // The specification XML is rebuilt from the indicator manager just
                            // before saving, so it includes any ranges added above.
                            labDevice.TechnicalSpecification = labDevice.TechnicalIndicatorManager.BuildXml();
                            if (LabDeviceDAO.Save(labDevice))
                                device.LabDeviceInfo = labDevice;
                        }


                        // Linked-module registration needs a lab record, either found or just
                        // saved.
                        if (device.LabDeviceInfo != null)
                        {
                            var pc = device.CommInstance as IPressureController;
                            if (pc != null)
                            {
                                //out pressurecontroller module
                                if (device.CommInstance is IAutoApplyExternalPressureModuleForMeasure)
                                {
                                    // For controllers that implement
                                    // IAutoApplyExternalPressureModuleForMeasure, the attached
                                    // external module is registered when it has a serial number.
                                    // An existing record is added once per DeviceNo; if its
                                    // PressureGauge_Range is blank, its range and specification
                                    // are filled and saved first. A missing record is created,
                                    // given the serial as DeviceNo, and added only if Save
                                    // succeeds.
                                    PressureModuleInfo pressureModuleInfo = pc.GetExtenalPressureModuleInfo();
                                    if (pressureModuleInfo != null && !string.IsNullOrEmpty(pressureModuleInfo.SerialNumber))
                                    {
                                        if (device.ExternalDevices == null)
                                            device.ExternalDevices = new List<LabDevice>();

                                        LabDevice extenalPmInfo = LabDeviceDAO.GetLabDeviceByDeviceNo(pressureModuleInfo.SerialNumber);

                                        List<PressureRange> pressurerange = GetPressureRangeFromPressureModuleInfo(pressureModuleInfo);
                                        if (extenalPmInfo != null)
                                        {
                                            if (!device.ExternalDevices.Any(t => t.DeviceNo == extenalPmInfo.DeviceNo))
                                            {
                                                if (extenalPmInfo != null &&
                                                    string.IsNullOrWhiteSpace(extenalPmInfo.PressureGauge_Range))
                                                {
                                                    LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref
                                                                                                       extenalPmInfo,
                                                                                                       pressurerange);
                                                    extenalPmInfo.TechnicalSpecification =
                                                        extenalPmInfo.TechnicalIndicatorManager.BuildXml();
                                                    LabDeviceDAO.Save(extenalPmInfo);
                                                }
                                                device.ExternalDevices.Add(extenalPmInfo);
                                            
                                            }
                                        }
                                        else
                                        {
                                            LabDevice labDevice = device.CreateExtenalPressureModuleInstance(pressureModuleInfo);
                                            LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref labDevice,
                                                                                                      pressurerange);
                                            labDevice.TechnicalSpecification =
                                                labDevice.TechnicalIndicatorManager.BuildXml();
                                            labDevice.DeviceNo = pressureModuleInfo.SerialNumber;
                                            if (LabDeviceDAO.Save(labDevice))
                                            {
                                                device.ExternalDevices.Add(labDevice);
                                            }
                                        }
                                    }
                                }
                                // Every pressure controller also reports an external pressure
                                // standard, handled like the module above. The difference is that
                                // an existing record is added as it is, without filling a blank
                                // range.
                                PressureModuleInfo ppcInfo = pc.GetExtenalPressureStandardDeviceInfo();
                                if (ppcInfo != null && !string.IsNullOrEmpty(ppcInfo.SerialNumber))
                                {
                                    if (device.ExternalDevices == null)
                                        device.ExternalDevices = new List<LabDevice>();

                                    LabDevice extenalPmInfo = LabDeviceDAO.GetLabDeviceByDeviceNo(ppcInfo.SerialNumber);
                                    if (extenalPmInfo != null)
                                    {
                                        if (!device.ExternalDevices.Any(t => t.DeviceNo == extenalPmInfo.DeviceNo))
                                            device.ExternalDevices.Add(extenalPmInfo);
                                    }
                                    else
                                    {
                                        LabDevice labDevice = device.CreateExtenalPressureModuleInstance(ppcInfo);
                                        List<PressureRange> pressurerange = GetPressureRangeFromPressureModuleInfo(ppcInfo);
                                        LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref labDevice,
                                                                                                  pressurerange);
                                        labDevice.TechnicalSpecification = labDevice.TechnicalIndicatorManager.BuildXml();
                                        labDevice.DeviceNo = ppcInfo.SerialNumber;
                                        if (LabDeviceDAO.Save(labDevice))
                                        {
                                            device.ExternalDevices.Add(labDevice);
                                        }
                                    }                              
                                }
                               
                            }

                            // Manually switched measure modules are only saved as new records when
                            // none exists. They are not added to ExternalDevices or InnerDevices,
                            // and a failed Save is ignored.
                            if (device.LabDeviceInfo != null && device.CommInstance is IManualSwitchMeasurePressureModule)
                            {
                                var manualSwitchMeasurePressureModuleDev =
                                    device.CommInstance as IManualSwitchMeasurePressureModule;
                                if (manualSwitchMeasurePressureModuleDev != null)
                                {
                                    List<PressureModuleInfo> pressureModuleInfos =
                                        manualSwitchMeasurePressureModuleDev.GetMultiMeasureModule();
                                    foreach (PressureModuleInfo pressureModuleInfo in pressureModuleInfos)
                                    {
                                        if (pressureModuleInfo != null &&
                                            !string.IsNullOrEmpty(pressureModuleInfo.SerialNumber))
                                        {
                                            LabDevice labDevice =
                                                LabDeviceDAO.GetLabDeviceByDeviceNo(pressureModuleInfo.SerialNumber);

                                            if (labDevice == null)
                                            {
                                                LabDevice labDeviceWithPressureModule =
                                                    device.CreateExtenalPressureModuleInstance(pressureModuleInfo);
                                                // The module name is used for both DeviceName and
                                                // Model of the new record.
                                                labDeviceWithPressureModule.DeviceName = pressureModuleInfo.Name;
                                                labDeviceWithPressureModule.DeviceNo =
                                                    pressureModuleInfo.SerialNumber;
                                                labDeviceWithPressureModule.Model = pressureModuleInfo.Name;

                                                List<PressureRange> pressurerange = GetPressureRangeFromPressureModuleInfo(pressureModuleInfo);

                                                LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref labDeviceWithPressureModule,
                                                                                                   pressurerange);

                                                labDeviceWithPressureModule.TechnicalSpecification =
                                                    labDeviceWithPressureModule.TechnicalIndicatorManager.BuildXml();

                                                LabDeviceDAO.Save(labDeviceWithPressureModule);
                                            }
                                        }
                                    }
                                }
                            }


                            // Inner modules are registered only when the solution does not use
                            // specified references and asks for inner module info. Found records
                            // go into InnerDevices once per DeviceNo, and new ones only after a
                            // successful Save.
                            if (!_TestSolution.IsUsingSpecifiedReferences && _TestSolution.IsAddInnerModuleInfo)
                            {
                                if (device.LabDeviceInfo != null && device.CommInstance is IGetInnerPressureModuleInfo)
                                {
                                var pressureControllerDevice = device.CommInstance as IGetInnerPressureModuleInfo;
                                    if (pressureControllerDevice != null)
                                    {
                                        List<PressureModuleInfo> pressureModuleInfos =
                                            pressureControllerDevice.GetInnerPressureModuleInfo();
                                        if (pressureModuleInfos != null && pressureModuleInfos.Count > 0)
                                        {
                                            foreach (PressureModuleInfo pressureModuleInfo in pressureModuleInfos)
                                            {
                                                if (pressureModuleInfo != null &&
                                                    !string.IsNullOrEmpty(pressureModuleInfo.SerialNumber))
                                                {
                                                    // The list is created lazily on the first module
                                                    // with a serial number, so a controller with no such
                                                    // module keeps InnerDevices unchanged.
                                                    if (device.InnerDevices == null)
                                                        device.InnerDevices = new List<LabDevice>();

                                                    LabDevice extenalPmInfo =
                                                        LabDeviceDAO.GetLabDeviceByDeviceNo(
                                                            pressureModuleInfo.SerialNumber);
                                                    if (extenalPmInfo != null)
                                                    {
                                                        if (
                                                            !device.InnerDevices.Any(
                                                                t => t.DeviceNo == extenalPmInfo.DeviceNo))
                                                            device.InnerDevices.Add(extenalPmInfo);
                                                    }
                                                    else
                                                    {
                                                        LabDevice labDevice =
                                                            device.CreateExtenalPressureModuleInstance(
                                                                pressureModuleInfo);
                                                        List<PressureRange> pressurerange =  GetPressureRangeFromPressureModuleInfo(pressureModuleInfo);
                                                        LabDeviceHelper.UpdateLabDeviceAccuracyTechnicalIndicator(ref
                                                                                                           labDevice,
                                                                                                           pressurerange);
                                                        labDevice.TechnicalSpecification =
                                                            labDevice.TechnicalIndicatorManager.BuildXml();
                                                        labDevice.DeviceNo = pressureModuleInfo.SerialNumber;

                                                        if (LabDeviceDAO.Save(labDevice))
                                                        {
                                                            device.InnerDevices.Add(labDevice);
                                                        }
                                                    }                                                
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // An external multimeter is registered only if it reports itself
                            // present and returns a non-empty serial number. An existing record is
                            // added once per DeviceNo. Otherwise a record is built from the serial
                            // and the reported type, and is added if Save succeeds.
                            var externalMultimeter = device.CommInstance as IExternalMultimeter;
                            if (device.LabDeviceInfo != null && externalMultimeter !=null
                                && externalMultimeter.IsExternalMultimeterExist())
                            {
                                string serialNumber = externalMultimeter.GetExternalMultimeterSerialNumber();
                                if (!string.IsNullOrEmpty(serialNumber))
                                {
                                    if (device.ExternalMultimeters == null) device.ExternalMultimeters = new List<LabDevice>();

                                    LabDevice multimeterInfo = LabDeviceDAO.GetLabDeviceByDeviceNo(serialNumber);
                                    if (multimeterInfo != null)
                                    {
                                        if (!device.ExternalMultimeters.Any(t => t.DeviceNo == multimeterInfo.DeviceNo)) device.ExternalMultimeters.Add(multimeterInfo);
                                    }
                                    else
                                    {
                                        string multimeterType = externalMultimeter.GetExternalMultimeterType();
                                        LabDevice labDevice = device.GetExtenalMultimeterInstance(serialNumber, multimeterType);
                                        labDevice.DeviceNo = serialNumber;
                                        if (LabDeviceDAO.Save(labDevice)) device.ExternalMultimeters.Add(labDevice);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (ThreadAbortException) { }
                catch (Exception e)
                {
                    // Any other error is logged and fails the device. The inner try keeps a
                    // failing dispatcher call from escaping into the loop.
                    Cal2Logger.Instance.Exception(e);
                    try
                    {
                        DispatcherInvoke(() =>
                                             {
                                                 NoPassDeviceList.Add(device);
                                             });
                    }
                    catch { }
                }
                finally
                {
                    try
                    {
                        // Runs for every device in use, including skipped and failed ones. Devices
                        // that are not virtual and not in Cascade mode are closed and their
                        // retries reset to 2. Errors while closing are ignored.
                        if (!device.CommInstance.IsVirtualed && device.CurrentCommunicationConfig.CommunicationMode != CommunicationMode.Cascade)
                        {
                            device.CommInstance.Close();
                            if (device.CommInstance.DeviceCommInstance != null) device.CommInstance.DeviceCommInstance.RetryCount = 2;
                        }
                    }
                    catch { }
                }


            }
            // Any failure leaves the dialog open on the result grid, so the user can retry,
            // reconfigure, reselect, skip or cancel.
            if (NoPassDeviceList.Count > 0)
            {
                VerifyGridVisibility = Visibility.Collapsed;
                ResultGridVisibility = Visibility.Visible;
                return;

            }

            try
            {
                // On success the list is cleared and the dialog closes with true, both on the
                // dispatcher thread. An exception here is swallowed, and the dialog stays on the
                // progress grid.
                DispatcherInvoke(
                    () =>
                        {
                            NoPassDeviceList.Clear();
                            RaiseCloseRequest(true);
                        });
            }
            catch { }
           
        }
        #endregion

       
    }
}
