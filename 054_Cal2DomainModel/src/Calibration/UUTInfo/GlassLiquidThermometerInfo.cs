/*
 * Describes a liquid-in-glass thermometer under test. It adds a calibration grade to the base
 * thermometer data and requires estimated readings. ParseUUT and ConvertToUUT each run the base
 * conversion first, then move the grade between the model and the record's
 * GlassLiquidThermometerLevel.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class GlassLiquidThermometerInfo : ThermometerInfo
    {
        private Cal2.MetrologyBase.Temperatures.GlassLiquidThermometerCalibrationLevel _Grade;
        public Cal2.MetrologyBase.Temperatures.GlassLiquidThermometerCalibrationLevel Grade
        {
            get { return _Grade; }
            set { this.SetPropertyValue(ref _Grade, value, () => Grade); }
        }

        public override bool IsNeedEstimateReading
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 玻璃液体温度计
        /// </summary>
        public GlassLiquidThermometerInfo()
        {
            
        }

        public GlassLiquidThermometerInfo(UUT uut)
            : base(uut)
        {
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // Set after base parsing, so the record's grade replaces whatever the base step left
            // in place.
            this.Grade = uut.GlassLiquidThermometerLevel;
        }

        public override UUT ConvertToUUT()
        {
            UUT _uut = base.ConvertToUUT();
            _uut.GlassLiquidThermometerLevel = Grade;
            return _uut;
        }
    }
}
