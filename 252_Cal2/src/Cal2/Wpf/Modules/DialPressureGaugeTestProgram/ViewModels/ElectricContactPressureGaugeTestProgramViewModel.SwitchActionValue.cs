/*
 * Copies the pressures at which each gauge's electric contacts switched into that gauge's
 * set-point records, and finds the highest switching pressure seen on an ascending stroke. The
 * panel-list overload writes every panel at once and reports the maximum. The single-panel
 * overload fills only empty slots, so the first reading taken for a stroke is kept.
 * GetMaxActionOccuredVlaue computes the same kind of maximum without writing anything. In every
 * writer, the descending stroke is the step that runs AssignmentData and Calculate on the record,
 * so the ascending value is expected to be in place by then.
 */
using System;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    /// <summary>
    /// 电接点压力表检定  JJG 52-2013
    /// </summary>
    public partial class ElectricContactPressureGaugeTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region 动作值采集

        /// <summary>
        /// Writes the current switching pressure of every panel into the record for pointIndex,
        /// overwriting any earlier value. The out value is the largest ascending pressure across
        /// all panels, expressed in each gauge's range unit. It stays NaN for a descending stroke
        /// or when there are no panels.
        /// </summary>
        private void WriteDownSwitchActionValue(int pointIndex, PressureSwitchTestStroke currentStroke, bool isThreeAdjustment, bool isUpper, out double maxOccurredValue)
        {
            maxOccurredValue = double.NaN;
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ElectricContactPressureGaugeTestPanelViewModel pstpvm = this.UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel;
                var uutDiaLPreeGaugeTestData = this.UUTTestPanels[i].UUTTestData as JJG52_2013_TestIemData;

                ElectricContactPressureGaugeSetPointData electeicContactPressureData;
                Pressure m_pressure;

                // In three-adjustment mode each set point owns two consecutive records, lower then
                // upper. For example, pointIndex 3 uses record 6 for the lower contact and record
                // 7 for the upper contact.
                if (isThreeAdjustment)
                {
                    if (isUpper)
                        electeicContactPressureData = uutDiaLPreeGaugeTestData.ElectricContactPressureData[pointIndex * 2 + 1];
                    else
                        electeicContactPressureData = uutDiaLPreeGaugeTestData.ElectricContactPressureData[pointIndex * 2];
 
                    if (currentStroke.Stroke == TestStroke.Asc)
                    {
                        m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, (this.UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                        // With the multiplex switch enabled, the upper contact's reading comes
                        // from ActionPressure2L instead of ActionPressure2.
                        if (isUpper && EnabledPressureMultiplexSwitch ) m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2L, (this.UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                        electeicContactPressureData.AscSwitchingValue = m_pressure.P;
                        // The display string is rounded to the reference decimal digits. The
                        // numeric value keeps full precision.
                        electeicContactPressureData.AscSwitchingValueStr = DecimalDigitsRound.Round(electeicContactPressureData.AscSwitchingValue, uutDiaLPreeGaugeTestData.ReferenceDecimalDigits);
                        
                        // NaN marks that nothing has been seen yet, so the first panel's value
                        // always replaces it. After that, only a larger value replaces it.
                        if (double.IsNaN(maxOccurredValue) || m_pressure.P > maxOccurredValue)
                            maxOccurredValue = m_pressure.P;
                    }
                    else
                    {
                        m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, (this.UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                        if (isUpper && EnabledPressureMultiplexSwitch ) m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2L, (this.UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                        electeicContactPressureData.DescSwitchingValue = m_pressure.P;
                        electeicContactPressureData.DescSwitchingValueStr = DecimalDigitsRound.Round(electeicContactPressureData.DescSwitchingValue, uutDiaLPreeGaugeTestData.ReferenceDecimalDigits);
                        // The record is processed only after the descending value has been stored.
                        // An ascending-only pass leaves it unprocessed.
                        electeicContactPressureData.AssignmentData();
                        electeicContactPressureData.Calculate();
                    }
                }
                else
                {
                    // Without three adjustments there is one record per set point, so pointIndex
                    // is used directly.
                    electeicContactPressureData = uutDiaLPreeGaugeTestData.ElectricContactPressureData[pointIndex];
                    m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, (this.UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                    if (currentStroke.Stroke == TestStroke.Asc)
                    {
                        electeicContactPressureData.AscSwitchingValue = m_pressure.P;
                        electeicContactPressureData.AscSwitchingValueStr = DecimalDigitsRound.Round(electeicContactPressureData.AscSwitchingValue, uutDiaLPreeGaugeTestData.ReferenceDecimalDigits);
 
                       
                        if (double.IsNaN(maxOccurredValue) || m_pressure.P > maxOccurredValue)
                            maxOccurredValue = m_pressure.P;
                    }
                    else
                    {
                        electeicContactPressureData.DescSwitchingValue = m_pressure.P;
                        electeicContactPressureData.DescSwitchingValueStr = DecimalDigitsRound.Round(electeicContactPressureData.DescSwitchingValue, uutDiaLPreeGaugeTestData.ReferenceDecimalDigits);
                        electeicContactPressureData.AssignmentData();
                        electeicContactPressureData.Calculate();
                    }
                }
            }
        }

        /// <summary>
        /// Records one panel's switching pressure for a single stroke. A slot that already holds a
        /// non-NaN value is left untouched, so repeated triggers during the same stroke cannot
        /// overwrite the first capture. Returning early on a descending stroke also skips
        /// AssignmentData and Calculate for that record.
        /// </summary>
        private void WriteDownSwitchActionValue(ElectricContactPressureGaugeTestPanelViewModel pstpvm, int pointIndex, TestStroke currentStroke, bool isThreeAdjustment, bool isUpper)
        {
            var uutDiaLPreeGaugeTestData = pstpvm.UUTTestData as JJG52_2013_TestIemData;
            ElectricContactPressureGaugeSetPointData electeicContactPressureData;
            Pressure m_pressure;

            if (isThreeAdjustment)
            {
                if (isUpper)
                    electeicContactPressureData = uutDiaLPreeGaugeTestData.ElectricContactPressureData[pointIndex * 2 + 1];
                else
                    electeicContactPressureData = uutDiaLPreeGaugeTestData.ElectricContactPressureData[pointIndex * 2];

                if (currentStroke == TestStroke.Asc)
                {
                    m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, (pstpvm.UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                    // The pressure is converted before the slot is checked. When the slot is
                    // already filled, that converted value is simply discarded.
                    if (isUpper && EnabledPressureMultiplexSwitch) m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2L, (pstpvm.UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);

                    // A NaN slot means nothing has been recorded yet. Any other value, zero
                    // included, counts as already recorded.
                    if (!double.IsNaN(electeicContactPressureData.AscSwitchingValue))
                        return;
                    electeicContactPressureData.AscSwitchingValue = m_pressure.P;
                    electeicContactPressureData.AscSwitchingValueStr = DecimalDigitsRound.Round(electeicContactPressureData.AscSwitchingValue, uutDiaLPreeGaugeTestData.ReferenceDecimalDigits);
                }
                else
                {
                    m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, (pstpvm.UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                    if (isUpper && EnabledPressureMultiplexSwitch) m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2L, (pstpvm.UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);

                    if (!double.IsNaN(electeicContactPressureData.DescSwitchingValue))
                        return;
                    electeicContactPressureData.DescSwitchingValue = m_pressure.P;
                    electeicContactPressureData.DescSwitchingValueStr = DecimalDigitsRound.Round(electeicContactPressureData.DescSwitchingValue, uutDiaLPreeGaugeTestData.ReferenceDecimalDigits);
                    // This runs only when the descending value has just been written for the first
                    // time, so each record is processed at most once through this path.
                    electeicContactPressureData.AssignmentData();
                    electeicContactPressureData.Calculate();
                }
            }
            else
            {
                electeicContactPressureData = uutDiaLPreeGaugeTestData.ElectricContactPressureData[pointIndex];
                // In this branch the reading comes from OccurringSwitchValue, whereas the
                // three-adjustment branch reads SwitchValue.
                m_pressure = Pressure.ConvertTo(pstpvm.OccurringSwitchValue.ActionPressure2, (pstpvm.UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);

                if (currentStroke == TestStroke.Asc)
                {
                    if (!double.IsNaN(electeicContactPressureData.AscSwitchingValue))
                        return;
                    electeicContactPressureData.AscSwitchingValue = m_pressure.P;
                    electeicContactPressureData.AscSwitchingValueStr = DecimalDigitsRound.Round(electeicContactPressureData.AscSwitchingValue, uutDiaLPreeGaugeTestData.ReferenceDecimalDigits);
                }
                else
                {
                    if (!double.IsNaN(electeicContactPressureData.DescSwitchingValue))
                        return;
                    electeicContactPressureData.DescSwitchingValue = m_pressure.P;
                    electeicContactPressureData.DescSwitchingValueStr = DecimalDigitsRound.Round(electeicContactPressureData.DescSwitchingValue, uutDiaLPreeGaugeTestData.ReferenceDecimalDigits);
                    electeicContactPressureData.AssignmentData();
                    electeicContactPressureData.Calculate();
                }
            }
        }
        #endregion

        #region 灵敏度检定

        /// <summary>
        /// Finds the highest ascending switching pressure across all panels without touching any
        /// set-point record. A descending stroke, or an empty panel list, leaves the result NaN.
        /// </summary>
        private void GetMaxActionOccuredVlaue(PressureSwitchTestStroke currentStroke, bool isThreeAdjustment, bool isUpper, out double maxOccurredValue)
        {
                        maxOccurredValue = double.NaN;
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ElectricContactPressureGaugeTestPanelViewModel pstpvm = this.UUTTestPanels[i] as ElectricContactPressureGaugeTestPanelViewModel;
                Pressure m_pressure;
                // In three-adjustment mode, descending strokes add nothing to the maximum.
                if (isThreeAdjustment)
                {
                    if (currentStroke.Stroke == TestStroke.Asc)
                    {
                        // Each panel's pressure is converted to its own gauge's range unit before
                        // comparison. The same ActionPressure2L substitution as in the writers
                        // applies to the upper contact.
                        m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, (this.UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);
                        if (isUpper && EnabledPressureMultiplexSwitch) m_pressure = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2L, (this.UUTTestPanels[i].UUTInfo as ElectricContactPressureGaugeInfo).Range.Unit);

                        if (double.IsNaN(maxOccurredValue) || m_pressure.P > maxOccurredValue)
                            maxOccurredValue = m_pressure.P;
                    }
                }
                else
                {
                    // This branch reads OccurringSwitchValue.ActionPressure2 and compares its P
                    // directly, with no ConvertTo call.
                    m_pressure = pstpvm.OccurringSwitchValue.ActionPressure2;

                    // The stroke check comes after the pressure is read, so on a descending stroke
                    // the read value is simply not used.
                    if (currentStroke.Stroke == TestStroke.Asc)
                        if (double.IsNaN(maxOccurredValue) || m_pressure.P > maxOccurredValue)
                            maxOccurredValue = m_pressure.P;
                }
            }
        }
        #endregion
    }
}
