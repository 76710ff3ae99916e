/*
 * Temperature and humidity reading with device and time, raising change notifications;
 * SequenceNumber and TemperatureUnit are marked NotMapped and are not stored in the mapped entity.
 */
using System;
using System.ComponentModel;
using Cal2.Core.Extensions;
using Cal2.Core.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.TestConfiguration
{
    public class Environment_TemperatureAndHumidity : INotifyPropertyChanged, ISequencedObject
    {
        public Environment_TemperatureAndHumidity()
        {
            // Registers PropertyChanged with the extension helpers, which SetBackingValue needs to
            // raise it.
            this.RegisterPropertyChangedHandler(() => this.PropertyChanged);
        }

        public string DeviceID { get; set; }
        public System.DateTime Time { get; set; }
        public double Temperature { get; set; }
        public double Humidity { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotMapped]
        public int SequenceNumber
        {
            // Kept in the helper-managed backing store, not a field in this class.
            get { return this.GetBackingValue(() => this.SequenceNumber); }
            set { this.SetBackingValue(() => this.SequenceNumber, value, false); }
        }
        [NotMapped]
        public string TemperatureUnit { get; set; }
    }
}
