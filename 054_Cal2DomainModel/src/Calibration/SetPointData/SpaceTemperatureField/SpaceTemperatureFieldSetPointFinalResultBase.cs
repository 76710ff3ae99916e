/*
 * Gathers, for one calibration set point, the per-position readings of a temperature field and a
 * humidity field, together with the set-point values, the planned test window and the collection
 * schedule. The constructor fixes the window from the profile, as cycles times interval seconds
 * from now. InitialCollectionTimes then spreads the same schedule over every position's per-cycle
 * entries. The remaining methods fan out to each PositionPointDataBase in both collections for
 * decimal digits, string-to-value assignment, data remapping, clearing and a NaN-based
 * completeness check, while Caculate, ClearResultData and InitializeItems are overridable hooks
 * with trivial bodies here.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField
{
    [Serializable]
    public abstract class SpaceTemperatureFieldSetPointFinalResultBase : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// Not serialized, so after deserialization TestData is null until DataMapping receives a
        /// non-null test data.
        /// </summary>
        [NonSerialized]
        private TestDataBase _TestData;

        public TestDataBase TestData
        {
            get { return _TestData; }
            set { SetPropertyValue(ref _TestData, value, () => this.TestData); }
        }

        private CalibrationPointInfo _CalibrationSetPoint;

        public CalibrationPointInfo CalibrationSetPoint
        {
            get { return _CalibrationSetPoint; }
            set
            {
                // Besides storing the point, the setter copies its temperature and humidity set
                // points; value must be a non-null TempFieldCalibrationPointInfo, since null or
                // another type makes the following lines throw.
                SetPropertyValue(ref _CalibrationSetPoint, value, () => CalibrationSetPoint);
                this.TemperatureSetPoint = value.SetPoint;
                this.HumiditySetPoint = (value as TempFieldCalibrationPointInfo).HumiditySetPoint;
            }
        }

        /// <summary>
        /// 测试时间
        /// </summary>
        private ObservableCollection<string> _CollectionTimes = new ObservableCollection<string>();

        /// <summary>
        /// Holds one HH:mm:ss string per cycle once InitialCollectionTimes has run;
        /// ClearCollectionTime replaces it with an empty collection.
        /// </summary>
        public ObservableCollection<string> CollectionTimes
        {
            get { return _CollectionTimes; }
            set { SetPropertyValue(ref _CollectionTimes, value, () => CollectionTimes); }
        }

        private int _CycleIndex;

        public int CycleIndex
        {
            get { return _CycleIndex; }
            set { SetPropertyValue(ref _CycleIndex, value, "CycleIndex"); }
        }

        public int CycleNumber
        {
            // 1-based form of CycleIndex, so index 0 is cycle 1.
            get { return this.CycleIndex + 1; }
        }

        /// <summary>
        /// 温度校准点
        /// </summary>
        private double _TemperatureSetPoint;

        public double TemperatureSetPoint
        {
            get { return _TemperatureSetPoint; }
            set { SetPropertyValue(ref _TemperatureSetPoint, value, "TemperatureSetPoint"); }
        }

        /// <summary>
        /// 湿度校验点
        /// </summary>
        private double _HumiditySetPoint;

        public double HumiditySetPoint
        {
            get { return _HumiditySetPoint; }
            set { SetPropertyValue(ref _HumiditySetPoint, value, "HumiditySetPoint"); }
        }

        /// <summary>
        /// 温度采集数值小数位数
        /// </summary>
        private int _TemperatureDataDigits = 4;

        /// <summary>
        /// The default of 4 places applies until InitializeDecimalDigits copies the UUT digits from
        /// TestData.
        /// </summary>
        public int TemperatureDataDigits
        {
            get { return _TemperatureDataDigits; }
            set { SetPropertyValue(ref _TemperatureDataDigits, value, "TemperatureDataDigits"); }
        }

        /// <summary>
        /// 湿度采集数值小数位数
        /// </summary>
        private int _HumidityDataDigits = 4;

        public int HumidityDataDigits
        {
            get { return _HumidityDataDigits; }
            set { SetPropertyValue(ref _HumidityDataDigits, value, "HumidityDataDigits"); }
        }

        /// <summary>
        /// 测试执行开始时间
        /// </summary>
        private DateTime? _StartTestDate;

        public DateTime? StartTestDate
        {
            get { return _StartTestDate; }
            set
            {
                // The elapsed time is recomputed only when SetPropertyValue reports a change.
                if (SetPropertyValue(ref _StartTestDate, value, "StartTestDate"))
                {
                    // Both dates must be set and Finish must not precede Start; otherwise
                    // TestElapsedTime is cleared, so while only StartTestDate is set the text
                    // stays empty.
                    if (_StartTestDate.HasValue && _FinishTestDate.HasValue && (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        // Example: Start 10:00:00 and Finish 10:05:00 give TotalSeconds 300, which
                        // Round45 rounds with digit argument 1 before the s suffix is appended.
                        this.TestElapsedTime = string.Format("{0}s", DecimalDigitsRound.Round45((_FinishTestDate.Value - _StartTestDate.Value).TotalSeconds, 1));
                    }
                    else
                    {
                        this.TestElapsedTime = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 测试执行完成时间
        /// </summary>
        private DateTime? _FinishTestDate;

        public DateTime? FinishTestDate
        {
            get { return _FinishTestDate; }
            set
            {
                if (SetPropertyValue(ref _FinishTestDate, value, "FinishTestDate"))
                {
                    // Same rule as in StartTestDate, so whichever of the two dates is set last
                    // produces the elapsed-time text.
                    if (_StartTestDate.HasValue && _FinishTestDate.HasValue && (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        this.TestElapsedTime = string.Format("{0}s", DecimalDigitsRound.Round45((_FinishTestDate.Value - _StartTestDate.Value).TotalSeconds, 1));
                    }
                    else
                    {
                        this.TestElapsedTime = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 测试总时间
        /// </summary>
        private string _TestElapsedTime;

        public string TestElapsedTime
        {
            get { return _TestElapsedTime; }
            set
            {
                SetPropertyValue(ref _TestElapsedTime, value, "TestElapsedTime");
            }
        }

        /// <summary>
        /// 温场中心点
        /// </summary>
        private string _TemperatureCenterPointTag;

        public string TemperatureCenterPointTag
        {
            get { return _TemperatureCenterPointTag; }
            set { SetPropertyValue(ref _TemperatureCenterPointTag, value, () => TemperatureCenterPointTag); }
        }

        /// <summary>
        /// 湿场中心点
        /// </summary>
        private string _HumidityCenterPointTag;

        public string HumidityCenterPointTag
        {
            get { return _HumidityCenterPointTag; }
            set { SetPropertyValue(ref _HumidityCenterPointTag, value, () => HumidityCenterPointTag); }
        }


        /// <summary>
        /// 温场校准点位数据集合
        /// </summary>
        private ObservableCollection<PositionPointDataBase> _TemperaturePositionPointDatas = new ObservableCollection<PositionPointDataBase>();

        /// <summary>
        /// Points of the temperature field; InitializeDecimalDigits gives each of them
        /// TemperatureDataDigits.
        /// </summary>
        public ObservableCollection<PositionPointDataBase> TemperaturePositionPointDatas
        {
            get { return _TemperaturePositionPointDatas; }
            set { SetPropertyValue(ref _TemperaturePositionPointDatas, value, () => TemperaturePositionPointDatas); }
        }

        /// <summary>
        /// 湿场校准点位数据集合
        /// </summary>
        private ObservableCollection<PositionPointDataBase> _HumidityPositionPointDatas = new ObservableCollection<PositionPointDataBase>();

        /// <summary>
        /// Points of the humidity field; these receive HumidityDataDigits instead.
        /// </summary>
        public ObservableCollection<PositionPointDataBase> HumidityPositionPointDatas
        {
            get { return _HumidityPositionPointDatas; }
            set { SetPropertyValue(ref _HumidityPositionPointDatas, value, () => HumidityPositionPointDatas); }
        }

        private bool _IsCollectTemperatureData = false;

        public bool IsCollectTemperatureData
        {
            get { return _IsCollectTemperatureData; }
            set { SetPropertyValue(ref _IsCollectTemperatureData, value, () => IsCollectTemperatureData); }
        }

        private bool _IsCollectHumidityData = false;

        public bool IsCollectHumidityData
        {
            get { return _IsCollectHumidityData; }
            set { SetPropertyValue(ref _IsCollectHumidityData, value, () => IsCollectHumidityData); }
        }

        private LabDevice _EReference;

        public LabDevice EReference
        {
            get { return _EReference; }
            set { SetPropertyValue(ref _EReference, value, () => EReference); }
        }

        private int _SequenceNumber;

        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }


        public SpaceTemperatureFieldSetPointFinalResultBase(CalibrationPointInfo point, TestDataBase testdata)
        {
            // TestData is assigned first because the profile below is read from it;
            // testdata.Profile must be a TempFieldCalibrationProfile, or the cast yields null and
            // the date line throws.
            this.TestData = testdata;
            this.CalibrationSetPoint = point;
            TempFieldCalibrationProfile profile = testdata.Profile as TempFieldCalibrationProfile;
            this.StartTestDate = DateTime.Now;
            // Example: 10 cycles at a 30-second interval place FinishTestDate 300 seconds after
            // now, and setting it fills TestElapsedTime.
            this.FinishTestDate = this.StartTestDate.Value.AddSeconds(profile.Cycles * profile.Interval);
        }

        /// <summary>
        /// 根据时间开始时间和设定在测给予出时间点列表
        /// </summary>
        /// <param name="datetime"></param>
        public virtual void InitialCollectionTimes(DateTime datetime)
        {
            // Requires a TempFieldCalibrationProfile; the interval comes from it, while the cycle
            // count comes from the base Profile.
            var profile = this.TestData.Profile as TempFieldCalibrationProfile;
            int interval = profile.Interval;
            int cycles = this.TestData.Profile.Cycles;
            // A new collection replaces the old one, so repeated calls do not append to earlier
            // times.
            this.CollectionTimes = new ObservableCollection<string>();
            for (int i = 0; i < cycles; i++)
            {
                // Times start one interval after the start rather than at it: start 10:00:00,
                // interval 60 and 3 cycles give 10:01:00, 10:02:00 and 10:03:00.
                var ctime = datetime.AddSeconds((i + 1) * interval).ToString("HH:mm:ss");
                this.CollectionTimes.Add(ctime);
                // All serves only to visit every point, and the lambda returns true so none is
                // skipped. Each point's Datas must hold at least cycles entries, which the
                // PositionPointDataBase constructors create from the same profile.
                this.TemperaturePositionPointDatas.All(t => 
                {
                    t.Datas[i].CollectionTime = ctime;
                    return true;
                });
                this.HumidityPositionPointDatas.All(t =>
                {
                    t.Datas[i].CollectionTime = ctime;
                    return true;
                });
            }
        }

        public virtual bool Caculate()
        {
            // The base result always reports success; nothing is computed here.
            return true;
        }

        /// <summary>
        /// 清空所有的采集数据和计算数据
        /// </summary>
        public virtual void ClearResultData()
        {

        }

        /// <summary>
        /// 根据当前添加的TestData (UUTDecimalDigits)属性来初始化小数位数
        /// </summary>
        public virtual void InitializeDecimalDigits()
        {
            // TestData must be a SpaceTemperatureFieldTestDataBase, since the humidity digits are
            // read through that cast.
            this.TemperatureDataDigits = this.TestData.UUTDecimalDigits;
            this.HumidityDataDigits = (this.TestData as SpaceTemperatureFieldTestDataBase).UUTDecimalDigits_H;

            if (this.TemperaturePositionPointDatas != null && this.TemperaturePositionPointDatas.Count > 0)
            {
                foreach (PositionPointDataBase positionpoint in this.TemperaturePositionPointDatas)
                {
                    if (positionpoint != null)
                    {
                        // DataDigits is set before the point's InitializeDecimalDigits so that the
                        // new count reaches every per-cycle value; the Average, Max and Min
                        // strings keep their old formatting until those results are assigned
                        // again.
                        positionpoint.DataDigits = this.TemperatureDataDigits;
                        positionpoint.InitializeDecimalDigits();
                    }
                }
            }

            if (this.HumidityPositionPointDatas != null && this.HumidityPositionPointDatas.Count > 0)
            {
                foreach (PositionPointDataBase positionpoint in this.HumidityPositionPointDatas)
                {
                    if (positionpoint != null)
                    {
                        positionpoint.DataDigits = this.HumidityDataDigits;
                        positionpoint.InitializeDecimalDigits();
                    }
                }
            }
        }

        /// <summary>
        /// 清空数据，默认清空采集数据，不清空结果数据
        /// </summary>
        public virtual void Clear()
        {
            // The result hook runs first, then each point clears its readings, collection times
            // and Average, Max and Min.
            ClearResultData();
            foreach (PositionPointDataBase item in this.TemperaturePositionPointDatas)
            {
                item.Clear();
            }

            foreach (PositionPointDataBase item in this.HumidityPositionPointDatas)
            {
                item.Clear();
            }
        }

        /// <summary>
        /// 清空采集时间
        /// </summary>
        public virtual void ClearCollectionTime()
        {
            // Unlike PositionPointDataValue.ClearSetPointDataValue, which sets times to null, this
            // writes empty strings and leaves the readings untouched.
            this.CollectionTimes = new ObservableCollection<string>(); 
            foreach (PositionPointDataBase item in this.TemperaturePositionPointDatas)
            {
                item.Datas.All(t => { t.CollectionTime = string.Empty; return true; });
            }

            foreach (PositionPointDataBase item in this.HumidityPositionPointDatas)
            {
                item.Datas.All(t => { t.CollectionTime = string.Empty; return true; });
            }
        }

        public virtual void AssignmentData()
        {
            // Each point parses its BindingString entries into Value; unparsable text becomes NaN,
            // which IsValidData then reports as invalid.
            foreach (PositionPointDataBase item in this.TemperaturePositionPointDatas)
            { 
                item.AssignmentData();
            }
            foreach (PositionPointDataBase item in this.HumidityPositionPointDatas)
            {
                item.AssignmentData();
            }
        }

        /// <summary>
        /// 根据测试数据集合进行数据的映射绑定
        /// </summary>
        /// <param name="testData">测试数据</param>
        public virtual void DataMapping(TestDataBase testData)
        {
            // A null argument keeps the current TestData but is still passed to every point, whose
            // base DataMapping ignores it as well.
            if (testData != null)
            {
                this.TestData = testData;
            }
            foreach (PositionPointDataBase item in this.TemperaturePositionPointDatas)
            {
                item.DataMapping(testData);
            }

            foreach (PositionPointDataBase item in this.HumidityPositionPointDatas)
            {
                item.DataMapping(testData);
            }
        }

        /// <summary>
        /// 数据是否全部有效
        /// </summary>
        /// <returns></returns>
        public virtual bool IsValidData()
        {
            // Returns false at the first point, temperature before humidity, that has any NaN
            // reading; empty collections count as valid.
            foreach (PositionPointDataBase item in this.TemperaturePositionPointDatas)
            {
                bool flag = item.Datas.Any(t => double.IsNaN( t.Value)) || item.Datas.Any(t => double.IsNaN(t.Value));
                if (flag)
                    return false;
            }

            foreach (PositionPointDataBase item in this.HumidityPositionPointDatas)
            {
                bool flag = item.Datas.Any(t => double.IsNaN(t.Value)) || item.Datas.Any(t => double.IsNaN(t.Value));
                if (flag)
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Empty hook in this class; nothing here calls it.
        /// </summary>
        public virtual void InitializeItems()
        {

        }
    }
}
