/*
 * Thermocouple reading extended with ushort switch values. It sits under tag 404 of DITCReading,
 * two levels down the protobuf chain, and its list starts empty rather than null.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DMM.Data
{
    [ProtoContract]
    public class DISwitchTCReading : DITCReading
    {
        #region Public Members

        [ProtoMember(1)]
        public List<ushort> SwitchValues
        {
            get
            {
                return switchValues;
            }
            set
            {
                switchValues = value;
            }
        }
        #endregion

        #region Private Members
        private List<ushort> switchValues = new List<ushort>();
        #endregion

        public DISwitchTCReading()
        {
            ClassName = "DISwitchTCReading";
        }
    }
}
