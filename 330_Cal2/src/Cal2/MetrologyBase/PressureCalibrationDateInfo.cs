/*
 * Holds a calibration date and a next calibration date as nullable values for a view model, and
 * keeps a matching text copy of each for binding. Setting a date updates its text partner; setting
 * the text does not change the date.
 */
using System;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 一套被校压力计的某次校准日期信息。
    /// </summary>
    public class PressureCalibrationDateInfo : Cal2.Windows.Mvvm.SimpleViewModel
    {
        private DateTime? _CalibrationDate = null;
        /// <summary>
        /// 校准日期。
        /// </summary>
        public DateTime? CalibrationDate
        {
            get { return _CalibrationDate; }
            set
            {
                // The text is refreshed only when SetPropertyValue reports a change, so assigning
                // the same date again leaves the text as it is.
                if (SetPropertyValue(ref _CalibrationDate, value, () => CalibrationDate))
                {
                    if (!value.HasValue)
                    {
                        // A cleared date shows as an empty string.
                        this.CalibrationDateBinding = string.Empty;
                    }
                    else
                    {
                        // Formats as a four-digit year, a two-digit month and a two-digit day
                        // joined by hyphens; the time of day is dropped.
                        this.CalibrationDateBinding = value.Value.ToString("yyyy-MM-dd");
                    }
                }
            }
        }

        private String _CalibrationDateBinding;
        /// <summary>
        /// 绑定用校准日期字符串。
        /// </summary>
        public string CalibrationDateBinding
        {
            get { return _CalibrationDateBinding; }
            // Writing here directly changes only the text; CalibrationDate keeps its old value.
            set { SetPropertyValue(ref _CalibrationDateBinding, value, () => CalibrationDateBinding); }
        }

        private DateTime? _NextCalibrationDate = null;
        /// <summary>
        /// 下次校准日期。
        /// </summary>
        public DateTime? NextCalibrationDate
        {
            get { return _NextCalibrationDate; }
            set
            {
                // Same rule as CalibrationDate: the text follows only when the value actually
                // changed, empty for null and year-month-day otherwise.
                if (SetPropertyValue(ref _NextCalibrationDate, value, () => NextCalibrationDate))
                {
                    if (!value.HasValue)
                    {
                        this.NextCalibrationDateBinding = string.Empty;
                    }
                    else
                    {
                        this.NextCalibrationDateBinding = value.Value.ToString("yyyy-MM-dd");
                    }
                }
            }
        }

        private String _NextCalibrationDateBinding;
        /// <summary>
        /// 绑定用下次校准日期字符串。
        /// </summary>
        public string NextCalibrationDateBinding
        {
            get { return _NextCalibrationDateBinding; }
            set { SetPropertyValue(ref _NextCalibrationDateBinding, value, () => NextCalibrationDateBinding); }
        }
    }
}
