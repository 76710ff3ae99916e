using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Data;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Evaluations;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData
{
    [Serializable]
    public class ISO17025_IPConverter_TestData : TestDataBase
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public ISO17025_IPConverter_TestData()
        {
            Initialize();
        }
        /// <summary>
        /// Constructor 
        /// </summary>
        public ISO17025_IPConverter_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                {
                  TestItemOfReadingError,
                  TestItemOfHysteresisError
                };
            }
        }

        public void InitialCalibrationItemsByProfile()
        {
            IsCheckReadingError = true;
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            if (Profile != null && Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                // 单向检定不检迟滞误差
                IsCheckHysteresisError = false;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                IsCheckHysteresisError = true;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
            }
        }
        public override void InitialCalibrationItems(System.Collections.ObjectModel.ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItemsByProfile();
            // 检定终止风格就不用判断了，肯定有两个测试项

            CalibrationItem iHItem = null;
            iHItem =
            calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();

            if (iHItem != null && IsCheckHysteresisError)
            {
                if (iHItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    // An item that is selected for testing but has no result yet is shown as Pass
                    // until Calculate sets its real result.
                    if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass &&
                      TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)
                    {
                        // 如果没有测试结果的话，强制成合格状态
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false;
                    // An item that is not selected takes the status chosen in the setting
                    // directly.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(iHItem.SelectedStatus.StatusID);
                }
            }
            else
            {
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
            }

            // This is set after the hysteresis setup. The setter forces hysteresis to
            // NotCalibration only when reading is NotCalibration, so setting InCalibration here
            // leaves hysteresis alone.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsCheckReadingError = true;
        }
        /// <summary>
        /// Reading error结果信息
        /// </summary>
        public string ReadingErrorResultMessage { get; set; }
        /// <summary>
        /// Hysteresis error结果信息
        /// </summary>
        public string HysteresisErrorResultMessage { get; set; }
        /// <summary>
        /// 检定示值误差
        /// </summary>
        private bool _IsCheckReadingError = false;
        public bool IsCheckReadingError
        {
            get { return _IsCheckReadingError; }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckReadingError, value, "IsCheckReadingError");
            }
        }
        /// <summary>
        /// 检定迟滞误差
        /// </summary>
        private bool _IsCheckHysteresisError = false;
        public bool IsCheckHysteresisError
        {
            get { return _IsCheckHysteresisError; }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckHysteresisError, value, "IsCheckHysteresisError");
            }
        }

        /// <summary>
        /// 是否显示迟滞
        /// </summary>
        private bool _IsShowHysteresis = true;
        public bool IsShowHysteresis
        {
            get { return _IsShowHysteresis; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowHysteresis, value, "IsShowHysteresis");
            }
        }

        /// <summary>
        /// 示值误差测试项
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set
            {
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true))
                {
                    // If reading error is not tested, hysteresis cannot be tested either, because
                    // it uses the same points.
                    if (_TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        // 如果5个检定点一个都没测，把这个试验项业置为"/"
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                    }
                }
            }
        }
        /// <summary>
        /// 迟滞测试项
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        /// <summary>
        /// 转换器线性度检定数据
        /// </summary>
        private ObservableCollection<RoundTripIPConvertersSetPointData> _PressureData;
        public ObservableCollection<RoundTripIPConvertersSetPointData> PressureData
        {
            get { return _PressureData; }
            set
            {
                SetPropertyValue<ObservableCollection<RoundTripIPConvertersSetPointData>>(ref _PressureData, value, "PressureData");
            }
        }


        /// <summary>
        /// 分组数据表
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue<ListCollectionView>(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }
        /// <summary>
        /// 最终结果
        /// </summary>
        private ObservableCollection<SetPointFinalResult> _PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();
        public ObservableCollection<SetPointFinalResult> PressureDataFinalResult
        {
            get { return _PressureDataFinalResult; }
            set
            {
                _PressureDataFinalResult = value;
            }
        }

        /// <summary>
        /// 系统中各个检定点的实际值计算的最大误差
        /// </summary>
        private double _MaxReadingError = double.NaN;
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxReadingErrorStr = "/";
                    MaxReadingErrorPercentStr = "/";
                }
                else
                {
                    IPConvertersInfo info = this.UUTInfo as IPConvertersInfo;
                    this.MaxReadingErrorStr = GetBindingValueWithPlusSign(value, this.UUTDecimalDigits, info.GetOutputSignalUnit());
                    // The percent is of the output span. For example, 0.2 on a 20–100 span gives
                    // 0.2 / 80 × 100 = 0.25%.
                    this.MaxReadingErrorPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(info.OutputSignal.Up.P - info.OutputSignal.Down.P) * 100, 2, "%");
                }
                SetPropertyValue<double>(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue<string>(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr"); }
        }

        private string _MaxReadingErrorPercentStr;
        public string MaxReadingErrorPercentStr
        {
            get { return _MaxReadingErrorPercentStr; }
            set { SetPropertyValue<string>(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr"); }
        }

        /// <summary>
        /// 系统中各个检定点的实际值计算的最大误差
        /// </summary>
        private double _MaxHysteresisError = double.NaN;
        public double MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                {
                    MaxHysteresisErrorStr = "/";
                    MaxHysteresisErrorPercentStr = "/";
                }
                else
                {
                    IPConvertersInfo info = this.UUTInfo as IPConvertersInfo;
                    MaxHysteresisErrorStr = DecimalDigitsRound.GetBindingValue(value, this.UUTDecimalDigits, info.GetOutputSignalUnit());
                    MaxHysteresisErrorPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(info.OutputSignal.Up.P - info.OutputSignal.Down.P) * 100, 2, "%");
                }
                SetPropertyValue<double>(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        private string _MaxHysteresisErrorStr;
        public string MaxHysteresisErrorStr
        {
            get { return _MaxHysteresisErrorStr; }
            set { SetPropertyValue<string>(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr"); }
        }

        private string _MaxHysteresisErrorPercentStr;
        public string MaxHysteresisErrorPercentStr
        {
            get { return _MaxHysteresisErrorPercentStr; }
            set { SetPropertyValue<string>(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr"); }
        }



        /// <summary>
        /// 转换器示值误差检定的误差允许范围
        /// </summary>
        private double _ToleranceOfReading;
        public double ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfReadingStr = "/";
                    ToleranceOfReadingPercentStr = "/";
                }
                else
                {
                    IPConvertersInfo info = this.UUTInfo as IPConvertersInfo;
                    // Casting to decimal before ToString shows the tolerance without binary float
                    // noise.
                    ToleranceOfReadingStr = string.Format("±{0}{1}", ((decimal)value).ToString(), info.GetOutputSignalUnit());
                    ToleranceOfReadingPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(info.OutputSignal.Up.P - info.OutputSignal.Down.P) * 100, 2, "%");
                }
                SetPropertyValue<double>(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        private string _ToleranceOfReadingStr;
        public string ToleranceOfReadingStr
        {
            get { return _ToleranceOfReadingStr; }
            set { SetPropertyValue<string>(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr"); }
        }

        private string _ToleranceOfReadingPercentStr;
        public string ToleranceOfReadingPercentStr
        {
            get { return _ToleranceOfReadingPercentStr; }
            set { SetPropertyValue<string>(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr"); }
        }

        /// <summary>
        /// 转换器迟滞检定的误差允许范围
        /// </summary>
        private double _ToleranceOfHysteresisError;
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set
            {
                if (double.IsNaN(value))
                {
                    ToleranceOfHysteresisErrorStr = "/";
                    ToleranceOfHysteresisPercentStr = "/";
                }
                else
                {
                    IPConvertersInfo info = this.UUTInfo as IPConvertersInfo;
                    ToleranceOfHysteresisErrorStr = string.Format("{0}{1}", ((decimal)value).ToString(), info.GetOutputSignalUnit());
                    ToleranceOfHysteresisPercentStr = DecimalDigitsRound.GetBindingValue(value / Math.Abs(info.OutputSignal.Up.P - info.OutputSignal.Down.P) * 100, 2, "%");
                }
                SetPropertyValue<double>(ref _ToleranceOfHysteresisError, value, "ToleranceOfHysteresisError");
            }
        }
        private string _ToleranceOfHysteresisErrorStr;
        public string ToleranceOfHysteresisErrorStr
        {
            get { return _ToleranceOfHysteresisErrorStr; }
            set { SetPropertyValue<string>(ref _ToleranceOfHysteresisErrorStr, value, "ToleranceOfHysteresisErrorStr"); }
        }
        private string _ToleranceOfHysteresisPercentStr;
        public string ToleranceOfHysteresisPercentStr
        {
            get { return _ToleranceOfHysteresisPercentStr; }
            set { SetPropertyValue<string>(ref _ToleranceOfHysteresisPercentStr, value, "ToleranceOfHysteresisPercentStr"); }
        }

        /// <summary>
        /// 计算偏差和误差范围
        /// </summary>
        public void CalculateToleranceOfPressureData()
        {
            IPConvertersInfo info = this.UUTInfo as IPConvertersInfo;

            // A tolerance of NaN makes its display strings "/". Any comparison against NaN is
            // false, so a point whose item is not tested never passes on that item.
            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.Unknown &&
              this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // The reading tolerance is span × FS% / 100. For example, a 20–100 kPa output at
                // 0.5% gives 80 × 0.005 = 0.4.
                ToleranceOfReading = (info.OutputSignal.Up.P - info.OutputSignal.Down.P) * info.Accuracy.FSPercent * 0.01;
            }
            else
            {
                ToleranceOfReading = double.NaN;
            }

            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Unknown &&
              this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                double fullRange = info.OutputSignal.Up.P - info.OutputSignal.Down.P;
                double fSPercent = info.Accuracy.FSPercent;
                IPConvertersAccuracyGradesSetting ipAGrade = this.AccuracyGrades as IPConvertersAccuracyGradesSetting;
                // The hysteresis tolerance comes from the accuracy grade for this FS% and is
                // scaled by the span. It is rounded to 8 places and made positive, because a
                // reversed span would give a negative value.
                ToleranceOfHysteresisError = Math.Abs(Math.Round(ipAGrade.GetAccuracyToleranceOfHysteresis(fSPercent) * fullRange * 0.01, 8));
            }
            else
            {
                ToleranceOfHysteresisError = double.NaN;
            }
        }

        public bool IsValidPressureData()
        {
            return this.PressureData.All(spData => { return ValidSingleSetPoint(spData); });
        }



        public override void Initialize()
        {
            // Clear runs before the UUTInfo check, so results are reset even when there is no UUT.
            Clear();

            if (this.UUTInfo == null)
                return;

            IPConvertersInfo cInfo = this.UUTInfo as IPConvertersInfo;

            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(cInfo.Resolution);
            // The reference gets one more decimal than the UUT. For example, a resolution of 0.01
            // gives 2 UUT digits and 3 reference digits.
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
            InitilizeProfile();
            InitilizeGroupedTestDataList();
        }
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            InitialCalibrationItemsByProfile();

            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            PressureData = new ObservableCollection<RoundTripIPConvertersSetPointData>();
            if (Profile != null && Profile.Points != null)
            {
                // One data row is built per profile point in each cycle. Rows repeat
                // SequenceNumber 1..N in every cycle, and CycleIndex tells the cycles apart.
                for (int c = 0; c < Profile.Cycles; c++)
                {
                    for (int i = 0; i < Profile.Points.Count; i++)
                    {
                        RoundTripIPConvertersSetPointData pt = new RoundTripIPConvertersSetPointData();
                        pt.TestData = this;
                        pt.CalibrationPoint = new CalibrationPointInfo(Profile.Points[i].SetPoint);
                        if (isInitilizeRefValue)
                        {
                            pt.AscRefValue = Profile.Points[i].SetPoint;
                            // One-way profiles have no down stroke, so the down reference stays
                            // NaN. ValidSingleSetPoint then skips down values because hysteresis
                            // is not tested.
                            if (Profile != null && Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                            { pt.DescRefValue = double.NaN; }
                            else { pt.DescRefValue = Profile.Points[i].SetPoint; }
                        }
                        pt.NominalValue = (this.UUTInfo as IPConvertersInfo).EMFToPressure(Profile.Points[i].SetPoint);
                        pt.CalibrationPoint.SequenceNumber = i + 1;
                        pt.SequenceNumber = i + 1;
                        pt.CycleIndex = c;
                        PressureData.Add(pt);
                    }
                }
                // The rounding happens only after all rows are added, so it covers every point at
                // once.
                Profile.RoundSetPoint(PressureData.Select(t => t.CalibrationPoint), this);
                IsShowHysteresis = Profile.DivisionMethod != CalibrationPointDivisionMethod.OneWay;
            }

        }

        public void InitilizeGroupedTestDataList()
        {
            if (PressureData == null) return;
            this.GroupedTestDataList = CreateGroupedTestDataList(this.PressureData, "CycleNumber");
        }
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            MaxHysteresisError = MaxReadingError
                = ToleranceOfHysteresisError = ToleranceOfReading
                = double.NaN;
            if (PressureData != null)
            {
                foreach (RoundTripIPConvertersSetPointData pD in PressureData)
                {
                    pD.ClearTestData();
                }
            }
        }

        public override bool IsValidData()
        {
            // 有测量数据存在
            bool isValid = true;
            // It returns false when every item is NotCalibration. Otherwise every point must be
            // complete whenever reading error is tested.
            Int32 allNotCalibration = TestItemStatusList.Count(status => { return status == CalibrationRecordTestItemStatus.NotCalibration; });

            if (TestItemStatusList.Count == allNotCalibration)
            {
                // 检定项目全部不检
                return false;
            }
            else
            {
                // 5个检定点一个都不能测，重复性标准设备不一样
                if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // No points at all counts as invalid while reading error is tested.
                    if (PressureData != null && PressureData.Count > 0)
                    {
                        foreach (var item in PressureData)
                        {
                            item.TestData = this;
                            if (!item.ValidData())
                            {
                                isValid = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        isValid = false;
                    }
                }
            }

            return isValid;
        }
        public override void AssignmentData()
        {
            if (PressureData == null) return;
            foreach (var item in PressureData)
            {
                item.AssignmentData();
            }
        }

        public override void DataToBindingStrings()
        {
            if (PressureData == null) return;
            foreach (var item in PressureData)
            {
                item.DataToBindingStrings();
            }
        }


        /// <summary>
        /// This assumes ToleranceOfReading and ToleranceOfHysteresisError are already set.
        /// Calculate sets them first. The per-point results are computed before they are summed up
        /// for each sequence number across cycles.
        /// </summary>
        public string CalculateAllSetpoints()
        {
            StringBuilder errInfo = new StringBuilder();
            IPConvertersInfo info = this.UUTInfo as IPConvertersInfo;

            // If any point is incomplete, no results are computed and both items go back to
            // InCalibration with "/" messages.
            bool isReadingPointAllValid = this.PressureData.All(spData => { return spData.ValidData(); });

            if (isReadingPointAllValid)
            {
                // 计算各个数据采集点的数据
                foreach (RoundTripIPConvertersSetPointData tmpData in PressureData)
                {
                    tmpData.Calculate();
                }


                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    // One final result is kept per profile point and reused on later runs; its old
                    // values are cleared rather than a new object added. This keeps the same
                    // objects for the uncertainty data tied to them.
                    var tmpResult = PressureDataFinalResult.FirstOrDefault(p => p.CalibrationPoint.SequenceNumber == Profile.Points[i].SequenceNumber);
                    if (tmpResult == null)
                    {
                        tmpResult = new SetPointFinalResult();
                        tmpResult.SetPoint = this.Profile.Points[i].SetPoint;
                        this.PressureDataFinalResult.Add(tmpResult);
                    }
                    else
                    {
                        tmpResult.ClearResultData();
                    }
                    tmpResult.CalibrationPoint = Profile.Points[i];
                    // Points are matched by SequenceNumber (i + 1), so every cycle of the same
                    // profile point adds to one result.
                    tmpResult.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.ReadingError).ToList());
                    tmpResult.MaxReadingErrorString = DecimalDigitsRound.RoundDeviation45(tmpResult.MaxReadingError, this.UUTDecimalDigits);
                    tmpResult.IsReadingErrorPass = Math.Abs(tmpResult.MaxReadingError) <= this.ToleranceOfReading;
                    tmpResult.MaxReadingErrorPercent = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.ReadingErrorPercent).ToList());
                    // Hysteresis is already non-negative, so a plain Max gives the largest one. If
                    // hysteresis is not tested, the values are NaN and the point fails its
                    // hysteresis check, but that result is ignored further down.
                    tmpResult.MaxHysteresisError = this.PressureData.Where(pData => pData.SequenceNumber == i + 1).Max(pData => pData.HysteresisError);
                    tmpResult.MaxHysteresisErrorString = DecimalDigitsRound.Round45(tmpResult.MaxHysteresisError, this.UUTDecimalDigits);
                    tmpResult.MaxHysteresisErrorPercent = PressureDataCalculator.GetAbsMaxValue(PressureData.Where(pData => pData.SequenceNumber == i + 1).Select(pData => pData.HysteresisErrorPercent).ToList());
                    tmpResult.IsHysteresisErrorPass = Math.Abs(tmpResult.MaxHysteresisError) <= this.ToleranceOfHysteresisError;
                }

                Profile.RoundSetPoint(PressureDataFinalResult.Select(t=>t.CalibrationPoint), this);

                // 最大示值误差
                bool isAllSameSign = false;
                // isAllSameSign reports whether all point maxima have one sign. When they do, the
                // leading sign of the display string is replaced with ±.
                this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(PressureDataFinalResult.Select(spData => spData.MaxReadingError).ToList(), ref isAllSameSign);
                if (isAllSameSign)
                    this.MaxReadingErrorStr = this.ReplaceLeftSymbolWithPlusMinus(this.MaxReadingErrorStr);

                // Pass or fail uses each point's IsReadingPass, not the summed maxima computed
                // above.
                bool isReadingPass = this.PressureData.All(spData => { return spData.IsReadingPass; });

                if (isReadingPass)
                {
                    this.TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                    this.ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                }
                else
                {
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                    ReadingErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfReadingStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + this.MaxReadingErrorStr;
                    errInfo.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"), ToleranceOfReading, MaxReadingError, info.Range.Up.SUnit.ToString()));
                }

                // Hysteresis results are only set while the item is still tested. Otherwise it
                // stays NotCalibration and counts as passing in Calculate.
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    this.MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(PressureDataFinalResult.Select(spData => spData.MaxHysteresisError).ToList());

                    bool isHysteresisPass = this.PressureData.All(spData => { return spData.IsHysteresisPass; });
                    if (isHysteresisPass)
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                        HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                    }
                    else
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                        HysteresisErrorResultMessage = LanguageHelper.Instance.GetString("LANG_UUT_TOLERANCE") + ":" + this.ToleranceOfHysteresisErrorStr + "  " + LanguageHelper.Instance.GetString("LANG_UUT_MAXERROR") + ":" + this.MaxHysteresisErrorStr;
                        errInfo.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT"), ToleranceOfHysteresisError, MaxHysteresisError, info.Range.Up.SUnit.ToString()));//从系统中各个检定点中迟滞最大值大于误差限
                    }
                }

            }
            else
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                if(TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                this.ReadingErrorResultMessage = this.HysteresisErrorResultMessage = "/";
            }
            return errInfo.ToString();
        }

        public override bool Calculate()
        {
            StringBuilder errInfo = new StringBuilder();
            // All results and tolerances are reset to NaN first, so values from an earlier run
            // cannot survive if a step below is skipped.
            MaxHysteresisError = MaxReadingError = ToleranceOfHysteresisError = ToleranceOfReading = double.NaN;

            this.CalculateToleranceOfPressureData();
            // When reading error is not tested, no set point is calculated, and the overall result
            // then depends only on the item states.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                errInfo.AppendLine(CalculateAllSetpoints());
            }

            this.NoPassContent = errInfo.ToString();

            // NotCalibration counts as passing, so if every item is not tested the run passes.
            // IsValidData rejects that case beforehand.
            bool isPass = this.TestItemStatusList.All(b => { return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration; });


            if (isPass)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return isPass;
        }

        public override bool GetIsDataCalcPass()
        {
            // Unlike Calculate, an item still InCalibration is also accepted here, so this check
            // passes before any result exists.
            bool rValue = this.TestItemStatusList.All(b => { return b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration; });
            return rValue;
        }
        public override CalibrationRecordTestItemStatus IsPass()
        {
            bool fault = false;
            for (int i = 0; i < this.TestItemStatusList.Count; i++)
            {
                // Anything other than Pass or NotCalibration counts as a fault, including
                // InCalibration and Unknown.
                if (this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.NotCalibration && this.TestItemStatusList[i] != CalibrationRecordTestItemStatus.Pass)
                {
                    fault = true;
                    break;
                }
            }
            TestResult = fault ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
            return TestResult;
        }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }
        public override void DataMapping()
        {
            if (PressureData != null)
            {
                foreach (RoundTripIPConvertersSetPointData item in PressureData)
                {
                    item.TestData = this;
                }
            }
        }

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            IPConvertersInfo info = this.UUTInfo as IPConvertersInfo;
            double fullRange = info.OutputSignal.Up.P - info.OutputSignal.Down.P;
            double fSPercent = info.Accuracy.FSPercent;
            double targetValue = fullRange * fSPercent * 0.01;

            return Math.Round(targetValue, 8);
        }
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            RoundTripIPConvertersSetPointData iCTSPData = spData as RoundTripIPConvertersSetPointData;
            iCTSPData.IsValidData = iCTSPData.Passed = null;
            iCTSPData.AscRefEMF = iCTSPData.DescRefEMF = iCTSPData.AscRefValue = iCTSPData.DescRefValue =
            iCTSPData.AscUUTValue = iCTSPData.DescUUTValue =
            iCTSPData.ToleranceOfReading = iCTSPData.ToleranceOfHysteresisError =
            iCTSPData.ReadingError = iCTSPData.HysteresisError = double.NaN;
            iCTSPData.ToleranceOfReadingString = iCTSPData.ToleranceOfHysteresisErrorString = string.Empty;
        }

        /// <summary>
        /// 单点数据是否合格
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // When reading error is not tested, every point counts as valid and passed, and no
            // values are checked.
            if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            else
            {
                ValidSingleSetPoint_Asc(spData);
                RoundTripIPConvertersSetPointData iCTSPData = spData as RoundTripIPConvertersSetPointData;
                List<double> temp = new List<double>();

                // Down values are checked for NaN only when hysteresis is tested. In one-way runs
                // DescRefValue is NaN on purpose and must not make the point invalid.
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    temp.Add(iCTSPData.DescRefValue);
                    temp.Add(iCTSPData.DescUUTValue);
                }

                bool tempValid = !PressureDataCalculator.ContainNaN(temp);

                iCTSPData.IsValidData = iCTSPData.IsAscValidData.HasValue && iCTSPData.IsAscValidData.Value && tempValid;

                return iCTSPData.IsValidData.Value;
            }
        }

        public bool ValidSingleSetPoint_Asc(SetPointDataBase spData)
        {
            RoundTripIPConvertersSetPointData iCTSPData = spData as RoundTripIPConvertersSetPointData;
            // The set point, up reference and up UUT value must all be numbers for the up stroke
            // to count as valid.
            List<double> temp = new List<double>() { iCTSPData.CalibrationPoint.SetPoint, iCTSPData.AscRefValue, iCTSPData.AscUUTValue };

            iCTSPData.IsAscValidData = !PressureDataCalculator.ContainNaN(temp);

            return iCTSPData.IsAscValidData.Value;
        }
        /// <summary>
        /// 是否单点设定点数据是否合格
        /// </summary>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            if (this.TestItemOfReadingError == CalibrationRecordTestItemStatus.NotCalibration) return true;
            else if (!ValidSingleSetPoint(spData))
            {
                if (ValidSingleSetPoint_Asc(spData))
                {
                    CalculateSingleSetPointAscData(spData);
                }
                return false;
            }
            else
            {
                RoundTripIPConvertersSetPointData iCTSPData = spData as RoundTripIPConvertersSetPointData;

                iCTSPData.ToleranceOfReading = spData.GetTolerance();

                // At a single point the hysteresis tolerance is the absolute value of the reading
                // tolerance. It is not the grade-based value that CalculateToleranceOfPressureData
                // computes for the overall result.
                iCTSPData.ToleranceOfHysteresisError = Math.Abs(iCTSPData.ToleranceOfReading);
                iCTSPData.ToleranceOfReadingString = "±" + iCTSPData.ToleranceOfReading.ToString();
                iCTSPData.ToleranceOfHysteresisErrorString = iCTSPData.ToleranceOfHysteresisError.ToString();

                IPConvertersInfo info = this.UUTInfo as IPConvertersInfo;

                double fullRange = info.OutputSignal.Up.P - info.OutputSignal.Down.P;

                iCTSPData.NominalValue = info.EMFToPressure(iCTSPData.CalibrationPoint.SetPoint);

                List<bool> validResult = new List<bool>();
                // Reading error is the UUT reading minus the nominal pressure of the reference,
                // after the reference is first rounded to ReferenceDecimalDigits. The result is
                // then rounded to UUTDecimalDigits. For example, with 2 UUT digits, reading 60.04
                // minus nominal 60.00 gives 0.04.
                iCTSPData.AscReadingError = DecimalDigitsRound.RoundDouble( iCTSPData.AscUUTValue - info.EMFToPressure(DecimalDigitsRound.RoundDouble(iCTSPData.AscRefValue, this.ReferenceDecimalDigits)), UUTDecimalDigits);
                iCTSPData.AscReadingErrorPercent = iCTSPData.AscReadingError / Math.Abs(fullRange) * 100;
                iCTSPData.DescReadingError = DecimalDigitsRound.RoundDouble(iCTSPData.DescUUTValue - info.EMFToPressure(DecimalDigitsRound.RoundDouble(iCTSPData.DescRefValue, this.ReferenceDecimalDigits)), UUTDecimalDigits);
                iCTSPData.DescReadingErrorPercent = iCTSPData.DescReadingError / Math.Abs(fullRange) * 100;
                // GetAbsMaxValue keeps the sign of whichever error has the larger magnitude. For
                // example, up +0.03 and down -0.05 gives -0.05.
                iCTSPData.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { iCTSPData.AscReadingError, iCTSPData.DescReadingError });
                iCTSPData.ReadingErrorPercent = iCTSPData.ReadingError / Math.Abs(fullRange) * 100;
                // The point fails if the reading error is outside ±tolerance. The hysteresis check
                // is added to the list only while hysteresis is being tested.
                validResult.Add(Math.Abs(iCTSPData.ReadingError) <= iCTSPData.ToleranceOfReading);
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // 迟滞误差
                    iCTSPData.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(iCTSPData.AscUUTValue - iCTSPData.DescUUTValue - ((info.EMFToPressure(DecimalDigitsRound.RoundDouble(iCTSPData.AscRefValue, this.ReferenceDecimalDigits)) - info.EMFToPressure(DecimalDigitsRound.RoundDouble(iCTSPData.DescRefValue, this.ReferenceDecimalDigits))))), UUTDecimalDigits);
                    iCTSPData.HysteresisErrorPercent = iCTSPData.HysteresisError / Math.Abs(fullRange) * 100;
                    validResult.Add(iCTSPData.HysteresisError <= iCTSPData.ToleranceOfHysteresisError);
                }
                iCTSPData.Passed = validResult.All(b => { return b; });
                iCTSPData.CalibrationState = iCTSPData.Passed.Value
                    ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS")
                    : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS");

                CalcReferenceAccuracy(spData, info.Range.Unit, iCTSPData.AscRefValue, iCTSPData.ToleranceOfReading);

                return iCTSPData.Passed.Value;
            }
        }

        public void CalculateSingleSetPointAscData(SetPointDataBase spData)
        {
            if (!ValidSingleSetPoint_Asc(spData)) return;

            RoundTripIPConvertersSetPointData iCTSPData = spData as RoundTripIPConvertersSetPointData;
            IPConvertersInfo info = this.UUTInfo as IPConvertersInfo;
            double fullRange = info.OutputSignal.Up.P - info.OutputSignal.Down.P;
            iCTSPData.NominalValue = info.EMFToPressure(iCTSPData.CalibrationPoint.SetPoint);

            iCTSPData.AscReadingError = DecimalDigitsRound.RoundDouble(iCTSPData.AscUUTValue - info.EMFToPressure(DecimalDigitsRound.RoundDouble(iCTSPData.AscRefValue, this.ReferenceDecimalDigits)), UUTDecimalDigits);
            iCTSPData.AscReadingErrorPercent = iCTSPData.AscReadingError / Math.Abs(fullRange) * 100;
        }

        #region import selected data from datacenter

        public static ObservableCollection<ChartPoint> GetChartPointList(ISO17025_IPConverter_TestData testData)
        {
            ObservableCollection<ChartPoint> rValue = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.PressureData != null)
            {
                for (int i = 1; i <= testData.Profile.Points.Count; i++)
                {
                    List<RoundTripIPConvertersSetPointData> pDataList =
                        testData.PressureData.
                        Where(t => { return t.SequenceNumber == i && t.IsAscValidData.HasValue ? t.IsAscValidData.Value : false; }).
                        ToList();

                    if (pDataList != null && pDataList.Count > 0)
                    {
                        ChartPoint cPoint = new ChartPoint();
                        cPoint.SetPoint = pDataList[0].CalibrationPoint.SetPoint;
                        cPoint.Error = PressureDataCalculator.GetAbsMaxValue(pDataList.Select(pData => pData.AscReadingError).ToList());

                        cPoint.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(pDataList.Select(pData => pData.AscReadingErrorPercent).ToList());
                        cPoint.Tolerance = pDataList[0].ToleranceOfReading;
                        cPoint.DecimalDigits = testData.UUTDecimalDigits;
                        // On symmetric profiles, negative up-stroke points are drawn round and the
                        // others square. The down loop below does the opposite, so each stroke is
                        // drawn the same way.
                        cPoint.Stroke = cPoint.SetPoint < 0 && testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric ? Stroke.Down : Stroke.Up;
                        rValue.Add(cPoint);
                    }
                }

                if (testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric ||
                    testData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                {
                    // Down-stroke points are added from the last sequence to the first, so the
                    // chart follows the return direction. They need the whole point to be valid.
                    for (int i = testData.PressureDataFinalResult.Count; i > 0; i--)
                    {
                        List<RoundTripIPConvertersSetPointData> pDataList =
                          testData.PressureData.
                          Where(t => { return t.SequenceNumber == i && t.IsValidData.HasValue ? t.IsValidData.Value : false; }).
                          ToList();

                        if (pDataList != null && pDataList.Count > 0)
                        {
                            ChartPoint cPoint = new ChartPoint();
                            cPoint.SetPoint = pDataList[0].CalibrationPoint.SetPoint;
                            cPoint.Error = PressureDataCalculator.GetAbsMaxValue(pDataList.Select(pData => pData.DescReadingError).ToList());

                            cPoint.ErrorPercent = PressureDataCalculator.GetAbsMaxValue(pDataList.Select(pData => pData.DescReadingErrorPercent).ToList());
                            cPoint.Tolerance = pDataList[0].ToleranceOfReading;
                            cPoint.DecimalDigits = testData.UUTDecimalDigits;
                            cPoint.Stroke = cPoint.SetPoint < 0 ? Stroke.Up : Stroke.Down;
                            rValue.Add(cPoint);
                        }
                    }
                }
            }

            return rValue;
        }

        #endregion

        #region import repeatibility data
        /// <summary>
        /// 获得测量结果数据，用于计算重复性评定
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID"></param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            ObservableCollection<SingleGroupRepeatabiletyData> rValue = new ObservableCollection<SingleGroupRepeatabiletyData>();
            // Rows are matched to the set point by exact double equality.
            List<RoundTripIPConvertersSetPointData> points = this.PressureData.Where(t => t.CalibrationPoint.SetPoint == setpoint).ToList();
            Unit unit = Unit.GetUnit(uncertaintyUnit);
            PressureGaugeInfo info = this.UUTInfo as PressureGaugeInfo;
            string measureUnit = info.Range.Unit.ToString();
            // There is one up value and one down value per cycle, so both are added for each row
            // found.
            int dataCount = Profile.Cycles;
            if (Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric)
            {
                // 回程需包含去程数据
                dataCount *= 2;
            }
            SingleGroupRepeatabiletyData groupData = new SingleGroupRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataCount, UUTDecimalDigits);
            groupData.Datas = new ObservableCollection<SetPointDataValue>();
            TypeAComponentDataSource sourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            foreach (RoundTripIPConvertersSetPointData pt in points)
            {
                if (sourceType == TypeAComponentDataSource.FromData)
                {
                    groupData.Datas.Add(new SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(pt.AscUUTValue, measureUnit), unit).P });
                    groupData.Datas.Add(new SetPointDataValue() { DecimalDigits = this.UUTDecimalDigits, Value = Pressure.ConvertTo(new Pressure(pt.DescUUTValue, measureUnit), unit).P });
                }
                else if (sourceType == TypeAComponentDataSource.FromRefData)
                {
                    groupData.Datas.Add(new SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(pt.AscRefValue, measureUnit), unit).P });
                    groupData.Datas.Add(new SetPointDataValue() { DecimalDigits = this.ReferenceDecimalDigits, Value = Pressure.ConvertTo(new Pressure(pt.DescRefValue, measureUnit), unit).P });
                }
            }
            rValue.Add(groupData);
            return rValue;
        }
        #endregion

        #region import uncertainty

        public override string GetUncertaintyModelID(UncertaintyCalibrationItemType calibrationItemType, double setpoint)
        {
            // The first result's model ID is returned whatever the item type or set point.
            return this.PressureDataFinalResult?.FirstOrDefault()?.UncertaintyModelID;
        }

        public override void SetUncertainty(UncertaintyEvaluationRecord uRecord, UncertaintyCalibrationItemType calibrationItemType)
        {
            Cal2.MetrologyBase.PressureRange range;
            if (!Cal2.MetrologyBase.PressureRange.TryParse(UUTInfo.UUTRangeStr, out range)) return;

            var AllPoints = this.PressureDataFinalResult;

            if (uRecord != null)
            {
                foreach (var item in AllPoints)
                {
                    // Evaluation data is matched to each final result by exact set point. The
                    // uncertainty is converted to the UUT range unit.
                    var evaData = uRecord.EvaluationData.SetPointDatas.FirstOrDefault(p => p.SetPoint == item.CalibrationPoint.SetPoint);
                    if (evaData != null)
                    {
                        Pressure p = new Pressure(evaData.ExpandedUncertainty, evaData.UncertaintyUnit);
                        item.Uncertainty = new SetPointUncertainty(Pressure.ConvertTo(p, range.Unit), evaData.InclusionFactor, "");
                        item.UncertaintyModelID = evaData.EvaluationModel.ID;
                    }
                }

                // The largest expanded uncertainty across all points becomes the UUT's reported
                // uncertainty.
                var finalResult = AllPoints.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (finalResult != null)
                {
                    this.UUTInfo.Uncertainty = finalResult.UncertaintyString;
                    this.UUTInfo.EUncertainty = finalResult.EUncertaintyString;
                }
            }
        }

        public override List<SetPointDataBase> GetUncertaintyResultPoints(UncertaintyCalibrationItemType calibrationItemType)
        {
            return PressureDataFinalResult?.Select(t => t as SetPointDataBase)?.ToList();
        }

        public override void SetUncertainty(Dictionary<SetPointDataBase, SetPointUncertainty> udics, UncertaintyCalibrationItemType calibrationItemType)
        {
            if (udics != null && udics.Keys.Count > 0)
            {
                foreach (var key in udics.Keys)
                {
                    // Keys that are not SetPointFinalResult are skipped.
                    SetPointFinalResult sfr = key as SetPointFinalResult;
                    if (sfr != null)
                    {
                        sfr.Uncertainty = udics[key];
                    }
                }

                var finalResult = PressureDataFinalResult?.Where(p => p.Uncertainty != null).Select(p => p.Uncertainty).OrderByDescending(p => p.Uncertainty.Value).FirstOrDefault();
                if (finalResult != null)
                {
                    this.UUTInfo.Uncertainty = finalResult.UncertaintyString;
                    this.UUTInfo.EUncertainty = finalResult.EUncertaintyString;
                }
            }
        }

        #endregion
    }
}
