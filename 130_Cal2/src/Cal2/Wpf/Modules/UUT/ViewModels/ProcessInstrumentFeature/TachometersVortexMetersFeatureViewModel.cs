using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.UUTFileInfo;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.MetrologyBase;
using Cal2.Metro;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    /// <summary>
    /// Edit screen for turbine and vortex meters. Flow units are the inputs and electric signals
    /// are the outputs.
    /// </summary>
    [DUTFeatureViewModel(" 320040")]
    public class TachometersVortexMetersFeatureViewModel : FlowMetersFeatureViewModel
    {

        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList); }
        }
        public List<Selbera.Domain.Unit> InputList { get; set; }
        public List<Cal2.DomainModel.ElectricSignalUnit> OutputList { get; set; }
        public List<double> InputResolutionList { get; set; }

        public TachometersVortexMetersFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            InputList = DomainModel.FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
            OutputList = DomainModel.ElectricSignalUnit.GetTachometersFlowmetersSignalType();
            // These are decimal-place choices. The default 0 goes into Resolution, while
            // validation checks UUTResolution.
            InputResolutionList = new List<double>() { 0, 1, 2, 3 };
            if (uut.IsNew)
            {

                if (InputList != null && InputList.Count > 0)
                {
                    uut.InputFlowSignalObject = InputList[0];
                }
                if (OutputList != null && OutputList.Count > 0)
                {
                    uut.Pro_OutputEleSignalObject = OutputList[0];
                }
                if (InputResolutionList != null && InputResolutionList.Count > 0)
                {
                    uut.Resolution = InputResolutionList[0];
                }
                if (!UUT.IsScanEdit)
                {
                    UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
                else
                {
                    if (UUT.TransferFunctionObject == TransferFunction.Unknow)
                        UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
            }
           
        }



        public override bool IsNeedUpdateCalibrationProfile()
        {
            var profile = DUTWindowVM.UUTProfile as FLOWTachometersVortexMetersCalibrationProfile;
            var p_gaugeInfo = new FLOWTachometersVortexMetersGaugeInfo(UUT);
            if (profile != null)
            {
                // Only the input side is compared with the profile. Output changes never cause a
                // profile update.
                if (profile.UpValue != p_gaugeInfo.InputUpValue || profile.DownValue != p_gaugeInfo.InputDownValue  || profile.ValueUnit != p_gaugeInfo.InputUnitStr)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 验证数据
        /// </summary>
        public override bool IsValidData()
        {
            bool isValid = UUT.Pro_IsValialInputRange();
            isValid = isValid && UUT.Pro_IsValialOutPutRange();
            isValid = isValid && UUT.ToleranceSpan.HasValue;
            // Validation requires UUTResolution, but new devices get defaults only in Resolution.
            isValid = isValid && UUT.UUTResolution.HasValue;

            if (isValid)
            {
                // Example: 0, 50 and "m³/h" give "(0~50)m³/h".
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
                UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }
            return isValid;
        }
    }
}
