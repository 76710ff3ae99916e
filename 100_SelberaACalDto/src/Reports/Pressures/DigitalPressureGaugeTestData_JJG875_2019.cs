/*
 * Holds one verification record for a digital pressure gauge: pass/fail states and result objects
 * for appearance, insulation resistance, zero shift, stability and static-pressure zero error,
 * plus the readings and derived errors behind them. Zero shift and static-pressure zero error
 * follow the same two steps. First a Set method parses the text readings into a numeric list and
 * rewrites each parsed text in rounded form. Then a Calculate method takes an extreme value from
 * that list, expresses it as a percentage of the profile's range span and compares it with the
 * tolerance to set Pass or NoPass. Set must run before Calculate, and the tolerance must be filled
 * in beforehand, because Calculate reads only the list and the tolerance; a NotTesting state
 * short-circuits both steps.
 */
using System;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    using Dto.Attributes;
    using Dto.Data;
    using Dto.Reports.TestItem;
    using Dto.Profiles.Pressures;
    using Dto.Base.Rounds;
    using Dto.Base;

    /// <summary>
    /// 数字压力计检定数据模型(JJG 875-2019)
    /// </summary>
    [TestDataModelLocator(TestDataModel.DigitalPressureGauge_JJG875_2005)]
    public class DigitalPressureGaugeTestData_JJG875_2019 : DigitalPressureGaugeTestData
    {
        /// <summary>
        /// 数字压力计检定数据模型(JJG 875-2019)
        /// </summary>
        public DigitalPressureGaugeTestData_JJG875_2019()
            : base()
        {
            // 数据模型
            this.Type = TestDataModel.DigitalPressureGauge_JJG875_2005;
        }

        #region 检定项目(合格标记)

        // 外观检查项目
        private TestItemState _TestItemOfAppearanceCheck = TestItemState.Pass;

        /// <summary>
        /// 检定项目(合格标志)-外观检查项目
        /// </summary>
        public TestItemState TestItemOfAppearanceCheck
        {
            // Starts as Pass, and nothing in this class changes it, so the flag reflects only what
            // callers assign.
            get
            { return _TestItemOfAppearanceCheck; }
            set
            { _TestItemOfAppearanceCheck = value; }
        }

        /// <summary>
        /// 外观检查项目-检查结果(检定按钮)
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckInfo { get; set; }


        // 绝缘电阻
        private TestItemState _TestItemOfInsulationResistance = TestItemState.Pass;
        /// <summary>
        /// 检定项目(合格标志)-绝缘电阻
        /// </summary>
        public TestItemState TestItemOfInsulationResistance
        {
            // Starts as Pass and is not recomputed from InsulationResistanceValue against
            // InsulationResistanceLimitValue by any method of this class; callers set it.
            get
            { return _TestItemOfInsulationResistance; }
            set
            { _TestItemOfInsulationResistance = value; }
        }

        /// <summary>
        /// 绝缘电阻-检查结果(检定按钮)
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistanceInfo { get; set; }

        // 绝缘电阻
        private double? _InsulationResistanceLimitValue = 20D;
        /// <summary>
        /// 绝缘电阻-限定值(MΩ)
        /// </summary>
        public double? InsulationResistanceLimitValue
        {
            // Defaults to 20 MΩ, while the measured value defaults to 21 MΩ, so a fresh record
            // reads above the limit.
            get
            { return _InsulationResistanceLimitValue; }
            set
            { _InsulationResistanceLimitValue = value; }
        }

        // 绝缘电阻
        private double? _InsulationResistanceValue = 21D;
        /// <summary>
        /// 绝缘电阻-实测值(MΩ)
        /// </summary>
        public double? InsulationResistanceValue
        {
            get
            { return _InsulationResistanceValue; }
            set
            { _InsulationResistanceValue = value; }
        }

        // 零位示值误差 
        private TestItemState _TestItemOfZeroShift = TestItemState.Testing;

        /// <summary>
        /// 检定项目(合格标志)-示值误差
        /// </summary>
        public TestItemState TestItemOfZeroShift
        {
            // Starts as Testing, unlike stability and static-pressure zero, so CalculateZeroShift
            // does real work on a new record without first changing the state, and it overwrites
            // this with Pass or NoPass.
            get
            { return _TestItemOfZeroShift; }
            set
            { _TestItemOfZeroShift = value; }
        }

        /// <summary>
        /// 示值误差-检查结果(检定按钮)
        /// </summary>
        public TestResultItemWithBool TestItemOfZeroShiftInfo { get; set; }

        // 零位示值误差
        private List<double?> _ZeroShiftValueList = new List<double?>
            { 0D, 0D, 0D, 0D, 0D };
        /// <summary>
        /// 零位示值误差-绝对误差列表(Kpa)
        /// </summary>
        public List<double?> ZeroShiftValueList
        {
            // Exposes the live list, whose default holds five zeros, one per reading, until
            // SetZeroShiftValue replaces it with a new list built from the five text readings.
            get { return _ZeroShiftValueList; }
            set { _ZeroShiftValueList = value; }
        }

        // 零位示值误差- 第一次
        private string _FirstZeroShiftValue;
        /// <summary>
        /// 零位示值误差- 第一次(Kpa)
        /// </summary>
        public string FirstZeroShiftValue
        {
            // Raw text as entered; SetZeroShiftValue parses it with double.TryParse, so null,
            // empty or non-numeric text counts as unparsable, and a parsed value is written back
            // here in rounded form.
            get { return _FirstZeroShiftValue; }
            set { _FirstZeroShiftValue = value; }
        }

        // 零位示值误差- 第二次
        private string _SecondZeroShiftValue;
        /// <summary>
        /// 零位示值误差- 第二次(Kpa)
        /// </summary>
        public string SecondZeroShiftValue
        {
            get { return _SecondZeroShiftValue; }
            set { _SecondZeroShiftValue = value; }
        }

        // 零位示值误差- 第三次
        private string _ThirdZeroShiftValue;
        /// <summary>
        /// 零位示值误差- 第三次(Kpa)
        /// </summary>
        public string ThirdZeroShiftValue
        {
            get { return _ThirdZeroShiftValue; }
            set { _ThirdZeroShiftValue = value; }
        }

        // 零位示值误差- 第四次
        private string _FourthZeroShiftValue;
        /// <summary>
        /// 零位示值误差- 第四次(Kpa)
        /// </summary>
        public string FourthZeroShiftValue
        {
            get { return _FourthZeroShiftValue; }
            set { _FourthZeroShiftValue = value; }
        }

        // 零位示值误差- 第五次 
        private string _FifthZeroShiftValue;
        /// <summary>
        /// 零位示值误差- 第五次(Kpa)
        /// </summary>
        public string FifthZeroShiftValue
        {
            get { return _FifthZeroShiftValue; }
            set { _FifthZeroShiftValue = value; }
        }

        // 零位示值误差  - 允许误差
        private double? _ToleranceOfZeroShiftValue;
        /// <summary>
        /// 零位示值误差- 允许误差(Kpa)
        /// </summary>
        public double? ToleranceOfZeroShiftValue
        {
            // Callers must set this before CalculateZeroShift: null makes the lifted comparison
            // there false, so the item ends NoPass, and NaN makes the method return early without
            // changing the state.
            get { return _ToleranceOfZeroShiftValue; }
            set { _ToleranceOfZeroShiftValue = value; }
        }

        // 零位示值误差 - 最大误差
        private double? _MaxZeroShiftValueError;
        /// <summary>
        /// 零位示值误差 - 最大误差(Kpa)
        /// </summary>
        public double? MaxZeroShiftValueError
        {
            // Written by CalculateZeroShift from the reading list; its absolute value is what gets
            // compared with the tolerance, and it becomes NaN when the item is NotTesting.
            get { return _MaxZeroShiftValueError; }
            set { _MaxZeroShiftValueError = value; }
        }

        // 零位示值误差 - 最大误差(% FS)
        private double? _MaxZeroShiftValueErrorPercent;
        /// <summary>
        /// 零位示值误差 - 最大误差 (% FS)
        /// </summary>
        public double? MaxZeroShiftValueErrorPercent
        {
            // The maximum error as a percentage of the range span, for example 0.02 kPa over a 100
            // kPa span gives 0.02 before RoundErrorPercent is applied.
            get { return _MaxZeroShiftValueErrorPercent; }
            set { _MaxZeroShiftValueErrorPercent = value; }
        }

        // 稳定性
        private TestItemState _TestItemOfStability = TestItemState.NotTesting;

        /// <summary>
        /// 检定项目(合格标志)-稳定性
        /// </summary>
        public TestItemState TestItemOfStability
        {
            // Starts as NotTesting, and no method in this class calculates stability, so this
            // state and the stability tolerance and errors hold whatever callers store.
            get
            { return _TestItemOfStability; }
            set
            { _TestItemOfStability = value; }
        }
        /// <summary>
        /// 稳定性-检查结果(检定按钮)
        /// </summary>
        public TestResultItemWithBool TestItemOfStabilityInfo { get; set; }

        // 稳定性 - 允许误差
        private double? _ToleranceOfStability;
        /// <summary>
        /// 稳定性- 允许误差(Kpa)
        /// </summary>
        public double? ToleranceOfStability
        {
            get { return _ToleranceOfStability; }
            set { _ToleranceOfStability = value; }
        }

        // 稳定性 - 最大误差
        private double? _MaxStabilityValueError;
        /// <summary>
        /// 稳定性 - 最大误差(Kpa)
        /// </summary>
        public double? MaxStabilityValueError
        {
            get { return _MaxStabilityValueError; }
            set { _MaxStabilityValueError = value; }
        }

        // 稳定性 - 最大误差(% FS)
        private double? _MaxStabilityValueErrorPercent;
        /// <summary>
        /// 稳定性 - 最大误差 (% FS)
        /// </summary>
        public double? MaxStabilityValueErrorPercent
        {
            get { return _MaxStabilityValueErrorPercent; }
            set { _MaxStabilityValueErrorPercent = value; }
        }

        // 静态零位误差
        private TestItemState _TestItemOfStaticPressureZero = TestItemState.NotTesting;

        /// <summary>
        /// 检定项目(合格标志)-静态零位误差
        /// </summary>
        public TestItemState TestItemOfStaticPressureZero
        {
            // Starts as NotTesting, so SetStaticPressureZeroPercentValue does nothing and
            // CalculateStaticPressureZero only sets NaN results until a caller changes the state.
            get
            { return _TestItemOfStaticPressureZero; }
            set
            { _TestItemOfStaticPressureZero = value; }
        }

        /// <summary>
        /// 静态零位误差-检查结果(检定按钮)
        /// </summary>
        public TestResultItemWithBool TestItemOfStaticPressureZeroInfo { get; set; }

        // 静态零位误差
        private List<double?> _StaticPressureZeroValueList = new List<double?>
            { 0D, 0D, 0D };
        /// <summary>
        /// 静态零位误差-绝对误差列表(Kpa)
        /// </summary>
        public List<double?> StaticPressureZeroValueList
        {
            // Defaults to three zeros, matching the three text readings that
            // SetStaticPressureZeroPercentValue turns into a new list.
            get { return _StaticPressureZeroValueList; }
            set { _StaticPressureZeroValueList = value; }
        }

        /// <summary>
        /// Not read by CalculateStaticPressureZero, whose percentage uses the profile's range span
        /// instead.
        /// </summary>
        private PhysicalQuantity _StaticPressure;
        /// <summary>
        /// 静态压力
        /// </summary>
        public PhysicalQuantity StaticPressure
        {
            get
            { return _StaticPressure; }
            set
            { _StaticPressure = value; }
        }

        // 静态零位误差- 第一次
        private string _FirstStaticPressureZeroValue;
        /// <summary>
        /// 静态零位误差- 第一次(Kpa)
        /// </summary>
        public string FirstStaticPressureZeroValue
        {
            // Parsed and rewritten the same way as the zero-shift readings; text that does not
            // parse contributes 0 to the list and is left as entered.
            get { return _FirstStaticPressureZeroValue; }
            set { _FirstStaticPressureZeroValue = value; }
        }

        // 静态零位误差- 第二次
        private string _SecondStaticPressureZeroValue;
        /// <summary>
        /// 静态零位误差- 第二次(Kpa)
        /// </summary>
        public string SecondStaticPressureZeroValue
        {
            get { return _SecondStaticPressureZeroValue; }
            set { _SecondStaticPressureZeroValue = value; }
        }

        // 静态零位误差- 第三次
        private string _ThirdStaticPressureZeroValue;
        /// <summary>
        /// 静态零位误差- 第三次(Kpa)
        /// </summary>
        public string ThirdStaticPressureZeroValue
        {
            get { return _ThirdStaticPressureZeroValue; }
            set { _ThirdStaticPressureZeroValue = value; }
        }

        // 静态零位误差  - 允许误差
        private double? _ToleranceOfStaticPressureZero;
        /// <summary>
        /// 静态零位误差- 允许误差(Kpa)
        /// </summary>
        public double? ToleranceOfStaticPressureZero
        {
            // Same rules as the zero-shift tolerance: null ends in NoPass, and NaN stops the
            // calculation before anything is written.
            get { return _ToleranceOfStaticPressureZero; }
            set { _ToleranceOfStaticPressureZero = value; }
        }

        // 静态零位误差 - 最大误差
        private double? _MaxStaticPressureZeroError;
        /// <summary>
        /// 静态零位误差 - 最大误差(Kpa)
        /// </summary>
        public double? MaxStaticPressureZeroError
        {
            get { return _MaxStaticPressureZeroError; }
            set { _MaxStaticPressureZeroError = value; }
        }

        // 静态零位误差 - 最大误差(% FS)
        private double? _MaxStaticPressureZeroErrorPercent;
        /// <summary>
        /// 静态零位误差 - 最大误差 (% FS)
        /// </summary>
        public double? MaxStaticPressureZeroErrorPercent
        {
            get { return _MaxStaticPressureZeroErrorPercent; }
            set { _MaxStaticPressureZeroErrorPercent = value; }
        }

        #endregion

        #region 零位示值误差

        /// <summary>
        /// 零位示值误差-设置计算值
        /// </summary>
        public void SetZeroShiftValue()
        {
            // When the item is not tested, the list keeps its previous contents, including the
            // default zeros, and the text readings stay unrounded.
            if (TestItemOfZeroShift == TestItemState.NotTesting)
            { return; }
            double realValue = double.NaN;

            // A new list is assigned rather than the old one cleared, so a reference obtained
            // earlier from ZeroShiftValueList keeps its old values.
            this.ZeroShiftValueList = new List<double?>();

            if (double.TryParse(FirstZeroShiftValue, out realValue))
            {
                // The list gets the numeric result of RoundUUTValue, while the text field is
                // overwritten with the Round45UUTValue string, so running this again reparses
                // already rounded text.
                this.ZeroShiftValueList.Add(RoundUUTValue(realValue));
                FirstZeroShiftValue = this.Round45UUTValue(realValue);
            }
            else
            {
                // 赋值为无效值
                this.ZeroShiftValueList.Add(double.NaN);
            }

            // An unparsable second reading adds 0 instead of being skipped, which keeps each entry
            // in its reading position.
            if (double.TryParse(SecondZeroShiftValue, out realValue))
            {
                this.ZeroShiftValueList.Add(RoundUUTValue(realValue));
                SecondZeroShiftValue = this.Round45UUTValue(realValue);
            }
            else
                this.ZeroShiftValueList.Add(0);

            if (double.TryParse(ThirdZeroShiftValue, out realValue))
            {
                this.ZeroShiftValueList.Add(RoundUUTValue(realValue));
                ThirdZeroShiftValue = this.Round45UUTValue(realValue);
            }
            else
                this.ZeroShiftValueList.Add(0);

            if (double.TryParse(FourthZeroShiftValue, out realValue))
            {
                this.ZeroShiftValueList.Add(RoundUUTValue(realValue));
                FourthZeroShiftValue = this.Round45UUTValue(realValue);
            }
            else
                this.ZeroShiftValueList.Add(0);

            // After the fifth reading the list holds exactly five entries, whether or not each
            // reading parsed.
            if (double.TryParse(FifthZeroShiftValue, out realValue))
            {
                this.ZeroShiftValueList.Add(RoundUUTValue(realValue));
                FifthZeroShiftValue = this.Round45UUTValue(realValue);
            }
            else
                this.ZeroShiftValueList.Add(0);

        }

        /// <summary>
        /// 计算零位示值误差
        /// </summary>
        public string CalculateZeroShift()
        {
            // When the item is not tested, the tolerance and both errors become NaN; that NaN
            // tolerance also makes later calls return at the next check until a caller sets a real
            // tolerance.
            if (TestItemOfZeroShift == TestItemState.NotTesting)
            {
                this.ToleranceOfZeroShiftValue = double.NaN;
                this.MaxZeroShiftValueError = double.NaN;
                this.MaxZeroShiftValueErrorPercent = double.NaN;
                return string.Empty;
            }
            // A NaN tolerance leaves the state and errors untouched; a null tolerance does not
            // stop here and is handled by the comparison below.
            if (this.ToleranceOfZeroShiftValue.HasValue && double.IsNaN(this.ToleranceOfZeroShiftValue.Value)) return string.Empty;

            // Reads only the list built by SetZeroShiftValue, so that method must run first; the
            // result must be non-null because .Value is taken below.
            this.MaxZeroShiftValueError = DataCalculator.GetAbsMaxValue(this.ZeroShiftValueList);
            // Profile must be a PressureInstrumentTestProfile: the as-cast yields null otherwise,
            // and the Range access then throws.
            var profile_F108 = this.Profile as PressureInstrumentTestProfile;
            double rangeSpan_F108 = profile_F108.Range.GetSpan();

            // Example: a maximum error of -0.05 kPa on a 250 kPa span gives -0.05 / 250 * 100 =
            // -0.02 % FS before RoundErrorPercent; with a zero span, double division gives
            // infinity or NaN instead of throwing.
            this.MaxZeroShiftValueErrorPercent = RoundErrorPercent(this.MaxZeroShiftValueError.Value / rangeSpan_F108 * 100);

            // The check is inclusive: with tolerance 0.05, a maximum error of -0.05 gives 0.05 <=
            // 0.05 and passes, while 0.051 fails.
            if (Math.Abs(MaxZeroShiftValueError.Value) <= ToleranceOfZeroShiftValue)
            {
                this.TestItemOfZeroShift = TestItemState.Pass;
                return string.Empty;
            }
            // Any other outcome, including a null tolerance where the lifted comparison is false,
            // marks the item NoPass.
            this.TestItemOfZeroShift = TestItemState.NoPass;
            return string.Empty;
        }

        #endregion

        #region 静态零位误差

        /// <summary>
        /// 静态零位误差-设置计算值
        /// </summary>
        public void SetStaticPressureZeroPercentValue()
        {
            // Static-pressure zero follows the zero-shift steps with three readings, and
            // NotTesting leaves the list and text as they are.
            if (TestItemOfStaticPressureZero == TestItemState.NotTesting)
            { return; }
            double realValue = double.NaN;

            // Replaced with a fresh list on each run, so it holds exactly three entries
            // afterwards.
            this.StaticPressureZeroValueList = new List<double?>();

            // A reading that parses is stored as the RoundUUTValue number and written back as the
            // Round45UUTValue text; one that does not adds 0.
            if (double.TryParse(FirstStaticPressureZeroValue, out realValue))
            {
                this.StaticPressureZeroValueList.Add(RoundUUTValue(realValue));
                FirstStaticPressureZeroValue = this.Round45UUTValue(realValue);
            }
            else
                this.StaticPressureZeroValueList.Add(0);

            if (double.TryParse(SecondStaticPressureZeroValue, out realValue))
            {
                this.StaticPressureZeroValueList.Add(RoundUUTValue(realValue));
                SecondStaticPressureZeroValue = this.Round45UUTValue(realValue);
            }
            else
                this.StaticPressureZeroValueList.Add(0);

            if (double.TryParse(ThirdStaticPressureZeroValue, out realValue))
            {
                this.StaticPressureZeroValueList.Add(RoundUUTValue(realValue));
                ThirdStaticPressureZeroValue = this.Round45UUTValue(realValue);
            }
            else
                this.StaticPressureZeroValueList.Add(0);

        }

        /// <summary>
        /// 计算静态零位误差
        /// </summary>
        public string CalculateStaticPressureZero()
        {
            // Mirrors CalculateZeroShift: NotTesting sets the tolerance and errors to NaN, which
            // also blocks later calls at the NaN check until the tolerance is reset.
            if (TestItemOfStaticPressureZero == TestItemState.NotTesting)
            {
                this.ToleranceOfStaticPressureZero = double.NaN;
                this.MaxStaticPressureZeroError = double.NaN;
                this.MaxStaticPressureZeroErrorPercent = double.NaN;
                return string.Empty;
            }
            if (this.ToleranceOfStaticPressureZero.HasValue && double.IsNaN(this.ToleranceOfStaticPressureZero.Value)) return string.Empty;

            // Depends on SetStaticPressureZeroPercentValue having rebuilt the list first, and on
            // the result being non-null for the .Value below.
            this.MaxStaticPressureZeroError = DataCalculator.GetAbsMaxValue(this.StaticPressureZeroValueList);
            // The percentage is taken against the profile's range span, not against
            // StaticPressure, and Profile must be a PressureInstrumentTestProfile.
            var profile_F108 = this.Profile as PressureInstrumentTestProfile;
            double rangeSpan_F108 = profile_F108.Range.GetSpan();

            this.MaxStaticPressureZeroErrorPercent = RoundErrorPercent(this.MaxStaticPressureZeroError.Value / rangeSpan_F108 * 100);

            // Inclusive check against the tolerance; a null tolerance makes it false and leads to
            // NoPass.
            if (Math.Abs(MaxStaticPressureZeroError.Value) <= ToleranceOfStaticPressureZero)
            {
                this.TestItemOfStaticPressureZero = TestItemState.Pass;
                return string.Empty;
            }
            this.TestItemOfStaticPressureZero = TestItemState.NoPass;
            return string.Empty;
        }

        #endregion

        #region 被检表计的计算值

        /// <summary>
        /// 是否计算标准值
        /// </summary>
        public bool RefValueCalculating { get; set; }

        /// <summary>
        /// 检定项目(合格标志)-示值误差
        /// </summary>
        public TestResultItemWithBool TestItemOfReadingErrorInfo { get; set; }

        /// <summary>
        /// 检定项目(合格标志)-回程误差
        /// </summary>
        public TestResultItemWithBool TestItemOfHysteresisErrorInfo { get; set; }

        #endregion
    }
}
