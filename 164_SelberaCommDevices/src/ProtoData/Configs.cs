/*
 * Defines protobuf-net message contracts for recorded channel values and scan channel settings.
 * The optional fields of RecordData live in nullable backing fields, so the ShouldSerialize and
 * Reset pairs let the serializer tell an unset field from zero. Fields the contract does not name
 * are held in the extension object.
 */
using ProtoBuf;

namespace ProtoData
{
    [ProtoContract]
    public class RecordData : IExtensible
    {
        private IExtension __pbn__extensionData;
        /// <summary>
        /// Null marks field 1 as unset: the getter then returns 0 and ShouldSerializeFirstDataIndex
        /// returns false, so the field is omitted.
        /// </summary>
        private uint? __pbn__FirstDataIndex;
        private uint? __pbn__DataCount;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1)]
        public uint FirstDataIndex
        {
            get { return __pbn__FirstDataIndex.GetValueOrDefault(); }
            set { __pbn__FirstDataIndex = value; }
        }
        public bool ShouldSerializeFirstDataIndex()
        {
            return __pbn__FirstDataIndex.HasValue;
        }
        public void ResetFirstDataIndex()
        {
            __pbn__FirstDataIndex = null;
        }

        [ProtoMember(2)]
        public uint DataCount
        {
            get { return __pbn__DataCount.GetValueOrDefault(); }
            set { __pbn__DataCount = value; }
        }
        public bool ShouldSerializeDataCount()
        {
            return __pbn__DataCount.HasValue;
        }
        public void ResetDataCount()
        {
            __pbn__DataCount = null;
        }

        /// <summary>
        /// Packed encoding writes all the floats as one length-delimited field instead of one tag
        /// per value.
        /// </summary>
        [ProtoMember(3, IsPacked = true)]
        public float[] ChannelRecordValues { set; get; }
    }
    [ProtoContract]
    public class ScanChannelConfig : IExtensible
    {
        private IExtension __pbn__extensionData;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Plain ints here have no unset state, unlike the nullable-backed fields of RecordData.
        /// </summary>
        [ProtoMember(1)]
        public int MeasureType { set; get; }
        [ProtoMember(2)]
        public int ChannelIndex { set; get; }
    }
}
