/*
 * Defines the protobuf-net message contracts for device data: data files and their channels, probe
 * and calibration details, measurement and recording configuration, and live device and recording
 * state. None of the classes has any logic. protobuf-net reads their attributes to map each
 * property to a numbered field on the wire. Messages nest by holding other contracts as properties
 * or lists. For example, DataFiles holds DataFile, which holds RecordChannelInfo, which holds
 * ProbeInfo and CalibrationInfos down to CorrectionValue. Likewise, RecordState holds DeviceState,
 * whose MeasureData holds ChannelMeasureData. Some scalars keep a nullable backing field so that
 * "not set" can be told apart from zero, while others are plain auto-properties whose zero value
 * is simply omitted.
 */
namespace ProtoData
{
  using pb = global::ProtoBuf;
  using global::System;
  using global::System.Collections.Generic;
  using global::System.IO;
  using global::System.Text;
    using global::System.ComponentModel;
  
    /// <summary>
    /// A wrapper whose single field is repeated. Each DataFile is written as its own
    /// length-delimited entry tagged with field 1. An empty list therefore writes nothing, and
    /// after reading, an empty list looks the same as an absent one.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class DataFiles : pb::IExtensible
    {
        /// <summary>
        /// Name only changes the schema name; the wire identity is the number 1, so renaming the C#
        /// property is harmless but renumbering breaks existing data. The list is get-only and
        /// created up front, so it is never null. The deserializer adds items to it, which means
        /// reading into an existing instance appends to what is already there.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"DataFileList")]
        public List<DataFile> DataFileLists { get; } = new List<DataFile>();

		/// <summary>
		/// Stores any fields whose numbers this contract does not declare, so they survive a
		/// read-then-write round trip. The library creates it lazily, only when it calls
		/// GetExtensionObject with createIfMissing true.
		/// </summary>
		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Every scalar here uses a nullable backing field, so the class records which fields were
    /// actually set or received.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class DataFile : pb::IExtensible
    {
        /// <summary>
        /// The getter maps "unset" to 0, while the setter marks the field present even when it is
        /// given 0. protobuf-net consults ShouldSerializeDataFileIndex, so an index explicitly set
        /// to 0 is written, but one never touched is omitted. ResetDataFileIndex returns the field
        /// to unset.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1)]
        public uint DataFileIndex
        {
            get => __pbn__DataFileIndex ?? default(uint);
            set => __pbn__DataFileIndex = value;
        }
        public bool ShouldSerializeDataFileIndex() => __pbn__DataFileIndex != null;
        public void ResetDataFileIndex() => __pbn__DataFileIndex = null;
        /// <summary>
        /// Null means "not set and not read". Deserializing a message without field 1 leaves it
        /// null, and the getter then reports 0.
        /// </summary>
        private uint? __pbn__DataFileIndex;

        [global::ProtoBuf.ProtoMember(2)]
        public uint StartTime
        {
            get => __pbn__StartTime ?? default(uint);
            set => __pbn__StartTime = value;
        }
        public bool ShouldSerializeStartTime() => __pbn__StartTime != null;
        public void ResetStartTime() => __pbn__StartTime = null;
        private uint? __pbn__StartTime;

        [global::ProtoBuf.ProtoMember(3)]
        public uint StartIndex
        {
            get => __pbn__StartIndex ?? default(uint);
            set => __pbn__StartIndex = value;
        }
        public bool ShouldSerializeStartIndex() => __pbn__StartIndex != null;
        public void ResetStartIndex() => __pbn__StartIndex = null;
        private uint? __pbn__StartIndex;

        /// <summary>
        /// Written as a varint. For example, 300 becomes tag byte 0x20 (field 4, wire type 0)
        /// followed by 0xAC 0x02, so small counts cost fewer bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4)]
        public uint RecordDataCount
        {
            get => __pbn__RecordDataCount ?? default(uint);
            set => __pbn__RecordDataCount = value;
        }
        public bool ShouldSerializeRecordDataCount() => __pbn__RecordDataCount != null;
        public void ResetRecordDataCount() => __pbn__RecordDataCount = null;
        private uint? __pbn__RecordDataCount;

        [global::ProtoBuf.ProtoMember(5)]
        public uint RecordInterval
        {
            get => __pbn__RecordInterval ?? default(uint);
            set => __pbn__RecordInterval = value;
        }
        public bool ShouldSerializeRecordInterval() => __pbn__RecordInterval != null;
        public void ResetRecordInterval() => __pbn__RecordInterval = null;
        private uint? __pbn__RecordInterval;

        /// <summary>
        /// A repeated nested message. Each RecordChannelInfo is encoded as a separate field-6 entry
        /// in list order, and that order is kept on read.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, Name=@"ChannelInfoList")]
        public List<RecordChannelInfo> ChannelInfoLists { get; } = new List<RecordChannelInfo>();

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Pairs a channel number with that channel's probe and its calibration tables.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class RecordChannelInfo : pb::IExtensible
    {
        [global::ProtoBuf.ProtoMember(1)]
        public uint ChannelIndex
        {
            get => __pbn__ChannelIndex ?? default(uint);
            set => __pbn__ChannelIndex = value;
        }
        public bool ShouldSerializeChannelIndex() => __pbn__ChannelIndex != null;
        public void ResetChannelIndex() => __pbn__ChannelIndex = null;
        private uint? __pbn__ChannelIndex;

      /// <summary>
      /// A nested message that stays null on a new instance. A null value writes nothing, and
      /// reading a message without field 2 leaves it null, so callers must check before
      /// dereferencing.
      /// </summary>
      [global::ProtoBuf.ProtoMember(2)]
      public ProbeInfo ProbeInfo { get; set; }

      /// <summary>
      /// Like ProbeInfo, this is null unless assigned or read. When present, it carries a list of
      /// ProbeCalibrationInfo.
      /// </summary>
      [global::ProtoBuf.ProtoMember(3)]
      public CalibrationInfos CalibrationInfos { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  
    /// <summary>
    /// The string properties start as "". With DefaultValue(""), protobuf-net treats an empty
    /// string as the default and omits it. Because the object is constructed before its fields are
    /// read, a missing field reads back as "" rather than null.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class DeviceMainInfo : pb::IExtensible
    {
      /// <summary>
      /// The lowercase "sn" only affects the schema name; field number 1 is what goes on the wire.
      /// </summary>
      [global::ProtoBuf.ProtoMember(1, Name=@"sn")]
      [global::System.ComponentModel.DefaultValue("")]
      public string Sn { get; set; } = "";
      [global::ProtoBuf.ProtoMember(2, Name=@"tag")]
      [global::System.ComponentModel.DefaultValue("")]
      public string Tag { get; set; } = "";
      [global::ProtoBuf.ProtoMember(3, Name=@"version")]
      [global::System.ComponentModel.DefaultValue("")]
      public string Version { get; set; } = "";

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// These are plain int properties with no presence tracking, so a value of 0 is omitted and
    /// cannot be told apart from "never sent". Negative values use a sign-extended varint: setting
    /// ErrorInfo to -1 takes ten bytes on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class DeviceState : pb::IExtensible
    {
      [global::ProtoBuf.ProtoMember(1)]
      public int StateOfCharge { get; set; }

      [global::ProtoBuf.ProtoMember(2)]
      public int RemainedStorage { get; set; }

      [global::ProtoBuf.ProtoMember(3)]
      public int SignalIntensity { get; set; }
        [global::ProtoBuf.ProtoMember(4)]
        public int WorkMode { get; set; }

      [global::ProtoBuf.ProtoMember(5)]
      public int ChannelStateChanged { get; set; }

      [global::ProtoBuf.ProtoMember(6)]
      public int MeasureConfigVersion { get; set; }

      [global::ProtoBuf.ProtoMember(7)]
      public int ErrorInfo { get; set; }

      /// <summary>
      /// A nested snapshot of readings. It is null unless assigned or read.
      /// </summary>
      [global::ProtoBuf.ProtoMember(8)]
      public MeasureData CurrentMeasureData { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  
    /// <summary>
    /// Describes one electrical calibration: an identifier, two int codes, a serial string, two
    /// uint values, and its list of data points.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class ElectricalCalibrationInfo : pb::IExtensible
    {
      [global::ProtoBuf.ProtoMember(1, Name=@"ID")]
      [global::System.ComponentModel.DefaultValue("")]
      public string Id { get; set; } = "";
      [global::ProtoBuf.ProtoMember(2)]
      public int CalibrationMode { get; set; }

      [global::ProtoBuf.ProtoMember(3)]
      public int CalibrationType { get; set; }
      [global::ProtoBuf.ProtoMember(4)]
      [global::System.ComponentModel.DefaultValue("")]
      public string CalibrationSN { get; set; } = "";
      /// <summary>
      /// An unsigned varint with no presence tracking, so 0 is omitted. The date and due-date
      /// fields are two separate numbers with no link enforced here.
      /// </summary>
      [global::ProtoBuf.ProtoMember(5)]
      public uint CalibrationDateTime { get; set; }
      [global::ProtoBuf.ProtoMember(6)]
      public uint CalibrationDueDateTime { get; set; }

      /// <summary>
      /// Get-only and pre-created like the other lists, so it is never null and reading appends to
      /// it.
      /// </summary>
      [global::ProtoBuf.ProtoMember(7)]
      public List<ElectricalCalibrationData> CalibrationDatas { get; } = new List<ElectricalCalibrationData>();

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Holds a standard/indication pair. Each float is encoded as fixed 32-bit, so every present
    /// value costs five bytes (a one-byte tag plus four bytes). Because of the nullable backing, an
    /// explicit 0.0 is still written.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class ElectricalCalibrationData : pb::IExtensible
    {
        [global::ProtoBuf.ProtoMember(1)]
        public float Standard
        {
            get => __pbn__Standard ?? default(float);
            set => __pbn__Standard = value;
        }
        /// <summary>
        /// Returns true once Standard has been assigned, including assignment to 0.0. ResetStandard
        /// clears it again so the field is omitted.
        /// </summary>
        public bool ShouldSerializeStandard() => __pbn__Standard != null;
        public void ResetStandard() => __pbn__Standard = null;
        private float? __pbn__Standard;

        [global::ProtoBuf.ProtoMember(2)]
        public float Indication
        {
            get => __pbn__Indication ?? default(float);
            set => __pbn__Indication = value;
        }
        public bool ShouldSerializeIndication() => __pbn__Indication != null;
        public void ResetIndication() => __pbn__Indication = null;
        private float? __pbn__Indication;

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  
    /// <summary>
    /// A scan interval plus a list of per-measurement settings.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class MeasureConfigInfo : pb::IExtensible
    {
      [global::ProtoBuf.ProtoMember(1)]
      public int ScanInterval { get; set; }

      /// <summary>
      /// MeasureConfig is the same message type that RecordConfig uses for its field 3, so changing
      /// that contract affects both parents.
      /// </summary>
      [global::ProtoBuf.ProtoMember(2)]
      public List<MeasureConfig> MeasureConfigs { get; } = new List<MeasureConfig>();

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract()]
    public  class MeasureConfig : pb::IExtensible
    {
      /// <summary>
      /// The three settings are plain ints, so any of them equal to 0 is left off the wire.
      /// </summary>
      [global::ProtoBuf.ProtoMember(1)]
      public int MeasureType { get; set; }

      [global::ProtoBuf.ProtoMember(2)]
      public int Unit { get; set; }

      [global::ProtoBuf.ProtoMember(3)]
      public int Resolution { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  
    /// <summary>
    /// One timestamped set of readings, split per channel.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class MeasureData : pb::IExtensible
    {
      /// <summary>
      /// A plain uint, so a MeasureTime of 0 is not written.
      /// </summary>
      [global::ProtoBuf.ProtoMember(1)]
      public uint MeasureTime { get; set; }

      [global::ProtoBuf.ProtoMember(2)]
      public List<ChannelMeasureData> ChannelMeasureDatas { get; } = new List<ChannelMeasureData>();

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [global::ProtoBuf.ProtoContract()]
    public  class ChannelMeasureData : pb::IExtensible
    {
      [global::ProtoBuf.ProtoMember(1)]
      public int ChannelIndex { get; set; }

      /// <summary>
      /// Packed encoding writes all floats as one length-delimited block. Three values take tag
      /// 0x12, length 12, and 12 bytes, which is 14 bytes in total compared with 15 when unpacked.
      /// The array is null on a new instance, and a null or empty array writes nothing.
      /// </summary>
      [global::ProtoBuf.ProtoMember(2, IsPacked = true)]
      public float[] MeasureValues { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// A wrapper that holds only the repeated list of per-probe calibration entries.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class CalibrationInfos : pb::IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name=@"CalibrationInfoList")]
        public List<ProbeCalibrationInfo> CalibrationInfoLists { get; } = new List<ProbeCalibrationInfo>();

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// One probe calibration: an identifier, a unit code, and the table of correction points.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class ProbeCalibrationInfo : pb::IExtensible
    {
      /// <summary>
      /// The schema name is "ID" while the C# name is Id. Only the field number 1 matters on the
      /// wire.
      /// </summary>
      [global::ProtoBuf.ProtoMember(1, Name=@"ID")]
      [global::System.ComponentModel.DefaultValue("")]
      public string Id { get; set; } = "";
      [global::ProtoBuf.ProtoMember(2)]
      public int CorrectionUnit { get; set; }

      /// <summary>
      /// The order of the correction points is kept as written. Nothing here sorts or checks them.
      /// </summary>
      [global::ProtoBuf.ProtoMember(3)]
      public List<CorrectionValue> CorrectionValues { get; } = new List<CorrectionValue>();

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// A point/value float pair with presence tracking, so a pair with Point 0.0 set explicitly is
    /// still written and reads back as set.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class CorrectionValue : pb::IExtensible
    {
        [global::ProtoBuf.ProtoMember(1)]
        public float Point
        {
            get => __pbn__Point ?? default(float);
            set => __pbn__Point = value;
        }
        public bool ShouldSerializePoint() => __pbn__Point != null;
        public void ResetPoint() => __pbn__Point = null;
        private float? __pbn__Point;

        [global::ProtoBuf.ProtoMember(2)]
        public float Value
        {
            get => __pbn__Value ?? default(float);
            set => __pbn__Value = value;
        }
        public bool ShouldSerializeValue() => __pbn__Value != null;
        public void ResetValue() => __pbn__Value = null;
        private float? __pbn__Value;

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  
    /// <summary>
    /// A wrapper whose only field is the repeated list of probes reported as online.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class OnlineProbes : pb::IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name=@"OnlineProbeList")]
        public List<OnlineProbeInfo> OnlineProbeLists { get; } = new List<OnlineProbeInfo>();

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// ChannelIndex is an int here but a uint in RecordChannelInfo. Both are varints, so a
    /// non-negative value decodes the same either way.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class OnlineProbeInfo : pb::IExtensible
    {
      [global::ProtoBuf.ProtoMember(1)]
      public int ChannelIndex { get; set; }

      /// <summary>
      /// Reuses the ProbeInfo message type, so it is null unless assigned or read.
      /// </summary>
      [global::ProtoBuf.ProtoMember(2)]
      public ProbeInfo ProbeInfo { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Ten numbered fields. The strings default to "" and the numbers to 0, and each of those
    /// defaults is omitted when writing.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class ProbeInfo : pb::IExtensible
    {
      /// <summary>
      /// No Name is given, so the schema uses the property name. Field 1 stays the wire key.
      /// </summary>
      [global::ProtoBuf.ProtoMember(1)]
      [global::System.ComponentModel.DefaultValue("")]
      public string ProbeSN { get; set; } = "";
      [global::ProtoBuf.ProtoMember(2)]
      [global::System.ComponentModel.DefaultValue("")]
      public string ProbeTag { get; set; } = "";
      [global::ProtoBuf.ProtoMember(3)]
      public int ProbeType { get; set; }

      [global::ProtoBuf.ProtoMember(4)]
      public int ConnectorType { get; set; }

      [global::ProtoBuf.ProtoMember(5)]
      public int MeasureType { get; set; }

      [global::ProtoBuf.ProtoMember(6)]
      public int SenserType { get; set; }

      [global::ProtoBuf.ProtoMember(7)]
      public int SensorSubType { get; set; }
      [global::ProtoBuf.ProtoMember(8)]
      [global::System.ComponentModel.DefaultValue("")]
      public string CalibrationSN { get; set; } = "";
      /// <summary>
      /// Plain uint values, so 0 means "absent" for both of these calibration fields.
      /// </summary>
      [global::ProtoBuf.ProtoMember(9)]
      public uint CalibrationDateTime { get; set; }
      [global::ProtoBuf.ProtoMember(10)]
      public uint CalibrationDueTime { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  
    /// <summary>
    /// Configures one recording: an identifier, a type code, measurement and scan-channel lists,
    /// collection settings, and two more int codes.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class RecordConfig : pb::IExtensible
    {
      [global::ProtoBuf.ProtoMember(1, Name=@"ID")]
      [global::System.ComponentModel.DefaultValue("")]
      public string Id { get; set; } = "";
      [global::ProtoBuf.ProtoMember(2)]
      public int RecordType { get; set; }

      [global::ProtoBuf.ProtoMember(3)]
      public List<MeasureConfig> MeasureConfigs { get; } = new List<MeasureConfig>();

      /// <summary>
      /// Get-only and pre-created, so it is never null.
      /// </summary>
      [global::ProtoBuf.ProtoMember(4)]
      public List<ScanChannelConfig> ScanChannelConfigs { get; } = new List<ScanChannelConfig>();

      /// <summary>
      /// Despite the plural name, this is a single nested message. It is null unless assigned.
      /// </summary>
      [global::ProtoBuf.ProtoMember(5)]
      public CollectionConfig CollectionConfigs { get; set; }

      [global::ProtoBuf.ProtoMember(6)]
      public int CalProfileType { get; set; }

      [global::ProtoBuf.ProtoMember(7)]
      public int StoreStrategy { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Holds two RecordCondition fields of the same type that are told apart only by their numbers
    /// 2 and 3. Swapping those numbers would swap the start and stop meaning of stored data.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class CollectionConfig : pb::IExtensible
    {
      [global::ProtoBuf.ProtoMember(1)]
      public int RecordInterval { get; set; }

      /// <summary>
      /// The property name is used as it stands. Field 2 carries the starting condition message,
      /// and it is null unless assigned.
      /// </summary>
      [global::ProtoBuf.ProtoMember(2)]
      public RecordCondition StratCondition { get; set; }

      [global::ProtoBuf.ProtoMember(3)]
      public RecordCondition StopCondition { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// All fields are plain properties, so any of them equal to 0 or 0.0 is omitted and reads back
    /// as that default.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class RecordCondition : pb::IExtensible
    {
      [global::ProtoBuf.ProtoMember(1)]
      public int Type { get; set; }

      [global::ProtoBuf.ProtoMember(2)]
      public uint SpecifiedTime { get; set; }

      [global::ProtoBuf.ProtoMember(3)]
      public int DelayTime { get; set; }

      [global::ProtoBuf.ProtoMember(4)]
      public int Count { get; set; }

      [global::ProtoBuf.ProtoMember(5)]
      public int CalValueType { get; set; }

      [global::ProtoBuf.ProtoMember(6)]
      public int MeasureType { get; set; }

      [global::ProtoBuf.ProtoMember(7)]
      public int Relationship { get; set; }

      /// <summary>
      /// A fixed 32-bit float. A value of 0.0 is not written because there is no presence tracking.
      /// </summary>
      [global::ProtoBuf.ProtoMember(8)]
      public float Value { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  
    /// <summary>
    /// A wrapper that holds only the repeated list of RecordInfo entries.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class RecordInfos : pb::IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name=@"RecordInfoList")]
        public List<RecordInfo> RecordInfoLists { get; } = new List<RecordInfo>();

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Every field here has presence tracking, including the string Id, so a partial update can
    /// carry only the fields that were set.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class RecordInfo : pb::IExtensible
    {


        /// <summary>
        /// The getter returns "" when the field is unset. ShouldSerializeId becomes true as soon as
        /// Id is assigned, even to "", and ResetId makes it unset again.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"ID")]
        [global::System.ComponentModel.DefaultValue("")]
        public string Id
        {
            get => __pbn__Id ?? "";
            set => __pbn__Id = value;
        }
        public bool ShouldSerializeId() => __pbn__Id != null;
        public void ResetId() => __pbn__Id = null;
        private string __pbn__Id;

        [global::ProtoBuf.ProtoMember(2)]
        public int RecordType
        {
            get => __pbn__RecordType ?? default(int);
            set => __pbn__RecordType = value;
        }
        public bool ShouldSerializeRecordType() => __pbn__RecordType != null;
        public void ResetRecordType() => __pbn__RecordType = null;
        private int? __pbn__RecordType;

        [global::ProtoBuf.ProtoMember(3)]
        public uint StartTime
        {
            get => __pbn__StartTime ?? default(uint);
            set => __pbn__StartTime = value;
        }
        public bool ShouldSerializeStartTime() => __pbn__StartTime != null;
        public void ResetStartTime() => __pbn__StartTime = null;
        private uint? __pbn__StartTime;

        [global::ProtoBuf.ProtoMember(4)]
        public uint StopTime
        {
            get => __pbn__StopTime ?? default(uint);
            set => __pbn__StopTime = value;
        }
        public bool ShouldSerializeStopTime() => __pbn__StopTime != null;
        public void ResetStopTime() => __pbn__StopTime = null;
        private uint? __pbn__StopTime;

        /// <summary>
        /// A signed int, so a negative value would cost ten bytes. The nullable backing means 0 is
        /// written when set explicitly.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5)]
        public int DataFilesCount
        {
            get => __pbn__DataFilesCount ?? default(int);
            set => __pbn__DataFilesCount = value;
        }
        public bool ShouldSerializeDataFilesCount() => __pbn__DataFilesCount != null;
        public void ResetDataFilesCount() => __pbn__DataFilesCount = null;
        private int? __pbn__DataFilesCount;

        [global::ProtoBuf.ProtoMember(6)]
        public uint RecordDataCount
        {
            get => __pbn__RecordDataCount ?? default(uint);
            set => __pbn__RecordDataCount = value;
        }
        public bool ShouldSerializeRecordDataCount() => __pbn__RecordDataCount != null;
        public void ResetRecordDataCount() => __pbn__RecordDataCount = null;
        private uint? __pbn__RecordDataCount;

        /// <summary>
        /// This int shares its name with the RecordState class below but is unrelated to it in the
        /// contract.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7)]
        public int RecordState
        {
            get => __pbn__RecordState ?? default(int);
            set => __pbn__RecordState = value;
        }
        public bool ShouldSerializeRecordState() => __pbn__RecordState != null;
        public void ResetRecordState() => __pbn__RecordState = null;
        private int? __pbn__RecordState;

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
  
    /// <summary>
    /// Combines three things: a nested DeviceState, a presence-tracked record identifier, and
    /// nested synchronisation data. The two message properties are null until assigned or read.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class RecordState : pb::IExtensible
    {
      [global::ProtoBuf.ProtoMember(1)]
      public DeviceState DeviceState { get; set; }
        /// <summary>
        /// Uses the same nullable-string pattern as RecordInfo.Id: unset reads as "", and any
        /// assignment marks the field for writing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RecordID
        {
            get => __pbn__RecordID ?? "";
            set => __pbn__RecordID = value;
        }
        public bool ShouldSerializeRecordID() => __pbn__RecordID != null;
        public void ResetRecordID() => __pbn__RecordID = null;
        private string __pbn__RecordID;

        /// <summary>
        /// A nested message written as field 3 only when it is not null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3)]
      public SyncRecordData SyncRecordData { get; set; }

		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Progress counters for a running record, each tracked for presence, plus an optional nested
    /// payload.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public  class SyncRecordData : pb::IExtensible
    {
        [global::ProtoBuf.ProtoMember(1)]
        public int RecordExcutingState
        {
            get => __pbn__RecordExcutingState ?? default(int);
            set => __pbn__RecordExcutingState = value;
        }
        public bool ShouldSerializeRecordExcutingState() => __pbn__RecordExcutingState != null;
        public void ResetRecordExcutingState() => __pbn__RecordExcutingState = null;
        private int? __pbn__RecordExcutingState;

        [global::ProtoBuf.ProtoMember(2)]
        public int DataFilesCount
        {
            get => __pbn__DataFilesCount ?? default(int);
            set => __pbn__DataFilesCount = value;
        }
        public bool ShouldSerializeDataFilesCount() => __pbn__DataFilesCount != null;
        public void ResetDataFilesCount() => __pbn__DataFilesCount = null;
        private int? __pbn__DataFilesCount;

        /// <summary>
        /// An unsigned varint. With presence tracking, 0 is sent when it is set explicitly.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3)]
        public uint CurrentDataCount
        {
            get => __pbn__CurrentDataCount ?? default(uint);
            set => __pbn__CurrentDataCount = value;
        }
        public bool ShouldSerializeCurrentDataCount() => __pbn__CurrentDataCount != null;
        public void ResetCurrentDataCount() => __pbn__CurrentDataCount = null;
        private uint? __pbn__CurrentDataCount;

      /// <summary>
      /// A nested message that is null on a new instance and written only when assigned.
      /// </summary>
      [global::ProtoBuf.ProtoMember(4)]
      public RecordData RecordData { get; set; }

		/// <summary>
		/// Keeps unknown fields just like the other contracts, so newer senders' extra fields pass
		/// through untouched.
		/// </summary>
		private pb::IExtension __pbn__extensionData;
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            => pb::Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
