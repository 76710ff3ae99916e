using System;

namespace Selbera.Comm.Data.DPGW
{
    [Serializable]
    public enum NetworkState
    {
        /// <summary>
        /// UnKnown is 0, so a NetworkState that was never assigned reads as UnKnown.
        /// </summary>
        UnKnown=0,
        NULL,
        START_NET,
        INIT,
        CLEAR_OPT,
        JOINING,
        JOINED,
        JOINFAIL,
        OFFLINE,
        ERROR,
        PANID_CONFLICK,
        /// <summary>ORPHANING to CONNECTED: the states the GalneTor adapter reads; next free values (GetNetworkState maps no device text to them).</summary>
        ORPHANING = 11,
        REJOINING = 12,
        SCAN = 13,
        FAILED = 14,
        CONNECTED = 15,
    }
}
