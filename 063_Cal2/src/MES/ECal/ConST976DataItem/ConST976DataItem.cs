/*
 * Describes per-board and per-channel parameters as data contracts, with the same
 * board-with-channel-list shape as BoardInfo plus integer type codes and an enable flag per
 * channel. A BoardParameterInfo owns its ChannelParameterInfo list. Both classes only hold values,
 * so what the codes mean and any validation are left to the code that fills and reads them.
 */
using System;

using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MES.ECal.ConST976DataItem
{
    [Serializable]
    [DataContractAttribute]
    public class BoardParameterInfo
    {
        /// <summary>
        /// Plain int with no range check, so any value, including the default 0, round-trips
        /// unchanged.
        /// </summary>
        [DataMemberAttribute]
        public int DeviceType
        {
            get
            {
                return _DeviceType;
            }
            set
            {
                _DeviceType = value;
            }
        }

        private int _DeviceType;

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
        /// Starts empty for objects built with new. DataContractSerializer skips field initializers
        /// when reading, so a payload without this member yields null, and readers should not
        /// assume it is non-null.
        /// </summary>
        [DataMemberAttribute]
        public List<ChannelParameterInfo> ChannelInfoList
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

        private List<ChannelParameterInfo> _ChannelInfoList = new List<ChannelParameterInfo>();

    }

    [Serializable]
    [DataContractAttribute]
    public class ChannelParameterInfo
    {
        /// <summary>
        /// No DataMember Name or Order is given, so each member is written under its property name
        /// in alphabetical order. Renaming this property changes its serialized name.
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
        public int DUTType
        {
            get
            {
                return _DUTType;
            }
            set
            {
                _DUTType = value;
            }
        }

        private int _DUTType;

        [DataMemberAttribute]
        public int MeasureType
        {
            get
            {
                return _MeasureType;
            }
            set
            {
                _MeasureType = value;
            }
        }

        private int _MeasureType;

        /// <summary>
        /// Defaults to false, so a channel built with new stays disabled until this is set.
        /// </summary>
        [DataMemberAttribute]
        public bool Enable
        {
            get
            {
                return _Enable;
            }
            set
            {
                _Enable = value;
            }
        }

        private bool _Enable;

        [DataMemberAttribute]
        public int SupplyType
        {
            get
            {
                return _SupplyType;
            }
            set
            {
                _SupplyType = value;
            }
        }

        private int _SupplyType;

        /// <summary>
        /// Unlike the int codes above, this is a double, and no unit or bounds are enforced.
        /// </summary>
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
