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
        /// A version given by its model part and the four numbers of its version (e.g. "PGC-HOST",
        /// 0, 0, 4, 10 for "PGC-HOSTV0.0.4.10").
        /// </summary>
        public iVersion(string prefix, int major, int minor, int build, int revision)
            : this(prefix + "V" + major + "." + minor + "." + build + "." + revision, prefix, major + "." + minor + "." + build + "." + revision)
        {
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

        /// <summary>
        /// Whether the version number of <paramref name="left"/> is at most that of <paramref name="right"/>.
        /// </summary>
        public static bool operator <=(iVersion left, iVersion right)
        {
            return CompareNumbers(left, right) <= 0;
        }

        /// <summary>
        /// Whether the version number of <paramref name="left"/> is at least that of <paramref name="right"/>.
        /// </summary>
        public static bool operator >=(iVersion left, iVersion right)
        {
            return CompareNumbers(left, right) >= 0;
        }

        /// <summary>
        /// Compares the numbers of two versions part by part ("0.0.4.10" before "0.0.5"); a missing
        /// or unreadable part counts as 0.
        /// </summary>
        private static int CompareNumbers(iVersion left, iVersion right)
        {
            string[] a = left.Version.Split('.');
            string[] b = right.Version.Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                int x, y;
                if (i >= a.Length || !int.TryParse(a[i].Trim(), out x)) x = 0;
                if (i >= b.Length || !int.TryParse(b[i].Trim(), out y)) y = 0;
                if (x != y)
                    return x.CompareTo(y);
            }
            return 0;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
