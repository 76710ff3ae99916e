/*
 * A base view model that holds a temperature T, an emf E, a DC value, a reference temperature RefT
 * and a selected unit, and converts between T and E through the SensorConversion property. Here
 * that property returns null, so both conversions return false unless a derived class supplies a
 * converter. T2E fills E and DC from T, and E2T fills T and DC from E. Results are written only
 * when they pass the -99999, NaN or Empty checks; otherwise the properties stay unchanged and
 * false is returned.
 */
using System.Collections.Generic;
using Cal2.Windows.Mvvm;

namespace TemperatureSensorConversion.Conversion
{
    public class SensorConversionBase : SimpleViewModel
    {
        public SensorConversionBase()
        {
            // Field initialisers run before this body, so the unit list already exists here. The
            // setter also calls TemperatureUnitChanged, which dispatches to a derived override
            // before the derived constructor body has run.
            TemperatureUnit = TemperatureUnitList[0];
        }

        protected virtual Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase SensorConversion { get { return null; } }

        private double _T;
        public double T { get { return _T; } set { SetPropertyValue(ref _T, value, "T"); } }

        private double _E;
        public double E { get { return _E; } set { SetPropertyValue(ref _E, value, "E"); } }


        private double _DC;
        public double DC
        {
            get { return _DC; }
            set
            {
                SetPropertyValue(ref _DC, value, "DC");
            }
        }

        private double _RefT;
        public double RefT { get { return _RefT; } set { SetPropertyValue(ref _RefT, value, () => RefT); } }

        /// <summary>
        /// The units are copied into a new list, so later changes to this list do not touch
        /// UnitsArrayKCF.
        /// </summary>
        private List<Selbera.Domain.Unit> _TemperatureUnitList = new List<Selbera.Domain.Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);
        public List<Selbera.Domain.Unit> TemperatureUnitList { get { return _TemperatureUnitList; } set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); } }


        private Selbera.Domain.Unit _TemperatureUnit;
        public Selbera.Domain.Unit TemperatureUnit
        {
            get { return _TemperatureUnit; }
            set
            {
                if (SetPropertyValue(ref _TemperatureUnit, value, "TemperatureUnit"))
                {
                    TemperatureUnitChanged();
                }
            }
        }

        public virtual bool T2E()
        {
            if (SensorConversion != null)
            {
                var above = SensorConversion.TtoE(new Cal2.MetrologyBase.Temperatures.Temperature(T, TemperatureUnit));
                var dc = SensorConversion.DC(new Cal2.MetrologyBase.Temperatures.Temperature(T, TemperatureUnit));
                if (above != -99999 && dc != -99999 && !double.IsNaN(above) && !double.IsNaN(dc))
                {
                    E = above;
                    DC = dc;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Not virtual, so the RTD and reference split in derived classes applies only to T2E,
        /// while E2T decides by the converter's type.
        /// </summary>
        public bool E2T()
        {
            if (SensorConversion != null)
            {
                var above = E;
                // For TCConverterBase converters, E counts as relative to RefT, so the emf at RefT
                // is added back before inverting; for example, E = 4.0 with TtoE(RefT) = 1.0
                // inverts 5.0.
                if (SensorConversion is Cal2.MetrologyBase.Temperatures.Conversions.TCConverterBase)
                {
                    var below = SensorConversion.TtoE(new Cal2.MetrologyBase.Temperatures.Temperature(RefT, TemperatureUnit));
                    above = above + below;
                }
                var temperature = SensorConversion.EtoT(above, TemperatureUnit);
                var dc = SensorConversion.DC(temperature);
                // A failed inversion is signalled by Temperature.Empty, not by the numeric markers
                // used for DC.
                if (temperature != Cal2.MetrologyBase.Temperatures.Temperature.Empty && dc != -99999 && !double.IsNaN(dc))
                {
                    T = temperature.Value;
                    DC = dc;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Empty hook that runs after each accepted unit change, including the one made in the
        /// constructor.
        /// </summary>
        public virtual void TemperatureUnitChanged()
        {
        }


    }
}
