/*
 * Extends TCInfo with a CheapMetalTCType and a compensating-cable setting, and maps the type to
 * and from the UUT record. ParseUUT runs the base parsing and then turns the UUT's nullable
 * component type ID into a CheapMetalTCType. ConvertToUUT builds the base UUT and writes the
 * type's ID back. TemperatureCompensatingCableToDUT is a view model that holds the cable list, the
 * chosen cable, the chosen cable's display string and a menu-open flag.
 */
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using System;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class CheapMetalTCInfo : TCInfo
    {
        /// <summary>
        /// Marked NonSerialized, so a deserialized instance comes back with this setting null until
        /// it is assigned again.
        /// </summary>
        [NonSerialized]
        private TemperatureCompensatingCableToDUT _CompensatingCableSetting;

        private CheapMetalTCType _CheapMetalType;

        public CheapMetalTCInfo() { }


        public CheapMetalTCInfo(UUT uut) : base(uut) { }

        public TemperatureCompensatingCableToDUT CompensatingCableSetting
        {
            get { return _CompensatingCableSetting; }
            set { SetPropertyValue(ref _CompensatingCableSetting, value, () => CompensatingCableSetting); }
        }

        public CheapMetalTCType CheapMetalType
        {
            get
            {
                return _CheapMetalType;
            }
            set
            {
                SetPropertyValue(ref _CheapMetalType, value, () => CheapMetalType);
            }
        }

        /// <summary>
        /// True only when Accuracy and its Level are both set and the LevelID equals one of the
        /// four fixed IDs below; in every other case it returns false.
        /// </summary>
        public bool IsLevel1TC()
        {
            if (Accuracy != null&& Accuracy.Level!=null)
                return Accuracy.Level.LevelID == "BCDBFEC952A3436395ED9EE5AE9E9D3D" ||
                        Accuracy.Level.LevelID == "543A648D7FED425E96447817ED337C11" ||
                        Accuracy.Level.LevelID == "F52DC1D11C0E41F8B4A3648E0A6829A1" ||
                        Accuracy.Level.LevelID == "D357EE259C6C4CFC82A499B1277E0E69";
            return false;
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            // A stored ID is cast to byte and parsed; a missing ID becomes BaseMetal. So a UUT
            // with a null ID reads as BaseMetal, and converting back writes BaseMetal's ID instead
            // of null.
            if (uut.RTDComponentTypeID.HasValue)
                CheapMetalType = CheapMetalTCType.Parse((byte)uut.RTDComponentTypeID);
            else
                CheapMetalType = CheapMetalTCType.BaseMetal;
        }

        public override UUT ConvertToUUT()
        {
            UUT uut = base.ConvertToUUT();
            // Unknow is the only type stored as null; every other type is written as its ID.
            if (CheapMetalType == CheapMetalTCType.Unknow)
                uut.RTDComponentTypeID = null;
            else
                uut.RTDComponentTypeID = CheapMetalType.ID;


            return uut;
        }
        
    }

    /// <summary>
    /// Holds the compensating-cable choice for binding. Setting SeletedCable also refreshes
    /// BindingCompensatingValueStr from that cable.
    /// </summary>
    public class TemperatureCompensatingCableToDUT : Cal2.Windows.Mvvm.SimpleViewModel
    {
        #region Properties
        public string BindingCompensatingValueStr
        {
            get
            {
                return _BindingCompensatingValueStr;
            }
            set
            {
                SetPropertyValue(ref _BindingCompensatingValueStr, value,
                    () => BindingCompensatingValueStr);

            }
        }

        private string _BindingCompensatingValueStr;

        public TemperatureCompensatingCable SeletedCable
        {
            get
            {
                return _SeletedCable;
            }
            set
            {
                // The display string is updated before the cable field changes, so listeners to
                // the SeletedCable change already see the matching string; a null cable gives an
                // empty string.
                if (value == null)
                    BindingCompensatingValueStr = "";
                else
                    BindingCompensatingValueStr = value.BindingCompensatingValueStr;

                SetPropertyValue(ref _SeletedCable, value, () => SeletedCable);
            }
        }

        private TemperatureCompensatingCable _SeletedCable;

        public System.Collections.ObjectModel.ObservableCollection<TemperatureCompensatingCable> CableList
        {
            get
            {
                return _CableList;
            }
            set
            {
                SetPropertyValue(ref _CableList, value, () => CableList);
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<TemperatureCompensatingCable> _CableList;

        public bool IsOpenSetCableMenu
        {
            get
            {
                return _IsOpenSetCableMenu;
            }
            set
            {
                SetPropertyValue(ref _IsOpenSetCableMenu, value, () => IsOpenSetCableMenu);
            }
        }

        private bool _IsOpenSetCableMenu;

        #endregion
    }
}
