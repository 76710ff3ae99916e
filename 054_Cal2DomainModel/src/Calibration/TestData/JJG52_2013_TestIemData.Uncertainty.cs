/*
 * Attaches expanded uncertainties to a pressure gauge's calibration result points and copies the
 * largest one into the device info. One path reads an evaluation record: it matches result points
 * to the record's set points by equal SetPoint, converts each uncertainty into the unit of the
 * device's parsed range, and stores it with the inclusion factor and evaluation model ID. The
 * other path takes a ready map from point objects to uncertainties. The item type selects the
 * list: indication error uses PressureDataFinalResult, while set point deviation and differential
 * gap use ElectricContactPressureData, the same lists GetUncertaintyResultPoints returns as
 * candidate keys for that map.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Uncertainty;
using Cal2.MetrologyBase;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Cal2.DomainModel.Calibration.TestData
{
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        /// <summary>
        /// 设置不确定度
        /// </summary>
        /// <param name="uRecord"></param>
        public override void SetUncertainty(Cal2.DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            // Parsing comes first because upRange.Unit is the target unit of every conversion
            // below; if the range string cannot be parsed, the method returns without changing any
            // point or UUTInfo.
            PressureRange upRange = null;
            if (!PressureRange.TryParse(this.UUTInfo.UUTRangeStr, out upRange)) return;
            var pData = this.PressureDataFinalResult;
            var cData = this.ElectricContactPressureData;
            if (uRecord != null)
            {
                if (calibrationItemType == UncertaintyCalibrationItemType.IndicationError)
                {
                    if (pData != null)
                    {
                        //根据校准点设置校准结果的扩展不确定度（示值误差按照校准点扩展不确定度）
                        foreach (var item in pData)
                        {
                            // The first record set point whose SetPoint equals the result point's
                            // value is used; result points with no match keep whatever uncertainty
                            // they already had.
                            var uModel = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                            if (uModel != null)
                            {
                                // The record holds a bare number plus unit, so it is rebuilt as a
                                // Pressure before being converted to the range unit, keeping
                                // stored uncertainties in the same unit as the device range.
                                var origianlUValue = new Pressure(uModel.ExpandedUncertainty, uModel.UncertaintyUnit);
                                item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(origianlUValue, upRange.Unit), uModel.InclusionFactor);
                                item.UncertaintyModelID = uModel.EvaluationModel.ID;
                            }
                        }
                    }
                }
                if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap
                    || calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                {
                    if (cData == null)
                        cData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();
                    //根据校准点设置校准结果的扩展不确定度（示值误差按照校准点扩展不确定度）
                    foreach (var item in cData)
                    {
                        // The item type is fixed for the whole call, so each point gets exactly
                        // one of these two branches, and the other uncertainty on that point is
                        // left as it was.
                        if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                        {
                            var uModel = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                            if (uModel != null)
                            {
                                var origianlUValue = new Pressure(uModel.ExpandedUncertainty, uModel.UncertaintyUnit);
                                item.DifferentialGapUncertainty = new SetPointUncertainty(Pressure.ConvertTo(origianlUValue, upRange.Unit), uModel.InclusionFactor);
                                item.DifferentialGapUncertaintyModelID = uModel.EvaluationModel.ID;
                            }
                        }
                        if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                        {
                            var uModel = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                            if (uModel != null)
                            {
                                var origianlUValue = new Pressure(uModel.ExpandedUncertainty, uModel.UncertaintyUnit);
                                item.SetPointUncertainty = new SetPointUncertainty(Pressure.ConvertTo(origianlUValue, upRange.Unit), uModel.InclusionFactor);
                                item.SetPointUncertaintyModelID = uModel.EvaluationModel.ID;
                            }
                        }
                    }
                }
                // Each kind is reduced to its largest Uncertainty.Value over all points, including
                // values stored by earlier calls for other item types, so the summary reflects
                // every kind set so far, not just the one updated now.
                var data1= pData?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                var data2 = cData?.Where(p => p.DifferentialGapUncertainty != null).Select(p => p.DifferentialGapUncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                var data3 = cData?.Where(p => p.SetPointUncertainty != null).Select(p => p.SetPointUncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                // Example: largest indication error 0.02, largest differential gap 0.05, no set
                // point deviation; the null is dropped and the 0.05 entry is chosen.
                var lst3 = new List<SetPointUncertainty>() { data1, data2 ,data3};
                var data = lst3.Where(p => p != null).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                // When no point has any uncertainty, UUTInfo keeps its earlier strings rather than
                // being cleared.
                if (data != null)
                {
                    UUTInfo.Uncertainty = data.UncertaintyString;
                    UUTInfo.EUncertainty = data.EUncertaintyString;
                }

            }
        }


        /// <summary>
        /// 绑定不确定度计算项目点
        /// </summary>
        /// <param name="calibrationItemType"></param>
        public override List<SetPointData.SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            // Set point deviation and differential gap both return the electric contact list,
            // since both uncertainties live on the same point objects; any other item type, or a
            // null list, returns null.
            if (calibrationItemType == UncertaintyCalibrationItemType.IndicationError)
            {
                return this.PressureDataFinalResult?.Select(t => t as SetPointData.SetPointDataBase)?.ToList();
            }
            else if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
            {
                return this.ElectricContactPressureData?.Select(t => t as SetPointData.SetPointDataBase)?.ToList();
            }
            else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
            {
                return this.ElectricContactPressureData?.Select(t => t as SetPointData.SetPointDataBase)?.ToList();
            }
            else
                return null;
        }

        /// <summary>
        /// Unlike the record overload, values are stored as given, with no unit conversion and no
        /// evaluation model ID; a null or empty map changes nothing, including the UUTInfo summary.
        /// </summary>
        public override void SetUncertainty(Dictionary<SetPointData.SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var key in udics.Keys)
                {
                    // Keys are cast to the point type the item type expects; keys of any other
                    // type are skipped silently, so a map built for one item type has no effect
                    // when passed with another.
                    if (calibrationItemType == UncertaintyCalibrationItemType.IndicationError)
                    {
                        var item = key as SetPointData.DialPressureGaugeSetPointFinalResult;
                        if (item != null)
                        {
                            item.Uncertainty = udics[key];
                        }
                    }
                    else if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                    {
                        var item = key as SetPointData.ElectricContactPressureGaugeSetPointData;
                        if (item != null)
                        {
                            item.SetPointUncertainty = udics[key];
                        }
                    }
                    else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                    {
                        var item = key as SetPointData.ElectricContactPressureGaugeSetPointData;
                        if (item != null)
                        {
                            item.DifferentialGapUncertainty = udics[key];
                        }
                    }
                }
                // The same roll-up as in the record overload: the largest value of each kind, then
                // the largest of those three, supplies both UUTInfo strings.
                var temp = this.PressureDataFinalResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                var tempe1 = ElectricContactPressureData?.Where(p => p.DifferentialGapUncertainty != null).Select(p => p.DifferentialGapUncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                var tempe2 = ElectricContactPressureData?.Where(p => p.SetPointUncertainty != null).Select(p => p.SetPointUncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                var lst= new List<SetPointUncertainty>() { temp,tempe1,tempe2};

                var data = lst.Where(p => p != null).OrderByDescending(p=>p.Uncertainty.Value).FirstOrDefault();
                if (data != null)
                {
                    UUTInfo.Uncertainty = data.UncertaintyString;
                    UUTInfo.EUncertainty = data.EUncertaintyString;
                }
            }

        }

        /// <summary>
        /// Each test item field is unbound in turn; the null-conditional calls skip fields that
        /// were never created, so the order carries no dependency between items.
        /// </summary>
        public override void UnBindingTestItemStatus()
        {
            this._TestItemOfAppearanceCheckWithCode?.TestItemStatusUnBinding();
            this._TestItemOfIndicatorSmothnessWithCode?.TestItemStatusUnBinding();
            this._TestItemOfIsPassZeroErrorWithCode?.TestItemStatusUnBinding();
            this._TestItemOfReadingErrorWithCode?.TestItemStatusUnBinding();
            this._TestItemOfTappedChangesWithCode?.TestItemStatusUnBinding();
            this._TestItemOfHysteresisErrorWithCode?.TestItemStatusUnBinding();
            this._TestItemOfOtherCheckWithCode?.TestItemStatusUnBinding();
            this._TestItemOfOxygenPressureGaugeWithCode?.TestItemStatusUnBinding();
            this._TestItemOfTestIndicatorGaugeWithCode?.TestItemStatusUnBinding();
            this._TestItemOfDoubleIndicatorWithCode?.TestItemStatusUnBinding();
            this._TestItemOfElectricContactReadingErrorWithCode?.TestItemStatusUnBinding();
            this._TestItemOfElectricContactDifferentialGapErrorWithCode?.TestItemStatusUnBinding();
            this._TestItemOfInsulationResistanceWithCode?.TestItemStatusUnBinding();
            this._TestItemOfInsulationStrengthWithCode?.TestItemStatusUnBinding();
        }
    }
}
