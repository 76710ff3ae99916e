/*
 * Holds one gauge's manufacturer, model and optional rated pressure, each set through
 * SetPropertyValue. The regulator info types use it for both their high and low gauge entries.
 */
using System;

namespace Cal2.MetrologyBase.PressureRegulator
{
    [Serializable]
    public class PressureRegulatorGaugeExtendInfo : Windows.Mvvm.SimpleViewModel
    {
        private string _Manufacturer;
        private string _Model;
        private double? _RatedPressure;

        public string Manufacturer
        {
            get { return this._Manufacturer; }
            set { this.SetPropertyValue(ref this._Manufacturer, value, (() => this.Manufacturer)); }
        }

        public string Model
        {
            get { return this._Model; }
            set { this.SetPropertyValue(ref this._Model, value, (() => this.Model)); }
        }

        /// <summary>
        /// Null means the rated pressure has not been entered. No unit is stored alongside the
        /// number.
        /// </summary>
        public double? RatedPressure
        {
            get { return this._RatedPressure; }
            set { this.SetPropertyValue(ref this._RatedPressure, value, (() => this.RatedPressure)); }
        }
    }
}
