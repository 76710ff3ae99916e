/*
 * Supplies the uncertainty, historical-error and tolerance hooks for dial pressure gauge test
 * data, splitting the work between the final indication results and the electric-contact set-point
 * records. Uncertainties arrive in a dictionary keyed by set-point objects and are stored on each
 * matching record according to the calibration item type. The largest of the stored values is then
 * copied into the device info. Historical error collection first works out which test items are
 * enabled for each collection and then delegates. The error and tolerance overrides cast the base
 * set-point to its concrete type and fall back to NaN, an unset tolerance, or the base class when
 * the cast does not apply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

using Cal2.Core.Extensions;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.HistoricalError;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 压力表主要数据（参考JJG52-2013）
    /// </summary>
    public partial class ISO17025_DialPressureGauge_TestData : TestDataBase
    {

        /// <summary>
        /// IndicationError selects the final results, while SetPointDeviation and DifferentialGap
        /// both select the electric-contact records. Any other item type, or a null collection,
        /// yields null rather than an empty list.
        /// </summary>
        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            if (calibrationItemType == UncertaintyCalibrationItemType.IndicationError)
                return PressureDataFinalResult?.Select(t => t as SetPointDataBase).ToList();
            else if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                return ElectricContactPressureData?.Select(t => t as SetPointDataBase).ToList();
            else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                return ElectricContactPressureData?.Select(t => t as SetPointDataBase).ToList();
            return null;
        }

        /// <summary>
        /// A null or empty dictionary returns at once, so UUTInfo keeps whatever uncertainty it
        /// already had.
        /// </summary>
        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (SetPointDataBase p in udics.Keys)
                {
                    // A key whose concrete type does not match the item type is skipped silently,
                    // and its value is not stored anywhere.
                    if (calibrationItemType == UncertaintyCalibrationItemType.IndicationError)
                    {
                        DialPressureGaugeSetPointFinalResult gb = p as DialPressureGaugeSetPointFinalResult;
                        if (gb != null)
                        {
                            gb.Uncertainty = udics[p];
                        }
                    }
                    else if (calibrationItemType == UncertaintyCalibrationItemType.SetPointDeviation)
                    {
                        ElectricContactPressureGaugeSetPointData ecdata = p as ElectricContactPressureGaugeSetPointData;
                        if (ecdata != null)
                        {
                            ecdata.SetPointUncertainty = udics[p];
                        }
                    }
                    else if (calibrationItemType == UncertaintyCalibrationItemType.DifferentialGap)
                    {
                        ElectricContactPressureGaugeSetPointData ecdata = p as ElectricContactPressureGaugeSetPointData;
                        if (ecdata != null)
                        {
                            ecdata.DifferentialGapUncertainty = udics[p];
                        }
                    }
                }

                // This scan covers every record in the collections, not only the keys just passed
                // in, so uncertainties stored by earlier calls for other item types also compete.
                // Each of ud1, ud2 and ud3 is the largest of its kind by Uncertainty.Value.
                SetPointUncertainty ud1 = this.PressureDataFinalResult?.ToList()?.Where(p => p.Uncertainty != null)?.Select(p => p.Uncertainty)
                    ?.OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                SetPointUncertainty ud2 = this.ElectricContactPressureData?.ToList()?.Where(p => p.DifferentialGapUncertainty != null)?.Select(p => p.DifferentialGapUncertainty)
                    ?.OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                SetPointUncertainty ud3 = this.ElectricContactPressureData?.ToList()?.Where(p => p.SetPointUncertainty != null)?.Select(p => p.SetPointUncertainty)
                    ?.OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                // Null entries are dropped so that a category with no stored uncertainty takes no
                // part. For example, with ud1 = 0.02, ud2 missing and ud3 = 0.05, the winner is
                // ud3.
                var datas = new List<SetPointUncertainty>() { ud1, ud2, ud3 }?.Where(p => p != null);
                if (datas != null)
                {

                    SetPointUncertainty ud = datas?.OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();

                    if (ud != null)
                    {
                        // Both the plain and the E-form strings come from the same winning entry,
                        // so they always describe the same value.
                        this.UUTInfo.Uncertainty = ud.UncertaintyString;
                        this.UUTInfo.EUncertainty = ud.EUncertaintyString;
                    }
                }
            }
        }

        /// <summary>
        /// Each collection contributes only under the test item types enabled for it. A null
        /// collection simply adds nothing, and an empty map is returned when both collections are
        /// null.
        /// </summary>
        public override Dictionary<TestItemType, List<HistoricalData>> GetHistoricalErrorData(CalibrationRecord record)
        {
            Dictionary<TestItemType, List<HistoricalData>> ret = new Dictionary<TestItemType, List<HistoricalData>>();
            if (PressureDataFinalResult != null)
            {
                var types = GetTestItemType();
                ret.AddRange(GetHistoricalErrorDataInternal(record, PressureDataFinalResult, types));
            }
            if (ElectricContactPressureData != null)
            {
                var types = GetTestItemType(true);
                ret.AddRange(GetHistoricalErrorDataInternal(record, ElectricContactPressureData, types));
            }
            return ret;
        }

        /// <summary>
        /// The flag chooses between the pair of indication items and the pair of electric-contact
        /// items. The list is empty when neither item of the chosen pair is being calibrated.
        /// </summary>
        protected List<TestItemType> GetTestItemType(bool isElectiric = false)
        {
            var ret = new List<TestItemType>();
            if (!isElectiric)
            {
                if (IsCalibration(TestItemOfReadingError))
                    ret.Add(TestItemType.ReadingError);
                if (IsCalibration(TestItemOfHysteresisError))
                    ret.Add(TestItemType.HysteresisError);
            }
            else
            {
                if (IsCalibration(TestItemOfElectricContactReadingError))
                    ret.Add(TestItemType.ElectricContactReadingError);
                if (IsCalibration(TestItemOfElectricContactDifferentialGapError))
                    ret.Add(TestItemType.ElectricContactDifferentialGapError);
            }
            return ret;
        }

        /// <summary>
        /// The second ErrorResult component is left as NaN. Non-electric-contact data returns a
        /// bare NaN, which is turned into an ErrorResult by conversion from double.
        /// </summary>
        protected override ErrorResult GetSetPointDeviationError(SetPointDataBase dataBase)
        {
            var gb = dataBase as ElectricContactPressureGaugeSetPointData;
            if (gb != null)
            {
                return new ErrorResult(gb.SetPointDeviation, double.NaN);
            }
            return double.NaN;
        }

        /// <summary>
        /// Mirrors the set-point deviation hook but reports the recorded DifferentialGap.
        /// </summary>
        protected override ErrorResult GetDeadBandError(SetPointDataBase dataBase)
        {
            var gb = dataBase as ElectricContactPressureGaugeSetPointData;
            if (gb != null)
            {
                return new ErrorResult(gb.DifferentialGap, double.NaN);
            }
            return double.NaN;
        }

        protected override ErrorResult GetRepeatabilityError(SetPointDataBase dataBase)
        {
            var ecData = dataBase as ElectricContactPressureGaugeSetPointData;
            ISO17025_DialPressureGauge_TestData data;
            // The sibling records are read through the record's own TestData rather than this
            // instance. Every electric-contact record with the same set point is grouped for the
            // range calculation.
            if (ecData != null && (data = ecData.TestData as ISO17025_DialPressureGauge_TestData)?.ElectricContactPressureData != null)
            {
                List<ElectricContactPressureGaugeSetPointData> ps = data.ElectricContactPressureData.Where(x => x.CalibrationPoint.SetPoint == ecData.CalibrationPoint.SetPoint).ToList();
                if (ps.Count > 0)
                {
                    // 取上切换值与下切换值极差的最大值为重复性误差
                    double diffGap1 = 0;
                    double diffGap2 = 0;
                    // NaN switching values are excluded so that missing readings do not distort
                    // the range, and a direction with no valid values contributes 0. For example,
                    // ascending values 1.02, 1.05 and 1.03 give 0.03, descending values 0.98 and
                    // 0.99 give 0.01, and the result is 0.03.
                    var ascs = ps.Select(x => x.AscSwitchingValue).Where(v => !double.IsNaN(v))?.ToList();
                    if (ascs.Count > 0)
                        diffGap1 = ascs.Max() - ascs.Min();
                    var dscs = ps.Select(x => x.DescSwitchingValue).Where(v => !double.IsNaN(v))?.ToList();
                    if (dscs.Count > 0)
                        diffGap2 = dscs.Max() - dscs.Min();
                    double diffGap = Math.Max(diffGap1, diffGap2);

                    return new ErrorResult(diffGap, double.NaN);
                }
            }
            return double.NaN;
        }

        protected override ToleranceValue GetErrorToleranceByType(SetPointDataBase dataBase, TestItemType type)
        {
            ToleranceValue ret = new ToleranceValue();
            var gb = dataBase as DialPressureGaugeSetPointFinalResult;
            switch (type)
            {
                case TestItemType.ReadingError:
                    if (gb != null)
                    {
                        // The tolerance comes from the first raw set-point record behind the final
                        // result. The reading error is symmetric and the hysteresis error runs
                        // from zero up, so t = 0.016 gives [-0.016, 0.016] here and [0, 0.016]
                        // below.
                        double tolerance = gb.SetPointDataList.FirstOrDefault().GetTolerance();
                        ret.SetSingleToleranceValue(-tolerance, tolerance);
                    }
                    break;
                case TestItemType.HysteresisError:
                    if (gb != null)
                    {
                        double tolerance = gb.SetPointDataList.FirstOrDefault().GetTolerance();
                        ret.SetSingleToleranceValue(0, tolerance);
                    }
                    break;
                case TestItemType.ElectricContactReadingError:
                    // A NaN tolerance leaves ret in its default, unset state instead of producing
                    // a NaN range.
                    if (!double.IsNaN(ToleranceOfElectricContactSetPointDeviation))
                    {
                        ret.SetSingleToleranceValue(-ToleranceOfElectricContactSetPointDeviation, ToleranceOfElectricContactSetPointDeviation);
                    }

                    break;
                case TestItemType.ElectricContactDifferentialGapError:
                    // 优先采用开关校准点的回差上下限，否则采用电接点回差的允许误差
                    var sp = dataBase.CalibrationPoint as SwitchCalibrationPointInfo;
                    // Switch points use DeadBandMin and DeadBandMax exactly as stored, which can
                    // make the range asymmetric, unlike the symmetric fallback.
                    if (sp != null)
                    {
                        ret.SetSingleToleranceValue(sp.DeadBandMin, sp.DeadBandMax);
                    }
                    else if (!double.IsNaN(ToleranceOfElectricContactDifferentialGap))
                    {
                        ret.SetSingleToleranceValue(-ToleranceOfElectricContactDifferentialGap, ToleranceOfElectricContactDifferentialGap);
                    }
                    break;
                case TestItemType.SetPointDeviation:
                    // This uses the same electric-contact set-point deviation tolerance as
                    // ElectricContactReadingError, but applies it one-sided, from 0 to t.
                    if (!double.IsNaN(ToleranceOfElectricContactSetPointDeviation))
                    {
                        ret.SetSingleToleranceValue(0, ToleranceOfElectricContactSetPointDeviation);
                    }

                    break;
                // Item types not handled here are left to the base implementation, and its result
                // is returned directly.
                default:
                    return base.GetErrorToleranceByType(dataBase, type);
            }
            return ret;
        }
    }
}
