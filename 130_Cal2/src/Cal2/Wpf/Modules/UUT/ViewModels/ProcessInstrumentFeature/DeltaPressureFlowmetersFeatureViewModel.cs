using System;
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
    /// The registration key contains a leading space, the same as the other flowmeter screens
    /// except the totalizer one.
    /// </summary>
    [DUTFeatureViewModel(" 320010")]
    public class DeltaPressureFlowmetersFeatureViewModel : FlowMetersFeatureViewModel
    {
        private Visibility _IsOutputSignalVisibility;
        private List<TransferFunction> _TransferFunctionList;
         
        /// <summary>
        /// 是否显示输出项
        /// </summary>
        public Visibility IsOutputSignalVisibility
        {
            get { return _IsOutputSignalVisibility; }
            set { SetPropertyValue(ref _IsOutputSignalVisibility, value, () => IsOutputSignalVisibility); }
        }
        /// <summary>
        /// 迁移函数
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList); }
        }
        public List<Cal2.MetrologyBase.Unit> InputList { get; set; }
        public List<Cal2.DomainModel.ElectricSignalUnit> OutputList { get; set; }

        /// <summary>
        /// Edit screen for differential-pressure flowmeters.
        /// </summary>
        public DeltaPressureFlowmetersFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration) : base(dutWindowVM, uut, configuration)
        {
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            ResolutionList = new List<double>() {1, 0.1, 0.01, 0.001};
            InputList = DomainModel.FlowMeterSignalType.GetFlowDeltaPressureInputSignalList();
            OutputList = DomainModel.FlowMeterSignalType.GetFlowElectricSignalList();
            // HART is removed from the output choices, so a new device never defaults to it.
            if (OutputList.Contains(ElectricSignalUnit.HART))
            {
                OutputList.Remove(ElectricSignalUnit.HART);
            }
            InputPropertyShowName = "Name";
            OutputPropertyShowName = "Name";
            if (uut.IsNew)
            {
                if (InputList != null && InputList.Count > 0)
                {
                    // New devices default to the first input and output entries. If a list is
                    // empty, the field is left unset.
                    UUT.InputSignalUnitObject = InputList[0];
                }
                if (OutputList != null && OutputList.Count > 0)
                {
                    UUT.Pro_OutputEleSignalObject = OutputList[0];
                }
                if (!UUT.IsScanEdit)
                {
                    UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
                else
                {
                    if (UUT.TransferFunctionObject == TransferFunction.Unknow )
                        UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
            }
            else
            {
                if(uut.InputSignalUnitObject !=null)
                    UUT.InputSignalUnitObject = InputList.FirstOrDefault(T=>T!=null&&T.NewUnitID == uut.InputSignalUnitObject.NewUnitID);
                if (uut.Pro_OutputEleSignalObject!=null)
                    UUT.Pro_OutputEleSignalObject = OutputList.FirstOrDefault(T => T.ADT31XItemAppNumber_Flow== this.UUT.Pro_OutputEleSignalObject.ADT31XItemAppNumber_Flow);
                // This assumes the stored transfer function is not null. If no list item has its
                // ID, the transfer function becomes null.
                UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault(t => t.ID == uut.TransferFunctionObject.ID);
            }
        }

        public void UUTSubTypeSelectionChanged()
        {
            // Nothing is done until an output signal is chosen.
            if (UUT == null || UUT.Pro_OutputEleSignalObject == null) return;
          
            if (UUT.Pro_OutputEleSignalObject == ElectricSignalUnit.HART)
            {
                IsOutputSignalVisibility = Visibility.Collapsed;
                // This renames the shared HART item itself, so every user of
                // ElectricSignalUnit.HART sees the name "mA".
                UUT.Pro_OutputEleSignalObject.Name = "mA";
            }
            else
            {
                IsOutputSignalVisibility = Visibility.Visible;
            }
        }

        

        public override bool IsNeedUpdateCalibrationProfile()
        {
            var profile = DUTWindowVM.UUTProfile as FLOWDeltaPressureFlowmetersCalibrationProfile;
            var p_gaugeInfo = new FLOWDeltaPressureFlowmetersGaugeInfo(UUT);
            if (profile != null)
            {
                // Only the input range and input unit are compared, so a change to the output
                // range alone does not call for a profile update.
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
            // The checks stop at the first failure, because each step is joined with &&.
            bool isValid = UUT.Pro_IsValialOutPutRange();
            isValid = isValid && UUT.IsValialRange();
            isValid = isValid && UUT.ToleranceSpan.HasValue;

            if (isValid)
            {
                // The range text is built only after validation, so the .Value reads do not throw.
                // Example: 0, 100 and "kPa" give "(0~100)kPa".
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
                UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }
            return isValid;
        }
    }
}
