/*
 * Reading that carries temperature values, their unit code and a decimals count on top of
 * DIReading's fields. It is tag 201 under DIReading, and DITCReading (302) and DISwitchRTDReading
 * (303) nest under it. All three lists start null.
 */
using System.Collections.Generic;
using ProtoBuf;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices.DMM.Data
{
    [ProtoContract, ProtoInclude(302, typeof(DITCReading)), ProtoInclude(303, typeof(DISwitchRTDReading))]
    public class DITemperatureReading : DIReading
    {
        public DITemperatureReading()
        {
            ClassName = "DITemperatureReading";
        }
        #region Public Members
        /// <summary>
        /// Numbering restarts at 1 because protobuf-net stores these members in a nested message
        /// kept apart from DIReading's members 1 to 6.
        /// </summary>
        [ProtoMember(1)]
        public List<double> TempValues
        {
            get
            {
                return tempValues;
            }
            set
            {
                tempValues = value;
            }
        }

        [ProtoMember(2)]
        public ushort TempUnit
        {
            get
            {
                return tempUnit;
            }
            set
            {
                tempUnit = value;
            }
        }
        [ProtoMember(3)]
        public int TempDecimals
        {
            get
            {
                return tempDecimals;
            }
            set
            {
                tempDecimals = value;
            }
        }
        #endregion

        #region Private Members
        private List<double> tempValues;

        private ushort tempUnit;

        private int tempDecimals;
        #endregion
    }
}
