using System;
using System.ComponentModel;

using Cal2.Core.Extensions;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Backup record with a sequence number. Only SequenceNumber goes through the backing store;
    /// the other members are plain fields or auto-properties.
    /// </summary>
    public class BackUp : INotifyPropertyChanged, ISequencedObject
    {
        /// <summary>
        /// BackUpID and FileName are public fields, not properties, so WPF data binding cannot
        /// reach them.
        /// </summary>
        public long BackUpID;

        public BackUp()
        {
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }

        public DateTime? CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }

        public string Operater { get; set; }
              
        public string FileName;

        public string Remark { get; set; }

        #region ISequencedObject Members

        public int SequenceNumber { get { return this.GetBackingValue(() => SequenceNumber); } set { this.SetBackingValue(() => SequenceNumber, value); } }

        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
