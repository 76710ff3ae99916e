/*
 * Computes the temperature-field result for one axial and radial position of a calibration furnace
 * from two standard sensors: panel 0 covers the fixed position and panel 1 the moved position.
 * Calculate first corrects each reading's electrical value by adding its sensor converter's TtoE
 * of CoolTempValue. It then averages both sets and writes one of two results into
 * TemperatureFieldDistribution, depending on the two standard flags: a difference of rounded
 * average temperatures, or a converted electrical difference. The radial position decides the
 * localized display name, and Initialize resets the result along with the base measurement sets.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.TemperatureCalBase.CollectionData
{
    /// <summary>
    /// 校准炉温度场均匀性测试点数据类
    /// </summary>
    public class CalibrationFurnaceUniformityTestData : TemperatureFieldTestPointDataBase
    {
        /// <summary>
        /// 是否允许输入数据
        /// </summary>
        private bool _IsEanable;

        /// <summary>
        /// 是否允许输入数据
        /// </summary>
        public bool IsEanable
        {
            get { return _IsEanable; }
            set
            {
                SetPropertyValue(ref _IsEanable, value, () => IsEanable);
            }
        }

        /// <summary>
        /// 轴向测试点编号
        /// </summary>
        private int _AxialPoint;

        /// <summary>
        /// 轴向测试点编号
        /// </summary>
        public int AxialPoint
        {
            get { return _AxialPoint; }
            // Neither AxialPoint nor RadialPoint raises change notification, and setting either
            // one later does not refresh DisplayName, which is built only in the constructor.
            set { _AxialPoint = value; }
        }

        /// <summary>
        /// 径向测试点编号
        /// </summary>
        private RadialTestPoint _RadialPoint;

        /// <summary>
        /// 径向测试点编号
        /// </summary>
        public RadialTestPoint RadialPoint
        {
            get { return _RadialPoint; }
            set { _RadialPoint = value; }
        }

        /// <summary>
        /// 刷新测试点名称
        /// </summary>
        private void RefreshDisplayName()
        {
            // Center points show the axial number, so axial point 2 shows "2". The four side
            // positions use localized strings, and any other enum value falls back to its name.
            if (RadialPoint == RadialTestPoint.Center)
            {
                DisplayName = AxialPoint.ToString();
            }
            else
            {
                switch (RadialPoint)
                {
                    case RadialTestPoint.Upper:
                        DisplayName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TOP");
                        break;
                    case RadialTestPoint.Right:
                        DisplayName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RIGHT");
                        break;
                    case RadialTestPoint.Lower:
                        DisplayName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_BOTTOM");
                        break;
                    case RadialTestPoint.Left:
                        DisplayName = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_LEFT");
                        break;
                    default:
                        DisplayName = RadialPoint.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// 温度场分布值
        /// </summary>
        private CollectionDataBase _TemperatureFieldDistribution;

        /// <summary>
        /// 温度场分布值
        /// </summary>
        public CollectionDataBase TemperatureFieldDistribution
        {
            get { return _TemperatureFieldDistribution; }
            set
            {
                SetPropertyValue(ref _TemperatureFieldDistribution, value, () => TemperatureFieldDistribution);
            }
        }

        /// <summary>
        /// 是否属于JJF1184-2007计算
        /// </summary>
        private bool _IsJJF1184;

        /// <summary>
        /// 是否属于JJF1184-2007计算
        /// </summary>
        public bool IsJJF1184
        {
            get { return _IsJJF1184; }
            set
            {
                SetPropertyValue(ref _IsJJF1184, value, () => IsJJF1184);
            }
        }

        /// <summary>
        /// 是否属于JJF1184_2024-2024计算
        /// </summary>
        private bool _IsJJF1184_2024;

        /// <summary>
        /// 是否属于JJF1184_2024-2024计算
        /// </summary>
        public bool IsJJF1184_2024
        {
            get { return _IsJJF1184_2024; }
            set
            {
                SetPropertyValue(ref _IsJJF1184_2024, value, () => IsJJF1184_2024);
            }
        }

        /// <summary>
        /// 是否升温
        /// </summary>
        private bool _IsAsc = true;

        /// <summary>
        /// 是否升温
        /// </summary>
        public bool IsAsc
        {
            get { return _IsAsc; }
            set
            {
                SetPropertyValue(ref _IsAsc, value, () => IsAsc);
            }
        }

        /// <summary>
        /// 是否属于轴向
        /// </summary>
        private bool _IsAxial = true;

        /// <summary>
        /// 是否属于轴向
        /// </summary>
        public bool IsAxial
        {
            get { return _IsAxial; }
            set
            {
                SetPropertyValue(ref _IsAxial, value, () => IsAxial);
            }
        }

        private bool _AscCompleted = false;

        public bool AscCompleted
        {
            get { return _AscCompleted; }
            set
            {
                SetPropertyValue(ref _AscCompleted, value, () => AscCompleted);
            }
        }

        private bool _DescCompleted = false;

        public bool DescCompleted
        {
            get { return _DescCompleted; }
            set
            {
                SetPropertyValue(ref _DescCompleted, value, () => DescCompleted);
            }
        }

        private bool _IsInitialized;
        public bool IsInitialized
        {
            get { return _IsInitialized; }
            set { SetPropertyValue(ref _IsInitialized, value, () => IsInitialized); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="axialTestPoint"></param>
        /// <param name="radialPoint"></param>
        /// <param name="tpVm"></param>
        public CalibrationFurnaceUniformityTestData(int axialTestPoint, RadialTestPoint radialPoint,
            TemperatureTestProgramViewModelBase tpVm)
            : base(tpVm)
        {
            // The fields are assigned directly and only after the base constructor has already run
            // Initialize. The display name depends on both values, so it is refreshed after both
            // are set.
            _AxialPoint = axialTestPoint;
            _RadialPoint = radialPoint;
            RefreshDisplayName();
            // Created here because, while the base constructor called Initialize, this field was
            // still null and the guarded reset was skipped. It uses the highest precision among
            // the standard panels.
            int stdDigits = (this.TestProgramVM.StdTestPanelList).Max(t => t.DecimalDigits);
            int stdDigitsT = (this.TestProgramVM.StdTestPanelList).Max(t => t.DecimalDigits_T);
            TemperatureFieldDistribution = new CollectionDataBase(stdDigits, stdDigitsT, 0);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // Set before base.Initialize, so the flag is already true while the base constructor
            // is still running.
            IsInitialized = true;
            base.Initialize();
            // The guard matters because the base constructor calls this override before
            // TemperatureFieldDistribution exists. Later calls replace it with a fresh object that
            // keeps the same decimal settings but drops the previous result.
            if (TemperatureFieldDistribution != null)
                TemperatureFieldDistribution = new CollectionDataBase(TemperatureFieldDistribution.DecimalDigits, TemperatureFieldDistribution.DecimalDigits_T, 0);
        }

        /// <summary>
        /// 数据计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            if (base.Calculate() == false)
                return false;
            // Both sets must hold readings, because Average on an empty set would throw.
            if (FixedPointData == null || FixedPointData.Count == 0 || MovePointData == null || MovePointData.Count == 0)
                return false;

            // A missing reference on the fixed-position standard stops the calculation before any
            // reading is changed.
            var def = this.TestProgramVM.StdTestPanelList[0].Reference;
            if (def == null)
                return false;

            TSensorTechnicalIndicator defIndicator = def.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            TSensorConverterBase defTc = TSensorConverterHelper.GetReferenceSensorConversion(defIndicator);
            // Adds the converter's TtoE value for CoolTempValue to the raw reading, e.g. raw 4.000
            // plus 0.798 gives 4.798 in the raw reading's unit. Items that are not
            // CollectionDataTC, or that lack either value, keep whatever ElectricalValue they
            // already had.
            foreach (var p in FixedPointData)
            {
                var pd = p as CollectionDataTC;
                if (pd == null) continue;
                if (pd.OriginalElectricalValue.IsEmpty() || pd.CoolTempValue.IsEmpty())
                    continue;
                pd.ElectricalValue = PhysicalQuantity.CreateRightInstance(pd.OriginalElectricalValue.Value + defTc.TtoE(pd.CoolTempValue as Temperature), pd.OriginalElectricalValue.Unit);
            }

            // Moved-position readings use panel 1's own sensor converter, so the panel list needs
            // at least two entries or this indexing throws.
            var std = this.TestProgramVM.StdTestPanelList[1].Reference;
            if (std == null)
                return false;
            TSensorTechnicalIndicator stdIndicator = std.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            TSensorConverterBase stdTc = TSensorConverterHelper.GetReferenceSensorConversion(stdIndicator);
            foreach (var p in MovePointData)
            {
                var pd = p as CollectionDataTC;
                if (pd == null) continue;
                if (pd.OriginalElectricalValue.IsEmpty() || pd.CoolTempValue.IsEmpty())
                    continue;
                pd.ElectricalValue = PhysicalQuantity.CreateRightInstance(pd.OriginalElectricalValue.Value + stdTc.TtoE(pd.CoolTempValue as Temperature), pd.OriginalElectricalValue.Unit);
            }

            // Any reading still without an electrical value, including those skipped above, makes
            // the whole calculation fail.
            if (FixedPointData.Any(t => t.ElectricalValue == null || t.ElectricalValue.IsEmpty()) ||
                MovePointData.Any(t => t.ElectricalValue == null || t.ElectricalValue.IsEmpty()))
                return false;

            double defAvgE = FixedPointData.Average(t => t.ElectricalValue.Value);
            double stdAvgE = MovePointData.Average(t => t.ElectricalValue.Value);

            // The expected electrical value at the set point comes from the fixed standard's
            // converter. For example, a moved average of 0.006, an expected 4.096 and a fixed
            // average of 0.002 give stdDeltaE 4.100.
            double stdExpectECV = defTc.TtoE(this.TestProgramVM.CurrentSetPoint.BindingCalPointTemperature);
            double stdDeltaE = stdAvgE + stdExpectECV - defAvgE;

            // Each temperature is rounded to its own DecimalDigits_T before averaging. At two
            // digits, 100.124 and 100.136 become 100.12 and 100.14, which average to 100.13.
            double defEavgT = FixedPointData.Average(t => DecimalDigitsRound.RoundDouble(t.TemperatureValue.Value, t.DecimalDigits_T));
            double stdEavgT = MovePointData.Average(t => DecimalDigitsRound.RoundDouble(t.TemperatureValue.Value, t.DecimalDigits_T));

            // IsJJF1184 is tested first, and both flags store the moved minus fixed rounded
            // averages in the set point's unit, e.g. 100.13 − 100.06 = 0.07.
            if (IsJJF1184)
            {
                TemperatureFieldDistribution.TemperatureValue = PhysicalQuantity.CreateRightInstance((stdEavgT - defEavgT), this.TestProgramVM.CurrentSetPoint.BindingCalPointTemperature.Unit);
            }
            else if (IsJJF1184_2024)
            {
                TemperatureFieldDistribution.TemperatureValue = PhysicalQuantity.CreateRightInstance((stdEavgT - defEavgT), this.TestProgramVM.CurrentSetPoint.BindingCalPointTemperature.Unit);
            }
            else
            {
                // With neither flag set, stdDeltaE is turned back into a temperature through the
                // moved standard's EtoT, in the set point's unit.
                TemperatureFieldDistribution.TemperatureValue = stdTc.EtoT(stdDeltaE, this.TestProgramVM.CurrentSetPoint.BindingCalPointTemperature.Unit);
            }
            return true;
        }
    }
}
