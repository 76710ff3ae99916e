/*
 * Thermocouple reading that adds cold-junction values, their unit code, raw cold-junction values
 * with their own unit code, and a decimals count to the temperature reading fields. It is encoded
 * as tag 302 under DITemperatureReading and is itself the parent of DISwitchTCReading at tag 404.
 * The lists stay null until they are assigned or deserialized.
 */
using ProtoBuf;
using System.Collections.Generic;
namespace Selbera.Comm.Devices.DMM.Data
{
    [ProtoContract, ProtoInclude(404, typeof(DISwitchTCReading))]
    public class DITCReading : DITemperatureReading
    {

        #region Public Members
        [ProtoMember(1)]
        public List<double> CJCs
        {
            get
            {
                return cjcs;
            }
            set
            {
                cjcs = value;
            }
        }

        [ProtoMember(2)]
        public ushort CJCUnit
        {
            get
            {
                return cjcUnit;
            }
            set
            {
                cjcUnit = value;
            }
        }

        [ProtoMember(3)]
        public List<double> CjcRaws
        {
            get
            {
                return cjcRaws;
            }
            set
            {
                cjcRaws = value;
            }
        }

        [ProtoMember(4)]
        public ushort CJCRawsUnit
        {
            get
            {
                return cjcRawsUnit;
            }
            set
            {
                cjcRawsUnit = value;
            }
        }
        [ProtoMember(5)]
        public int CJCDecimals
        {
            get
            {
                return cjcDecimals;
            }
            set
            {
                cjcDecimals = value;
            }
        }
        #endregion

        #region Private Members
        private List<double> cjcs;

        private ushort cjcUnit;

        private List<double> cjcRaws;

        private ushort cjcRawsUnit;

        private int cjcDecimals;
        #endregion
        /// <summary>
        /// Runs after the DIReading and DITemperatureReading constructors, so its name replaces
        /// theirs; DISwitchTCReading's constructor in turn replaces this one.
        /// </summary>
        public DITCReading()
        {
            ClassName = "DITCReading";
        }
    }
}
