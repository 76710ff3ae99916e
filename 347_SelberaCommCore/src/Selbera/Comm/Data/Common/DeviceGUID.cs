using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The unique number an instrument keeps (its internal serial number), as it writes it.
    /// </summary>
    [Serializable]
    public class DeviceGUID
    {
        private readonly string _data;

        private DeviceGUID(string data)
        {
            _data = data ?? string.Empty;
        }

        /// <summary>
        /// The number in the instrument's reply.
        /// </summary>
        public static DeviceGUID Parse(string text)
        {
            return new DeviceGUID(text == null ? string.Empty : text.Trim());
        }

        /// <summary>
        /// The number as the instrument takes it back.
        /// </summary>
        public string GetFullData()
        {
            return _data;
        }

        /// <summary>
        /// True when the instrument gave no number.
        /// </summary>
        public bool IsEmpty()
        {
            return _data.Length == 0;
        }

        public override string ToString()
        {
            return _data;
        }
    }
}
