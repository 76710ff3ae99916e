/*
 * Provides the edit view model for loop indicators. It adds transfer-function, output signal type
 * and output unit lists to the loop-instrument base. The constructor chooses a default transfer
 * function for new UUTs. It then always runs SetOutputSignalUnits, which rebuilds the unit list
 * for the current output signal type and re-selects the UUT's output unit within it.
 * UpdateOutputSignalInfo repeats that step when the type changes. Profile refresh compares the
 * current profile with the input range taken from a gauge-info object built from the UUT.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// 回路指示器
    /// </summary>
    [DUTFeatureViewModel("330010")]
    public class LoopIndicatorsFeatureViewModel : LoopInstrumentsFeatureViewModel
    {
        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList");
            }
        }

        private List<SignalType> _OutputSignalTypeList;

        /// <summary>
        /// 型号列表
        /// </summary>
        public List<SignalType> OutputSignalTypeList
        {
            get { return _OutputSignalTypeList; }
            set { SetPropertyValue(ref _OutputSignalTypeList, value, () => OutputSignalTypeList); }
        }

        /// <summary>
        /// 输出单位列表
        /// </summary>
        private ObservableCollection<Unit> _OutputSignalUnits;

        public ObservableCollection<Unit> OutputSignalUnits
        {
            get { return _OutputSignalUnits; }
            set { SetPropertyValue(ref _OutputSignalUnits, value, () =>  OutputSignalUnits); }
        }

        public LoopIndicatorsFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // The same list supplies the default transfer function chosen below.
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            OutputSignalTypeList = SignalType.GetLoopIndicatorSignalTypes();
            // Existing UUTs keep their stored transfer function untouched.
            if (UUT.IsNew)
            {
                // A new UUT not being scan-edited always gets the first transfer function,
                // overwriting any value already present.
                if (!UUT.IsScanEdit)
                {
                    UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
                else
                {
                    // During scan edit a scanned transfer function is kept, and only Unknow is
                    // replaced with the first item.
                    if(UUT.TransferFunctionObject == TransferFunction.Unknow)
                        UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
            }

            // Runs for new and existing UUTs alike, so OutputSignalUnits is always filled and the
            // stored output unit is matched to one of its items.
            SetOutputSignalUnits(UUT.LoopIndicatorOutputSignalType);
        }

        public override void GetInputLoopTypeList()
        {
            InputLoopTypeList = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            LOOPIndicatorsCalibrationProfile profile = DUTWindowVM.UUTProfile as LOOPIndicatorsCalibrationProfile;
            LOOPIndicatorsGaugeInfo gaugeInfo = new LOOPIndicatorsGaugeInfo(UUT);

            // True only when a loop indicator profile exists and its up value, down value or unit
            // differs from the UUT's current input range; this lets OnRangeTextChanged rebuild the
            // profile.
            if (profile != null && (profile.UpValue != gaugeInfo.InputUpValue || profile.DownValue != gaugeInfo.InputDownValue || profile.ValueUnit != gaugeInfo.InputUnitStr))
            {
                return true;
            }
            return false;
        }

        public override bool IsValidData()
        {
            // Needs a valid input range and a tolerance span; only then is the input display
            // string rebuilt, e.g. "(0~100)kPa".
            bool validate = UUT.Pro_IsValialInputRange();
            validate = validate && UUT.ToleranceSpan.HasValue;

            if (validate)
            {

                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);

            }

            return validate;
        }

        /// <summary>
        /// Re-reads the signal type from the UUT, for use after the output signal type has changed.
        /// </summary>
        public void UpdateOutputSignalInfo()
        {
            SetOutputSignalUnits(UUT.LoopIndicatorOutputSignalType);
        }

        /// <summary>
        /// Replaces the unit list to match signalType, then points the UUT's output unit at an item
        /// of that new list.
        /// </summary>
        public void SetOutputSignalUnits(SignalType signalType)
        {
            if (signalType == SignalType.Temperature)
            {
                OutputSignalUnits = new ObservableCollection<Unit>(TemperatureUnitCollection.Units.SystemUnitsArray);
            }
            else if (signalType == SignalType.Pressure)
            {
                OutputSignalUnits = new ObservableCollection<Unit>(PressureUnitCollection.Units.SystemUnitsArray);
            }
            else
            {
                // Any type other than temperature or pressure gets this fixed set of current,
                // resistance and voltage units.
                OutputSignalUnits = new ObservableCollection<Unit>() { CurrentUnit.mA, CurrentUnit.uA, CurrentUnit.A, ResistanceUnit.Ohm, ResistanceUnit.kOhm, ResistanceUnit.GOhm, VoltageUnit.V, VoltageUnit.mV, VoltageUnit.uV };

            }
            // A unit is kept when one with the same Value exists in the new list, and the list's
            // own instance is assigned; e.g. moving from Pressure with kPa to Temperature finds no
            // match and falls through to TemperatureUnit.C.
            if (OutputSignalUnits.Any(t => t.Value == UUT.LoopIndicatorOutputSignalUnit.Value))
            {
                UUT.LoopIndicatorOutputSignalUnit = OutputSignalUnits.FirstOrDefault(t => t.Value == UUT.LoopIndicatorOutputSignalUnit.Value);
            }
            else if (signalType == SignalType.Temperature)
            {
                UUT.LoopIndicatorOutputSignalUnit = OutputSignalUnits.FirstOrDefault(t => t.Value == TemperatureUnit.C.Value);
            }
            else if (signalType == SignalType.Pressure)
            {
                UUT.LoopIndicatorOutputSignalUnit = OutputSignalUnits.FirstOrDefault(t => t.Value == PressureUnit.kPa.Value);
            }
            else
            {
                UUT.LoopIndicatorOutputSignalUnit = OutputSignalUnits.FirstOrDefault(t => t.Value == CurrentUnit.mA.Value);
            }
        }
    }
}
