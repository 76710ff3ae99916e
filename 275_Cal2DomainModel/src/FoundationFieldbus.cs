using System;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.DomainModel
{
    /// <summary>
    /// A process value of a Foundation Fieldbus transmitter, as the test programs ask an
    /// IFFTransmitter for it; its ID is the value of the matching FFProcessItem, which the
    /// devices read.
    /// </summary>
    [Serializable]
    public struct FoundationFieldbus
    {
        private readonly int _ID;

        private FoundationFieldbus(FFProcessItem item)
        {
            _ID = (int)item;
        }

        public static FoundationFieldbus PRIMARY_VALUE
        {
            get { return new FoundationFieldbus(FFProcessItem.PRIMARY_VALUE); }
        }

        public static FoundationFieldbus PV
        {
            get { return new FoundationFieldbus(FFProcessItem.PV); }
        }

        public static FoundationFieldbus OUT
        {
            get { return new FoundationFieldbus(FFProcessItem.OUT); }
        }

        public static FoundationFieldbus FIELD_VAL
        {
            get { return new FoundationFieldbus(FFProcessItem.FIELD_VAL); }
        }

        public int ID
        {
            get { return _ID; }
        }
    }
}
