/*
 * Runs the 2025 temperature transmitter test program, building one
 * TemperatureTransmitter2025TestPanelViewModel per unit under test and reading a multimeter while
 * a calibration runs. Opening a calibration profile copies its display-check flag, and
 * SetMultimeterGear prepares the meter, switching a HART transmitter's display to its AO item.
 * ReadUUTLiveData loops until the program finishes or stops, writing each reading to
 * CurrentMultimeterValue; with no meter or a virtual one it makes up values around the expected
 * output of the current set point. UUTs arrive through a batch dialog, an edit dialog or a device
 * scan, and every path ends in AddUUTPanel appending to UUTTestPanels.
 */
using Cal2.DomainModel;
using Cal2.Wpf.Modules.ProcessTestProgram.Views;
using System;
using System.Text;
using System.Threading;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

using System.ComponentModel.Composition;

using Selbera.Domain;

using Selbera.Comm.Common;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;


using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Base;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.Constants;
using Cal2.Device.Interfaces.Base;
using Cal2.Exceptions;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    [ExportViewModel("Cal2ProcessTemperatureTransmitter2025TestProgramVM")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TemperatureTransmitter2025TestProgramViewModel : ProcessTestProgramViewModel
    {
        #region 构造函数

        public TemperatureTransmitter2025TestProgramViewModel()
        {
            _View = "Cal2UI_ProcessTestProgram_TemperatureTransmitter2025View";
            // These flags show the scan button that leads to ScanUUT and mark this program as one
            // that reads a multimeter.
            IsShowScanUUTButton = true;
            IsUseMultimeter = true;
        }

        #endregion 构造函数

        #region 方法

        #region 工作方法

        public override bool OpenCalibrationProfile()
        {
            bool re = base.OpenCalibrationProfile();
            // The display check applies only to transmitter profiles; any other profile or none
            // turns it off, and the base result is returned either way.
            if (CalibrationProfile == null || (CalibrationProfile as Pro_TransmittersCalibrationProfile) == null)
            {
                IsCheckDisplayValue = false;
            }
            else
            {
                IsCheckDisplayValue = (CalibrationProfile as Pro_TransmittersCalibrationProfile).IsCheckDisplayValue;
            }
            return re;
        }

        protected override void OpenDataInputPanel()
        {
            // Unlike the switch program this does not run the base behaviour; it only flags every
            // panel as saving values on click, and every panel must be a
            // ProcessUUTTestPanelViewModelBase or the foreach cast throws.
            foreach (ProcessUUTTestPanelViewModelBase uutTestPanelViewModel in UUTTestPanels)
            {
                uutTestPanelViewModel.IsClickSaveValueCommand = true;
            }
        }

        #endregion 工作方法

        public override bool SetMultimeterGear(UUTBaseInfo uutInfo)
        {
            // In system test mode no device is touched and the gear counts as set.
            if (SystemTestDevice.IsTestMode)
                return true;
            Pro_TemperatureTransmitterGaugeInfo info = uutInfo as Pro_TemperatureTransmitterGaugeInfo;
            // Anything that is not temperature transmitter info cannot be prepared here and
            // reports failure.
            if (info == null)
                return false;

            if (info.SubUUTType.UUTTypeID == SubUUTTypeConstant.PROCESS_TRANSMITTER_HART)//温度变送器2025
            {
                // The HART path needs a working multimeter whose comm object is an
                // IHARTTransmitter; if either is missing the call returns false instead of
                // throwing.
                if (WorkingMultimeter == null)
                    return false;
                IHARTTransmitter hartInstance = WorkingMultimeter.CommInstance as IHARTTransmitter;
                if (hartInstance == null)
                    return false;
                bool result = hartInstance.SetHartProcessDisplay(HartProcessItem.AO);
                return result;
            }
            else
            {
                // Non-HART subtypes use the base gear setup for the same info.
                return base.SetMultimeterGear(info);
            }
            
        }

        public override void OnStoppingCalibration()
        {
            base.OnStoppingCalibration();

            foreach (var uut in UUTTestPanels)
            {
                ((uut as ProcessUUTTestPanelViewModelBase)).OnStoppingCalibration();
            }
        }

        public override void ReadUUTLiveData()
        {
           
            // Only the first panel's info is used for simulated values, so simulation follows the
            // first UUT even when several are loaded.
            Pro_TemperatureTransmitterGaugeInfo uutInfo = UUTTestPanels[0].UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            Random rnd = new Random(Guid.NewGuid().GetHashCode());
            // Stopping counts as an exit state as well as Stopped and Finished, so the loop ends
            // as soon as a stop begins rather than when it completes.
            while (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
            {
                //Do not delte it
                DispatcherSleeper.Sleep(0.3);
                // A null meter or a virtual comm instance switches to simulated readings, so the
                // screen still shows live values without hardware.
                if (WorkingMultimeter == null || WorkingMultimeter.CommInstance.IsVirtualed)
                {
                    // rnd.Next(0, 2) yields 0 or 1, so the sign is -1 or 1; with an expected
                    // output of 12 mA, sign -1 and offset 0.05 the value is 11.95, rounded to four
                    // decimals.
                    int posorneg = rnd.Next(0, 2) * 2 - 1; //-1 or 1
                    double offset = rnd.NextDouble() / 10; //module 0.1
                    double value = Math.Round(uutInfo.GetStandardOutputValue(CurrentSetPoint.SetPoint) + posorneg * offset, 4);
                    CurrentMultimeterValue = PhysicalQuantity.CreateRightInstance(value, uutInfo.OutputSignalUnit.Name);
                }
                else
                {
                    try
                    {
                        PhysicalQuantity value = null;

                        // In system test mode the real branch reads nothing and leaves the last
                        // value in place.
                        if (!SystemTestDevice.IsTestMode)
                        {
                            if (WorkingMultimeter != null && !WorkingMultimeter.CommInstance.IsVirtualed)
                            {
                                // An offline meter is not queried, so value stays null and the
                                // displayed reading is cleared below.
                                if(WorkingMultimeter.CommInstance.Online)
                                    value = ((IMultimeter)WorkingMultimeter.CommInstance).GetMeasurementValue();
                                if (value == null || PhysicalQuantity.IsEmpty(value))
                                {
                                    CurrentMultimeterValue = null;
                                }
                                else
                                {
                                    CurrentMultimeterValue = PhysicalQuantity.CreateRightInstance(value.Value, value.Unit);
                                }
                            }
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // Thread abort and UserException end the read loop at once rather than
                        // retrying.
                        return;
                    }
                    catch (UserException)
                    {
                        // 如果在设备未连接上时启动线程，会抛出该异常    
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Other errors are logged only while the program is still running, and the
                        // loop carries on to the next read.
                        if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
            }
        }

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // Runs after the base has built the panels, so SetUUTMultimeters can walk the full
            // list.
            SetUUTMultimeters();
        }

        public override void SetUUTMultimeters()
        {
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                Pro_TemperatureTransmitterGaugeInfo info = UUTTestPanels[i].UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
                // Every panel's info must be temperature transmitter info and every panel a
                // TemperatureTransmitter2025TestPanelViewModel, since both casts are used without
                // null checks.
                if (info.TransMittersType.UUTTypeID == SubUUTTypeConstant.PROCESS_TRANSMITTER_HART && !(UUTTestPanels[i] as TemperatureTransmitter2025TestPanelViewModel).IsElectricSignalData)
                {
                }
            }
        }

        public override Cal2.Wpf.Modules.TestProgramBase.ViewModels.UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            TemperatureTransmitter2025TestPanelViewModel testPanelViewModel = new TemperatureTransmitter2025TestPanelViewModel(uutInfo, TestConfiguration, this);
            return testPanelViewModel;
        }

        protected override void BatchNewUUT()
        {
            try
            {
                Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel vm = new Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel(TestConfiguration);

                // Only an explicit true from the dialog adds the listed UUTs; false or null
                // discards them.
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);
                if (result == true)
                {
                    ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Dialog and add failures go to the shared exception handler instead of reaching
                // the caller.
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(Cal2.DomainModel.UUT uut)
        {

            // The handler lets the edit dialog add saved UUTs to this program through AddUUTPanel.
            Cal2.Wpf.Modules.UUT.ViewModels.RefreshUUTHandler handler = new Cal2.Wpf.Modules.UUT.ViewModels.RefreshUUTHandler(AddUUTPanel);
            Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel editUUTViewModel = new Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel(uut, handler, this.TestConfiguration.Configuration)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType=false
            };

            bool? result = Cal2.Wpf.ModuleBase.ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", editUUTViewModel, View, MyWindow);
            if (result == true)
            {
                // A missing resolution only warns; the UUT is still added.
                if (!editUUTViewModel.UUT.Resolution.HasValue)
                    Cal2.Wpf.ModuleBase.ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // Batch mode gives each UUT in the batch list a panel; a null or empty list adds
                // none.
                if (!editUUTViewModel.IsBatchMode)
                {
                    AddUUTPanel(editUUTViewModel.UUT);
                }
                else
                    if (editUUTViewModel.BatchUUTList != null && editUUTViewModel.BatchUUTList.Count > 0)
                    {
                        foreach (var one in editUUTViewModel.BatchUUTList)
                        {
                            AddUUTPanel(one);
                        }
                    }
            }
        }

        protected override void AddUUTPanel(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uut)
        {
            TemperatureTransmitter2025TestPanelViewModel uutPanelViewmodel = new TemperatureTransmitter2025TestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(uutPanelViewmodel);
        }

        public override void ScanUUT()
        {
            Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew.Pro_ScanTemperatureTransmitterViewModel vm;
            // The scan dialog is opened for the HART transmitter subtype only.
            vm = new Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew.Pro_ScanTemperatureTransmitterViewModel(SubUUTTypeConstant.PROCESS_TRANSMITTER_HART);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_Scan_Pro_TemperatureTransmitterView", vm);
            if (result == true)
            {
                // Confirming the scan with no device selected adds nothing.
                if (vm.SelectedScanedDevice == null)
                    return;

                Cal2.DomainModel.UUT uut = new Cal2.DomainModel.UUT();
                // The new UUT takes the program's current UUT type before its fields are filled.
                uut.CurrentUUTType = this.TestConfiguration.Configuration.CurrentUUTType;
                RefreshUUTHandler handler = new RefreshUUTHandler(AddUUTPanel);
                Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel editUUTViewModel = new Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel(uut, handler, TestConfiguration.Configuration)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                    IsShowOnlyAddBtn = true,
                    IsTestProgramEntry = true,
                    IsEnableEditUUTType = false
                };
                Pro_TemperatureTransmitterGaugeInfo scanUut = vm.SelectedScanedDevice.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
                if (scanUut != null)
                {
                    editUUTViewModel.UUT.Name = scanUut.UUTName;
                    editUUTViewModel.UUT.FactoryNo = scanUut.FactoryNo;
                    editUUTViewModel.UUT.ManufacturerName = scanUut.Manufacturer;
                    editUUTViewModel.UUT.InputSignalLRV = scanUut.InputSignalLRV;
                    editUUTViewModel.UUT.InputSignalURV = scanUut.InputSignalURV;
                    editUUTViewModel.UUT.Pro_InputSignalUnit = scanUut.InputSignalUnit;
                    editUUTViewModel.UUT.TransferFunctionObject = scanUut.TransferFunction;
                    editUUTViewModel.UUT.Pro_InputSignalTypeObject = scanUut.InputSignalType;
                    editUUTViewModel.UUT.OutputSignalLRV = scanUut.OutputSignalLRV;
                    editUUTViewModel.UUT.OutputSignalURV = scanUut.OutputSignalURV;
                    // The output unit is always mA, whatever the scanned device reports.
                    editUUTViewModel.UUT.Pro_OutputSignalUnit = ElectricSignalUnit.mA;
                    editUUTViewModel.UUT.Resolution = scanUut.Resolution;
                    editUUTViewModel.UUT.UUTSubTypeID = SubUUTTypeConstant.PROCESS_TRANSMITTER_HART;
                    // Set after the scanned input signal type above, so this temperature subtype
                    // is the value the UUT keeps.
                    editUUTViewModel.UUT.Pro_InputSignalTypeObject=Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureSubUUTType((int)UUTTypeEnum.Temperature_IndicatorOrSwitch);
                    // Only a scan result of the expected info type is copied and added through the
                    // edit view model.
                    editUUTViewModel.Add();
                }
                // The panel is added whether or not the scanned info matched; if it did not, it is
                // built from the UUT with only its type set.
                AddUUTPanel(editUUTViewModel.UUT);
                // The edit view model is disposed right after use, because no dialog was shown for
                // it.
                editUUTViewModel.Dispose();
            }
        }

        public override bool ValidUUTInfo()
        {
            if (!base.ValidUUTInfo())
            {
                return false;
            }
            return true;
        }

        #endregion 方法
    }
}
