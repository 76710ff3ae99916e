/*
 * Records the setup of one acquisition channel as plain values. It holds the board (serial,
 * number, type), the channel number, the tied instrument, the cold-junction mode and the setups of
 * its sub-channels. DataAcquisitionChannelInfoBase.ChannelProfile points at one of these, and each
 * sub-channel profile names its parent by number rather than by object. Both classes are marked
 * [Serializable] and hold the base association type, so a DUT, reference or cool-end association
 * fits the same property.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase.Temperatures;
using Newtonsoft.Json;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Newtonsoft.Json.Linq;

namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    [Serializable]
    public class DataAcquisitionChannelProfile : SimpleViewModel
    {
        string _ProfileID;
        public string ProfileID
        {
            get
            {
                return _ProfileID;
            }
            set
            {
                SetPropertyValue(ref _ProfileID, value, () => ProfileID);
            }
        }

        /// <summary>
        /// Identifies the board by serial number, while BoardNumber separately carries the number
        /// that DataAcquisitionChannelInfo uses in labels. This class keeps no rule linking the
        /// two.
        /// </summary>
        string _BoardSerialNumber;
        public string BoardSerialNumber
        {
            get
            {
                return _BoardSerialNumber;
            }
            set
            {
                SetPropertyValue(ref _BoardSerialNumber, value, () => BoardSerialNumber);
            }
        }

        int? _BoardNumber;
        public int? BoardNumber
        {
            get
            {
                return _BoardNumber;
            }
            set
            {
                SetPropertyValue(ref _BoardNumber, value, () => BoardNumber);
            }
        }

        DataAcquisitionBoardType _BoardType;
        public DataAcquisitionBoardType BoardType
        {
            get
            {
                return _BoardType;
            }
            set
            {
                SetPropertyValue(ref _BoardType, value, () => BoardType);
            }
        }

        int _channelNumber;
        public int ChannelNumber
        {
            get
            {
                return _channelNumber;
            }
            set
            {
                SetPropertyValue(ref _channelNumber, value, () => ChannelNumber);
            }
        }

        /// <summary>
        /// Null until assigned. It can hold any subclass of
        /// DataAcquisitionChannelAssociatedInsBase.
        /// </summary>
        DataAcquisitionChannelAssociatedInsBase _AssociateInstrument;
        public DataAcquisitionChannelAssociatedInsBase AssociateInstrument
        {
            get
            {
                return _AssociateInstrument;
            }
            set
            {
                SetPropertyValue(ref _AssociateInstrument, value, () => AssociateInstrument);
            }
        }

        /// <summary>
        /// Starts null rather than empty, unlike DataAcquisitionChannelInfo.SubChannelInfoList, so
        /// readers need a null check.
        /// </summary>
        List<DataAcquisitionSubChannelProfile> _SubChannelProfile;
        public List<DataAcquisitionSubChannelProfile> SubChannelProfile
        {
            get
            {
                return _SubChannelProfile;
            }
            set
            {
                SetPropertyValue(ref _SubChannelProfile, value, () => SubChannelProfile);
            }
        }

        /// <summary>
        /// The only property with a non-default starting value, so new profiles begin with the
        /// inner cold-junction mode.
        /// </summary>
        CJCModeType _SelectedCJCType = CJCModeType.Inner;
        public CJCModeType SelectedCJCType
        {
            get
            {
                return _SelectedCJCType;
            }
            set
            {
                SetPropertyValue(ref _SelectedCJCType, value, () => SelectedCJCType);
            }
        }

        /// <summary>
        /// Leaves every other property at its default; callers fill the profile through the
        /// setters.
        /// </summary>
        public DataAcquisitionChannelProfile()
        {
        }
    }

    [Serializable]
    public class DataAcquisitionSubChannelProfile : SimpleViewModel
    {
        /// <summary>
        /// Stores the parent's channel number, not a reference as
        /// DataAcquisitionSubChannelInfo.ParentChannelInfo does. Finding the parent means matching
        /// this value against a profile's ChannelNumber.
        /// </summary>
        int _ParentChannelNumber;
        public int ParentChannelNumber
        {
            get
            {
                return _ParentChannelNumber;
            }
            set
            {
                SetPropertyValue(ref _ParentChannelNumber, value, () => ParentChannelNumber);
            }
        }

        /// <summary>
        /// The sub-channel's own number. DataAcquisitionSubChannelInfo labels 1 as "A" and 2 as
        /// "B".
        /// </summary>
        int _ChannelNumber;
        public int ChannelNumber
        {
            get
            {
                return _ChannelNumber;
            }
            set
            {
                SetPropertyValue(ref _ChannelNumber, value, () => ChannelNumber);
            }
        }

        DataAcquisitionChannelAssociatedInsBase _AssociateInstrument;
        public DataAcquisitionChannelAssociatedInsBase AssociateInstrument
        {
            get
            {
                return _AssociateInstrument;
            }
            set
            {
                SetPropertyValue(ref _AssociateInstrument, value, () => AssociateInstrument);
            }
        }
    }
}
