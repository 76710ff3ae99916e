// Stand-in for the device enumeration of AForge.Video.DirectShow (AForge.NET, not served by any
// registry here). The real one lists the DirectShow filters of a category through COM; there is
// no DirectShow here, so a category lists no device.
using System;
using System.Collections;

namespace AForge.Video.DirectShow
{
    /// <summary>
    /// DirectShow filter categories.
    /// </summary>
    public static class FilterCategory
    {
        /// <summary>
        /// Video input devices (CLSID_VideoInputDeviceCategory).
        /// </summary>
        public static readonly Guid VideoInputDevice = new Guid(0x860BB310, 0x5D01, 0x11D0, 0xBD, 0x3B, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86);
    }

    /// <summary>
    /// A DirectShow filter: its display name and its moniker string.
    /// </summary>
    public class FilterInfo : IComparable
    {
        /// <summary>
        /// Initializes a filter from its moniker string. The name is read from the device behind
        /// the moniker; with no DirectShow here no device answers, so the name stays empty.
        /// </summary>
        public FilterInfo(string monikerString)
        {
            MonikerString = monikerString;
            Name = string.Empty;
        }

        /// <summary>
        /// The filter's display name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The moniker string that identifies the device.
        /// </summary>
        public string MonikerString { get; private set; }

        /// <summary>
        /// Orders filters by name.
        /// </summary>
        public int CompareTo(object value)
        {
            FilterInfo f = (FilterInfo)value;
            if (f == null)
            {
                return 1;
            }
            return string.Compare(this.Name, f.Name, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// The filters of one category, sorted by name.
    /// </summary>
    public class FilterInfoCollection : CollectionBase
    {
        /// <summary>
        /// Lists the filters of the category. DirectShow is not present here, so the collection
        /// is empty: no camera is found.
        /// </summary>
        public FilterInfoCollection(Guid category)
        {
        }

        /// <summary>
        /// The filter at the index.
        /// </summary>
        public FilterInfo this[int index]
        {
            get { return (FilterInfo)InnerList[index]; }
        }
    }
}
