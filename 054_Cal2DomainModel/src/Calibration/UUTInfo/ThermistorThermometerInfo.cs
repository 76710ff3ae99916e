/*
 * Describes a thermistor thermometer whose accuracy carries a B value test flag plus resistance
 * and B value tolerances. The tolerances are stored in the UUT record's output signal LRV and URV
 * fields. The UUT constructor reads the flag and tolerances, while ParseUUT restores the technical
 * indicator and wire type. GetConverter builds a temperature converter from the indicator, and
 * SetChannelInfo adds wire type and an expected resistance upper value to the base channel setup.
 * The measuring item is thermistor auto-range, the present gear is resistance auto-range, and
 * outputs are reported in kilohms.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base.Multimeters;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;
using Selbera.Comm.Data.Common;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Temperatures;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class ThermistorThermometerInfo : TemperatureUUTInfo
    {
        private RTDWireType _WireType;
        public override List<MeasuringGearBase> MeasuringItem
        {
            get { return new List<MeasuringGearBase> { ThermistorMeasuringGear.AutoRange }; }
        }
        public override MeasuringGearBase PresentMeasuringGear
        {
            get
            {
                return ResistanceMeasuringGear.AutoRange;
            }
        }

        /// <summary>
        /// This backing field is public, so writing it directly bypasses the SetPropertyValue call
        /// made by the TechnicalIndicator setter.
        /// </summary>
        public ThermistorThermometerIndicator _TechnicalIndicator = null;

        #region Property

        public RTDWireType WireType
        {
            get { return _WireType; }
            set
            {
                SetPropertyValue(ref _WireType, value, "WireType");
            }
        }

        public override bool IsNeedConfigChannel
        {
            get
            {
                return true;
            }
        }

        public ThermistorThermometerIndicator TechnicalIndicator
        {
            get { return _TechnicalIndicator; }
            set
            {
                SetPropertyValue(ref _TechnicalIndicator, value, () => TechnicalIndicator);
            }
        }
        #endregion

        #region .ctor
        public ThermistorThermometerInfo()
        {
        }

        public ThermistorThermometerInfo(UUT uut)
            : base(uut)
        {
            // Runs after the base constructor, so Accuracy must already exist. A tolerance missing
            // from the record becomes 0.
            Accuracy.IsThermistorTestBValue = uut.IsTestBValue;
            Accuracy.ResistanceTolerance = uut.OutputSignalLRV.HasValue ? uut.OutputSignalLRV.Value : default(double);
            Accuracy.BValueTolerance = uut.OutputSignalURV.HasValue ? uut.OutputSignalURV.Value : default(double);
        }

        #endregion

        public override UUT ConvertToUUT()
        {
            UUT uut = base.ConvertToUUT();
            // The B value test flag goes into ToleranceType2 and the tolerances into the output
            // signal fields, whether the test is on or off, as the constructor reads them.
            uut.ToleranceType2 = (byte)(Accuracy.IsThermistorTestBValue ? 1 : 0);
            // The record's output signal fields are reused for the two tolerances, matching what
            // the UUT constructor reads back.
            uut.OutputSignalLRV = Accuracy.ResistanceTolerance;
            uut.OutputSignalURV = Accuracy.BValueTolerance;
            uut.RTDWireType = WireType;
            uut.ThermistorThermometerTechnicalIndicator = TechnicalIndicator;
            return uut;
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            TechnicalIndicator = uut.ThermistorThermometerTechnicalIndicator;
            WireType = uut.RTDWireType;
        }

        public TSensorConverterBase GetConverter()
        {
            TSensorConverterBase tSensorConverter = null;
            // Returns null when there is no technical indicator. Each call builds a full UUT
            // record through ConvertToUUT only to read its temperature unit.
            if (TechnicalIndicator != null)
                tSensorConverter = TechnicalIndicator.GetConverter(ConvertToUUT().TemperatureUnitObject);
            return tSensorConverter;
        }

        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            base.SetChannelInfo(channelInfo);
            channelInfo.RTDWireType = WireType.GetWireTypeValue();
            // Nothing is sent when the indicator or Rtn is missing, and an Rtn of 10 sends 10000.
            if (TechnicalIndicator != null && TechnicalIndicator.Rtn.HasValue)
                channelInfo.DUTResistanceUpperValue = TechnicalIndicator.Rtn.Value * 1000;
        }

        public override string GetOutputRangeUnit()
        {
            return "kΩ";
        }
    }
}
