/*
 * Temperature reading that also carries ushort switch values and is encoded under its parent's tag
 * 303. Unlike the inherited lists, SwitchValues starts as an empty list rather than null.
 */
using ProtoBuf;
using System.Collections.Generic;
namespace Selbera.Comm.Devices.DMM.Data
{
    [ProtoContract]
    public class DISwitchRTDReading : DITemperatureReading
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

        public DISwitchRTDReading()
        {
            ClassName = "DISwitchRTDReading";
        }
    }
}
