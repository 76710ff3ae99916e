namespace Cal2Chart.Helper
{
    /// <summary>
    /// One point of an error chart: the set point (x), its error as a value or as a percentage
    /// (y), the tolerance it is judged against and the stroke it belongs to.
    /// </summary>
    public class ChartPoint
    {
        /// <summary>
        /// The calibration set point (x axis).
        /// </summary>
        public double SetPoint { get; set; }

        /// <summary>
        /// The error at the set point, in the unit of the instrument.
        /// </summary>
        public double Error { get; set; }

        /// <summary>
        /// The error at the set point, in percent.
        /// </summary>
        public double ErrorPercent { get; set; }

        /// <summary>
        /// The largest allowed |Error|.
        /// </summary>
        public double Tolerance { get; set; }

        /// <summary>
        /// Decimal digits of the error when it is shown.
        /// </summary>
        public int DecimalDigits { get; set; }

        /// <summary>
        /// The stroke (ascending or descending pass) the point belongs to.
        /// </summary>
        public Stroke Stroke { get; set; }

        /// <summary>
        /// The verdict of the point; null when it follows from |Error| &lt;= Tolerance.
        /// </summary>
        public bool? IsPassed { get; set; }
    }
}
