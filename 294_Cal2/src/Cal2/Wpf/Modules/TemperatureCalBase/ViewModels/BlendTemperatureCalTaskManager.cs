/*
 * Coordinates several temperature calibration runs that share one temperature controller.
 * SetCurrentPoint picks a single target from the runs' current set points, and
 * WaitingTemperatureController tells a run whether it must wait for that target.
 * FullSpeedAutoControlTemperature or CustomControlTemperature send a target through
 * ControlTemperature, then copy the result into every run's view model. A background thread
 * started by StartGetProcessTemperature reads the controller's process value about once a second
 * into CurrentTemperature, until StopGetProcessTemperature clears the running flag.
 * _TemperatureControllerLock serializes the full-speed send and the settings and slew-rate writes
 * to the controller.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;

using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Exceptions;
using Cal2.Device.Base;
using Selbera.Comm.Data.Common;
using System.Threading;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class BlendTemperatureCalTaskManager : ViewModel
    {
        /// <summary>
        /// Created but not started in the constructor. StartGetProcessTemperature starts it, or
        /// replaces it once it has finished.
        /// </summary>
        protected Thread getTemperatureThread;

        /// <summary>
        /// Held by FullSpeedAutoControlTemperature and by the settings and slew-rate setters, so
        /// these controller writes never run at the same time.
        /// </summary>
        private object _TemperatureControllerLock = new object();

        private ObservableCollection<TemperatureTestProgramViewModelBase> _BlendTestProgramViewModelList;
        public ObservableCollection<TemperatureTestProgramViewModelBase> BlendTestProgramViewModelList
        {
            get { return _BlendTestProgramViewModelList; }
            set { SetPropertyValue(ref _BlendTestProgramViewModelList, value, "BlendTestProgramViewModelList"); }
        }

        /// <summary>
        /// Copied from the calling run in FullSpeedAutoControlTemperature. Its Upper bound is the
        /// rate every run shows after a full-speed set; null leaves their rates unchanged.
        /// </summary>
        private PhysicalQuantityRange _ControlTemperatureRate_Range;
        public PhysicalQuantityRange ControlTemperatureRate_Range { 
            get { return _ControlTemperatureRate_Range; }
            set { SetPropertyValue(ref _ControlTemperatureRate_Range, value, () => ControlTemperatureRate_Range); }
        }

        /// <summary>
        /// Rounding digits for CurrentTemperatureString, starting at 3. Each send raises it to the
        /// largest ControllerDisplayDecimals among the runs.
        /// </summary>
        private int _ControllerDisplayDecimals = 3;
        public int ControllerDisplayDecimals
        {
            get { return _ControllerDisplayDecimals; }
            set { SetPropertyValue(ref _ControllerDisplayDecimals, value, () => ControllerDisplayDecimals); }
        }


        /// <summary>
        /// Loop condition of the poll thread. The wait between reads checks it every 100 ms, so
        /// clearing it ends the loop within about 100 ms after the current read.
        /// </summary>
        protected bool isRunningGetTemperatureThread = true;

        private TemperatureControllerProcessValue _CurrentTemperature;
        public TemperatureControllerProcessValue CurrentTemperature
        {
            get { return _CurrentTemperature; }
            // Also refreshes the display text: the measured value is rounded to
            // ControllerDisplayDecimals digits and followed by a space and the unit's Display
            // text. Null shows "---" instead.
            set { 
                SetPropertyValue(ref _CurrentTemperature, value, "CurrentTemperature");
                if (value != null)
                    CurrentTemperatureString = Util.DecimalDigitsRound.Round(value.MeasureTemperature.Value, ControllerDisplayDecimals) + " " + value.MeasureTemperature.Unit.Display;
                else
                    CurrentTemperatureString = "---";
            }
        }

        private string _CurrentTemperatureString;
        public string CurrentTemperatureString
        {
            get { return _CurrentTemperatureString; }
            set { SetPropertyValue(ref _CurrentTemperatureString, value, "CurrentTemperatureString"); }
        }

        /// <summary>
        /// Target of the last successful full-speed send.
        /// </summary>
        private Temperature _ReallyTargetTemperature = Temperature.Empty;

        private Temperature _OptimalTargetTemperature;
        public Temperature OptimalTargetTemperature
        {
            get { return _OptimalTargetTemperature; }
            // Assigned only in SetCurrentPoint. The display string stays blank while no run is
            // registered.
            private set
            {
                SetPropertyValue(ref _OptimalTargetTemperature, value, "OptimalTargetTemperature");
                if (BlendTestProgramViewModelList == null || BlendTestProgramViewModelList.Count == 0)
                    OptimalTargetTemperatureString = "";
                else
                    OptimalTargetTemperatureString = value.ToString();
            }
        }

        private string _OptimalTargetTemperatureString;
        public string OptimalTargetTemperatureString
        {
            get { return _OptimalTargetTemperatureString; }
            set { SetPropertyValue(ref _OptimalTargetTemperatureString, value, "OptimalTargetTemperatureString"); }
        }


        private ConfigurableDevice _WorkingTemperatureController;
        public ConfigurableDevice WorkingTemperatureController
        {
            get { return _WorkingTemperatureController; }
            set { SetPropertyValue(ref _WorkingTemperatureController, value, "WorkingTemperatureController"); }
        }

        /// <summary>
        /// Current direction mode for SetCurrentPoint. It starts as ascending and changes with
        /// hysteresis (see SetCurrentPoint).
        /// </summary>
        private bool _IsAnyAscCalibrationTask = true;
        public bool IsAnyAscCalibrationTask
        {
            get { return _IsAnyAscCalibrationTask; }
            set { SetPropertyValue(ref _IsAnyAscCalibrationTask, value, "IsAnyAscCalibrationTask"); }
        }

        /// <summary>
        /// The poll thread is only created here; StartGetProcessTemperature must be called to run
        /// it.
        /// </summary>
        public BlendTemperatureCalTaskManager(ConfigurableDevice workingTemperatureController)
        {
            WorkingTemperatureController = workingTemperatureController;
            BlendTestProgramViewModelList = new ObservableCollection<TemperatureTestProgramViewModelBase>();

            getTemperatureThread = new Thread(GetPresentTemperature);
            getTemperatureThread.IsBackground = true;
            getTemperatureThread.Name = "GetTemperatureThread";
        }

        /// <summary>
        /// Chooses the one target the shared controller goes to next: the lowest current point
        /// among ascending runs, or the highest among descending runs. Example: run A ascending at
        /// 50, B ascending at 100, C descending at 0; in ascending mode the result is 50.
        /// </summary>
        public Temperature SetCurrentPoint()
        {
            // With no runs it returns Temperature.Empty and leaves the mode and the target
            // unchanged.
            if (BlendTestProgramViewModelList.Count == 0)
                return Temperature.Empty;
            // Hysteresis: ascending mode is kept while any run is ascending. Once the mode is
            // descending, it switches back only when every run is ascending. A mix of ascending
            // and descending runs therefore keeps whichever mode is current.
            if (IsAnyAscCalibrationTask)
                IsAnyAscCalibrationTask = BlendTestProgramViewModelList.Any(t => t.IsAscCalibration);
            else
                IsAnyAscCalibrationTask = BlendTestProgramViewModelList.All(t => t.IsAscCalibration);
            if (IsAnyAscCalibrationTask)
            {
                OptimalTargetTemperature = BlendTestProgramViewModelList.Where(t => t.IsAscCalibration).Select(t => t.CurrentSetPoint.BindingCalPointTemperature).Min();
            }
            else
            {
                OptimalTargetTemperature = BlendTestProgramViewModelList.Where(t => !t.IsAscCalibration).Select(t => t.CurrentSetPoint.BindingCalPointTemperature).Max();
            }
            return OptimalTargetTemperature;
        }

        /// <summary>
        /// Returns true while the calling run must wait: when its direction is not the current
        /// mode, or when its t is not the chosen OptimalTargetTemperature. It compares against the
        /// last SetCurrentPoint result, so that must run first.
        /// </summary>
        public bool WaitingTemperatureController(Temperature t, bool isAscCalibration)
        {
            if (IsAnyAscCalibrationTask == isAscCalibration)
                return t != OptimalTargetTemperature;
            else
                return true;
        }

        /// <summary>
        /// Sends t with no rate limit under the controller lock, then updates the runs. Needs at
        /// least one registered run, since Max over an empty list throws InvalidOperationException.
        /// If the send fails, no run is touched; the exception is logged and thrown again.
        /// </summary>
        public bool FullSpeedAutoControlTemperature(Temperature t, TemperatureTestProgramViewModelBase vm, bool isCustom)
        {
            ITemperatureController commInstance;
            lock (_TemperatureControllerLock)
            {
                commInstance = WorkingTemperatureController.CommInstance as ITemperatureController;
                
                ControlTemperatureRate_Range = vm.ControlTemperatureRate_Range;
                // Display digits follow the run that wants the most digits.
                ControllerDisplayDecimals = BlendTestProgramViewModelList.Select(x => x.ControllerDisplayDecimals).Max();
                try
                {
                    // Sent before any run is changed, so run state only reflects a target the
                    // controller accepted.
                    ControlTemperature(t, false);
                    foreach (var itemVm in BlendTestProgramViewModelList)
                    {
                        // Automatic mode: runs whose current point equals t take the controller.
                        // Every other run except the caller is marked
                        // IsTemperatureControllerSeized.
                        if (!isCustom)
                        {
                            if (itemVm.CurrentSetPoint.BindingCalPointTemperature == t)
                            {
                                itemVm.ControllerSetTemperature = t;
                                if (ControlTemperatureRate_Range != null)
                                    itemVm.ControlTemperatureRate = ControlTemperatureRate_Range.Upper;
                                itemVm.IsControllingTemperature = true;
                                itemVm.IsLimitingControlRate = false;
                            }
                            else
                            {
                                if (itemVm != vm)
                                {
                                    itemVm.CurrentPointCalibrateProcess = SetPointCalibrateProcess.IsTemperatureControllerSeized;
                                }
                            }

                        }
                        else
                        {
                            // Custom mode: every run is marked as controlling at the full rate,
                            // whatever its own point.
                            if (ControlTemperatureRate_Range != null)
                                itemVm.ControlTemperatureRate = ControlTemperatureRate_Range.Upper;
                            itemVm.IsControllingTemperature = true;
                            itemVm.IsLimitingControlRate = false;
                        }
                        // Every run records the value set and logs it, whichever branch it took.
                        itemVm.ReallySetTempearture = t.ToString();
                        itemVm.AddProcessInfo(itemVm.CreateGeneralProcessInfo(
                            LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_HISTORYLOG_AUTOCONTROLTEMPERATURE"),
                            (LanguageHelper.Instance.GetString("LANG_MODULT_TESTCENTER_MANAGER_SETTEMPERATUREVALUE"))
                            + vm.GetTemperatureString(t)),
                            false);
                    }
                    // The caller is marked as controlling even when its own current point differs
                    // from t.
                    vm.ControllerSetTemperature = t;
                    vm.IsControllingTemperature = true;

                    if (ControlTemperatureRate_Range != null)
                    {
                        vm.ControlTemperatureRate = ControlTemperatureRate_Range.Upper;
                    }
                    _ReallyTargetTemperature = t;
                    return true;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    throw ex;
                }
            }
           
        }

        /// <summary>
        /// Sends t with a limited slew rate and marks every run as rate-limited. Controller errors
        /// are logged and rethrown.
        /// </summary>
        public bool CustomControlTemperature(Temperature t, Temperature slew, TemperatureTestProgramViewModelBase vm)
        {
            ITemperatureController commInstance = WorkingTemperatureController.CommInstance as ITemperatureController;
            // Same display-digit rule as the full-speed path, so an empty run list throws here
            // too. This path does not take _TemperatureControllerLock.
            ControllerDisplayDecimals = BlendTestProgramViewModelList.Select(x => x.ControllerDisplayDecimals).Max();
            while (true)
            {
                try
                {
                    ControlTemperature(t, true, slew);
                    OptimalTargetTemperatureString = t.ToString();
                    foreach (var itemVm in BlendTestProgramViewModelList)
                    {
                        itemVm.ReallySetTempearture = t.ToString();
                        itemVm.ControlTemperatureRate = slew;
                        itemVm.IsControllingTemperature = true;
                        itemVm.IsLimitingControlRate = true;
                        // Runs marked as seized keep their previous ControllerSetTemperature.
                        if (itemVm.CurrentPointCalibrateProcess != SetPointCalibrateProcess.IsTemperatureControllerSeized)
                            itemVm.ControllerSetTemperature = t;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    throw;
                    
                }
            }
        }

        /// <summary>
        /// Writes t to the controller. A false return becomes a
        /// TemperatureControllerSetPressureException carrying the localized out-of-range message.
        /// Only a value-slew controller receives slew; PWM and other controllers get t alone, even
        /// when a limited rate is requested.
        /// </summary>
        private void ControlTemperature(Temperature t, bool isLimitRate, Temperature slew = null)
        {
            ITemperatureController commInstance = WorkingTemperatureController.CommInstance as ITemperatureController;
            if (isLimitRate && slew != null)
            {
                if (commInstance is ITemperatureSlewratePWM)
                {
                    if (!commInstance.SetTargetTemperature(t))
                    {
                        throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.ControllerError, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_RANGE"));
                    }
                }
                else if (commInstance is ITemperatureSlewrateValue)
                {
                    if (!(commInstance as ITemperatureSlewrateValue).SetTargetTemperature(t, slew))
                    {
                        throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.ControllerError, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_RANGE"));
                    }
                }
                else
                {
                    if (!commInstance.SetTargetTemperature(t))
                    {
                        throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.ControllerError, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_RANGE"));
                    }
                }
            }
            else
            {
                if (!commInstance.SetTargetTemperature(t))
                {
                    throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.ControllerError, LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCEEDING_TEMPERATURE_CONTROL_RANGE"));
                }
            }
        }

        /// <summary>
        /// Passes the settings to the controller under the lock and returns its result.
        /// </summary>
        public bool SetControllingTemperatureSettings(ControllingTemperatureSettings ctSettings)
        {
            lock (_TemperatureControllerLock)
            {
                ITemperatureController commInstance = WorkingTemperatureController.CommInstance as ITemperatureController;
                return commInstance.SetControllingTemperatureSettings(ctSettings);
            }
		}

        /// <summary>
        /// Precondition: the controller implements ITemperatureSlewratePWM. Otherwise the as-cast
        /// gives null and the call throws NullReferenceException.
        /// </summary>
        public bool SetSlewratePWM(double value)
        {
            lock (_TemperatureControllerLock)
            {
                ITemperatureController commInstance = WorkingTemperatureController.CommInstance as ITemperatureController;
                return (commInstance as ITemperatureSlewratePWM).SetSlewratePWM(value);
            }
        }

        /// <summary>
        /// Precondition: the controller implements ITemperatureSlewrateValue. Otherwise the as-cast
        /// gives null and the call throws NullReferenceException.
        /// </summary>
        public bool SetSlewrateValue(Temperature value)
        {
            lock (_TemperatureControllerLock)
            {
                ITemperatureController commInstance = WorkingTemperatureController.CommInstance as ITemperatureController;
                return (commInstance as ITemperatureSlewrateValue).SetSlewrateValue(value);
            }
        }

        /// <summary>
        /// Starts the poll thread if it is not already running. A Thread that has finished cannot
        /// be restarted, so a finished thread is replaced by a new one.
        /// </summary>
        public void StartGetProcessTemperature()
        {
            // Set before starting, so a loop started after an earlier Stop does not exit at once.
            isRunningGetTemperatureThread = true;
            if (getTemperatureThread == null)
            {
                getTemperatureThread = new Thread(GetPresentTemperature);
                getTemperatureThread.IsBackground = true;
                getTemperatureThread.Name = "GetTemperatureThread";
                getTemperatureThread.Start();
            }
            else
            {
                if (!getTemperatureThread.IsAlive)
                {
                    // The unstarted thread from the constructor can still be started. Any other
                    // thread that is not alive has finished and needs a new Thread.
                    if (getTemperatureThread.ThreadState != ThreadState.Unstarted)
                    {
                        getTemperatureThread = new Thread(GetPresentTemperature);
                        getTemperatureThread.IsBackground = true;
                        getTemperatureThread.Name = "GetTemperatureThread";
                    }
                    getTemperatureThread.Start();
                }
            }
        }

        /// <summary>
        /// Only clears the flag; it neither joins nor aborts the thread.
        /// </summary>
        public void StopGetProcessTemperature()
        {
            isRunningGetTemperatureThread = false;
        }

        /// <summary>
        /// Each pass reads the process value, then waits ten 100 ms sleeps (about one second).
        /// CurrentTemperature, and with it the display string, is assigned on this background
        /// thread.
        /// </summary>
        private void GetPresentTemperature()
        {
            try
            {
                do
                {
                    try
                    {
                        TemperatureControllerProcessValue tempProcessValue =
                                    (WorkingTemperatureController.CommInstance as ITemperatureController).GetProcessTemperature();
                        CurrentTemperature = tempProcessValue;
                        for (int i = 0; i < 10; i++)
                        {
                            if (!isRunningGetTemperatureThread)
                            {
                                break;
                            }
                            Thread.Sleep(100);
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Any other read error is logged and the loop keeps polling.
                        if (!(ex is ThreadAbortException))
                            Cal2Logger.Instance.Exception(ex);
                    }

                } while (isRunningGetTemperatureThread);
            }
            catch (ThreadAbortException)
            {
                
            }
            catch (Exception ex)
            {
                // Anything escaping the loop is logged and ends the thread.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
