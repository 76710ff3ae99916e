using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItemData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 压力扫描阀校准测试数据
    /// </summary>
    [System.Serializable]
    public class JJF329_2022_TestData : TestDataBase
    {
        /// <summary>
        /// Parameterless construction reads UUTInfo as set up by the base constructor; if it is not
        /// a PressureScannerInfo the cast yields null and the next line throws.
        /// </summary>
        public JJF329_2022_TestData()
            : base()
        {
            PressureScannerInfo temp = this.UUTInfo as PressureScannerInfo;
            IsMultiGroup = temp.PressureScannerExtendInfo.IsMultiGroup;
            TestDataGroup = new ObservableCollection<JJF329_2022_Inner_TestData>();
            // In multi-group mode no groups are created here, so TestDataGroup stays empty until a
            // profile-based rebuild or deserialization fills it; only single-group mode gets one
            // default inner group.
            if (IsMultiGroup)
            {

            }
            else
            {
                TestDataGroup.Add(new JJF329_2022_Inner_TestData());
            }
            // Initialize runs after the groups exist so each inner group is initialized too.
            Initialize();
        }
        /// <summary>
        /// Builds one inner group per measuring range in multi-group mode, or exactly one group
        /// covering the whole scanner range otherwise.
        /// </summary>
        public JJF329_2022_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            PressureScannerInfo temp = this.UUTInfo as PressureScannerInfo;
            IsMultiGroup = temp.PressureScannerExtendInfo.IsMultiGroup;
            TestDataGroup = new ObservableCollection<JJF329_2022_Inner_TestData>();
            if (IsMultiGroup)
            {
                PressureScannerCalibrationProfile profile1 = profile as PressureScannerCalibrationProfile;
                if (profile1 != null && profile1.SubRangeProfiles != null)
                {
                    // SubRangeProfiles and ChannelGroups are paired by index, so ChannelGroups
                    // must hold at least as many entries as SubRangeProfiles or indexing throws. A
                    // null or non-scanner profile leaves the collection empty.
                    for (int i = 0; i < profile1.SubRangeProfiles.Count; i++)
                    {
                        CalibrationProfileBase tempProfile = profile1.SubRangeProfiles[i];
                        PressureScannerChannelGroup channelGroup = temp.PressureScannerExtendInfo.ChannelGroups[i];
                        TestDataGroup.Add(new JJF329_2022_Inner_TestData(uutInfo, tempProfile, accuracy, channelGroup));
                    }
                }
            }
            else
            {
                // In single-group mode a channel group is synthesized from the scanner's overall
                // range, accuracy, resolution and sensor type, so the inner group sees the same
                // shape of data as in multi-group mode.
                PressureScannerChannelGroup channelGroup = new PressureScannerChannelGroup()
                {
                    Channels = temp.PressureScannerExtendInfo.Channels,
                    InputSignalLRV = temp.Range.Down.P,
                    InputSignalURV = temp.Range.Up.P,
                    InputSignalUnitObject = temp.Range.Unit,
                    ToleranceLevelSelectedItem = temp.Accuracy.FSPercent,
                    UUTResolution = temp.Resolution,
                    PressureSensorType = temp.SensorType
                };
                TestDataGroup.Add(new JJF329_2022_Inner_TestData(uutInfo, profile, accuracy, channelGroup));
            }
            Initialize();

        }
        /// <summary>
        /// Re-read from UUTInfo in Initialize and both InitilizeProfile overloads, so it follows
        /// the device setting rather than the value stored here.
        /// </summary>
        bool _IsMultiGroup = false;
        /// <summary>
        /// 是否具备多量程组
        /// </summary>
        public bool IsMultiGroup
        {
            get { return _IsMultiGroup; }
            set
            {
                SetPropertyValue(ref _IsMultiGroup, value, () => IsMultiGroup);
            }
        }
        ObservableCollection<JJF329_2022_Inner_TestData> _TestDataGroup = new ObservableCollection<JJF329_2022_Inner_TestData>();
        /// <summary>
        /// 测试数据分组
        /// </summary>
        public ObservableCollection<JJF329_2022_Inner_TestData> TestDataGroup
        {
            get { return _TestDataGroup; }
            set
            {
                SetPropertyValue(ref _TestDataGroup, value, () => TestDataGroup);
            }
        }
        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            PressureScannerInfo temp = this.UUTInfo as PressureScannerInfo;
            IsMultiGroup = temp.PressureScannerExtendInfo.IsMultiGroup;
            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    data.Initialize();
                }
            }
        }
        /// <summary>
        /// 初始化校准方案
        /// </summary>
        public override void InitilizeProfile()
        {
            PressureScannerInfo temp = this.UUTInfo as PressureScannerInfo;
            if (temp != null)
            {
                IsMultiGroup = temp.PressureScannerExtendInfo.IsMultiGroup;
                if (IsMultiGroup)
                {
                    PressureScannerCalibrationProfile profile1 = Profile as PressureScannerCalibrationProfile;
                    if (profile1 != null && profile1.SubRangeProfiles != null)
                    {
                        for (int i = 0; i < profile1.SubRangeProfiles.Count; i++)
                        {
                            CalibrationProfileBase tempProfile = profile1.SubRangeProfiles[i];
                            PressureScannerChannelGroup channelGroup = temp.PressureScannerExtendInfo.ChannelGroups[i];
                            // The null-conditional comparison is false when TestDataGroup is null,
                            // so a missing collection is skipped without an exception.
                            if (TestDataGroup?.Count > i)
                            {
                                TestDataGroup[i].Profile = tempProfile;
                                TestDataGroup[i].ChannelGroupInfo = channelGroup;
                                TestDataGroup[i].InitilizeProfile();
                            }
                        }
                    }
                }
                else
                {
                    // A fresh channel group is built on every call, so range or accuracy edits
                    // made on UUTInfo since construction reach group 0.
                    PressureScannerChannelGroup channelGroup = new PressureScannerChannelGroup()
                    {
                        Channels = temp.PressureScannerExtendInfo.Channels,
                        InputSignalLRV = temp.Range.Down.P,
                        InputSignalURV = temp.Range.Up.P,
                        InputSignalUnitObject = temp.Range.Unit,
                        ToleranceLevelSelectedItem = temp.Accuracy.FSPercent,
                        UUTResolution = temp.Resolution,
                        PressureSensorType = temp.SensorType
                    };
                    if (TestDataGroup?.Count > 0)
                    {
                        TestDataGroup[0].Profile = Profile;
                        TestDataGroup[0].ChannelGroupInfo = channelGroup;
                        TestDataGroup[0].InitilizeProfile();
                    }
                }
            }
        }
        /// <summary>
        /// 初始化校准方案
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            PressureScannerInfo temp = this.UUTInfo as PressureScannerInfo;
            if (temp != null)
            {
                IsMultiGroup = temp.PressureScannerExtendInfo.IsMultiGroup;
                if (IsMultiGroup)
                {
                    PressureScannerCalibrationProfile profile1 = Profile as PressureScannerCalibrationProfile;
                    if (profile1 != null && profile1.SubRangeProfiles != null)
                    {
                        for (int i = 0; i < profile1.SubRangeProfiles.Count; i++)
                        {
                            CalibrationProfileBase tempProfile = profile1.SubRangeProfiles[i];
                            PressureScannerChannelGroup channelGroup = temp.PressureScannerExtendInfo.ChannelGroups[i];
                            if (TestDataGroup?.Count > i)
                            {
                                TestDataGroup[i].Profile = tempProfile;
                                TestDataGroup[i].ChannelGroupInfo = channelGroup;
                                TestDataGroup[i].InitilizeProfile(isInitilizeRefValue);
                            }
                        }
                    }
                }
                else
                {
                    PressureScannerChannelGroup channelGroup = new PressureScannerChannelGroup()
                    {
                        Channels = temp.PressureScannerExtendInfo.Channels,
                        InputSignalLRV = temp.Range.Down.P,
                        InputSignalURV = temp.Range.Up.P,
                        InputSignalUnitObject = temp.Range.Unit,
                        ToleranceLevelSelectedItem = temp.Accuracy.FSPercent,
                        UUTResolution = temp.Resolution,
                        PressureSensorType = temp.SensorType

                    };

                    if (TestDataGroup?.Count > 0)
                    {
                        TestDataGroup[0].Profile = Profile;
                        TestDataGroup[0].ChannelGroupInfo = channelGroup;
                        TestDataGroup[0].InitilizeProfile(isInitilizeRefValue);
                    }
                }
            }
        }
        /// <summary>
        /// 判别数据是否合格
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            StringBuilder message = new StringBuilder();
            List<bool> results = new List<bool>();

            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    bool _result = data.Calculate();
                    if (!_result)
                    {
                        // In multi-group mode each failing group's text is headed by its range
                        // label and a full-width colon, so the reader can tell which range failed.
                        // A single group needs no heading.
                        if (IsMultiGroup)
                        {
                            message.AppendLine(data.ChannelGroupInfo.RangeText + "：");
                        }
                        message.AppendLine(data.NoPassContent);
                    }
                    results.Add(_result);
                }
            }
            bool result = results.All(res => res);

            // NoPassContent is replaced on every run, so it holds only failures from the latest
            // calculation and is empty when all groups pass.
            NoPassContent = message.ToString();
            if (result == true)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return result;
        }
        /// <summary>
        /// 计算单点数据
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            List<bool> results = new List<bool>();

            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    bool _result = data.CalculateSingleSetPoint(spData);
                    results.Add(_result);
                }
            }
            bool result = results.All(res => res);

            return result;
        }
        /// <summary>
        /// 清除数据
        /// </summary>
        public override void Clear()
        {
            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    data.Clear();
                }
            }
        }
        /// <summary>
        /// 数据映射
        /// </summary>
        public override void DataMapping()
        {
            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    data.DataMapping();
                }
            }

        }

        /// <summary>
        /// Returns the text built by the last Calculate, not a fresh evaluation.
        /// </summary>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    data.InitialSingleSetPoint(spData);
                }
            }
        }

        /// <summary>
        /// Also stores the combined status in TestResult. Any group status other than Pass, not
        /// only UnPass, makes the whole item UnPass; with no groups the result is Pass.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            List<CalibrationRecordTestItemStatus> _result = new List<CalibrationRecordTestItemStatus>();

            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    CalibrationRecordTestItemStatus result1 = data.IsPass();
                    _result.Add(result1);
                }
            }
            TestResult = _result.All(res => res == CalibrationRecordTestItemStatus.Pass) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            return TestResult;
        }

        /// <summary>
        /// All groups are checked even after one fails; with no groups the data counts as valid.
        /// </summary>
        public override bool IsValidData()
        {
            List<bool> results = new List<bool>();

            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    bool _result = data.IsValidData();
                    results.Add(_result);
                }
            }
            bool result = results.All(res => res);

            return result;
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            List<bool> results = new List<bool>();
            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    bool _result = data.ValidSingleSetPoint(spData);
                    results.Add(_result);
                }
            }
            bool result = results.All(res => res);
            return result;
        }
        /// <summary>
        /// 为各组测试数据赋值
        /// </summary>
        public override void AssignmentData()
        {
            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    data.AssignmentData();
                }
            }
        }
        /// <summary>
        /// 初始化校准项
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItems(false, calItemsSetting);
        }
        /// <summary>
        /// 初始化校准项
        /// </summary>
        /// <param name="isNew"></param>
        /// <param name="calItemsSetting"></param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    data.InitialCalibrationItems(isNew, calItemsSetting);
                }
            }
        }
        /// <summary>
        /// 应用数值符号设置
        /// </summary>
        public void ApplyNumericalSymbolSettings()
        {
            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    data.ApplyNumericalSymbolSettings();
                }
            }
        }
        /// <summary>
        /// 设置计算方法
        /// </summary>
        /// <param name="method"></param>
        public void SetCalculationMethod(CalculationMethod method)
        {
            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    data.CalculationMethod = method;
                }
            }
        }
        /// <summary>
        /// 检定单数据转换
        /// </summary>
        public bool TestDataConverter()
        {
            List<bool> results = new List<bool>();

            if (TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData data in TestDataGroup)
                {
                    bool _result = data.TestDataConverter();
                    results.Add(_result);
                }
            }
            bool result = results.All(res => res);

            return result;
        }
    }
}
