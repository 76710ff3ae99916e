/*
 * Holds a serializable, bindable copy of an industry standard record taken from an IndustryNorm
 * entity. The copy constructor transfers each field through the notifying setters, and the
 * parameterless constructor leaves every field at its default. IsChecked is added for selection
 * through ICheckedObject and is not taken from the entity.
 */
using Cal2.Core.Interfaces;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Selbera.Domain;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// No field is marked NonSerialized, so IsChecked and SequenceNumber are stored along with the
    /// norm data.
    /// </summary>
    [Serializable]
    public class SerializableIndustryNorm : SimpleViewModel, ISequencedObject, ICheckedObject
    {
        private string _NormID;
        private string _Code;
        private string _Name;
        private string _Issuer;
        private DateTime _ReleaseDate;
        private DateTime _ImplementationDate;
        private string _Description;
        private int _SequenceNumber;
        private bool _IsChecked;
        public string NormID
        {
            get { return _NormID; }
            set
            {
                SetPropertyValue(ref _NormID, value, "NormID");
            }
        }
        public string Code
        {
            get { return _Code; }
            set
            {
                SetPropertyValue(ref _Code, value, "Code");
            }
        }
        public string Name
        {
            get { return _Name; }
            set
            {
                SetPropertyValue(ref _Name, value, "Name");
            }
        }
        public string Issuer
        {
            get { return _Issuer; }
            set
            {
                SetPropertyValue(ref _Issuer, value, "Issuer");
            }
        }
        public DateTime ReleaseDate
        {
            get { return _ReleaseDate; }
            set
            {
                SetPropertyValue(ref _ReleaseDate, value, "ReleaseDate");
            }
        }
        public DateTime ImplementationDate
        {
            get { return _ImplementationDate; }
            set
            {
                SetPropertyValue(ref _ImplementationDate, value, "ImplementationDate");
            }
        }
        public string Description
        {
            get { return _Description; }
            set
            {
                SetPropertyValue(ref _Description, value, "Description");
            }
        }
        /// <summary>
        /// Strings start null and both dates start at DateTime.MinValue until they are set.
        /// </summary>
        public SerializableIndustryNorm() { }
        /// <summary>
        /// entityNorm must not be null. Values are copied once, so later changes to the entity do
        /// not appear here, and IsChecked starts false.
        /// </summary>
        public SerializableIndustryNorm(IndustryNorm entityNorm)
        {
            NormID = entityNorm.NormID;
            Code = entityNorm.Code;
            Name = entityNorm.Name;
            Issuer = entityNorm.Issuer;
            ReleaseDate = entityNorm.ReleaseDate;
            ImplementationDate = entityNorm.ImplementationDate;
            Description = entityNorm.Description;
            SequenceNumber = entityNorm.SequenceNumber;
        }

        /// <summary>
        /// Copied from the entity and used for ordering through ISequencedObject.
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber");
            }
        }

        /// <summary>
        /// Exists only on this copy; the entity-copy constructor leaves it false.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                SetPropertyValue(ref _IsChecked, value, "IsChecked");
            }
        }
    }
}
