/*
 * Runs the temperature-transmitter process test program. Units under test are added through an
 * edit dialog, a batch dialog or a HART device scan, and each one gets a
 * TemperatureTransmitterTestPanelViewModel in UUTTestPanels. During a run, ReadUUTLiveData polls
 * the working multimeter until the program status is Finished, Stopping or Stopped, and keeps
 * MultimeterValueCollection as a rolling window of real or simulated readings.
 * OpenCalibrationProfile and the polling loop both read the calibration profile as a
 * Pro_TransmittersCalibrationProfile. InitializeUUTTestPanel runs the base setup before
 * SetUUTMultimeters, so the panels exist before they are walked.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Exceptions;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.ProcessTestProgram.Views;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeatureNew;
using Selbera.Comm.Data.Common;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Cal2.Device.Base;

namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Cal2.Windows.Mvvm.ExportViewModel("Cal2ProcessTemperatureTransmitterTestProgramVM")]
    public class TemperatureTransmitterTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        #region 属性

        /// <summary>
        /// Backing field for EnableEditDisplayValue; SetPropertyValue in the setter raises the
        /// change notification the view binds to.
        /// </summary>
        private bool _EnableEditDisplayValue;

        public bool EnableEditDisplayValue
        {
            get { return _EnableEditDisplayValue; }
            set
            {
                SetPropertyValue(ref _EnableEditDisplayValue, value, () => EnableEditDisplayValue);
            }
        }

        #endregion

        #region 构造函数

        public TemperatureTransmitterTestProgramViewModel()
        {
            _View = "Cal2UI_ProcessTestProgram_TemperatureTransmitterView";

            IsShowScanUUTButton = true;
            IsUseMultimeter = true;
            // Copies IsConSTSoftware once, at construction, so later changes to that flag are not
            // reflected here.
            EnableEditDisplayValue = IsConSTSoftware;
        }

        #endregion

        #region 公共方法

        /// <summary>
        ///     打开校准方案
        /// </summary>
        public override bool OpenCalibrationProfile()
        {
            // The base call runs first, so CalibrationProfile is already loaded when its
            // IsCheckDisplayValue flag is read below.
            var result = base.OpenCalibrationProfile();
            if (CalibrationProfile == null && CalibrationProfile as Pro_TransmittersCalibrationProfile == null)
                IsCheckDisplayValue = false;
            else
            {
                IsCheckDisplayValue = (CalibrationProfile as Pro_TransmittersCalibrationProfile).IsCheckDisplayValue;
            }
            return result;
        }

        protected override void OpenDataInputPanel()
        {
            // Marks every panel as having the save-value command active rather than showing a
            // separate input panel; foreach casts each element, so a panel of another type throws
            // InvalidCastException.
            foreach (ProcessUUTTestPanelViewModelBase t in UUTTestPanels)
            {
                t.IsClickSaveValueCommand = true;
            }
        }

        /// <summary>
        ///     设置多功能表输入档
        /// </summary>
        public override bool SetMultimeterGear(UUTBaseInfo uutInfo)
        {
            // In test mode no hardware is touched and the gear counts as set.
            if (SystemTestDevice.IsTestMode) return true;

            var tempTrans = uutInfo as Pro_TemperatureTransmitterGaugeInfo;
            if (tempTrans == null) return false;
            // For this subtype the meter must also be a HART transmitter, and its display is
            // switched to current plus percent instead of a range gear. Any other
            // temperature-transmitter subtype falls through to the base gear setting.
            if (tempTrans.SubUUTType.UUTTypeID == 40002020) //Hart智能表
            {
                if (WorkingMultimeter == null) return false;
                var temp = WorkingMultimeter.CommInstance as IHARTTransmitter;
                if (temp == null) return false;
                return temp.SetHartProcessDisplay(HartProcessItem.CurrentPlusPercent);
            }
            return base.SetMultimeterGear(tempTrans);
        }

        public override void OnStoppingCalibration()
        {
            // Base shutdown runs before each panel is told to stop.
            base.OnStoppingCalibration();
            foreach (UUTTestPanelViewModelBase t in UUTTestPanels)
            {
                (t as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

        public override void ReadUUTLiveData()
        {
            // Only the first panel's UUT feeds the simulated readings. This indexing sits outside
            // the try block, so an empty panel list raises an exception that the loop's handlers
            // do not catch.
            var uut = UUTTestPanels[0].UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            var r = new Random();
            
            // The loop exits only on these three statuses; any other status keeps polling.
            while ((ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping) && ProgramStatus != TestProgramStatus.Stopped)
            {
                DispatcherSleeper.Sleep(0.3);
                // Without a working multimeter the loop just waits and retries on the next tick.
                if (WorkingMultimeter == null) continue;
                try
                {
                    PhysicalQuantity tempMultimeter = null;
                    if (SystemTestDevice.IsTestMode == false && WorkingMultimeter.CommInstance.IsVirtualed == false)
                    {
                        if (WorkingMultimeter != null && WorkingMultimeter.CommInstance.IsVirtualed == false)
                        {
                            // If the meter is offline, tempMultimeter stays null and the current
                            // value is cleared below.
                            if (WorkingMultimeter.CommInstance.Online) tempMultimeter = (WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue();
                            if (tempMultimeter == null || PhysicalQuantity.IsEmpty(tempMultimeter))
                            {
                                CurrentMultimeterValue = null;
                            }
                            else
                            {
                                CurrentMultimeterValue = PhysicalQuantity.CreateRightInstance(tempMultimeter.Value, tempMultimeter.Unit);
                                // Keeps the window at most CollectionTimes long: with
                                // CollectionTimes 5 and 5 stored readings, the oldest is removed
                                // before the new one is added, so the count stays 5.
                                if (MultimeterValueCollection.Count == (CalibrationProfile as Pro_TransmittersCalibrationProfile).CollectionTimes && MultimeterValueCollection.Count > 0)
                                {
                                    MultimeterValueCollection.RemoveAt(0);
                                }
                                MultimeterValueCollection.Add(CurrentMultimeterValue);
                            }
                        }
                    }
                    else
                    {
                        // Test mode or a virtual meter lands here and gets a simulated reading,
                        // with the same window trimming as the real path.
                        if (MultimeterValueCollection.Count == (CalibrationProfile as Pro_TransmittersCalibrationProfile).CollectionTimes && MultimeterValueCollection.Count > 0) MultimeterValueCollection.RemoveAt(0);
                        // Next(0, 2) returns 0 or 1, so neg is -1 or +1.
                        var neg = r.Next(0, 2) * 2 - 1;
                        var value = r.NextDouble() / 10;
                        // Offsets the UUT's ideal output at the current set point by less than 0.1
                        // either way, then rounds to 4 decimals; for example, a standard output of
                        // 12.0 with neg -1 and value 0.05 gives 11.95.
                        var num = Math.Round(uut.GetStandardOutputValue(CurrentSetPoint.SetPoint) + neg * value, 4);
                        CurrentMultimeterValue = PhysicalQuantity.CreateRightInstance(num, uut.OutputSignalUnit.Name);
                        MultimeterValueCollection.Add(CurrentMultimeterValue);
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // A thread abort or a UserException ends polling for good instead of retrying.
                    return;
                }
                catch (UserException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // Other failures are logged only while the run is still active and are ignored
                    // during shutdown; the loop then continues.
                    if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        #endregion

        #region 校准仪表相关

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // Must follow the base call, which populates UUTTestPanels.
            SetUUTMultimeters();
        }

        public override void SetUUTMultimeters()
        {
            for (var i = 0; i < UUTTestPanels.Count; i++)
            {
                var tempTrans = UUTTestPanels[i].UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
                // A panel whose transmitter type ID is 40002020 and which does not report
                // electric-signal data is skipped before the multimeter list is visited.
                if (tempTrans.TransMittersType.UUTTypeID == 40002020 && (UUTTestPanels[i] as TemperatureTransmitterTestPanelViewModel).IsElectricSignalData == false)
                {
                    continue;
                }
                foreach (var multimeter in AllMultimeters)
                {
                }
            }
        }

        #endregion 

        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            // Passes this view model as the panel's owner, together with the shared test
            // configuration.
            return new TemperatureTransmitterTestPanelViewModel(uutInfo, TestConfiguration, this);
        }

        protected override void BatchNewUUT()
        {
            try
            {
                var batch = new AddUUTViewModel(TestConfiguration);
                // Only an explicit true dialog result adds the collected UUT list; cancel or close
                // adds nothing.
                var result = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", batch);

                if (result.HasValue && result.Value)
                {
                    ProcessAddingUUTList(batch.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the dialog or while adding is handed to the shared handler rather
                // than propagating.
                ExceptionHelper.HandleException(ex);
            }
        }

        protected override void AddUUT(DomainModel.UUT uut)
        {
            // AddUUTPanel is handed to the edit dialog as its refresh callback.
            RefreshUUTHandler addHandler = this.AddUUTPanel;
            var viewModel = new EditUUTViewModel(uut, addHandler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", viewModel, this.View, MyWindow);
            if (result.HasValue && result.Value)
            {
                // A missing resolution only triggers a warning; the UUT is still added.
                if (!viewModel.UUT.Resolution.HasValue)
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!viewModel.IsBatchMode)
                {
                    AddUUTPanel(viewModel.UUT);
                }
                else
                {
                    // In batch mode, a null or empty batch list adds no panels.
                    if (viewModel.BatchUUTList != null && viewModel.BatchUUTList.Count > 0)
                    {
                        foreach (DomainModel.UUT uuTemp in viewModel.BatchUUTList)
                        {
                            AddUUTPanel(uuTemp);
                        }
                    }
                }
            }
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // Appending to UUTTestPanels is the whole registration step; there are no duplicate
            // checks.
            var utp = new TemperatureTransmitterTestPanelViewModel(uut, TestConfiguration, this);
            UUTTestPanels.Add(utp);
        }

        public override void ScanUUT()
        {
            // The scan dialog is scoped to the sub-type currently selected in WorkPosition; the
            // cast assumes that selection is a SubUUTType.
            var scanHART =
               new Pro_ScanTemperatureTransmitterViewModel((SubUUTType)WorkPosition.SelectedSubUUTType
                   );
            var dialogResult = _uiVisualizer.ShowDialog("Cal2UI_Scan_Pro_TemperatureTransmitterView",
                                                       scanHART);


            if (dialogResult.HasValue && dialogResult.GetValueOrDefault())
            {
                if (scanHART.SelectedScanedDevice == null) return;
                // A fresh UUT uses the configuration's current UUT type. The edit view model built
                // around it is never shown; it serves only to fill in and persist the scanned
                // data.
                var uut = new DomainModel.UUT { CurrentUUTType = TestConfiguration.Configuration.CurrentUUTType };
                RefreshUUTHandler addHandler = this.AddUUTPanel;
                var viewModel = new EditUUTViewModel(uut, addHandler, TestConfiguration.Configuration, false)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                    IsShowOnlyAddBtn = true,
                    IsTestProgramEntry = true,
                    IsEnableEditUUTType = false
                };
                var gauge = scanHART.SelectedScanedDevice.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

                if (gauge != null)
                {
                    viewModel.UUT.Name = gauge.UUTName;
                    viewModel.UUT.FactoryNo = gauge.FactoryNo;
                    viewModel.UUT.ManufacturerName = gauge.Manufacturer;
                    viewModel.UUT.InputSignalLRV = gauge.InputSignalLRV;
                    viewModel.UUT.InputSignalURV = gauge.InputSignalURV;
                    viewModel.UUT.Pro_InputSignalUnit = gauge.InputSignalUnit;
                    viewModel.UUT.TransferFunctionObject = gauge.TransferFunction;
                    viewModel.UUT.Pro_InputSignalTypeObject = gauge.InputSignalType;
                    viewModel.UUT.OutputSignalLRV = gauge.OutputSignalLRV;
                    viewModel.UUT.OutputSignalURV = gauge.OutputSignalURV;
                    // The output unit is fixed to mA and the subtype ID to 40002020, whatever the
                    // scanned device reported for them.
                    viewModel.UUT.Pro_OutputSignalUnit = DomainModel.ElectricSignalUnit.mA;
                    viewModel.UUT.Resolution = gauge.Resolution;
                    viewModel.UUT.UUTSubTypeID = 40002020;
                    viewModel.UUT.Pro_InputSignalTypeObject = gauge.InputSignalType;
                    viewModel.Add();
                }

                // Runs even when the scanned info is not a temperature-transmitter gauge, in which
                // case the panel is built from the unfilled UUT. The edit view model is disposed
                // afterwards.
                AddUUTPanel(viewModel.UUT);
                viewModel.Dispose();
            }
        }

        public override bool ValidUUTInfo()
        {
            // Adds no checks of its own; the result is exactly the base validation.
            if (!base.ValidUUTInfo())
            {
                return false;
            }
            return true;
        }
    }
}
