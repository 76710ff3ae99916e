/*
 * Feature identifiers laid out in pairs: every even value enables or gets, and the odd value right
 * after it disables or sets the same feature.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum U2D_FEATURE_ID
    {
        SET_STROBE_ENABLE = 0,
        SET_STROBE_DISABLE = 1,
        AUTO_EXPOSURE_CONTROL_ENABLE = 2,
        AUTO_EXPOSURE_CONTROL_DISABLE = 3,
        AUTO_GAIN_CONTROL_ENABLE = 4,
        AUTO_GAIN_CONTROL_DISABLE = 5,
        /// <summary>
        /// Values 6 to 15 get and set the automatic exposure and gain limits, the average luma and
        /// the pixel count.
        /// </summary>
        AUTO_EXPOSURE_GAIN_GET_AVERAGE_LUMA = 6,
        AUTO_EXPOSURE_GAIN_SET_AVERAGE_LUMA = 7,
        AUTO_EXPOSURE_GAIN_GET_MAXIMUM_GAIN = 8,
        AUTO_EXPOSURE_GAIN_SET_MAXIMUM_GAIN = 9,
        AUTO_EXPOSURE_GAIN_GET_MINIMUM_EXPOSURE = 10,
        AUTO_EXPOSURE_GAIN_SET_MINIMUM_EXPOSURE = 11,
        AUTO_EXPOSURE_GAIN_GET_MAXIMUM_EXPOSURE = 12,
        AUTO_EXPOSURE_GAIN_SET_MAXIMUM_EXPOSURE = 13,
        AUTO_EXPOSURE_GAIN_GET_PIX_COUNT = 14,
        AUTO_EXPOSURE_GAIN_SET_PIX_COUNT = 15,
        HIGH_DYNAMIC_RANGE_MODE_ENABLE = 16,
        HIGH_DYNAMIC_RANGE_MODE_DISABLE = 17,
        /// <summary>
        /// Values 18 to 25 get and set VREF_ADC_CONTROL and V1 to V3.
        /// </summary>
        HIGH_DYNAMIC_RANGE_GET_VREF_ADC_CONTROL = 18,
        HIGH_DYNAMIC_RANGE_SET_VREF_ADC_CONTROL = 19,
        HIGH_DYNAMIC_RANGE_GET_V1 = 20,
        HIGH_DYNAMIC_RANGE_SET_V1 = 21,
        HIGH_DYNAMIC_RANGE_GET_V2 = 22,
        HIGH_DYNAMIC_RANGE_SET_V2 = 23,
        HIGH_DYNAMIC_RANGE_GET_V3 = 24,
        HIGH_DYNAMIC_RANGE_SET_V3 = 25,
    }
}
