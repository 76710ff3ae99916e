/*
 * Represents an attachment record as plain settable properties, except SequenceNumber, which is
 * kept in the extension helpers' backing-value store rather than a field and is excluded from data
 * mapping. The constructor connects the PropertyChanged event to those helpers.
 */
using Cal2.Core.Extensions;
using Cal2.Core.Interfaces;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel
{
    public class Attachment : INotifyPropertyChanged, ISequencedObject
    {
        public Attachment()
        {
            // The lambda reads the PropertyChanged field each time it runs, so handlers added
            // after construction are still seen.
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }

        public string ID { set; get; }

        public string Type { set; get; }

        public string SubType { set; get; }

        public string FileName { set; get; }

        public string Size { set; get; }

        public string OwnerID { set; get; }

        public DateTime? CreateDate { set; get; }

        public DateTime? UpdateDate { set; get; }

        public string Operater { set; get; }

        public string Remark { set; get; }

        public string Tag { set; get; }

        public string Tag2 { set; get; }

        public string Tag3 { set; get; }

        public string Tag4 { set; get; }

        public string Tag5 { set; get; }

        /// <summary>
        /// NotMapped excludes this property from schema mapping, so it is not stored with the
        /// mapped properties.
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get => this.GetBackingValue(() => SequenceNumber);
            set => this.SetBackingValue(() => SequenceNumber, value, false);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
