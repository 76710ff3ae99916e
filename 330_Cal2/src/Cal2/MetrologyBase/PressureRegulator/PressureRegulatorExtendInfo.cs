/*
 * Groups the details of a pressure regulator's high and low gauges, each a
 * PressureRegulatorGaugeExtendInfo created in the constructor so both start out non-null.
 */
using System;

namespace Cal2.MetrologyBase.PressureRegulator
{
    [Serializable]
    public class PressureRegulatorExtendInfo : Windows.Mvvm.SimpleViewModel
    {
        private PressureRegulatorGaugeExtendInfo _HighGaugeInfo;
        private PressureRegulatorGaugeExtendInfo _LowGaugeInfo;

        /// <summary>
        /// The setters accept any value, including null, and the getters do not recreate a missing
        /// gauge. A caller that assigns null therefore leaves that gauge null.
        /// </summary>
        public PressureRegulatorExtendInfo()
        {
            this.HighGaugeInfo = new PressureRegulatorGaugeExtendInfo();
            this.LowGaugeInfo = new PressureRegulatorGaugeExtendInfo();
        }

        public PressureRegulatorGaugeExtendInfo HighGaugeInfo
        {
            get { return this._HighGaugeInfo; }
            set { this.SetPropertyValue(ref this._HighGaugeInfo, value, (() => this.HighGaugeInfo)); }
        }

        public PressureRegulatorGaugeExtendInfo LowGaugeInfo
        {
            get { return this._LowGaugeInfo; }
            set { this.SetPropertyValue(ref this._LowGaugeInfo, value, (() => this.LowGaugeInfo)); }
        }
    }
}
