/*
 * Chooses the Bayer-to-RGB conversion method: BILINER at 0, EDGESENSING at 1.
 */
using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    public enum U2D_BAYER_CONVERT_TYPE
    {
        BAYER2RGB_BILINER = 0,
        BAYER2RGB_EDGESENSING = 1,
    }
}
