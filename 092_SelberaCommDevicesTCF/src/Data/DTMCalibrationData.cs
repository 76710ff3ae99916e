/*
 * Holds one DTM calibration result: a point count, parallel lists of calibration temperatures and
 * calibrated values, and the calibration date as separate year, month and day ints. Both lists
 * start empty rather than null, but Count is a separate field that nothing here keeps equal to the
 * list lengths.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// DTM校准数据
    /// </summary>
    public class DTMCalibrationData
    {
        private int _Count;
        /// <summary>
        /// 校准结果点数
        /// </summary>
        public int Count
        {
            get { return _Count; }
            set { _Count = value; }
        }
        private List<double> _CalibrationPoint = new List<double>();
        /// <summary>
        /// 校准温度点列表
        /// </summary>
        public List<double> CalibrationPoint
        {
            get { return _CalibrationPoint; }
            set { _CalibrationPoint = value; }
        }
        private List<double> _CalibrationValue = new List<double>();

        /// <summary>
        /// 校准数据列表
        /// </summary>
        public List<double> CalibrationValue
        {
            get { return _CalibrationValue; }
            set { _CalibrationValue = value; }
        }
        /// <summary>
        /// The date is stored as three unvalidated ints instead of a DateTime, so impossible values
        /// such as month 13 are accepted as-is.
        /// </summary>
        private int _Year;

        public int Year
        {
            get { return _Year; }
            set { _Year = value; }
        }
        private int _Month;

        public int Month
        {
            get { return _Month; }
            set { _Month = value; }
        }
        private int _Day;

        public int Day
        {
            get { return _Day; }
            set { _Day = value; }
        }
    }
}
