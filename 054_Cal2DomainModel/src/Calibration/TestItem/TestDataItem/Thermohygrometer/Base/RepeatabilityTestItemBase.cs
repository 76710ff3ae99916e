/*
 * Builds and evaluates the repeatability test item of a thermohygrometer calibration.
 * InitializeProfile reads the profile's Repeatability item and sorts its points into temperature
 * and humidity collections of RepeatabilityPointData, whose RepeatabilityPoints are indexed by
 * cycle. InitializeBindingCollection flattens those per-cycle data objects into the temperature
 * and humidity binding collections. Calculate computes each point's repeatability error, marks
 * each point against the upper tolerance bound, keeps the largest signed error per quantity and
 * sets the item status. InitializeProfile must create the shared collections before binding or
 * calculating can run.
 */
using System;
using System.Windows.Data;
using System.Text;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.Core.Services;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base
{
    [SerializableAttribute]
    /// <summary>
    /// 重复性检定项目基类
    /// </summary>
    public class RepeatabilityTestItemBase : ThermohygroDataTestItemBase
    {
        #region 字段
        /// <summary>
        /// Repeatability points for temperature; every profile point that is not a HumidityPoint
        /// lands here, single-humidity and dew-point points included.
        /// </summary>
        private ObservableCollection<RepeatabilityPointData> _TemperatureSetPointDatas;
        /// <summary>
        /// Only HumidityPoint entries are collected here.
        /// </summary>
        private ObservableCollection<RepeatabilityPointData> _HumiditySetPointDatas;
        /// <summary>
        /// Both views are excluded from binary serialization, so after deserialization these fields
        /// are null until assigned again.
        /// </summary>
        [NonSerializedAttribute]
        private ListCollectionView _TemperatureDataGroup;
        [NonSerializedAttribute]
        private ListCollectionView _HumidityDataGroup;
        #endregion
        #region 属性
        /// <summary>
        /// 检定项目型号
        /// </summary>
        protected override ThermohygroDataTestItemType TestItemType
        {
            get { return ThermohygroDataTestItemType.Repeatability; }
        }
        /// <summary>
        /// 温度重复性误差检定点
        /// </summary>
        public ObservableCollection<RepeatabilityPointData> TemperatureSetPointDatas
        {
            get { return this._TemperatureSetPointDatas; }
            set { SetPropertyValue(ref _TemperatureSetPointDatas, value, () => TemperatureSetPointDatas); }
        }
        /// <summary>
        /// 湿度重复性误差检定点
        /// </summary>
        public ObservableCollection<RepeatabilityPointData> HumiditySetPointDatas
        {
            get { return this._HumiditySetPointDatas; }
            set { SetPropertyValue(ref _HumiditySetPointDatas, value, () => HumiditySetPointDatas); }
        }

        /// <summary>
        /// 温度数据显示列表
        /// </summary>
        public ListCollectionView TemperatureDataGroup
        {
            get { return _TemperatureDataGroup; }
            set { this.SetPropertyValue(ref _TemperatureDataGroup, value, "TemperatureDataGroup"); }
        }

        /// <summary>
        /// 湿度数据显示列表
        /// </summary>
        public ListCollectionView HumidityDataGroup
        {
            get { return _HumidityDataGroup; }
            set { this.SetPropertyValue(ref _HumidityDataGroup, value, "HumidityDataGroup"); }
        }

        #endregion
        #region 构造
        /// <summary>
        /// 构造函数一
        /// </summary>
        public RepeatabilityTestItemBase(TestDataBase testData)
            : base(testData)
        {
            // Code string that marks this item as the repeatability-error item.
            CalibrationItemCode = "RepeatabilityError";
        }
        #endregion

        #region 方法

        /// <summary>
        /// 初始化数据项目
        /// </summary>
        public override void InitializeProfile(bool isInitilizeRefValue)
        {
            // As in the indication item, the flag is forced to false, so the per-cycle prefill
            // below is skipped and each point keeps the readings its constructor created.
            isInitilizeRefValue = false;
            // Without test data or a thermohygrometer profile the method returns before creating
            // the collections, leaving binding and calculation to meet whatever the fields held
            // before.
            if (TestData == null) return;
            var profile = TestData.Profile as ThermohygrometerCalibrationProfile;
            if (profile == null) return;
            //创建温度点集合
            TemperatureSetPointDatas = new ObservableCollection<RepeatabilityPointData>();
            HumiditySetPointDatas = new ObservableCollection<RepeatabilityPointData>();
            ThermohygrometerCalItem repeatability = profile.TestItems.FirstOrDefault(t => t.Type == ThermohygrometerCalItemType.Repeatability);
            // Only the first Repeatability item is used. Unlike the indication item, an empty
            // point list also switches the item off, so when this method leaves the item checked
            // the profile supplied at least one point.
            if (repeatability == null || repeatability.Points == null|| repeatability.Points.Count==0)
            {
                this.IsCheck = false;
                TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
                return;
            }
            this.IsCheck = true;
            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            // The explicit element type makes foreach cast each point, so an entry of any other
            // class in the list throws InvalidCastException.
            foreach (ThermohygroGeneralCalibrationPoint p in repeatability.Points)
            {
                var point = new RepeatabilityPointData(SetPointDataReflectionType, TestData, p);
                if (isInitilizeRefValue)
                {
                    // The loop bounds come from the profile's ReadingTimes and Cycles, not from
                    // the point's own lists, so they rely on RepeatabilityPointData having sized
                    // RepeatabilityPoints and each StandardReadingValues to at least those counts.
                    int readTimes = profile.ReadingTimes;
                    int cycle = profile.Cycles;

                    //初始化读数值
                    if (p.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                    {
                        //湿度点初始化湿度 和 温度值
                        for (int i = 0; i < cycle; i++)
                        {
                            for (int j = 0; j < readTimes; j++)
                            {
                                point.RepeatabilityPoints[i].StandardReadingValues[j].HumidityValue.Value = (double)p.HumiditySetPoint.Value;
                                point.RepeatabilityPoints[i].StandardReadingValues[j].TemperatureValue.Value = p.SetPoint;
                            }
                        }
                    }
                    else
                    {
                        // Every non-humidity point, whatever its type, is prefilled with the
                        // temperature set value only.
                        for (int i = 0; i < cycle; i++)
                        {
                            for (int j = 0; j < readTimes; j++)
                            {
                                point.RepeatabilityPoints[i].StandardReadingValues[j].TemperatureValue.Value = p.SetPoint;
                            }
                        }
                    }
                }
                //往对应的集合中加入检定点
                if (p.PointType == ThermohygroCalibrationPointType.HumidityPoint)
                    this.HumiditySetPointDatas.Add(point);
                else
                    this.TemperatureSetPointDatas.Add(point);
            }
            //排序
            SequencingService.SetCollectionSequence(TemperatureSetPointDatas);
            SequencingService.SetCollectionSequence(HumiditySetPointDatas);
        }

        /// <summary>
        /// 初始化小数位数
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            //温度重复性误差
            if (TemperatureSetPointDatas != null)
            {
                foreach (var setPointData in TemperatureSetPointDatas)
                {
                    // Each repeatability point holds one set-point data object per cycle, and
                    // digits are initialised on every one; the explicit element type again casts
                    // each entry.
                    foreach(ThermohygrometerSetPointData itm in setPointData.RepeatabilityPoints)
                    {
                        itm.InitializeDecimalDigits();
                    }
                }
            }

            //湿度重复性误差
            if (HumiditySetPointDatas != null)
            {
                foreach (var setPointData in HumiditySetPointDatas)
                {

                    foreach (ThermohygrometerSetPointData itm in setPointData.RepeatabilityPoints)
                    {
                        itm.InitializeDecimalDigits();
                    }
                }
            }
        }
        /// <summary>
        /// 初始化绑定集合
        /// </summary>
        public override void InitializeBindingCollection()
        {
            // As in the indication item, the loops throw if InitializeProfile returned before
            // creating the collections. Every cycle's data object is bound, so a point with three
            // cycles adds three entries, in cycle order.
            base.InitializeBindingCollection();
            //温度重复性误差数据
            foreach (var SetPointData in TemperatureSetPointDatas)
            {
                foreach (ThermohygrometerSetPointData p in SetPointData.RepeatabilityPoints)
                {
                    TemperatureBindingCollection.Add(p);
                }
            }
            //湿度重复性误差数据
            foreach (var SetPointData in HumiditySetPointDatas)
            {
                foreach (var p in SetPointData.RepeatabilityPoints)
                {
                    HumidityBindingCollection.Add(p);

                }
            }
            SetDataVisibility();
        }

        /// <summary>
        /// 初始化检定结果
        /// </summary>
        public override void InitializeTestResult()
        {
            base.InitializeTestResult();
            // UUTInfo must be a MechanicalThermohygrometerInfo here, a different type from the one
            // the indication item reads; any other type leaves info null and the next line throws.
            // Calculate later reads Tolerance.Upper from what is set here.
            var info = TestData.UUTInfo as MechanicalThermohygrometerInfo;
            TemperatureTestResult.Tolerance.SetSingleToleranceValue(info.RepeatTemperatureToleranceValue, (TestData as ThermohygrometerTestData).TemperatureDigits);//见证温度检定点误差
            HumidityTestResult.Tolerance.SetSingleToleranceValue(info.RepeatHumidityToleranceValue, (TestData as ThermohygrometerTestData).HumidityDigits);//见证湿度检定点误差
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
            // InitializeTestResult runs first so that the Tolerance.Upper read just below is the
            // value set for this unit.
            InitializeTestResult();
            //计算总值
            AssignmentData();
            //温度
            var temperatureError = 0.0;
            var isTemperaturePass = true;
            // Only the upper tolerance bound is used: a point passes when the magnitude of its
            // repeatability error is at most this value. With 0.5, errors 0.2 and -0.5 pass and
            // -0.6 fails.
            var temperaturetolerance = TemperatureTestResult.Tolerance.Upper;
            foreach (var p in TemperatureSetPointDatas)
            {
                p.CalculateRepeatabilityError();
                if (Math.Abs(p.RepeatabilityError) <= temperaturetolerance)
                {
                    p.IsPassed = true;
                }
                else
                    p.IsPassed = false;
                // Keeps the signed error of largest magnitude; on equal magnitude the first point
                // wins because the comparison is strict.
                if (Math.Abs(temperatureError) < Math.Abs(p.RepeatabilityError))
                {
                    temperatureError = p.RepeatabilityError;
                }
            }
            // Failure is decided from the largest error, which gives the same answer as any single
            // point failing because every point was tested against the same bound. An empty
            // collection leaves the error at 0 and passes unless the bound is negative.
            if (Math.Abs(temperatureError) > temperaturetolerance)
            {
                isTemperaturePass = false;
                noPassContentStringBuilder.AppendLine("温度重复性误差检定不合格，允许误差为" + TemperatureTestResult.Tolerance.BindingString
            + string.Format("{0}，最大误差为", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit)
                + temperatureError.Round((TestData as ThermohygrometerTestData).TemperatureDigits)
            + string.Format("{0}", ((TestData as ThermohygrometerTestData).UUTInfo as ThermohygrometerDUTInfo).TemperatureMeasureRange.Unit));

            }
            TemperatureTestResult.Error = temperatureError;
            TemperatureTestResult.ErrorStr = temperatureError.Round((TestData as ThermohygrometerTestData).TemperatureDigits);
            TemperatureTestResult.IsPass = isTemperaturePass;
            //湿度
            var humidityError = 0.0;
            var isHumidityPass = true;
            var humiditytolerance = HumidityTestResult.Tolerance.Upper;
            // Humidity repeats the temperature logic against the humidity upper bound; its failure
            // text uses the tolerance's binding string with a fixed %RH unit.
            foreach (var p in HumiditySetPointDatas)
            {
                p.CalculateRepeatabilityError();
                if (Math.Abs(p.RepeatabilityError) <= humiditytolerance)
                {
                    p.IsPassed = true;
                }
                else
                    p.IsPassed = false;
                if (Math.Abs(humidityError) < Math.Abs(p.RepeatabilityError))
                {
                    humidityError = p.RepeatabilityError;
                }
            }
            if (Math.Abs(humidityError) > humiditytolerance)
            {
                isHumidityPass = false;
                noPassContentStringBuilder.AppendLine("湿度重复性误差检定不合格，允许误差为" + HumidityTestResult.Tolerance.BindingString
                    + "%RH，最大误差为" + humidityError.Round((TestData as ThermohygrometerTestData).HumidityDigits) + "%RH");
            }
            // Pass requires both quantities to pass; either failure marks the whole item as not
            // passed.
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
