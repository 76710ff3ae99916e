/*
 * Temperature counterpart of the humidity tolerance holder: three TemperatureRange bands for
 * error, uniformity and stability, each carrying its own unit. Setters raise change notifications
 * through SetPropertyValue. ToString prints the three bands with localized labels only when all
 * are set, and Unit reports the display text of one band's unit. Two static factories build the
 * same default numbers: one picks the first unit of UnitsArrayKCF and the other takes the caller's
 * unit.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;

namespace Cal2.MetrologyBase.SpaceTemperatureField
{
    using Unit = Selbera.Domain.Unit;
    using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

    [Serializable]
    public class TemperatureToleranceManager : SimpleViewModel
    {
        public TemperatureToleranceManager()
        {
        }

        public string Unit
        {
            get
            {
                // Empty string when all three bands are null.
                string unit = "";
                // Checks error, then uniformity, then stability and takes the unit of the first
                // non-null band; the units of the later bands are not consulted.
                if (TemperatureTolerance != null)
                    unit = TemperatureTolerance.Unit.Display;
                else if (TemperatureToleranceOfUniformity != null)
                    unit = TemperatureToleranceOfUniformity.Unit.Display;
                else if (TemperatureToleranceOfStability != null)
                    unit = TemperatureToleranceOfStability.Unit.Display;
                return unit;
            }
        }

        TemperatureRange _TemperatureTolerance;
        /// <summary>
        /// 显示误差
        /// </summary>
        public TemperatureRange TemperatureTolerance
        {
            get { return _TemperatureTolerance; }
            set { SetPropertyValue(ref _TemperatureTolerance, value, "TemperatureTolerance"); }
        }

        TemperatureRange _TemperatureToleranceOfUniformity;
        /// <summary>
        /// 均匀度
        /// </summary>
        public TemperatureRange TemperatureToleranceOfUniformity
        {
            get { return _TemperatureToleranceOfUniformity; }
            set { SetPropertyValue(ref _TemperatureToleranceOfUniformity, value, "TemperatureToleranceOfUniformity"); }
        }

        TemperatureRange _TemperatureToleranceOfStability;
        /// <summary>
        /// 稳定度
        /// </summary>
        public TemperatureRange TemperatureToleranceOfStability
        {
            get { return _TemperatureToleranceOfStability; }
            set { SetPropertyValue(ref _TemperatureToleranceOfStability, value, "TemperatureToleranceOfStability"); }
        }

        public override string ToString()
        {
            // Any null band yields an empty string; each band's text comes from
            // TemperatureRange.ToString.
            return ((TemperatureTolerance == null || TemperatureToleranceOfUniformity == null || TemperatureToleranceOfStability == null) ? ""
                : string.Format("{0}:{1}, {2}:{3}, {4}:{5}",
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_ERROR"), TemperatureTolerance.ToString(),
                      LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_UNIFORMITY"), TemperatureToleranceOfUniformity.ToString(),
                      LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_STABILITY"), TemperatureToleranceOfStability.ToString()));
        }

        public static TemperatureToleranceManager GetDefaultTemperatureTolerances()
        {
            var result = new TemperatureToleranceManager();

            // FirstOrDefault gives the default value when UnitsArrayKCF is empty, and that value
            // is then handed to all three ranges.
            var unit = TemperatureUnitCollection.Units.UnitsArrayKCF.FirstOrDefault();
            // Defaults: error -2 to 2, uniformity 0 to 2, stability -0.5 to 0.5, all in the chosen
            // unit.
            result.TemperatureTolerance = new TemperatureRange(-2, 2, unit);
            result.TemperatureToleranceOfUniformity = new TemperatureRange(0, 2, unit);
            result.TemperatureToleranceOfStability = new TemperatureRange(-0.5, 0.5, unit);

            return result;
        }

        /// <summary>
        /// Same numbers as the parameterless factory with no conversion, so passing a Fahrenheit
        /// unit yields an error band of -2 to 2 °F, not the Celsius-equivalent width.
        /// </summary>
        public static TemperatureToleranceManager GetDefaultTemperatureTolerances(Unit unit)
        {
            var result = new TemperatureToleranceManager();

            result.TemperatureTolerance = new TemperatureRange(-2, 2, unit);
            result.TemperatureToleranceOfUniformity = new TemperatureRange(0, 2, unit);
            result.TemperatureToleranceOfStability = new TemperatureRange(-0.5, 0.5, unit);

            return result;
        }
    }
}
