/*
 * Abstract base for space temperature field calibration data: it owns a collection of set-point
 * final results and passes most work (clearing, collection-time setup, data mapping, assignment,
 * validation) on to each set point in turn. The pass/fail verdict comes from the TestItems
 * collection. Validity combines TestItems, the visual-check result and every set point's own
 * validity. In this class TestItems and VisualTestItems return a new empty collection on each
 * read, so IsPass, IsValidData and ClearResultData only act on items when a derived class
 * overrides those getters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField
{
    [Serializable]
    public abstract class SpaceTemperatureFieldTestDataBase : TestDataBase
    {
        /// <summary>获取设定点数据的反射类型</summary>
        public virtual Type SetPointDataReflectionType { get { return null; } }

        private int _UUTDecimalDigits_H;
        public int UUTDecimalDigits_H
        {
            get { return _UUTDecimalDigits_H; }
            set { SetPropertyValue(ref _UUTDecimalDigits_H, value); }
        }

        private bool _IsCheckVisualTestItems = true;
        public bool IsCheckVisualTestItems
        {
            get { return _IsCheckVisualTestItems; }
            set { SetPropertyValue(ref _IsCheckVisualTestItems, value); }
        }

        /// <summary>获取测试项集合</summary>
        public virtual ObservableCollection<TestItemBase> TestItems { get { return new ObservableCollection<TestItemBase>(); } }

        /// <summary>获取外观检查项集合</summary>
        public virtual ObservableCollection<TestItemBase> VisualTestItems { get { return new ObservableCollection<TestItemBase>(); } }

        /// <summary>
        /// Starts as an empty collection, but the setter accepts any value. Clear,
        /// ClearCollectionTime and AssignmentData guard against null, while InitialCollectionTimes,
        /// DataMapping, IsValidData and GetAllLabDevices iterate it directly and expect it to be
        /// non-null.
        /// </summary>
        private ObservableCollection<SpaceTemperatureFieldSetPointFinalResultBase> _SetPointDatas = new ObservableCollection<SpaceTemperatureFieldSetPointFinalResultBase>();
        /// <summary>获取或设置设定点数据集合</summary>
        public ObservableCollection<SpaceTemperatureFieldSetPointFinalResultBase> SetPointDatas
        {
            get { return _SetPointDatas; }
            set { SetPropertyValue(ref _SetPointDatas, value, () => SetPointDatas); }
        }

        public SpaceTemperatureFieldTestDataBase(UUTBaseInfo uutInfo, Profiles.CalibrationProfileBase profile, bool isInitializeCollectTime) : base(uutInfo, profile) { }

        /// <summary>初始化数据</summary>
        public override void Initialize()
        {
           
        }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
        }

        /// <summary>初始化检定项</summary>
        public virtual void InitialCalibrationItems()
        {
           
        }

        /// <summary>初始化采集时间</summary>
        public virtual void InitialCollectionTimes(DateTime datetime)
        {
            // Chains set points in time: each one starts one hour after the previous set point's
            // last collection time. For example, a start of 08:00 and a first set point ending at
            // 10:30 make the second start at 11:30.
            DateTime lastDateTime = datetime;
            foreach (var sp in SetPointDatas)
            {
                sp.InitialCollectionTimes(lastDateTime);

                // Each set point must have produced at least one parsable time string. On an empty
                // list LastOrDefault yields null, and DateTime.Parse(null) throws.
                lastDateTime = DateTime.Parse(sp.CollectionTimes.LastOrDefault()).AddHours(1);
            }
        }

        /// <summary>
        /// Reports success without computing anything; derived classes can override it.
        /// </summary>
        public override bool Calculate() { return true; }

        public virtual bool CalculateAllPoints()
        {
            return true;
        }

        /// <summary>清除</summary>
        public override void Clear()
        {
            // The status and no-pass text are reset before the empty check, so they are cleared
            // even when there are no set points.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            if (this.SetPointDatas == null || this.SetPointDatas.Count == 0) return;
            foreach (var sp in SetPointDatas)
            {
                sp.Clear();
            }
        }

        /// <summary>清除采集时间</summary>
        public virtual void ClearCollectionTime()
        {
            if (this.SetPointDatas == null || this.SetPointDatas.Count == 0) return;
            foreach (var sp in SetPointDatas)
            {
                sp.ClearCollectionTime();
            }
        }

        /// <summary>清除检定数据</summary>
        public virtual void ClearResultData()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            // Returning here when TestItems is empty also skips clearing the set points' result
            // data below.
            if (this.TestItems.Count == 0) return;
            foreach (var item in TestItems)
            {
                // Both casts are tried, so an item matching both types has both ClearResult
                // methods called.
                var twe = item as TestResultItemWithError;
                if (twe != null) twe.ClearResult();

                var td = item as SpaceTemperatureFieldTestDataItemBase;
                if (td != null) td.ClearResult();
            }

            if (this.SetPointDatas == null || this.SetPointDatas.Count == 0) return;
            foreach (var sp in SetPointDatas)
            {
                sp.ClearResultData();
            }
        }

        /// <summary>数据映射测试项数据</summary>
        public override void DataMapping()
        {
            foreach (var sp in SetPointDatas)
            {
                // Passes this object so each set point can read or fill data on this test data.
                sp.DataMapping(this);
            }
        }

        /// <summary>赋值测试项数据</summary>
        public override void AssignmentData()
        {
            if (this.SetPointDatas == null || this.SetPointDatas.Count == 0) return;
            foreach (var sp in SetPointDatas)
            {
                sp.AssignmentData();
            }
        }

        /// <summary>获得不合格项</summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>是否合格</summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Data that is not valid leaves the record InCalibration instead of giving a verdict.
            if (!this.IsValidData())
            {
                TestResult = CalibrationRecordTestItemStatus.InCalibration;
                return TestResult;
            }
            bool isNoPass = false;
            // Any item whose status is neither NotCalibration nor Pass, such as UnPass or
            // InCalibration, marks the whole record UnPass. If every item is NotCalibration or
            // Pass, the result is Pass.
            for (int i = 0; i < this.TestItems.Count; i++)
            {
                if (this.TestItems[i].TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration
                   && this.TestItems[i].TestItemStatus != CalibrationRecordTestItemStatus.Pass)
                {
                    isNoPass = true;
                    break;
                }
            }

            TestResult = isNoPass ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;

            return TestResult;
        }

        /// <summary>检测数据是否有效</summary>
        public override bool IsValidData()
        {
            // All returns true for an empty collection, so having no test items also counts as
            // invalid data.
            if (this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;
            // When GetIsVisualTestItemPass returns false, the data counts as valid without
            // checking set points, so IsPass goes on to judge by the test items.
            if (!GetIsVisualTestItemPass()) return true;

            return SetPointDatas.All(t => t.IsValidData());
        }

        public virtual void InitializeDecimalDigits()
        {
           
        }

        #region ICalibratable接口

        /// <summary>检测单个点数据是否有效</summary>
        /// <param name="spData">设定点数据</param>
        /// <returns>
        /// true：有效，允许开始标准化
        /// false：无效，
        /// </returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // Accepts every set point; derived classes can override it to add checks.
            return true;
        }

        /// <summary>获取单个设定点允许的误差范围</summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // Returns zero tolerance for every set point unless overridden.
            return 0;
        }
        #endregion ICalibratable接口

        /// <summary>
        /// Gathers the distinct temperature probes, humidity probes and references used across all
        /// set points, matched by DeviceID. The first device seen for each ID is kept, in order of
        /// first appearance, and null sensors are skipped.
        /// </summary>
        public void GetAllLabDevices(out List<LabDevice> tempProbes, out List<LabDevice> humProbes, out List<LabDevice> eReferences)
        {
            tempProbes = new List<LabDevice>();
            humProbes = new List<LabDevice>();
            eReferences = new List<LabDevice>();

            foreach (var spData in SetPointDatas)
            {
                if (spData.TemperaturePositionPointDatas != null && spData.TemperaturePositionPointDatas.Count > 0)
                {
                    foreach (var point in spData.TemperaturePositionPointDatas)
                    {
                        if (point.Sensor != null && !tempProbes.Any(t => t.DeviceID == point.Sensor.DeviceID)) tempProbes.Add(point.Sensor);
                    }
                }
                if (spData.HumidityPositionPointDatas != null && spData.HumidityPositionPointDatas.Count > 0)
                {
                    foreach (var point in spData.HumidityPositionPointDatas)
                    {
                        if (point.Sensor != null && !humProbes.Any(t => t.DeviceID == point.Sensor.DeviceID)) humProbes.Add(point.Sensor);
                    }
                }
                // Each set point contributes at most one reference device, and it is added only if
                // its DeviceID is not already in the list.
                if (spData.EReference != null && !eReferences.Any(t => t.DeviceID == spData.EReference.DeviceID))
                {
                    eReferences.Add(spData.EReference);
                }
            }
        }
    }
}
