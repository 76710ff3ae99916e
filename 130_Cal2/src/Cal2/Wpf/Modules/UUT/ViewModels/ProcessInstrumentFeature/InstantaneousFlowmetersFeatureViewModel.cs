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
    [DUTFeatureViewModel(" 320020")]
    public class InstantaneousFlowmetersFeatureViewModel : FlowMetersFeatureViewModel
    {

        private List<TransferFunction> _TransferFunctionList;
         
       

        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList); }
        }

        /// <summary>
        /// Edit screen for instantaneous flowmeters. Electric signals are the inputs and flow units
        /// are the outputs.
        /// </summary>
        public InstantaneousFlowmetersFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration) : base(dutWindowVM, uut, configuration)
        {
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            // Input items are shown by DisplayName, while output items keep the base default
            // "Name".
            InputPropertyShowName = "DisplayName";
            InputList = DomainModel.ElectricSignalUnit.GetInstantaneousPressureFlowmetersSignalType();
            OutputList = DomainModel.FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
            if (uut.IsNew)
            {
                if (InputList != null && InputList.Count > 0)
                {
                    uut.Pro_InputEleSignalObject = InputList[0];
                }
                if (OutputList != null && OutputList.Count > 0)
                {
                    uut.OutputFlowSignalObject = OutputList[0];
                }
                // ResolutionList comes from the base class. It is set to a default only when the
                // list has items.
                if (ResolutionList != null && ResolutionList.Count > 0)
                {
                    uut.UUTResolution = ResolutionList[0];

                }
                // A scan keeps its transfer function unless it is Unknow. Stored devices keep
                // every value, because nothing here remaps them.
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

        private bool InputSignalValueLimit(double v)
        {
            // The range 0 to 22 includes both ends.
            return v >= 0 && v <= 22;
        }


       

        public List<Cal2.DomainModel.ElectricSignalUnit> InputList{ get; set; }
        public List<Selbera.Domain.Unit> OutputList { get; set; }

       

        public override bool IsNeedUpdateCalibrationProfile()
        {
            var profile = DUTWindowVM.UUTProfile as FLOWInstantaneousFlowmetersCalibrationProfile;
            var p_gaugeInfo = new FLOWInstantaneousFlowmetersGaugeInfo(UUT);
            if (profile != null)
            {
                if (profile.UpValue != p_gaugeInfo.InputUpValue || profile.DownValue != p_gaugeInfo.InputDownValue || profile.ValueUnit != p_gaugeInfo.InputUnitStr)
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
            // The range text is written only when every check passes, so the .Value reads are safe
            // from throwing.
            bool isValid = UUT.Pro_IsValialInputRange();
            isValid = isValid && UUT.Pro_IsValialOutPutRange();
            isValid = isValid && UUT.ToleranceSpan.HasValue;
            isValid = isValid && UUT.UUTResolution.HasValue;

            if (isValid)
            {
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
                UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }
            return isValid;
        }
    }
}
