/*
 * Records measured switch action pressures into electric contact pressure gauge set point data,
 * and finds the largest ascending action value across the test panels. The first
 * WriteDownSwitchActionValue overload walks every UUT panel and always overwrites the stroke's
 * switching value. The second handles one panel and only fills a value that is still NaN.
 * GetMaxActionOccuredVlaue computes the maximum without writing anything. In three-adjustment mode
 * each point owns two consecutive set point entries, lower then upper; otherwise there is one
 * entry per point. A descending write is followed by AssignmentData and Calculate on that set
 * point.
 */
using System;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Common;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Core.Services;
using Cal2.Util;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    public partial class ISO17025_ElectricContactTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region 写入动作值

        /// <summary>
        /// 将计算出来的动作值，填写入VM="SwitchValue"数据中
        /// </summary>
        /// <param name="pointIndex">点序号</param>
        /// <param name="currentStroke">当前行程</param>
        /// <param name="isThreeAdjustment">是否3段调整</param>
        /// <param name="isUpper">是否上侧导通 【该元素为3点时有效】</param>
        /// <param name="maxOccurredValue">返回最大的动作值 【该元素只适用于指针式压力开关数据的有效】</param>
        private void WriteDownSwitchActionValue(int pointIndex, PressureSwitchTestStroke currentStroke, bool isThreeAdjustment, bool isUpper, out double maxOccurredValue)
        {
            // Starts as NaN and is only replaced on ascending strokes, so a descending call always
            // returns NaN to the caller.
            maxOccurredValue = double.NaN;
            // Every panel gets its own set point written from its own action pressure, so the
            // maximum compares the same point across all panels.
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                // Each panel is expected to be an ISO17025_ElectricContactTestPanelViewModel with
                // ISO17025_DialPressureGauge_TestData; with any other type, the 'as' casts yield
                // null and the member accesses below throw.
                ISO17025_ElectricContactTestPanelViewModel pstpViewModel = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                ISO17025_DialPressureGauge_TestData testData = this.UUTTestPanels[i].UUTTestData as
                                                             ISO17025_DialPressureGauge_TestData;
                ElectricContactPressureGaugeSetPointData setPoint;
                if (isThreeAdjustment)
                {
                    // Two entries per point, lower first: pointIndex 1 selects entry 2 for the
                    // lower contact and entry 3 for the upper one.
                    if (isUpper)
                        setPoint = testData.ElectricContactPressureData[pointIndex * 2 + 1];
                    else
                        setPoint = testData.ElectricContactPressureData[pointIndex * 2];

                    // The pressure is converted into the gauge's own range unit before storing, so
                    // set point values share the unit of the instrument under test.
                    if (currentStroke.Stroke == TestStroke.Asc)
                    {
                        Pressure tmpActionPressureValue = Pressure.ConvertTo(pstpViewModel.SwitchValue.ActionPressure2, (this.UUTTestPanels[i].UUTInfo as
                                                         ElectricContactPressureGaugeInfo).Range.Unit);
                        // When pressure multiplexing is enabled, the upper contact reads
                        // ActionPressure2L instead of ActionPressure2; the lower contact always
                        // uses ActionPressure2.
                        if (isUpper && EnabledPressureMultiplexSwitch)
                            tmpActionPressureValue = Pressure.ConvertTo(pstpViewModel.SwitchValue.ActionPressure2L, (this.UUTTestPanels[i].UUTInfo as
                                                             ElectricContactPressureGaugeInfo).Range.Unit);
                        // The numeric value and its string form, rounded to
                        // ReferenceDecimalDigits, are kept together. The running maximum keeps the
                        // first value and then any larger one: panel values 1.2, 1.5, 1.4 give
                        // 1.2, then 1.5, which stays.
                        setPoint.AscSwitchingValue = tmpActionPressureValue.P;
                        setPoint.AscSwitchingValueStr = DecimalDigitsRound.Round(setPoint.AscSwitchingValue, testData.ReferenceDecimalDigits);
                        //返回最大值
                        if (double.IsNaN(maxOccurredValue) || tmpActionPressureValue.P > maxOccurredValue)
                            maxOccurredValue = tmpActionPressureValue.P;
                    }
                    else
                    {
                        // Descending strokes pick the pressure the same way but do not take part
                        // in the maximum.
                        Pressure tmpActionPressureValue = Pressure.ConvertTo(pstpViewModel.SwitchValue.ActionPressure2, (this.UUTTestPanels[i].UUTInfo as
                                                        ElectricContactPressureGaugeInfo).Range.Unit);
                        if (isUpper && EnabledPressureMultiplexSwitch)
                            tmpActionPressureValue = Pressure.ConvertTo(pstpViewModel.SwitchValue.ActionPressure2L, (this.UUTTestPanels[i].UUTInfo as
                                                            ElectricContactPressureGaugeInfo).Range.Unit);
                        setPoint.DescSwitchingValue = tmpActionPressureValue.P;
                        setPoint.DescSwitchingValueStr = DecimalDigitsRound.Round(setPoint.DescSwitchingValue, testData.ReferenceDecimalDigits);
                        // Only the descending branch calls AssignmentData and Calculate, so the
                        // set point's derived values are refreshed after a descending value is
                        // stored, not after an ascending one.
                        setPoint.AssignmentData();
                        setPoint.Calculate();
                    }
                }
                else
                {
                    // Without three-adjustment, pointIndex maps straight to the entry, and isUpper
                    // and the multiplex setting have no effect.
                    setPoint = testData.ElectricContactPressureData[pointIndex];

                    Pressure tmpActionPressureValue = Pressure.ConvertTo(pstpViewModel.SwitchValue.ActionPressure2, (this.UUTTestPanels[i].UUTInfo as 
                        ElectricContactPressureGaugeInfo).Range.Unit);
                    if (currentStroke.Stroke == TestStroke.Asc)
                    {
                        setPoint.AscSwitchingValue = tmpActionPressureValue.P;
                        setPoint.AscSwitchingValueStr = DecimalDigitsRound.Round(setPoint.AscSwitchingValue, testData.ReferenceDecimalDigits);
                        //返回最大值
                        if (double.IsNaN(maxOccurredValue) || tmpActionPressureValue.P > maxOccurredValue)
                            maxOccurredValue = tmpActionPressureValue.P;
                    }
                    else
                    {
                        setPoint.DescSwitchingValue = tmpActionPressureValue.P;
                        setPoint.DescSwitchingValueStr = DecimalDigitsRound.Round(setPoint.DescSwitchingValue, testData.ReferenceDecimalDigits);
                        setPoint.AssignmentData();
                        setPoint.Calculate();
                    }
                }
            }
        }

        /// <summary>
        /// 将计算出来的动作值，填写入VM="OccurringSwitchValue"数据中
        /// </summary>
        /// <param name="currentStroke">当前行程</param>
        /// <param name="isThreeAdjustment">是否3段调整</param>
        /// <param name="isUpper">是否上侧导通 【该元素为3点时有效】</param>
        private void WriteDownSwitchActionValue(ISO17025_ElectricContactTestPanelViewModel pstpvm, int pointIndex, TestStroke currentStroke, bool isThreeAdjustment, bool isUpper)
        {
            // Works on the one panel passed in, not the whole UUTTestPanels list, and returns no
            // maximum.
            ISO17025_DialPressureGauge_TestData testData = pstpvm.UUTTestData as
                                                             ISO17025_DialPressureGauge_TestData;
            ElectricContactPressureGaugeSetPointData setPoint;

            if (isThreeAdjustment)
            {
                // Uses the same two-entries-per-point layout as the overload above, so both
                // overloads address the same set point for a given pointIndex and contact.
                if (isUpper)
                    setPoint = testData.ElectricContactPressureData[pointIndex * 2 + 1];
                else
                    setPoint = testData.ElectricContactPressureData[pointIndex * 2];

                if (currentStroke == TestStroke.Asc)
                {
                    Pressure tmpActionPressureValue = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, (pstpvm.UUTInfo as
                                                     ElectricContactPressureGaugeInfo).Range.Unit);
                    if (isUpper && EnabledPressureMultiplexSwitch)
                        tmpActionPressureValue = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2L, (pstpvm.UUTInfo as
                                                         ElectricContactPressureGaugeInfo).Range.Unit);
                    // Write-once rule: a switching value that is already set (not NaN) is kept and
                    // the method returns. Repeated calls for the same point and stroke therefore
                    // leave the first recorded value in place.
                    if (!double.IsNaN(setPoint.AscSwitchingValue))
                        return;
                    setPoint.AscSwitchingValue = tmpActionPressureValue.P;
                    setPoint.AscSwitchingValueStr = DecimalDigitsRound.Round(setPoint.AscSwitchingValue, testData.ReferenceDecimalDigits);
                }
                else
                {
                    Pressure tmpActionPressureValue = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2, (pstpvm.UUTInfo as
                                                    ElectricContactPressureGaugeInfo).Range.Unit);
                    if (isUpper && EnabledPressureMultiplexSwitch)
                        tmpActionPressureValue = Pressure.ConvertTo(pstpvm.SwitchValue.ActionPressure2L, (pstpvm.UUTInfo as
                                                        ElectricContactPressureGaugeInfo).Range.Unit);
                    // A descending value that is already present also returns early, which skips
                    // AssignmentData and Calculate as well.
                    if (!double.IsNaN(setPoint.DescSwitchingValue))
                        return;
                    setPoint.DescSwitchingValue = tmpActionPressureValue.P;
                    setPoint.DescSwitchingValueStr = DecimalDigitsRound.Round(setPoint.DescSwitchingValue, testData.ReferenceDecimalDigits);
                    setPoint.AssignmentData();
                    setPoint.Calculate();
                }
            }
            else
            {
                setPoint = testData.ElectricContactPressureData[pointIndex];

                // Unlike the three-adjustment path, this reads OccurringSwitchValue rather than
                // SwitchValue; it is still converted into the gauge range unit.
                Pressure tmpActionPressureValue = Pressure.ConvertTo(pstpvm.OccurringSwitchValue.ActionPressure2, (pstpvm.UUTInfo as
                    ElectricContactPressureGaugeInfo).Range.Unit);
                if (currentStroke == TestStroke.Asc)
                {
                    // The same NaN check guards the single-entry layout, so only an empty slot is
                    // filled.
                    if (!double.IsNaN(setPoint.AscSwitchingValue))
                        return;
                    setPoint.AscSwitchingValue = tmpActionPressureValue.P;
                    setPoint.AscSwitchingValueStr = DecimalDigitsRound.Round(setPoint.AscSwitchingValue, testData.ReferenceDecimalDigits);
                }
                else
                {
                    if (!double.IsNaN(setPoint.DescSwitchingValue))
                        return;
                    setPoint.DescSwitchingValue = tmpActionPressureValue.P;
                    setPoint.DescSwitchingValueStr = DecimalDigitsRound.Round(setPoint.DescSwitchingValue, testData.ReferenceDecimalDigits);
                    setPoint.AssignmentData();
                    setPoint.Calculate();
                }
            }
        }
        /// <summary>
        /// 获取实际动作值
        /// </summary>
        private void GetMaxActionOccuredVlaue(PressureSwitchTestStroke currentStroke, bool isThreeAdjustment, bool isUpper, out double maxOccurredValue)
        {
            // Computes, for the given stroke, the maximum that the multi-panel write overload
            // would report, without touching any set point data.
            maxOccurredValue = double.NaN;
            for (int i = 0; i < this.UUTTestPanels.Count; i++)
            {
                ISO17025_ElectricContactTestPanelViewModel pstpViewModel = this.UUTTestPanels[i] as ISO17025_ElectricContactTestPanelViewModel;
                Pressure tmpActionPressureValue;
                // In three-adjustment mode only ascending strokes are examined; a descending
                // stroke leaves the result NaN.
                if (isThreeAdjustment)
                {
                    if (currentStroke.Stroke == TestStroke.Asc)
                    {
                        // Picks the same source as the write path: ActionPressure2, or
                        // ActionPressure2L for the upper contact when multiplexing is enabled,
                        // converted into each panel's range unit.
                        tmpActionPressureValue = Pressure.ConvertTo(pstpViewModel.SwitchValue.ActionPressure2, (this.UUTTestPanels[i].UUTInfo as
                                                         ElectricContactPressureGaugeInfo).Range.Unit);
                        if (isUpper && EnabledPressureMultiplexSwitch)
                            tmpActionPressureValue = Pressure.ConvertTo(pstpViewModel.SwitchValue.ActionPressure2L, (this.UUTTestPanels[i].UUTInfo as
                                                             ElectricContactPressureGaugeInfo).Range.Unit);
                        //返回最大值
                        if (double.IsNaN(maxOccurredValue) || tmpActionPressureValue.P > maxOccurredValue)
                            maxOccurredValue = tmpActionPressureValue.P;
                    }
                }
                else
                {
                    // This value is taken as is, without conversion into the range unit, and again
                    // only ascending strokes update the maximum.
                    tmpActionPressureValue = pstpViewModel.OccurringSwitchValue.ActionPressure2;
                    if (currentStroke.Stroke == TestStroke.Asc)
                        if (double.IsNaN(maxOccurredValue) || tmpActionPressureValue.P > maxOccurredValue)
                            maxOccurredValue = tmpActionPressureValue.P;
                }
            }
        }

        #endregion
    }
}
