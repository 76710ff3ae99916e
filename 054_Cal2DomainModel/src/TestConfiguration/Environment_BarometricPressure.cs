/*
 * Barometric pressure reading with device, time and value, raising change notifications;
 * SequenceNumber and BPUnit are marked NotMapped and are not stored in the mapped entity.
 */
using System;
using System.ComponentModel;
using Cal2.Core.Extensions;
using Cal2.Core.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.TestConfiguration
{
    public class Environment_BarometricPressure : INotifyPropertyChanged, ISequencedObject
    {
        public Environment_BarometricPressure()
        {
            // Registers the PropertyChanged event with the extension helpers so that
            // SetBackingValue can raise it.
            this.RegisterPropertyChangedHandler(() => this.PropertyChanged);
        }

        public string DeviceID { get; set; }
        public System.DateTime Time { get; set; }
        public double BP { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotMapped]
        public int SequenceNumber
        {
            // Read from and written to the helper-managed backing store rather than a field in
            // this class.
            get { return this.GetBackingValue(() => this.SequenceNumber); }
            set { this.SetBackingValue(() => this.SequenceNumber, value, false); }
        }
        [NotMapped]
        public string BPUnit { get; set; }
    }
}
