/*
 * Extends the inherited calibration point settings with one serializable flag for a custom
 * change-rate range, kept in a private field and written through the base class's SetPropertyValue
 * helper.
 */
using System;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Newtonsoft.Json;
namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// Calibration profile for Simualte Product
    /// </summary>
    [Serializable]
    public class TestItemOfSimulateBloodPressureRangeCalibrationPointSetting : TestItemCalibrationPointSettings
    {
        /// <summary>
        /// Starts as false, so the custom change-rate range is off until it is set.
        /// </summary>
        private bool _IsCustomChangeRateRange = false;

        /// <summary>
        /// 是否使用自定義變化率範圍
        /// </summary>
        public bool IsCustomChangeRateRange
        {
            get { return _IsCustomChangeRateRange; }
            // Passes the field by reference and a lambda naming the property, so the base helper
            // gets both the storage to assign and the property it belongs to.
            set { this.SetPropertyValue(ref _IsCustomChangeRateRange, value, () => IsCustomChangeRateRange); }
        }
    }
}
