/*
 * Backs the view for creating or editing one correction of a chosen measurement type: a range, a
 * correction value and, for AC types, a frequency range. The constructor limits the type list to
 * one type when a known type ID is given. It then either builds a zeroed instance for a new
 * correction, or adopts the passed one and fills UnitList through InitialUnitList. A change of
 * SelectedCorrectionType runs CorrectionTypeChanged, which replaces CorrectionInstance with a
 * fresh zeroed instance and the matching unit list. It does so only once an instance with a Type
 * already exists. OK copies the lower bound's unit onto the upper bound and the correction value,
 * then raises the close request with true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Cal2.Core;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Humidity = Cal2.MetrologyBase.Humiditys.Humidity;
using HumidityRange = Cal2.MetrologyBase.Humiditys.HumidityRange;
using Voltage = Cal2.MetrologyBase.Electricity.Voltage;
using Current = Cal2.MetrologyBase.Electricity.Current;
using Resistance = Cal2.MetrologyBase.Electricity.Resistance;
using VoltageRange = Cal2.MetrologyBase.Electricity.VoltageRange;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class NewCorrectionViewModel : ViewModel
    {
        /// <summary>
        /// Written only through the SelectedCorrectionType setter, so every change of the selection
        /// goes through CorrectionTypeChanged.
        /// </summary>
        private CorrectionType _SelectedCorrectionType;
        private List<CorrectionType> _CorrectionTypeList;
        private List<Unit> _UnitList;
        /// <summary>
        /// Replaced as a whole by CorrectionTypeChanged on a type change; otherwise only the
        /// constructor assigns it.
        /// </summary>
        private CorrectionBase _CorrectionInstance;
        private ObservableCollection<Unit> _ElectricSignalList;
        /// <summary>
        /// Mirrors SelectedCorrectionType.IsAC() and is set only in CorrectionTypeChanged. It stays
        /// false for new corrections whose type the constructor doesn't select.
        /// </summary>
        private bool _IsShowFrequency;
        private ObservableCollection<Unit> _FrequencyUnitList;

        #region Public Properties

        public IDelegateCommand OKCommand { get; private set; }

        public CorrectionType SelectedCorrectionType
        {
            get { return _SelectedCorrectionType; }
            set
            {
                // CorrectionTypeChanged runs only when SetPropertyValue returns true. Its rebuild
                // replaces the current instance, so a type change discards any values already
                // entered.
                if (SetPropertyValue(ref this._SelectedCorrectionType, value, () => this.SelectedCorrectionType))
                    CorrectionTypeChanged();
            }
        }

        public List<CorrectionType> CorrectionTypeList
        {
            get { return _CorrectionTypeList; }
            set { SetPropertyValue(ref this._CorrectionTypeList, value, () => this.CorrectionTypeList); }
        }

        public List<Unit> UnitList
        {
            get { return _UnitList; }
            set { SetPropertyValue(ref this._UnitList, value, () => this.UnitList); }
        }

        public CorrectionBase CorrectionInstance
        {
            get { return _CorrectionInstance; }
            // Private: only the constructor and CorrectionTypeChanged swap the instance. Callers
            // edit its members instead.
            private set { SetPropertyValue(ref this._CorrectionInstance, value, () => this.CorrectionInstance); }
        }

        public ObservableCollection<Unit> ElectricSignalList
        {
            get { return _ElectricSignalList; }
            set { SetPropertyValue(ref this._ElectricSignalList, value, "ElectricSignalList"); }
        }

        public bool CanSave
        {
            // False while there is no instance; otherwise the answer comes entirely from
            // CorrectionBase.IsValid.
            get { return CorrectionInstance != null && CorrectionInstance.IsValid(); }
        }

        public bool IsShowFrequency
        {
            get { return _IsShowFrequency; }
            set { SetPropertyValue(ref this._IsShowFrequency, value, () => this.IsShowFrequency); }
        }

        public ObservableCollection<Unit> FrequencyUnitList
        {
            get { return _FrequencyUnitList; }
            set { SetPropertyValue(ref this._FrequencyUnitList, value, () => this.FrequencyUnitList); }
        }

        #endregion

        #region Constructors

        public NewCorrectionViewModel(CorrectionBase correction,int typeID = 0)
        {
            // The OK command's can-execute check reads CanSave, so OK is unavailable while
            // CorrectionInstance is null or invalid.
            OKCommand = new DelegateCommand(OK, () => CanSave);
           
            CorrectionType ctype = CorrectionType.Parse(typeID);

            // A typeID that parses to a known type pins the list to that single type. The default
            // 0, or any ID that parses to Unknow, offers every type.
            CorrectionTypeList = ctype != CorrectionType.Unknow ? new List<CorrectionType>() { ctype } : CorrectionType.GetAllTypes();

            // The same fixed list serves every type. Only AC instances built by
            // CorrectionTypeChanged carry a frequency range.
            FrequencyUnitList = new ObservableCollection<Unit>() { FrequencyUnit.Hz, FrequencyUnit.kHz, FrequencyUnit.MHz };

            if (correction == null)
            {
                // A new temperature correction sets SelectedCorrectionType, and that re-runs
                // CorrectionTypeChanged, which builds a fresh instance. A new AC correction does
                // the same. The other new types leave SelectedCorrectionType unset, so the
                // frequency flag stays false until the user picks a type.
                if (ctype == CorrectionType.Unknow || ctype == CorrectionType.Temperature)
                {
                    CorrectionInstance = new CorrectionBase
                    {
                        Type = CorrectionType.Temperature,
                        CorrectionID = Cal2Guid.NewGuid(),
                        Range = new TemperatureRange(0, 0, TemperatureUnit.C),
                        CorrectionValue = new Temperature(0,TemperatureUnit.C)
                    };
                    SelectedCorrectionType = CorrectionType.Temperature;
                    UnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
                }
                else if (ctype == CorrectionType.Current)
                {
                    CorrectionInstance = new CorrectionBase
                    {
                        Type = CorrectionType.Current,
                        CorrectionID = Cal2Guid.NewGuid(),
                        Range = new CurrentRange(0, 0, CurrentUnit.mA),
                        CorrectionValue = new Current(0, CurrentUnit.mA)
                    };
                    UnitList = new List<Unit>()
                    {
                        CurrentUnit.uA,
                        CurrentUnit.mA,
                        CurrentUnit.A
                    };
                }
                else if (ctype == CorrectionType.Voltage)
                {
                    CorrectionInstance = new CorrectionBase
                    {
                        Type = CorrectionType.Voltage,
                        CorrectionID = Cal2Guid.NewGuid(),
                        Range = new VoltageRange(0, 0, VoltageUnit.V),
                        CorrectionValue = new Voltage(0, VoltageUnit.V)
                    };
                    UnitList = new List<Unit>()
                    {
                        VoltageUnit.V,
                        VoltageUnit.mV,
                        VoltageUnit.uV
                    };
                }
                else if (ctype == CorrectionType.Resistance)
                {
                    CorrectionInstance = new CorrectionBase
                    {
                        Type = CorrectionType.Resistance,
                        CorrectionID = Cal2Guid.NewGuid(),
                        Range = new ResistanceRange(0, 0, ResistanceUnit.Ohm),
                        CorrectionValue = new Resistance(0, ResistanceUnit.Ohm)
                    };
                    UnitList = new List<Unit>()
                    {
                        ResistanceUnit.Ohm,
                        ResistanceUnit.kOhm,
                        ResistanceUnit.MOhm
                    };
                }
                else if (ctype == CorrectionType.Humidity)
                {
                    // HumidityRange and Humidity are built without a unit, and RH is the only unit
                    // offered.
                    CorrectionInstance = new CorrectionBase
                    {
                        Type = CorrectionType.Humidity,
                        CorrectionID = Cal2Guid.NewGuid(),
                        Range = new HumidityRange(0, 0),
                        CorrectionValue = new Humidity(0)
                    };
                    UnitList = new List<Unit>()
                    {
                        HumidityUnit.RH
                    };
                }
                else if (ctype == CorrectionType.Current_AC || ctype == CorrectionType.Voltage_AC)
                {
                    // Only Type is set here. This placeholder lets the next line pass the guard in
                    // CorrectionTypeChanged, and that call replaces it with a full AC instance:
                    // new ID, zero range, a 60 to 60 Hz frequency range and the matching unit
                    // list.
                    CorrectionInstance = new CorrectionBase { Type = ctype };
                    SelectedCorrectionType = ctype;
                }
            }
            else
            {
                // The order matters. While CorrectionInstance is still null, CorrectionTypeChanged
                // only sets IsShowFrequency and returns. Assigning the instance first would let it
                // replace the passed correction with a zeroed one.
                SelectedCorrectionType = correction.Type;
                CorrectionInstance = correction;
                // The adopted correction keeps its values; only the unit list is derived from its
                // Type.
                InitialUnitList();
            }
        }

        #endregion

        #region Private Methods

        private void OK()
        {
            // Any exception while reading or writing these units, such as one from a null Range,
            // is ignored, and the close request below is still raised.
            try
            {
                // The lower bound's unit becomes the unit of the whole correction. For example, a
                // lower bound in mV sets the upper bound and the correction value to mV as well.
                var unit = CorrectionInstance.Range.Lower.Unit;
                // An empty lower unit leaves the other two units as they are.
                if (!unit.IsEmpty())
                {
                    CorrectionInstance.Range.Upper.Unit = unit;
                    CorrectionInstance.CorrectionValue.Unit = unit;
                }
            }
            catch
            {
            }

            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Each branch builds the instance from scratch, with a new CorrectionID and a zero range
        /// and value in that type's default unit. Nothing from the previous instance carries over.
        /// </summary>
        private void CorrectionTypeChanged()
        {
            // Set before the guard, so the frequency flag follows the selection even when no
            // instance is rebuilt, as on the constructor's edit path.
            IsShowFrequency = SelectedCorrectionType.IsAC();
            // This early return keeps the constructor's edit path from replacing the passed
            // correction. An instance whose Type is null is also left alone.
            if (CorrectionInstance == null || CorrectionInstance.Type == null) return;
            if (SelectedCorrectionType == CorrectionType.Temperature)
            {
                CorrectionInstance = new CorrectionBase
                {
                    Type = CorrectionType.Temperature,
                    CorrectionID = Cal2Guid.NewGuid(),
                    Range = new TemperatureRange(0, 0, TemperatureUnit.C),
                    CorrectionValue = new Temperature(0, TemperatureUnit.C)
                };
                UnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            }
            else if (SelectedCorrectionType == CorrectionType.Current)
            {

                CorrectionInstance = new CorrectionBase
                {
                    Type = CorrectionType.Current,
                    CorrectionID = Cal2Guid.NewGuid(),
                    Range = new CurrentRange(0, 0, CurrentUnit.mA),
                    CorrectionValue = new Current(0, CurrentUnit.mA)
                };
                UnitList = new List<Unit>()
                    {
                        CurrentUnit.uA,
                        CurrentUnit.mA,
                        CurrentUnit.A
                    };
            }
            else if (SelectedCorrectionType == CorrectionType.Current_AC)
            {
                // AC types differ from their DC counterparts only by the added frequency range,
                // fixed here at 60 to 60 Hz.
                CorrectionInstance = new CorrectionBase
                {
                    Type = CorrectionType.Current_AC,
                    CorrectionID = Cal2Guid.NewGuid(),
                    Range = new CurrentRange(0, 0, CurrentUnit.mA),
                    Frequency = new FrequencyRange(60, 60, FrequencyUnit.Hz),
                    CorrectionValue = new Current(0, CurrentUnit.mA)
                };
                UnitList = new List<Unit>()
                    {
                        CurrentUnit.uA,
                        CurrentUnit.mA,
                        CurrentUnit.A
                    };
            }
            else if (SelectedCorrectionType == CorrectionType.Voltage)
            {
                CorrectionInstance = new CorrectionBase
                {
                    Type = CorrectionType.Voltage,
                    CorrectionID = Cal2Guid.NewGuid(),
                    Range = new VoltageRange(0, 0, VoltageUnit.V),
                    CorrectionValue = new Voltage(0, VoltageUnit.V)
                };
                UnitList = new List<Unit>()
                    {
                        VoltageUnit.V,
                        VoltageUnit.mV,
                        VoltageUnit.uV
                    };
            }
            else if (SelectedCorrectionType == CorrectionType.Voltage_AC)
            {
                CorrectionInstance = new CorrectionBase
                {
                    Type = CorrectionType.Voltage_AC,
                    CorrectionID = Cal2Guid.NewGuid(),
                    Range = new VoltageRange(0, 0, VoltageUnit.V),
                    Frequency = new FrequencyRange(60, 60, FrequencyUnit.Hz),
                    CorrectionValue = new Voltage(0, VoltageUnit.V)
                };
                UnitList = new List<Unit>()
                    {
                        VoltageUnit.V,
                        VoltageUnit.mV,
                        VoltageUnit.uV
                    };
            }
            else if (SelectedCorrectionType == CorrectionType.Resistance)
            {
                CorrectionInstance = new CorrectionBase
                {
                    Type = CorrectionType.Resistance,
                    CorrectionID = Cal2Guid.NewGuid(),
                    Range = new ResistanceRange(0, 0, ResistanceUnit.Ohm),
                    CorrectionValue = new Resistance(0, ResistanceUnit.Ohm)
                };
                UnitList = new List<Unit>()
                        {
                            ResistanceUnit.Ohm,
                            ResistanceUnit.kOhm,
                            ResistanceUnit.MOhm
                        };
            }
            else if (SelectedCorrectionType == CorrectionType.Humidity)
            {
                CorrectionInstance = new CorrectionBase
                {
                    Type = CorrectionType.Humidity,
                    CorrectionID = Cal2Guid.NewGuid(),
                    Range = new HumidityRange(0, 0),
                    CorrectionValue = new Humidity(0)
                };
                UnitList = new List<Unit>() { HumidityUnit.RH };
            }
            // Keeps the lower unit within the offered list: when it is missing, the first entry of
            // UnitList is used, and FirstOrDefault gives null for an empty list. A type that
            // matches no branch keeps the previous instance and UnitList.
            if (!UnitList.Contains(CorrectionInstance.Range.Lower.Unit))
                CorrectionInstance.Range.Lower.Unit = UnitList.FirstOrDefault();
        }

        /// <summary>
        /// Used on the edit path: picks the unit list from the instance's Type without touching the
        /// instance. AC types share the lists of their DC counterparts. A type matching no branch
        /// leaves UnitList as it was, which is null during construction.
        /// </summary>
        private void InitialUnitList()
        {
            if (CorrectionInstance.Type == CorrectionType.Temperature)
            {
                UnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            }
            else if (CorrectionInstance.Type == CorrectionType.Current || CorrectionInstance.Type == CorrectionType.Current_AC)
            {
                UnitList = new List<Unit>()
                    {
                        CurrentUnit.uA,
                        CurrentUnit.mA,
                        CurrentUnit.A
                    };
            }
            else if (CorrectionInstance.Type == CorrectionType.Voltage || CorrectionInstance.Type == CorrectionType.Voltage_AC)
            {
                UnitList = new List<Unit>()
                    {
                        VoltageUnit.V,
                        VoltageUnit.mV,
                        VoltageUnit.uV
                    };
            }
            else if (CorrectionInstance.Type == CorrectionType.Resistance)
            {
                UnitList = new List<Unit>()
                        {
                            ResistanceUnit.Ohm,
                            ResistanceUnit.kOhm,
                            ResistanceUnit.MOhm
                        };
            }
            else if (CorrectionInstance.Type == CorrectionType.Humidity)
            {
                UnitList = new List<Unit>() { HumidityUnit.RH };
            }
        }
       
        void NewTempreratureUUTToleranceViewModel_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            
        }
        #endregion

    }
}
