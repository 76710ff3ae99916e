/*
 * One uncertainty setting tied to a UUT type and configuration, holding a default flag, a
 * pre-evaluation mode, a repetitive-data refresh flag, and model and record IDs. Every property
 * raises change notification through SimpleViewModel. ISequencedObject lets it carry a position
 * within a list such as SolutionUncertaintyProfile's UncertaintyConfigs.
 */
using System;
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.TestConfiguration
{
    [Serializable]
    public class SingleUncertaintyConfig : SimpleViewModel, ISequencedObject
    {
        private int _UUTTypeID;
        private string _UUTConfigurationID;
        private bool _IsDefualt;
        private bool _PreEvaluationMode;
        private bool _RefreshRepetitiveData;
        private string _ModelID;
        private string _RecordID;
         /// <summary>
         /// Excluded from binary serialization, so a deserialized instance reads SequenceNumber as
         /// 0 until it is set again.
         /// </summary>
         [NonSerialized]
        private int _SequenceNumber;

        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { SetPropertyValue(ref _UUTTypeID, value, "UUTTypeID"); }
        }

        public string UUTConfigurationID
        {
            get { return _UUTConfigurationID; }
            set { SetPropertyValue(ref _UUTConfigurationID, value, "UUTConfigurationID"); }
        }

        public bool IsDefualt
        {
            get { return _IsDefualt; }
            set { SetPropertyValue(ref _IsDefualt, value, "IsDefualt"); }
        }

        public bool PreEvaluationMode
        {
            get { return _PreEvaluationMode; }
            set { SetPropertyValue(ref _PreEvaluationMode, value, "PreEvaluationMode"); }
        }

        public bool RefreshRepetitiveData
        {
            get { return _RefreshRepetitiveData; }
            set { SetPropertyValue(ref _RefreshRepetitiveData, value, "RefreshRepetitiveData"); }
        }

        public string ModelID
        {
            get { return _ModelID; }
            set { SetPropertyValue(ref _ModelID, value, "ModelID"); }
        }

        public string RecordID
        {
            get { return _RecordID; }
            set { SetPropertyValue(ref _RecordID, value, "RecordID"); }
        }

        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

    }
}
