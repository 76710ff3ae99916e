/*
 * Builds and judges the hysteresis check of a thermohygrometer, keeping ascending and descending
 * point pairs for temperature and humidity in two collections. InitializeProfile reads the
 * Hysterisis item from the calibration profile and fills both collections, sorting each point by
 * its type. InitializeBindingCollection and Calculate index those collections without a null
 * check, so InitializeProfile must have run before them. InitializeTestResult loads the allowed
 * errors from the mechanical UUT info. Calculate uses those errors to mark each point, record the
 * signed largest error per quantity, and set the item status to Pass or UnPass.
 */
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base
{
    /// <summary>
    /// 回差项目
    /// </summary>
    [Serializable]
    public class HysteresisTestItemBase : ThermohygroDataTestItemBase
    {
        #region 字段
        /// <summary>
        /// Temperature-side points; each entry pairs an ascending reading set (AscPoint) with a
        /// descending one (DescPoint).
        /// </summary>
        private ObservableCollection<HysteresisPointData> _TemperatureSetPointDatas;
        /// <summary>
        /// Humidity-side points, filled the same way; InitializeProfile puts every profile point
        /// into exactly one of the two collections.
        /// </summary>
        private ObservableCollection<HysteresisPointData> _HumiditySetPointDatas;
        #endregion

        #region 类属性
        protected override ThermohygroDataTestItemType TestItemType
        {
            get
            {
                return ThermohygroDataTestItemType.Hysteresis;
            }
        }

        public ObservableCollection<HysteresisPointData> TemperatureSetPointDatas
        {
            get
            {
                return _TemperatureSetPointDatas;
            }

            set
            {
                SetPropertyValue(ref _TemperatureSetPointDatas, value, () => TemperatureSetPointDatas);
            }
        }

        public ObservableCollection<HysteresisPointData> HumiditySetPointDatas
        {
            get
            {
                return _HumiditySetPointDatas;
            }

            set
            {
                SetPropertyValue(ref _HumiditySetPointDatas, value, () => HumiditySetPointDatas);
            }
        }
        #endregion
        #region 构造函数

        public HysteresisTestItemBase(TestDataBase testData)
          : base(testData)
        {
            // Fixed item code for every instance, whatever test data is passed in.
            CalibrationItemCode = "HysteresisError";
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Rebuilds both collections from scratch on each call, so earlier point data is dropped.
        /// If there is no test data, or the profile is not a ThermohygrometerCalibrationProfile, it
        /// returns early and leaves the collections as they were.
        /// </summary>
        public override void InitializeProfile(bool isInitilizeRefValue)
        {
            isInitilizeRefValue = false;

            if (TestData == null)
                return;

            var profile = TestData.Profile as ThermohygrometerCalibrationProfile;

            if (profile == null)
                return;

            // Empty collections are assigned before the lookup, so a profile without hysteresis
            // points still leaves both collections existing but empty, with nothing stale in them.
            TemperatureSetPointDatas = new ObservableCollection<HysteresisPointData>();
            HumiditySetPointDatas = new ObservableCollection<HysteresisPointData>();
            // Only the first item of type Hysterisis is used; any later item of that type is
            // ignored.
            var hysteresisCalItem = profile.TestItems.FirstOrDefault(t => t.Type == ThermohygrometerCalItemType.Hysterisis);
            if (hysteresisCalItem == null ||
            hysteresisCalItem.Points == null
            || hysteresisCalItem.Points.Count == 0)
            {
                // With no points the item is unticked and marked NotCalibration, so Calculate
                // later returns false at once.
                IsCheck = false;
                TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                IsCheck = true;
                TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;

                foreach (var point in hysteresisCalItem.Points)
                {
                    // Each point pair is built from the raw profile point, the test data and
                    // SetPointDataReflectionType, which this class does not override.
                    var tempSetPointData = new HysteresisPointData(SetPointDataReflectionType, TestData, point);

                    if (isInitilizeRefValue)
                    {
                        var timesCount = tempSetPointData.AscPoint.StandardReadingValues.Count;
                        if (point.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                        {
                            for (int i = 0; i < timesCount; i++)
                            {
                                tempSetPointData.AscPoint.StandardReadingValues[i].HumidityValue.Value = (double)point.HumiditySetPoint.Value;
                                tempSetPointData.AscPoint.StandardReadingValues[i].TemperatureValue.Value = (double)point.SetPoint;

                                tempSetPointData.DescPoint.StandardReadingValues[i].HumidityValue.Value = (double)point.HumiditySetPoint.Value;
                                tempSetPointData.DescPoint.StandardReadingValues[i].TemperatureValue.Value = (double)point.SetPoint;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < timesCount; i++)
                            {
                                tempSetPointData.AscPoint.StandardReadingValues[i].TemperatureValue.Value = (double)point.SetPoint;

                                tempSetPointData.DescPoint.StandardReadingValues[i].TemperatureValue.Value = (double)point.SetPoint;
                            }
                        }
                    }

                    // Every point type other than HumidityPoint goes to the temperature
                    // collection, not only temperature points.
                    if (point.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                        HumiditySetPointDatas.Add(tempSetPointData);
                    else
                        TemperatureSetPointDatas.Add(tempSetPointData);
                }

                // Sequencing is applied to each collection on its own, after that collection is
                // fully filled.
                SequencingService.SetCollectionSequence(TemperatureSetPointDatas);
                SequencingService.SetCollectionSequence(HumiditySetPointDatas);
            }
        }

        /// <summary>
        /// Both sides of each pair get their digit setup. A null collection is skipped, which
        /// happens when the profile was never loaded.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            if (TemperatureSetPointDatas != null)
            {
                foreach (var point in TemperatureSetPointDatas)
                {
                    point.AscPoint.InitializeDecimalDigits();
                    point.DescPoint.InitializeDecimalDigits();
                }
            }

            if (HumiditySetPointDatas != null)
            {
                foreach (var point in HumiditySetPointDatas)
                {
                    point.AscPoint.InitializeDecimalDigits();
                    point.DescPoint.InitializeDecimalDigits();
                }
            }
        }

        /// <summary>
        /// The base is called first. Every ascending and descending point is then inserted into the
        /// binding collections it prepared.
        /// </summary>
        public override void InitializeBindingCollection()
        {
            base.InitializeBindingCollection();

            for (int i = 0; i < TemperatureSetPointDatas.Count; i++)
            {
                TemperatureBindingCollection.Insert(i, TemperatureSetPointDatas[i].AscPoint);
                TemperatureBindingCollection.Insert(i + 1, TemperatureSetPointDatas[i].DescPoint);
            }
            for (int i = 0; i < HumiditySetPointDatas.Count; i++)
            {
                HumidityBindingCollection.Insert(i, HumiditySetPointDatas[i].AscPoint);
                HumidityBindingCollection.Insert(i + 1, HumiditySetPointDatas[i].DescPoint);
            }
            SetDataVisibility();
        }

        public override void InitializeTestResult()
        {
            base.InitializeTestResult();
            // Each tolerance is set as one value from the mechanical UUT info, with the matching
            // digit count. The UUT info and test data must be of those types, because the as-cast
            // results are used directly.
            TemperatureTestResult.Tolerance.SetSingleToleranceValue((TestData.UUTInfo as MechanicalThermohygrometerInfo).HystersisTemperatureToleranceValue, (TestData as ThermohygrometerTestData).TemperatureDigits);
            HumidityTestResult.Tolerance.SetSingleToleranceValue((TestData.UUTInfo as MechanicalThermohygrometerInfo).HystersisHumidityToleranceValue, (TestData as ThermohygrometerTestData).HumidityDigits);
        }
        /// <summary>
        /// Returns false only when the item is unticked or no builder is given. Otherwise it
        /// returns true whether or not the item passes, and the verdict goes into TestItemStatus
        /// and the two test results. One line per failing quantity is appended to the builder.
        /// </summary>
        public override Boolean Calculate(StringBuilder noPassContentStringBuilder)
        {
            if (!IsCheck || noPassContentStringBuilder == null)
                return false;

            // Tolerances are reloaded before the data is assigned, so the Upper bound read below
            // matches the current UUT info.
            InitializeTestResult();
            AssignmentData();

            double maxError = 0;
            bool isPassed = true;
            // Only Upper is used and errors are compared by magnitude, so the check is symmetric.
            // With Upper 0.5, errors 0.4 and -0.5 pass and -0.6 fails.
            double upper = TemperatureTestResult.Tolerance.Upper;
            var pointCount = TemperatureSetPointDatas.Count;
            for (int i = 0; i < pointCount; i++)
            {
                var point = TemperatureSetPointDatas[i];
                point.CalculateHysteresisError();
                if (Math.Abs(point.HysteresisError) <= upper)
                {
                    point.IsPassed = true;
                }
                else
                {
                    point.IsPassed = false;
                }
                // maxError keeps the signed value of the error with the largest magnitude. For
                // errors 0.3, -0.7 and 0.5 it ends as -0.7. On a tie the earlier point wins,
                // because the comparison is strict. With no points it stays 0 and the quantity
                // passes.
                if (Math.Abs(maxError) < Math.Abs(point.HysteresisError))
                {
                    maxError = point.HysteresisError;
                }
            }

            // This fails exactly when at least one point failed, because the largest magnitude is
            // above Upper only if some point's error is.
            if (Math.Abs(maxError) > upper)
            {
                isPassed = false;
                // The unit comes from the DUT info's temperature measure range, while the humidity
                // message below uses a fixed %RH.
                noPassContentStringBuilder.AppendLine("温度回程误差检定不合格，允许误差为" + this.TemperatureTestResult.Tolerance.BindingString
                    + String.Format("{0}，最大误差为", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit)
                  + DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).TemperatureDigits)
                    + String.Format("{0}", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit));
            }
            this.TemperatureTestResult.Error = maxError;
            this.TemperatureTestResult.ErrorStr = DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).TemperatureDigits);
            this.TemperatureTestResult.IsPass = isPassed;

            // maxError is reset so humidity is judged on its own, by the same rules, against the
            // humidity tolerance.
            maxError = 0;
            var isHumPointPass = true;
            var upperHumUpper = HumidityTestResult.Tolerance.Upper;
            pointCount = HumiditySetPointDatas.Count;
            for (int i = 0; i < pointCount; i++)
            {
                var point = HumiditySetPointDatas[i];
                point.CalculateHysteresisError();
                if (Math.Abs(point.HysteresisError) <= upperHumUpper)
                {
                    point.IsPassed = true;
                }
                else
                {
                    point.IsPassed = false;
                }
                if (Math.Abs(maxError) < Math.Abs(point.HysteresisError))
                {
                    maxError = point.HysteresisError;
                }
            }

            if (Math.Abs(maxError) > upperHumUpper)
            {
                isHumPointPass = false;
                noPassContentStringBuilder.AppendLine("湿度回程误差检定不合格，允许误差为" + this.HumidityTestResult.Tolerance.BindingString
                   + "%RH，最大误差为" + DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).HumidityDigits)
                 + "%RH");
            }
            // The item passes only when both quantities pass; a failure in either one makes the
            // whole item UnPass.
            if (isPassed && isHumPointPass)
            {
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            this.HumidityTestResult.Error = maxError;
            this.HumidityTestResult.ErrorStr = DecimalDigitsRound.Round(maxError, (TestData as ThermohygrometerTestData).HumidityDigits);
            this.HumidityTestResult.IsPass = isHumPointPass;
            return true;
        }
        #endregion
    }
}
