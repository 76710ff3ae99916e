/*
 * Holds and judges calibration test data for a multichannel display instrument. InitilizeProfile
 * builds one set-point object per profile point, and DatasConvert flattens their channel data into
 * two display lists: one ordered by point and one ordered by channel. AssignmentData parses the
 * entered strings into rounded doubles. Calculate then runs in a fixed order: validity check,
 * tolerance from the instrument's accuracy and span, maximum reading and hysteresis errors,
 * failure messages, and finally IsPass over TestItemStatusList. The insulation-resistance setters
 * cascade: a value below 20 marks its item UnPass, and that status change recomputes the overall
 * insulation result through DoIsPassInsulationResistance. The view and display lists are not
 * serialized; DatasConvert rebuilds the lists when AssignmentData or DataMapping finds them null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.ProcessNew.SetPointData.Temperature;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Data;
using Cal2Chart.Helper;
namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
    [Serializable]
    public class Pro_JJF1664_2017_TestData: Pro_TestDataBase
    {
        #region 字段
        private bool _IsJJF1664;
        /// <summary>
        /// Marked NonSerialized, so after deserialization this view is null until
        /// InitilizeGroupedTestDataList runs again with a populated SetPointDatasToCal.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// Not serialized; DatasConvert recreates it, and AssignmentData and DataMapping call
        /// DatasConvert when this list is null.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<Pro_Display_ChannelData> _SetPointDatasToLCV;
        /// <summary>
        /// Not serialized; filled by DatasConvert in channel-major order and used as the source of
        /// GroupedTestDataList.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<Pro_Display_ChannelData> _SetPointDatasToCal;
        /// <summary>
        /// Serialized master data: every item is cast to Pro_Display_SetPointData in the loops
        /// below and holds a ChannelDataList, and each channel holds a SetPointDataList of
        /// single-cycle points.
        /// </summary>
        private ObservableCollection<ProMultichannel_SetPointData_Base> _SetPointDatas;
        /// <summary>
        /// Created lazily by its property getter, so it stays null until that getter is first read.
        /// </summary>
        private TestResultItemWithBool _TestItemOfInsulationResistanceWithCode;
        /// <summary>
        /// Every insulation flag, status and value below starts on the passing side; a default of
        /// 20 passes because the setters fail only values strictly below 20.
        /// </summary>
        private bool _IsCheckInsulationResistance = true;
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        private double _InsulationResistanceValue = 20;
        private bool _IsCheckInsulationResistanceFirstItem = true;
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceFirstItem = CalibrationRecordTestItemStatus.Pass;
        private double _FirstInsulationResistanceValue = 20;
        private bool _IsCheckInsulationResistanceSecondItem = true;
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceSecondItem = CalibrationRecordTestItemStatus.Pass;
        private double _SecondInsulationResistanceValue = 20;
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public Pro_JJF1664_2017_TestData()
            : base()
        {
            // Initialize does nothing unless UUTInfo is set and Profile is a
            // Pro_Display_CalibrationProfile, so this constructor can leave every data list null.
            Initialize();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public Pro_JJF1664_2017_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
        }
        #endregion

        #region 属性
        public bool IsJJF1664
        {
            get { return _IsJJF1664; }
            set { this.SetPropertyValue(ref _IsJJF1664, value, () => IsJJF1664); }
        }

        /// <summary>
        /// 测试数据的分组列表，没有封装进SetPointDatasToCal用于校准界面的显示，也没有封装进SetPointDatasToLCV用于实时控制的显示，而是直接暴露出来
        /// 因为测试型仪表控制显示时兼顾测试和模拟，两个界面昵称都是SetPointDatasToCal,所以外部在上述两个list变化时手动调用InitilizeGroupedTestDataList
        /// 来初始化GroupedTestDataList；
        /// 之所以使用该变量，是因为：
        /// 不能直接用SetPointDatasToCal，SetPointDatasToCal中的连接SetPointDatasToLCV中的数据
        /// 即通过改变SetPointDatasToCal和SetPointDatasToLCV可改变彼此
        /// 例如取消选中“Ch1”通道，在用SetPointDatasToCal作为显示的source时，会导致CH1对应的实际输入值报异常。
        /// 所以采用新的集合记录需要显示的点，以便判断
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { this.SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList); }
        }

        /// <summary>
        /// 校准界面显示数据的点，按照标准分组
        /// </summary>
        public ObservableCollection<Pro_Display_ChannelData> SetPointDatasToLCV
        {
            get { return _SetPointDatasToLCV; }
            set { this.SetPropertyValue(ref _SetPointDatasToLCV, value, () => SetPointDatasToLCV); }
        }

        /// <summary>
        /// 校准界面显示数据的点，按照仪表通道分组
        /// </summary>
        public ObservableCollection<Pro_Display_ChannelData> SetPointDatasToCal
        {
            get { return _SetPointDatasToCal; }
            set { this.SetPropertyValue(ref _SetPointDatasToCal, value, () => SetPointDatasToCal); }
        }

        /// <summary>
        /// 测试数据点，按照标准分组
        /// </summary>
        public ObservableCollection<ProMultichannel_SetPointData_Base> SetPointDatas
        {
            get { return _SetPointDatas; }
            set { this.SetPropertyValue(ref _SetPointDatas, value, () => SetPointDatas); }
        }


        /// <summary>
        /// 所有检测项目的检测结果
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // In JJG mode the insulation status is one of the items IsPass checks; otherwise
                // only reading and hysteresis count, so an insulation UnPass cannot fail the
                // record. A new list is built on every read.
                if (IsJJGMode)
                {
                    return new List<CalibrationRecordTestItemStatus>() 
                    {
                        TestItemOfReadingError,
                        TestItemOfHysteresisError,
                        TestItemOfInsulationResistance
                    };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>() 
                    {
                        TestItemOfReadingError,
                        TestItemOfHysteresisError
                    };
                }
            }
        }

        /// <summary>
        /// 是否检测绝缘电阻 
        /// </summary>
        public bool IsCheckInsulationResistance
        {
            get { return _IsCheckInsulationResistance; }
            set
            {
                // Unlike the first and second item flags, changing this flag does not rerun
                // DoIsPassInsulationResistance.
                SetPropertyValue(ref _IsCheckInsulationResistance, value, "IsCheckInsulationResistance");
            }
        }

        /// <summary>
        /// 绝缘电阻检测结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                this.SetPropertyValue(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true);
            }
        }

        /// <summary>
        /// 绝缘电阻检查项编号
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get
            {
                // The status is copied once when the object is created, and nothing in this class
                // writes later changes of TestItemOfInsulationResistance into it.
                if (_TestItemOfInsulationResistanceWithCode == null)
                {
                    _TestItemOfInsulationResistanceWithCode = new TestResultItemWithBool("InsulationResistance")
                    {
                        TestItemStatus = TestItemOfInsulationResistance,
                    };
                }
                return _TestItemOfInsulationResistanceWithCode;
            }
        }

        /// <summary>
        /// 计算绝缘电阻是否合格
        /// </summary>
        public bool DoIsPassInsulationResistance()
        {
            // NotCalibration short-circuits: the method reports a pass and leaves the status as
            // NotCalibration. Otherwise only the first and second sub-items decide the result. For
            // example, if the first item is checked and its status is UnPass, the item becomes
            // UnPass and false is returned. If neither item is checked, the result is Pass.
            if (TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            if ((IsCheckInsulationResistanceFirstItem && (IsPassInsulationResistanceFirstItem != CalibrationRecordTestItemStatus.Pass)) ||
                (IsCheckInsulationResistanceSecondItem && (IsPassInsulationResistanceSecondItem != CalibrationRecordTestItemStatus.Pass)))
            {
                TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
            else
            {
                TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
        }

        /// <summary>
        /// 是否绝缘电阻通过
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            // The recompute runs only when SetPropertyValue reports that the value changed.
            // DoIsPassInsulationResistance reads only the first and second sub-items, not this
            // one.
            set { if (this.SetPropertyValue(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem")) DoIsPassInsulationResistance(); }
        }

        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // A NaN value is stored but leaves the pass status unchanged. Otherwise 19.9 gives
                // UnPass and 20 gives Pass. The status is set before the value is stored.
                if (!double.IsNaN(value))
                    IsPassInsulationResistanceItem = (value < 20) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                this.SetPropertyValue(ref _InsulationResistanceValue, value, "InsulationResistanceValue");
            }
        }

        /// <summary>
        /// 是否检查输入端绝缘电阻
        /// </summary>
        public bool IsCheckInsulationResistanceFirstItem
        {
            get { return _IsCheckInsulationResistanceFirstItem; }
            set
            {
                // The overall result is recomputed on every assignment, even when the flag is
                // unchanged, so unchecking a failed item can turn the result back to Pass.
                SetPropertyValue(ref _IsCheckInsulationResistanceFirstItem, value, "IsCheckInsulationResistanceFirstItem");
                DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// 输入端绝缘电阻是否检测合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceFirstItem
        {
            get { return _IsPassInsulationResistanceFirstItem; }
            // Same cascade as IsPassInsulationResistanceItem: only an actual change triggers the
            // recompute.
            set { if (this.SetPropertyValue(ref _IsPassInsulationResistanceFirstItem, value, "IsPassInsulationResistanceFirstItem")) DoIsPassInsulationResistance(); }
        }

        /// <summary>
        /// 输入端绝缘电阻
        /// </summary>
        public double FirstInsulationResistanceValue
        {
            get { return _FirstInsulationResistanceValue; }
            set
            {
                // The threshold matches the other two value setters: below 20 fails, NaN leaves
                // the status as it was.
                if (!double.IsNaN(value))
                    IsPassInsulationResistanceFirstItem = (value < 20) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                this.SetPropertyValue(ref _FirstInsulationResistanceValue, value, "FirstInsulationResistanceValue");
            }
        }

        /// <summary>
        /// 是否检查输出端绝缘电阻
        /// </summary>
        public bool IsCheckInsulationResistanceSecondItem
        {
            get { return _IsCheckInsulationResistanceSecondItem; }
            set
            {
                // Re-evaluates the overall result unconditionally, the same way as the first item
                // flag.
                SetPropertyValue(ref _IsCheckInsulationResistanceSecondItem, value, "IsCheckInsulationResistanceSecondItem");
                DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// 输出端绝缘电阻是否检测合格
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceSecondItem
        {
            get { return _IsPassInsulationResistanceSecondItem; }
            set { if (this.SetPropertyValue(ref _IsPassInsulationResistanceSecondItem, value, "IsPassInsulationResistanceSecondItem")) DoIsPassInsulationResistance(); }
        }

        /// <summary>
        /// 输出端绝缘电阻
        /// </summary>
        public double SecondInsulationResistanceValue
        {
            get { return _SecondInsulationResistanceValue; }
            set
            {
                // Assigning a value through this setter also updates
                // IsPassInsulationResistanceSecondItem, which in turn may change
                // TestItemOfInsulationResistance.
                if (!double.IsNaN(value))
                    IsPassInsulationResistanceSecondItem = (value < 20) ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                this.SetPropertyValue(ref _SecondInsulationResistanceValue, value, "SecondInsulationResistanceValue");
            }
        }
        #endregion
        #region 数据操作
        /// <summary>
        /// 将其它检测项的数据导入
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // Importing happens only in JJG mode. A null source or one of another type is ignored.
            if (!IsJJGMode)
                return;
            if (testdata != null)
            {
                Pro_JJF1664_2017_TestData fortestdata = testdata as Pro_JJF1664_2017_TestData;
                if (fortestdata != null)
                {
                    // Values go through the setters, so the pass statuses and the overall
                    // insulation result are recomputed from the imported numbers. The first and
                    // second values are copied only when this instance checks that item.
                    InsulationResistanceValue = fortestdata.InsulationResistanceValue;
                    if (IsCheckInsulationResistanceFirstItem)
                        FirstInsulationResistanceValue = fortestdata.FirstInsulationResistanceValue;
                    if (IsCheckInsulationResistanceSecondItem)
                        SecondInsulationResistanceValue = fortestdata.SecondInsulationResistanceValue;
                    // Reading the source's TestItemOfInsulationResistanceWithCode creates it there
                    // if it did not exist yet.
                    TestItemOfInsulationResistanceWithCode.Note = fortestdata.TestItemOfInsulationResistanceWithCode.Note;
                }
            }
        }
        /// <summary>
        /// [初始化] 初始化
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null)
                return;
            // Setup applies only to display profiles; any other profile leaves the data untouched.
            if (Profile is Pro_Display_CalibrationProfile)
            {
                // Clear resets the result fields first, so ToleranceOfReading is NaN until
                // CalculateTolerance succeeds.
                Clear();
                Pro_TemperatureDisplayGaugeInfo uutInfo = this.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
                if (uutInfo != null)
                {
                    // The instrument's resolution decides how many decimals AssignmentData and the
                    // error strings keep for instrument readings.
                    UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                }
                // Reference readings are rounded to 3 decimals in AssignmentData.
                ReferenceDecimalDigits = 3;
                InitilizeProfile();
                // This must follow InitilizeProfile, because that call fills SetPointDatasToCal
                // through DatasConvert and the grouping returns early when the list is empty.
                InitilizeGroupedTestDataList();
                try
                {
                    // Any exception from the tolerance calculation is discarded, leaving
                    // ToleranceOfReading at the NaN set by Clear.
                    CalculateTolerance();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 初始化校准检测项
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // The override treats the data as existing, so a hysteresis or insulation result
            // already recorded as Pass or UnPass is kept.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化校准检测项
        /// </summary>
        /// <param name="isNew">是否新建测试数据</param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Outside JJG mode both reading and hysteresis are forced to InCalibration and
            // checked; calItemsSetting is not read.
            if (!IsJJGMode)
            {
                //非JJG规程
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                IsCheckReadingError = true;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                IsCheckHysteresisError = true;
            }
            else
            {
                //JJG规程
                CalibrationItem item = null;
                // Reading error is checked in every mode. In JJG mode calItemsSetting must be
                // non-null, because LINQ Where throws on a null source.
                TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                IsCheckReadingError = true;
                // The first setting with this code is used. If none exists, the hysteresis flag
                // and status keep their current values.
                item = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        IsCheckHysteresisError = true;
                        // An existing Pass or UnPass survives reopening. Any other status (for
                        // example InCalibration), or any status when isNew is true, is reset to
                        // Pass.
                        if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                        {
                            TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                        }
                    }
                    else
                    {
                        IsCheckHysteresisError = false;
                        // When the setting is not InCalibration, its status id is copied into the
                        // item. NotCalibration then excludes the item from the checks and from
                        // IsPass.
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
                item = calItemsSetting.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
                if (item != null)
                {
                    if (item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        IsCheckInsulationResistance = true;
                        if (isNew || (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                        {
                            // This setter can run DoIsPassInsulationResistance, which may set the
                            // overall status to UnPass from the sub-items. The next line therefore
                            // has to come after it to leave Pass in place.
                            IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                            TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                        }
                    }
                    else
                    {
                        IsCheckInsulationResistance = false;
                        // The status is parsed from the selected id, just as for hysteresis.
                        TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                    }
                }
            }
        }

        /// <summary>
        /// 根据SetPointDatasToCal，初始化GroupedTestDataList
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            // Leaves any earlier view in place when there is nothing to group.
            if (SetPointDatasToCal == null || SetPointDatasToCal.Count == 0)
                return;

            // The view groups the channel-major list by each entry's ChannelNumber property.
            GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(SetPointDatasToCal, "ChannelNumber");
        }
        #endregion
        /// <summary>
        /// [数据转换] 将界面上的字符串数据转化成double格式的数值
        /// </summary>
        public override void AssignmentData()
        {
            // Every entered string is parsed independently. Text that double.TryParse rejects (for
            // example an empty box or "abc") becomes NaN rather than throwing.
            if (SetPointDatas == null)
                return;
            double valueTemp = 0.0;
            foreach (Pro_Display_SetPointData item in SetPointDatas)
            {
                foreach (Pro_Display_ChannelData channelData in item.ChannelDataList)
                {
                    foreach (Pro_Display_SingleCyclePointData item2 in channelData.SetPointDataList)
                    {
                        // Instrument readings are rounded with RoundDouble45 to UUTDecimalDigits;
                        // the reference values below use ReferenceDecimalDigits instead.
                        if (double.TryParse(item2.AscUUTValueStr, out valueTemp))
                            item2.AscUUTValue = valueTemp.RoundDouble45(UUTDecimalDigits);
                        else
                            item2.AscUUTValue = double.NaN;
                        if (double.TryParse(item2.DescUUTValueStr, out valueTemp))
                            item2.DescUUTValue = valueTemp.RoundDouble45(UUTDecimalDigits);
                        else
                            item2.DescUUTValue = double.NaN;
                        if (double.TryParse(item2.AscRefEMFZeroDeviationValueStr, out valueTemp))
                            item2.AscRefEMFZeroDeviationValue = valueTemp.RoundDouble45(ReferenceDecimalDigits);
                        else
                            item2.AscRefEMFZeroDeviationValue = double.NaN;
                        if (double.TryParse(item2.DescRefEMFZeroDeviationValueStr, out valueTemp))
                            item2.DescRefEMFZeroDeviationValue = valueTemp.RoundDouble45(ReferenceDecimalDigits);
                        else
                            item2.DescRefEMFZeroDeviationValue = double.NaN;
                        // The ascending stroke carries the positive deviation and the descending
                        // stroke the negative one; the zero deviation exists for both strokes.
                        if (double.TryParse(item2.AscRefEMFPositiveDeviationValueStr, out valueTemp))
                            item2.AscRefEMFPositiveDeviationValue = valueTemp.RoundDouble45(ReferenceDecimalDigits);
                        else
                            item2.AscRefEMFPositiveDeviationValue = double.NaN;
                        if (double.TryParse(item2.DescRefEMFNegativeDeviationValueStr, out valueTemp))
                            item2.DescRefEMFNegativeDeviationValue = valueTemp.RoundDouble45(ReferenceDecimalDigits);
                        else
                            item2.DescRefEMFNegativeDeviationValue = double.NaN;
                    }
                }
            }
            // Rebuilds the display lists only when they are missing, such as after
            // deserialization, because they are not serialized.
            if (SetPointDatasToLCV == null)
            {
                DatasConvert();
            }
        }

        /// <summary>
        /// [清空] 清空数据
        /// </summary>
        public override void Clear()
        {
            // Only summary results are reset; point data and entered strings remain.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            MaxReadingError = ToleranceOfReading = double.NaN;
        }

        /// <summary>
        /// [数据映射] 映射数据，即给每个测试数据点指定“我这一片数据”是属于这个测试数据所有
        /// </summary>
        public override void DataMapping()
        {
            // Sets the back-reference to this object at all three levels: set point, channel and
            // single-cycle point. This is needed after SetPointDatas has been loaded or replaced.
            if (SetPointDatas != null)
            {
                foreach (Pro_Display_SetPointData item in SetPointDatas)
                {
                    item.TestData = this;
                    foreach (Pro_Display_ChannelData channelData in item.ChannelDataList)
                    {
                        channelData.TestData = this;
                        foreach (Pro_Display_SingleCyclePointData singlepoint in channelData.SetPointDataList)
                        {
                            singlepoint.TestData = this;
                        }
                    }
                }
                // DatasConvert needs SetPointDatas to be filled, which this branch guarantees.
                if (SetPointDatasToLCV == null)
                {
                    DatasConvert();
                }
            }
        }

        /// <summary>
        /// [初始化Profile信息] 初始化Profile信息
        /// </summary>
        /// <param name="isInitilizeRefValue">是否需要初始化速比和升降量程用来计算的参考参数</param>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // The list is built separately and then wrapped, so SetPointDatas is replaced once
            // instead of being changed item by item. A non-display profile or null Points leaves
            // the existing data untouched.
            ObservableCollection<ProMultichannel_SetPointData_Base> tempPoints = new ObservableCollection<ProMultichannel_SetPointData_Base>();
            Pro_Display_CalibrationProfile pro = this.Profile as Pro_Display_CalibrationProfile;
            if (pro != null && pro.Points != null)
            {
                //制作需要测试数据的SetPointData
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    Pro_Display_SetPointData item = new Pro_Display_SetPointData(this, Profile.Points[i])
                    {
                        //进度序列计算
                        SequenceNumber = i + 1
                    };
                    // Each point's own InitilizeProfile receives the same flag that was passed in
                    // here.
                    item.InitilizeProfile(isInitilizeRefValue);
                    tempPoints.Add(item);
                }
                SetPointDatas = new ObservableCollection<ProMultichannel_SetPointData_Base>(tempPoints);
                // The profile rounds the calibration points of the new set-point objects.
                Profile.RoundSetPoint(SetPointDatas.Select(t => t.CalibrationPoint));

                Cal2.Core.Services.SequencingService.SetCollectionSequence<ProMultichannel_SetPointData_Base>(SetPointDatas);
                // Both display lists are rebuilt from the new set points, so any list built from
                // older data becomes stale.
                DatasConvert();
            }
        }

        /// <summary>
        /// Requires Profile to be a Pro_Display_CalibrationProfile, at least Profile.Points.Count
        /// items in SetPointDatas, and at least ChannelsCount channels per item; otherwise an index
        /// or null access throws. For two points P1, P2 with channels C1, C2, SetPointDatasToLCV
        /// becomes P1C1, P1C2, P2C1, P2C2 and SetPointDatasToCal becomes C1P1, C1P2, C2P1, C2P2.
        /// Existing lists are cleared in place, so bound views keep the same collection instance.
        /// </summary>
        public void DatasConvert()
        {
            //按照标准分组
            if (SetPointDatasToLCV == null)
                SetPointDatasToLCV = new ObservableCollection<Pro_Display_ChannelData>();
            else
                SetPointDatasToLCV.Clear();
            for (int i = 0; i < Profile.Points.Count; i++)
            {
                ProMultichannel_SetPointData_Base tempData = SetPointDatas[i];
                for (int j = 0; j < tempData.ChannelDataList.Count; j++)
                {
                    // Both lists hold the same channel objects, not copies. An entry that is not a
                    // Pro_Display_ChannelData is added as null.
                    Pro_Display_ChannelData temp = tempData.ChannelDataList[j] as Pro_Display_ChannelData;
                    SetPointDatasToLCV.Add(temp);
                }
            }
            //按照通道分组
            if (SetPointDatasToCal == null)
                SetPointDatasToCal = new ObservableCollection<Pro_Display_ChannelData>();
            else
                SetPointDatasToCal.Clear();
            for (int i = 0; i < (Profile as Pro_Display_CalibrationProfile).ChannelsCount; i++)
            {
                for (int j = 0; j < Profile.Points.Count; j++)
                {
                    ProMultichannel_SetPointData_Base tempData = SetPointDatas[j];
                    Pro_Display_ChannelData temp = tempData.ChannelDataList[i] as Pro_Display_ChannelData;
                    SetPointDatasToCal.Add(temp);
                }
            }
        }
        /// <summary>
        /// [数据检查] 数据有效性检查
        /// </summary>
        public override bool IsValidData()
        {
            // Null or empty data is invalid, and the first point that fails its own check stops
            // the loop.
            if (SetPointDatas == null || SetPointDatas.Count == 0)
                return false;
            foreach (var item in SetPointDatas)
            {
                if (!item.ValidData())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// [数据检查] 对修改的单个校准点的数据进行检查
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            bool result = false;
            // Expects a Pro_Display_SetPointData; any other type gives null here and the ValidData
            // call throws.
            Pro_Display_SetPointData item = spData as Pro_Display_SetPointData;
            if (item.ValidData())
                result = true;
            return result;
        }
        /// <summary>
        /// The tolerance is a percentage of the input span. For example, FullScaleAccuracy 0.5 with
        /// LRV 0 and URV 1300 gives 0.5 × 1300 × 0.01 = 6.5. For a FixedValue accuracy the
        /// tolerance is |FullScaleAccuracy| directly, so 2 stays 2. Hysteresis uses the same
        /// tolerance. UUTInfo must be a Pro_TemperatureDisplayGaugeInfo, or the first access
        /// throws.
        /// </summary>
        public void CalculateTolerance()
        {
            Pro_TemperatureDisplayGaugeInfo uutInfo = this.UUTInfo as Pro_TemperatureDisplayGaugeInfo;
            //计算容差
            double tempTolerance = Math.Abs(uutInfo.FullScaleAccuracy * Math.Abs(uutInfo.InputSignalURV - uutInfo.InputSignalLRV) * 0.01);
            if (uutInfo.Accuracy.Type == AccuracyType.FixedValue)
                tempTolerance = Math.Abs(uutInfo.FullScaleAccuracy);
            ToleranceOfReading = tempTolerance;
            ToleranceOfHysteresis = Math.Abs(ToleranceOfReading);
        }
        /// <summary>
        /// [数据计算] 合格性的判定
        /// </summary>
        public override bool Calculate()
        {
            // Invalid data returns false before any result, message or TestResult is touched.
            if (!IsValidData())
                return false;
            StringBuilder builder = new StringBuilder();
            // Tolerance must be computed before the errors, because CalculateError compares
            // against ToleranceOfReading and ToleranceOfHysteresis.
            CalculateTolerance();
            CalculateError();
            //=========================生成不合格信息==================================
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (TestItemOfReadingError == CalibrationRecordTestItemStatus.UnPass)
                {
                    // The localized message is formatted with the tolerance, the maximum error
                    // string and the input signal unit, in that order.
                    builder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"),ToleranceOfReading, MaxReadingErrorStr, (this.UUTInfo as Pro_TemperatureDisplayGaugeInfo).InputSignalUnit.Display));
                }
            }
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.UnPass)
                {
                    builder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT"),ToleranceOfHysteresis, MaxHysteresisErrorStr, (this.UUTInfo as Pro_TemperatureDisplayGaugeInfo).InputSignalUnit.Display));
                }
            }
            if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Besides returning the verdict, DoIsPassInsulationResistance updates
                // TestItemOfInsulationResistance before IsPass reads it.
                if (!DoIsPassInsulationResistance())
                {
                    builder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED"));
                }
            }
            NoPassContent = builder.ToString();
            // Only a Pass overall result makes Calculate return true.
            TestResult = IsPass();
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }
        /// <summary>
        /// Each point calculates its own errors first, then the maxima are taken across points. The
        /// reading error is judged whatever its previous status was.
        /// </summary>
        private void CalculateError()
        {
            List<double> readingErrors;
            foreach (Pro_Display_SetPointData item in SetPointDatas)
            {
                item.Calculate();
            }
            readingErrors = SetPointDatas.Select(t => (t as Pro_Display_SetPointData).ReadingError).ToList();
            // A single NaN point error, for example from an unparsable reading, fails the reading
            // item and sets the string to "NaN".
            if (PressureDataCalculator.ContainNaN(readingErrors))
            {
                MaxReadingError = double.NaN;
                MaxReadingErrorStr = "NaN";
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                IsReadingErrorPass = false;
            }
            else
            {
                MaxReadingError = PressureDataCalculator.GetAbsMaxValue(SetPointDatas.Select(t => (t as Pro_Display_SetPointData).ReadingError).ToList());
                MaxReadingErrorStr = MaxReadingError.Round(UUTDecimalDigits);
                // The comparison uses magnitudes, so a maximum of -0.8 against a tolerance of 0.6
                // gives |−0.8| > 0.6 and UnPass, while 0.6 exactly passes.
                if (Math.Abs(MaxReadingError) <= Math.Abs(ToleranceOfReading))
                {
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                    IsReadingErrorPass = true;
                }
                else
                {
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                    IsReadingErrorPass = false;
                }
            }

            // Hysteresis is skipped when it is NotCalibration.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                //回差
                MaxHysteresisError = SetPointDatas.Select(t => (t as Pro_Display_SetPointData).HysteresisError).Max();
                MaxHysteresisErrorStr = MaxHysteresisError.Round(UUTDecimalDigits);
                // The raw maximum, not its magnitude, is compared with the absolute tolerance.
                if (MaxHysteresisError <= Math.Abs(ToleranceOfHysteresis))
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    IsHysteresisErrorPass = true;
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    IsHysteresisErrorPass = false;
                }
            }
            // Set on every run, whether or not any error was NaN.
            IsAllValueCalculatedValid = true;
        }

        /// <summary>
        /// [数据计算] 数据的合格性计算
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // NotCalibration counts as passing, while InCalibration or UnPass fails. For example,
            // in JJG mode with reading Pass, hysteresis NotCalibration and insulation UnPass, the
            // result is UnPass.
            return TestItemStatusList.All(t => t == CalibrationRecordTestItemStatus.Pass || t == CalibrationRecordTestItemStatus.NotCalibration) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 用仪表的设定点进行数据填充
        /// </summary>
        public override void PaddingTestData()
        {
            // Fills every cycle of every channel with default readings, taken from the rounded set
            // point and the channel's nominal strings.
            if (SetPointDatas == null || SetPointDatas.Count == 0)
                return;
            foreach (Pro_Display_SetPointData item in SetPointDatas)
            {
                foreach (Pro_Display_ChannelData channelData in item.ChannelDataList)
                {
                    string SetPointStr = channelData.SetPoint.Round45(UUTDecimalDigits);
                    string nominalValueStr = channelData.NominalValueStr;
                    string negativeNominalValueStr = channelData.NegativeNominalValueStr;
                    string positiveNominalValueStr = channelData.PositiveNominalValueStr;
                    // A value already entered in the first cycle takes precedence. For example, if
                    // its ascending instrument reading is "25.1", every cycle gets "25.1" on both
                    // strokes instead of the rounded set point.
                    Pro_Display_SingleCyclePointData tempData = channelData.DataCycle1 as Pro_Display_SingleCyclePointData;
                    if (tempData != null)
                    {
                        if (!string.IsNullOrWhiteSpace(tempData.AscUUTValueStr))
                            SetPointStr = tempData.AscUUTValueStr;
                        if (!string.IsNullOrWhiteSpace(tempData.AscRefEMFZeroDeviationValueStr))
                            nominalValueStr = tempData.AscRefEMFZeroDeviationValueStr;
                        if (!string.IsNullOrWhiteSpace(tempData.DescRefEMFNegativeDeviationValueStr))
                            negativeNominalValueStr = tempData.DescRefEMFNegativeDeviationValueStr;
                        if (!string.IsNullOrWhiteSpace(tempData.AscRefEMFPositiveDeviationValueStr))
                            positiveNominalValueStr = tempData.AscRefEMFPositiveDeviationValueStr;
                    }
                    foreach (Pro_Display_SingleCyclePointData singlepoint in channelData.SetPointDataList)
                    {
                        // The writes happen with the collecting flags raised, and the flags are
                        // lowered afterwards, so every cycle ends with them false.
                        singlepoint.IsAscPositiveDeviationCollecting = singlepoint.IsAscCollecting = true;
                        singlepoint.IsDescNegativeDeviationCollecting = singlepoint.IsDescCollecting = true;
                        singlepoint.DescUUTValueStr = singlepoint.AscUUTValueStr = SetPointStr;
                        singlepoint.DescRefEMFZeroDeviationValueStr = singlepoint.AscRefEMFZeroDeviationValueStr = nominalValueStr;
                        // The negative deviation goes only to the descending stroke and the
                        // positive only to the ascending stroke, as in AssignmentData.
                        singlepoint.DescRefEMFNegativeDeviationValueStr = negativeNominalValueStr;
                        singlepoint.AscRefEMFPositiveDeviationValueStr = positiveNominalValueStr;
                        singlepoint.IsAscPositiveDeviationCollecting = singlepoint.IsAscCollecting = false;
                        singlepoint.IsDescNegativeDeviationCollecting = singlepoint.IsDescCollecting = false;
                    }
                }
            }
        }
        /// <summary>
        /// 图表显示的点
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Pro_JJF1664_2017_TestData testData)
        {
            // Always returns a list, never null; it is empty when there is no data.
            ObservableCollection<ChartPoint> chartPointList = new ObservableCollection<ChartPoint>();

            if (testData == null || testData.SetPointDatas == null || testData.SetPointDatas.Count == 0)
                return chartPointList;

            foreach (Pro_Display_SetPointData item in testData.SetPointDatas)
            {
                if (item == null || item.ChannelDataList == null ||
                        item.ChannelDataList.Count == 0)
                    continue;
                // Collects all single-cycle points of every non-empty channel of this set point,
                // so the extremes below are taken across all channels.
                List<Pro_Display_SingleCyclePointData> testPointDatas = item.ChannelDataList.Where(t => t != null && t.SetPointDataList != null && t.SetPointDataList.Count > 0).SelectMany(t => t.SetPointDataList).Cast<Pro_Display_SingleCyclePointData>().Where(t => t != null).ToList();

                //正向误差
                Pro_Display_SingleCyclePointData point = testPointDatas.Where(t => !double.IsNaN(t.AscReadingError)).OrderByDescending(t => Math.Abs(t.AscReadingError)).FirstOrDefault();
                if (point != null)
                {
                    ChartPoint p = new ChartPoint();
                    p.SetPoint = point.SetPoint;
                    p.Error = point.AscReadingError;
                    p.ErrorPercent = point.AscReadingErrorPercent;
                    p.Tolerance = testData.ToleranceOfReading;
                    p.DecimalDigits = testData.UUTDecimalDigits;
                    p.Stroke = Stroke.Up;
                    chartPointList.Add(p);
                }
                //反向误差
                point = testPointDatas.Where(t => !double.IsNaN(t.DescReadingError)).OrderByDescending(t => Math.Abs(t.DescReadingError)).FirstOrDefault();
                if (point != null)
                {
                    ChartPoint p = new ChartPoint();
                    p.SetPoint = point.SetPoint;
                    p.Error = point.DescReadingError;
                    p.ErrorPercent = point.DescReadingErrorPencent;
                    p.Tolerance = testData.ToleranceOfReading;
                    p.DecimalDigits = testData.UUTDecimalDigits;
                    p.Stroke = Stroke.Down;
                    chartPointList.Add(p);
                }
            }
            return chartPointList;
        }
        /// <summary>
        /// This type has no per-point tolerance, so NaN is returned.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }
        /// <summary>
        /// Single-point calculation always reports success without doing anything.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }
        /// <summary>
        /// 结果中保留的小数位数
        /// </summary>
        public int GetDecimalDigitsByLengthAndRange()
        {
            // Always returns 2.
            return 2;
        }
    }
}
