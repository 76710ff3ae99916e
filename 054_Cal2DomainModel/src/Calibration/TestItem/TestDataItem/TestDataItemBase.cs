/*
 * Builds and maintains the per-point set-point data of one temperature test item from its
 * calibration profile, then runs the item's calculation and pass judgement. CalibrationItemProfile
 * is looked up afresh from TestData.Profile on every read. So each entry point (the constructor,
 * Initialize, Update and SyncCalibrationItemProfile) first sets the profile and then rebuilds or
 * merges SetPointDatas, creating each item by reflection with the point and TestData as
 * constructor arguments. Calculate clears old results, has every set point assign and calculate,
 * calls the error hooks, and sets TestItemStatus from InnerTestItem.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem
{
    /// <summary>
    /// 测试数据项基类
    /// </summary>
    [Serializable()]
    public class TestDataItemBase<T> : TestItemBase where T : TemperatureSetPointDataBase
    {
        #region 使用者视图模型定义

        /// <summary>
        /// 测试数据
        /// </summary>
        [NonSerialized]
        private TestDataBase _TestData;
        /// <summary>
        /// The backing field is [NonSerialized], so after deserialization this is null until the
        /// setter or DataMapping supplies it; IsValidData also pushes it into every set point
        /// before validating.
        /// </summary>
        public TestDataBase TestData
        {
            get { return _TestData; }
            set
            {
                SetPropertyValue(ref _TestData, value, () => TestData);
            }
        }

        /// <summary>
        /// 校准项项的类型(用于获取指定的校准项配置文件)
        /// </summary>
        /// <value>校准项项的类型.</value>
        protected virtual TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            // The base returns None; subclasses override this to pick their own entry out of the
            // temperature profile through GetTestItem.
            get
            {
                return TemperatureCalibrationItemType.None;
            }
        }

        /// <summary>
        /// 校准项的配置文件，用于获取校准项的点集、配置等信息
        /// </summary>
        /// <value>The calibration item profile.</value>
        public TemperatureCalibrationItem CalibrationItemProfile
        {
            // Computed on each read rather than cached. It is null when TestData is null, when
            // TestData.Profile is not a TemperatureCalibrationProfile, or when that profile has no
            // item for TemperatureCalibrationItemType. Setting TestData.Profile therefore changes
            // this result at once.
            get
            {
                if (this.TestData != null)
                {
                    var tmp = this.TestData.Profile as TemperatureCalibrationProfile;
                    if (tmp != null)
                    {
                        var item = tmp.GetTestItem(TemperatureCalibrationItemType);
                        if (item != null) return item;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 点集反射类型(用于生成点集实例)
        /// </summary>
        /// <value>点集反射类型.</value>
        public virtual Type SetPointDataReflectionType
        {
            // Null in the base, which makes InitializeProfile leave the item unchecked. An
            // override must name a type deriving from T with a constructor taking the point and
            // the TestDataBase. Activator.CreateInstance throws when no such constructor exists,
            // and an instance of an unrelated type becomes null through 'as T', so the point is
            // skipped.
            get { return null; }
        }

        protected virtual ObservableCollection<TestResultItemBase> InnerTestItem 
        { 
            // The base returns a new empty collection on every read. So ClearTestItemsResult
            // clears nothing, and JudgeCalculateResult sees no items and sets Pass; subclasses
            // override this to expose their result items.
            get 
            {
                return new ObservableCollection<TestResultItemBase>() ;
            } 
        }

        /// <summary>
        /// 点集集合，从校准项配置与点集反射类型反射生成
        /// </summary>
        /// <value>The set point datas.</value>
        private ObservableCollection<T> _SetPointDatas = new ObservableCollection<T>();
        /// <summary>
        /// InitializeProfile replaces this collection rather than clearing it; Update and
        /// SyncCalibrationItemProfile fall back to InitializeProfile only when it has been set to
        /// null.
        /// </summary>
        public ObservableCollection<T> SetPointDatas
        {
            get { return _SetPointDatas; }
            set
            {
                SetPropertyValue(ref _SetPointDatas, value, () => SetPointDatas);
            }
        }

        #endregion 使用者视图模型定义

        #region 构造函数
        /// <summary>
        /// InitializeProfile runs here, and C# dispatches virtual calls to the derived overrides
        /// even during base construction, so the subclass item type and reflection type already
        /// apply.
        /// </summary>
        public TestDataItemBase(TestDataBase testData)
        {
            this.TestData = testData;
            InitializeProfile();
        }

        #region 外部调用
        /// <summary>
        /// Applies a new profile and rebuilds SetPointDatas from scratch, discarding any measured
        /// data. A null profile is ignored, and TestData must not be null.
        /// </summary>
        public void Initialize(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;
            this.TestData.Profile = profile;
            InitializeProfile();
        }

        /// <summary>
        /// Applies a new profile while keeping calibrated points, through
        /// UpdatealibrationItemProfile; it rebuilds from scratch only when SetPointDatas is null.
        /// </summary>
        public void Update(TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;
            this.TestData.Profile = profile;
            if (SetPointDatas != null)
                UpdatealibrationItemProfile(profile, SetPointDatas);
            else
                InitializeProfile();
        }
        #endregion 外部调用

        #region 构造函数内部方法
        /// <summary>
        /// 初始化配置文件
        /// </summary>
        public void InitializeProfile()
        {
            // Reset first, so that an unusable profile leaves an empty list with IsCheck false
            // instead of stale points.
            SetPointDatas = new ObservableCollection<T>();
            if (CalibrationItemProfile == null || CalibrationItemProfile.Points == null ||
                CalibrationItemProfile.SetPointConfigDicts == null ||
                SetPointDataReflectionType == null)
            {
                IsCheck = false;
                return;
            }
            // A usable profile marks the item as checked and puts it in calibration before its
            // points are created.
            IsCheck = true;
            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            CreateDataInstance();

            //设定集合的Sequence
            SequencingService.SetCollectionSequence<T>(SetPointDatas);
        }

        /// <summary>
        /// 添加点集数据
        /// </summary>
        public virtual void CreateDataInstance()
        {
            for (int i = 0; i < CalibrationItemProfile.Points.Count; i++)
            {
                // A point is skipped only when the config dictionary is non-empty and the point's
                // entry lacks this UUTID; an empty dictionary keeps every point. Items are added
                // in profile point order.
                GeneralTemperatureTaskCalPointInfo point = CalibrationItemProfile.Points[i];
                //如果该点有测量设备对UUT的配置，其中没有包含本次待测试设备，则忽略该点
                if (CalibrationItemProfile.SetPointConfigDicts != null &&
                    CalibrationItemProfile.SetPointConfigDicts.Count > 0 &&
                    !CalibrationItemProfile.SetPointConfigDicts[point.InnerID].Contains(TestData.UUTInfo.UUTID))
                    continue;
                //根据反射类型创建点集数据对象
                var spData = Activator.CreateInstance(SetPointDataReflectionType, point, TestData) as T;
                // A null from the 'as T' cast drops the point without any message.
                if (spData != null)
                    //添加到点集集合中
                    SetPointDatas.Add(spData);
            }
        }
        #endregion 构造函数内部方法

        #endregion 构造函数

        #region 内部方法
        /// <summary>
        /// 校准项配置变更：仅用于加载校准记录时同步配置并补全点集数据
        /// </summary>
        /// <param name="profile"></param>
        public void SyncCalibrationItemProfile(TemperatureCalibrationProfile profile)
        {
            if (SetPointDatas != null)
                SyncCalibrationItemProfile(profile, SetPointDatas);
            else
                InitializeProfile();
        }

        /// <summary>
        /// 校准项配置变更：仅用于加载校准记录时同步配置并补全点集数据
        /// </summary>
        /// <param name="profile"></param>
        private void SyncCalibrationItemProfile(TemperatureCalibrationProfile profile, ObservableCollection<T> spDatas)
        {
            // Leaves the list untouched when profile or TestData is null, or when the new profile
            // lacks points, config or a reflection type.
            if (profile == null || TestData == null) return;
            this.TestData.Profile = profile;
            if (CalibrationItemProfile == null || CalibrationItemProfile.Points == null ||
                CalibrationItemProfile.SetPointConfigDicts == null ||
                SetPointDataReflectionType == null)
                return;
            // The copy must be taken before Clear empties spDatas. The list is then rebuilt in the
            // new point order, reusing the copied item with the same point InnerID or creating a
            // new one. Example: old items A and B with new points A and C give A (reused) then C
            // (new), and B is dropped.
            var spDataTmp = spDatas.CloneSerialiableObject<ObservableCollection<T>>();
            spDatas.Clear();
            foreach (var point in CalibrationItemProfile.Points)
            {
                //如果配置文件中没有对该点的配置，则不使用点集数据
                if (!CalibrationItemProfile.SetPointConfigDicts[point.InnerID].Contains(TestData.UUTInfo.UUTID))
                    continue;
                //如果存在点为该序的点集数据，则添加到当前数据集中
                var spData = spDataTmp.FirstOrDefault<T>(t => t.CalibrationPoint.InnerID == point.InnerID);
                if (spData != null)
                {
                    spDatas.Add(spData);
                    continue;
                }
                //根据反射类型创建点集数据对象
                spData = Activator.CreateInstance(SetPointDataReflectionType, point, TestData) as T;
                if (spData != null)
                    //添加到点集集合中
                    spDatas.Add(spData);
            }
            //配置文件变化容易造成排序混乱，此处重新设置排序
            SequencingService.SetCollectionSequence<T>(spDatas);
        }

        /// <summary>
        /// 升级校准项配置
        /// </summary>
        private void UpdatealibrationItemProfile(TemperatureCalibrationProfile profile, ObservableCollection<T> spDatas)
        {
            if (profile == null || TestData == null) return;
            TestData.Profile = profile;
            if (CalibrationItemProfile == null || CalibrationItemProfile.Points == null ||
                CalibrationItemProfile.SetPointConfigDicts == null ||
                SetPointDataReflectionType == null)
                return;

            T spData;
            //新的配置如果有原配置没有的点，则添加到记录点集中
            foreach (var point in CalibrationItemProfile.Points)
            {
                //如果配置文件中没有对该点的配置，则不使用点集数据
                if (!CalibrationItemProfile.SetPointConfigDicts[point.InnerID].Contains(TestData.UUTInfo.UUTID))
                    continue;
                // Items are matched by point InnerID. An item whose IsCalibrated is false is
                // replaced by a fresh one at the same index, so its position holds; a calibrated
                // item is kept. Points without an item are appended at the end.
                spData = spDatas.FirstOrDefault<T>(t => t.CalibrationPoint.InnerID == point.InnerID);
                if (spData != null)
                {
                    //如果存在点为该序的点集数据，则保留(正在进行及通过)或移除(未校准或不通过)
                    if (!spData.IsCalibrated())
                    {
                        //移除未校准或校准错误的点集数据
                        int index = spDatas.IndexOf(spData);
                        spDatas.Remove(spData);
                        spData = Activator.CreateInstance(SetPointDataReflectionType, point, TestData) as T;
                        if (spData != null)
                            spDatas.Insert(index, spData);
                    }
                }
                else
                {
                    //根据反射类型创建点集数据对象
                    spData = Activator.CreateInstance(SetPointDataReflectionType, point, TestData) as T;
                    if (spData != null)
                        //添加到点集集合中
                        spDatas.Add(spData);
                }
            }
            // The index advances only when nothing is removed, because Remove shifts the next item
            // into slot i. Only items with IsValidData true are removed, and only if their point
            // left the profile. Example: [A valid, B valid, C invalid] with new points A and D
            // becomes [A, B, C, D], then [A, C, D].
            for (int i = 0; i < spDatas.Count; )
            {
                //移除原配置中有，新的配置中没有的配置
                spData = spDatas[i];
                if (!spData.IsValidData.HasValue || !spData.IsValidData.Value)
                {
                    i++;
                    continue;
                }
                if (!CalibrationItemProfile.Points.Any<GeneralTemperatureTaskCalPointInfo>(t => t.InnerID == spData.CalibrationPoint.InnerID))
                {
                    spDatas.Remove(spData);
                }
                else
                {
                    i++;
                }
            }
            //配置文件变化容易造成排序混乱，此处重新设置排序
            SequencingService.SetCollectionSequence<T>(spDatas);
        }

        /// <summary>
        /// 重新设定数据的小数位数
        /// </summary>
        public virtual void InitializeDecimalDigits()
        {
            foreach (var data in SetPointDatas)
            {
                data.SetDataDecimalDigits();
            }
        }

        /// <summary>
        /// Status returns to InCalibration only for a checked item. This method calls ClearTestData
        /// on each set point, while ClearResultData below calls each point's ClearResultData
        /// instead.
        /// </summary>
        public virtual void ClearData()
        {
            if (IsCheck)
                TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            foreach (var data in SetPointDatas)
            {
                data.ClearTestData();
            }
            ClearTestItemsResult();
        }

        /// <summary>
        /// 清除计算结果数据，保留原始数据列表
        /// </summary>
        public virtual void ClearResultData()
        {
            if (IsCheck)
                TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            foreach (var data in SetPointDatas)
            {
                data.ClearResultData();
            }
            ClearTestItemsResult();
        }

        /// <summary>
        /// Only entries that are TestResultItemWithError are cleared; other result items keep their
        /// values.
        /// </summary>
        private void ClearTestItemsResult()
        {
            if (InnerTestItem == null) return;
            foreach (TestResultItemBase item in InnerTestItem)
            {
                TestResultItemWithError tkvItem = item as TestResultItemWithError;
                if (tkvItem != null) tkvItem.ClearResult();
            }
        }

        /// <summary>
        /// Valids the data.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsValidData()
        {
            // An unchecked item counts as valid, and a null list gives false. The loop doesn't
            // stop at the first failure, so ValidData runs on every set point, each first given
            // the current TestData.
            if (!IsCheck) return true;
            Boolean result = SetPointDatas != null;
            if (result)
            {
                foreach (var spData in SetPointDatas)
                {
                    spData.TestData = this.TestData;
                    if (!spData.ValidData())
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        #endregion 内部方法

        #region 外部接口实现

        #region 通用接口
        /// <summary>
        /// Datas the mapping.
        /// </summary>
        /// <param name="testData">The test data.</param>
        public virtual void DataMapping(TestDataBase testData)
        {
            // A null argument keeps the current TestData, and every set point is mapped against
            // it.
            if (testData != null) 
            {
                this.TestData = testData;
            }
            foreach (var spData in SetPointDatas)
            {
                spData.DataMapping(this.TestData);
            }
        }
        #endregion 通用接口

        #region 计算
        /// <summary>
        /// set point data calculate to validate the certification data
        /// </summary>
        public virtual void AssignmentData()
        {
            // Only assigns data on each set point; nothing is calculated and no status changes
            // here.
            foreach (var spData in SetPointDatas)
            {
                spData.AssignmentData();
            }
        }
        #endregion 计算

        #endregion 外部接口实现

        #region 判定检定结果
        /// <summary>
        /// Calculate the test item final result.
        /// </summary>
        /// <returns></returns>
        public virtual bool Calculate(StringBuilder noPassContentStringBuilder)
        {
            // Results are cleared first, so even an early false leaves no stale result, and a
            // checked item is left InCalibration. True means the calculation ran, not that the
            // item passed; the verdict is in TestItemStatus.
            ClearResultData();
            if (!IsCheck||noPassContentStringBuilder == null) return false;
            if (!CalculateAllSetPointData(noPassContentStringBuilder)) return false;
            CalculateFinalError(noPassContentStringBuilder); //计算最终的误差
            JudgeCalculateResult(); //判定当前校准项的结果
            return true;
        }

        public virtual bool CalculateAllSetPointData(StringBuilder noPassContentStringBuilder)
        {
            // The builder must not be null. An empty or null list appends the invalid-data message
            // and fails.
            var result = SetPointDatas != null && SetPointDatas.Count > 0;
            if (!result)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALID_DATA"));
                return false;
            }
            InitializeDecimalDigits();//校准数据的小数点
            // Every set point is calculated even after one fails, and the message is appended at
            // most once. CalculateSetPointFinalError runs only when spData.Calculate succeeds,
            // because || short-circuits.
            foreach (var spData in SetPointDatas)
            {
                spData.AssignmentData();
                if (!spData.Calculate() || !CalculateSetPointFinalError(spData))
                    result = false;
            }
            if (!result)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALID_DATA"));
                return false;
            }
            return true;
        }
        #endregion 判定检定结果
        /// <summary>
        /// 计算误差(计算实际误差及修正误差)
        /// </summary>
        public virtual bool CalculateSetPointFinalError(T SetPointData)
        {
            // The base accepts every point; an override returning false makes
            // CalculateAllSetPointData fail.
            return true;
        }
        /// <summary>
        /// Calculate all data points of the final error.
        /// </summary>
        public virtual void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
        }
        /// <summary>
        /// 判定是当前项(所有点)的结果
        /// </summary>
        protected virtual void JudgeCalculateResult()
        {
            // Pass when every result item is Pass or NotCalibration, which also holds for an empty
            // InnerTestItem. Otherwise the item is InCalibration if any result is still in
            // calibration, else UnPass. Example: [Pass, UnPass] gives UnPass, while [Pass,
            // InCalibration, UnPass] gives InCalibration.
            Boolean hasInCalibration =
                InnerTestItem.All<TestResultItemBase>(
                    item =>
                        item.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                        item.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (hasInCalibration)
            {
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                //如果存在正在检定的数据，则设为正在检定
                if (InnerTestItem.Any<TestResultItemBase>(item => item.TestItemStatus == CalibrationRecordTestItemStatus.InCalibration))
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
                else
                    TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }

        /// <summary>
        /// 检出通用点集数据，用于湿度等公共数据
        /// </summary>
        /// <param name="spCommonDatas"></param>
        public void ImportCommonData(ObservableCollection<SetPointDataBase> spCommonDatas)
        {
            // Skipped for unchecked items or empty lists. Each set point takes the first common
            // item with the same point InnerID; a common item that isn't a
            // TemperatureSetPointDataBase reaches ImportCommonData as null through the 'as' cast.
            if (!IsCheck) return;
            if (spCommonDatas != null && spCommonDatas.Count > 0 && SetPointDatas != null && SetPointDatas.Count > 0)
            {
                foreach (T spData in SetPointDatas)
                {
                    var spCommonData = spCommonDatas.FirstOrDefault<SetPointDataBase>(t => t.CalibrationPoint.InnerID == spData.CalibrationPoint.InnerID);
                    if (spCommonData != null)
                        spData.ImportCommonData(spCommonData as TemperatureSetPointDataBase);
                }
            }
        }
    }
}
