/*
 * Extends the JJG52-2013 test data with four pieces of logic. It detects and judges a lone
 * vacuum-direction check point, and it lays symmetric round-trip dial pressure readings out again
 * as an asymmetric sequence. It also supplies repeatability samples for uncertainty evaluation and
 * reports which uncertainty model each calibration item uses. The vacuum check helpers read only
 * the profile: a check point exists when the range spans vacuum and positive pressure and the
 * first point is the only one with a negative set point. The conversion walks PressureData cycle
 * by cycle, turning each round-trip record into one ascending and one descending
 * DialPressureGaugeSetPointData. The repeatability methods filter PressureData or
 * ElectricContactPressureData by exact set point, convert each value into the uncertainty unit and
 * wrap the values in a single SingleGroupRepeatabiletyData.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// JJG52-2013划痕数据
    /// </summary>
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        /// <summary>
        /// True only when HasVacuumDirectionCheckPoint is set and the point is the profile's first
        /// point, matched by both SequenceNumber and SetPoint within 1e-7. That point must have a
        /// negative set point in a vacuum-and-positive range that has a unit. Example: points
        /// -0.02, 0, 0.6, 1.6 with the point at -0.02 and sequence 1 give true; a second point at
        /// -0.01 makes it false.
        /// </summary>
        public bool IsVacuumDirectionCheckPoint(CalibrationPointInfo point)
        {
            var pressureProfile = Profile as DialPressureGaugeCalibrationProfile;

            // Every null along the chain returns false instead of throwing, so points from any
            // profile type can be passed in.
            if (!HasVacuumDirectionCheckPoint
                || pressureProfile == null
                || pressureProfile.Range == null
                || pressureProfile.Range.RangeType != PressureRangeType.VacuumAndPositive
                || pressureProfile.Range.Unit == null
                || pressureProfile.Points == null
                || pressureProfile.Points.Count == 0
                || pressureProfile.Points[0] == null
                || point == null
                || point.SequenceNumber != pressureProfile.Points[0].SequenceNumber
                || point.SetPoint >= 0
                || Math.Abs(point.SetPoint - pressureProfile.Points[0].SetPoint) > 0.0000001)
                return false;

            // Skip(1) leaves out the check point itself; any further negative set point means the
            // first point is not a lone check point.
            return !pressureProfile.Points.Skip(1).Any(t => t.SetPoint < 0);
        }

        /// <summary>
        /// Recognises the check point from the profile alone, by the InnerID of the first point and
        /// its negative set point, without consulting HasVacuumDirectionCheckPoint or the range
        /// unit; later points must again all be non-negative.
        /// </summary>
        private bool IsProfileContainsVacuumDirectionCheckPoint()
        {
            var pressureProfile = Profile as DialPressureGaugeCalibrationProfile;
            if (pressureProfile == null
                || pressureProfile.Range == null
                || pressureProfile.Range.RangeType != PressureRangeType.VacuumAndPositive
                || pressureProfile.Points == null
                || pressureProfile.Points.Count == 0
                || pressureProfile.Points[0] == null
                || pressureProfile.Points[0].InnerID != "JJG52_2013_VacuumDirectionCheckPoint"
                || pressureProfile.Points[0].SetPoint >= 0)
                return false;

            return !pressureProfile.Points.Skip(1).Any(t => t.SetPoint < 0);
        }

        /// <summary>
        /// Passes when at least one reading is present and every present reading is negative; the
        /// Count check makes an empty list fail, since All on an empty list would return true.
        /// </summary>
        private bool IsVacuumDirectionCheckPointPass(RoundTripDialPressureGaugeSetPointData spData)
        {
            var values = this.GetVacuumDirectionCheckUUTValues(spData);
            return values.Count > 0 && values.All(value => !double.IsNaN(value) && value < 0);
        }

        /// <summary>
        /// Mean of the readings that are present, or NaN when none are; example: -0.021 and -0.019
        /// present with the other two NaN gives -0.020.
        /// </summary>
        private double GetVacuumDirectionCheckUUTValue(RoundTripDialPressureGaugeSetPointData spData)
        {
            var values = this.GetVacuumDirectionCheckUUTValues(spData);
            return values.Count == 0 ? double.NaN : values.Average();
        }

        /// <summary>
        /// Gathers the tapped and not-tapped readings of both directions from one round-trip record
        /// and keeps only non-NaN values for both callers; a null record yields an empty list.
        /// </summary>
        private List<double> GetVacuumDirectionCheckUUTValues(RoundTripDialPressureGaugeSetPointData spData)
        {
            if (spData == null)
                return new List<double>();

            var values = new List<double>
            {
                spData.AscTappedValue,
                spData.AscNotTappedValue,
                spData.DescTappedValue,
                spData.DescNotTappedValue
            };
            return values.Where(value => !double.IsNaN(value)).ToList();
        }

        #region 计算不对称数据

        /// <summary>
        /// 压力传感器用，将对称数据转为不对称数据
        /// </summary>
        public ObservableCollection<DialPressureGaugeSetPointData> ConvertToAsymmetricPressureData(TestDataBase testData)
        {
            // The source must use the symmetric division method; any other method, or a missing
            // profile, throws ArgumentException before anything is built.
            if (Profile == null || this.Profile.DivisionMethod != Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric)
                throw new ArgumentException("the division method is not asymmetric.");

            var result = new ObservableCollection<DialPressureGaugeSetPointData>();

            if (this.PressureData == null || this.PressureData.Count == 0)
                return result;

            // The cycle count is the largest CycleNumber, raised to 1 when none is positive, so
            // the division below never divides by zero.
            var cycle = this.PressureData.Max(spData => spData.CycleNumber);
            if (cycle <= 0) cycle = 1;
            // PressureData is read as consecutive blocks of equal size, one per cycle: 10 records
            // over 2 cycles gives blocks of 5, and integer division leaves any remainder past
            // cycle * countPerCycle unread.
            int countPerCycle = this.PressureData.Count / cycle;
            for (int c = 0; c < cycle; c++)
            {
                // Sequence numbers restart at 1 in each cycle, so a cycle of 5 points is numbered
                // 1 to 10.
                int sequence = 0;
                // The profile is read as a pressure profile, so plain dial and
                // electric-contact profiles both reach the range check.
                var eProfile = this.Profile as PressureCalibrationProfile;
                // With a vacuum-and-positive range the cycle's block is split at zero: negative
                // set points go to vacuum, zero and above to positive, each keeping its order in
                // PressureData.
                if (eProfile?.Range?.RangeType == PressureRangeType.VacuumAndPositive)
                {
                    var vacuum = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                    var positive = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                    for (var pIndex = c * countPerCycle; pIndex < (c + 1) * countPerCycle; pIndex++)
                    {
                        if (this.PressureData[pIndex].SetPoint < 0)
                            vacuum.Add(this.PressureData[pIndex]);
                        else
                            positive.Add(this.PressureData[pIndex]);
                    }

                    // Per cycle the output runs: vacuum ascending readings from the last vacuum
                    // point back to the first, vacuum descending readings forward, positive
                    // ascending forward, then positive descending backward. Example with stored
                    // points -0.1, -0.05, 0, 0.5, 1: -0.05 asc, -0.1 asc, -0.1 desc, -0.05 desc, 0
                    // asc, 0.5 asc, 1 asc, 1 desc, 0.5 desc, 0 desc, numbered 1 to 10.
                    for (var vIndex = vacuum.Count - 1; vIndex >= 0; vIndex--)
                    {
                        var destSpData = vacuum[vIndex];
                        var spData = new DialPressureGaugeSetPointData(testData, destSpData.CalibrationPoint);
                        spData.RefValue = destSpData.AscRefValue;
                        spData.NotTappedRefValue = destSpData.AscNotTappedRefValue;
                        spData.NotTappedUUTValue = destSpData.AscNotTappedValue;
                        spData.TappedUUTValue = destSpData.AscTappedValue;
                        spData.CycleIndex = c + 1;
                        spData.SequenceNumber = ++sequence;
                        // Calculate runs only after the readings, cycle and sequence are set, so
                        // the derived values of the new record come from the copied readings.
                        spData.Calculate();
                        result.Add(spData);
                    }
                    // Descending readings of the vacuum points follow in stored order.
                    for (var vIndex = 0; vIndex < vacuum.Count; vIndex++)
                    {
                        var srcSpData = vacuum[vIndex];
                        var spData = new DialPressureGaugeSetPointData(testData, srcSpData.CalibrationPoint);
                        spData.RefValue = srcSpData.DescRefValue;
                        spData.NotTappedRefValue = srcSpData.DescNotTappedRefValue;
                        spData.NotTappedUUTValue = srcSpData.DescNotTappedValue;
                        spData.TappedUUTValue = srcSpData.DescTappedValue;
                        spData.CycleIndex = c + 1;
                        spData.SequenceNumber = ++sequence;
                        spData.Calculate();
                        result.Add(spData);
                    }

                    // Positive points give their ascending readings in stored order first.
                    for (var pIndex = 0; pIndex < positive.Count; pIndex++)
                    {
                        var destSpData = positive[pIndex];
                        var spData = new DialPressureGaugeSetPointData(testData, destSpData.CalibrationPoint);
                        spData.RefValue = destSpData.AscRefValue;
                        spData.NotTappedRefValue = destSpData.AscNotTappedRefValue;
                        spData.NotTappedUUTValue = destSpData.AscNotTappedValue;
                        spData.TappedUUTValue = destSpData.AscTappedValue;
                        spData.CycleIndex = c + 1;
                        spData.SequenceNumber = ++sequence;
                        spData.Calculate();
                        result.Add(spData);
                    }
                    // Their descending readings come back in reverse, so the positive half runs up
                    // and then down.
                    for (var pIndex = positive.Count - 1; pIndex >= 0; pIndex--)
                    {
                        var srcSpData = positive[pIndex];
                        var spData = new DialPressureGaugeSetPointData(testData, srcSpData.CalibrationPoint);
                        spData.RefValue = srcSpData.DescRefValue;
                        spData.NotTappedRefValue = srcSpData.DescNotTappedRefValue;
                        spData.NotTappedUUTValue = srcSpData.DescNotTappedValue;
                        spData.TappedUUTValue = srcSpData.DescTappedValue;
                        spData.CycleIndex = c + 1;
                        spData.SequenceNumber = ++sequence;
                        spData.Calculate();
                        result.Add(spData);
                    }
                }
                else
                {
                    // Without a vacuum part the cycle is one up-and-down pass: ascending readings
                    // of every point in stored order, then descending readings in reverse, giving
                    // 2 × countPerCycle records per cycle.
                    for (int p = 0; p < countPerCycle; p++)
                    {
                        var destSpData = this.PressureData[c * countPerCycle + p]; // 校准点递增
                        var spData = new DialPressureGaugeSetPointData(testData, destSpData.CalibrationPoint);
                        spData.RefValue = destSpData.AscRefValue;
                        spData.NotTappedRefValue = destSpData.AscNotTappedRefValue;
                        spData.NotTappedUUTValue = destSpData.AscNotTappedValue;
                        spData.TappedUUTValue = destSpData.AscTappedValue;
                        spData.CycleIndex = c + 1;
                        spData.SequenceNumber = ++sequence;
                        spData.Calculate();
                        result.Add(spData);
                    }
                    for (int p = countPerCycle - 1; p >= 0; p--)
                    {
                        var destSpData = this.PressureData[c * countPerCycle + p]; // 校准点递减
                        var spData = new DialPressureGaugeSetPointData(testData, destSpData.CalibrationPoint);
                        spData.RefValue = destSpData.DescRefValue;
                        spData.NotTappedRefValue = destSpData.DescNotTappedRefValue;
                        spData.NotTappedUUTValue = destSpData.DescNotTappedValue;
                        spData.TappedUUTValue = destSpData.DescTappedValue;
                        spData.CycleIndex = c + 1;
                        spData.SequenceNumber = ++sequence;
                        spData.Calculate();
                        result.Add(spData);
                    }
                }
            }

            // The result holds two new records per source record read, grouped by cycle; the
            // source records are only read, never modified.
            return result;
        }
        #endregion

        #region 不确定度

        /// <summary>
        /// 获得指定校准点的压力示值误差的重复性数据
        /// </summary>
        /// <param name="setpoint">指定校准点的设定值</param>
        /// <param name="setpointUnit">指定校准点的设定值单位</param>
        /// <param name="uncertaintyUnit">不确定度对应的单位</param>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit,
            string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var result = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // Set points match by exact double equality against each record's calibration point,
            // so a value differing in the last bit selects no records.
            var setpointData = this.PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            if (setpointData == null)
            {
                setpoint = this.PressureData.FirstOrDefault().SetPoint;
                setpointData = this.PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            }

            var uLevelType = Unit.GetUnit(uncertaintyUnit);
            var uut = this.UUTInfo as PressureGaugeInfo;
            // Readings are taken to be in the UUT range unit and are converted into uLevelType
            // before being stored as sample values.
            var variableName = uut.Range.Unit.ToString();
            // When not-tapped readings are handled with AscKeepNotTapped, only tapped readings
            // enter the sample; otherwise not-tapped readings are added as well.
            var notTappedCalculate = (CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.AscKeepNotTapped);


            // Declared sample size is two readings (ascending and descending) per cycle, doubled
            // when not-tapped readings are included. Example: 3 cycles give 6, or 12 with
            // not-tapped readings; with one record per cycle at this set point this equals the
            // number of values added below.
            int dataCount = Profile.Cycles * 2;
            var types = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (types == TypeAComponentDataSource.FromData)
            {
                if (!notTappedCalculate)
                {
                    dataCount *= 2;
                }
            }

            var details = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataCount, this.UUTDecimalDigits);
            details.Datas = new ObservableCollection<SetPointDataValue>();
            // Each record adds values in the order ascending tapped, descending tapped, then the
            // optional ascending and descending not-tapped; a data source type other than the two
            // handled adds nothing, leaving Datas empty.
            foreach (var spData in setpointData)
            {
                if (types == TypeAComponentDataSource.FromData)
                {
                    details.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = this.UUTDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(spData.AscTappedValue, variableName), uLevelType).P
                    });
                    details.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = this.UUTDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(spData.DescTappedValue, variableName), uLevelType).P
                    });

                    if (!notTappedCalculate)
                    {
                        details.Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = this.UUTDecimalDigits,
                            Value = Pressure.ConvertTo(new Pressure(spData.AscNotTappedValue, variableName), uLevelType).P
                        });
                        details.Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = this.UUTDecimalDigits,
                            Value = Pressure.ConvertTo(new Pressure(spData.DescNotTappedValue, variableName), uLevelType).P
                        });
                    }
                }
                else if (types == TypeAComponentDataSource.FromRefData)
                {
                    // Reference readings use ReferenceDecimalDigits but are still read as being in
                    // the UUT range unit for the conversion.
                    details.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = this.ReferenceDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(spData.AscRefValue, variableName), uLevelType).P
                    });
                    details.Datas.Add(new SetPointDataValue()
                    {
                        DecimalDigits = this.ReferenceDecimalDigits,
                        Value = Pressure.ConvertTo(new Pressure(spData.DescRefValue, variableName), uLevelType).P
                    });
                }
            }
            // All matched records go into one group, so the result holds exactly one
            // SingleGroupRepeatabiletyData.
            result.Add(details);
            return result;
        }

        /// <summary>
        /// 得指定校准点的压力设定点偏差的重复性数据
        /// </summary>
        /// <param name="setpoint">指定校准点的设定值</param>
        /// <param name="setpointUnit">指定校准点的设定值单位</param>
        /// <param name="uncertaintyUnit">不确定度对应的单位</param>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit,
            string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var result = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // Without electric-contact records the result is empty rather than holding a group
            // with no values.
            if (this.ElectricContactPressureData == null || this.ElectricContactPressureData.Count == 0)
                return result;

            var setpointData = this.ElectricContactPressureData.Where(p => p.CalibrationPoint.SetPoint == setpoint).ToList();

            // Sample size is the number of matching records, since each record gives one value.
            var repeatData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, 
                setpointData.Count, this.UUTDecimalDigits);

            repeatData.Datas = new ObservableCollection<SetPointDataValue>();
            for (int p = 0; p < setpointData.Count; p++)
            {
                // The deviation sample is the mean of the two switching values, rounded with
                // RoundDouble45 to UUTDecimalDigits in the set-point unit before conversion; e.g.
                // 0.52 and 0.48 give 0.50. The later unit conversion can add digits beyond that
                // precision.
                var value = (setpointData[p].AscSwitchingValue + setpointData[p].DescSwitchingValue) / 2d;
                value = DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits);  //根据被检表上的小数位数进行取值计算。
                repeatData.Datas.Add(new SetPointDataValue()
                {
                    DecimalDigits = this.UUTDecimalDigits,
                    Value = Pressure.ConvertTo(new Pressure(value, setpointUnit), PressureUnit.Parse(uncertaintyUnit)).P
                });
            }
            result.Add(repeatData);
            // The collection passes through SequencingService.SetCollectionSequence, and its
            // returned collection, not the local one, goes back to the caller.
            result = SequencingService.SetCollectionSequence<SingleGroupRepeatabiletyData>(result);
            return result;
        }

        /// <summary>
        /// 获得指定校准点的压力回差的重复性数据
        /// </summary>
        /// <param name="setpoint">指定校准点的设定值</param>
        /// <param name="setpointUnit">指定校准点的设定值单位</param>
        /// <param name="uncertaintyUnit">不确定度对应的单位</param>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit,
            string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var result = new ObservableCollection<SingleGroupRepeatabiletyData>();
            if (this.ElectricContactPressureData == null || this.ElectricContactPressureData.Count == 0)
                return result;

            var setpointData = this.ElectricContactPressureData.Where(p => p.CalibrationPoint.SetPoint == setpoint).ToList();

            var repeatData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit,
                setpointData.Count, this.UUTDecimalDigits);

            repeatData.Datas = new ObservableCollection<SetPointDataValue>();
            for (int p = 0; p < setpointData.Count; p++)
            {
                // The gap is the absolute difference of the two switching values, so their order
                // does not matter: 0.52 and 0.48 give 0.04, then the same rounding and unit
                // conversion as the deviation sample apply.
                var value = Math.Abs(setpointData[p].AscSwitchingValue - setpointData[p].DescSwitchingValue);
                value = DecimalDigitsRound.RoundDouble45(value, this.UUTDecimalDigits);  //根据被检表上的小数位数进行取值计算。
                repeatData.Datas.Add(new SetPointDataValue()
                {
                    DecimalDigits = this.UUTDecimalDigits,
                    Value = Pressure.ConvertTo(new Pressure(value, setpointUnit), PressureUnit.Parse(uncertaintyUnit)).P
                });
            }
            result.Add(repeatData);
            // As with the deviation sample, the sequenced collection from SequencingService is
            // what is returned.
            result = SequencingService.SetCollectionSequence<SingleGroupRepeatabiletyData>(result);
            return result;
        }

        #endregion

        /// <summary>
        /// 人工修改不确定度评定模型
        /// </summary>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // Each calibration item reads its model ID from the first record of its own
            // collection; a null or empty collection gives null through the null-conditional
            // chain, while any other item type gives an empty string.
            if (calibrationItemType == UncertaintyCalibrationItemType.IndicationError)
            {
                string ret = PressureDataFinalResult?.FirstOrDefault()?.UncertaintyModelID;
                return ret;
            }
            else if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
            {
                string ret = ElectricContactPressureData?.FirstOrDefault()?.SetPointUncertaintyModelID;
                return ret;
            }
            else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
            {
                string ret = ElectricContactPressureData?.FirstOrDefault()?.DifferentialGapUncertaintyModelID;
                return ret;
            }
            else
                return string.Empty;
        }
    }
}
