/*
 * Plain settings object for one measurement channel: name, enable flag, label, a function type
 * byte, an auto-range flag, a range byte, a delay, a filter count and three free text info slots.
 * Each constructor in the chain writes ClassName, and because base constructors run first, the
 * most derived type's name is the one that remains. DIFunctionCurrentChannelConfig adds no
 * settings and differs only in that name.
 */
namespace Selbera.Comm.Devices.DMM.Data
{
    public class DIFunctionChannelConfig : DIClassName
    {
        /// <summary>
        /// Sets the type tag; a derived constructor runs after this one and overwrites it, so a
        /// DIFunctionCurrentChannelConfig ends up tagged "DIFunctionCurrentChannelConfig".
        /// </summary>
        public DIFunctionChannelConfig()
        {
            ClassName = "DIFunctionChannelConfig";
        }
        
        private string name;

        /// <summary>
        /// Channels start enabled, and Label starts as an empty string rather than null, while Name
        /// and the three info strings stay null until set.
        /// </summary>
        private bool enabled = true;

        private string label = string.Empty;

        private byte electricalFunctionType;

        private bool _isAutoRange = false;

        private byte range;

        private uint delay;

        /// <summary>
        /// No range check is made here: any int, negatives included, is stored as given.
        /// </summary>
        private int filteringCount;

        private string channelInfo1;

        private string channelInfo2;

        private string channelInfo3;

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        public byte ElectricalFunctionType
        {
            get
            {
                return electricalFunctionType;
            }
            set
            {
                electricalFunctionType = value;
            }
        }

        public bool IsAutoRange
        {
            get
            {
                return _isAutoRange;
            }
            set
            {
                _isAutoRange = value;
            }
        }

        public byte Range
        {
            get
            {
                return range;
            }
            set
            {
                range = value;
            }
        }

        //  Delay Time
        public uint Delay
        {
            get
            {
                return delay;
            }
            set
            {
                delay = value;
            }
        }

        public int FilteringCount
        {
            get
            {
                return filteringCount;
            }
            set
            { 
                filteringCount = value; 
            }
        }
        public string ChannelInfo1
        {
            get
            {
                return channelInfo1;
            }
            set
            {
                channelInfo1 = value;
            }
        }

        public string ChannelInfo2
        {
            get
            {
                return channelInfo2;
            }
            set
            {
                channelInfo2 = value;
            }
        }

        public string ChannelInfo3
        {
            get
            {
                return channelInfo3;
            }
            set
            {
                channelInfo3 = value;
            }
        }
    }

    /// <summary>
    /// Uses the base settings unchanged; only the ClassName tag differs.
    /// </summary>
    public class DIFunctionCurrentChannelConfig : DIFunctionChannelConfig
    {
        public DIFunctionCurrentChannelConfig()
        {
            ClassName = "DIFunctionCurrentChannelConfig";
        }
    }
}
