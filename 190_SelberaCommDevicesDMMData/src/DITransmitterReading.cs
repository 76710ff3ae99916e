/*
 * Reading that, besides DIReading's values, keeps a list of input values with a numeric unit code,
 * a unit name string and a decimals count. It is encoded as tag 205 under DIReading and has no
 * subtypes of its own.
 */
using System.Collections.Generic;
using ProtoBuf;
namespace Selbera.Comm.Devices.DMM.Data
{
    [ProtoContract]
    public class DITransmitterReading : DIReading
    {
        public DITransmitterReading()
        {
            ClassName = "DITransmitterReading";
        }

        #region Public Members

        [ProtoMember(1)]
        public List<double> InputValues
        {
            get
            {
                return inputValues;
            }
            set
            {
                inputValues = value;
            }
        }
        /// <summary>
        /// InputUnit and InputUnitName are stored as separate members, and nothing in this class
        /// keeps them in step.
        /// </summary>
        [ProtoMember(2)]
        public ushort InputUnit
        {
            get
            {
                return inputUnit;
            }
            set
            {
                inputUnit = value;
            }
        }
        [ProtoMember(3)]
        public string InputUnitName
        {
            get
            {
                return inputUnitName;
            }
            set
            {
                inputUnitName = value;
            }
        }
        [ProtoMember(4)]
        public int InputDecimals
        {
            get
            {
                return inputDecimals;
            }
            set
            {
                inputDecimals = value;
            }
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Starts null until it is assigned or filled by deserialization.
        /// </summary>
        private List<double> inputValues;

        private ushort inputUnit;

        private string inputUnitName;

        private int inputDecimals;
        #endregion
    }
}
