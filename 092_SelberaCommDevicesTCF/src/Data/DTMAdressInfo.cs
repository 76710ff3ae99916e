/*
 * Groups the position, bus address, baud rate and stop-bit setting of one DTM module. Each is a
 * plain get/set value with no range checks.
 */
using Selbera.Comm.Devices.TCF.Enum;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// DTM地址信息
    /// </summary>
    public class DTMAdressInfo
    {
        private DTMPosion _DTMPosition;

        public DTMPosion DTMPosition
        {
            get { return _DTMPosition; }
            set { _DTMPosition = value; }
        }
        private int _Adress;

        public int Adress
        {
            get { return _Adress; }
            set { _Adress = value; }
        }

        private int _BautRate;

        public int BautRate
        {
            get { return _BautRate; }
            set { _BautRate = value; }
        }

        /// <summary>
        /// StopBit is a bare int, not a serial-port enum, so any mapping to a port setting is left
        /// to the code that uses it.
        /// </summary>
        private int _StopBit;

        public int StopBit
        {
            get { return _StopBit; }
            set { _StopBit = value; }
        }
    }
}
