using System;
using System.Collections.ObjectModel;
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Mvvm;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Serializable with the type list excluded, so a serialized classification carries only its
    /// own fields and comes back with a null UUTTypeList.
    /// </summary>
    [Serializable]
    public class UUTClassification : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// The temperature UUT type of indicators with a sensor, which the DPC2 task import looks
        /// up. Its id is written nowhere, so it stands on an id of its own that no stored type has.
        /// </summary>
        public const int IndicatorWithSensor = int.MinValue + 90;
        /// <summary>The temperature UUT type of transmitters with a sensor (id unknown, see <see cref="IndicatorWithSensor"/>).</summary>
        public const int TransmitterWithSensor = int.MinValue + 91;
        /// <summary>The temperature UUT type of switches with a sensor (id unknown, see <see cref="IndicatorWithSensor"/>).</summary>
        public const int SwitchWithSensor = int.MinValue + 92;

        private int _ClassID;
        private string _ResxName;
        private string _Name;
        private string _DefalutName;
        private bool _Enabled;
        [NonSerialized]
        private ObservableCollection<UUTType> _UUTTypeList;
        private int _SequenceNumber;

        public UUTClassification()
        {
        }

        #region public

        #region Properties

        public int ClassID
        {
            get { return _ClassID; }
            set
            {
                SetPropertyValue(ref _ClassID, value, () => ClassID);
            }
        }

        public string ResxName
        {
            get { return _ResxName; }
            set { SetPropertyValue(ref _ResxName, value, () => ResxName); }
        }
        /// <summary>
        /// Unlike UUTType.Name, this returns the stored value as is and does not look up ResxName.
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetPropertyValue(ref _Name, value, () => Name);
            }
        }
        public string DefalutName
        {
            get { return _DefalutName; }
            set { SetPropertyValue(ref _DefalutName, value, () => DefalutName); }
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                SetPropertyValue(ref _Enabled, value, () => Enabled);
            }
        }

        /// <summary>
        /// Left null by the constructor; callers must assign a collection before adding types.
        /// </summary>
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set
            {
                SetPropertyValue(ref _UUTTypeList, value, () => UUTTypeList);
            }
        }

        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
        }

        #endregion //Properties
        #endregion //public

        /// <summary>
        /// Returns null when Name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
