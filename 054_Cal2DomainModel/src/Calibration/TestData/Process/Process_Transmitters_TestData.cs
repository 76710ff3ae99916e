/*
 * Holds one process transmitter calibration record, made up of three pass/fail checks the operator
 * enters (appearance, insulation resistance, insulation strength) and a reading-error check
 * computed from measured readings. InitialCalibrationItems turns each check on or off from the
 * selected calibration items. Property setters re-judge a check whenever one of its input flags or
 * measured values changes. InitilizeProfile builds SourceProcessData as one row per profile point,
 * each holding one entry per cycle. AssignmentData parses and rounds the entered strings.
 * Calculate then derives the tolerances, runs the checks and the error search, and combines the
 * four statuses into TestResult plus a block of failure messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Xml.Serialization;
using Cal2.Core.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;


namespace Cal2.DomainModel.Calibration.TestData.Process
{
	/// <summary>
	/// 压力变送器数据.
	/// </summary>
	[Serializable()]
    public class Process_Transmitters_TestData : TestDataBase
	{
        #region 构造函数
        /// <summary>
        /// Runs Initialize at once. If UUTInfo is null at that point, Initialize stops right after
        /// Clear, so SourceProcessData stays unset and no grouped view is built.
        /// </summary>
        public Process_Transmitters_TestData()
            {
                Initialize();
            }

        /// <summary>
        /// Initialize runs after the base constructor and reads UUTInfo and Profile as the base
        /// leaves them. When UUTInfo is a ProcessTransmittersGaugeInfo, the decimal digits are set
        /// and the set-point rows are built here.
        /// </summary>
        public Process_Transmitters_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
                : base(uutInfo, profile, accuracy)
            {
                Initialize();
            }
        #endregion 构造函数

        /// <summary>
        /// 表征计量器具检定结果的集合
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList 
        {
            // Builds a fresh four-entry list on every read, so it always reflects the current
            // statuses. IsPass judges the whole record from exactly these four values, including
            // the reading-error status.
            get { return new List<CalibrationRecordTestItemStatus>
            { 
                TestItemOfAppearanceCheck,
                TestItemOfInsulationResistance,
                TestItemOfInsulationStrength,
                TestItemOfReadingError
            }; }
        }


        /// <summary>
        /// 表征计量器具环境检查检定结果的集合
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList  
		{
            // Same as TestItemStatusList but without the reading-error status, so it covers only
            // the three operator-judged checks.
            get { return new List<CalibrationRecordTestItemStatus>
            { 
                TestItemOfAppearanceCheck,
                TestItemOfInsulationResistance,
                TestItemOfInsulationStrength
            }; }
		}


		/// <summary>
		/// 初始化计量项目
		/// </summary> 
		/// <param name="calItemsSetting"></param>
		public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting) 
		{
			// The inherited entry point treats the record as existing. Results already judged Pass
			// or UnPass are therefore kept rather than reset.
			InitialCalibrationItems(false, calItemsSetting);
		}
		
		/// <summary>
		/// 初始化计量项目
		/// </summary> 
		/// <param name="calItemsSetting"></param>
		public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
		{
			//外观检查
			CalibrationItem appearencItem = calItemsSetting.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
			// If no item with this code is in the settings, both the appearance flag and its
			// result keep their current values.
			if (appearencItem != null)
			{
				// An item selected as InCalibration means the check is performed. Any other
				// selected status is copied into the result as it is, and the check is switched
				// off.
				if (appearencItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
				{
					IsCheckApperance = true;

					// Resets to Pass only for a new record, or when the stored result is not
					// already a verdict. For example, a stored NotCalibration or InCalibration
					// becomes Pass, while a stored UnPass survives a reload.
					if (isNew || (TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && TestItemOfAppearanceCheck !=
					   CalibrationRecordTestItemStatus.UnPass))
					{
						TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
						// Setting the first-item flag runs DoAppearanceCheck when the value
						// changes. Because the result was set to Pass on the previous line, that
						// re-check also yields Pass.
						IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
					}
				}
				else
				{
					IsCheckApperance = false;
					// Carries the item's chosen status (for example NotCalibration) straight into
					// the check's result, which makes the Do* method and Calculate skip this
					// check.
					TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Parse(appearencItem.SelectedStatus.StatusID);
				}
			}


			CalibrationItem insulationResistanceItem = calItemsSetting.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
			if (insulationResistanceItem != null)
			{
				if (insulationResistanceItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
				{
					IsCheckInsulationResistance = true;

					if (isNew || (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationResistance !=
					   CalibrationRecordTestItemStatus.UnPass))
					{
						// This assignment can trigger DoIsPassInsulationResistance while the
						// result may still be NotCalibration, in which case it returns early. That
						// is why the result and the four sub-item flags are all forced to Pass
						// explicitly on the following lines.
						IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;

						TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
						IsPassInsulationResistanceFirstItem = CalibrationRecordTestItemStatus.Pass;
						IsPassInsulationResistanceSecondItem = CalibrationRecordTestItemStatus.Pass;
						IsPassInsulationResistanceThirdItem = CalibrationRecordTestItemStatus.Pass;
						IsPassInsulationResistanceFourthItem = CalibrationRecordTestItemStatus.Pass;
					}

				}
				else
				{
					IsCheckInsulationResistance = false;
					TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Parse(insulationResistanceItem.SelectedStatus.StatusID);

				}
			}



			// Same pattern as above for insulation strength: a missing item leaves its state
			// untouched.
			CalibrationItem insulationStrengthItem = calItemsSetting.Where(t => t.Code == "InsulationStrength").FirstOrDefault();
			if (insulationStrengthItem != null)
			{
				if (insulationStrengthItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
				{
					IsCheckInsulationStrength = true;

					if (isNew || (TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && TestItemOfInsulationStrength !=
					   CalibrationRecordTestItemStatus.UnPass))
					{
						// If the result is NotCalibration at this moment, the re-check triggered
						// by this setter returns early without changing it. The next line sets
						// Pass directly so the result ends as Pass either way.
						IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
						TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
					}
				}
				else
				{
					IsCheckInsulationStrength = false;
					TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Parse(insulationStrengthItem.SelectedStatus.StatusID);
				}
			}

			// The reading-error check is always switched on and left InCalibration. It only gets a
			// verdict when CalculateError runs with valid data.
			TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
			IsCheckReadingError = true;
		}


        /// <summary>
        /// Copies a subset of the operator inputs from another record of the same type. A null
        /// argument or a record of another type is silently ignored.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (testdata != null) 
            {
                Process_Transmitters_TestData itemTestData = testdata as Process_Transmitters_TestData;
                if (itemTestData != null) 
                {
                    // Goes through the setter, so when the value differs DoAppearanceCheck
                    // re-judges this record's appearance result from the copied flag.
                    this.IsPassFirstItem = itemTestData.IsPassFirstItem;

                    // Also goes through the setter, so a change re-judges insulation strength
                    // here.
                    this.IsPassInsulationStrengthItem = itemTestData.IsPassInsulationStrengthItem;
                    // The value setter also recomputes IsPassInsulationResistanceItem from the 20
                    // threshold. The four individual sub-item values are not copied.
                    this.InsulationResistanceValue = itemTestData.InsulationResistanceValue;

                    // A free-text note describing the appearance failure; it plays no part in any
                    // verdict.
                    this.ApperanceUnPassNote = itemTestData.ApperanceUnPassNote;

                }
            }
        }

        #region 项目[外观检查]相关内容
        /// <summary>
        /// 是否检查外观
        /// </summary>
        private bool _IsCheckApperance = false;
		public bool IsCheckApperance
		{
			get
			{
				return _IsCheckApperance;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsCheckApperance, value, "IsCheckApperance");
			}
		}
		/// <summary>
		/// 外观检查判定结果
		/// </summary>
		private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
		{
			get
			{
				return _TestItemOfAppearanceCheck;
			}
			set
			{
				// The boolean result of SetPropertyValue gates the extra notification.
				// IsUnPassedTestItemOfApperance is derived from this field, so bound views of it
				// refresh only when the result actually changes.
				if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfAppearanceCheck, value, "TestItemOfAppearanceCheck", true))
				{
					RaisePropertyChanged(() => IsUnPassedTestItemOfApperance);
				}
			}
		}
		/// <summary>
		/// 进行外观检查判定
		/// </summary>
		public bool DoAppearanceCheck()
		{
			// A check marked NotCalibration counts as passing and keeps its status. Calculate
			// relies on this to leave excluded checks out of the failure messages.
			if (this.TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.NotCalibration)
			{
				return true;
			}

			// Any value other than Pass fails the check, including InCalibration. For example, a
			// first-item flag of InCalibration sets the result to UnPass and returns false.
			if (IsPassFirstItem != CalibrationRecordTestItemStatus.Pass)
			{
				this.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.UnPass;
				return false;
			}
			else
			{
				this.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
				return true;
			}
		}
		/// <summary>
		/// 设备外观检查第一项判定
		/// </summary>
		private CalibrationRecordTestItemStatus _IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus IsPassFirstItem
		{
			get
			{
				return _IsPassFirstItem;
			}
			set
			{
				// Re-judges only on a real change, so assigning the same value twice does not
				// overwrite a result set elsewhere.
				if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassFirstItem, value, "IsPassFirstItem"))
					DoAppearanceCheck();
			}
		}

        /// <summary>
        /// 外观检查不合格项
        /// </summary>
        private string _ApperanceUnPassNote;
        public string ApperanceUnPassNote
        {
            get
            {
                return _ApperanceUnPassNote;
            }
            set
            {
                SetPropertyValue<string>(ref _ApperanceUnPassNote, value, (() => ApperanceUnPassNote));
            }
        }
		/// <summary>
		/// 外观检查不合格判断,作为外观Tab是否显示外观不合格的判断.
		/// </summary>
		public bool IsUnPassedTestItemOfApperance
		{
			get
			{
                // True only for UnPass. NotCalibration and InCalibration both read as false, so
                // the failure display stays hidden for them.
                return TestItemOfAppearanceCheck == CalibrationRecordTestItemStatus.UnPass;
			}
		}
		#endregion 项目[外观检查]相关内容

		#region 项目[绝缘电阻检查]相关内容
		/// <summary>
		/// 是否检查绝缘电阻
		/// </summary>
		private bool _IsCheckInsulationResistance = false;
		public bool IsCheckInsulationResistance
		{
			get
			{
				return _IsCheckInsulationResistance;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsCheckInsulationResistance, value, "IsCheckInsulationResistance");
			}
		}
		/// <summary>
		/// 绝缘电阻判定结果
		/// </summary>
		private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
		{
			get
			{
				return _TestItemOfInsulationResistance;
			}
			set
			{
				SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance", true);
			}
		}
		/// <summary>
		/// 计算绝缘电阻是否合格
		/// </summary>
		public bool DoIsPassInsulationResistance()
		{
			// A resistance check marked NotCalibration is not re-judged and reports success,
			// matching the appearance check.
			if (this.TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
			{
				return true;
			}

			// Fails when any sub-item that is switched on is not Pass; sub-items switched off are
			// ignored. By default only the first sub-item is on. So a second value of 40, which is
			// below its 50 threshold, makes that sub-item UnPass but still leaves the check Pass
			// until the second sub-item is switched on.
			if ((this.IsPassInsulationResistanceFirstItem != CalibrationRecordTestItemStatus.Pass && 
				this.IsCheckInsulationResistanceFirstItem == true) || 
				(this.IsPassInsulationResistanceSecondItem != CalibrationRecordTestItemStatus.Pass &&
				this.IsCheckInsulationResistanceSecondItem == true) ||
				(this.IsPassInsulationResistanceThirdItem != CalibrationRecordTestItemStatus.Pass &&
				this.IsCheckInsulationResistanceThirdItem == true) ||
				(this.IsPassInsulationResistanceFourthItem != CalibrationRecordTestItemStatus.Pass &&
				this.IsCheckInsulationResistanceFourthItem == true)
				) 
			{
				this.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.UnPass;
				return false;
			}
			else
			{
				this.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
				return true;
			}
		}
		/// <summary>
		/// 绝缘电阻判定标志
		/// </summary>
		private CalibrationRecordTestItemStatus _IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus IsPassInsulationResistanceItem
		{
			get
			{
				return _IsPassInsulationResistanceItem;
			}
			set
			{
				// Re-runs the four-sub-item judgement on change. The judgement itself does not
				// read this flag, so this setter only triggers a refresh of the result.
				if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceItem, value, "IsPassInsulationResistanceItem"))
					DoIsPassInsulationResistance();
			}
		}
		/// <summary>
		/// 绝缘电阻检查值
		/// </summary>
		private double _InsulationResistanceValue = 21;
		public double InsulationResistanceValue
		{
			get
			{
				return _InsulationResistanceValue;
			}
			set
			{
				// NaN leaves the pass flag untouched, while the NaN value itself is still stored.
				// The flag is set before the value is stored, so any handlers it triggers run
				// while the old value is still in place.
				if (!double.IsNaN(value))
					IsPassInsulationResistanceItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
				SetPropertyValue<double>(ref _InsulationResistanceValue, value, "InsulationResistanceValue");
			}
		}
		/// <summary>
		/// 绝缘电阻检查第一项是否检查
		/// </summary>
		private bool _IsCheckInsulationResistanceFirstItem = true;
		public bool IsCheckInsulationResistanceFirstItem
		{
			get
			{
				return _IsCheckInsulationResistanceFirstItem;
			}
			set
			{
				// The re-judgement runs even when the value did not change. Toggling a sub-item on
				// or off immediately adds or removes it from the verdict.
				SetPropertyValue<bool>(ref _IsCheckInsulationResistanceFirstItem, value, "IsCheckInsulationResistanceFirstItem");
				DoIsPassInsulationResistance();
			}
		}
		/// <summary>
		/// 绝缘电阻第一项判定
		/// </summary>
		private CalibrationRecordTestItemStatus _IsPassInsulationResistanceFirstItem = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus IsPassInsulationResistanceFirstItem
		{
			get
			{
				return _IsPassInsulationResistanceFirstItem;
			}
			set
			{
				// Re-judges the overall resistance result only when this sub-item's verdict
				// changes.
				if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceFirstItem, value, "IsPassInsulationResistanceFirstItem"))
					DoIsPassInsulationResistance();
			}
		}
		/// <summary>
		/// 绝缘电阻第一项检查值
		/// </summary>
		private double _FirstInsulationResistanceValue = 21;
		public double FirstInsulationResistanceValue
		{
			get
			{
				return _FirstInsulationResistanceValue;
			}
			set
			{
				// First sub-item uses a strict 20 threshold: 19.5 gives UnPass, 20 gives Pass; NaN
				// keeps the previous verdict.
				if (!double.IsNaN(value))
					IsPassInsulationResistanceFirstItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
				SetPropertyValue<double>(ref _FirstInsulationResistanceValue, value, "FirstInsulationResistanceValue");
			}
		}

		/// <summary>
		/// 绝缘电阻检查第二项是否检查
		/// </summary>
		private bool _IsCheckInsulationResistanceSecondItem = false;
		public bool IsCheckInsulationResistanceSecondItem
		{
			get
			{
				return _IsCheckInsulationResistanceSecondItem;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsCheckInsulationResistanceSecondItem, value, "IsCheckInsulationResistanceSecondItem");
				DoIsPassInsulationResistance();
			}
		}
		/// <summary>
		/// 绝缘电阻第二项判定
		/// </summary>
		private CalibrationRecordTestItemStatus _IsPassInsulationResistanceSecondItem = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus IsPassInsulationResistanceSecondItem
		{
			get
			{
				return _IsPassInsulationResistanceSecondItem;
			}
			set
			{
				if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceSecondItem, value, "IsPassInsulationResistanceSecondItem"))
					DoIsPassInsulationResistance();
			}
		}
		/// <summary>
		/// 绝缘电阻第二项检查值
		/// </summary>
		private double _SecondInsulationResistanceValue = 51;
		public double SecondInsulationResistanceValue
		{
			get
			{
				return _SecondInsulationResistanceValue;
			}
			set
			{
				// The second and third sub-items use a higher threshold of 50, and their defaults
				// of 51 start on the passing side. For example, 49.9 gives UnPass and 50 gives
				// Pass.
				if (!double.IsNaN(value))
					IsPassInsulationResistanceSecondItem = value < 50 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
				SetPropertyValue<double>(ref _SecondInsulationResistanceValue, value, "SecondInsulationResistanceValue");
			}
		}

		/// <summary>
		/// 绝缘电阻检查第三项是否检查
		/// </summary>
		private bool _IsCheckInsulationResistanceThirdItem = false;
		public bool IsCheckInsulationResistanceThirdItem
		{
			get
			{
				return _IsCheckInsulationResistanceThirdItem;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsCheckInsulationResistanceThirdItem, value, "IsCheckInsulationResistanceThirdItem");
				DoIsPassInsulationResistance();
			}
		}
		/// <summary>
		/// 绝缘电阻第三项判定
		/// </summary>
		private CalibrationRecordTestItemStatus _IsPassInsulationResistanceThirdItem = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus IsPassInsulationResistanceThirdItem
		{
			get
			{
				return _IsPassInsulationResistanceThirdItem;
			}
			set
			{
				if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceThirdItem, value, "IsPassInsulationResistanceThirdItem"))
					DoIsPassInsulationResistance();
			}
		}
		/// <summary>
		/// 绝缘电阻第三项检查值
		/// </summary>
		private double _ThirdInsulationResistanceValue = 51;
		public double ThirdInsulationResistanceValue
		{
			get
			{
				return _ThirdInsulationResistanceValue;
			}
			set
			{
				// Same 50 threshold and NaN handling as the second sub-item.
				if (!double.IsNaN(value))
					IsPassInsulationResistanceThirdItem = value < 50 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
				SetPropertyValue<double>(ref _ThirdInsulationResistanceValue, value, "ThirdInsulationResistanceValue");
			}
		}

		/// <summary>
		/// 绝缘电阻检查第四项是否检查
		/// </summary>
		private bool _IsCheckInsulationResistanceFourthItem = false;
		public bool IsCheckInsulationResistanceFourthItem
		{
			get
			{
				return _IsCheckInsulationResistanceFourthItem;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsCheckInsulationResistanceFourthItem, value, "IsCheckInsulationResistanceFourthItem");
				DoIsPassInsulationResistance();
			}
		}
		/// <summary>
		/// 绝缘电阻第四项判定
		/// </summary>
		private CalibrationRecordTestItemStatus _IsPassInsulationResistanceFourthItem = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus IsPassInsulationResistanceFourthItem
		{
			get
			{
				return _IsPassInsulationResistanceFourthItem;
			}
			set
			{
				if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationResistanceFourthItem, value, "IsPassInsulationResistanceFourthItem"))
					DoIsPassInsulationResistance();
			}
		}
		/// <summary>
		/// 绝缘电阻第四项检查值
		/// </summary>
		private double _FourthInsulationResistanceValue = 21;
		public double FourthInsulationResistanceValue
		{
			get
			{
				return _FourthInsulationResistanceValue;
			}
			set
			{
				// The fourth sub-item returns to the 20 threshold used by the first one.
				if (!double.IsNaN(value))
					IsPassInsulationResistanceFourthItem = value < 20 ? CalibrationRecordTestItemStatus.UnPass : CalibrationRecordTestItemStatus.Pass;
				SetPropertyValue<double>(ref _FourthInsulationResistanceValue, value, "FourthInsulationResistanceValue");
			}
		}
		#endregion 项目[绝缘电阻检查]相关内容

		#region 项目[绝缘强度检查]相关内容
		/// <summary>
		/// 是否检查绝缘强度
		/// </summary>
		private bool _IsCheckInsulationStrength = false;
		public bool IsCheckInsulationStrength
		{
			get
			{
				return _IsCheckInsulationStrength;
			}
			set
			{
				SetPropertyValue<bool>(ref _IsCheckInsulationStrength, value, "IsCheckInsulationStrength");
			}
		}
		/// <summary>
		/// 绝缘强度判定结果
		/// </summary>
		private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
		{
			get
			{
				return _TestItemOfInsulationStrength;
			}
			set
			{
				SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfInsulationStrength, value, "TestItemOfInsulationStrength", true);
			}
		}
		/// <summary>
		/// 计算绝缘强度是否合格
		/// </summary>
		public bool DoIsPassInsulationStrength()
		{
			// An excluded strength check reports success without changing its NotCalibration
			// status.
			if (this.TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
			{
				return true;
			}

			// Strength has no measured value. Its result simply mirrors the operator's single
			// flag, with any status other than Pass counting as a failure.
			if (IsPassInsulationStrengthItem == CalibrationRecordTestItemStatus.Pass)
			{
				this.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
				return true;
			}
			else
			{
				this.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.UnPass;
				return false;
			}
		}
		/// <summary>
		/// 绝缘强度判定标志,默认合格
		/// </summary>
		private CalibrationRecordTestItemStatus _IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
		public CalibrationRecordTestItemStatus IsPassInsulationStrengthItem
		{
			get
			{
				return _IsPassInsulationStrengthItem;
			}
			set
			{
				// Runs the mirror-judgement only when the flag changes.
				if (SetPropertyValue<CalibrationRecordTestItemStatus>(ref _IsPassInsulationStrengthItem, value, "IsPassInsulationStrengthItem"))
					DoIsPassInsulationStrength();
			}
		}
		#endregion 项目[绝缘强度检查]相关内容

		#region 项目[示值检定]相关内容
        /// <summary>
        /// 是否检查指示误差
        /// </summary>
        private bool _IsCheckReadingError = false;
        public bool IsCheckReadingError
        {
            get
            {
                return _IsCheckReadingError;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsCheckReadingError, value, "IsCheckReadingError");
            }
        }

        /// <summary>
        /// 数据检定判定结果
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Starts as InCalibration, not Pass. Until CalculateError judges valid data, IsPass
        /// reports the whole record as UnPass.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfReadingError
        {
            get
            {
                return _TestItemOfReadingError;
            }
            set
            {
                SetPropertyValue<CalibrationRecordTestItemStatus>(ref _TestItemOfReadingError, value, "TestItemOfReadingError", true);
            }
        }

        /// <summary>
        /// 源数据
        /// </summary>
        private ObservableCollection<ProcessTransmitters_SetPointData> _SourceProcessData;
        public ObservableCollection<ProcessTransmitters_SetPointData> SourceProcessData
        {
            get
            {
                return _SourceProcessData;
            }
            set
            {
                // Holds the rows built by InitilizeProfile, one per profile point, each with one
                // entry per cycle. Every calculation, validation and chart method walks this
                // collection.
                SetPropertyValue<ObservableCollection<ProcessTransmitters_SetPointData>>(ref _SourceProcessData, value, "SourceProcessData");
            }
        }

        #region 显示
        /// <summary>
        /// 分类显示的数据
        /// </summary>
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// The backing field is excluded from binary serialization. After a round trip it is empty
        /// until InitilizeGroupedTestDataList rebuilds it from SourceProcessData.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set 
            { 
                SetPropertyValue<ListCollectionView>(ref _GroupedTestDataList, value, "GroupedTestDataList"); 
            }
        }

        /// <summary>
        /// 最大指示误差
        /// </summary>
        private double _MaxReadingError = double.NaN;
        /// <summary>
        /// Holds the signed error whose magnitude is largest, not the absolute value. NaN means
        /// CalculateError has not produced a value yet; Clear resets it to NaN.
        /// </summary>
        public double MaxReadingError
        {
            get
            {
                return _MaxReadingError;
            }
            set
            {
                SetPropertyValue<double>(ref _MaxReadingError, value, "MaxReadingError");
            }
        }

        /// <summary>
        /// 最大指示误差数字
        /// </summary>
        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorStr, value, "MaxReadingErrorStr");
            }
        }

        /// <summary>
        /// 最大指示误差的百分比形式
        /// </summary>
        private string _MaxReadingErrorPercentStr;
        public string MaxReadingErrorPercentStr
        {
            get
            {
                return _MaxReadingErrorPercentStr;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxReadingErrorPercentStr, value, "MaxReadingErrorPercentStr");
            }
        }

        /// <summary>
        /// 表显示指示最大误差
        /// </summary>
        private double _MaxDisplayReadingError = double.NaN;
        public double MaxDisplayReadingError
        {
            get
            {
                return _MaxDisplayReadingError;
            }
            set
            {
                SetPropertyValue<double>(ref _MaxDisplayReadingError, value, "MaxDisplayReadingError");
            }
        }

        /// <summary>
        /// 表显示指示最大误差字符串
        /// </summary>
        private string _MaxDisplayReadingErrorStr;
        public string MaxDisplayReadingErrorStr
        {
            get
            {
                return _MaxDisplayReadingErrorStr;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxDisplayReadingErrorStr, value, "MaxDisplayReadingErrorStr");
            }
        }

        /// <summary>
        /// 最大显示回程误差
        /// </summary>
        private double _MaxHysteresisError = double.NaN;
        public double MaxHysteresisError
        {
            get
            {
                return _MaxHysteresisError;
            }
            set
            {
                SetPropertyValue<double>(ref _MaxHysteresisError, value, "MaxHysteresisError");
            }
        }

        /// <summary>
        /// 最大显示回程误差数值
        /// </summary>
        private string _MaxHysteresisErrorStr;
        public string MaxHysteresisErrorStr
        {
            get
            {
                return _MaxHysteresisErrorStr;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorStr, value, "MaxHysteresisErrorStr");
            }
        }

        /// <summary>
        /// 最大显示回程误差的百分比形式
        /// </summary>
        private string _MaxHysteresisErrorPercentStr;
        public string MaxHysteresisErrorPercentStr
        {
            get
            {
                return _MaxHysteresisErrorPercentStr;
            }
            set
            {
                SetPropertyValue<string>(ref _MaxHysteresisErrorPercentStr, value, "MaxHysteresisErrorPercentStr");
            }
        }

        /// <summary>
        /// 指示值误差允许值
        /// </summary>
        private double _ToleranceOfReading;
        /// <summary>
        /// Absolute tolerance in transmitter output units, written by CalculateTolerance. Clear
        /// resets it to NaN, and CalculateError compares magnitudes against it.
        /// </summary>
        public double ToleranceOfReading
        {
            get
            {
                return _ToleranceOfReading;
            }
            set
            {
                SetPropertyValue<double>(ref _ToleranceOfReading, value, "ToleranceOfReading");
            }
        }

        /// <summary>
        /// 指示值误差允许范围数值
        /// </summary>
        private string _ToleranceOfReadingStr;
        public string ToleranceOfReadingStr
        {
            get
            {
                return _ToleranceOfReadingStr;
            }
            set
            {
                SetPropertyValue<string>(ref _ToleranceOfReadingStr, value, "ToleranceOfReadingStr");
            }
        }

        /// <summary>
        /// 指示值误差允许范围百分比形式
        /// </summary>
        private string _ToleranceOfReadingPercentStr;
        public string ToleranceOfReadingPercentStr
        {
            get
            {
                return _ToleranceOfReadingPercentStr;
            }
            set
            {
                SetPropertyValue<string>(ref _ToleranceOfReadingPercentStr, value, "ToleranceOfReadingPercentStr");
            }
        }

        /// <summary>
        /// 表显值指示误差允许值
        /// </summary>
        private double _ToleranceOfDisplayReading;
        /// <summary>
        /// The same kind of tolerance, but computed from the displayed range (UpValue to DownValue)
        /// instead of the transmitter output range.
        /// </summary>
        public double ToleranceOfDisplayReading
        {
            get
            {
                return _ToleranceOfDisplayReading;
            }
            set
            {
                SetPropertyValue<double>(ref _ToleranceOfDisplayReading, value, "ToleranceOfDisplayReading");
            }
        }

        /// <summary>
        /// 表显值指示误差允许范围字符串
        /// </summary>
        private string _ToleranceOfDisplayReadingStr;
        public string ToleranceOfDisplayReadingStr
        {
            get
            {
                return _ToleranceOfDisplayReadingStr;
            }
            set
            {
                SetPropertyValue<string>(ref _ToleranceOfDisplayReadingStr, value, "ToleranceOfDisplayReadingStr");
            }
        }


        /// <summary>
        /// 下面用来绑定的集合
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        /// <summary>
        /// The backing field is excluded from binary serialization, so this collection does not
        /// survive a round trip.
        /// </summary>
        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get { return _BindingProcessData; }
            set 
            { 
                SetPropertyValue<ObservableCollection<ProcessDataTabItem>>(ref _BindingProcessData, value, "BindingProcessData"); 
            }
        }

        /// <summary>
        /// 被选择的Cycle Tab 项
        /// </summary>
        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;
        /// <summary>
        /// The backing field is also non-serialized, so the selected tab is lost after
        /// deserialization.
        /// </summary>
        public ProcessDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set 
            { 
                SetPropertyValue<ProcessDataTabItem>(ref _SelectedCycleItem, value, "SelectedCycleItem"); 
            }
        }

        /// <summary>
        /// 标志是否求出了所有值
        /// </summary>
        private bool _IsAllValueCalculatedValid = false;
        /// <summary>
        /// Set by CalculateError from whether MaxReadingErrorStr came out non-empty. It stays false
        /// whenever the data was invalid and the error search was skipped.
        /// </summary>
        public bool IsAllValueCalculatedValid
        {
            get { return _IsAllValueCalculatedValid; }
            set 
            {
                SetPropertyValue<bool>(ref _IsAllValueCalculatedValid, value, "IsAllValueCalculatedValid");
            }
        }

        /// <summary>
        /// 是否检查显示值
        /// </summary>
        public bool IsCheckDisplayValue
        {
            get 
            {
                // Profiles of any other type leave display checking off, so CalculateError then
                // ignores the display-reading error entirely.
                if (this.Profile is ProcessTransmittersCalibrationProfile)
                {
                    return ((ProcessTransmittersCalibrationProfile)this.Profile).IsCheckDisplayValue;
                }
                else
                    return false;
            
            }
        }
        #endregion 显示 

        #endregion 项目[示值检定]相关内容

        public override void Initialize()
        {
            // Clear runs before the profile rebuild. It resets the result fields and clears any
            // rows that already exist; a first call finds no rows.
            Clear();
            // Without unit information there is no resolution to size the digits with, so neither
            // the rows nor the view are built.
            if (this.UUTInfo == null)
            { return; }
            ProcessTransmittersGaugeInfo pgi = this.UUTInfo as ProcessTransmittersGaugeInfo;


            // The unit's resolution sets how many decimals the UUT readings and errors are rounded
            // to throughout AssignmentData and CalculateError.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pgi.Resolution);

            // Reference readings keep one more decimal than the unit under test. For example, two
            // UUT digits give three reference digits.
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            // The profile rebuild replaces SourceProcessData, so the grouped view must be built
            // after it, on the next line.
            InitilizeProfile();
            InitilizeGroupedTestDataList();
        }

        /// <summary>
        /// 初始化用于显示的膜个T对象
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            // With no rows the grouped view keeps its previous value.
            if (this.SourceProcessData == null)
                return;
            // Groups the rows by the property named CycleNumber, for display only.
            this.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(this.SourceProcessData, "CycleNumber");
        }

        /// <summary>
        /// 赋值
        /// </summary>
        public override void AssignmentData()
        {
            if (SourceProcessData == null)
            { return; }

            // Every row and every cycle entry is processed. Numbers come from the entered strings,
            // and the strings are rewritten in rounded form.
            foreach (ProcessTransmitters_SetPointData item in SourceProcessData)
            {
                // Resets both row reference numbers to NaN first, so a string that fails to parse
                // leaves NaN instead of a stale number.
                item.UUTRefMEFValue = item.UUTRefValue = double.NaN;
                double setpoint = double.NaN;
                // Note that the variable named setpoint is reused as the parse buffer for every
                // field below. The rounded string is shown to the user, while the number keeps the
                // full parsed value.
                if (double.TryParse(item.UUTRefValueStr, out setpoint))
                {
                    item.UUTRefValueStr = DecimalDigitsRound.Round(setpoint, ReferenceDecimalDigits);
                    item.UUTRefValue = setpoint;
                }

                if (double.TryParse(item.UUTRefMEFValueStr, out setpoint))
                {
                    item.UUTRefMEFValueStr = DecimalDigitsRound.Round(setpoint, ReferenceDecimalDigits);
                    item.UUTRefMEFValue = setpoint;
                }

                foreach (ProcessTransmitters_SingleCyclePointData singleCycleData in item.SetPointDataList)
                {
                    // Only the four UUT numbers are reset to NaN. The reference numbers of a cycle
                    // entry keep their earlier values when their strings fail to parse.
                    singleCycleData.AscUUTDisplayValue = singleCycleData.DescUUTDisplayValue
                        = singleCycleData.DescUUTValue = singleCycleData.AscUUTValue =  double.NaN;

                    // Reference strings are rounded to ReferenceDecimalDigits, which is one more
                    // digit than the UUT strings further down use.
                    if (double.TryParse(singleCycleData.AscRefValueStr, out setpoint))
                    {
                        singleCycleData.AscRefValueStr = DecimalDigitsRound.Round(singleCycleData.AscRefValueStr, ReferenceDecimalDigits);
                        singleCycleData.AscRefValue = setpoint;
                    }

                    if (double.TryParse(singleCycleData.DescRefValueStr, out setpoint))
                    {
                        singleCycleData.DescRefValueStr = DecimalDigitsRound.Round(singleCycleData.DescRefValueStr, ReferenceDecimalDigits);
                        singleCycleData.DescRefValue = setpoint;
                    }

                    if (double.TryParse(singleCycleData.AscRefEMFValueStr, out setpoint))
                    {
                        singleCycleData.AscRefEMFValueStr = DecimalDigitsRound.Round(singleCycleData.AscRefEMFValueStr, ReferenceDecimalDigits);
                        singleCycleData.AscRefEMFValue = setpoint;
                    }

                    if (double.TryParse(singleCycleData.DescRefEMFValueStr, out setpoint))
                    {
                        singleCycleData.DescRefEMFValueStr = DecimalDigitsRound.Round(singleCycleData.DescRefEMFValueStr, ReferenceDecimalDigits);
                        singleCycleData.DescRefEMFValue = setpoint;
                    }

                    // UUT readings and display readings are rounded to UUTDecimalDigits.
                    if (double.TryParse(singleCycleData.AscUUTValueStr, out setpoint))
                    {
                        singleCycleData.AscUUTValueStr = DecimalDigitsRound.Round(singleCycleData.AscUUTValueStr, UUTDecimalDigits);
                        singleCycleData.AscUUTValue = setpoint;
                    }

                    if (double.TryParse(singleCycleData.DescUUTValueStr, out setpoint))
                    {
                        singleCycleData.DescUUTValueStr = DecimalDigitsRound.Round(singleCycleData.DescUUTValueStr, UUTDecimalDigits);
                        singleCycleData.DescUUTValue = setpoint;
                    }

                    if (double.TryParse(singleCycleData.AscUUTDisplayValueStr, out setpoint))
                    {
                        singleCycleData.AscUUTDisplayValueStr = DecimalDigitsRound.Round(singleCycleData.AscUUTDisplayValueStr, UUTDecimalDigits);
                        singleCycleData.AscUUTDisplayValue = setpoint;
                    }

                    if (double.TryParse(singleCycleData.DescUUTDisplayValueStr, out setpoint))
                    {
                        singleCycleData.DescUUTDisplayValueStr = DecimalDigitsRound.Round(singleCycleData.DescUUTDisplayValueStr, UUTDecimalDigits);
                        singleCycleData.DescUUTDisplayValue = setpoint;
                    }

                    // The error strings are rewritten from errors already held on the entry and
                    // are skipped while an error is NaN.
                    if(!double.IsNaN(singleCycleData.AscReadingError))
                    {
                        singleCycleData.AscReadingErrorStr = DecimalDigitsRound.Round(singleCycleData.AscReadingError, UUTDecimalDigits);
                    }

                    if (!double.IsNaN(singleCycleData.DescReadingError))
                    {
                        singleCycleData.DescReadingErrorStr = DecimalDigitsRound.Round(singleCycleData.DescReadingError, UUTDecimalDigits);
                    }

                    if (!double.IsNaN(singleCycleData.HysteresisError))
                    {
                        singleCycleData.HysteresisErrorStr = DecimalDigitsRound.Round(singleCycleData.HysteresisError, UUTDecimalDigits);
                    }

                    //求误差百分比
                    double decsDiff= Math.Abs((this.UUTInfo as ProcessTransmittersGaugeInfo).TransMitterUpValue - (this.UUTInfo as ProcessTransmittersGaugeInfo).TransMitterDownValue);

                    // The percent is the error relative to the transmitter output span
                    // |TransMitterUpValue − TransMitterDownValue|. For example, an error of 0.05
                    // over a 4 to 20 span of 16 gives 0.3125. A NaN error leaves the earlier
                    // percent in place.
                    if(!double.IsNaN(singleCycleData.AscReadingError))
                    {
                        singleCycleData.AscReadingErrorPercent =singleCycleData.AscReadingError/decsDiff * 100;
                    }

                    if (!double.IsNaN(singleCycleData.DescReadingError))
                    {
                        singleCycleData.DescReadingErrorPencent = singleCycleData.DescReadingError / decsDiff * 100;
                    }


                }
            }
        }

        /// <summary>
        /// 模板的导入,在TestData中,重写此方法,可以初始化参考值,设定值
        /// 带刷新参考值
        /// </summary>
        /// <param name="isInitilizeRefValue"></param>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Rebuilding the rows also resets the overall result to InCalibration.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // Always replaces the collection, even without a profile. A missing profile or point
            // list therefore leaves an empty collection, which IsValidSensorData rejects.
            SourceProcessData = new ObservableCollection<ProcessTransmitters_SetPointData>();
            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    ProcessTransmitters_SetPointData setPointData = new ProcessTransmitters_SetPointData(this);
                    // Builds one entry per cycle for this point. For example, 5 points and 3
                    // cycles give 5 rows of 3 entries each. With zero cycles a row has an empty
                    // list, which GetChartPointList skips.
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        ProcessTransmitters_SingleCyclePointData singleCycleData = new ProcessTransmitters_SingleCyclePointData();
                        singleCycleData.TestData = this;
                        // Both indices are one-based: CycleIndex runs 1 to Cycles, and
                        // SequenceNumber runs 1 to the point count.
                        singleCycleData.CycleIndex = j + 1;
                        singleCycleData.SequenceNumber = i + 1;
                        singleCycleData.SetPoint = Profile.Points[i].SetPoint;
                        singleCycleData.CalibrationPoint = Profile.Points[i];
                        // The up and down reference strings start as the set point's default text.
                        // AssignmentData later parses and rounds them.
                        singleCycleData.AscRefValueStr = Profile.Points[i].SetPoint.ToString();
                        singleCycleData.DescRefValueStr = Profile.Points[i].SetPoint.ToString();
                        setPointData.SetPointDataList.Add(singleCycleData);
                    }
                    setPointData.SetPoint = Profile.Points[i].SetPoint;
                    setPointData.CalibrationPoint = Profile.Points[i];
                    // Only when asked does the row's reference string get seeded with the set
                    // point. Otherwise it is left as the row's constructor set it.
                    if(isInitilizeRefValue)
                    {
                        setPointData.UUTRefValueStr = Profile.Points[i].SetPoint.ToString();
                    }
                    SourceProcessData.Add(setPointData);
                }

                //根据精度等级，精确Displayvalue与IsRoundDisplayValue属性
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint), this);
                // Called after the rounding step on the whole finished collection.
                SequencingService.SetCollectionSequence<ProcessTransmitters_SetPointData>(SourceProcessData);
            }
        }
      
        /// <summary>
        /// 初始化试验结果
        /// </summary>
        public override void Clear()
        {
            // Only these four results are reset here. The display-error and string fields keep
            // their last values until the next calculation overwrites them.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            MaxReadingError = double.NaN;
            ToleranceOfReading = double.NaN;
            // Each existing row clears its own measured data; the rows themselves remain.
            if (SourceProcessData != null)
            {
                foreach (ProcessTransmitters_SetPointData data in SourceProcessData)
                {
                    data.ClearTestData();
                }
            }
        }

        /// <summary>
        /// 初始化单个设置点
        /// </summary>
        /// <param name="spData"></param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
            // Rows of any other type are ignored.
            ProcessTransmitters_SetPointData data = spData as ProcessTransmitters_SetPointData;
            if (data != null)
            {
                data.ClearTestData();
            }
        }

        /// <summary>
        /// 是否已经导入数据
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Returns exactly the result of IsValidSensorData.
            bool rtnValue = false;
            if (IsValidSensorData())
            {
                rtnValue = true;
            }
            return rtnValue;
        }

        /// <summary>
        /// 验证单条检定信息
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            bool rtnValue = false;
            ProcessTransmitters_SetPointData data = spData as ProcessTransmitters_SetPointData;
            // Delegates to the row's own ValidData check.
            if (data.ValidData())
            {
                rtnValue = true;
            }
            return rtnValue;
        }

		/// <summary>
		/// 传感器数据验证.
		/// </summary>
		/// <returns></returns>
		public bool IsValidSensorData()
		{
			// A missing or empty collection counts as invalid. CalculateError then skips the error
			// search.
			if (SourceProcessData == null || SourceProcessData.Count == 0)
			{
				return false;
			}
			// Stops at the first row that fails its own validation.
			foreach (ProcessTransmitters_SetPointData item in SourceProcessData)
			{
				if (!item.ValidData())
				{
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// 所有数据的计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Collects one localized line per failed check. The text ends up in NoPassContent,
            // which GetNoPassItem returns.
            StringBuilder unPassedStrigBuilder = new StringBuilder();
            // Fails only when UUTInfo is not a ProcessTransmittersGaugeInfo. In that case
            // NoPassContent and TestResult are left untouched and the method returns false.
            if (!CalculateTolerance())
            {
                return false;
            }

            // Checks marked NotCalibration are skipped, so they add no message and keep their
            // status.
            if (this.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!this.DoAppearanceCheck())
                    unPassedStrigBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED"));
            }

            if (this.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!this.DoIsPassInsulationResistance())
                    unPassedStrigBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED"));
            }

            if (this.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (!this.DoIsPassInsulationStrength())
                    unPassedStrigBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED"));
            }

            // Runs after the three item checks. It appends any reading-error messages and sets
            // TestItemOfReadingError, which IsPass reads next.
            CalculateError(unPassedStrigBuilder);

            // Overwrites the previous failure text even when it is empty, so a fully passing run
            // leaves an empty string.
            NoPassContent = unPassedStrigBuilder.ToString();
            TestResult = IsPass();

            // Returns true only for Pass. An InCalibration reading-error result, for example,
            // makes the record UnPass and returns false.
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 是否合格
        /// </summary>
        public override Cal2.MetrologyBase.CalibrationRecordTestItemStatus IsPass()
        {
            // Every one of the four statuses must be Pass or NotCalibration. For example, Pass,
            // NotCalibration, Pass, InCalibration yields UnPass because of the last entry.
            if (TestItemStatusList.All<CalibrationRecordTestItemStatus>(t => t == CalibrationRecordTestItemStatus.Pass || t == CalibrationRecordTestItemStatus.NotCalibration))
                return CalibrationRecordTestItemStatus.Pass;
            return CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 得到不合格选项
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            // Returns the text stored by the last Calculate, or empty after Clear.
            return NoPassContent;
        }

        /// <summary>
        /// 映射数据
        /// </summary>
        public override void DataMapping()
		{
            // Points every cycle entry back at this record. Rows built by InitilizeProfile already
            // have this, so it matters for collections assigned from elsewhere.
            if (SourceProcessData != null)
			{
                foreach (ProcessTransmitters_SetPointData spData in SourceProcessData)
                {
                    spData.TestData = this;
                    foreach (ProcessTransmitters_SingleCyclePointData singleCycleData in spData.SetPointDataList)
                    {
                        singleCycleData.TestData = this;
                    }
                }
			}
		}
        #region 实现TestDataBase抽象方法

        /// <summary>
        /// Returns NaN for every set point. Per-point tolerances are instead passed into each row's
        /// Calculate by CalculateError.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            double result = double.NaN;
            return result;
        }

        /// <summary>
        /// Does nothing and reports success for any set point; the real per-point work happens
        /// inside CalculateError.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        #endregion

		#region 私有方法

        /// <summary>
        /// Returns the constant 2 regardless of length or range.
        /// </summary>
        public int GetDecimalDigitsByLengthAndRange()
        {
            return 2;
        }

        public bool CalculateTolerance()
        {
            // Without transmitter unit information no tolerance can be derived. Calculate stops on
            // this false.
            ProcessTransmittersGaugeInfo pgi = this.UUTInfo as ProcessTransmittersGaugeInfo;
            if (pgi == null)
                return false;

            // Full-scale accuracy is a percent of the output span. For example, 0.5 over a 4 to 20
            // span gives 0.5 × 16 × 0.01 = 0.08. The outer Abs keeps a negative accuracy from
            // giving a negative tolerance.
            ToleranceOfReading = Math.Abs( pgi.FullScaleAccuracy * Math.Abs( pgi.TransMitterUpValue - pgi.TransMitterDownValue) * 0.01);
            // The text is not rounded and uses the double's default formatting after the ± sign.
            ToleranceOfReadingStr = string.Format("±{0}",ToleranceOfReading);

            // The same formula over the display range, UpValue to DownValue. For example, 0.5 over
            // 0 to 100 gives 0.5.
            ToleranceOfDisplayReading = Math.Abs(pgi.FullScaleAccuracy * Math.Abs(pgi.UpValue - pgi.DownValue) * 0.01);
            ToleranceOfDisplayReadingStr = string.Format("±{0}", ToleranceOfDisplayReading);

            return true;
        }

        /// <summary>
        /// 计算误差
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // On invalid data, any Pass is downgraded to InCalibration, so an old verdict cannot
            // make IsPass succeed. No failure text is added, and the Max* fields keep their
            // previous values.
            if (!IsValidSensorData())
            {
                if (TestItemOfReadingError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            ProcessTransmittersGaugeInfo pgi = this.UUTInfo as ProcessTransmittersGaugeInfo;

            double maxValue = 0;
            double minValue = 0;
            foreach (ProcessTransmitters_SetPointData singlePoint in SourceProcessData)
            {
                // Every row is calculated with the UUT digits and both tolerances before the
                // extremes are read from the rows.
                singlePoint.Calculate(this.UUTDecimalDigits,this.ToleranceOfReading, this.ToleranceOfDisplayReading);
            }

            // Finds the signed error farthest from zero. With row errors 0.2, −0.4 and 0.1, the
            // max is 0.2 and the min is −0.4, and −0.4 is kept because its magnitude is larger. On
            // equal magnitudes the positive value wins.
            maxValue = SourceProcessData.Max(t => t.UUTValueError);
            minValue = SourceProcessData.Min(t => t.UUTValueError);
            if (Math.Abs(minValue) > Math.Abs(maxValue))
            {
                maxValue = minValue;
            }

            MaxReadingError = maxValue;
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, UUTDecimalDigits);

            // The same signed-extreme search is repeated over the display-value errors.
            maxValue = SourceProcessData.Max(t => t.UUTDisplayValueError);
            minValue = SourceProcessData.Min(t => t.UUTDisplayValueError);
            if (Math.Abs(minValue) > Math.Abs(maxValue))
            {
                maxValue = minValue;
            }

            MaxDisplayReadingError = maxValue;
            MaxDisplayReadingErrorStr = DecimalDigitsRound.Round(MaxDisplayReadingError, UUTDecimalDigits);

            // The valid flag follows only the rounded reading-error string, not the display-error
            // string.
            if (!string.IsNullOrEmpty(MaxReadingErrorStr))
            {
                IsAllValueCalculatedValid = true;
            }
            else
            {
                IsAllValueCalculatedValid = false;
            }

            // 对绝对误差是否合格做出判定
            bool isMaxAbsositeErrorPass = true;
            // Compares magnitudes. For example, an error of −0.4 against a tolerance of 0.5
            // passes, and exactly equal magnitudes also pass. The message is filled with the
            // tolerance, the rounded error and the transmitter unit name.
            if (Math.Abs(MaxReadingError) > Math.Abs(ToleranceOfReading))
            {
                isMaxAbsositeErrorPass = false;
                NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATAMAXERRORPOINT"), ToleranceOfReading
                    , MaxReadingErrorStr
                    , pgi.TransMitterUnit.Name));
            }



            // 对容差是否合格做出判定
            if (IsCheckDisplayValue)
            {
                // The display error can fail the check only when the profile turns display
                // checking on. Its message uses the display unit.
                if (Math.Abs(MaxDisplayReadingError) > Math.Abs(ToleranceOfDisplayReading))
                {
                    isMaxAbsositeErrorPass = false;
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DISPLAYINDICATEDATAMAXERRORPOINT"), ToleranceOfDisplayReading
                        , MaxDisplayReadingErrorStr
                        , pgi.UnitSelected.Display));

                }
            }
            // One flag covers both comparisons, so either failure alone sets the reading-error
            // result to UnPass.
            if (isMaxAbsositeErrorPass)
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
            }
        }
        #endregion;




        #region 静态方法
        /// <summary>
        /// 得到绘制图表所需要的数据
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<Cal2Chart.Helper.ChartPoint> GetChartPointList(Process_Transmitters_TestData testData)
        {
            // A null record or no rows returns an empty collection, never null.
            ObservableCollection<Cal2Chart.Helper.ChartPoint> rtnValue =  new ObservableCollection<Cal2Chart.Helper.ChartPoint>();

            //这是临时处理的方式，横坐标的最大值与最小值由我们决定
            if (testData != null && testData.SourceProcessData != null 
                && testData.SourceProcessData.Count > 0)
            {
                    // First pass: walks the rows forward and adds an Up point from DataCycle1's
                    // ascending error. Rows with no cycle entries, a null DataCycle1 or a NaN
                    // error are skipped.
                    for (int i = 0; i < testData.SourceProcessData.Count; i++)
                    {
                        if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                        {
                            //正向
                            ProcessTransmitters_SingleCyclePointData data = testData.SourceProcessData[i].DataCycle1;
                            // Only DataCycle1 is charted; other cycles contribute no points.
                            if (data != null)
                            {
                                if (!double.IsNaN(data.AscReadingError))
                                {
                                    Cal2Chart.Helper.ChartPoint chartPoint = new Cal2Chart.Helper.ChartPoint();
                                    chartPoint.SetPoint = data.SetPoint;
                                    chartPoint.Error =  (double)data.AscReadingError;
                                    chartPoint.ErrorPercent = (double)data.AscReadingErrorPercent;
                                    chartPoint.Tolerance = testData.ToleranceOfReading;
                                    chartPoint.DecimalDigits = testData.UUTDecimalDigits;
                                    chartPoint.Stroke = Cal2Chart.Helper.Stroke.Up;
                                    rtnValue.Add(chartPoint);
                                }
                            }
                        }
                    }

                    // Second pass: walks the rows backward and adds Down points from the
                    // descending error. With three valid rows the result is rows 0, 1, 2 Up, then
                    // 2, 1, 0 Down, six points in all.
                    for (int i = testData.SourceProcessData.Count - 1; i >-1 ; i--)
                    {
                        if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                        {
                            //逆向
                            ProcessTransmitters_SingleCyclePointData data = testData.SourceProcessData[i].DataCycle1;
                            if (data != null)
                            {
                                if (!double.IsNaN(data.DescReadingError))
                                {
                                    Cal2Chart.Helper.ChartPoint chartPoint = new Cal2Chart.Helper.ChartPoint();
                                    chartPoint.SetPoint = data.SetPoint;
                                    chartPoint.Error = (double)data.DescReadingError;
                                    chartPoint.ErrorPercent = (double)data.DescReadingErrorPencent;
                                    chartPoint.Tolerance = testData.ToleranceOfReading;
                                    chartPoint.DecimalDigits = testData.UUTDecimalDigits;
                                    chartPoint.Stroke = Cal2Chart.Helper.Stroke.Down;
                                    rtnValue.Add(chartPoint);
                                }
                            }
                        }
                    }
            }

            // Each point carries the reading tolerance and the UUT digits, so a chart can draw
            // tolerance bands and format labels.
            return rtnValue;
        }
        #endregion 静态方法
    }
}
