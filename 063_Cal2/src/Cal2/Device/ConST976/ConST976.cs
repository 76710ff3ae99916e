/*
 * Holds a board's position, serial number and per-channel values as plain data contracts. A
 * BoardInfo owns a list of ChannelInfo entries, and neither class checks or computes anything.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cal2.Device.ConST976
{
    [Serializable]
    [DataContractAttribute]
    public class BoardInfo
    {
        [DataMemberAttribute]
        public int Position
        {
            get
            {
                return _Position;
            }
            set
            {
                _Position = value;
            }
        }

        private int _Position;

        [DataMemberAttribute]
        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                _SerialNumber = value;
            }
        }

        private string _SerialNumber;

        /// <summary>
        /// Serialized under its property name, as are the other members. DataContractSerializer
        /// runs no constructors or field initializers when reading, so this list is null if the
        /// incoming data lacks it.
        /// </summary>
        [DataMemberAttribute]
        public List<ChannelInfo> ChannelInfoList
        {
            get
            {
                return _ChannelInfoList;
            }
            set
            {
                _ChannelInfoList = value;
            }
        }

        private List<ChannelInfo> _ChannelInfoList = new List<ChannelInfo>();
    }

    [Serializable]
    [DataContractAttribute]
    public class ChannelInfo
    {
        /// <summary>
        /// Renaming this property changes its serialized member name, and existing data would then
        /// no longer map onto it.
        /// </summary>
        [DataMemberAttribute]
        public int Positioin
        {
            get
            {
                return _Positioin;
            }
            set
            {
                _Positioin = value;
            }
        }

        private int _Positioin;

        [DataMemberAttribute]
        public double Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        private double _Value;
    }
}
