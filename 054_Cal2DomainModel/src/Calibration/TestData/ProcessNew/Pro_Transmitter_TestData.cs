/*
 * Holds the calibration record of a transmitter and computes its verdict: physical checks
 * (appearance, insulation resistance with four sub-items, insulation strength) and the reading
 * error at each set point. Initialize clears results, derives decimal digits from the UUT
 * resolution, rebuilds SourceProcessData from the profile's points and cycles, regroups it by
 * cycle number and computes tolerances. AssignmentData turns typed strings into numbers before
 * Calculate runs. Calculate takes one of three error paths, JJF2025, JJG mode or the ISO path, and
 * IsPass folds TestItemStatusList into Pass or UnPass. Physical-check properties are chained:
 * setting a sub-item status or measured value reruns the matching Do* method, which rewrites the
 * aggregate status and mirrors it into its coded result item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Core.Services;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
	/// <summary>
	/// 变送器
	/// </summary>
	[Serializable]
    public class Pro_Transmitter_TestData : Pro_TestDataBase
    {
        private List<CalibrationRecordTestItemStatus> _TestItemStatusList;

        /// <summary>
        /// Set by InitialCalibrationItems: true when the configured AppearanceCheck item is
        /// InCalibration, false when it carries any other status.
        /// </summary>
        private bool _IsCheckApperance = false;
        /// <summary>
        /// 是否检查外观
        /// </summary>
        public bool IsCheckApperance
        {
            get { return _IsCheckApperance; }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckApperance, value, ()=>IsCheckApperance);
            }
        }

        /// <summary>
        /// Aggregate appearance status. DoAppearanceCheck and InitialCalibrationItems write it, and
        /// TestItemStatusList reads it in JJG mode.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 外观检查测试项状态
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set
            {
                // The derived IsUnPassedTestItemOfApperance has no backing field, so its change
                // notice is raised here, and only when SetPropertyValue reports a change.
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfAppearanceCheck, value, ()=>TestItemOfAppearanceCheck))
                {
                    RaisePropertyChanged(() => IsUnPassedTestItemOfApperance);//是否有不合格的测试项
                }
                // Runs even when the value is unchanged, so the coded result item always carries
                // the same status as this property; reading the getter creates that item on first
                // use.
                this.TestItemOfAppearanceCheckWithCode.TestItemStatus = value;
            }
        }

        /// <summary>
        /// Lazily created result item coded "AppearanceCheck", the same code
        /// InitialCalibrationItems looks up in the settings; its Note is what
        /// ImportOtherItemTestData copies between records.
        /// </summary>
        private Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool _TestItemOfAppearanceCheckWithCode;
        /// <summary>
        /// 外观检查测试项
        /// </summary>
        public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            get
            {
                if (this._TestItemOfAppearanceCheckWithCode == null)
                {
                    // The initializer seeds the new item with the current aggregate status, so an
                    // item created late still matches TestItemOfAppearanceCheck.
                    this._TestItemOfAppearanceCheckWithCode = new Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool(
                        "AppearanceCheck"){ TestItemStatus = this.TestItemOfAppearanceCheck};
                }
                return this._TestItemOfAppearanceCheckWithCode;
            }
        }

        /// <summary>
        /// 进行外观检查
        /// </summary>
        /// <returns></returns>
        public bool DoAppearanceCheck()
        {
            // An item configured as NotCalibration is left as it is and counts as passed, so edits
            // to IsPassFirstItem can never turn it into Pass or UnPass.
            if (TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }

            // Any status other than Pass fails the check, including Unknown or InCalibration; for
            // example IsPassFirstItem = UnPass sets the aggregate to UnPass, which in turn raises
            // IsUnPassedTestItemOfApperance and updates the coded item.
            if (IsPassFirstItem != CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
            else
            {
                TestItemOfAppearanceCheck =CalibrationRecordTestItemStatus.Pass;
                return true;
            }
        }

        /// <summary>
        /// The single appearance sub-item the user sets; a changed value reruns DoAppearanceCheck
        /// at once, so the aggregate follows it without a call to Calculate.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 检测项状态
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassFirstItem
        {
            get { return _IsPassFirstItem; }
            set
            {
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassFirstItem, value, () => IsPassFirstItem))
                    DoAppearanceCheck();

            }
        }

        private string _ApperanceUnPassNote;
        /// <summary>
        /// 外观不合格说明
        /// </summary>
        public string ApperanceUnPassNote
        {
            get { return _ApperanceUnPassNote; }
            set
            {
                SetPropertyValue<string>(ref _ApperanceUnPassNote, value, ()=>ApperanceUnPassNote);
            }
        }

        /// <summary>
        /// 是否存在没通过的测试项目
        /// </summary>
        public bool IsUnPassedTestItemOfApperance
        {
            get
            {
                // True only for UnPass; NotCalibration, Pass and InCalibration all give false.
                return TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.UnPass;
            }
        }

        /// <summary>
        /// Set by InitialCalibrationItems from the InsulationResistance setting, in the same way as
        /// IsCheckApperance.
        /// </summary>
        private bool _IsCheckInsulationResistance = false;
        /// <summary>
        /// 是否检验绝缘阻抗
        /// </summary>
        public bool IsCheckInsulationResistance
        {
            get { return _IsCheckInsulationResistance; }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckInsulationResistance, value, ()=>IsCheckInsulationResistance);
            }
        }

        /// <summary>
        /// Aggregate insulation-resistance status, written by DoIsPassInsulationResistance and
        /// InitialCalibrationItems.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘阻抗测试项
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set
            {
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfInsulationResistance, value, ()=>TestItemOfInsulationResistance);
                // Mirrors the status into the coded item on every set, changed or not.
                this.TestItemOfInsulationResistanceWithCode.TestItemStatus = value;
            }
        }
        private Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool _TestItemOfInsulationResistanceWithCode;
        /// <summary>
        /// 绝缘阻抗测试项
        /// </summary>
        public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get
            {
                if (this._TestItemOfInsulationResistanceWithCode == null)
                {
                    // Created on first read with code "InsulationResistance" and the current
                    // aggregate status.
                    this._TestItemOfInsulationResistanceWithCode = new Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool(
                        "InsulationResistance"){TestItemStatus = this.TestItemOfInsulationResistance};
                }
                return this._TestItemOfInsulationResistanceWithCode;
            }
        }
        /// <summary>
        /// 进行绝缘阻抗检查
        /// </summary>
        /// <returns></returns>
        public bool DoIsPassInsulationResistance()
        {
            // NotCalibration short-circuits with true and leaves the aggregate unchanged.
            if (TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }
            // && binds tighter than ||, so each line is one pair: a sub-item fails the check only
            // when it is both checked and not Pass. Example: First checked and UnPass gives
            // UnPass; Second UnPass but unchecked is ignored. IsPassInsulationResistanceItem is
            // not part of this test.
            if ( IsPassInsulationResistanceFirstItem != CalibrationRecordTestItemStatus.Pass && IsCheckInsulationResistanceFirstItem ||
                IsPassInsulationResistanceSecondItem != CalibrationRecordTestItemStatus.Pass && IsCheckInsulationResistanceSecondItem ||
                IsPassInsulationResistanceThirdItem != CalibrationRecordTestItemStatus.Pass && IsCheckInsulationResistanceThirdItem ||
                IsPassInsulationResistanceFourthItem != CalibrationRecordTestItemStatus.Pass && IsCheckInsulationResistanceFourthItem)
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
        /// Overall insulation status driven by InsulationResistanceValue; a change reruns
        /// DoIsPassInsulationResistance.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘测试检测项状态
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
        {
            get { return _IsPassInsulationResistanceItem; }
            set
            {
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceItem, value, ()=>IsPassInsulationResistanceItem))
                    DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// Starts at 500, above every threshold, so a fresh record passes until a lower value is
        /// entered.
        /// </summary>
        private double _InsulationResistanceValue = 500;
        /// <summary>
        /// 绝缘阻抗的值
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // Values below 20 give UnPass, 20 and above Pass; for example 19.9 fails and 20
                // passes. NaN leaves the status untouched but is still stored. The status is set
                // before the value, so the rerun check sees the new status.
                if (!double.IsNaN(value)) IsPassInsulationResistanceItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                SetPropertyValue<double>(ref _InsulationResistanceValue, value, ()=>InsulationResistanceValue);
            }
        }

        /// <summary>
        /// Only the first sub-item is checked by default; the other three start unchecked and are
        /// ignored by DoIsPassInsulationResistance until enabled.
        /// </summary>
        private bool _IsCheckInsulationResistanceFirstItem = true;
        /// <summary>
        /// 是否检验绝缘阻抗
        /// </summary>
        public bool IsCheckInsulationResistanceFirstItem
        {
            get { return _IsCheckInsulationResistanceFirstItem; }
            set
            {
               SetPropertyValue<bool>(ref _IsCheckInsulationResistanceFirstItem, value, ()=>IsCheckInsulationResistanceFirstItem);
               // Runs on every set, changed or not, so toggling a sub-item in or out immediately
               // recomputes the aggregate.
               DoIsPassInsulationResistance();
            }
        }

        /// <summary>
        /// Status of the first sub-item; only a changed value reruns the aggregate check.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceFirstItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘测试第一项检测项状态
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceFirstItem
        {
            get { return _IsPassInsulationResistanceFirstItem; }
            set
            {
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceFirstItem, value, ()=>IsPassInsulationResistanceFirstItem))
                    DoIsPassInsulationResistance();
            }
        }

        private double _FirstInsulationResistanceValue = 500;
        /// <summary>
        /// 第一项绝缘阻抗的值
        /// </summary>
        public double FirstInsulationResistanceValue
        {
            get { return _FirstInsulationResistanceValue; }
            set
            {
                // Threshold 20 for the first sub-item: 15 gives UnPass, 25 gives Pass, NaN keeps
                // the previous status.
                if (!double.IsNaN(value)) IsPassInsulationResistanceFirstItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                SetPropertyValue<double>(ref _FirstInsulationResistanceValue, value,()=> FirstInsulationResistanceValue);
            }
        }

        /// <summary>
        /// Starts unchecked; enabling it makes IsPassInsulationResistanceSecondItem count in the
        /// aggregate.
        /// </summary>
        private bool _IsCheckInsulationResistanceSecondItem = false;
        /// <summary>
        /// 是否检验第二项绝缘阻抗
        /// </summary>
        public bool IsCheckInsulationResistanceSecondItem
        {
            get { return _IsCheckInsulationResistanceSecondItem; }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckInsulationResistanceSecondItem, value, ()=>IsCheckInsulationResistanceSecondItem);
                // Recomputes the aggregate on every set, changed or not.
                DoIsPassInsulationResistance();
            }
        }

        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceSecondItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘测试第二项检测项状态
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceSecondItem
        {
            get { return _IsPassInsulationResistanceSecondItem; }
            set
            {
                // A changed value reruns DoIsPassInsulationResistance.
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceSecondItem, value, ()=>IsPassInsulationResistanceSecondItem))
                    DoIsPassInsulationResistance();
            }
        }

        private double _SecondInsulationResistanceValue = 500;
        /// <summary>
        /// 第二项绝缘阻抗的值
        /// </summary>
        public double SecondInsulationResistanceValue
        {
            get { return _SecondInsulationResistanceValue; }
            set
            {
                // The second sub-item uses threshold 50, unlike the first: a value of 30 passes
                // the first but fails here.
                if (!double.IsNaN(value)) IsPassInsulationResistanceSecondItem = value < 50 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                SetPropertyValue<double>(ref _SecondInsulationResistanceValue, value,()=> SecondInsulationResistanceValue);
            }
        }

        private bool _IsCheckInsulationResistanceThirdItem = false;
        /// <summary>
        /// 是否检验第三项绝缘阻抗
        /// </summary>
        public bool IsCheckInsulationResistanceThirdItem
        {
            get { return _IsCheckInsulationResistanceThirdItem; }
            set
            {
                // Like the second sub-item, the third starts unchecked and always recomputes the
                // aggregate.
                SetPropertyValue<bool>(ref _IsCheckInsulationResistanceThirdItem, value, ()=> IsCheckInsulationResistanceThirdItem);
                DoIsPassInsulationResistance();
            }
        }

        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceThirdItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘测试第三项检测项状态
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceThirdItem
        {
            get { return _IsPassInsulationResistanceThirdItem; }
            set
            {
                // A changed value reruns DoIsPassInsulationResistance.
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceThirdItem, value, ()=> IsPassInsulationResistanceThirdItem))
                    DoIsPassInsulationResistance();
            }
        }

        private double _ThirdInsulationResistanceValue = 500;
        /// <summary>
        /// 第三项绝缘阻抗的值
        /// </summary>
        public double ThirdInsulationResistanceValue
        {
            get { return _ThirdInsulationResistanceValue; }
            set
            {
                // Threshold 50, the same as the second sub-item.
                if (!double.IsNaN(value)) IsPassInsulationResistanceThirdItem = value < 50 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                SetPropertyValue<double>(ref _ThirdInsulationResistanceValue, value,()=> ThirdInsulationResistanceValue);
            }
        }

        private bool _IsCheckInsulationResistanceFourthItem = false;
        /// <summary>
        /// 是否检验第四项绝缘阻抗
        /// </summary>
        public bool IsCheckInsulationResistanceFourthItem
        {
            get { return _IsCheckInsulationResistanceFourthItem; }
            set
            {
                // The fourth sub-item starts unchecked and always recomputes the aggregate.
                SetPropertyValue<bool>(ref _IsCheckInsulationResistanceFourthItem, value, ()=> IsCheckInsulationResistanceFourthItem);
                DoIsPassInsulationResistance();
            }
        }

        private CalibrationRecordTestItemStatus _IsPassInsulationResistanceFourthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘测试第四项检测项状态
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationResistanceFourthItem
        {
            get { return _IsPassInsulationResistanceFourthItem; }
            set
            {
                // A changed value reruns DoIsPassInsulationResistance.
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceFourthItem, value,()=> IsPassInsulationResistanceFourthItem))
                    DoIsPassInsulationResistance();
            }
        }

        private double _FourthInsulationResistanceValue = 500;
        /// <summary>
        /// 第四项绝缘阻抗的值
        /// </summary>
        public double FourthInsulationResistanceValue
        {
            get { return _FourthInsulationResistanceValue; }
            set
            {
                // Threshold 20, the same as the first sub-item.
                if (!double.IsNaN(value)) IsPassInsulationResistanceFourthItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
                SetPropertyValue<double>(ref _FourthInsulationResistanceValue, value, ()=>FourthInsulationResistanceValue);
            }
        }

        /// <summary>
        /// Set by InitialCalibrationItems from the InsulationStrength setting.
        /// </summary>
        private bool _IsCheckInsulationStrength = false;
        /// <summary>
        /// 是否检验绝缘强度
        /// </summary>
        public bool IsCheckInsulationStrength
        {
            get { return _IsCheckInsulationStrength; }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckInsulationStrength, value, ()=>IsCheckInsulationStrength);
            }
        }

        /// <summary>
        /// Aggregate insulation-strength status, written by DoIsPassInsulationStrength and
        /// InitialCalibrationItems.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘强度测试项
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set
            {
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfInsulationStrength, value,()=> TestItemOfInsulationStrength);
                // Keeps the coded item's status in step on every set.
                this.TestItemOfInsulationStrengthWithCode.TestItemStatus = value;
            }
        }
        private Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool _TestItemOfInsulationStrengthWithCode;
        /// <summary>
        /// 绝缘强度测试项
        /// </summary>
        public Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                if (this._TestItemOfInsulationStrengthWithCode == null)
                {
                    // Created on first read with code "InsulationStrength" and the current
                    // aggregate status.
                    this._TestItemOfInsulationStrengthWithCode = new Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool(
                        "InsulationStrength"){TestItemStatus = this.TestItemOfInsulationStrength};
                }
                return this._TestItemOfInsulationStrengthWithCode;
            }
        }
        /// <summary>
        /// 进行绝缘强度检查
        /// </summary>
        /// <returns></returns>
        public bool DoIsPassInsulationStrength()
        {
            // NotCalibration short-circuits with true and keeps the status.
            if (TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
            {
                return true;
            }

            // Only an exact Pass on the single sub-item passes; Unknown or InCalibration fail just
            // like UnPass.
            if (IsPassInsulationStrengthItem == CalibrationRecordTestItemStatus.Pass)
            {
                TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                return true;
            }
            else
            {
                TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.UnPass;
                return false;
            }
        }

        /// <summary>
        /// The one strength sub-item; a changed value reruns DoIsPassInsulationStrength.
        /// </summary>
        private CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
        /// <summary>
        /// 绝缘强度测试项检测项
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
        {
            get { return _IsPassInsulationStrengthItem; }
            set
            {
                if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationStrengthItem, value,()=> IsPassInsulationStrengthItem))
                    DoIsPassInsulationStrength();
            }
        }

        /// <summary>
        /// 单个检定规程 是否检查显示值
        /// </summary>
        public bool IsCheckDisplayValue
        {
            get
            {
                // Outside JJG mode display values are always checked; in JJG mode the profile
                // decides, and any other profile type turns the check off. This flag selects the
                // display tolerance and decides whether display samples are parsed, calculated and
                // padded.
                if (!IsJJGMode) return true;
                if (this.Profile is Pro_TransmittersCalibrationProfile)
                {
                    return (this.Profile as Pro_TransmittersCalibrationProfile).IsCheckDisplayValue;
                }
                return false;
            }
        }

        /// <summary>
        /// 是否是2025规范
        /// </summary>
        public bool IsJJF2025
        {
            get
            {
                // A null profile or UUT configuration gives false, which routes Calculate and
                // AssignmentData to the non-JJF2025 paths.
                if (Profile != null && Profile.UUTConfiguration != null)
                {
                    // Exact, case-sensitive string comparison against a fixed configuration
                    // identifier.
                    return Profile.UUTConfiguration.ID == "261A1A8BD4374AFC86E6728217FD4E82";
                }
                return false;
            }
        }

        /// <summary>
        /// Defaults to 25; setting it only raises a change notice and triggers no recalculation.
        /// </summary>
        private double _CompensationTemperatureValue = 25;
        /// <summary>
        /// 补偿温度(℃) 用于计算2025修正值
        /// </summary>
        public double CompensationTemperatureValue
        {
            get { return _CompensationTemperatureValue; }
            set
            {
                SetPropertyValue<double>(ref _CompensationTemperatureValue, value, () => CompensationTemperatureValue);
            }
        }

        /// <summary>
        /// The WPF view is excluded from serialization, so after deserialization it stays null
        /// until InitilizeGroupedTestDataList runs again.
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// 分组过的测试数据列表
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue<ListCollectionView>(ref _GroupedTestDataList, value, ()=>GroupedTestDataList);
            }

        }
        /// <summary>
        /// ISO示值误差最大误差点
        /// </summary>
        public double MaxReadingTError { get; set; }

        /// <summary>
        /// Starts as NaN formatted with the current culture; the JJF2025 calculation replaces it
        /// with the worst temperature-equivalent error, rounded to TemperatureDigit.
        /// </summary>
        private string _MaxReadingTErrorString = double.NaN.ToString();
        /// <summary>
        /// 最大误差点
        /// </summary>
        public string MaxReadingTErrorString
        {
            get { return _MaxReadingTErrorString; }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingTErrorString, value, () => MaxReadingTErrorString);
            }

        }
        /// <summary>
        /// With no UUT info, Initialize only clears results and returns, so no set points are
        /// built.
        /// </summary>
        public Pro_Transmitter_TestData()
        {
            this.Initialize();
        }
        /// <summary>
        /// The base constructor stores the UUT info, profile and accuracy first, so Initialize can
        /// build set points and tolerances from them.
        /// </summary>
        public Pro_Transmitter_TestData(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo, Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile,AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            this.Initialize();
        }

        public override List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // JJF2025 is tested before JJG mode, so a JJF2025 configuration hides the physical
                // checks even when JJG mode is on.
                if (IsJJF2025)//2025规范下隐藏物理检查和绝缘等两项
                {
                    // A new list is built on each read, so changing the returned list has no
                    // effect on this object.
                    return new List<CalibrationRecordTestItemStatus>(){
                        TestItemOfReadingError
                    };
                }
                else if (IsJJGMode)
                {
                    // Order matters only for display; IsPass looks at all four entries.
                    return new List<CalibrationRecordTestItemStatus>(){
                        TestItemOfAppearanceCheck,
                        TestItemOfInsulationResistance,
                        TestItemOfInsulationStrength,
                        TestItemOfReadingError
                    };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>(){
                        TestItemOfReadingError
                    };
                }

            }
        }


        private List<CalibrationRecordTestItemStatus> _VisualTestItemStatusList;
        /// <summary>
        /// 外观检查状态
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            get
            {
                // A non-null cached list takes precedence over the computed ones; otherwise the
                // branch order matches TestItemStatusList, minus the reading-error item.
                if (_VisualTestItemStatusList != null) return _VisualTestItemStatusList;
                if (IsJJF2025)//2025规范下隐藏物理检查和绝缘等两项
                {
                    return new List<CalibrationRecordTestItemStatus>();
                }
                else if (IsJJGMode)
                {
                    return new List<CalibrationRecordTestItemStatus>(){
                        TestItemOfAppearanceCheck,
                        TestItemOfInsulationResistance,
                        TestItemOfInsulationStrength
                    };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>();
                }
            }
        }


        /// <summary>
        /// Passes isNew = false, so existing Pass or UnPass physical-check results from a loaded
        /// record survive.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            this.InitialCalibrationItems(false,calItemsSetting);
        }
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)//初始化校验项
        {
            // Outside JJG mode nothing is touched, not even the reading-error flags set at the
            // end.
            if (!IsJJGMode) return;
            CalibrationRecordTestItemStatus calibrationStepState = CalibrationRecordTestItemStatus.Unknown;
            //外观检查
            CalibrationItem tempItem = calItemsSetting.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            // When no setting carries this code, the appearance fields keep their current values.
            if (tempItem != null)
            {
                if (tempItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckApperance = true;
                    // A result is reset to Pass only for a new record, or when it is neither Pass
                    // nor UnPass; for example a reloaded UnPass stays UnPass, while a stored
                    // NotCalibration becomes Pass again.
                    if (isNew || (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                        // Set after the aggregate; if the sub-item changes, DoAppearanceCheck
                        // reruns and writes Pass once more.
                        IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckApperance = false;
                    // Copies the configured status, for example NotCalibration, which makes
                    // DoAppearanceCheck short-circuit from then on.
                    TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Parse(tempItem.SelectedStatus.StatusID);
                }

            }

            //绝缘阻抗检验
            tempItem = calItemsSetting.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            if (tempItem != null)
            {
                if (tempItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationResistance = true;
                    // Same reset rule as the appearance check, applied to the
                    // insulation-resistance aggregate.
                    if (isNew || (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                        // Forced to Pass after the overall item, whose change may have run the
                        // check with old sub-item statuses.
                        this.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;

                        // Each changed sub-item reruns the aggregate check, so intermediate
                        // results can be UnPass while a later sub-item still holds UnPass; once
                        // all four are Pass, the aggregate ends as Pass. Measured values are not
                        // reset.
                        this.IsPassInsulationResistanceFirstItem = CalibrationRecordTestItemStatus.Pass;
                        this.IsPassInsulationResistanceSecondItem = CalibrationRecordTestItemStatus.Pass;
                        this.IsPassInsulationResistanceThirdItem = CalibrationRecordTestItemStatus.Pass;
                        this.IsPassInsulationResistanceFourthItem = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckInsulationResistance = false;
                    // Copies the configured status into the aggregate.
                    TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(tempItem.SelectedStatus.StatusID);
                }
            }

            //绝缘强度检验
            tempItem = calItemsSetting.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
            if (tempItem != null)
            {
                if (tempItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckInsulationStrength = true;
                    // Same reset rule, applied to insulation strength.
                    if (isNew || (this.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && this.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                    {
                        this.IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                        // Set after the sub-item, whose change may already have rerun the check.
                        this.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                    }
                }
                else
                {
                    IsCheckInsulationStrength = false;
                    // Copies the configured status into the aggregate.
                    TestItemOfInsulationStrength = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Parse(tempItem.SelectedStatus.StatusID);
                }
            }

            // In JJG mode the reading-error item always restarts as InCalibration, so IsPass
            // reports UnPass until Calculate sets it.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsCheckReadingError = true;
        }

        /// <summary>
        /// 用另一个测试数据的{物理检查、绝缘检查、绝缘强度} 数据,给本对象赋值
        /// </summary>
        /// <param name="testdata"></param>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            // Only runs in JJG mode, and only with another record of this same class; any other
            // type is ignored without error.
            if (!IsJJGMode) return;
            if (testdata == null) return;
            Pro_Transmitter_TestData cd = testdata as Pro_Transmitter_TestData;
            if (cd != null)
            {
                // Setting the sub-item status reruns DoAppearanceCheck, so the aggregate follows
                // the source record's result.
                IsPassFirstItem = cd.IsPassFirstItem;
                // Reading the coded items on both records creates them if needed, so the notes are
                // copied even if nobody has read them before.
                this.TestItemOfAppearanceCheckWithCode.Note = cd.TestItemOfAppearanceCheckWithCode.Note;

                IsPassInsulationStrengthItem = cd.IsPassInsulationStrengthItem;
                TestItemOfInsulationStrengthWithCode.Note = cd.TestItemOfInsulationStrengthWithCode.Note;

                // Goes through the setter, so the threshold-20 rule rederives the overall status
                // here as well.
                InsulationResistanceValue = cd.InsulationResistanceValue;
                // Each checked sub-value receives the source's overall value, not the source's own
                // sub-values, and its own threshold is applied: with 30 imported, the first
                // sub-item passes (threshold 20) while a checked second one fails (threshold 50).
                // Unchecked sub-items keep their values.
                if (this.IsCheckInsulationResistanceFirstItem) this.FirstInsulationResistanceValue = cd.InsulationResistanceValue;
                if (this.IsCheckInsulationResistanceSecondItem) this.SecondInsulationResistanceValue = cd.InsulationResistanceValue;
                if (this.IsCheckInsulationResistanceThirdItem) this.ThirdInsulationResistanceValue = cd.InsulationResistanceValue;
                if (this.IsCheckInsulationResistanceFourthItem) this.FourthInsulationResistanceValue = cd.InsulationResistanceValue;
                TestItemOfInsulationResistanceWithCode.Note = cd.TestItemOfInsulationResistanceWithCode.Note;
            }
        }
        #region JJF2025
        private double _MaxReadingTError = double.NaN;
        #endregion

        public override void Initialize()
        {
            // Results are cleared on the old set points before the early return, so even a record
            // without UUT info ends up with cleared results.
            this.Clear();
            if (this.UUTInfo == null) return;
            Pro_TemperatureTransmitterGaugeInfo uutInfo = this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            // The number of decimal digits comes from the UUT resolution, and reference values get
            // one more; for example 3 UUT digits give 4 reference digits.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
            // Rebuilds SourceProcessData from the profile; the grouped view must be built after
            // this step, because it captures the new collection.
            this.InitilizeProfile();
            this.InitilizeGroupedTestDataList();
            // Any exception from CalculateTolerance is discarded so Initialize still completes;
            // the tolerance fields then keep what was set before the exception, with
            // ToleranceOfReading left NaN by Clear if nothing ran.
            try
            {
                this.CalculateTolerance();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Flattens the cycle entries of every set point into one list and groups the view by
        /// CycleNumber. Call it again whenever SourceProcessData is replaced, because the view
        /// holds the old entries.
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (this.SourceProcessData == null) return;
            GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(this.SourceProcessData.SelectMany(t => t.SetPointDataList).ToList(), "CycleNumber");
        }

        /// <summary>
        /// Converts the text typed into set-point entries into numbers before Calculate uses them.
        /// </summary>
        public override void AssignmentData()
        {
            if (this.SourceProcessData == null) return;
            if (IsJJF2025)//2025
            {
                // In the JJF2025 path only cycle 1 is used, and its raw samples are parsed.
                if (this.SourceProcessData == null || this.SourceProcessData.Count == 0) return;
                foreach (Pro_SetPointData_Base spdb in this.SourceProcessData)
                {
                    Pro_Transmitters_SetPointData pr = spdb as Pro_Transmitters_SetPointData;
                    if (pr != null)
                    {
                        Pro_Transmitters_SingleCyclePointData cd = pr.DataCycle1 as Pro_Transmitters_SingleCyclePointData;
                        if (cd != null)
                        {
                            // A null sample list or any empty entry stops the whole method:
                            // earlier set points are already converted, while this one and all
                            // later ones are not.
                            if (cd.AscUUTCollectedDatas == null || cd.AscUUTCollectedDatas.Any(t => string.IsNullOrEmpty(t.BindingString))) return;
                            foreach (Cal2.DomainModel.Calibration.SetPointData.ProcessSetPointDataValue item in cd.AscUUTCollectedDatas)
                            {
                                double dv;
                                // double.TryParse follows the current culture; the first
                                // unparseable sample also ends the method, leaving the samples
                                // after it unconverted.
                                if (double.TryParse(item.BindingString, out dv)) item.Value = dv;
                                else return;
                            }
                            if (IsCheckDisplayValue)
                            {
                                // Display samples are handled the same way, and only when display
                                // values are checked.
                                if (cd.AscUUTDisplayCollectedDatas == null || cd.AscUUTDisplayCollectedDatas.Any(t => string.IsNullOrEmpty(t.BindingString))) return;
                                foreach (Cal2.DomainModel.Calibration.SetPointData.ProcessSetPointDataValue item in cd.AscUUTDisplayCollectedDatas)
                                {
                                    double dv;
                                    if (double.TryParse(item.BindingString, out dv)) item.Value = dv;
                                    else return;
                                }
                            }
                            
                        }
                    }
                }
            }
            else
            {
                foreach (Pro_SetPointData_Base spdb in this.SourceProcessData)
                {
                    // Every cycle entry is handled, not just cycle 1.
                    double dv = double.NaN;
                    Pro_Transmitters_SetPointData pr = spdb as Pro_Transmitters_SetPointData;
                    foreach (Pro_SingleCyclePointData_Base item in pr.SetPointDataList)
                    {
                        Pro_Transmitters_SingleCyclePointData cd = item as Pro_Transmitters_SingleCyclePointData;
                        // On a failed parse the numeric field keeps its previous value, because it
                        // is assigned only when TryParse succeeds.
                        if (double.TryParse(cd.AscRefValueStr, out dv))
                        {
                            cd.AscRefValue = dv;
                        }
                        if (double.TryParse(cd.DescRefValueStr, out dv))
                        {
                            cd.DescRefValue = dv;
                        }
                        if (double.TryParse(cd.AscRefEMFValueStr, out dv))
                        {
                            cd.AscRefEMFValue = dv;
                        }
                        if (double.TryParse(cd.DescRefEMFValueStr, out dv))
                        {
                            cd.DescRefEMFValue = dv;
                        }
                        if (double.TryParse(cd.AscUUTValueStr, out dv))
                        {
                            cd.AscUUTValue = dv;
                        }
                        if (double.TryParse(cd.DescUUTValueStr, out dv))
                        {
                            cd.DescUUTValue = dv;
                        }
                        if (double.TryParse(cd.AscUUTDisplayValueStr, out dv))
                        {
                            cd.AscUUTDisplayValue = dv;
                        }
                        if (double.TryParse(cd.DescUUTDisplayValueStr, out dv))
                        {
                            cd.DescUUTDisplayValue = dv;
                        }

                        // The error strings are formatted from error values already held by the
                        // cycle entry, not recomputed from the values just parsed; NaN errors
                        // leave the strings as they were.
                        if (!double.IsNaN(cd.AscReadingError))
                        {
                            cd.AscReadingErrorStr = DecimalDigitsRound.Round(cd.AscReadingError, this.UUTDecimalDigits);
                        }
                        if (!double.IsNaN(cd.DescReadingError))
                        {
                            cd.DescReadingErrorStr = DecimalDigitsRound.Round(cd.DescReadingError, this.UUTDecimalDigits);
                        }
                        if (!double.IsNaN(cd.HysteresisError))
                        {
                            cd.HysteresisErrorStr = DecimalDigitsRound.Round(cd.HysteresisError, this.UUTDecimalDigits);
                        }
                        // The output span is signed difference made positive; the percent errors
                        // below are expressed against it, so an error of 0.08 on a span of 16
                        // gives 0.5.
                        double range = Math.Abs((this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).OutputSignalURV - (this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo).OutputSignalLRV);

                        if (!double.IsNaN(cd.AscReadingError))
                        {
                            cd.AscReadingErrorPercent = cd.AscReadingError / range * 100;
                        }
                        if (!double.IsNaN(cd.DescReadingError))
                        {
                            cd.DescReadingErrorPencent = cd.DescReadingError / range * 100;
                        }
                    }
                }
            }
        }

    

        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Resets the result before the set points are rebuilt.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;//初始化测试结果
            if (this.Profile != null && this.Profile is Pro_TransmittersCalibrationProfile)
            {
                this.TemperatureDigit = (this.Profile as Pro_TransmittersCalibrationProfile).TemperatureDigit;//初始化温度小数点位数
            }
            // A new, empty collection replaces the old one before the guard, so after this call
            // SourceProcessData is never null, only possibly empty.
            this.SourceProcessData = new ObservableCollection<Pro_SetPointData_Base>();
            if (this.Profile == null || this.Profile.Points == null) return;
            // Builds one set point per profile point, each with Profile.Cycles cycle entries; for
            // example 5 points with 3 cycles give 5 set points, each with CycleIndex 0 to 2, and
            // SequenceNumber 1 to 5 for the points.
            for (int i = 0; i < this.Profile.Points.Count; i++)
            {
                Pro_Transmitters_SetPointData spd = new Pro_Transmitters_SetPointData(this, this.Profile.Points[i]);
                for (int j = 0; j < this.Profile.Cycles; j++)
                {
                    Pro_Transmitters_SingleCyclePointData spcd = new Pro_Transmitters_SingleCyclePointData(this);
                    spcd.CycleIndex = j;
                    spcd.SequenceNumber = i + 1;
                    spcd.SetPoint = this.Profile.Points[i].SetPoint;
                    spcd.CalibrationPoint = this.Profile.Points[i];
                    // The rising and falling reference values both start at the nominal set point
                    // until measured values are entered.
                    spcd.AscRefValue = this.Profile.Points[i].SetPoint;
                    spcd.DescRefValue = this.Profile.Points[i].SetPoint;
                    spd.SetPointDataList.Add(spcd);
                }
                // Each set point finishes its own setup only after all of its cycle entries are
                // added.
                spd.InitilizeProfile(isInitilizeRefValue);
                this.SourceProcessData.Add(spd);
            }
            // The profile rounds the calibration points using this record's settings, then the
            // collection gets its sequence numbers.
            this.Profile.RoundSetPoint(this.SourceProcessData.Select(t => t.CalibrationPoint), this);
            SequencingService.SetCollectionSequence<Pro_SetPointData_Base>(this.SourceProcessData);

        }

        /// <summary>
        /// Clears results and each set point's measured data but keeps the set-point structure, so
        /// the grid rows stay in place.
        /// </summary>
        public override void Clear()
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            this.MaxReadingError = double.NaN;
            this.ToleranceOfReading = double.NaN;
            if (this.SourceProcessData != null)
            {
                foreach (Pro_SetPointData_Base spd in this.SourceProcessData)
                {

                    spd.ClearTestData();
                }
            }
        }
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Entries of any other set-point type are ignored.
            Pro_Transmitters_SetPointData item = spData as Pro_Transmitters_SetPointData;
            if (item != null)
            {
                item.ClearTestData();
            }
        }

        public override bool IsValidData()
        {
            bool flag = false;
            // Valid only when every set point validates; see IsValidSensorData.
            if (this.IsValidSensorData())
            {
                flag = true;
            }
            return flag;
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            bool flag = false;
            Pro_Transmitters_SetPointData dp = spData as Pro_Transmitters_SetPointData;
            // Returns the set point's own ValidData result.
            if (dp.ValidData())
            {
                flag = true;
            }

            return flag;
        }

        public bool IsValidSensorData()
        {
            // An empty or null collection counts as invalid, so the error calculations that depend
            // on this check do nothing.
            if (this.SourceProcessData == null || this.SourceProcessData.Count == 0)
            {
                return false;
            }
            // Stops at the first set point that fails validation.
            foreach (Pro_SetPointData_Base spd in this.SourceProcessData)
            {
                if (!spd.ValidData())
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Calculate()
        {
            System.Text.StringBuilder errorBuilder = new System.Text.StringBuilder();

            // When the UUT info is not the transmitter type, Calculate returns false before
            // NoPassContent or TestResult are touched.
            if (!this.CalculateTolerance()) return false;
            if (IsJJF2025)//2025
            {
                // The JJF2025 path skips the physical checks, which TestItemStatusList also hides
                // in that case.
                CalculateErrorBasedOnJJF2025(errorBuilder);
            }
            else
            {
                //外观检查
                if (IsJJGMode)
                {
                    // Physical checks are evaluated only in JJG mode, and each failure adds one
                    // localized line to the no-pass text.
                    if (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        if (!DoAppearanceCheck())
                        {
                            errorBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED"));
                        }
                    }

                    //绝缘测试
                    if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        if (!DoIsPassInsulationResistance())
                        {
                            errorBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED"));
                        }
                    }

                    //绝缘强度测试
                    if (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
                    {
                        if (!DoIsPassInsulationStrength())
                        {
                            errorBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED"));
                        }
                    }
                }

                // After the physical checks, JJG mode computes reading errors per set point; any
                // other mode uses the ISO path, which also judges hysteresis.
                if (IsJJGMode) CalculateError(errorBuilder);
                else CalculateErrorBasedOnISO(errorBuilder);
            }
            // Holds one line per failed item, and an empty string when everything passed.
            this.NoPassContent = errorBuilder.ToString();
            this.TestResult = this.IsPass();
            return this.TestResult == CalibrationRecordTestItemStatus.Pass;
        }
      
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Items count as passed only when Pass or NotCalibration; InCalibration, Unknown and
            // UnPass all make the record UnPass. For example, a JJG record whose reading error
            // stays InCalibration fails.
            return this.TestItemStatusList.All(t => t == CalibrationRecordTestItemStatus.Pass || t == CalibrationRecordTestItemStatus.NotCalibration) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }
        public override string GetNoPassItem()
        {
            return this.NoPassContent;
        }
        public override void DataMapping()
        {
            // Points every set point and each of its cycle entries back at this object; a null
            // collection is left alone.
            if (this.SourceProcessData != null)
            {
                foreach (Pro_SetPointData_Base spd in this.SourceProcessData)
                {
                    spd.TestData = this;
                    foreach (Pro_SingleCyclePointData_Base sdp in (spd as Pro_Transmitters_SetPointData).SetPointDataList)
                    {
                        sdp.TestData = this;
                    }
                }
            }
        }

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // Returns NaN for any input; tolerances here are held at record level in
            // ToleranceOfReading and ToleranceOfDisplayReading.
            return double.NaN;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            // Returns true for any input without computing anything.
            return true;
        }

        public int GetDecimalDigitsByLengthAndRange()
        {
            // Returns 2 in every case, independent of length or range.
            return 2;
        }

        public bool CalculateTolerance()
        {
            Pro_TemperatureTransmitterGaugeInfo tgi = this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            if (tgi == null)
            {
                return false;
            }
            // The tolerance is FullScaleAccuracy percent of the output span: accuracy 0.5 on an
            // output of 4 to 20 gives 0.5 × 16 × 0.01 = 0.08. Math.Abs keeps it positive for
            // reversed spans or negative accuracy.
            this.ToleranceOfReading = Math.Abs((tgi.FullScaleAccuracy) * Math.Abs(tgi.OutputSignalURV - tgi.OutputSignalLRV) * 0.01);
            // Hysteresis is judged against the same tolerance as reading error.
            this.ToleranceOfHysteresis = this.ToleranceOfReading;
            // The display tolerance uses the input span instead: 0.5 on 0 to 100 gives 0.5. When
            // display values are not checked it is NaN, and comparisons against NaN are always
            // false.
            if (IsCheckDisplayValue) this.ToleranceOfDisplayReading = Math.Abs((tgi.FullScaleAccuracy) * Math.Abs(tgi.InputSignalURV - tgi.InputSignalLRV) * 0.01);
            else this.ToleranceOfDisplayReading = double.NaN;

            return true;
        }

        void CalculateError(System.Text.StringBuilder NoPassContentStringBuilder)
        {
            // Invalid set-point data leaves every reading-error result unchanged.
            if (!this.IsValidSensorData())
            {
                return;
            }
            //精度公差计算
            Pro_TemperatureTransmitterGaugeInfo touti = this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            List<double> praMaxList = new List<double>();
            foreach (Pro_Transmitters_SetPointData spd in this.SourceProcessData)
            {
                // Each set point computes its own errors with this record's digits and tolerances;
                // the record then reads them back through UUTValueError and UUTDisplayValueError.
                spd.Calculate(this.UUTDecimalDigits, ToleranceOfReading, ToleranceOfDisplayReading);
            }
            // The worst error keeps its sign: with a maximum of 0.03 and a minimum of -0.05 the
            // result is -0.05, while on equal magnitudes the maximum wins.
            double worstError = this.SourceProcessData.Max(t => t.UUTValueError);
            double minError = this.SourceProcessData.Min(t => t.UUTValueError);
            if (Math.Abs(minError) > Math.Abs(worstError))
            {
                worstError = minError;
            }

            this.MaxReadingError = worstError;
            this.MaxReadingErrorStr = DecimalDigitsRound.Round(this.MaxReadingError, this.UUTDecimalDigits);
            // The display error uses the same signed worst-case rule, rounded to TemperatureDigit
            // rather than to the UUT digits.
            worstError = this.SourceProcessData.Max(t=>(t as Pro_Transmitters_SetPointData).UUTDisplayValueError);
            minError = this.SourceProcessData.Min(t => (t as Pro_Transmitters_SetPointData).UUTDisplayValueError);
            if (Math.Abs(minError) > Math.Abs(worstError))
            {
                worstError = minError;
            }

            this.MaxDisplayReadingError = worstError;
            this.MaxDisplayReadingErrorStr = DecimalDigitsRound.Round(this.MaxDisplayReadingError, this.TemperatureDigit);

            // Only the reading-error string decides validity here; the display string is not
            // considered.
            if (!string.IsNullOrEmpty(this.MaxReadingErrorStr))
            {
                this.IsAllValueCalculatedValid = true;
            }
            else
            {
                this.IsAllValueCalculatedValid = false;
            }

            bool isAllPass = true;

            // Compared by magnitude: a worst error of -0.09 against a tolerance of 0.08 fails. The
            // message gives the tolerance padded to the UUT digits, the worst error and the output
            // unit name.
            if (Math.Abs(this.MaxReadingError) > Math.Abs(this.ToleranceOfReading))
            {
                isAllPass = false;
                NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"),
                    DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfReading, this.UUTDecimalDigits),
                    this.MaxReadingErrorStr, touti.OutputSignalUnit.Name));
            }
            if (IsCheckDisplayValue)
            {
                // The display check can fail the reading-error item independently and reports its
                // message in the input unit.
                if (Math.Abs(this.MaxDisplayReadingError) > Math.Abs(this.ToleranceOfDisplayReading))
                {
                    isAllPass = false;
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DISPLAYINDICATEDATAMAXERRORPOINT"),
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfDisplayReading, this.TemperatureDigit),
                        this.MaxDisplayReadingErrorStr, touti.InputSignalUnit.Display));
                }
            }
            if (isAllPass)
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                this.IsReadingErrorPass = true;
            }
            else
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                this.IsReadingErrorPass = false;
            }
        }

        void CalculateErrorBasedOnISO(System.Text.StringBuilder NoPassContentStringBuilder)
        {
            // Invalid set-point data leaves the ISO results unchanged.
            if (!this.IsValidSensorData()) return;
            Pro_TemperatureTransmitterGaugeInfo touti = this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            // Signed span made positive; every percent error below is relative to this output
            // span.
            double range = Math.Abs(touti.OutputSignalLRV - touti.OutputSignalURV);
            //精度公差计算
            List<double> praMaxList = new List<double>();
            foreach (Pro_Transmitters_SetPointData spd in this.SourceProcessData)
            {
                // Each set point shows the record's display tolerance text.
                spd.UUTDisplayValueToleranceStr = this.ToleranceOfDisplayReadingStr;
                foreach (Pro_Transmitters_SingleCyclePointData spcd in spd.SetPointDataList)
                {
                    // Per cycle, rising and falling errors are the UUT output minus the set
                    // point's UUTRefMEFValue, rounded to UUT digits, with percents of the span at
                    // 2 digits; hysteresis is the absolute rising-minus-falling difference.
                    // Example: rising 12.05 and falling 11.98 against 12.00 give 0.05, -0.02 and
                    // 0.07.
                    spcd.CalulateDisplayISO();

                    //上升示值误差
                    spcd.AscReadingError = DecimalDigitsRound.RoundDouble(spcd.AscUUTValue - spd.UUTRefMEFValue, UUTDecimalDigits);
                    //上升示值误差百分比
                    spcd.AscReadingErrorPercent = DecimalDigitsRound.RoundDouble(spcd.AscReadingError / range * 100, 2);

                    //下降示值误差
                    spcd.DescReadingError = DecimalDigitsRound.RoundDouble(spcd.DescUUTValue - spd.UUTRefMEFValue, UUTDecimalDigits);
                    ////下降示值误差百分比
                    spcd.DescReadingErrorPencent = DecimalDigitsRound.RoundDouble(spcd.DescReadingError / range * 100, 2);

                    //迟滞误差
                    spcd.HysteresisError = DecimalDigitsRound.RoundDouble(Math.Abs(spcd.AscUUTValue - spcd.DescUUTValue), this.UUTDecimalDigits);

                    // Display errors compare the displayed value with the nominal set point,
                    // rounded to TemperatureDigit.
                    spcd.AscUUTDisplayError = DecimalDigitsRound.RoundDouble(spcd.AscUUTDisplayValue - spd.SetPoint, TemperatureDigit);
                    //下降示值误差
                    spcd.DescUUTDisplayError = DecimalDigitsRound.RoundDouble(spcd.DescUUTDisplayValue - spd.SetPoint, TemperatureDigit);

                    //是否合格
                    double dmax = PressureDataCalculator.GetAbsMaxValue(new List<double>() { spcd.AscReadingError, spcd.DescReadingError });
                    // A cycle passes when the worse of its rising and falling errors and its
                    // hysteresis are both within tolerance; with tolerance 0.08, errors 0.05 and
                    // -0.09 fail.
                    spcd.Passed = Math.Abs(dmax) <= Math.Abs(this.ToleranceOfReading) && Math.Abs(spcd.HysteresisError) <= Math.Abs(this.ToleranceOfHysteresis);
                }
                // Collects rising and falling display errors of all cycles into one list and
                // reduces it to the set point's worst display error.
                spd.UUTDisplayValueError = PressureDataCalculator.GetAbsMaxValue(spd.SetPointDataList.SelectMany(t => { List<double> tList = new List<double>(); tList.Add((t as Pro_Transmitters_SingleCyclePointData).AscUUTDisplayError); tList.Add((t as Pro_Transmitters_SingleCyclePointData).DescUUTDisplayError); return tList; }).ToList());
                spd.UUTDisplayValueErrorStr = DecimalDigitsRound.Round(spd.UUTDisplayValueError, TemperatureDigit);
                // The set-point reading and hysteresis errors are reduced over all cycles in the
                // same way, then judged against the record tolerances.
                spd.UUTValueError = PressureDataCalculator.GetAbsMaxValue(spd.SetPointDataList.SelectMany(t => new List<double>() { t.AscReadingError, t.DescReadingError }).ToList());
                spd.UUTHysteresisError = PressureDataCalculator.GetAbsMaxValue(spd.SetPointDataList.Select(t => t.HysteresisError).ToList());
                spd.ReadingErrorPassed = Math.Abs(spd.UUTValueError) <= Math.Abs(this.ToleranceOfReading) && Math.Abs(spd.UUTHysteresisError) <= Math.Abs(this.ToleranceOfHysteresis);
                spd.DisplayErrorPassed = Math.Abs(spd.UUTDisplayValueError) <= Math.Abs(this.ToleranceOfDisplayReading);
            }

            // Record-level worst errors are reduced from the set-point values; the percent uses
            // the same output span.
            this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(this.SourceProcessData.Select(t => t.UUTValueError).ToList());
            this.MaxReadingErrorStr = DecimalDigitsRound.Round(this.MaxReadingError, this.UUTDecimalDigits);
            this.MaxReadingErrorPercentStr = DecimalDigitsRound.Round(this.MaxReadingError / range * 100, 2);

            // Validity starts from the reading-error string, and an empty hysteresis or display
            // string below turns it false.
            if (!string.IsNullOrEmpty(this.MaxReadingErrorStr)) this.IsAllValueCalculatedValid = true;
            else this.IsAllValueCalculatedValid = false;


            this.MaxHysteresisError = PressureDataCalculator.GetAbsMaxValue(this.SourceProcessData.Select(t => t.UUTHysteresisError).ToList());
            this.MaxHysteresisErrorStr = DecimalDigitsRound.Round(this.MaxHysteresisError, this.UUTDecimalDigits);
            this.MaxHysteresisErrorPercentStr = DecimalDigitsRound.Round(this.MaxHysteresisError / range * 100, 2);


            if (!string.IsNullOrEmpty(this.MaxHysteresisErrorStr)) this.IsAllValueCalculatedValid = this.IsAllValueCalculatedValid;
            else this.IsAllValueCalculatedValid = false;

            this.MaxDisplayReadingError = PressureDataCalculator.GetAbsMaxValue(this.SourceProcessData.Select(t => (t as Pro_Transmitters_SetPointData).UUTDisplayValueError).ToList());
            this.MaxDisplayReadingErrorStr = DecimalDigitsRound.Round(this.MaxDisplayReadingError, TemperatureDigit);

            if (!string.IsNullOrEmpty(this.MaxDisplayReadingErrorStr)) this.IsAllValueCalculatedValid = this.IsAllValueCalculatedValid;
            else this.IsAllValueCalculatedValid = false;

            bool isAllPass = true;

            //判断示值误差
            if (Math.Abs(this.MaxReadingError) > Math.Abs(this.ToleranceOfReading))
            {
                isAllPass = false;
                NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"),
                    DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfReading, this.UUTDecimalDigits),
                    this.MaxReadingErrorStr, touti.OutputSignalUnit.Name));
            }
            if (isAllPass)
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                this.IsReadingErrorPass = true;
            }
            else
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                this.IsReadingErrorPass = false;
            }

            ////判断迟滞误差
            if (Math.Abs(this.MaxHysteresisError) > Math.Abs(this.ToleranceOfHysteresis))
            {
                isAllPass = false;
                NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESISMAXERRORPOINT"),
                   DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfHysteresis, this.UUTDecimalDigits),
                   this.MaxHysteresisErrorStr, touti.OutputSignalUnit.Name));
            }
            if (isAllPass)
            {
                this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                this.IsHysteresisErrorPass = true;
            }
            else
            {
                this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                this.IsHysteresisErrorPass = false;
            }
        }

        void CalculateErrorBasedOnJJF2025(System.Text.StringBuilder NoPassContentStringBuilder)
        {
            Pro_TransmittersCalibrationProfile profile = this.Profile as Pro_TransmittersCalibrationProfile;
            Pro_TemperatureTransmitterGaugeInfo uutInfo = this.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
            // Without a transmitter profile and UUT info nothing is computed, and the previous
            // results stay.
            if (profile == null || uutInfo == null) return;
            TCConverterBase tC_CL = null;
            // Spans are signed here, not made positive, and they scale corrections and the
            // temperature-equivalent error below.
            double oRange = uutInfo.OutputSignalURV - uutInfo.OutputSignalLRV;
            double iRange = uutInfo.InputSignalURV - uutInfo.InputSignalLRV;
            // The compensation value comes from the profile; CompensationTemperatureValue is not
            // read here.
            double WC = profile.CompenstationWire;
            Pro_SetPointData_Base uncPoint;
            foreach (Pro_SetPointData_Base spdb in this.SourceProcessData)
            {
                Pro_Transmitters_SetPointData spd = spdb as Pro_Transmitters_SetPointData;//Pro_Transmitters_SetPointData
                if (spd != null)
                {
                    // Each set point receives the record's tolerance text for display.
                    spd.UUTValueToleranceStr = this.ToleranceOfReadingStr;//公差比较特殊，需要传入
                    Pro_Transmitters_SingleCyclePointData cpd = spd.DataCycle1 as Pro_Transmitters_SingleCyclePointData;
                    if (cpd != null)
                    {
                        // Only cycle 1 is used: its samples are averaged and rounded to 7 digits,
                        // and the result is written both as the rising UUT value and as the set
                        // point's average.
                        cpd.AscUUTValue = spd.UUTAverageValue = Math.Round(cpd.AscUUTCollectedDatas.Average(t=>t.Value),7);//跳转换成
                        spd.UUTAverageValueStr = DecimalDigitsRound.Round(spd.UUTAverageValue, UUTDecimalDigits);
                        // Only for an input type flagged IsTCType is a correction computed;
                        // otherwise CorrectionValue is not assigned here and its current value is
                        // added below.
                        if (uutInfo.IsTCType)
                        {//计算补偿数
                            tC_CL = TSensorConverterHelper.GetTCConversion(uutInfo.InputSignalType.UUTTypeID);
                            // The converter is chosen by the input signal's UUTTypeID and
                            // evaluated at the set point in the input unit.
                            double r = tC_CL.DC(new Temperature(spdb.SetPoint, uutInfo.InputSignalUnit));
                            // Correction in output units: WC divided by r, scaled by output span
                            // over input span; with WC 0.02, r 0.04, spans 16 and 400 it is 0.5 ×
                            // 0.04 = 0.02.
                            spd.CorrectionValue = Math.Round((WC / r) * (oRange / iRange), 7);
                        }
                        spd.CorrectedValue = Math.Round(cpd.AscUUTValue + spd.CorrectionValue, 7);
                        // Error is the corrected value minus UUTRefMEFValue; it feeds both the
                        // cycle and the set point.
                        cpd.AscReadingError = spd.UUTValueError = Math.Round(spd.CorrectedValue - spd.UUTRefMEFValue, 7);
                        // Converts the output error to input units by the span ratio: 0.016 × 400
                        // / 16 = 0.4, rounded to TemperatureDigit.
                        spd.Delta_t = Cal2.DomainModel.Calibration.SetPointData.Temperatures.CalculatorWithDigitsRound.RoundDouble(spd.UUTValueError * (iRange / oRange), TemperatureDigit);
                        spd.Delta_tString = DecimalDigitsRound.Round(spd.Delta_t, TemperatureDigit);
                        // Pass means the magnitude is within ToleranceOfReading; cycle and set
                        // point share the verdict.
                        spd.Passed = spd.ReadingErrorPassed = cpd.Passed = Math.Abs(spd.UUTValueError) <= ToleranceOfReading;
                        if (IsCheckDisplayValue)
                        {
                            spd.UUTDisplayValueToleranceStr = this.ToleranceOfDisplayReadingStr;//公差比较特殊，需要传入
                            if (uutInfo.IsTCType)
                            {//计算补偿数
                                // The display correction is WC divided by r, with no span scaling,
                                // because the display already reads in input units.
                                double r = tC_CL.DC(new Temperature(spdb.SetPoint, uutInfo.InputSignalUnit));
                                spd.DisplayCorrectionValue = Math.Round((WC / r), 7);
                            }
                            // Display samples of cycle 1 are averaged; the corrected display value
                            // is compared with UUTRefValue, not with UUTRefMEFValue.
                            spd.UUTDisplayAverageValue = cpd.AscUUTDisplayValue = Math.Round(cpd.AscUUTDisplayCollectedDatas.Average(t => t.Value), 7);
                            spd.UUTDisplayAverageValueStr = DecimalDigitsRound.Round(spd.UUTDisplayAverageValue, TemperatureDigit);
                            spd.DisplayCorrectedValue = Math.Round(spd.UUTDisplayAverageValue + spd.DisplayCorrectionValue, 7);
                            spd.UUTDisplayValueError = Cal2.DomainModel.Calibration.SetPointData.Temperatures.CalculatorWithDigitsRound.RoundDouble(spd.DisplayCorrectedValue - spd.UUTRefValue, 7);
                            spd.UUTDisplayValueErrorStr = DecimalDigitsRound.Round(spd.UUTDisplayValueError, TemperatureDigit);
                            spd.DisplayErrorPassed = Math.Abs(spd.UUTDisplayValueError) <= ToleranceOfDisplayReading;
                            // The set point passes only if both the output check and the display
                            // check pass.
                            spd.Passed = spd.DisplayErrorPassed == true && spd.Passed == true;
                        }
                    }
                    // A parseable uncertainty text is stored as a number and rewritten rounded to
                    // TemperatureDigit; unparseable text is left as typed.
                    if (!string.IsNullOrEmpty(spd.UncertaintyValueString))//不确定度
                    {
                        double uValue;
                        if (Double.TryParse(spd.UncertaintyValueString, out uValue))
                        {
                            spd.UncertaintyValue = uValue;
                            spd.UncertaintyValueString = DecimalDigitsRound.Round(uValue, TemperatureDigit);
                        }
                    }
                }
            }
            //不确定度
            uncPoint = this.SourceProcessData.DefaultIfEmpty(null).Aggregate((Pro_SetPointData_Base _max,
                            Pro_SetPointData_Base next) => _max != null && !(next.UncertaintyValue > _max.UncertaintyValue) ? _max : next);
            // The Aggregate above keeps the set point with the largest UncertaintyValue, with ties
            // keeping the earlier point. Its value is rounded to TemperatureDigit and halved for
            // Uncertainty, so 0.24 gives 0.12 plus the input unit, while EUncertainty keeps the
            // text unchanged.
            if (!string.IsNullOrEmpty(uncPoint.UncertaintyValueString))
            {
                uutInfo.Uncertainty = string.Format("{0}{1}", Math.Round(DecimalDigitsRound.RoundDouble(uncPoint.UncertaintyValue, TemperatureDigit) / 2, 7), uutInfo.InputSignalUnit.Display);
                uutInfo.EUncertainty = string.Format("{0}{1}", uncPoint?.UncertaintyValueString, uutInfo.InputSignalUnit.Display);
            }
                
            List<double> maxErrorList = new List<double>();
            // Signed worst error over all set points: the larger magnitude of the maximum and the
            // minimum wins, and on a tie the maximum is kept.
            double worstError = this.SourceProcessData.Max(t => t.UUTValueError);
            double minError = this.SourceProcessData.Min(t => t.UUTValueError);
            if (Math.Abs(minError) > Math.Abs(worstError)) worstError = minError;
            this.MaxReadingError = worstError;
            this.MaxReadingErrorStr = DecimalDigitsRound.Round(this.MaxReadingError, this.UUTDecimalDigits);

            // The same rule applied to Delta_t gives the worst error in input units.
            worstError = this.SourceProcessData.Max(t => (t as Pro_Transmitters_SetPointData).Delta_t);
            minError = this.SourceProcessData.Min(t => (t as Pro_Transmitters_SetPointData).Delta_t);
            if (Math.Abs(minError) > Math.Abs(worstError)) worstError = minError;
            this.MaxReadingTError = worstError;
            this.MaxReadingTErrorString = DecimalDigitsRound.Round(this.MaxReadingTError, this.TemperatureDigit);

            // The worst display error is refreshed only when display values are checked; otherwise
            // it keeps its old value.
            if (IsCheckDisplayValue)
            {
                worstError = this.SourceProcessData.Max(t => (t as Pro_Transmitters_SetPointData).UUTDisplayValueError);
                minError = this.SourceProcessData.Min(t => (t as Pro_Transmitters_SetPointData).UUTDisplayValueError);
                if (Math.Abs(minError) > Math.Abs(worstError)) worstError = minError;
                this.MaxDisplayReadingError = worstError;
                this.MaxDisplayReadingErrorStr = DecimalDigitsRound.Round(this.MaxDisplayReadingError, this.TemperatureDigit);
            }

            if (!string.IsNullOrEmpty(this.MaxReadingErrorStr))
            {
                this.IsAllValueCalculatedValid = true;
            }
            else
            {
                this.IsAllValueCalculatedValid = false;
            }
            bool isAllPass = true;

            // Same magnitude test and message as the JJG path; only reading error, plus display
            // when checked, decides the item.
            if (Math.Abs(this.MaxReadingError) > Math.Abs(this.ToleranceOfReading))
            {
                isAllPass = false;
                NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"),
                    DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfReading, this.UUTDecimalDigits),
                    this.MaxReadingErrorStr, uutInfo.OutputSignalUnit.Name));
            }
            if (IsCheckDisplayValue)
            {
                if (Math.Abs(this.MaxDisplayReadingError) > Math.Abs(this.ToleranceOfDisplayReading))
                {
                    isAllPass = false;
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DISPLAYINDICATEDATAMAXERRORPOINT"),
                    DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfDisplayReading, this.TemperatureDigit),
                    this.MaxDisplayReadingErrorStr, uutInfo.InputSignalUnit.Display));
                }
            }

            if (isAllPass)
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                this.IsReadingErrorPass = true;
            }
            else
            {
                this.TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                this.IsReadingErrorPass = false;
            }
        }

        /// <summary>
        /// Builds chart points from cycle 1 only: the rising pass in set-point order, then the
        /// falling pass in reverse order, so 3 points chart as P1, P2, P3, then P3, P2, P1.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Pro_Transmitter_TestData testData)
        {
            ObservableCollection<ChartPoint> cps = new ObservableCollection<ChartPoint>();

            // Null or empty data gives an empty collection, not null.
            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        Pro_SingleCyclePointData_Base spdb = testData.SourceProcessData[i].DataCycle1;
                        if (spdb != null)
                        {
                            // Points whose error is NaN, for example points not yet calculated,
                            // are left out of the chart.
                            if (!double.IsNaN(spdb.AscReadingError))
                            {
                                ChartPoint cp = new ChartPoint();
                                cp.SetPoint = spdb.SetPoint;
                                cp.Error = spdb.AscReadingError;
                                cp.ErrorPercent = spdb.AscReadingErrorPercent;
                                // Every point carries the record-wide tolerance, because no
                                // per-point tolerance exists.
                                cp.Tolerance = testData.ToleranceOfReading;
                                cp.DecimalDigits = testData.UUTDecimalDigits;
                                cp.Stroke = Stroke.Up;
                                cps.Add(cp);
                            }
                        }


                    }
                }

                // Walking backwards puts the falling pass after the rising one, from the highest
                // index down.
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {

                        Pro_SingleCyclePointData_Base spdb = testData.SourceProcessData[i].DataCycle1;
                        if (spdb != null)
                        {

                            if (!double.IsNaN(spdb.DescReadingError))
                            {
                                ChartPoint cp = new ChartPoint();
                                cp.SetPoint = spdb.SetPoint;
                                cp.Error = spdb.DescReadingError;
                                cp.ErrorPercent = spdb.DescReadingErrorPencent;
                                cp.Tolerance = testData.ToleranceOfReading;
                                cp.DecimalDigits = testData.UUTDecimalDigits;
                                cp.Stroke = Stroke.Down;
                                cps.Add(cp);
                            }
                        }
                    }
                }
            }
            return cps;
        }

        /// <summary>
        /// Fills UUT readings with the reference values so that the record reads as if the UUT
        /// matched the reference.
        /// </summary>
        public override void PaddingTestData()
        {
            if (this.SourceProcessData == null) return;
            Pro_Transmitters_SingleCyclePointData cycleData1 = null;
            Pro_Transmitters_SingleCyclePointData cycleData2 = null;
            Pro_Transmitters_SingleCyclePointData cycleData3 = null;
            foreach (Pro_SetPointData_Base spdb in this.SourceProcessData)
            {
                Pro_Transmitters_SetPointData spd = spdb as Pro_Transmitters_SetPointData;
                // Set points of another type, or without a cycle 1, are skipped.
                if (spd == null) continue;
                cycleData1 = spd.DataCycle1 as Pro_Transmitters_SingleCyclePointData;
                cycleData2 = spd.DataCycle2 as Pro_Transmitters_SingleCyclePointData;
                cycleData3 = spd.DataCycle3 as Pro_Transmitters_SingleCyclePointData;

                if (cycleData1 == null)
                {
                    continue;
                }
                // In the JJF2025 path only cycle 1's samples are filled; only Value is written,
                // not BindingString, so a later AssignmentData call parses the strings again and
                // overwrites these values.
                if (IsJJF2025)//2025规范
                {
                    foreach (Cal2.DomainModel.Calibration.SetPointData.ProcessSetPointDataValue item in cycleData1.AscUUTCollectedDatas)
                    {
                        if (item != null)
                        {
                            item.Value = spd.UUTRefMEFValue;
                        }
                    }
                    if (IsCheckDisplayValue)
                    {
                        // Display samples take UUTRefValue, the reference that the JCF2025 display
                        // error is measured against, and are filled only when display values are
                        // checked.
                        foreach (Cal2.DomainModel.Calibration.SetPointData.ProcessSetPointDataValue item in cycleData1.AscUUTDisplayCollectedDatas)
                        {
                            if (item != null)
                            {
                                item.Value = spd.UUTRefValue;
                            }
                        }
                    }
                }
                else
                {
                    // Otherwise rising and falling values of up to three cycles are filled: output
                    // readings from UUTRefMEFValue and display readings from UUTRefValue, matching
                    // what the ISO error formulas subtract.
                    cycleData1.AscUUTDisplayValue = spd.UUTRefValue;
                    cycleData1.DescUUTDisplayValue = spd.UUTRefValue;
                    cycleData1.AscUUTValue = spd.UUTRefMEFValue;
                    cycleData1.DescUUTValue = spd.UUTRefMEFValue;

                    // Cycles 2 and 3 are optional and are filled only when present.
                    if (cycleData2 != null)
                    {
                        cycleData2.AscUUTDisplayValue = spd.UUTRefValue;
                        cycleData2.DescUUTDisplayValue = spd.UUTRefValue;
                        cycleData2.AscUUTValue = spd.UUTRefMEFValue;
                        cycleData2.DescUUTValue = spd.UUTRefMEFValue;
                    }
                    if (cycleData3 != null)
                    {
                        cycleData3.AscUUTDisplayValue = spd.UUTRefValue;
                        cycleData3.DescUUTDisplayValue = spd.UUTRefValue;
                        cycleData3.AscUUTValue = spd.UUTRefMEFValue;
                        cycleData3.DescUUTValue = spd.UUTRefMEFValue;
                    }
                }
            }
        }
    }
}
