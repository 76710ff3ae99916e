/*
 * Builds the repeatability samples and stores the uncertainty results for a dial pressure gauge
 * that may also have electric contacts. Each Get…RepeatabiletyData method filters its readings to
 * one setpoint, converts every derived value into the uncertainty unit, and wraps the values in a
 * single SingleGroupRepeatabiletyData. The indication-error samples come from the PressureData
 * readings, while the setpoint-deviation and differential-gap samples come from the contact
 * switching values. SetUncertainty writes expanded uncertainties and model IDs back onto the
 * records whose setpoint matches, and GetUncertaintyModelID later reads those model IDs.
 * SetUncertainty also copies the largest stored uncertainty into UUTInfo.
 */
namespace Cal2.DomainModel.Calibration.TestData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.Uncertainty;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Uncertainty;
    using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
    using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
    using Cal2.DomainModel.Uncertainty.EvaluationDatas;
    using Cal2.MetrologyBase;

    /// <summary>
    /// ISO17025表壓錶測試數據
    /// </summary>
    public partial class ISO17025_DialPressureGauge_TestData : TestDataBase
    {
        #region Override ITestData Methods
        /// <summary>
        /// 得到穩定度重複性數據. 
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID">数据来源</param>
        /// <returns></returns>
        public override System.Collections.ObjectModel.ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // The result always holds exactly one group, even when no reading matches the
            // setpoint; in that case the group has no values.
            var result = new System.Collections.ObjectModel.ObservableCollection<SingleGroupRepeatabiletyData>();

            // UUT數據
            var pressureDatas = PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();

            // The unit parsed from uncertaintyUnit is the target unit for every value added below.
            var uucUnit = Cal2.MetrologyBase.Unit.GetUnit(uncertaintyUnit);
            var pgInfo = this.UUTInfo as PressureGaugeInfo;

            // UUT回程
            var pgRange = pgInfo.Range;
            // Raw readings are read as being in the gauge range's unit and only then converted to
            // the uncertainty unit.
            var pgRangeUnit = pgRange.Unit.ToString();
            bool roundTripPointRepeatabilitySameOfPoint = true;

            // This count is the repeat count handed to the group. For example, 3 cycles with
            // symmetric division gives 6, and any other division method keeps 3.
            int validRepeatZone = Profile.Cycles;
            if (Profile.DivisionMethod == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric)
            {
                validRepeatZone *= 2;
            }
            SingleGroupRepeatabiletyData d = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, validRepeatZone, this.UUTDecimalDigits);
            d.Datas = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue>();

            // The numeric source ID picks which readings feed the group. An ID that resolves to
            // neither FromData nor FromRefData adds nothing, so the group stays empty.
            TypeAComponentDataSource typeADataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            // 取指示誤差校準中TAPED和未TAPED達到平均時對應的數據，
            foreach (var pressureData in pressureDatas)
            {
                // Each matching record adds its ascending and descending tapped readings as two
                // separate values. These values carry the UUT's decimal digits.
                if (typeADataSource == TypeAComponentDataSource.FromData)
                {
                    d.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(pressureData.AscTappedValue, pgRangeUnit), uucUnit).P });
                    d.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(pressureData.DescTappedValue, pgRangeUnit), uucUnit).P });
                    if (roundTripPointRepeatabilitySameOfPoint == false)
                    {
                        d.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(pressureData.AscNotTappedValue, pgRangeUnit), uucUnit).P });
                        d.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(pressureData.DescNotTappedValue, pgRangeUnit), uucUnit).P });
                    }
                }
                else if (typeADataSource == TypeAComponentDataSource.FromRefData)
                {
                    // Reference readings are used here, tagged with the reference decimal digits,
                    // yet they are still read in the gauge range unit before conversion.
                    d.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(pressureData.AscRefValue, pgRangeUnit), uucUnit).P });
                    d.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(pressureData.DescRefValue, pgRangeUnit), uucUnit).P });
                }
            }

            // The group is added whether or not any values were collected.
            result.Add(d);

            return result;
        }

        /// <summary>
        /// 得到設定點偏差中的穩定度重複性數據. 
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID">数据来源</param>
        /// <returns></returns>
        public override System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var result = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData>();
            // With no contact data at all, the caller gets an empty collection. By contrast, a
            // setpoint that matches no record still yields one group with a count of zero.
            if (this.ElectricContactPressureData == null || this.ElectricContactPressureData.Count() == 0) return result;

            // UUT數據.         
            var data = this.ElectricContactPressureData.Where(p => p.CalibrationPoint.SetPoint == setpoint).ToList();

            // UUT回程.
            SingleGroupRepeatabiletyData d = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, data.Count, this.UUTDecimalDigits);
            d.Datas = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue>();

            // Each record adds one value, the midpoint of its ascending and descending switching
            // values. For example, 5.2 and 5.5 give 5.35, which is rounded to the UUT digits, read
            // in setpointUnit and then converted.
            for (int i = 0; i < data.Count; i++)
            {
                double avg = (data[i].AscSwitchingValue + data[i].DescSwitchingValue) / 2.0;
                avg = Cal2.Util.DecimalDigitsRound.RoundDouble45(avg, this.UUTDecimalDigits);
                d.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(avg, setpointUnit), Cal2.MetrologyBase.PressureUnit.Parse(uncertaintyUnit)).P });
            }

            result.Add(d);
            // The collection returned by the sequencing service replaces the local one and is what
            // the caller receives.
            result = Cal2.Core.Services.SequencingService.SetCollectionSequence(result);

            return result;
        }

        /// <summary>
        /// 得到微差中的穩定度重複性數據.
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID">数据来源</param>
        /// <returns></returns>
        public override System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            var result = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData>();
            // The guard matches the setpoint-deviation method: no contact data gives no group,
            // while an unmatched setpoint gives one empty group.
            if (this.ElectricContactPressureData == null || this.ElectricContactPressureData.Count() == 0) return result;

            // UUT數據.         
            var data = this.ElectricContactPressureData.Where(p => p.CalibrationPoint.SetPoint == setpoint).ToList();

            // UUT回程.
            SingleGroupRepeatabiletyData d = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, data.Count, this.UUTDecimalDigits);
            d.Datas = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue>();

            // Each record adds the width between its two switching values. Because of Math.Abs,
            // the direction does not matter: 5.5 and 5.2 give 0.3, as do 5.2 and 5.5.
            for (int i = 0; i < data.Count; i++)
            {
                double delta = Math.Abs(data[i].AscSwitchingValue - data[i].DescSwitchingValue);
                // Rounding to UUT digits happens before unit conversion, so the converted value
                // can carry more digits than the rounded source.
                delta = Cal2.Util.DecimalDigitsRound.RoundDouble45(delta, this.UUTDecimalDigits);
                d.Datas.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(delta, setpointUnit), Cal2.MetrologyBase.PressureUnit.Parse(uncertaintyUnit)).P });
            }

            result.Add(d);
            result = Cal2.Core.Services.SequencingService.SetCollectionSequence(result);

            return result;
        }

        /// <summary>
        /// 取得不穩定度模型ID.
        /// </summary>
        /// <param name="calibrationItemType">不穩定度項目類型</param>
        /// <returns>不穩定度模型ID</returns>
        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // The ID always comes from the first record of the relevant collection, so every
            // setpoint gets the same answer. A null or empty collection yields null.
            if (calibrationItemType == UncertaintyCalibrationItemType.IndicationError)
            {
                return this.PressureDataFinalResult?.FirstOrDefault()?.UncertaintyModelID;
            }
            else if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
            {
                return this.ElectricContactPressureData?.FirstOrDefault()?.SetPointUncertaintyModelID;
            }
            else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
            {
                return this.ElectricContactPressureData?.FirstOrDefault()?.DifferentialGapUncertaintyModelID;
            }
            else
            {
                // Item types other than the three handled ones get an empty string rather than
                // null.
                return string.Empty;
            }
        }

        /// <summary>
        /// 設定不穩定度.
        /// </summary>
        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            PressureRange UUTRange;
            // If the UUT range string does not parse, the method returns without touching any
            // record or UUTInfo. When it does parse, its unit is the one every stored uncertainty
            // is converted into.
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out UUTRange)) return;

            var press = this.PressureDataFinalResult;
            var elec = this.ElectricContactPressureData;

            // A null record also leaves everything unchanged, including the UUTInfo summary below.
            if (uRecord != null)
            {
                if (calibrationItemType == UncertaintyCalibrationItemType.IndicationError)
                {
                    foreach (var item in press)
                    {
                        // Records are paired with evaluation data by exact double equality of
                        // setpoints. A record with no match keeps whatever uncertainty and model
                        // ID it already had.
                        var sp = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                        if (sp != null)
                        {
                            var pressure = new Pressure(sp.ExpandedUncertainty, sp.UncertaintyUnit);
                            // The expanded uncertainty is converted from its own unit into the
                            // range unit and stored with its inclusion factor. The model ID stored
                            // next is what GetUncertaintyModelID returns for indication error.
                            item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(pressure, UUTRange.Unit), sp.InclusionFactor, "");
                            item.UncertaintyModelID = sp.EvaluationModel.ID;
                        }
                    }
                }

                if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap || calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                {
                    // A null contact collection is treated as empty, so the loop simply does
                    // nothing.
                    foreach (var item in elec ?? new System.Collections.ObjectModel.ObservableCollection<ElectricContactPressureGaugeSetPointData>())
                    {
                        // Only one of the two branches runs in a call, chosen by the item type.
                        // The other kind of uncertainty on each record is left as it was.
                        if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                        {
                            var sp = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                            if (sp != null)
                            {
                                var pressure = new Pressure(sp.ExpandedUncertainty, sp.UncertaintyUnit);
                                // The converted value and the model ID are stored in the
                                // differential-gap fields, which GetUncertaintyModelID reads for
                                // that item type.
                                item.DifferentialGapUncertainty = new SetPointUncertainty(Pressure.ConvertTo(pressure, UUTRange.Unit), sp.InclusionFactor, "");
                                item.DifferentialGapUncertaintyModelID = sp.EvaluationModel.ID;
                            }
                        }
                        if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                        {
                            var sp = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                            if (sp != null)
                            {
                                var pressure = new Pressure(sp.ExpandedUncertainty, sp.UncertaintyUnit);
                                // The converted value and the model ID are stored in the setpoint
                                // fields, which GetUncertaintyModelID reads for setpoint
                                // deviation.
                                item.SetPointUncertainty = new SetPointUncertainty(Pressure.ConvertTo(pressure, UUTRange.Unit), sp.InclusionFactor, "");
                                item.SetPointUncertaintyModelID = sp.EvaluationModel.ID;
                            }
                        }
                    }
                }

                // Whatever item type was just processed, the largest uncertainty is recomputed
                // across all three kinds. This includes values left by earlier calls for the other
                // kinds.
                var res1 = press?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                var res2 = elec?.Where(p => p.DifferentialGapUncertainty != null).Select(p => p.DifferentialGapUncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                var res3 = elec?.Where(p => p.SetPointUncertainty != null).Select(p => p.SetPointUncertainty)?.OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();
                // The overall largest of the three candidates wins, skipping the missing ones. For
                // example, 0.02, 0.05 and 0.03 select the 0.05 entry.
                var res = new List<SetPointUncertainty> { res1, res2, res3 }.Where(p => p != null).OrderByDescending(p => p.Uncertainty.Value)?.FirstOrDefault();

                if (res != null)
                {
                    // Both summary strings come from that single largest entry. If no uncertainty
                    // has been stored anywhere, UUTInfo keeps its previous strings.
                    this.UUTInfo.Uncertainty = res.UncertaintyString;
                    this.UUTInfo.EUncertainty = res.EUncertaintyString;
                }
            }
        }

        #endregion
    }
}
