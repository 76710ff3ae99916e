/*
 * Backed by byte, so the ADClevel field in U2D_DEVICE_INFO occupies one byte.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum U2D_ADC_LEVEL : byte
    {
        ADC_BIT_0_7 = 0,
        ADC_BIT_1_8 = 1,
        ADC_BIT_2_9 = 2,
        ADC_BIT_3_10 = 3,
        ADC_BIT_4_11 = 4,
    }
}
