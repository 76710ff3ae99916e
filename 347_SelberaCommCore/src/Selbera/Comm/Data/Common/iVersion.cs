using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A firmware version as instruments report it, e.g. "CONST211V01" or "DPG V4.1": the model
    /// part before the last 'V' (<see cref="Prefix"/>) and the number after it
    /// (<see cref="Version"/>).
    /// </summary>
    [Serializable]
    public class iVersion
    {
        /// <summary>
        /// No version.
        /// </summary>
        public static readonly iVersion Empty = new iVersion();

        public iVersion()
            : this(string.Empty, string.Empty, string.Empty)
        {
        }

        public iVersion(string text, string prefix, string version)
        {
            Text = text ?? string.Empty;
            Prefix = prefix ?? string.Empty;
            Version = version ?? string.Empty;
        }

        /// <summary>
        /// The version text as the instrument gave it.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// The model part, before the version number.
        /// </summary>
        public string Prefix { get; private set; }

        /// <summary>
        /// The version number.
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// The whole-number part of <see cref="Version"/> (4 of "4.1", 1 of "01"); -1 when it
        /// does not begin with a number.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                string major = Version.Split('.')[0].Trim();
                int value;
                return int.TryParse(major, out value) ? value : -1;
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
