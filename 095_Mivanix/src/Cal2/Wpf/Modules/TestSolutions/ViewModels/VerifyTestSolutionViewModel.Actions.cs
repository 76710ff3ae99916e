/*
 * Command handlers for the verification dialog. Retry, Skip and Cancel first stop the background
 * verification thread through Abort. Retry then starts a fresh thread on Verify, while Skip closes
 * the dialog with true and Cancel closes it with false. Config and Reselect open other dialogs
 * and, on a true result, reload the device list or run Initial again with the chosen solution. A
 * helper turns pressure module descriptions into flat lists of pressure ranges, which are used
 * when lab device records are built.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Environment;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using ExceptionHelper = Cal2.Wpf.ModuleBase.ExceptionHelper;
using System.Windows;

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    partial class VerifyTestSolutionViewModel
    {
        #region ICommand
        /// <summary>
        /// Each command is assigned once in the constructor and wraps one of the private handlers
        /// below.
        /// </summary>
        public IDelegateCommand CancelCommand {get;  private set;}
        public IDelegateCommand SkipCommand {get;  private set;}
        public IDelegateCommand RetryCommand {get;  private set;}
        public IDelegateCommand ConfigCommand {get;  private set;}
        public IDelegateCommand ReselectCommand {get;  private set;}

        /// <summary>
        /// Stops any running verification, then starts a new run of Verify on its own thread. The
        /// thread's culture is set through LanguageHelper before Start.
        /// </summary>
        void Retry()
        {
            Abort();
            verifyThread = new Thread(Verify);
            // A background thread does not keep the process alive if the dialog closes while
            // verification is still running.
            verifyThread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(verifyThread);
            verifyThread.Start();
        }

        void Config()
        {
            try
            {
                NewTestSolutionConfigurationViewModel solutionConfigViewModel = new NewTestSolutionConfigurationViewModel(_TestSolution);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestSolutions_NewTestSolutionConfigurationView", solutionConfigViewModel);
                // Only a true result reloads anything; false or null leaves the current device
                // list unchanged.
                if (result.HasValue && result.Value)
                {
                    // LoadConfig must run before SolutionDeviceList is read. Reassigning the
                    // property then raises a change notification.
                    _TestSolution.LoadConfig(AllDeviceList);

                    SolutionDeviceList = _TestSolution.SolutionDeviceList;                    
                }
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Closing with true gives the same result Verify raises when every device passes, so the
        /// caller carries on without verification.
        /// </summary>
        void Skip()
        {
            Abort();
            RaiseCloseRequest(true);
        }

        void Cancel()
        {
            Abort();
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Aborts the verification thread only if it exists and is still alive. Any exception
        /// thrown by the Abort call is swallowed.
        /// </summary>
        void Abort()
        {
            if (verifyThread != null && verifyThread.IsAlive)
            {
                try
                {
                    verifyThread.Abort();
                }
                catch { }
            }
        }

        void Reselect()
        {
            // Opens the solution browser for the current UUT type. On confirmation the selected
            // solution replaces _TestSolution, and Initial reloads its config and starts a new
            // verification thread.
            MyTestSolutionsViewModel myTSViewModel = new MyTestSolutionsViewModel(currentUUTType);
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemProfiles_MyTestSolutionBrowser", myTSViewModel);
            if (result.HasValue && result.Value)
            {
                _TestSolution = myTSViewModel.SelectedCalibrationSolution;

                Initial(_TestSolution,currentUUTType);
            }
        }

        #region Private method
        /// <summary>
        /// Single-module overload that wraps the module in a one-element list.
        /// </summary>
        private List<PressureRange> GetPressureRangeFromPressureModuleInfo(PressureModuleInfo pressureModuleInfo)
        {
            return GetPressureRangeFromPressureModuleInfo(new List<PressureModuleInfo>() { pressureModuleInfo });
        }

        /// <summary>
        /// A null or empty input gives an empty list, and null modules are skipped. A single-range
        /// module adds its Range. A multi-range module adds every entry of Ranges except null and
        /// auto entries. Example: one single-range module with range R, plus a multi-range module
        /// with entries [auto, A, B], yields [R, A, B].
        /// </summary>
        private List<PressureRange> GetPressureRangeFromPressureModuleInfo(List<PressureModuleInfo> pressureModuleInfos)
        {
            List<PressureRange> PressureRanges = new List<PressureRange>();
            if (pressureModuleInfos != null && pressureModuleInfos.Count > 0)
            {
                foreach (PressureModuleInfo pressureModuleInfo in pressureModuleInfos)
                {
                    if (pressureModuleInfo == null)
                    {
                        continue;
                    }

                    if (!pressureModuleInfo.IsMutilRange)
                    {
                        PressureRanges.Add(pressureModuleInfo.Range);
                        continue;
                    }
                    foreach (PressureModuleRangeInfo pressureModuleRangeInfo in pressureModuleInfo.Ranges)
                    {
                        if (pressureModuleRangeInfo == null || pressureModuleRangeInfo.IsAuto)
                        {
                            continue;
                        }
                        PressureRanges.Add(pressureModuleRangeInfo.Range);
                    }
                }
            }

            return PressureRanges;
        }
        #endregion
        #endregion
    }
}
