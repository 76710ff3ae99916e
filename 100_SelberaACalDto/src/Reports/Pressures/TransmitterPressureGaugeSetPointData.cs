/*
 * Extends the base gauge record of one cycle with a nominal value and ascending and descending
 * reference output values, each a nullable double starting null;
 * TransmitterPressureGaugeSetPointResult uses it as its per-cycle type.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    public class TransmitterPressureGaugeSetPointData : PressureGaugeSetPointData
    {
        private double? _NominalValue;
        public double? NominalValue
        {
            get { return _NominalValue; }
            set { _NominalValue = value; }
        }

        private double? _AscRefOutputValue;
        public double? AscRefOutputValue
        {
            get { return _AscRefOutputValue; }
            set { _AscRefOutputValue = value; }
        }

        private double? _DescRefOutputValue;
        public double? DescRefOutputValue
        {
            get { return _DescRefOutputValue; }
            set { _DescRefOutputValue = value; }
        }
    }
}
