/*
 * Pairs a timestamp with a dictionary of PhysicalQuantity readings keyed by string, each stored
 * through SetPropertyValue.
 */
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;

namespace Cal2.Device.Base.TempFieldTestDevice
{
    public class ChannelDatasWithTimeTick : ViewModel
    {
        public Dictionary<string, PhysicalQuantity> AllChannelData
        {
            get { return _AllChannelData; }
            set { SetPropertyValue(ref _AllChannelData, value, "AllChannelData"); }
        }

        public DateTime Time
        {
            get { return _Time; }
            set { SetPropertyValue(ref _Time, value, "Time"); }
        }
        /// <summary>
        /// True when the dictionary has no entries; if AllChannelData has been set to null, this
        /// throws NullReferenceException.
        /// </summary>
        public bool IsEmpty()
        {
            return AllChannelData.Count == 0;
        }
        Dictionary<string, PhysicalQuantity> _AllChannelData = new Dictionary<string, PhysicalQuantity>();
        DateTime _Time;
    }
}
