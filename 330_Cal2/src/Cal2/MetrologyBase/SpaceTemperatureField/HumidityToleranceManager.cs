/*
 * Holds three humidity tolerance bands for a space temperature field (error, uniformity and
 * stability), each a HumidityRange with inclusive lower and upper limits in %RH. Every setter goes
 * through SetPropertyValue, so bound views see changes. ToString joins the three bands behind
 * localized labels, and GetDefaultHumidityTolerances builds a ready-made set. The parameterless
 * constructor leaves all three null.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase.SpaceTemperatureField
{
    [Serializable]
    public class HumidityToleranceManager : SimpleViewModel
    {
        public HumidityToleranceManager()
        {
        }

        /// <summary>
        /// Null until set; the parameterless constructor assigns none of the three ranges.
        /// </summary>
        HumidityRange _HumidityTolerance;
        /// <summary>
        /// 显示误差
        /// </summary>
        public HumidityRange HumidityTolerance
        {
            get { return _HumidityTolerance; }
            set { SetPropertyValue(ref _HumidityTolerance, value, "HumidityTolerance"); }
        }

        HumidityRange _HumidityToleranceOfUniformity;
        /// <summary>
        /// 均匀度
        /// </summary>
        public HumidityRange HumidityToleranceOfUniformity
        {
            get { return _HumidityToleranceOfUniformity; }
            set { SetPropertyValue(ref _HumidityToleranceOfUniformity, value, "HumidityToleranceOfUniformity"); }
        }

        HumidityRange _HumidityToleranceOfStability;
        /// <summary>
        /// 稳定度
        /// </summary>
        public HumidityRange HumidityToleranceOfStability
        {
            get { return _HumidityToleranceOfStability; }
            set { SetPropertyValue(ref _HumidityToleranceOfStability, value, "HumidityToleranceOfStability"); }
        }

        public override string ToString()
        {
            // Any null range makes the whole text empty rather than partial. With the defaults the
            // result reads label:(-5~5)%RH, label:(0~5)%RH, label:(-3~3)%RH, with each label taken
            // from the language resources.
            return ((HumidityTolerance == null || HumidityToleranceOfUniformity == null || HumidityToleranceOfStability == null) ? ""
                : string.Format("{0}:{1}, {2}:{3}, {4}:{5}",
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_ERROR"), HumidityTolerance.ToString(),
                      LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_UNIFORMITY"), HumidityToleranceOfUniformity.ToString(),
                      LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_STABILITY"), HumidityToleranceOfStability.ToString()));
        }

        public static HumidityToleranceManager GetDefaultHumidityTolerances()
        {
            var result = new HumidityToleranceManager();
            // Defaults: error from -5 to 5, uniformity from 0 to 5, stability from -3 to 3.
            result.HumidityTolerance = new HumidityRange(-5, 5);
            result.HumidityToleranceOfUniformity = new HumidityRange(0, 5);
            result.HumidityToleranceOfStability = new HumidityRange(-3, 3);
            return result;
        }
    }

    [Serializable]
    public class HumidityRange : SimpleViewModel
    {
        /// <summary>
        /// The bounds are stored as given with no ordering check; if lower exceeds upper, IsContain
        /// is false for every input.
        /// </summary>
        public HumidityRange(double lower, double upper)
        {
            this.Lower = lower;
            this.Upper = upper;
        }
        double _Lower;
        public double Lower
        {
            get { return _Lower; }
            set { SetPropertyValue(ref _Lower, value, "Lower"); }
        }

        double _Upper;
        public double Upper
        {
            get { return _Upper; }
            set { SetPropertyValue(ref _Upper, value, "Upper"); }
        }

        public string Unit
        {
            get
            {
                return "%RH";
            }
        }

        public bool IsContain(double error)
        {
            // Both ends count as inside: with (-3, 3) an error of 3 passes and 3.01 fails.
            return error >= Lower && error <= Upper;
        }

        public override string ToString()
        {
            // The ± form appears only when both bounds are equal and prints Lower alone, so (2, 2)
            // gives ±2%RH, while a symmetric band such as (-5, 5) still prints (-5~5)%RH.
            if (this.Lower == this.Upper)
            {
                return string.Format("±{0}%RH", Lower.ToString());
            }
            else
            {
                return string.Format("({0}~{1})%RH", Lower.ToString(), Upper.ToString());
            }
        }

    }
}
