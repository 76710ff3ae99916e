/*
 * Adds an immersion mode to the temperature UUT info and round-trips it, along with resolution,
 * through the UUT record. The resolution text is rebuilt from Resolution and the measure range's
 * unit display on every read.
 */
using System;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class ThermometerInfo : TemperatureUUTInfo
    {
        private ThermometerImmersionMode _ImmersionModel;
        public ThermometerImmersionMode ImmersionModel
        {
            get { return _ImmersionModel; }
            set { SetPropertyValue(ref _ImmersionModel, value, "ImmersionModel"); }
        }

        private string _ResolutionStr;

        public override string ResolutionStr
        {
            get
            {
                // Each read overwrites the stored text, so a value assigned through the setter is
                // replaced on the next read. With no measure range the unit part is empty, so a
                // resolution of 0.1 reads as just "0.1".
                _ResolutionStr = string.Format("{0}{1}", Resolution.ToString(), MeasureRange == null ? "" : MeasureRange.Unit.Display);
                return _ResolutionStr;
            }
            set
            {
                _ResolutionStr = value;
            }
        }



        #region constructor

        public ThermometerInfo() { }
        public ThermometerInfo(UUT uut)
            : base(uut)
        {
            
        }

        #endregion

        public override UUT ConvertToUUT()
        {

            UUT uut = base.ConvertToUUT();
            uut.Resolution = Resolution;
            uut.ImmersionModeObject = ImmersionModel;
            return uut;
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            ImmersionModel = uut.ImmersionModeObject;
            // A record with no resolution keeps the current value.
            if (uut.Resolution.HasValue)
                Resolution = uut.Resolution.Value;
        }
    }
}
