/*
 * Collects the results for one multimeter range. The constructor that takes a gear range creates
 * one MultimeterSetPointData per point, and each point shares the range's accuracy and digit
 * count. Once UUT readings are entered, Calculate fills in each point's reading error, percent
 * error, tolerance and pass flag, then sets the range's Passed from all points.
 * CalculateUncertainty combines, per point, the smallest calibrator tolerance found by
 * GetMultimeterSourceTolerance with the reading resolution. IsValidRangeData lets callers check
 * for missing readings before calculating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Multimeter.Accuracy;
using Cal2.Util;
using Selbera.Domain;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using UnitConverter = Selbera.Domain.UnitConverter;

namespace Cal2.DomainModel.Calibration.SetPointData.Electrical
{
    [Serializable]
    public class MultimeterRangeFinalResult : SetPointDataBase
    {
        PhysicalQuantity _Frequence;
        public PhysicalQuantity Frequence
        {
            get { return _Frequence; }
            set { SetPropertyValue(ref _Frequence, value, () => Frequence); }
        }

        PhysicalQuantity _Range;
        public PhysicalQuantity Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, () => Range); }
        }

        MultimeterAccuracy _Accuracy;
        public MultimeterAccuracy Accuracy
        {
            get { return _Accuracy; }
            set { SetPropertyValue(ref _Accuracy, value, () => Accuracy); }
        }

        /// <summary>
        /// One entry per gear-range point; Calculate, IsValidRangeData and CalculateUncertainty
        /// walk it in order.
        /// </summary>
        ObservableCollection<MultimeterSetPointData> _SetPointDatas = new ObservableCollection<MultimeterSetPointData>();
        public ObservableCollection<MultimeterSetPointData> SetPointDatas
        {
            get { return _SetPointDatas; }
            set { SetPropertyValue(ref _SetPointDatas, value, () => SetPointDatas); }
        }

        string _Description;
        public string Description
        {
            get { return _Description; }
            set { SetPropertyValue(ref _Description, value, () => Description); }

        }

        public MultimeterRangeFinalResult(Calibration.TestData.TestDataBase testData, Calibration.CalibrationPoint.CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }

        /// <summary>
        /// Does not call the (testData, calPoint) base constructor. With a null gearRange only
        /// TestData is set and SetPointDatas stays empty. Accuracy and DataDigits are assigned
        /// before the loop because each new point copies them from this.
        /// </summary>
        public MultimeterRangeFinalResult(Calibration.TestData.TestDataBase testData, MultimeterGearRange gearRange)
        {
            TestData = testData;
            if (gearRange != null)
            {
                this.Frequence = gearRange.Frequence;
                this.Range = gearRange.Range;
                this.Accuracy = gearRange.Accuracy;
                this.DataDigits = gearRange.DecimailDigits;
                foreach (double p in gearRange.Points)
                {
                    // Each point gets its own CalibrationPointInfo carrying the set point and the
                    // range unit's Discription, which CalculateUncertainty later uses as the
                    // uncertainty unit.
                    this.SetPointDatas.Add(new MultimeterSetPointData()
                    {
                        TestData = this.TestData,
                        SetPoint = p,
                        Accuracy = this.Accuracy,
                        Range = gearRange,
                        CalibrationPoint = new Calibration.CalibrationPoint.CalibrationPointInfo
                        {
                            SetPoint = p,
                            Unit = gearRange.Range.Unit.Discription
                        },
                        DataDigits = this.DataDigits
                    });
                }
            }
        }

        /// <summary>
        /// True when every point has a UUT reading; an empty list also gives true.
        /// </summary>
        public bool IsValidRangeData()
        {
            foreach (MultimeterSetPointData setPointData in SetPointDatas)
            {
                if (double.IsNaN(setPointData.UUTValue))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Stops with false at the first point without a reading, leaving earlier points already
        /// updated and Passed unchanged.
        /// </summary>
        public override bool Calculate()
        {
            foreach (MultimeterSetPointData setPointData in this.SetPointDatas)
            {
                if (double.IsNaN(setPointData.UUTValue))
                {
                    return false;
                }

                // Example: set point 10, reading 10.012 and 3 digits give an error of 0.012 and a
                // percent error of 0.12%.
                setPointData.ReadingError = DecimalDigitsRound.RoundDouble(setPointData.UUTValue - setPointData.SetPoint, setPointData.DataDigits);
                // This must come after the ReadingError assignment, because that setter also
                // writes ReadingErrorString. This line replaces that string with the Round form
                // using the range's DataDigits.
                setPointData.ReadingErrorString = DecimalDigitsRound.Round(setPointData.ReadingError, this.DataDigits);

                // A zero set point makes this infinite or NaN under double division.
                setPointData.ReadingErrorPercent = setPointData.ReadingError / setPointData.SetPoint * 100;

                setPointData.ReadingErrorPercentString = string.Format("{0}%", DecimalDigitsRound.Round(setPointData.ReadingErrorPercent, 2));

                if (setPointData.Accuracy != null && !double.IsNaN(setPointData.ReadingError))
                {
                    double toleranceValue = 0d;

                    // Reading plus digits. With set point 10, RDPercent 0.05, 3 digits and
                    // DigitCount 2, the tolerance is 0.005 + 0.002 = 0.007, so the 0.012 error
                    // above fails.
                    if (setPointData.Accuracy.AccuracyType == MultimeterAccuracyType.RDDigit)
                    {
                        toleranceValue = Math.Abs(setPointData.SetPoint * setPointData.Accuracy.RDPercent / 100) + Math.Pow(10, setPointData.DataDigits * -1) * setPointData.Accuracy.DigitCount;
                    }
                    else
                    {
                        // Reading plus full scale: adds the FSPercent share of Range.Value, e.g.
                        // Range 20 with FSPercent 0.01 adds 0.002.
                        toleranceValue = Math.Abs(setPointData.SetPoint * setPointData.Accuracy.RDPercent / 100) + Math.Abs(this.Range.Value * setPointData.Accuracy.FSPercent / 100);
                    }

                    setPointData.Tolerance = Cal2.Util.DecimalDigitsRound.RoundDouble(toleranceValue, setPointData.DataDigits);

                    setPointData.Passed = (Math.Abs(setPointData.ReadingError) <= setPointData.Tolerance);
                }
            }

            // Points whose Passed is null, as when Accuracy was null and the flag was never set,
            // count as failed here. An empty list yields true.
            this.Passed = this.SetPointDatas.All(t => t.Passed.GetValueOrDefault());

            return true;
        }

        /// <summary>
        /// 計算總合不確定度(除8560a外，其他不只一個calibrator）,計算正向95%信賴水準的相對標準不確定度
        /// </summary>
        public void CalculateUncertainty(ObservableCollection<LabDevice> calibrationDeviceList,CorrectionType correctionType)
        {
            // fTotal = sqrt((fSource² + (fb/2)²)/3), where fb = 10^-DataDigits. With fSource 0.003
            // and 3 digits, (9e-6 + 2.5e-7)/3 gives fTotal ≈ 0.001756, which is doubled to
            // 0.003512 before RoundWithCarry.
            foreach (var aSetPointData in this.SetPointDatas)
            {
                //取得來源誤差
                double fSource = GetMultimeterSourceTolerance(calibrationDeviceList,aSetPointData.SetPoint,this.Range.Unit.ToString(), correctionType);

                //重新校正精確度計算
                //i.校正器不確定度 
                //ii.分辨力
                double setpointDataDigitResolutionPower = Math.Pow(10, aSetPointData.DataDigits * -1);//fb
                //總合不確定度計算
                double fTotal = Math.Pow((Math.Pow(fSource, 2) + Math.Pow(setpointDataDigitResolutionPower/2, 2)) / 3,0.5);

                //再取小數進一數捨五入值 * 2
                double uncertaintyValue = DecimalDigitsRound.RoundWithCarry(fTotal * 2, aSetPointData.DataDigits);

                // The quantity is built from the doubled, rounded value, but UncertaintyValue is
                // then overwritten with the undoubled fTotal, so the two hold different numbers.
                aSetPointData.Uncertainty = new Calibration.Uncertainty.SetPointUncertainty(Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(uncertaintyValue, aSetPointData.CalibrationPoint.Unit), 2, "");
                //設定為fTotal
                aSetPointData.Uncertainty.UncertaintyValue = fTotal;
            }
        }

        /// <summary>
        /// 量測方式，安校正器精確度，間測值
        /// </summary>
        public double GetMultimeterSourceTolerance(ObservableCollection<LabDevice> calibrationDeviceList, double setpoint, string setpointunit, CorrectionType correctionType)
        {
            // Zero means "nothing found yet". It is also the result when no correction matches,
            // when the device list is null or empty, or when the catch below swallows an
            // exception.
            double fSource = 0;
            try
            {
                // Uses the absolute set point, so negative set points are looked up in the same
                // ranges as positive ones.
                var pq = PhysicalQuantity.CreateRightInstance(Math.Abs(setpoint), setpointunit);
                foreach (LabDevice ld in calibrationDeviceList ?? new ObservableCollection<LabDevice>())
                {
                    // Devices whose IMultiSource indicator is missing, of another type, or has no
                    // corrections are skipped.
                    MetrologyBase.TechnicalIndicator.MultifunctionSourceTechnicalIndicator source = ld.TechnicalIndicatorManager.GetTechnicalIndicator("IMultiSource") as MetrologyBase.TechnicalIndicator.MultifunctionSourceTechnicalIndicator;
                    if (source != null && source.CorrectionList != null && source.CorrectionList.Count > 0)
                    {
                        foreach (CorrectionBase cb in source.CorrectionList)
                        {
                            if (cb != null && cb.Type == correctionType && UnitConverter.HasBridge(cb.Range.Unit, pq.Unit))
                            {
                                if (cb.Range.Contains(pq))
                                {
                                    // Upper limit of the range in the set point's unit ×
                                    // PercentRange%, plus FixedValue converted to that unit, plus
                                    // |set point| × PercentReading%. E.g. upper 20, PercentRange
                                    // 0.001, FixedValue 0, set point 10 and PercentReading 0.002
                                    // give 0.0002 + 0 + 0.0002 = 0.0004.
                                    double temp = cb.Range.ToOtherUnit(pq.Unit).Upper.Value * cb.PercentRange / 100d +
                                        PhysicalQuantity.CreateRightInstance(cb.FixedValue, cb.Range.Unit).ToOtherUnit(pq.Unit).Value +
                                        Math.Abs(setpoint) * cb.PercentReading / 100d;

                                    // Keeps the smallest tolerance over all devices and
                                    // corrections. A stored value below 1e-8 counts as unset, so a
                                    // zero result can be replaced by a later, larger one.
                                    if (Math.Abs(fSource) < Math.Pow(10, -8) || temp < fSource)
                                        fSource = temp;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return fSource;
        }
    }
}
