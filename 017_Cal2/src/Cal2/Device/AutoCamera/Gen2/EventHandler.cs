/*
 * Delegate signatures for image, status, pressure and span notifications; the last three pass a
 * sender object, while both image handlers take only the Bitmap.
 */
using Cal2.Device.Interfaces;
using System.Drawing;

namespace Cal2.Device.AutoCamera.Gen2
{
    public delegate void OnImageReceivedEventHandler(Bitmap image);
    public delegate void OnImageSavedEventHandler(Bitmap image);
    public delegate void OnInitialStatusChangedEventHandler(object sender, STATUS status);
    public delegate void OnPressureChangedEventHandler(object sender, double value);
    public delegate void OnSpanTimeReceivedEventHandler(object sender, string span);

}
