/*
 * Holds the verification data for a thermometer whose UUT is read as a SurfaceThermometerInfo: an
 * appearance check, plus an indicator item that owns reading-error, hysteresis and repeatability
 * sub-results. The constructor builds or reuses the items from the calibration item settings, then
 * derives decimal digits. That order matters, because digit setup reaches into the indicator item.
 * Calculate collects failure text from the appearance check and then from the indicator into one
 * builder, stores it in NoPassContent and derives TestResult from every item in TestItems. Clear,
 * validation, mapping and set-point re-linking are all passed on to the indicator item.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.Util;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// 【中】温度表检定测试数据
    /// </summary>
    [Serializable]
    public class JJG1409_2013_TestData : TemperatureTestData
    {
        #region Plain Properties
        /// <summary>
        /// Backing fields; the properties write them through SetPropertyValue so that change
        /// notification is raised.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        private JJG1409_2013_IndicatorTestDataItem _TestItemOfIndicator;
        #endregion
        #region Constructors
        /// <summary>
        /// 检定数据构造方法。
        /// </summary>
        /// <param name="uutInfo">构成检定数据的UUT信息。</param>
        /// <param name="profile">构成检定数据的Profile信息。</param>
        /// <param name="calItemsSetting">构成检定数据的检定项目设置信息。</param>
        public JJG1409_2013_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // Must run before Initialize, since InitializeDecimalDigits calls into
            // TestItemOfIndicator, which only exists once this call has created it.
            this.InitialCalibrationItems(calItemsSetting);
            this.Initialize();
        }
        #endregion
        #region Override Properties
        /// <summary>
        /// 检定项目集合。
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every get, so adding to it or removing from it does
                // not change the test data; the appearance check always comes first.
                return new ObservableCollection<TestItemBase>() 
                { 
                     this.TestItemOfAppearanceCheck
                    ,this.TestItemOfIndicator
                };
            }
        }
        /// <summary>
        /// 直接可视检查的检定项目集合。
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // Only the appearance check counts as a visual item; the indicator is left out.
                return new ObservableCollection<TestItemBase>() 
                { 
                     this.TestItemOfAppearanceCheck
                };
            }
        }
        #endregion
        #region Dynamic Properties
        /// <summary>
        /// 指示装置检定项目的定义：外观检查。
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return this._TestItemOfAppearanceCheck; }
            set { this.SetPropertyValue(ref this._TestItemOfAppearanceCheck, value, () => this.TestItemOfAppearanceCheck); }
        }
        /// <summary>
        /// 指示装置检定项目的定义：示值误差。
        /// </summary>
        public JJG1409_2013_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return this._TestItemOfIndicator; }
            set { this.SetPropertyValue(ref this._TestItemOfIndicator, value, () => this.TestItemOfIndicator); }
        }
        #endregion
        #region Override Methods
        /// <summary>
        /// 初始化校准项目设置。
        /// </summary>
        /// <param name="calItemsSetting">校准项目设置集合。</param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Each item below looks its own settings up in this subset by code.
            var currentCalItemsSetting = this.GetCurrentCalItemsSetting(calItemsSetting);

            // The item is only created when null, so calling this again keeps the existing
            // instance and re-initializes it; if no setting has its code, FirstOrDefault passes
            // null.
            if (this.TestItemOfAppearanceCheck == null) this.TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            this.TestItemOfAppearanceCheck.Initialize(currentCalItemsSetting.Where(t => t.Code == this.TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            // The indicator item gets a back reference to this test data.
            if (this.TestItemOfIndicator == null) this.TestItemOfIndicator = new JJG1409_2013_IndicatorTestDataItem(this);

            if (this.TestItemOfIndicator.IsCheck)
            {
                // Reading error takes no setting lookup: when it is created here it is always
                // marked checked and set to InCalibration.
                if (this.TestItemOfIndicator.TestItemOfReadingError == null) this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };

                if (this.TestItemOfIndicator.TestItemOfHysteresisError == null) this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                // Hysteresis is set up from the settings together with the round-trip flag.
                this.TestItemOfIndicator.TestItemOfHysteresisError.Initialize(currentCalItemsSetting, this.IsRoundTrip);

                if (this.TestItemOfIndicator.TestItemOfDataDifference == null) this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // Repeatability is enabled only for more than one group: Groups = 1 passes false,
                // while Groups = 3 passes true.
                this.TestItemOfIndicator.TestItemOfDataDifference.Initialize(currentCalItemsSetting, this.TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else
            {
                // An unchecked indicator gets fresh default sub-items, which drops any earlier
                // sub-item state.
                this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }
        }
        /// <summary>
        /// 初始化每一个检定项目。
        /// </summary>
        public override void Initialize()
        {
            this.InitializeDecimalDigits();
        }
        /// <summary>
        /// 初始化Profile。
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored and the current Profile is kept.
            if (profile == null) return;
            this.Profile = profile;
            if (this.TestItemOfIndicator != null) this.TestItemOfIndicator.Initialize(profile);
        }
        /// <summary>
        /// 更新Profile。
        /// </summary>
        public override void UpdateProfile(Calibration.Profiles.Temperature.TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;
            this.Profile = profile;
            // The null-conditional call covers an indicator that has not been created.
            this.TestItemOfIndicator?.Update(profile);
        }
        public SurfaceThermometerSetPointDataFinalResult CreateIndicatorSetPointData(GeneralTemperatureTaskCalPointInfo point)
        {
            // The new set-point result is bound to this test data.
            return new SurfaceThermometerSetPointDataFinalResult(point, this);
        }
        public override void InitializeDecimalDigits()
        {
            if (this.UUTInfo == null) return;
            var uut = this.UUTInfo as SurfaceThermometerInfo;
            // The UUT resolution is read through SurfaceThermometerInfo, and one extra digit is
            // added; if GetDataDigits yields 1, then UUTDecimalDigits becomes 2.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution) + 1;
            // The _T digits mirror the same value before the indicator derives its own.
            this.UUTDecimalDigits_T = this.UUTDecimalDigits;
            this.TestItemOfIndicator.InitializeDecimalDigits();
        }
        /// <summary>
        /// 计算结果。
        /// </summary>
        public override bool Calculate()
        {
            // Failure messages accumulate here: the appearance message first, then whatever the
            // indicator appends.
            var noPassContentStringBuilder = new StringBuilder();
            
            if (this.TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                // The localized unqualified text is followed by the item's additional note.
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + this.TestItemOfAppearanceCheck.AdditionalNote);
            }

            // Runs the indicator calculation, which also appends its own failure lines to the
            // shared builder.
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            this.NoPassContent = noPassContentStringBuilder.ToString();

            // Passes only if every item is Pass or NotCalibration. For example, appearance Pass
            // with indicator NotCalibration gives Pass, while any UnPass or InCalibration item
            // gives UnPass.
            var result = this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (result)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return result;
        }

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Unlike Calculate, this skips the appearance check and leaves NoPassContent and
            // TestResult untouched; messages go into the caller's builder.
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            // The returned result follows the same Pass-or-NotCalibration rule, applied to the
            // indicator alone.
            return this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }
        /// <summary>
        /// 清除数据。
        /// </summary>
        public override void Clear()
        {
            // Resets the overall result and the indicator data; the appearance item is left as it
            // is.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = String.Empty;
            if (this.TestItemOfIndicator != null)
            {
                this.TestItemOfIndicator.ClearData();
            }
        }
        public override void ClearResultData()
        {
            // Same resets as Clear, except that the indicator only drops its results and keeps its
            // data.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = String.Empty;
            if (this.TestItemOfIndicator != null)
            {
                this.TestItemOfIndicator.ClearResultData();
            }
        }
        /// <summary>
        /// 是否数据完整。
        /// </summary>
        public override bool IsValidData()
        {
            //已经开始检定

            if (this.TestItems.All(t => { return t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration; })) return false;

            // When the base visual check reports no pass, the data counts as complete without
            // looking at the indicator readings.
            if (!GetIsVisualTestItemPass()) return true;
            // Otherwise the indicator's own completeness decides the result.
            if (!this.TestItemOfIndicator.IsValidData()) return false;

            return true;
        }
        /// <summary>
        /// 重新赋值检定项目中的某些特定参数。
        /// </summary>
        public override void AssignmentData()
        {
            // Only the indicator has parameters to reassign.
            this.TestItemOfIndicator.AssignmentData();
        }
        /// <summary>
        /// 将检定数据映射到需显示的界面中。
        /// </summary>
        public override void DataMapping()
        {
            // Base mapping runs first, and then the indicator maps its part against this test
            // data.
            base.DataMapping();
            this.TestItemOfIndicator.DataMapping(this);
        }
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Extra set points are re-pointed only when the indicator is checked and its list
            // exists; only their round-trip data is visited.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var item in TestItemOfIndicator.SetPointDatas)
                {
                    // Null entries in the set-point list are skipped.
                    if (item == null) continue;
                    if (item.RoundTripSetPointData != null)
                    {
                        foreach (var setpoint in item.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(setpoint);
                        }
                    }
                }
            } 
        }
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Passes the indicator item to the base overload as the repeatability data source.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }
        #endregion
    }
}
