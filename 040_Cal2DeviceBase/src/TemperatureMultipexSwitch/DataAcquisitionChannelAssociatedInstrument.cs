/*
 * Describes which instrument a data-acquisition channel is tied to. A shared base keeps the
 * instrument index and ID, and three subclasses mark the role by their type. Only the DUT variant
 * adds data: a set-point ID and a parameter object. DataAcquisitionChannelProfile and
 * DataAcquisitionSubChannelProfile store the base type, so any of the three can sit in their
 * AssociateInstrument.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;
using Newtonsoft.Json;

namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    [Serializable]
    public class DataAcquisitionChannelAssociatedDUT : DataAcquisitionChannelAssociatedInsBase
    {
        string _SetPointID;
        public string SetPointID
        {
            get
            {
                return _SetPointID;
            }
            set
            {
                _SetPointID = value;
            }
        }

        ChannelAssociatedParameters _ChannelParameters;
        public ChannelAssociatedParameters ChannelParameters
        {
            get
            {
                return _ChannelParameters;
            }
            set
            {
                _ChannelParameters = value;
            }
        }

        /// <summary>
        /// Sets the index and ID through the base constructor first, then the parameters.
        /// SetPointID stays null on this path.
        /// </summary>
        public DataAcquisitionChannelAssociatedDUT(int insIndex, string instrumentID, ChannelAssociatedParameters channelParameters)
            : base(insIndex, instrumentID)
        {
            ChannelParameters = channelParameters;
        }

        /// <summary>
        /// Chains to the three-argument constructor, so SetPointID is the last value written.
        /// </summary>
        public DataAcquisitionChannelAssociatedDUT(int insIndex, string instrumentID, string setPointID, ChannelAssociatedParameters channelParameters)
            : this(insIndex, instrumentID, channelParameters)
        {
            SetPointID = setPointID;
        }
    }

    /// <summary>
    /// Adds no members. Like the cool-end class below, this role can only be told apart from the
    /// others by its runtime type.
    /// </summary>
    [Serializable]
    public class DataAcquisitionChannelAssociatedReference : DataAcquisitionChannelAssociatedInsBase
    {
        public DataAcquisitionChannelAssociatedReference(int insIndex, string instrumentID)
            : base(insIndex, instrumentID)
        {
        }
    }

    [Serializable]
    public class DataAcquisitionChannelAssociatedCoolEnd : DataAcquisitionChannelAssociatedInsBase
    {
        public DataAcquisitionChannelAssociatedCoolEnd(int insIndex, string instrumentID)
            : base(insIndex, instrumentID)
        {
        }
    }

    /// <summary>
    /// Unlike most models here, these setters assign fields directly instead of calling
    /// SetPropertyValue. There is also no parameterless constructor, so every instance is built
    /// with an index and an ID.
    /// </summary>
    [Serializable]
    public class DataAcquisitionChannelAssociatedInsBase : SimpleViewModel
    {
        int _InstrumentIndex;
        public int InstrumentIndex
        {
            get
            {
                return _InstrumentIndex;
            }
            set
            {
                _InstrumentIndex = value;
            }
        }

        string _InstrumentID;
        public string InstrumentID
        {
            get
            {
                return _InstrumentID;
            }
            set
            {
                _InstrumentID = value;
            }
        }

        public DataAcquisitionChannelAssociatedInsBase(int insIndex, string instrumentID)
        {
            InstrumentIndex = insIndex;
            InstrumentID = instrumentID;
        }
    }

    /// <summary>
    /// A plain class, not a SimpleViewModel, that carries only an ID.
    /// </summary>
    [Serializable]
    public class ChannelAssociatedParameters
    {
        string _ID;
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
    }
}
