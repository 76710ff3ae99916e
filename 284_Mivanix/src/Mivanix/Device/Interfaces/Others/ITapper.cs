/*
 * Switches tappers by string ID, taps a given count with a per-tap time in seconds, and stops
 * tapping. It also reads or sets the tapping mode from a supported list.
 */
using System.Collections.Generic;

namespace Cal2.Device.Interfaces.Others
{
    public interface ITapper
    {
        bool SwitchTapper(string tapperID);
        bool Tap(int tapCount, double eachTapSecond);
        bool StopTap();       
        List<TappingMode> SupportTapingModeList { get; }
        TappingMode CurrentTapingMode { get; set; }
    }
}
