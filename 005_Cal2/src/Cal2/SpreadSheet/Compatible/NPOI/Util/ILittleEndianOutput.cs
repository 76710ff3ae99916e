/*
 * Contract for writing little-endian primitives and byte arrays. WriteByte and WriteShort take int
 * arguments.
 */
using System;
using Cal2.SpreadSheet.Compatible.NPOI.Util;

namespace Cal2.SpreadSheet.Compatible.NPOI.Util
{
    public interface ILittleEndianOutput
    {
        void WriteByte(int v);
        void WriteShort(int v);
        void WriteInt(int v);
        void WriteLong(Int64 v);
        void WriteDouble(Double v);

        void Write(byte[] b);
        void Write(byte[] b, int offset, int len);
    }
}
