using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// A command given as raw bytes, sent as they are.
    /// </summary>
    [Serializable]
    public class iBinaryCommand : iCommand
    {
        public iBinaryCommand(IEnumerable<byte> data)
        {
            Data = data == null ? null : data.ToArray();
        }

        public override string ToString()
        {
            return Data == null ? string.Empty : BitConverter.ToString(Data).Replace("-", " ");
        }
    }
}
