/*
 * Adds seven nullable doubles to the inherited per-cycle gauge record: ascending and descending
 * not-tapped readings, ascending and descending tapped-change values, and a tapped-change amount
 * with its percent and tolerance. The class only stores them; each of the seven starts null, and
 * nothing here computes or checks one from another.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    public class DialPressureGaugeSetPointData : PressureGaugeSetPointData
    {
        private double? _AscNotTappedValue;
        public double? AscNotTappedValue
        {
            get { return _AscNotTappedValue; }
            set { _AscNotTappedValue = value; }
        }

        private double? _DescNotTappedValue;
        public double? DescNotTappedValue
        {
            get { return _DescNotTappedValue; }
            set { _DescNotTappedValue = value; }
        }

        private double? _ToleranceOfTappedChanges;
        public double? ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { _ToleranceOfTappedChanges = value; }
        }

        private double? _TappedChanges;
        public double? TappedChanges
        {
            get { return _TappedChanges; }
            set { _TappedChanges = value; }
        }

        /// <summary>
        /// TappedChangesPercent is set independently of TappedChanges; nothing here keeps the
        /// percent in step with the absolute value, so code that updates one has to update the
        /// other itself.
        /// </summary>
        private double? _TappedChangesPercent;
        public double? TappedChangesPercent
        {
            get { return _TappedChangesPercent; }
            set { _TappedChangesPercent = value; }
        }

        private double? _AscTappedChangeValue;
        public double? AscTappedChangeValue
        {
            get { return _AscTappedChangeValue; }
            set { _AscTappedChangeValue = value; }
        }

        private double? _DescTappedChangeValue;
        public double? DescTappedChangeValue
        {
            get { return _DescTappedChangeValue; }
            set { _DescTappedChangeValue = value; }
        }

    }
}
