/*
 * Holds one industry norm record with its identification, issuer and dates, audit and status
 * flags, localized resource names, and the unit-under-test configurations linked to it.
 * SequenceNumber and IsChecked are excluded from the database mapping and are assigned through the
 * base class's SetPropertyValue, which receives each property's name.
 */
using System;
using System.Collections.Generic;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.TestConfiguration
{
    [Serializable]
    public class IndustryNorm : SimpleViewModel, ISequencedObject, ICheckedObject
    {
        public IndustryNorm()
        {
            // Starting with an empty list lets callers add configurations without a null check;
            // assigning the setter later replaces this list.
            UUTConfigurations = new List<UUTConfiguration>();
        }

        public string NormID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Issuer { get; set; }

        public DateTime ReleaseDate { get; set; }

        public DateTime ImplementationDate { get; set; }

        public string Description { get; set; }


        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string Operator { get; set; }

        public bool IsObsolete { get; set; }

        public bool IsEnable { get; set; }

        public bool IsDelete { get; set; }


        public string ResxName { get; set; }

        public string ResxIssuer { get; set; }
        public string ResxCode { get; set; }
        public bool IsSystem { get; set; }


        public virtual ICollection<UUTConfiguration> UUTConfigurations { get; set; }

       

        /// <summary>
        /// Backing field, written only through SetPropertyValue so that the property name travels
        /// with each change.
        /// </summary>
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }

        /// <summary>
        /// Same pattern as _SequenceNumber: the value is changed only via SetPropertyValue with the
        /// name "IsChecked".
        /// </summary>
        private bool _IsChecked;
        [NotMapped]
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetPropertyValue(ref _IsChecked, value, "IsChecked"); }
        }
    }
}
