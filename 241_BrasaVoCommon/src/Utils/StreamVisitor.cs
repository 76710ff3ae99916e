using System;
using System.Collections.Concurrent;
using System.IO;

namespace BrasaVo.Common.Utils
{
    /// <summary>
    ///     Stream友元.
    /// </summary>
    public static class StreamVisitor
    {
        /// <summary>
        ///     Sends a data with 4 bytes of size.
        /// </summary>
        /// <param name="stream"> The stream. </param>
        /// <param name="payload"> The payload. </param>
        public static void WriteMessage(this Stream stream, byte[] payload)
        {
            // The length prefix uses the machine's byte order, so both ends must share it, as they
            // do in one program on one machine.
            var sizePayloadData = BitConverter.GetBytes(payload.Length);

            stream.Write(sizePayloadData, 0, sizePayloadData.Length);
            stream.Write(payload, 0, payload.Length);
            stream.Flush();
        }

        /// <summary>
        ///     Receives a data.
        /// </summary>
        /// <param name="stream"> The stream. </param>
        /// <returns> </returns>
        public static byte[] ReadMessage(this Stream stream)
        {
            // A frame is a 4-byte Int32 length followed by exactly that many payload bytes,
            // matching WriteMessage.
            var szPayload = ReadExact(stream, 4);
            var length = BitConverter.ToInt32(szPayload, 0);

            return ReadExact(stream, length);
        }

        /// <summary>
        ///     Reads the exact.
        /// </summary>
        /// <param name="stream"> The stream. </param>
        /// <param name="length"> The length. </param>
        /// <returns> </returns>
        /// <exception cref="IOException"> Disconnected </exception>
        private static byte[] ReadExact(Stream stream, int length)
        {
            // A negative prefix means the stream is out of step, so reading stops rather than
            // allocating.
            if (length < 0)
            {
                throw new IOException("Invalid message length");
            }

            const int chunkSize = 81920;
            // Up to 81920 bytes are read straight into one buffer of the final size.
            if (length <= chunkSize)
            {
                var buffer = new byte[length];
                var offset = 0;

                while (offset < length)
                {
                    // Read may return fewer bytes than asked, so the loop keeps going until the
                    // whole frame has arrived; 0 means the peer closed.
                    var read = stream.Read(buffer, offset, length - offset);

                    if (read <= 0)
                    {
                        throw new IOException("Disconnected");
                    }
                    offset += read;
                }

                return buffer;
            }

            // Larger payloads grow only as data actually arrives.
            using (var received = new MemoryStream())
            {
                var chunk = new byte[chunkSize];
                var remaining = length;

                while (remaining > 0)
                {
                    // Each read asks for at most the bytes still owed, so bytes of the next frame
                    // are never taken.
                    var read = stream.Read(chunk, 0, Math.Min(chunk.Length, remaining));

                    if (read <= 0)
                    {
                        throw new IOException("Disconnected");
                    }
                    received.Write(chunk, 0, read);
                    remaining -= read;
                }

                return received.ToArray();
            }
        }
    }
}
