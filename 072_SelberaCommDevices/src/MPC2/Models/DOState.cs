/*
 * Holds one on/off flag each for Vent, DRV1, DRV2, DO1–DO3, DC24 and Switch.
 */
namespace Selbera.Comm.Devices.MPC2.Models
{
    public class DOState
    {
        public bool Vent;
        public bool DRV1;
        public bool DRV2;
        public bool DO1;
        public bool DO2;
        public bool DO3;
        public bool DC24;
        public bool Switch;
    }
}
