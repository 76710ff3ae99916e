/*
 * Flat view row combining a test solution's fields with TestSepcificationName, UUTTypeScope and
 * ProfileData. It adds members marked NotMapped, which Entity Framework ignores when mapping. The
 * integer DataCollectionMethod is turned into a UUTDataCollectionMethod object the first time it
 * is read.
 */
namespace Cal2.DomainModel.TestConfiguration
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations.Schema;
    using Cal2.Core.Interfaces;
    using Cal2.DomainModel.Common;

    public class TestSolutionDataView : ISequencedObject, ICheckedObject
    {
        /// <summary>
        /// Cache for SelectedDataCollectionMethod. It stays null until first read or until
        /// assigned.
        /// </summary>
        private UUTDataCollectionMethod _SelectedDataCollectionMethod;
        private ObservableCollection<ConfigurableDevice> _SolutionDevices;

        public string ID { get; set; }

        public string SolutionCode { get; set; }

        public string SolutionName { get; set; }

        public string TestSepcificationID { get; set; }

        public string SolutionDeviceConfigXML { get; set; }

        public string ReferenceConfigXML { get; set; }

        public int DataCollectionMethod { get; set; }

        public string UUTConfigXML { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string Operator { get; set; }

        public bool IsEnable { get; set; }

        public string Description { get; set; }

        public string TestSepcificationName { get; set; }

        public string UUTTypeScope { get; set; }
        public string ProfileData { get; set; }

        public int SolutionVersion { get; set; }

        public bool IsUserSolution { get; set; }

        /// <summary>
        /// Lazily parses DataCollectionMethod. For example, 25 yields MasterSlaveCommunication.
        /// Once a value is cached, later changes to DataCollectionMethod are not picked up, and the
        /// setter does not write back to DataCollectionMethod. An unknown id parses to null, so
        /// every later read parses again.
        /// </summary>
        [NotMapped]
        public UUTDataCollectionMethod SelectedDataCollectionMethod
        {
            get
            {
                if (this._SelectedDataCollectionMethod == null)
                {
                    this._SelectedDataCollectionMethod = UUTDataCollectionMethod.Parse(this.DataCollectionMethod);
                }

                return this._SelectedDataCollectionMethod;
            }

            set
            {
                this._SelectedDataCollectionMethod = value;
            }
        }

        /// <summary>
        /// There is no default value; this stays null until something assigns a collection.
        /// </summary>
        [NotMapped]
        public ObservableCollection<ConfigurableDevice> SolutionDevices
        {
            get
            {
                return this._SolutionDevices;
            }

            set
            {
                this._SolutionDevices = value;
            }
        }

        /// <summary>
        /// SequenceNumber and IsChecked are NotMapped, so they are not persisted.
        /// </summary>
        [NotMapped]
        public int SequenceNumber { get; set; }

        [NotMapped]
        public bool IsChecked { get; set; }
    }

}
