/*
 * Provides the edit view model for sensors and transmitters. It fills both the input and the
 * converter output signal lists, and it owns the transfer-function list. The constructor defaults
 * an Unknow transfer function on a new UUT. On an existing UUT it swaps the stored transfer
 * function for the list item with the same ID. Validation needs both the input and output ranges
 * and a tolerance span. Profile refresh compares the profile against the input range given by a
 * gauge-info object.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// 变送器传感器
    /// </summary>
    [DUTFeatureViewModel(" 330030")]
    public class SensorsTransmittersFeatureViewModel : LoopInstrumentsFeatureViewModel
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

        /// <summary>
        /// Initialized before the base constructor runs, and starts as Linear regardless of the
        /// UUT.
        /// </summary>
        private TransferFunction _TransferFunctionSeletedItem = TransferFunction.Linear;

        public TransferFunction TransferFunctionSeletedItem
        {
            get
            {
                return _TransferFunctionSeletedItem;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionSeletedItem, value, "TransferFunctionSeletedItem");
            }
        }

        public SensorsTransmittersFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Built in the constructor body, after the base constructor has already set the signal
            // objects.
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            if (uut.IsNew)
            {
                // Only Unknow is replaced, so a new UUT that already carries a transfer function
                // keeps it.
                if (UUT.TransferFunctionObject == TransferFunction.Unknow) UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
            }
            else
            {
                TransferFunction func = uut.TransferFunctionObject;
                // Swaps in the list's own instance with the same ID; if no item matches, the
                // transfer function becomes null.
                UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault(t => t.ID == uut.TransferFunctionObject.ID);
            }
        }

        public override void GetInputLoopTypeList()
        {
            InputLoopTypeList = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
        }

        /// <summary>
        /// Output uses the converter signal types, unlike indicators, which have no output loop
        /// list.
        /// </summary>
        public override void GetOutputLoopTypeList()
        {
            OutputLoopTypeList = ElectricSignalUnit.GetLoopConvertorSignalType();
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            // True only when a sensors/transmitters profile exists and its up value, down value or
            // unit differs from the input range given by the gauge info; otherwise false.
            LOOPSensorsTransmittersCalibrationProfile profile = DUTWindowVM.UUTProfile as LOOPSensorsTransmittersCalibrationProfile;
            LOOPSensorsTransmittersGaugeInfo gaugeInfo = new LOOPSensorsTransmittersGaugeInfo(UUT);

            if (profile != null && (profile.UpValue != gaugeInfo.InputUpValue || profile.DownValue != gaugeInfo.InputDownValue || profile.ValueUnit != gaugeInfo.InputUnitStr))
            {
                return true;
            }
            return false;
        }

        public override bool IsValidData()
        {
            // Each check runs only if the previous one passed; only the input display string is
            // rebuilt, e.g. "(4~20)mA".
            bool validate = UUT.Pro_IsValialInputRange();
            validate = validate && UUT.Pro_IsValialOutPutRange();
            validate = validate && UUT.ToleranceSpan.HasValue;

            if (validate)
            {

                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);

            }

            return validate;
        }

    }
}
