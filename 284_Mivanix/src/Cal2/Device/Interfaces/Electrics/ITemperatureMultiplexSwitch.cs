/*
 * Declares how a temperature multiplex switch is driven: selecting channels directly or stepping
 * through them, reading or closing channels, test mode, current direction and power index.
 */
using Cal2.Device.Base.Multimeters;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface ITemperatureMultiplexSwitch
    {
        bool SwitchChannel(int channelNum);

        bool SwitchChannel(int channelNum, int param);

        bool SwitchToNextChannel();

        bool SwitchToPreviousChannel();

        int GetCurrentChannel();

        void CloseAllChannels();

        void SetTestMode(int mode);

        bool CurrentCommunicate(DirectionOfCurrent direction);

        bool SetIPower(int index);
    }
}
