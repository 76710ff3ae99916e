/*
 * View model for a process test program that calibrates differential-pressure flowmeters, building
 * one DifferentialPressureFlowmeterTestPanelViewModel per unit under test and driving the check
 * source and multimeter around them. Units enter through a batch dialog or the edit dialog, and
 * each becomes a panel in UUTTestPanels. Before readings start, SetMultimeterGear picks a
 * multimeter range from the unit's output signal and empties MultimeterValueCollection.
 * AutoControlSourceOutput then drives or requests each set point. ReadUUTLiveData fills that
 * collection as a rolling window until the program stops.
 */
namespace Cal2.Wpf.Modules.ProcessTestProgram.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    using Cal2;
    using Cal2.Windows.Mvvm;
    using Cal2.MetrologyBase;
    using Cal2.Device.Base;
    using Cal2.Device.Base.Multimeters;
    using Cal2.Device.Interfaces.Electrics;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.Calibration.Profiles;       
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.Exceptions;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Converters;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.UUT.ViewModels;
    using Cal2.Wpf.Modules.TestProgramBase;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
     

    /// <summary>
    /// NonShared makes MEF create a new instance for every import, so each test program gets its
    /// own panels and reading buffer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2ProcessDifferentialPressureFlowmeterTestProgramVM")]
    public class DifferentialPressureFlowmeterTestProgramViewModel : ProcessTestProgramBaseViewModel
    {
        public DifferentialPressureFlowmeterTestProgramViewModel()
        {
            // View key that the base class uses to find the matching WPF view.
            _View = "Cal2UI_ProcessTestProgram_DifferentialPressureFlowmeterView";

            // Marks the program as a non-temperature process type for logic in the base class.
            IsTemperatureProcessType = false;
        }

        public override void OnStoppingCalibration()
        {
            base.OnStoppingCalibration();

            // Each panel must be a ProcessUUTTestPanelViewModelBase; the as-cast gives null for
            // any other type, and the call then throws.
            foreach (var item in UUTTestPanels)
            {
                (item as ProcessUUTTestPanelViewModelBase).OnStoppingCalibration();
            }
        }

        public override void InitializeUUTTestPanel()
        {
            base.InitializeUUTTestPanel();
            // Runs after the base setup, so the multimeters are set once the panels exist.
            SetUUTMultimeters();
        }

        /// <summary>
        /// Only builds the panel; unlike AddUUTPanel, it does not add it to UUTTestPanels, so the
        /// caller decides where it goes.
        /// </summary>
        public override UUTTestPanelViewModelBase  CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
            DifferentialPressureFlowmeterTestPanelViewModel testPanel =
               new DifferentialPressureFlowmeterTestPanelViewModel
                         (uutInfo, TestConfiguration, this);

            return testPanel;
        }

        /// <summary>
        /// 批量添加UUT
        /// </summary>
        protected override void BatchNewUUT()
        {
            try
            {
                var uutListVM = new AddUUTViewModel(TestConfiguration);
                // The list is processed only when the dialog returns true; cancel or a null result
                // adds nothing.
                var rslt = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", uutListVM);
                if (rslt.HasValue && rslt.Value)
                {
                    ProcessAddingUUTList(uutListVM.UUTList);
                }
            }
            catch (Exception ex)
            {
                // Any failure while showing the dialog or adding its units is handled here and
                // never reaches the caller.
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 添加UUT
        /// </summary>
        protected override void AddUUT(UUT uut)
        {
            // The edit dialog calls AddUUTPanel through this handler, so units it adds appear as
            // panels like the ones added below.
            var refreshHandler = new RefreshUUTHandler(AddUUTPanel);

            var vm = new EditUUTViewModel(uut, refreshHandler, TestConfiguration.Configuration, false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };

            var rslt = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, View, MyWindow);
            if (rslt.HasValue && rslt.Value)
            {
                // A missing resolution only raises a warning; the unit is still added.
                if (!(vm.UUT.Resolution.HasValue))
                    ACalMessageBox.ShowWarning
                        (LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    // In batch mode a null or empty BatchUUTList adds no panels, and vm.UUT itself
                    // is not added.
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (var item in vm.BatchUUTList)
                        {
                            AddUUTPanel(item);   
                        }
                    }
                }
            }
        }

        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            DifferentialPressureFlowmeterTestPanelViewModel testPanel =
                new DifferentialPressureFlowmeterTestPanelViewModel
                         (uut, TestConfiguration, this);
            UUTTestPanels.Add(testPanel);
        }

        /// <summary>
        /// 界面显示值有效检查
        /// </summary>
        /// <returns></returns>
        public override bool ValidUUTInfo()
        {
            // Adds no checks of its own; the result is the base validation.
            if (!base.ValidUUTInfo())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置Multimeter档位
        /// </summary>
        public override bool SetMultimeterGear(UUTBaseInfo uutInfo)
        {
            // Stays null unless the unit is a FLOWDeltaPressureFlowmetersGaugeInfo with one of the
            // three output units handled below, and in that case null is passed to SetMeasureGear.
            MeasuringGearBase measuringGear = null;
            var multimeter = WorkingMultimeter.CommInstance as IMultimeter;

            //mA
            if (uutInfo is FLOWDeltaPressureFlowmetersGaugeInfo)
            {
                var fieldBusType = (uutInfo as FLOWDeltaPressureFlowmetersGaugeInfo).OutputSeletedItem;
                // The output signal picks the range: mA gives the 100 mA current gear, Volts the
                // 50 V gear, and millivolts the 100 mV gear.
                if (fieldBusType == ElectricSignalUnit.mA)
                    measuringGear = CurrentMeasuringGear.I100mA;
                else if (fieldBusType == ElectricSignalUnit.Volts)
                    measuringGear = VoltageMeasuringGear.U50V;
                else if (fieldBusType == ElectricSignalUnit.Millvolts)
                    measuringGear = VoltageMeasuringGear.U100mV;
            }

            // Empties the rolling window so ReadUUTLiveData starts collecting afresh for the new
            // range.
            MultimeterValueCollection.Clear();
            return multimeter.SetMeasureGear(measuringGear);
        }

        public override bool AutoControlSourceOutput(UUTBaseInfo uutInfo, CalibrationPointInfo setPoint)
        {
            // In test mode no hardware is driven and every set point counts as reached.
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }

            bool isOnline = true;
            // With no check source nothing is driven and the method returns true.
            if (WorkingCheckSource != null)
            {
                var temperatureProfile = CalibrationProfile as ProcessCalibrationProfile;
                // The source is set automatically only when it can communicate and automatic
                // output is enabled; otherwise the operator is asked to set it by hand.
                if (HasCommunicationCapability(WorkingCheckSource) && CanAutoOutputSource)
                {
                    isOnline = (WorkingCheckSource.CommInstance as IMultiSource).SetSourceValue(new PhysicalQuantity(setPoint.SetPoint, setPoint.Unit));

                    // In the automatic path a failed set always ends in an exception: one message
                    // if the device is not present, another for an out-of-range set point, so
                    // false is never returned from here.
                    if (!isOnline)
                    {
                        //判断是否在线
                        if (!WorkingCheckSource.CommInstance.IsExist())
                        {
                            DispatcherInvoke(() => ACalMessageBox.ShowInfo
                                        (LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_QRCODESETTING_CANNOTCONNECTTHESCANNERCORRECT")));
                            throw new Exception("Telveria 22XA not online!");
                        }

                        if (!isOnline)
                        {
                            DispatcherInvoke(() => ACalMessageBox.ShowInfo
                                    (string.Format("{0},{1}",
                                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_AUTOCONTROLPROCESSOUTPUTERROR"),
                                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_SETTEMPERATUREOVERRANGE"),
                                         setPoint.SetPoint.ToString() + setPoint.Unit))));
                            throw new Exception("Auto Set Telveria 22XA Source Error!");
                        }
                    }
                }
                else
                {
                    // The manual prompt shows BindingSetPoint with the unit, and the method
                    // returns true without checking the source.
                    string message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_PRONEW_MANUALCONTROLPROCESSOUTPUT2"),
                          setPoint.BindingSetPoint + setPoint.Unit);
                    SetSourceManuallyInfo(message);
                }
            }
            return isOnline;
        }

        /// <summary>
        /// 读取UUT显示值线程
        /// </summary>
        public override void ReadUUTLiveData()
        {
            // Reads the first panel before the loop and outside the try, so UUTTestPanels must
            // have at least one entry, and that panel's unit supplies the range for the test-mode
            // values.
            var uutInfo = UUTTestPanels[0].UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            Random ran = new Random();
            // Runs until the status becomes Finished, Stopping or Stopped, or until a thread abort
            // or UserException ends it.
            while (true)
            {
                //还在校准时执行
                if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopping && ProgramStatus != TestProgramStatus.Stopped)
                {
                    // Waits between reads, and waits before the null-multimeter check, so a
                    // missing multimeter causes polling, not a busy spin.
                    Cal2.Util.DispatcherSleeper.Sleep(0.3);

                    if (WorkingMultimeter == null)
                    {
                        continue;
                    }

                    try
                    {
                        PhysicalQuantity rpv = null;

                        // A reading comes from the device only outside test mode and when the
                        // multimeter is not virtual; otherwise a simulated value is added.
                        if (!SystemTestDevice.IsTestMode && !WorkingMultimeter.CommInstance.IsVirtualed)
                        {
                            //读主machine值
                            if ((WorkingMultimeter != null && !WorkingMultimeter.CommInstance.IsVirtualed))
                            {
                                if (WorkingMultimeter.CommInstance.Online)
                                    rpv = (WorkingMultimeter.CommInstance as IMultimeter).GetMeasurementValue();
                                // A missing or empty reading clears CurrentMultimeterValue and
                                // leaves the rolling window as it was.
                                if (rpv == null || PhysicalQuantity.IsEmpty(rpv))
                                {
                                    CurrentMultimeterValue = null;
                                }
                                else
                                {
                                    CurrentMultimeterValue = PhysicalQuantity.CreateRightInstance(rpv.Value, rpv.Unit);
                                    // Keeps the window at CollectionTimes entries: with
                                    // CollectionTimes 5 and five stored values, the oldest is
                                    // removed before the new one is added, so five remain. A
                                    // CollectionTimes of zero or less never matches a nonzero
                                    // count, so no value is removed.
                                    if (MultimeterValueCollection.Count == (CalibrationProfile as FLOWDeltaPressureFlowmetersCalibrationProfile).CollectionTimes
                                        && MultimeterValueCollection.Count > 0)
                                    {
                                        MultimeterValueCollection.RemoveAt(0);
                                    }
                                    MultimeterValueCollection.Add(CurrentMultimeterValue);
                                }
                            }


                        }
                        else
                        {
                            if (MultimeterValueCollection.Count == (CalibrationProfile as FLOWDeltaPressureFlowmetersCalibrationProfile).CollectionTimes
                                      && MultimeterValueCollection.Count > 0)
                            {
                                MultimeterValueCollection.RemoveAt(0);
                            }
                            // Simulated readings are random integers from OutputDownValue up to
                            // but excluding OutputUpValue after truncation, e.g. 4 and 20 give 4
                            // to 19, in the unit's output unit. They do not update
                            // CurrentMultimeterValue.
                            MultimeterValueCollection.Add(PhysicalQuantity.CreateRightInstance(ran.Next((int)uutInfo.OutputDownValue, (int)uutInfo.OutputUpValue), uutInfo.OutputUnitStr));

                        }
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                        // A thread abort ends the loop quietly.
                        return;
                    }
                    catch (Cal2.Exceptions.UserException)
                    {
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Other errors are logged only while calibration is still running, and the
                        // loop keeps polling.
                        if (ProgramStatus != TestProgramStatus.Finished && ProgramStatus != TestProgramStatus.Stopped && ProgramStatus != TestProgramStatus.Stopping)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
                else
                    return;
            }
        }


    }

}
