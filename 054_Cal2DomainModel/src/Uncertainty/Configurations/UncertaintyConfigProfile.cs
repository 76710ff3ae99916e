/*
 * A serializable set of evaluation options, ID references and a list of IDs, in which every setter
 * goes through SetPropertyValue so that bound views see the change. UncertaintyConfiguration keeps
 * an instance as bytes in UncertaintyConfigProfileBytes. Its ConfigProfile getter deserializes
 * those bytes lazily, and its setter and SetProfileData serialize the profile back. Edits made to
 * a profile therefore reach the stored bytes only after one of those runs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Uncertainty.Configurations
{
    /// <summary>
    /// Marked this way for the binary round trip that UncertaintyConfiguration performs through
    /// SerializerFactory.
    /// </summary>
    [Serializable]
    public class UncertaintyConfigProfile : SimpleViewModel
    {
        private bool _PreEvaluationMode;
        public bool PreEvaluationMode
        {
            get
            {
                return _PreEvaluationMode;
            }
            set
            {
                SetPropertyValue(ref _PreEvaluationMode, value, () => PreEvaluationMode);
            }
        }

        private bool _RefreshRepetitiveData;
        public bool RefreshRepetitiveData
        {
            get
            {
                return _RefreshRepetitiveData;
            }
            set
            {
                SetPropertyValue(ref _RefreshRepetitiveData, value, () => RefreshRepetitiveData);
            }
        }

        private string _ModelID;
        public string ModelID
        {
            get
            {
                return _ModelID;
            }
            set
            {
                SetPropertyValue(ref _ModelID, value, () => ModelID);
            }
        }
        private string _RecordID;
        public string RecordID
        {
            get
            {
                return _RecordID;
            }
            set
            {
                SetPropertyValue(ref _RecordID, value, () => RecordID);
            }
        }


        /// <summary>
        /// Starts null, not empty. A new profile has no list until one is assigned, and
        /// UncertaintyConfiguration.TestSolutionID passes that null straight through.
        /// </summary>
        private List<string> _TestSolutionID;
        public List<string> TestSolutionID
        {
            get { return _TestSolutionID; }
            set { SetPropertyValue(ref _TestSolutionID, value, () => TestSolutionID); }
        }

        /// <summary>
        /// A fresh profile reports 10 here, not 0. The initializer sets the field directly, so no
        /// change notification is raised for that value.
        /// </summary>
        private int _CalibrationItemID = 10;
        public int CalibrationItemID
        {
            get
            {
                return _CalibrationItemID;
            }
            set
            {
                SetPropertyValue(ref _CalibrationItemID, value,()=>CalibrationItemID);
            }
        }
    }
}
