/*
 * Handles manual entry of a pressure switch's switching value. It finds the first missing high or
 * low reading in a panel's round-trip test data and seeds a dialog with the panel's switch value
 * in the calibration point's unit. It then shows the dialog and, on confirmation, writes the value
 * into the chosen entry and recalculates it. Min-differential-gap readings are searched first, and
 * max-gap readings only when no min-gap reading is missing. A separate check marks valid panel
 * data as confirmed and records the panel once in the caller's list of actioned panels.
 */
namespace Cal2.Wpf.Modules.PressureSwitchTestProgram.ViewModels
{
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Electricity;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
    using System;
    using System.Collections.Generic;

    public partial class GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        /// <summary>
        /// Returns true only when the dialog result is true; any other result leaves the test data
        /// untouched and yields false.
        /// </summary>
        private bool ShowInputSwitchActionInfoDialog(
            PressureSwitchTestPanelViewModel pstpvm)
        {
            bool isInputHighPressure = true;
            bool isNoDifferentialGapTest = false;
            int index = -1;
            JJG544_2011_TestData data = pstpvm.UUTTestData as JJG544_2011_TestData;
            // Within each entry the high reading is checked before the low one, so the first NaN
            // found fixes both the position and which side the dialog asks for.
            for (int i = 0; i < data.PressureData.Count; i++)
            {
                if (double.IsNaN(data.PressureData[i].HighSwitchingValueOfMinDifferentialGap))
                {
                    isInputHighPressure = true;
                    index = i;
                    break;
                }
                else if (double.IsNaN(data.PressureData[i].LowSwitchingValueOfMinDifferentialGap))
                {
                    isInputHighPressure = false;
                    index = i;
                    break;
                }
            }
            // index is still -1 when every min-gap value is filled, so the flag tells the dialog
            // this is the max-gap pass.
            if (index == -1)
            {
                isNoDifferentialGapTest = true;
                for (int i = 0; i < data.PressureData.Count; i++)
                {
                    if (double.IsNaN(data.PressureData[i].HighSwitchingValueOfMaxDifferentialGap))
                    {
                        isInputHighPressure = true;
                        index = i;
                        break;
                    }
                    else if (double.IsNaN(data.PressureData[i].LowSwitchingValueOfMaxDifferentialGap))
                    {
                        isInputHighPressure = false;
                        index = i;
                        break;
                    }
                }
            }

            // Entries are stored as CycleCount consecutive cycles per point, so with CycleCount 3
            // an index of 7 gives point 2, cycle 1.
            int roundTripIndex = index / CycleCount;
            int roundTripCount = index % CycleCount;

            bool testItemOfDifferentialGap =
                data.TestItemOfDifferentialGap != CalibrationRecordTestItemStatus.NotCalibration;
            PressureSwitchSwitchingInfoViewModel viewModel = new PressureSwitchSwitchingInfoViewModel(
            pstpvm.PanelName,
            (Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo)pstpvm.UUTInfo,
            CalibrationProfile,
            roundTripIndex,
            roundTripCount,
            isInputHighPressure,
            isNoDifferentialGapTest,
            true,
            testItemOfDifferentialGap);

            // The dialog edits a clone, so a cancelled dialog leaves the panel's SwitchValue
            // unchanged.
            viewModel.SwitchingValue = pstpvm.SwitchValue.Clone() as SwitchValue;

            if (viewModel.SwitchingValue.ActionPressure2 == MetrologyBase.Pressure.Empty)
            {
                // The dialog is seeded from the calibration point of the point that holds the
                // missing entry.
                var pressurePoint = data.PressureData[roundTripIndex * CycleCount];
                Pressure actionPressure2 = new Pressure(pressurePoint.CalibrationPoint.SetPoint, pressurePoint.CalibrationPoint.Unit);
                viewModel.SwitchingValue.ActionPressure2 = actionPressure2;
            }
            else
            {
                // An existing value is kept but converted into the first cycle's calibration-point
                // unit, so it is shown in the same unit as the set point.
                var pressurePoint = data.PressureData[roundTripIndex * CycleCount];
                Pressure actionPressure2 = viewModel.SwitchingValue.ActionPressure2;
                if (!actionPressure2.Unit.IsEquals(pressurePoint.CalibrationPoint.Unit))
                {
                    viewModel.SwitchingValue.ActionPressure2 = new Pressure(
                        UnitConverter.TransferUnit(actionPressure2.P, actionPressure2.Unit, Unit.GetUnit(pressurePoint.CalibrationPoint.Unit)),
                        pressurePoint.CalibrationPoint.Unit);
                }
            }
            bool? result = false;
            // ShowView is run through DispatcherInvoke, and its result is captured in the closure
            // so it can be checked below.
            DispatcherInvoke(() =>
            {
                result = ModuleManager.Instance.ShowView(_uiVisualizer, viewModel.View, viewModel, this.View);
            });
            if (result == true)
            {
                // The confirmed value becomes the occurring value, and a separate clone becomes
                // the panel's current value, so a later edit to one does not reach the other.
                pstpvm.OccurringSwitchValue = viewModel.SwitchingValue;
                pstpvm.SwitchValue = pstpvm.OccurringSwitchValue.Clone() as SwitchValue;

                // The target entry comes from the dialog's PointIndex and CycleIndex rather than
                // the search above; for example, point 1, cycle 2 with CycleCount 3 is entry 5.
                RoundTripPressureSwitchSetPointData pointValue = data.PressureData[viewModel.PointIndex * CycleCount + viewModel.CycleIndex];
                double switchValue = viewModel.SwitchingValue.ActionPressure2.P;
                // PressureSwitchValueIndex 0 selects a high switching value and any other index a
                // low one, while DifferentialGapIndex 1 selects a max-gap field and any other
                // index a min-gap field.
                if (viewModel.PressureSwitchValueIndex == 0)
                {
                    if (viewModel.DifferentialGapIndex == 1)
                        pointValue.HighSwitchingValueOfMaxDifferentialGap = switchValue;
                    else
                    {
                        pointValue.HighSwitchingValueOfMinDifferentialGap = switchValue;
                    }

                }
                else
                {
                    if (viewModel.DifferentialGapIndex == 1)
                        pointValue.LowSwitchingValueOfMaxDifferentialGap = switchValue;
                    else
                    {
                        pointValue.LowSwitchingValueOfMinDifferentialGap = switchValue;
                    }
                }
                // Runs AssignmentData and then Calculate on the updated entry.
                pointValue.AssignmentData();
                pointValue.Calculate();
            }

            return result.GetValueOrDefault();
        }

        /// <summary>
        /// Returns false without changing anything when IsValidData fails; otherwise it marks the
        /// panel confirmed and adds it only if absent, so repeated checks add no duplicates.
        /// </summary>
        private bool IsValidTestData(PressureSwitchTestPanelViewModel pstpvm,
            List<PressureSwitchTestPanelViewModel> actionedPressureSwitchTestPanels)
        {
            bool isValid = false;

            JJG544_2011_TestData data = pstpvm.UUTTestData as JJG544_2011_TestData;
            if (data.IsValidData())
            {
                pstpvm.IsConfirmUUTValue = true;
                if (!actionedPressureSwitchTestPanels.Contains(pstpvm))
                    actionedPressureSwitchTestPanels.Add(pstpvm);
                isValid = true;
            }
            return isValid;
        }
    }
}
