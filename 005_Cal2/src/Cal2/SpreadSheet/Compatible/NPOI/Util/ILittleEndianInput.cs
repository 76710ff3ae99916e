/*
 * Contract for reading little-endian primitives. It offers signed and unsigned byte and short
 * reads, plus reads that fill a caller's buffer fully.
 */
using System;
using Cal2.SpreadSheet.Compatible.NPOI.Util;

namespace Cal2.SpreadSheet.Compatible.NPOI.Util
{
    public interface ILittleEndianInput{
        Int32 Available();
        int ReadByte();
        int ReadUByte();
        Int16 ReadShort();
        int ReadUShort();
        int ReadInt();
        Int64 ReadLong();
        Double ReadDouble();

        void ReadFully(byte[] buf);

        void ReadFully(byte[] buf, int off, int len);

    }
}
