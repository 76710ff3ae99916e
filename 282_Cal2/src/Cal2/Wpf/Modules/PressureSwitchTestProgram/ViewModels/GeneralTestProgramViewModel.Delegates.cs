/*
 * Holds two delegate types and a prompt asking the operator to move to a test point's set point,
 * as part of the general pressure switch test program view model. The prompt's text is fetched
 * from localized resources and filled with the point's number, set point and unit.
 */
using System;
using System.Collections.Generic;

using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase.Electricity;
using Cal2.Wpf.Modules.TestProgramBase.Entities;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
	{
		#region Delegate

        private delegate void CalibrationEventHandler(CalibrationEventArgs e);
        /// <summary>
        /// Returns a bool and, through the out parameter, maps switch test panels to switch values,
        /// given a pressure controller, a repeat count and a period.
        /// </summary>
        public delegate bool IsAllSwitchActionedWithSwitchValueAntiShakeHandleHandle(IPressureController pressureController, int checkShakeTimes, TimeSpan checkShakePeriod, out Dictionary<PressureSwitchTestPanelViewModel, SwitchValue> switchPanel_ActionedSwitchValue);

        #endregion Delegate

        private void ShowChangeSetPointMessage(int pointIndex)
        {
            // pointIndex is zero-based, so index 0 is shown as point 1; an index outside
            // TestProgramPoints throws before any message box appears.
            string message = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CHANGESETPOINT"),
              pointIndex + 1, CalibrationProfile.TestProgramPoints[pointIndex].SetPoint, CalibrationProfile.TestProgramPoints[pointIndex].Unit);
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
        }
    }
}
