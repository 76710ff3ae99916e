/*
 * Pairs a module position with a measure item code, each a byte from 0 to 255. Both properties
 * carry DataMember, so data contract serialization writes them, while the Serializable attribute
 * covers the backing fields.
 */
using System;
using System.Runtime.Serialization;

namespace Cal2.Device.Base
{
    /// <summary>
    /// 并行数采器一个测量项的相关信息
    /// </summary>
    [Serializable]
    [DataContract]
    public class ParallelCollectorMeasureItem
    {
        private byte _Position;
        /// <summary>
        /// 位置
        /// </summary>
        [DataMember]
        public byte Position
        {
            get { return _Position; }
            set { _Position = value; }
        }

        private byte _MeasureItem;
        /// <summary>
        /// 测量项目
        /// </summary>
        [DataMember]
        public byte MeasureItem
        {
            get { return _MeasureItem; }
            set { _MeasureItem = value; }
        }

    }
}
