/*
 * Combines a regulator's high and low pressure gauges with up to two flowmeters.
 * IsIncludeFlowmeter2 marks whether the second flowmeter takes part, but Flowmeter2Info exists
 * either way. Each nested getter creates a blank object when its field is null, so reading never
 * returns null even after null has been assigned.
 */
using System;

namespace Cal2.MetrologyBase.VolFlow.Flowmeter
{
    [Serializable]
    public class PressureRegulatorWithFlowmeterExtendInfo : Windows.Mvvm.SimpleViewModel
    {
        private Cal2.MetrologyBase.PressureRegulator.PressureRegulatorGaugeExtendInfo _HighGaugeInfo;
        private Cal2.MetrologyBase.PressureRegulator.PressureRegulatorGaugeExtendInfo _LowGaugeInfo;
        private FlowmeterGaugeExtendInfo _Flowmeter1Info;
        private bool _IsIncludeFlowmeter2;
        private FlowmeterGaugeExtendInfo _Flowmeter2Info;

        /// <summary>
        /// IsIncludeFlowmeter2 starts false, so a new instance describes a regulator with one
        /// flowmeter. Flowmeter2Info is still created and ready to fill in.
        /// </summary>
        public PressureRegulatorWithFlowmeterExtendInfo()
        {
            this.HighGaugeInfo = new Cal2.MetrologyBase.PressureRegulator.PressureRegulatorGaugeExtendInfo();
            this.LowGaugeInfo = new Cal2.MetrologyBase.PressureRegulator.PressureRegulatorGaugeExtendInfo();
            this.Flowmeter1Info = new FlowmeterGaugeExtendInfo();
            this.Flowmeter2Info = new FlowmeterGaugeExtendInfo();
            this.IsIncludeFlowmeter2 = false;
        }

        public Cal2.MetrologyBase.PressureRegulator.PressureRegulatorGaugeExtendInfo HighGaugeInfo
        {
            get
            {
                // The replacement is written straight to the field without going through
                // SetPropertyValue. After HighGaugeInfo = null, the next read returns a fresh
                // gauge whose Manufacturer, Model and RatedPressure are all null.
                if (_HighGaugeInfo == null)
                    _HighGaugeInfo = new Cal2.MetrologyBase.PressureRegulator.PressureRegulatorGaugeExtendInfo();
                return this._HighGaugeInfo;
            }
            set { this.SetPropertyValue(ref this._HighGaugeInfo, value, (() => this.HighGaugeInfo)); }
        }

        public Cal2.MetrologyBase.PressureRegulator.PressureRegulatorGaugeExtendInfo LowGaugeInfo
        {
            get
            {
                if (_LowGaugeInfo == null)
                    _LowGaugeInfo = new Cal2.MetrologyBase.PressureRegulator.PressureRegulatorGaugeExtendInfo();
                return this._LowGaugeInfo;
            }
            set { this.SetPropertyValue(ref this._LowGaugeInfo, value, (() => this.LowGaugeInfo)); }
        }

        public FlowmeterGaugeExtendInfo Flowmeter1Info
        {
            get
            {
                if (_Flowmeter1Info == null)
                    _Flowmeter1Info = new FlowmeterGaugeExtendInfo();
                return this._Flowmeter1Info;
            }
            set { this.SetPropertyValue(ref this._Flowmeter1Info, value, (() => this.Flowmeter1Info)); }
        }

        public bool IsIncludeFlowmeter2
        {
            get { return this._IsIncludeFlowmeter2; }
            set { this.SetPropertyValue(ref this._IsIncludeFlowmeter2, value, () => this.IsIncludeFlowmeter2); }
        }

        public FlowmeterGaugeExtendInfo Flowmeter2Info
        {
            get
            {
                if (_Flowmeter2Info == null)
                    _Flowmeter2Info = new FlowmeterGaugeExtendInfo();
                return this._Flowmeter2Info;
            }
            set { this.SetPropertyValue(ref this._Flowmeter2Info, value, (() => this.Flowmeter2Info)); }
        }
    }
}
