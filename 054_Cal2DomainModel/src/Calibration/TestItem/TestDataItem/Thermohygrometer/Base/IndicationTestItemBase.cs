/*
 * Builds and evaluates the indication-error test item of a thermohygrometer calibration.
 * InitializeProfile reads the Indicator item from the calibration profile and splits its points
 * into a temperature collection and a humidity collection of IndicationPointData. Along the way it
 * adds a derived humidity point for each dew-point point and, under symmetric division, a reversed
 * second pass of single-humidity points. InitializeBindingCollection then exposes each point's
 * IndicationPoint to the temperature and humidity binding collections. Calculate runs every
 * point's indication calculation, keeps the signed largest error per quantity, writes failure text
 * and sets the item status. InitializeProfile must create the two shared collections before
 * binding or calculating can run.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.Core;
using Cal2.Core.Services;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base
{
    /// <summary>
    /// 示值误差检定项目基类
    /// </summary>
    [SerializableAttribute]
    public class IndicationTestItemBase : ThermohygroDataTestItemBase
    {
        #region 字段
        /// <summary>
        /// Indication points checked against the temperature tolerance; it gets every profile point
        /// that is not a humidity or single-humidity point, dew-point points included.
        /// </summary>
        private ObservableCollection<IndicationPointData> _TemperatureSetPointDatas;
        /// <summary>
        /// Indication points for relative humidity: humidity and single-humidity points, the
        /// derived point for each dew-point entry, and under symmetric division a second, reversed
        /// copy of each single-humidity point.
        /// </summary>
        private ObservableCollection<IndicationPointData> _HumiditySetPointDatas;
        #endregion
        #region 属性
        /// <summary>
        /// 检定项目型号
        /// </summary>
        protected override ThermohygroDataTestItemType TestItemType
        {
            get { return ThermohygroDataTestItemType.Indicator; }
        }
        /// <summary>
        /// 温度示值误差检定点集合
        /// </summary>
        public ObservableCollection<IndicationPointData> TemperatureSetPointDatas
        {
            get { return this._TemperatureSetPointDatas; }
            set { SetPropertyValue(ref _TemperatureSetPointDatas, value, () => TemperatureSetPointDatas); }
        }
        /// <summary>
        /// 湿度示值误差检定点集合
        /// </summary>
        public ObservableCollection<IndicationPointData> HumiditySetPointDatas
        {
            get { return this._HumiditySetPointDatas; }
            set { SetPropertyValue(ref _HumiditySetPointDatas, value, () => HumiditySetPointDatas); }
        }
        #endregion
        #region 构造
        /// <summary>
        /// 构造函数一
        /// </summary>
        public IndicationTestItemBase(TestDataBase testData)
            : base(testData)
        {
            // Code string that marks this item as the reading-error item; the repeatability item
            // sets its own code the same way.
            CalibrationItemCode = "ReadingError";
        }
        #endregion

        #region 方法

        /// <summary>
        /// 初始化数据项目
        /// </summary>
        public override void InitializeProfile(bool isInitilizeRefValue)
        {
            // Whatever the caller passes, the flag is reset to false here, so the standard-reading
            // prefill blocks below are skipped and every point keeps the readings its constructor
            // gave it.
            isInitilizeRefValue = false;
            // Without test data or a thermohygrometer profile the method returns before creating
            // the collections, so they keep their earlier values (null on a fresh item), and
            // InitializeBindingCollection would then throw on them.
            if (TestData == null) return;
            var profile = TestData.Profile as ThermohygrometerCalibrationProfile;
            if (profile == null) return;
            //创建温度示值误差数据点集合
            TemperatureSetPointDatas = new ObservableCollection<IndicationPointData>();
            HumiditySetPointDatas = new ObservableCollection<IndicationPointData>();
            // Only the first Indicator item of the profile is used; any further Indicator items
            // are ignored.
            ThermohygrometerCalItem indicator = profile.TestItems.FirstOrDefault(t => t.Type == ThermohygrometerCalItemType.Indicator);
            // A missing item or a null point list turns the item off and marks it not calibrated,
            // leaving both collections empty; an empty but non-null point list passes this check
            // and leaves the item checked with no points.
            if (indicator == null || indicator.Points == null)
            {
                this.IsCheck = false;
                this.TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
                return;
            }
            this.IsCheck = true;
            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            foreach (var p in indicator.Points)
            {
                //设置点
                var point = new IndicationPointData(SetPointDataReflectionType, TestData, p);
                // Prefill, one branch per point type: humidity points get both set values,
                // temperature points only temperature, single-humidity points only humidity,
                // dew-point points only dew-point temperature. Any other type reaches continue and
                // is not added, but only while prefilling; with the flag off it falls through to
                // the temperature collection.
                if (isInitilizeRefValue)
                {
                    // The reading count comes from the point's own list as the IndicationPointData
                    // constructor built it, so the loops stay within that list.
                    int readTimes = point.IndicationPoint.StandardReadingValues.Count;
                    if (p.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                    {
                        for (int i = 0; i < readTimes; i++)
                        {
                            point.IndicationPoint.StandardReadingValues[i].TemperatureValue.Value = p.SetPoint;
                            point.IndicationPoint.StandardReadingValues[i].HumidityValue.Value = (double)p.HumiditySetPoint.Value;
                        }
                    }
                    else if (p.PointType == ThermohygroCalibrationPointType.TemperaturePoint)
                    {
                        for (int i = 0; i < readTimes; i++)
                        {
                            point.IndicationPoint.StandardReadingValues[i].TemperatureValue.Value = p.SetPoint;
                        }
                    }
                    else if (p.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                    {
                        for (int i = 0; i < readTimes; i++)
                        {
                            point.IndicationPoint.StandardReadingValues[i].HumidityValue.Value = (double)p.HumiditySetPoint.Value;
                        }
                    }
                    else if (p.PointType == ThermohygroCalibrationPointType.DewpointPoint)
                    {
                        for (int i = 0; i < readTimes; i++)
                        {
                            point.IndicationPoint.StandardReadingValues[i].DewPointTemperature.Value = p.SetPoint;
                        }
                    }
                    else
                        continue;
                }
                //往对应的集合中加入检定点
                if (p.PointType == ThermohygroCalibrationPointType.HumidityPoint || p.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                    HumiditySetPointDatas.Add(point);
                else
                    TemperatureSetPointDatas.Add(point);
                #region 增加露点设置点
                //增加露点检查点
                if (p.PointType == ThermohygroCalibrationPointType.DewpointPoint)
                {
                    // A dew-point point also yields a humidity check: the converter turns the
                    // dew-point set value, in the unit named by the point, into relative humidity
                    // at a fixed air temperature of 20 °C.
                    var relativeHumiddity = HumidityConverter.GetRelativeHumidityByDewpoint(new Temperature(20, TemperatureUnit.C), new Temperature(p.SetPoint, TemperatureUnit.Parse(p.Unit)));
                    // The derived point is typed SingleHumidityPoint so it lands with the humidity
                    // points; it keeps the dew-point set value as its temperature with
                    // TemperatureUnit.C, and it is never prefilled with standard readings.
                    ThermohygroGeneralCalibrationPoint dp = new ThermohygroGeneralCalibrationPoint(p.SetPoint, TemperatureUnit.C, relativeHumiddity, HumidityUnit.RH, ThermohygroCalibrationPointType.SingleHumidityPoint);
                    IndicationPointData dpdata = new IndicationPointData(SetPointDataReflectionType, TestData, dp);
                    HumiditySetPointDatas.Add(dpdata);
                }


                #endregion
            }
            #region 反向添加 湿度单点对称
            //反向添加 湿度单点对称
            foreach (var p in indicator.Points.Reverse())
            {
                // Symmetric division walks the points again from last to first and adds a second
                // copy of each single-humidity point, so single-humidity set values A, B appear as
                // A, B, B, A in the humidity list before sequencing. Other division methods add
                // nothing here.
                if (p.PointType == ThermohygroCalibrationPointType.SingleHumidityPoint && profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
                {
                    IndicationPointData point = new IndicationPointData(SetPointDataReflectionType, TestData, p);
                    // Same humidity-only prefill as in the forward pass, and likewise skipped
                    // while the flag is false.
                    if (isInitilizeRefValue)
                    {
                        int readTimes = point.IndicationPoint.StandardReadingValues.Count;
                        for (int i = 0; i < readTimes; i++)
                        {
                            point.IndicationPoint.StandardReadingValues[i].HumidityValue.Value = (double)p.HumiditySetPoint.Value;
                        }
                    }
                    HumiditySetPointDatas.Add(point);
                }

            }
            #endregion
            #region 排序
            //排序
            SequencingService.SetCollectionSequence(TemperatureSetPointDatas);
            // Sequencing runs after both passes so the derived dew-point points and the reversed
            // copies are part of the sequence set on each collection.
            SequencingService.SetCollectionSequence(HumiditySetPointDatas);
            #endregion
        }

        /// <summary>
        /// 初始化小数位数
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            //温度示值误差
            if (TemperatureSetPointDatas != null)
            {
                // These null checks, unlike InitializeBindingCollection, let digits be initialised
                // on an item whose profile was never loaded.
                foreach (var setPointData in TemperatureSetPointDatas)
                {
                    setPointData.IndicationPoint.InitializeDecimalDigits();
                }
            }

            //湿度示值误差
            if (HumiditySetPointDatas != null)
            {
                foreach (var setPointData in HumiditySetPointDatas)
                {
                    setPointData.IndicationPoint.InitializeDecimalDigits();
                }
            }
        }
        /// <summary>
        /// 初始化绑定集合
        /// </summary>
        public override void InitializeBindingCollection()
        {
            // The base call comes first; the loops then assume both collections exist and throw
            // NullReferenceException if InitializeProfile returned before creating them.
            base.InitializeBindingCollection();
            //温度示值误差绑定
            foreach (var p in TemperatureSetPointDatas)
            {
                // Only the IndicationPoint of each entry is bound, in the collection's current
                // order.
                TemperatureBindingCollection.Add(p.IndicationPoint);
            }
            //湿度示值误差绑定
            foreach (var p in HumiditySetPointDatas)
            {
                HumidityBindingCollection.Add(p.IndicationPoint);
            }
            SetDataVisibility();
        }

        /// <summary>
        /// 初始化检定结果
        /// </summary>
        public override void InitializeTestResult()
        {
            // The base setup runs first, then the tolerances are set from the unit's fixed
            // temperature and humidity tolerance, using the test data's digit counts.
            base.InitializeTestResult();
            // UUTInfo must be a ThermohygrometerDUTInfo and TestData a ThermohygrometerTestData;
            // otherwise an as-cast yields null and the following lines throw
            // NullReferenceException.
            var info = TestData.UUTInfo as ThermohygrometerDUTInfo;
            TemperatureTestResult.Tolerance.SetToleranceValue(info.FixedTemperatureToleranceValue, (TestData as ThermohygrometerTestData).TemperatureDigits);//见证温度检定点误差
            HumidityTestResult.Tolerance.SetToleranceValue(info.FixedHumidityToleranceValue, (TestData as ThermohygrometerTestData).HumidityDigits);//见证湿度检定点误差
        }
        /// <summary>
        /// 计算结果
        /// </summary>
        /// <param name="noPassContentStringBuilder"></param>
        /// <returns></returns>
        public override bool Calculate(StringBuilder noPassContentStringBuilder)
        {
            // Returns false without touching results when the item is unchecked or no builder is
            // given; true means results were computed, not that the item passed.
            if (!IsCheck || noPassContentStringBuilder == null) return false;
            // AssignmentData runs before InitializeTestResult here, the reverse of the order used
            // in RepeatabilityTestItemBase.
            AssignmentData();
            InitializeTestResult();
            //温度
            var temperatureError = 0.0;
            var isTemperaturePass = true;
            // Pass or fail comes from each point's own Passed flag after CalculateIndication,
            // while the loop separately keeps the signed error with the largest magnitude for
            // reporting. Errors 0.3, -0.5, 0.4 give -0.5; on equal magnitude the first point wins
            // because the comparison is strict.
            foreach (var p in TemperatureSetPointDatas)
            {
                p.CalculateIndication();
                if (p.IndicationPoint.Passed == false)
                {
                    isTemperaturePass = false;
                }
                if (Math.Abs(temperatureError) < Math.Abs(p.IndicationError))
                {
                    temperatureError = p.IndicationError;
                }
            }
            if (!isTemperaturePass)
            {
                // The line is only appended, so the builder gathers text from every failing
                // quantity; the unit text is taken from the unit's temperature measuring range.
                noPassContentStringBuilder.AppendLine("温度示值误差检定不合格，允许误差为" + TemperatureTestResult.Tolerance.BindingString
                + string.Format("{0}，最大误差为", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit)
                + temperatureError.Round((TestData as ThermohygrometerTestData).TemperatureDigits)
                + string.Format("{0}", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit));
            }
            // With no temperature points the error stays 0 and temperature passes.
            TemperatureTestResult.Error = temperatureError;
            TemperatureTestResult.ErrorStr = temperatureError.Round((TestData as ThermohygrometerTestData).TemperatureDigits);
            TemperatureTestResult.IsPass = isTemperaturePass;
            //湿度
            var humidityError = 0.0;
            var isHumidityPass = true;
            var humidityToleranceStr = string.Empty;
            // Same scan for humidity, but the tolerance text is taken from the point holding the
            // largest error, so the message shows that point's own tolerance.
            foreach (var p in HumiditySetPointDatas)
            {
                p.CalculateIndication();
                if (p.IndicationPoint.Passed == false)
                {
                    isHumidityPass = false;
                }
                if (Math.Abs(humidityError) < Math.Abs(p.HumidityIndicationError))
                {
                    humidityError = p.HumidityIndicationError;
                    humidityToleranceStr = p.IndicationPoint.HumidityTolerance.BindingString;
                }
            }
            // An empty tolerance string, also the case when there are no humidity points or every
            // error is 0, adds a failure line only when humidity does not pass.
            if (!isHumidityPass && String.IsNullOrEmpty(humidityToleranceStr))
            {
                noPassContentStringBuilder.AppendLine("湿度示值误差检定不合格，允许误差不能为空!");
            }
            else
            {
                if (!isHumidityPass)
                {
                    noPassContentStringBuilder.AppendLine("湿度示值误差检定不合格，允许误差为" + humidityToleranceStr
                        + "%RH，最大误差为" + humidityError.Round((TestData as ThermohygrometerTestData).HumidityDigits)
                        + "%RH"
                        );
                }
            }
            // The item passes only when both quantities pass; an empty collection counts as
            // passing for its quantity.
            if (isTemperaturePass && isHumidityPass)
            {
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
            HumidityTestResult.Error = humidityError;
            HumidityTestResult.ErrorStr = humidityError.Round((TestData as ThermohygrometerTestData).HumidityDigits);
            HumidityTestResult.IsPass = isHumidityPass;
            return true;
        }
        #endregion
    }
}
