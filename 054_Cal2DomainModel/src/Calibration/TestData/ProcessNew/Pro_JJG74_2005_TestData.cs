/*
 * Holds one measurement recorder's calibration results and turns per-point data into pass/fail
 * verdicts. InitilizeProfile builds the set-point, channel, cycle and switch collections from the
 * profile, and InitialCalibrationItems decides which items are checked. Calculate derives
 * tolerances from UUTInfo, runs each point's own calculation, compares pooled maxima with
 * tolerances and gathers failure text into NoPassContent. Visual items (appearance, step response,
 * recording quality, insulation) exist and count only when IsJJGMode is true, and some of their
 * setters re-judge the item whenever an entered value changes. The grouped views are not
 * serialized, and DataMapping points child data back at this instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;

using Cal2.Util;
using Cal2.Core.Services;
using Cal2.MetrologyBase;

using Cal2Chart.Helper;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.Calibration.SetPointData;

using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem;

using Cal2.DomainModel.TestConfiguration;

using Cal2.DomainModel.Calibration.CalibrationPoint;

using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles.Process;

namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
    /// <summary>
    /// Test data for a measurement recorder, built on Pro_TestDataBase. Both constructors end with
    /// Initialize, so every new instance starts from cleared values, with collections rebuilt from
    /// whatever UUTInfo and Profile it then holds.
    /// </summary>
    [Serializable]
    public class Pro_JJG74_2005_TestData : Pro_TestDataBase
    {
        /// <summary>
        /// Initialize still runs here, and each of its steps returns early where UUTInfo or Profile
        /// is missing or of another type.
        /// </summary>
        public Pro_JJG74_2005_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs only after the base constructor has finished with uutInfo, profile and
        /// accuracy, so anything that constructor sets is already visible to it.
        /// </summary>
        public Pro_JJG74_2005_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        #region 属性

        /// <summary>
        /// 外观检查
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// Created by InitialCalibrationItems only in JJG mode. In that mode TestItemStatusList,
        /// VisualTestItemStatusList, Calculate and ImportOtherItemTestData all read it directly.
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => this.TestItemOfAppearanceCheck);
            }
        }

        /// <summary>
        /// 阶跃响应测试
        /// </summary>
        private TestResultItemWithBool _TestItemOfStepResponse;
        /// <summary>
        /// Assigning a new item does not re-judge it. CalStepResponse reads this item's IsCheck and
        /// writes its IsPass only when StepResponse or ToleranceOfStepResponse is set.
        /// </summary>
        public TestResultItemWithBool TestItemOfStepResponse
        {
            get
            {
                return _TestItemOfStepResponse;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemOfStepResponse, value, () => this.TestItemOfStepResponse);
            }
        }

        /// <summary>
        /// 指针或记录笔阶跃响应时间
        /// </summary>
        private string _StepResponse;
        /// <summary>
        /// Kept as text and parsed by CalStepResponse, which runs only when SetPropertyValue
        /// returns true for the new value.
        /// </summary>
        public string StepResponse
        {
            get
            {
                return _StepResponse;
            }
            set
            {
                if (this.SetPropertyValue(ref _StepResponse, value, () => this.StepResponse))
                    this.CalStepResponse();
            }
        }

        /// <summary>
        /// 指针或记录笔阶跃响应要求
        /// </summary>
        private string _ToleranceOfStepResponse;
        /// <summary>
        /// Has the same re-judging as StepResponse. Either value may be set first, because the
        /// verdict only changes once both parse as positive numbers.
        /// </summary>
        public string ToleranceOfStepResponse
        {
            get
            {
                return _ToleranceOfStepResponse;
            }
            set
            {
                if (this.SetPropertyValue(ref _ToleranceOfStepResponse, value, () => this.ToleranceOfStepResponse))
                    this.CalStepResponse();
            }
        }

        /// <summary>
        /// 计算阶跃响应
        /// </summary>
        private void CalStepResponse()
        {
            // Nothing is judged unless the step-response item exists and is checked, and in that
            // case its IsPass keeps whatever it had.
            if (this.TestItemOfStepResponse == null) return;
            if (!this.TestItemOfStepResponse.IsCheck) return;

            // These locals reuse the field names and hide the fields inside this method. They hold
            // only the parsed numbers.
            double _ToleranceOfStepResponse, _StepResponse;

            // double.TryParse uses the current culture here. If either string fails to parse,
            // IsPass is left as it was. Example: tolerance "8" with response "6.5" gives IsPass
            // true, response "9" gives false, and response "" or "0" changes nothing.
            if (double.TryParse(this.ToleranceOfStepResponse, out _ToleranceOfStepResponse)
                 && double.TryParse(this.StepResponse, out _StepResponse))
            {
                if (_ToleranceOfStepResponse > 0 && _StepResponse > 0)
                {
                    // The comparison is inclusive, so a response exactly equal to the tolerance
                    // passes.
                    this.TestItemOfStepResponse.IsPass = _StepResponse <= _ToleranceOfStepResponse;
                }
            }
        }

        /// <summary>
        /// 记录质量检查
        /// </summary>
        private TestResultItemWithBool _TestItemOfRecordingQuality;
        /// <summary>
        /// Only its stored status and note are used. No setter in this class judges it, and
        /// Calculate only reads its status to add failure text.
        /// </summary>
        public TestResultItemWithBool TestItemOfRecordingQuality
        {
            get
            {
                return _TestItemOfRecordingQuality;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemOfRecordingQuality, value, () => this.TestItemOfRecordingQuality);
            }
        }

        /// <summary>
        /// 绝缘电阻
        /// </summary>
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        /// <summary>
        /// Carries its own Value plus the judge callback JudgeInsulationResistance, supplied when
        /// InitialCalibrationItems creates it. Assigning a new item through this property does not
        /// re-judge it.
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get
            {
                return _TestItemOfInsulationResistance;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => this.TestItemOfInsulationResistance);
            }
        }

        /// <summary>
        /// 输入端与电源端
        /// </summary>
        private double _InsulationResistance_Input_Power = 21;
        /// <summary>
        /// The five pair readings default to 21, above the threshold of 20 used by
        /// CalInsulationResistance. A pair that is never edited therefore does not fail the item on
        /// its own.
        /// </summary>
        public double InsulationResistance_Input_Power
        {
            get
            {
                return _InsulationResistance_Input_Power;
            }
            set
            {
                // Each pair setter re-judges the whole insulation-resistance item, using all six
                // readings, when SetPropertyValue returns true.
                if (this.SetPropertyValue(ref _InsulationResistance_Input_Power, value, () => this.InsulationResistance_Input_Power))
                {
                    this.CalInsulationResistance();
                }
            }
        }

        /// <summary>
        /// 电源端与外壳
        /// </summary>
        private double _InsulationResistance_Power_Shell = 21;
        public double InsulationResistance_Power_Shell
        {
            get
            {
                return _InsulationResistance_Power_Shell;
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationResistance_Power_Shell, value, () => this.InsulationResistance_Power_Shell))
                {
                    this.CalInsulationResistance();
                }
            }
        }

        /// <summary>
        /// 输出端与外壳
        /// </summary>
        private double _InsulationResistance_Output_Shell = 21;
        public double InsulationResistance_Output_Shell
        {
            get
            {
                return _InsulationResistance_Output_Shell;
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationResistance_Output_Shell, value, () => this.InsulationResistance_Output_Shell))
                {
                    this.CalInsulationResistance();
                }
            }
        }

        /// <summary>
        /// 输出端与电源端
        /// </summary>
        private double _InsulationResistance_Output_Power = 21;
        public double InsulationResistance_Output_Power
        {
            get
            {
                return _InsulationResistance_Output_Power;
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationResistance_Output_Power, value, () => this.InsulationResistance_Output_Power))
                {
                    this.CalInsulationResistance();
                }
            }
        }

        /// <summary>
        /// 输出端与输入端
        /// </summary>
        private double _InsulationResistance_Output_Input = 21;
        public double InsulationResistance_Output_Input
        {
            get
            {
                return _InsulationResistance_Output_Input;
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationResistance_Output_Input, value, () => this.InsulationResistance_Output_Input))
                {
                    this.CalInsulationResistance();
                }
            }
        }

        /// <summary>
        /// Has the callback shape that TestResultItemWithValue is given. The verdict comes from
        /// CalInsulationResistance, which reads the item's stored Value and the five pair fields
        /// rather than the value argument.
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            return this.CalInsulationResistance();
        }

        /// <summary>
        /// Returns false without touching any status when the item is missing or unchecked.
        /// Otherwise all six readings (the item's own Value and the five pairs) must each be at
        /// least 20 for Pass. Example: 21, 25, 20, 30, 21, 19.9 gives UnPass and returns false. A
        /// NaN reading also fails, because NaN &gt;= 20 is false.
        /// </summary>
        private bool CalInsulationResistance()
        {
            if (this.TestItemOfInsulationResistance != null && this.TestItemOfInsulationResistance.IsCheck)
            {
                var value = new System.Collections.Generic.List<double>() {
                            this.TestItemOfInsulationResistance.Value,
                            this.InsulationResistance_Input_Power,this.InsulationResistance_Power_Shell,this.InsulationResistance_Output_Shell,this.InsulationResistance_Output_Power,this.InsulationResistance_Output_Input
                        };

                bool r = value.All(t => t >= 20);

                // The status is rewritten on every call, so the most recent edit of any reading
                // decides the stored verdict. IsPass is not touched here.
                this.TestItemOfInsulationResistance.TestItemStatus = (r ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass);
                return r;
            }
            else
                return false;
        }

        /// <summary>
        /// 绝缘强度与电网耐压
        /// </summary>
        private TestResultItemWithBool _TestItemOfInsulationStrength;
        /// <summary>
        /// Unlike the other item setters, assigning a new strength item re-judges it at once from
        /// the six pair flags, provided it is checked.
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrength
        {
            get
            {
                return _TestItemOfInsulationStrength;
            }
            set
            {
                if (this.SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => this.TestItemOfInsulationStrength))
                    this.CalInsulationStrength();
            }
        }

        /// <summary>
        /// 输入端与外壳
        /// </summary>
        private bool? _InsulationStrength_Input_Shell = true;
        /// <summary>
        /// Only this pair falls back to the strength item's IsPass when its backing flag is null.
        /// The other five fall back to true. With the default of true the fallback is not reached.
        /// </summary>
        public bool? InsulationStrength_Input_Shell
        {
            get
            {
                if (this._InsulationStrength_Input_Shell.HasValue)
                    return this._InsulationStrength_Input_Shell;
                else
                {
                    return this.TestItemOfInsulationStrength?.IsPass;
                }
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationStrength_Input_Shell, value, () => this.InsulationStrength_Input_Shell))
                    this.CalInsulationStrength();
            }
        }

        /// <summary>
        /// 输入端与电源端
        /// </summary>
        private bool? _InsulationStrength_Input_Power = true;
        /// <summary>
        /// A null flag reads as true, so clearing this pair counts as passed in
        /// CalInsulationStrength.
        /// </summary>
        public bool? InsulationStrength_Input_Power
        {
            get
            {
                if (this._InsulationStrength_Input_Power.HasValue)
                    return this._InsulationStrength_Input_Power;
                else
                    return true;
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationStrength_Input_Power, value, () => this.InsulationStrength_Input_Power))
                    this.CalInsulationStrength();
            }
        }

        /// <summary>
        /// 电源端与外壳
        /// </summary>
        private bool? _InsulationStrength_Power_Shell = true;
        public bool? InsulationStrength_Power_Shell
        {
            get
            {
                if (this._InsulationStrength_Power_Shell.HasValue)
                    return this._InsulationStrength_Power_Shell;
                else
                    return true;
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationStrength_Power_Shell, value, () => this.InsulationStrength_Power_Shell))
                    this.CalInsulationStrength();
            }
        }

        /// <summary>
        /// 输出端与外壳
        /// </summary>
        private bool? _InsulationStrength_Output_Shell = true;
        public bool? InsulationStrength_Output_Shell
        {
            get
            {
                if (this._InsulationStrength_Output_Shell.HasValue)
                    return this._InsulationStrength_Output_Shell;
                else
                    return true;
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationStrength_Output_Shell, value, () => this.InsulationStrength_Output_Shell))
                    this.CalInsulationStrength();
            }
        }

        /// <summary>
        /// 输出端与电源端
        /// </summary>
        private bool? _InsulationStrength_Output_Power = true;
        public bool? InsulationStrength_Output_Power
        {
            get
            {
                if (this._InsulationStrength_Output_Power.HasValue)
                    return this._InsulationStrength_Output_Power;
                else
                    return true;
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationStrength_Output_Power, value, () => this.InsulationStrength_Output_Power))
                    this.CalInsulationStrength();
            }
        }

        /// <summary>
        /// 输出端与输入端
        /// </summary>
        private bool? _InsulationStrength_Output_Input = true;
        public bool? InsulationStrength_Output_Input
        {
            get
            {
                if (this._InsulationStrength_Output_Input.HasValue)
                    return this._InsulationStrength_Output_Input;
                else
                    return true;
            }
            set
            {
                if (this.SetPropertyValue(ref _InsulationStrength_Output_Input, value, () => this.InsulationStrength_Output_Input))
                    this.CalInsulationStrength();
            }
        }

        /// <summary>
        /// Pass only when all six pair flags read true, and any false gives UnPass. Example: five
        /// true and Output_Input false gives UnPass. Nothing happens when the item is missing or
        /// unchecked, and unlike CalInsulationResistance nothing is returned.
        /// </summary>
        private void CalInsulationStrength()
        {
            if (this.TestItemOfInsulationStrength != null && this.TestItemOfInsulationStrength.IsCheck)
            {
                // The flags are read through their getters, so a null backing flag contributes
                // that getter's fallback before .Value is taken.
                var value = new System.Collections.Generic.List<bool>() {
                            this.InsulationStrength_Input_Shell.Value,
                            this.InsulationStrength_Input_Power.Value,this.InsulationStrength_Power_Shell.Value,this.InsulationStrength_Output_Shell.Value,this.InsulationStrength_Output_Power.Value,this.InsulationStrength_Output_Input.Value
                        };

                bool r = value.All(t => t);

                this.TestItemOfInsulationStrength.TestItemStatus = (r ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass);
            }
        }

        /// <summary>
        /// 实测重复性误差中的最大值
        /// </summary>
        private double _MaxRepeatabilityError;
        /// <summary>
        /// The text form is refreshed on every assignment, whatever SetPropertyValue returns. NaN
        /// gives an empty string, and any other value is rounded to UUTDecimalDigits. Clear assigns
        /// NaN, which empties the text.
        /// </summary>
        public double MaxRepeatabilityError
        {
            get
            {
                return _MaxRepeatabilityError;
            }
            set
            {
                this.SetPropertyValue(ref _MaxRepeatabilityError, value, () => this.MaxRepeatabilityError);
                if (double.IsNaN(value))
                    MaxRepeatabilityErrorStr = "";
                else
                    MaxRepeatabilityErrorStr = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 实测重复性误差中的最大值 - 字符串
        /// </summary>
        private string _MaxRepeatabilityErrorStr;
        /// <summary>
        /// Written by the MaxRepeatabilityError setter. CalculateError puts this text into the
        /// repeatability failure message.
        /// </summary>
        public string MaxRepeatabilityErrorStr
        {
            get
            {
                return _MaxRepeatabilityErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxRepeatabilityErrorStr, value, () => this.MaxRepeatabilityErrorStr);
            }
        }

        /// <summary>
        /// 重复性误差要求
        /// </summary>
        private double _ToleranceOfRepeatability;
        /// <summary>
        /// Follows the same refresh rule as MaxRepeatabilityError, with the rounded text passed
        /// through string.Format and no sign. CalculateTolerance sets it, and Clear sets NaN.
        /// </summary>
        public double ToleranceOfRepeatability
        {
            get
            {
                return _ToleranceOfRepeatability;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfRepeatability, value, () => this.ToleranceOfRepeatability);
                if (double.IsNaN(value))
                    ToleranceOfRepeatabilityStr = "";
                else
                    ToleranceOfRepeatabilityStr = string.Format("{0}", DecimalDigitsRound.Round(value, this.UUTDecimalDigits));
            }
        }

        /// <summary>
        /// 重复性误差要求 - 字符串
        /// </summary>
        private string _ToleranceOfRepeatabilityStr;
        public string ToleranceOfRepeatabilityStr
        {
            get
            {
                return _ToleranceOfRepeatabilityStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfRepeatabilityStr, value, () => this.ToleranceOfRepeatabilityStr);
            }
        }

        /// <summary>
        /// 是否检查重复性
        /// </summary>
        private bool _IsCheckRepeatability;
        /// <summary>
        /// Set by InitialCalibrationItems from the RepeatabilityError setting. CalculateError
        /// computes and judges repeatability only while this is true.
        /// </summary>
        public bool IsCheckRepeatability
        {
            get
            {
                return _IsCheckRepeatability;
            }
            set
            {
                this.SetPropertyValue(ref _IsCheckRepeatability, value, () => this.IsCheckRepeatability);
            }
        }

        /// <summary>
        /// 重复性误差
        /// </summary>
        private TestResultItemWithBool _TestItemOfRepeatability;
        /// <summary>
        /// Created by InitialCalibrationItems whenever a RepeatabilityError setting exists.
        /// IsReadingPass counts a null item as not passed, and CalculateError sets both its IsPass
        /// and its TestItemStatus.
        /// </summary>
        public TestResultItemWithBool TestItemOfRepeatability
        {
            get
            {
                return _TestItemOfRepeatability;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemOfRepeatability, value, () => this.TestItemOfRepeatability);
            }
        }

        /// <summary>
        /// 动作点过程数据
        /// </summary>
        private ObservableCollection<ProSwitch_MeasurementRecorder_SetPointData> _SwitchProcessData = new ObservableCollection<ProSwitch_MeasurementRecorder_SetPointData>();
        /// <summary>
        /// Holds one entry per profile switch point, each with SwitchCycle single-cycle records.
        /// InitilizeProfile replaces it, and AssignmentData, Clear, IsValidData, CalculateError,
        /// DataMapping and PaddingTestData walk it.
        /// </summary>
        public ObservableCollection<ProSwitch_MeasurementRecorder_SetPointData> SwitchProcessData
        {
            get
            {
                return this._SwitchProcessData;
            }
            set
            {
                this.SetPropertyValue(ref this._SwitchProcessData, value, () => this.SwitchProcessData);
            }
        }

        /// <summary>
        /// 动作点误差要求
        /// </summary>
        private double _ToleranceOfSwitch;
        /// <summary>
        /// CalculateTolerance gives this the same value as ToleranceOfSetPoint. Its text is padded
        /// to UUTDecimalDigits by TailComplementZeroToCertainDigits and has no ± prefix, unlike
        /// ToleranceOfSetPointStr.
        /// </summary>
        public double ToleranceOfSwitch
        {
            get
            {
                return _ToleranceOfSwitch;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfSwitch, value, "ToleranceOfSwitch");
                if (double.IsNaN(value))
                    ToleranceOfSwitchStr = "";
                else
                    ToleranceOfSwitchStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits));
            }
        }

        /// <summary>
        /// 动作点误差要求 - 字符串
        /// </summary>
        private string _ToleranceOfSwitchStr;
        public string ToleranceOfSwitchStr
        {
            get
            {
                return _ToleranceOfSwitchStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfSwitchStr, value, "ToleranceOfSwitchStr");
            }
        }

        /// <summary>
        /// 动作点误差中的最大值
        /// </summary>
        private double _MaxSwitchError;
        /// <summary>
        /// Its setter leaves MaxSwitchErrorStr alone, and CalculateError writes both. Clear does
        /// not reset it.
        /// </summary>
        public double MaxSwitchError
        {
            get
            {
                return _MaxSwitchError;
            }
            set
            {
                this.SetPropertyValue(ref _MaxSwitchError, value, "MaxSwitchError");
            }
        }

        /// <summary>
        /// 动作点误差中的最大值 - 字符串
        /// </summary>
        private string _MaxSwitchErrorStr;
        public string MaxSwitchErrorStr
        {
            get
            {
                return _MaxSwitchErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxSwitchErrorStr, value, () => this.MaxSwitchErrorStr);
            }
        }

        /// <summary>
        /// Starts as NotCalibration. InitilizeProfile and InitialCalibrationItemsByProfile set it
        /// from profile.IsCheckSwitchValue, and CalculateError replaces InCalibration with Pass or
        /// UnPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSwitch = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// 动作点
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSwitch
        {
            get
            {
                return _TestItemOfSwitch;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemOfSwitch, value, "TestItemOfSwitch");
            }
        }

        /// <summary>
        /// Builds a new result object on every read, with item code DifferentialGap and the current
        /// TestItemOfSwitch as its status. Two reads never return the same instance.
        /// </summary>
        public TestResultItemWithBool TestItemOfSwitchWithCode
        {
            get
            {
                return new TestResultItemWithBool("DifferentialGap")
                {
                    TestItemStatus = this.TestItemOfSwitch
                };
            }
        }

        /// <summary>
        /// 设定点误差要求
        /// </summary>
        private double _ToleranceOfSetPoint;
        /// <summary>
        /// The text is prefixed with ± and padded to UUTDecimalDigits, and NaN gives an empty
        /// string. CalculateError formats the raw number again for its failure message instead of
        /// using this text.
        /// </summary>
        public double ToleranceOfSetPoint
        {
            get
            {
                return _ToleranceOfSetPoint;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfSetPoint, value, "ToleranceOfSetPoint");
                if (double.IsNaN(value))
                    ToleranceOfSetPointStr = "";
                else
                    ToleranceOfSetPointStr = string.Format("±{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits));
            }
        }

        /// <summary>
        /// 设定点误差要求 - 字符串
        /// </summary>
        private string _ToleranceOfSetPointStr;
        public string ToleranceOfSetPointStr
        {
            get
            {
                return _ToleranceOfSetPointStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfSetPointStr, value, "ToleranceOfSetPointStr");
            }
        }

        /// <summary>
        /// 设定点误差中的最大值
        /// </summary>
        private double _MaxSetPointError;
        /// <summary>
        /// Like MaxSwitchError, its setter does not touch the text form, and CalculateError writes
        /// both. Clear leaves it as it was.
        /// </summary>
        public double MaxSetPointError
        {
            get
            {
                return _MaxSetPointError;
            }
            set
            {
                this.SetPropertyValue(ref _MaxSetPointError, value, "MaxSetPointError");
            }
        }

        /// <summary>
        /// 设定点误差中的最大值 - 字符串
        /// </summary>
        private string _MaxSetPointErrorStr;
        public string MaxSetPointErrorStr
        {
            get
            {
                return _MaxSetPointErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxSetPointErrorStr, value, () => this.MaxSetPointErrorStr);
            }
        }

        /// <summary>
        /// The profile code always sets it together with TestItemOfSwitch. CalculateError evaluates
        /// the switch block only while neither of the two is NotCalibration.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSetPoint = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// 设定点误差
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfSetPoint
        {
            get
            {
                return _TestItemOfSetPoint;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemOfSetPoint, value, "TestItemOfSetPoint");
            }
        }

        /// <summary>
        /// A fresh object on each read, with item code SetPointDeviation and the current
        /// TestItemOfSetPoint as its status.
        /// </summary>
        public TestResultItemWithBool TestItemOfSetPointWithCode
        {
            get
            {
                return new TestResultItemWithBool("SetPointDeviation")
                {
                    TestItemStatus = this.TestItemOfSetPoint
                };
            }
        }

        /// <summary>
        /// 是否检查记录误差
        /// </summary>
        private bool _IsCheckTestItemOfRecordError;
        /// <summary>
        /// Gates the record-error block in CalculateError. Record hysteresis is evaluated only
        /// inside that block, so clearing this flag also skips record hysteresis.
        /// </summary>
        public bool IsCheckTestItemOfRecordError
        {
            get
            {
                return _IsCheckTestItemOfRecordError;
            }
            set
            {
                this.SetPropertyValue(ref _IsCheckTestItemOfRecordError, value, () => this.IsCheckTestItemOfRecordError);
            }
        }

        /// <summary>
        /// 记录误差（示值误差）
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfRecordError = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// Set from the RecordError setting and from profile.IsCheckRecordValues during
        /// initialisation, then judged by CalculateError. IsReadingPass and IsPass both read it.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfRecordError
        {
            get
            {
                return _TestItemOfRecordError;
            }
            set
            {
                this.SetPropertyValue(ref _TestItemOfRecordError, value, () => this.TestItemOfRecordError);
            }
        }

        /// <summary>
        /// A fresh object on each read, with item code RecordError and the current
        /// TestItemOfRecordError as its status.
        /// </summary>
        public TestResultItemWithBool TestItemOfRecordErrorWithCode
        {
            get
            {
                return new TestResultItemWithBool("RecordError")
                {
                    TestItemStatus = this.TestItemOfRecordError
                };
            }
        }

        /// <summary>
        /// 检查记录变差
        /// </summary>
        private bool _IsCheckRecordHysteresis;
        /// <summary>
        /// Turned on together with IsCheckHysteresisError when the HysteresisError setting is
        /// InCalibration. The profile step turns it off again when info.IsSimulateRecord is false.
        /// </summary>
        public bool IsCheckRecordHysteresis
        {
            get
            {
                return _IsCheckRecordHysteresis;
            }
            set
            {
                this.SetPropertyValue(ref _IsCheckRecordHysteresis, value, () => this.IsCheckRecordHysteresis);
            }
        }

        /// <summary>
        /// 记录误差是否合格
        /// </summary>
        private bool _IsRecordErrorPass;
        /// <summary>
        /// Written only when CalculateError evaluates record error. Clear does not reset it, so it
        /// otherwise keeps its last value.
        /// </summary>
        public bool IsRecordErrorPass
        {
            get
            {
                return _IsRecordErrorPass;
            }
            set
            {
                this.SetPropertyValue(ref _IsRecordErrorPass, value, () => this.IsRecordErrorPass);
            }
        }

        /// <summary>
        /// 记录变差是否合格
        /// </summary>
        private bool _IsRecordHysteresisPass;
        public bool IsRecordHysteresisPass
        {
            get
            {
                return _IsRecordHysteresisPass;
            }
            set
            {
                this.SetPropertyValue(ref _IsRecordHysteresisPass, value, () => this.IsRecordHysteresisPass);
            }
        }

        /// <summary>
        /// 记录误差要求
        /// </summary>
        private double _ToleranceOfRecordReading;
        /// <summary>
        /// Uses UUTDecimalDigits2, the record-side digit count, and a ± prefix. Clear sets NaN,
        /// which empties the text.
        /// </summary>
        public double ToleranceOfRecordReading
        {
            get
            {
                return _ToleranceOfRecordReading;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfRecordReading, value, "ToleranceOfRecordReading");
                if (double.IsNaN(value))
                    ToleranceOfRecordReadingStr = "";
                else
                   ToleranceOfRecordReadingStr = string.Format("±{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits2));
            }
        }

        /// <summary>
        /// 记录误差要求 - 字符串
        /// </summary>
        private string _ToleranceOfRecordReadingStr;
        public string ToleranceOfRecordReadingStr
        {
            get
            {
                return _ToleranceOfRecordReadingStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfRecordReadingStr, value, "ToleranceOfRecordReadingStr");
            }
        }

        /// <summary>
        /// 记录变差要求
        /// </summary>
        private double _ToleranceOfRecordHysteresis;
        /// <summary>
        /// Uses record-side digits with no sign. CalculateTolerance sets it from
        /// GetRecordHysteresisErrorTolerance.
        /// </summary>
        public double ToleranceOfRecordHysteresis
        {
            get
            {
                return _ToleranceOfRecordHysteresis;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfRecordHysteresis, value, "ToleranceOfRecordHysteresis");
                if (double.IsNaN(value))
                    ToleranceOfRecordHysteresisStr = "";
                else
                    ToleranceOfRecordHysteresisStr = string.Format("{0}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.UUTDecimalDigits2));
            }
        }

        /// <summary>
        /// 记录变差要求 - 字符串
        /// </summary>
        private string _ToleranceOfRecordHysteresisStr;
        public string ToleranceOfRecordHysteresisStr
        {
            get
            {
                return _ToleranceOfRecordHysteresisStr;
            }
            set
            {
                this.SetPropertyValue(ref _ToleranceOfRecordHysteresisStr, value, "ToleranceOfRecordHysteresisStr");
            }
        }

        /// <summary>
        /// 实测记录误差中的最大值
        /// </summary>
        private double _MaxRecordReadingError = double.NaN;
        /// <summary>
        /// Starts as NaN. It is written only when CalculateError evaluates record error, and Clear
        /// does not reset it.
        /// </summary>
        public double MaxRecordReadingError
        {
            get
            {
                return _MaxRecordReadingError;
            }
            set
            {
                this.SetPropertyValue(ref _MaxRecordReadingError, value, "MaxRecordReadingError");
            }
        }

        /// <summary>
        /// 实测记录误差中的最大值 - 字符串
        /// </summary>
        private string _MaxRecordReadingErrorStr;
        public string MaxRecordReadingErrorStr
        {
            get
            {
                return _MaxRecordReadingErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxRecordReadingErrorStr, value, "MaxRecordReadingErrorStr");
            }
        }

        /// <summary>
        /// 实测记录变差中的最大值
        /// </summary>
        private double _MaxRecordHysteresisError = double.NaN;
        /// <summary>
        /// Starts as NaN. It is written only when both record-error and record-hysteresis checks
        /// are on, and a NaN result leaves the hysteresis verdict unchanged.
        /// </summary>
        public double MaxRecordHysteresisError
        {
            get
            {
                return _MaxRecordHysteresisError;
            }
            set
            {
                this.SetPropertyValue(ref _MaxRecordHysteresisError, value, "MaxRecordHysteresisError");
            }
        }

        /// <summary>
        /// 实测记录变差中的最大值 - 字符串
        /// </summary>
        private string _MaxRecordHysteresisErrorStr;
        public string MaxRecordHysteresisErrorStr
        {
            get
            {
                return _MaxRecordHysteresisErrorStr;
            }
            set
            {
                this.SetPropertyValue(ref _MaxRecordHysteresisErrorStr, value, "MaxRecordHysteresisErrorStr");
            }
        }

        /// <summary>
        /// 列表分组数据 - 用于界面显示
        /// </summary>
        [NonSerialized]
        private System.Windows.Data.ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// Because the field is [NonSerialized], a deserialized instance has a null view until
        /// InitilizeGroupedTestDataList runs again. The view groups the flattened channel data by
        /// CycleNumber.
        /// </summary>
        public System.Windows.Data.ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                this.SetPropertyValue(ref _GroupedTestDataList, value, () => this.GroupedTestDataList);
            }
        }

        /// <summary>
        /// 读数据数据
        /// </summary>
        [NonSerialized]
        private System.Windows.Data.ListCollectionView _GroupedRecordTestDataList;
        /// <summary>
        /// Built from the same channel list and the same CycleNumber key by its own call to
        /// CreateGroupedTestDataList. It is not serialized either.
        /// </summary>
        public System.Windows.Data.ListCollectionView GroupedRecordTestDataList
        {
            get
            {
                return _GroupedRecordTestDataList;
            }
            set
            {
                this.SetPropertyValue(ref _GroupedRecordTestDataList, value, () => this.GroupedRecordTestDataList);
            }
        }

        /// <summary>
        /// 设定点数据
        /// </summary>
        private ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.ProMultichannel_SetPointData_Base> _SetPointDatas;
        /// <summary>
        /// InitilizeProfile replaces this whole collection with one
        /// Pro_MeasurementRecorder_SetPointData per profile point. CalculateError and
        /// InitilizeGroupedTestDataList cast its entries and their ChannelDataList items to the
        /// measurement-recorder types.
        /// </summary>
        public ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.ProMultichannel_SetPointData_Base> SetPointDatas
        {
            get
            {
                return _SetPointDatas;
            }
            set
            {
                this.SetPropertyValue(ref _SetPointDatas, value, () => this.SetPointDatas);
            }
        }

        /// <summary>
        /// 通道名称
        /// </summary>
        private ObservableCollection<string> _ChannelNames;
        /// <summary>
        /// Labels only, one per profile channel and numbered from 1, rebuilt by InitilizeProfile.
        /// </summary>
        public ObservableCollection<string> ChannelNames
        {
            get
            {
                return _ChannelNames;
            }
            set
            {
                this.SetPropertyValue(ref _ChannelNames, value, () => this.ChannelNames);
            }
        }

        /// <summary>
        /// 循环次数
        /// </summary>
        private ObservableCollection<int> _Cycles;
        /// <summary>
        /// Holds the numbers 1 through profile.Cycles, rebuilt by InitilizeProfile.
        /// </summary>
        public ObservableCollection<int> Cycles
        {
            get
            {
                return _Cycles;
            }
            set
            {
                this.SetPropertyValue(ref _Cycles, value, () => this.Cycles);
            }
        }


        /// <summary>
        /// 是否反校准,与Profile一样，此值只用于界面绑定
        /// </summary>
        private bool _IsConverselyCalibration = false;
        public bool IsConverselyCalibration
        {
            get
            {
                return _IsConverselyCalibration;
            }
            set
            {
                this.SetPropertyValue(ref _IsConverselyCalibration, value, "IsConverselyCalibration");
            }
        }

        /// <summary>
        /// Each status counts as passing unless it is UnPass, but repeatability needs a non-null
        /// item whose IsPass is true. Example: reading Pass, hysteresis NotCalibration, record
        /// InCalibration and repeatability IsPass true gives true.
        /// </summary>
        public bool IsReadingPass
        {
            get
            {
                return (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)
                       && (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.UnPass)
                       && (this.TestItemOfRepeatability != null && this.TestItemOfRepeatability.IsPass)
                       && (this.TestItemOfRecordError != CalibrationRecordTestItemStatus.UnPass)
                       ;
            }
        }

        /// <summary>
        /// Both statuses pass unless they are UnPass, so a skipped or not yet calculated switch
        /// check counts as passing here, unlike in IsPass.
        /// </summary>
        public bool IsSwitchPass
        {
            get
            {
                return (TestItemOfSwitch != CalibrationRecordTestItemStatus.UnPass)
                       && (TestItemOfSetPoint != CalibrationRecordTestItemStatus.UnPass);
            }
        }

        /// <summary>
        /// 检查项目
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            // In JJG mode the list has eleven statuses, six of them read through item objects (the
            // five visual items and repeatability), so those objects must exist. Otherwise it has
            // only the five measured statuses and leaves repeatability out. IsPass judges over
            // this list.
            get
            {
                if (IsJJGMode)
                {
                    return new List<CalibrationRecordTestItemStatus>() 
                {
                    this.TestItemOfAppearanceCheck.TestItemStatus,
                    this.TestItemOfStepResponse.TestItemStatus,
                    this.TestItemOfRecordingQuality.TestItemStatus,
                    this.TestItemOfInsulationResistance.TestItemStatus,
                    this.TestItemOfInsulationStrength.TestItemStatus,
                    this.TestItemOfReadingError,
                    this.TestItemOfHysteresisError,
                    this.TestItemOfRepeatability.TestItemStatus,
                    this.TestItemOfSwitch,
                    this.TestItemOfSetPoint,
                    this.TestItemOfRecordError
                };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>() 
                {
                    this.TestItemOfReadingError,
                    this.TestItemOfHysteresisError,
                    this.TestItemOfSwitch,
                    this.TestItemOfSetPoint,
                    this.TestItemOfRecordError
                };
                }
            }
        }

        /// <summary>
        /// 目视检查项目
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> VisualTestItemStatusList
        {
            // Holds only the five visual statuses in JJG mode, and is an empty list otherwise.
            get
            {
                if (IsJJGMode)
                {
                    return new List<CalibrationRecordTestItemStatus>() 
                    {
                        this.TestItemOfAppearanceCheck.TestItemStatus,
                        this.TestItemOfStepResponse.TestItemStatus,
                        this.TestItemOfRecordingQuality.TestItemStatus,
                        this.TestItemOfInsulationResistance.TestItemStatus,
                        this.TestItemOfInsulationStrength.TestItemStatus
                    };
                }
                else
                {
                    return new List<CalibrationRecordTestItemStatus>();
                }
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// In JJG mode, copies only the manually entered visual items from another
        /// Pro_JJG74_2005_TestData. A null source or any other type is ignored, and set-point and
        /// switch measurements are never copied.
        /// </summary>
        public override void ImportOtherItemTestData(TestDataBase testdata)
        {
            if (!IsJJGMode)
                return;

            if (testdata != null)
            {
                var test = testdata as Pro_JJG74_2005_TestData;
                if (test != null)
                {
                    // Both instances must already have their visual item objects, because the
                    // properties are read and written directly.
                    this.TestItemOfAppearanceCheck.IsPass = test.TestItemOfAppearanceCheck.IsPass;
                    this.TestItemOfAppearanceCheck.Note = test.TestItemOfAppearanceCheck.Note;

                    this.TestItemOfStepResponse.IsPass = test.TestItemOfStepResponse.IsPass;
                    this.TestItemOfStepResponse.Note = test.TestItemOfStepResponse.Note;
                    // Tolerance is copied before the response. Each setter can call
                    // CalStepResponse, which may overwrite the IsPass copied just above once both
                    // values parse as positive numbers.
                    this.ToleranceOfStepResponse = test.ToleranceOfStepResponse;
                    this.StepResponse = test.StepResponse;

                    this.TestItemOfRecordingQuality.IsPass = test.TestItemOfRecordingQuality.IsPass;
                    this.TestItemOfRecordingQuality.Note = test.TestItemOfRecordingQuality.Note;

                    // Each pair setter below re-runs CalInsulationResistance, which rewrites
                    // TestItemStatus from the copied readings when the item is checked.
                    this.TestItemOfInsulationResistance.Value = test.TestItemOfInsulationResistance.Value;
                    this.TestItemOfInsulationResistance.Note = test.TestItemOfInsulationResistance.Note;
                    this.InsulationResistance_Input_Power = test.InsulationResistance_Input_Power;
                    this.InsulationResistance_Power_Shell = test.InsulationResistance_Power_Shell;
                    this.InsulationResistance_Output_Shell = test.InsulationResistance_Output_Shell;
                    this.InsulationResistance_Output_Power = test.InsulationResistance_Output_Power;
                    this.InsulationResistance_Output_Input = test.InsulationResistance_Output_Input;

                    // The flag setters re-run CalInsulationStrength, so for a checked item the
                    // copied IsPass is followed by a status recomputed from the copied pair flags.
                    this.TestItemOfInsulationStrength.IsPass = test.TestItemOfInsulationStrength.IsPass;
                    this.TestItemOfInsulationStrength.Note = test.TestItemOfInsulationStrength.Note;
                    this.InsulationStrength_Input_Shell = test.InsulationStrength_Input_Shell;
                    this.InsulationStrength_Input_Power = test.InsulationStrength_Input_Power;
                    this.InsulationStrength_Power_Shell = test.InsulationStrength_Power_Shell;
                    this.InsulationStrength_Output_Shell = test.InsulationStrength_Output_Shell;
                    this.InsulationStrength_Output_Power = test.InsulationStrength_Output_Power;
                    this.InsulationStrength_Output_Input = test.InsulationStrength_Output_Input;
                }
            }
        }

        /// <summary>
        /// 初始化检查(校准)项目
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Runs as a refresh (isNew false), so statuses already judged Pass or UnPass survive
            // where the checks below allow it.
            InitialCalibrationItems(false, calItemsSetting);
        }
        /// <param name="isNew">是否显式初始化，是则不需要取原有值</param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Outside JJG mode nothing is set here, including the profile-based adjustments at the
            // end.
            if (!IsJJGMode)
                return;

            // calItems only seeds the visual items that are newly created. The RecordError,
            // HysteresisError and RepeatabilityError lookups below use calItemsSetting as it was
            // passed in.
            var calItems = GetCurrentCalItemsSetting(calItemsSetting);
            // Visual items are created only when missing, so existing results and notes survive
            // re-initialisation. Initialize receives the setting whose Code matches, or null when
            // none matches.
            if (this.TestItemOfAppearanceCheck == null)
            {
                this.TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
                this.TestItemOfAppearanceCheck.Initialize(calItems.Where(t => t.Code == this.TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            }

            if (this.TestItemOfStepResponse == null)
            {
                this.TestItemOfStepResponse = new TestResultItemWithBool("StepResponse");
                this.TestItemOfStepResponse.Initialize(calItems.Where(t => t.Code == this.TestItemOfStepResponse.CalibrationItemCode).FirstOrDefault());
            }

            if (this.TestItemOfRecordingQuality == null)
            {
                this.TestItemOfRecordingQuality = new TestResultItemWithBool("RecordingQuality");
                this.TestItemOfRecordingQuality.Initialize(calItems.Where(t => t.Code == this.TestItemOfRecordingQuality.CalibrationItemCode).FirstOrDefault());
            }

            if (this.TestItemOfInsulationResistance == null)
            {
                // Created with default value 21 and unit MΩ. JudgeInsulationResistance is the
                // judge callback, which ties the item's verdict to the five pair fields of this
                // instance.
                this.TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, this.JudgeInsulationResistance);
                this.TestItemOfInsulationResistance.Initialize(calItems.Where(t => t.Code == this.TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
            }

            if (this.TestItemOfInsulationStrength == null)
            {
                this.TestItemOfInsulationStrength = new TestResultItemWithBool("InsulationStrength");
                this.TestItemOfInsulationStrength.Initialize(calItems.Where(t => t.Code == this.TestItemOfInsulationStrength.CalibrationItemCode).FirstOrDefault());
            }

            // Reading error is always marked InCalibration and checked, whatever the settings say.
            TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            IsCheckReadingError = true;

            //记录误差
            var calItem_RecordError = calItemsSetting.Where(t => t.Code == "RecordError").FirstOrDefault();
            // A missing RecordError setting leaves the record-error flag and status untouched. Any
            // selected status other than NotCalibration turns checking on.
            if (calItem_RecordError != null)
            {
                if (calItem_RecordError.SelectedStatus.StatusID != CalibrationRecordTestItemStatus.NotCalibration.StatusID)
                {
                    IsCheckTestItemOfRecordError = true;
                    if (isNew || (TestItemOfReadingError != CalibrationRecordTestItemStatus.Pass
                    && TestItemOfReadingError != CalibrationRecordTestItemStatus.UnPass))

                        TestItemOfRecordError = CalibrationRecordTestItemStatus.InCalibration;
                }
                else
                {
                    // Switching record error off also marks it NotCalibration, so IsPass ignores
                    // it.
                    IsCheckTestItemOfRecordError = false;
                    TestItemOfRecordError = CalibrationRecordTestItemStatus.NotCalibration;
                }
            }

            //示值变差
            var calItem_HysteresisError = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (calItem_HysteresisError != null)
            {
                // Only InCalibration enables hysteresis, on both the indicator and the record
                // side. Any other selected status switches both off and becomes the item's status
                // via Parse of its StatusID.
                if (calItem_HysteresisError.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckHysteresisError = true;
                    IsCheckRecordHysteresis = true;
                    // On refresh (isNew false), a status already Pass or UnPass is kept and
                    // anything else goes back to InCalibration. With isNew true it always resets.
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass
                        && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckHysteresisError = false;
                    IsCheckRecordHysteresis = false;
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calItem_HysteresisError.SelectedStatus.StatusID);
                }
            }

            //重复性
            var calItem_Repeatability = calItemsSetting.Where(t => t.Code == "RepeatabilityError").FirstOrDefault();
            if (calItem_Repeatability != null)
            {
                // The repeatability item is created whenever the setting exists, even when
                // repeatability is not checked. In that case its status comes from the setting.
                if (this.TestItemOfRepeatability == null)
                    this.TestItemOfRepeatability = new TestResultItemWithBool("RepeatabilityError");

                if (calItem_Repeatability.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsCheckRepeatability = true;
                    if (isNew || (TestItemOfRepeatability.TestItemStatus != CalibrationRecordTestItemStatus.Pass
                       && TestItemOfRepeatability.TestItemStatus != CalibrationRecordTestItemStatus.UnPass))
                    {
                        // Same rule as for hysteresis: only unjudged statuses, or every status
                        // when isNew is true, return to InCalibration.
                        TestItemOfRepeatability.TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsCheckRepeatability = false;
                    TestItemOfRepeatability.TestItemStatus = CalibrationRecordTestItemStatus.Parse(calItem_Repeatability.SelectedStatus.StatusID);
                }
            }

            // Runs last, so the profile flags override the settings applied above for switch, set
            // point and record error, and can switch hysteresis checks off.
            InitialCalibrationItemsByProfile();
        }

        //根据校准规程修改检查项
        private void InitialCalibrationItemsByProfile()
        {
            // Nothing changes unless Profile is a Pro_MeasurementRecorderCalibrationProfile.
            // Otherwise switch, set point and record error follow the profile flags, and
            // hysteresis checks are only ever switched off here, never on.
            var profile = this.Profile as Pro_MeasurementRecorderCalibrationProfile;
            var info = this.UUTInfo as Pro_MeasurementRecorderInfo;
            if (profile != null)
            {
                //动作点
                if (profile.IsCheckSwitchValue)
                {
                    // Switch and set point are always switched on or off together.
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.InCalibration;
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.InCalibration;
                }
                else
                {
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.NotCalibration;
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.NotCalibration;
                }

                //记录误差
                if (profile.IsCheckRecordValues)
                {
                    IsCheckTestItemOfRecordError = true;
                    TestItemOfRecordError = CalibrationRecordTestItemStatus.InCalibration;
                }
                else
                {
                    IsCheckTestItemOfRecordError = false;
                    TestItemOfRecordError = CalibrationRecordTestItemStatus.NotCalibration;
                }

                //如果自身并没有读数显示
                if (!info.IsSimulateIndicator)
                {
                    // Without IsSimulateIndicator, indicator hysteresis is unchecked and marked
                    // NotCalibration. CalculateError may still set TestItemOfHysteresisError from
                    // the record-hysteresis result.
                    IsCheckHysteresisError = false;
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
                }

                //如果自身并没有记录显示
                if (!info.IsSimulateRecord)
                {
                    // Only the flag is cleared here. The shared hysteresis status keeps whatever
                    // it had.
                    this.IsCheckRecordHysteresis = false;
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // The order matters. Clear empties the texts first, digit counts must be known before
            // CalculateTolerance formats tolerances, and the grouped views need the set points
            // InitilizeProfile creates. Passing true fills reference values from the profile.
            Clear();          //初始化最大误差及检查项状态值

            InitializeDecimalDigits();

            InitilizeProfile(true);

            InitilizeGroupedTestDataList();

            CalculateTolerance();
        }

        public void InitializeDecimalDigits()
        {
            // Indicator-side digits follow ReferenceDecimalDigits when calibrating by electrical
            // value, and otherwise the count GetDataDigits derives from Resolution. Record-side
            // digits (UUTDecimalDigits2) follow the same rule using
            // IsRecordCalUsingElectricalValue. Without a Pro_MeasurementRecorderInfo all digit
            // counts keep their previous values.
            var info = this.UUTInfo as Pro_MeasurementRecorderInfo;

            if (info == null)
                return;

            //测量数据显示位数
            this.ReferenceDecimalDigits = info.ReferenceDecimalDigits;

            if (info.IsCalUsingElectricalValue)
                this.UUTDecimalDigits = info.ReferenceDecimalDigits;
            else
            {
                this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
            }

            if (info.IsRecordCalUsingElectricalValue)
                this.UUTDecimalDigits2 = info.ReferenceDecimalDigits;
            else
                this.UUTDecimalDigits2 = DecimalDigitsRound.GetDataDigits(info.Resolution);
        }

        /// <summary>
        /// 根据方案初始化数据
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Does nothing unless Profile is a Pro_MeasurementRecorderCalibrationProfile.
            // Otherwise every collection is replaced, so data already entered is discarded, and
            // TestResult returns to InCalibration.
            if (this.Profile != null && this.Profile is Pro_MeasurementRecorderCalibrationProfile)
            {
                this.TemperatureDigit = (this.Profile as Pro_MeasurementRecorderCalibrationProfile).TemperatureDigit;

                var profile = this.Profile as Pro_MeasurementRecorderCalibrationProfile;

                IsConverselyCalibration = profile.IsConverselyCalibration;
                // Set to an empty collection first, so it is empty rather than stale when
                // Profile.Points is null.
                this.SetPointDatas = new ObservableCollection<ProMultichannel_SetPointData_Base>();
                this.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                ObservableCollection<ProMultichannel_SetPointData_Base> addSetPointDatas = new ObservableCollection<ProMultichannel_SetPointData_Base>();

                if (this.Profile != null && this.Profile.Points != null)
                {
                    for (int i = 0; i < this.Profile.Points.Count; i++)
                    {
                        // CycleIndex is the zero-based point index here, while the switch cycle
                        // records below use a one-based CycleIndex. Example: three points get 0, 1
                        // and 2.
                        var spData = new Pro_MeasurementRecorder_SetPointData(this, this.Profile.Points[i]);
                        spData.CycleIndex = i;
                        spData.InitilizeProfile(isInitilizeRefValue);
                        addSetPointDatas.Add(spData);
                    }

                    // Assigned once from the filled list, then numbered by SequencingService.
                    this.SetPointDatas = new ObservableCollection<ProMultichannel_SetPointData_Base>(addSetPointDatas);
                    SequencingService.SetCollectionSequence(this.SetPointDatas);
                }

                this.ChannelNames = new ObservableCollection<string>();
                this.Cycles = new ObservableCollection<int>();
                for (int i = 0; i < profile.ChannelsCount; i++)
                {
                    // Example: ChannelsCount 3 gives the labels 通道 1, 通道 2 and 通道 3, and Cycles 2
                    // gives 1 and 2.
                    this.ChannelNames.Add(string.Format("通道 {0}", (i + 1)));
                }

                for (int i = 0; i < profile.Cycles; i++)
                {
                    this.Cycles.Add(i + 1);
                }

                // Applies the same record-error rule as InitialCalibrationItemsByProfile, here as
                // part of Initialize.
                if (profile.IsCheckRecordValues)
                {
                    IsCheckTestItemOfRecordError = true;
                    TestItemOfRecordError = CalibrationRecordTestItemStatus.InCalibration;
                }
                else
                {
                    IsCheckTestItemOfRecordError = false;
                    TestItemOfRecordError = CalibrationRecordTestItemStatus.NotCalibration;
                }

                // Reset to empty first, so it stays empty when switch checking is off.
                this.SwitchProcessData = new ObservableCollection<ProSwitch_MeasurementRecorder_SetPointData>();
                if (profile.IsCheckSwitchValue)
                {
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.InCalibration;
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.InCalibration;
                    ObservableCollection<ProSwitch_MeasurementRecorder_SetPointData> addSwitchProcessData = new ObservableCollection<ProSwitch_MeasurementRecorder_SetPointData>();
                    for (int i = 0; i < profile.SwitchPoints.Count; i++)
                    {
                        // Example: two switch points with SwitchCycle 3 give two entries, each
                        // with three cycle records whose CycleIndex runs from 1 to 3.
                        // SequenceNumber is 1 for the first point and 2 for the second.
                        var data = new ProSwitch_MeasurementRecorder_SetPointData(this, profile.SwitchPoints[i]);
                        for (int j = 0; j < profile.SwitchCycle; j++)
                        {
                            ProSwitch_MeasurementRecorder_SingleCycleData sigledata = new ProSwitch_MeasurementRecorder_SingleCycleData(this);
                            sigledata.CycleIndex = j + 1;
                            sigledata.SequenceNumber = i + 1;
                            sigledata.SetPoint = profile.SwitchPoints[i].SetPoint;
                            sigledata.CalibrationPoint = profile.SwitchPoints[i];
                            data.SetPointDataList.Add(sigledata);
                        }

                        // Reference values are filled only when isInitilizeRefValue is true: the
                        // set point itself, and the electrical value TemperatureToEMF gives for
                        // it.
                        if (isInitilizeRefValue)
                        {
                            //初始化参考值
                            data.UUTRefValue = profile.SwitchPoints[i].SetPoint;
                            data.UUTRefElectricValue = (this.UUTInfo as Pro_MeasurementRecorderInfo).TemperatureToEMF(profile.SwitchPoints[i].SetPoint);
                        }
                        addSwitchProcessData.Add(data);
                    }

                    // The new collection is assigned before RoundSetPoint runs on the calibration
                    // points it references and before it is sequenced.
                    this.SwitchProcessData = new ObservableCollection<ProSwitch_MeasurementRecorder_SetPointData>(addSwitchProcessData);

                    //圆整设定点置
                    this.Profile.RoundSetPoint(this.SwitchProcessData.Select(t => t.CalibrationPoint));
                    SequencingService.SetCollectionSequence(this.SwitchProcessData);
                }
                else
                {
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.NotCalibration;
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
        }

        public override void AssignmentData()
        {
            // Does nothing without set points. Switch points are processed only when the profile
            // checks switch values.
            if (this.SetPointDatas == null)
                return;

            foreach (var item in this.SetPointDatas)
            {
                item.AssignmentData();
            }

            if ((this.Profile as Pro_MeasurementRecorderCalibrationProfile).IsCheckSwitchValue)
            {
                if (this.SwitchProcessData == null)
                    return;

                foreach (var item in this.SwitchProcessData)
                {
                    item.AssignmentData();
                }
            }
        }

        /// <summary>
        /// 清除测试数据
        /// </summary>
        public override void Clear()
        {
            // Sets the verdict text, tolerances and several maxima back to an empty or NaN state,
            // and NaN setters that have text logic also empty their strings. Item statuses,
            // MaxSwitchError, MaxSetPointError and the record maxima are left as they are.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;

            MaxReadingError = double.NaN;
            ToleranceOfReading = double.NaN;
            MaxHysteresisError = double.NaN;
            ToleranceOfHysteresis = double.NaN;
            MaxRepeatabilityError = double.NaN;
            ToleranceOfRepeatability = double.NaN;
            ToleranceOfRecordReading = double.NaN;
            ToleranceOfRecordHysteresis = double.NaN;

            // Then each set point and switch point clears its own measured data.
            if (this.SetPointDatas != null)
            {
                foreach (var item in this.SetPointDatas)
                {
                    item.ClearTestData();
                }
            }
            if (this.SwitchProcessData != null)
            {
                foreach (var item in this.SwitchProcessData)
                {
                    item.ClearTestData();
                }
            }
        }

        public override bool IsValidData()
        {
            bool isValid = true;
            // Returns false when there are no set points, or when switch checking is on and there
            // are no switch points. Otherwise every item's ValidData is called without early exit,
            // and any false makes the result false.
            if (this.SetPointDatas == null || this.SetPointDatas.Count == 0)
                return false;
            else
            {
                foreach (var item in this.SetPointDatas)
                {
                    if (!item.ValidData())
                        isValid = false;
                }

                if ((this.Profile as Pro_MeasurementRecorderCalibrationProfile).IsCheckSwitchValue)
                {
                    if (this.SwitchProcessData == null || this.SwitchProcessData.Count == 0)
                        return false;
                    foreach (var item in SwitchProcessData)
                    {
                        if (!item.ValidData())
                            isValid = false;
                    }
                }

                return isValid;
            }
        }

        public override bool Calculate()
        {
            StringBuilder NoPassContentStringBuilder = new StringBuilder();

            // When UUTInfo is not a Pro_MeasurementRecorderInfo, returns false before touching
            // NoPassContent or TestResult.
            if (!CalculateTolerance())
                return false;

            // Visual items only add failure text here. Their statuses come from earlier entry and
            // are counted by IsPass through TestItemStatusList.
            if (IsJJGMode)
            {
                if (this.TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    // Each line is a localized format string filled with the item's setting text
                    // and followed by its AdditionalNote.
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED_WITHTEXT"),
                      this.GetCalItemSettingTxt(TestItemOfAppearanceCheck, true)) + TestItemOfAppearanceCheck.AdditionalNote);
                }

                if (this.TestItemOfStepResponse.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_STEPRESPONSE_QUALIFIED_WITHTEXT"),
                      this.GetCalItemSettingTxt(TestItemOfStepResponse, true)) + TestItemOfStepResponse.AdditionalNote);
                }

                if (this.TestItemOfRecordingQuality.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_ITINERANTCYCLEUNQUALIFIED_WITHTEXT"),
                      this.GetCalItemSettingTxt(TestItemOfRecordingQuality, true)) + TestItemOfRecordingQuality.AdditionalNote);
                }

                if (this.TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED_WITHTEXT"),
                      this.GetCalItemSettingTxt(TestItemOfInsulationResistance, true)) + TestItemOfInsulationResistance.AdditionalNote);
                }

                if (this.TestItemOfInsulationStrength.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED_WITHTEXT"),
                     this.GetCalItemSettingTxt(TestItemOfInsulationStrength, true)) + TestItemOfInsulationStrength.AdditionalNote);
                }
            }

            // Measured errors are judged after the visual items, so their messages follow in
            // NoPassContent.
            CalculateError(NoPassContentStringBuilder);

            this.NoPassContent = NoPassContentStringBuilder.ToString();

            // IsPass reads TestItemStatusList after CalculateError has updated the statuses, and
            // Calculate returns true only for Pass.
            this.TestResult = this.IsPass();

            return this.TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Pass only when each listed status is Pass or NotCalibration, so an item still
            // InCalibration counts as a failure. Example: Pass, NotCalibration and InCalibration
            // gives UnPass.
            return TestItemStatusList.All(t => t == CalibrationRecordTestItemStatus.Pass || t == CalibrationRecordTestItemStatus.NotCalibration)
                    ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            // Returns the text built by the last Calculate. Clear empties it.
            return NoPassContent;
        }

        /// <summary>
        /// 进行数据映射 - 循环引用
        /// </summary>
        public override void DataMapping()
        {
            // Points each set point's TestData back at this instance and lets the set point map
            // its own children. For switch points the cycle records are re-pointed here directly.
            // A null collection is skipped.
            if (this.SetPointDatas != null)
            {
                foreach (var spData in this.SetPointDatas)
                {
                    spData.TestData = this;
                    spData.DataMapping(this);
                }
            }

            if (this.SwitchProcessData != null)
            {
                foreach (var spData in this.SwitchProcessData)
                {
                    spData.TestData = this;
                    foreach (var cycleData in spData.SetPointDataList)
                        cycleData.TestData = this;
                }
            }
        }

        public bool CalculateTolerance()
        {
            // Returns false without changing any tolerance when UUTInfo is not a
            // Pro_MeasurementRecorderInfo. Each tolerance is the UUT info's value rounded by
            // RoundDouble, and the setters then refresh the matching texts.
            var info = this.UUTInfo as Pro_MeasurementRecorderInfo;
            if (info == null)
                return false;

            ToleranceOfReading = DecimalDigitsRound.RoundDouble(info.GetReadingErrorTolerance(), this.UUTDecimalDigits);
            ToleranceOfHysteresis = DecimalDigitsRound.RoundDouble(info.GetHysteresisErrorTolerance(), this.UUTDecimalDigits);
            ToleranceOfRepeatability = DecimalDigitsRound.RoundDouble(info.GetRepeatabilityErrorTolerance(this.UUTDecimalDigits), this.UUTDecimalDigits);
            // Switch and set-point tolerances share one value taken from
            // GetSetPointErrorTolerance.
            ToleranceOfSwitch = ToleranceOfSetPoint = DecimalDigitsRound.RoundDouble(info.GetSetPointErrorTolerance(), this.UUTDecimalDigits);
            // Record tolerances use UUTDecimalDigits2 and the others use UUTDecimalDigits, both
            // for rounding and for the text the setters build.
            ToleranceOfRecordReading = DecimalDigitsRound.RoundDouble(info.GetRecordErrorTolerance(), this.UUTDecimalDigits2);
            ToleranceOfRecordHysteresis = DecimalDigitsRound.RoundDouble(info.GetRecordHysteresisErrorTolerance(), this.UUTDecimalDigits2);

            return true;
        }

        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // Runs each set point's own Calculate first, then pools per-channel values across all
            // points and judges each item from the pooled maximum. Failure lines are appended to
            // the builder passed in.
            var info = this.UUTInfo as Pro_MeasurementRecorderInfo;

            List<double> ValueList_ReadingError = new List<double>();
            List<double> ValueList_HysteresisError = new List<double>();
            List<double> ValueList_Repeatability;
            List<double> ValueList_RecordError;
            List<double> ValueList_RecordHysteresis;

            //预先计算
            foreach (var item in this.SetPointDatas)
            {
                (item as Pro_MeasurementRecorder_SetPointData).Calculate();
            }

            ValueList_Repeatability = new List<double>();
            ValueList_RecordError = new List<double>();
            ValueList_RecordHysteresis = new List<double>();
            //获取各通道数据进行运算
            foreach (var item in this.SetPointDatas)
            {
                foreach (Pro_MeasurementRecorder_ChannelData data in item.ChannelDataList)
                {
                    // Each channel contributes one reading error, one hysteresis value, two
                    // repeatability values (ascending and descending), one record error and one
                    // record hysteresis. Example: 5 points with 2 channels pool 10 reading errors
                    // and 20 repeatability values.
                    ValueList_ReadingError.Add(data.ReadingError);
                    ValueList_HysteresisError.Add(data.UUTHysteresisError);
                    ValueList_Repeatability.Add(data.AscRepeatabilityError);
                    ValueList_Repeatability.Add(data.DescRepeatabilityError);

                    ValueList_RecordError.Add(data.MaxRecordError);
                    ValueList_RecordHysteresis.Add(data.RecordHysteresis);
                }
            }

            //实测的值
            MaxReadingError = PressureDataCalculator.GetAbsMaxValue(ValueList_ReadingError);
            // The text is built before the comparison so that the failure message can use it.
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, this.UUTDecimalDigits);

            // The comparison is by magnitude and inclusive. Example: maximum −0.30 with tolerance
            // 0.50 passes. A NaN maximum or tolerance fails, because any comparison with NaN is
            // false. Reading error is judged whether or not IsCheckReadingError is set.
            if (Math.Abs(MaxReadingError) <= Math.Abs(ToleranceOfReading))
            {
                TestItemOfReadingError = CalibrationRecordTestItemStatus.Pass;
                IsReadingErrorPass = true;
            }
            else
            {
                NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_MEASURE_INDICATORERROR"),
                    DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfReading, this.UUTDecimalDigits), this.MaxReadingErrorStr, info.IndicationDataUnit));
                TestItemOfReadingError = CalibrationRecordTestItemStatus.UnPass;
                IsReadingErrorPass = false;
            }

            if (IsCheckHysteresisError)
            {
                // Hysteresis uses the plain Max of the pooled values, not GetAbsMaxValue as
                // reading error does. A NaN result leaves the status and pass flag unchanged.
                MaxHysteresisError = ValueList_HysteresisError.Max();

                MaxHysteresisErrorStr = DecimalDigitsRound.Round(MaxHysteresisError, this.UUTDecimalDigits);

                if (!double.IsNaN(MaxHysteresisError))
                {
                    if (Math.Abs(MaxHysteresisError) <= Math.Abs(ToleranceOfHysteresis))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                        IsHysteresisErrorPass = true;
                    }
                    else
                    {
                        NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_MEASURE_INDICATORHYSTERESISERROR"),
                            DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfHysteresis, this.UUTDecimalDigits), this.MaxHysteresisErrorStr, info.IndicationDataUnit));
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                        IsHysteresisErrorPass = false;
                    }
                }
            }

            if (IsCheckRepeatability)
            {
                // The setter also refreshes MaxRepeatabilityErrorStr, which the failure message
                // below reads.
                MaxRepeatabilityError = ValueList_Repeatability.Max();

                if (Math.Abs(MaxRepeatabilityError) <= Math.Abs(ToleranceOfRepeatability))
                {
                    this.TestItemOfRepeatability.IsPass = true;
                    this.TestItemOfRepeatability.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_REPEATABILITYERRORPOINT"),
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(this.ToleranceOfRepeatability, this.UUTDecimalDigits), this.MaxRepeatabilityErrorStr, info.IndicationDataUnit));
                    this.TestItemOfRepeatability.IsPass = false;
                    this.TestItemOfRepeatability.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                }
            }

            if (IsCheckTestItemOfRecordError)
            {
                // Record values use UUTDecimalDigits2 for their text, and the failure message uses
                // RecordDataUnit instead of IndicationDataUnit.
                MaxRecordReadingError = PressureDataCalculator.GetAbsMaxValue(ValueList_RecordError);
                MaxRecordReadingErrorStr = DecimalDigitsRound.Round(MaxRecordReadingError, this.UUTDecimalDigits2);

                if (Math.Abs(MaxRecordReadingError) <= Math.Abs(ToleranceOfRecordReading))
                {
                    TestItemOfRecordError = CalibrationRecordTestItemStatus.Pass;
                    IsRecordErrorPass = true;
                }
                else
                {
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_MEASURE_RECORDERROR"),
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfRecordReading, this.UUTDecimalDigits2), MaxRecordReadingErrorStr, info.RecordDataUnit));
                    TestItemOfRecordError = CalibrationRecordTestItemStatus.UnPass;
                    IsRecordErrorPass = false;
                }

                // Record hysteresis shares TestItemOfHysteresisError with indicator hysteresis. A
                // pass sets it to Pass only when indicator hysteresis was not checked, while a
                // failure always sets UnPass. Only IsRecordHysteresisPass belongs to the record
                // side alone.
                if (IsCheckRecordHysteresis)
                {
                    MaxRecordHysteresisError = PressureDataCalculator.GetAbsMaxValue(ValueList_RecordHysteresis);
                    MaxRecordHysteresisErrorStr = DecimalDigitsRound.Round(MaxRecordHysteresisError, this.UUTDecimalDigits2);
                    if (!double.IsNaN(MaxRecordHysteresisError))
                    {
                        if (Math.Abs(MaxRecordHysteresisError) <= Math.Abs(ToleranceOfRecordHysteresis))
                        {
                            this.IsRecordHysteresisPass = true;
                            if (!this.IsCheckHysteresisError)
                                this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                        }
                        else
                        {
                            NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_MEASURE_RECORDHYSTERESISERROR"),
                                DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfRecordHysteresis, this.UUTDecimalDigits2), MaxRecordHysteresisErrorStr, info.RecordDataUnit));
                            this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                            this.IsRecordHysteresisPass = false;
                        }
                    }
                }
            }

            // Set to true before the switch block, which is the only place it can become false.
            IsAllValueCalculatedValid = true;

            //如果设定点和动作点需要检验
            if (TestItemOfSwitch != CalibrationRecordTestItemStatus.NotCalibration &&
                TestItemOfSetPoint != CalibrationRecordTestItemStatus.NotCalibration)
            {
                // Each switch point computes its own errors before the maxima are pooled.
                foreach (var item in SwitchProcessData)
                {
                    item.Calculate();
                }

                // Set-point error uses GetAbsMaxValue and switch error below uses the plain Max.
                // Each verdict requires every switch point to pass on its own, whatever the pooled
                // maximum is.
                MaxSetPointError = PressureDataCalculator.GetAbsMaxValue(
                    (from t in SwitchProcessData select t.MaxSetPointError).ToList());
                MaxSetPointErrorStr = DecimalDigitsRound.Round(MaxSetPointError, this.UUTDecimalDigits);

                if (SwitchProcessData.All(t => t.IsSetPointErrorPassed))
                {
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    TestItemOfSetPoint = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SETPOINT_UNQUALIFIED"),
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfSetPoint, this.UUTDecimalDigits), MaxSetPointErrorStr, info.InputSignalUnit.Display));
                }

                MaxSwitchError = SwitchProcessData.Max(t => t.MaxSwitchError);
                MaxSwitchErrorStr = DecimalDigitsRound.Round(MaxSwitchError, this.UUTDecimalDigits);
                TestItemOfSwitch = SwitchProcessData.All(t => t.IsSwitchErrorPassed) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;

                if (SwitchProcessData.All(t => t.IsSwitchErrorPassed))
                {
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.Pass;
                }
                else
                {
                    TestItemOfSwitch = CalibrationRecordTestItemStatus.UnPass;
                    NoPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SWITCH_UNQUALIFIED"),
                        DecimalDigitsRound.TailComplementZeroToCertainDigits(ToleranceOfSwitch, this.UUTDecimalDigits), MaxSwitchErrorStr, info.InputSignalUnit.Display));
                }

                // False when either formatted maximum came back null or empty.
                if (!string.IsNullOrEmpty(this.MaxSwitchErrorStr) && !string.IsNullOrEmpty(this.MaxSetPointErrorStr))
                {
                    IsAllValueCalculatedValid = true;
                }
                else
                {
                    IsAllValueCalculatedValid = false;
                }
            }
        }

        //用于报告
        public static ObservableCollection<ChartPoint> GetChartPointList(Pro_JJG74_2005_TestData testData)
        {
            ObservableCollection<ChartPoint> r = new ObservableCollection<ChartPoint>();

            return r;
        }

        /// <summary>
        /// 将测量数据补齐到UUTRefElectricValue/SetPoint/Value列
        /// </summary>
        public override void PaddingTestData()
        {
            if (this.SetPointDatas == null)
                return;

            // Overwrites measured columns with values computed from the set points. Each point's
            // UUTRefValue takes its SetPoint, and every cycle point gets equal ascending and
            // descending readings.
            var info = this.UUTInfo as Pro_MeasurementRecorderInfo;
            foreach (var spData in this.SetPointDatas)
            {
                spData.UUTRefValue = spData.SetPoint;
                if (spData.ChannelDataList != null)
                {
                    foreach (var chanelData in spData.ChannelDataList)
                    {
                        if (chanelData.SetPointDataList != null)
                        {
                            foreach (var item in chanelData.SetPointDataList)
                            {
                                var data = (item as Pro_MeasurementRecorder_SingleCyclePointData);
                                // In electrical mode the reading is TemperatureToEMF of the set
                                // point, and otherwise it is the set point itself.
                                if (info.IsCalUsingElectricalValue)
                                {
                                    double dataValue;
                                    dataValue = info.TemperatureToEMF(data.SetPoint);
                                    data.DescUUTValue = data.AscUUTValue = dataValue;
                                }
                                else
                                {
                                    data.DescUUTValue = data.AscUUTValue = data.SetPoint;
                                }

                                // Recorded values are written only when IsCheckReadingError is
                                // true, and they follow IsRecordCalUsingElectricalValue
                                // independently of the indicator side.
                                if (this.IsCheckReadingError)
                                {
                                    if (info.IsRecordCalUsingElectricalValue)
                                    {
                                        double dataRecordValue;
                                        dataRecordValue = info.TemperatureToEMF(data.SetPoint);
                                        data.DescRecordedValue = data.AscRecordedValue = dataRecordValue;
                                    }
                                    else
                                    {
                                        data.DescRecordedValue = data.AscRecordedValue = data.SetPoint;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Switch cycles take their point's UUTRefElectricValue, which InitilizeProfile fills
            // only when reference values are initialised.
            if (this.TestItemOfSwitch != CalibrationRecordTestItemStatus.NotCalibration)
            {
                foreach (var spData in this.SwitchProcessData)
                {
                    if (spData.SetPointDataList != null)
                    {
                        foreach (var data in spData.SetPointDataList)
                        {
                            data.DescUUTValue = data.AscUUTValue = spData.UUTRefElectricValue;
                        }
                    }
                }
            }
        }

        //进行数据分组
        public void InitilizeGroupedTestDataList()
        {
            // Does nothing without set points. Otherwise it flattens every measurement-recorder
            // channel of every point into one list, in point order.
            if (this.SetPointDatas == null || this.SetPointDatas.Count == 0)
                return;

            ObservableCollection<Pro_MeasurementRecorder_ChannelData> channelDataList = new ObservableCollection<Pro_MeasurementRecorder_ChannelData>();
            foreach (var item in this.SetPointDatas)
            {
                foreach (Pro_SetPointData_Base data in item.ChannelDataList)
                {
                    var recData = data as Pro_MeasurementRecorder_ChannelData;
                    if (recData != null)
                    {
                        // Channels of the first point get IsAscSameDesc and channels of the last
                        // point get IsDescSameAsc, while middle points get neither. A single point
                        // is both first and last, and the else-if gives it only IsAscSameDesc.
                        if (item == this.SetPointDatas.FirstOrDefault())
                            recData.IsAscSameDesc = true;
                        else if (item == this.SetPointDatas.LastOrDefault())
                            recData.IsDescSameAsc = true;

                        channelDataList.Add(data as Pro_MeasurementRecorder_ChannelData);
                    }
                }
            }

            // Both views are built from the same channel list with the CycleNumber grouping key.
            GroupedTestDataList = CreateGroupedTestDataList(channelDataList, "CycleNumber");
            GroupedRecordTestDataList = CreateGroupedTestDataList(channelDataList, "CycleNumber");
        }

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public int GetDecimalDigitsByLengthAndRange()
        {
            return 2;
        }

        #endregion

    }
}
