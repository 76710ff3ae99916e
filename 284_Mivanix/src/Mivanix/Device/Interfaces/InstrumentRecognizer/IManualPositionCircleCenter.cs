/*
 * Turns manual circle-center positioning on or off and takes mouse events through PositionIngCent.
 */
using Cal2.Net02.Helper;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface IManualPositionCircleCenter
    {
        bool IsManual { get; set; }
        void PositionIngCent(object sender, MouseEventArgsHelper e);
    }
}
