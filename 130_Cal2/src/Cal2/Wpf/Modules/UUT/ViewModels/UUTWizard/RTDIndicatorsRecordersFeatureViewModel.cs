/*
 * Backs the RTD indicator and recorder feature page of the UUT wizard. InitView loads the RTD
 * signal types and temperature units and gives a new UUT the first entry of each. IsValid checks
 * the upper bound, the lower bound and the tolerance in that order, raising one waiting flag per
 * field, and on success writes the input range text onto the UUT.
 */
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    class RTDIndicatorsRecordersFeatureViewModel : FeatureInfoPageViewModel
    {
        public RTDIndicatorsRecordersFeatureViewModel(DomainModel.UUT uut)
            : base(uut)
        {
            // All three fields start flagged as waiting, so the page marks them until IsValid
            // clears each one.
            IsWaitingForDataURV = IsWaitingForDataAccuracy = IsWaitingForDataLRV = true;
            _UUTTypeID = 200100;
        }

        private List<RTDSignalType> _RTDSignalTypeList;
        public List<RTDSignalType> RTDSignalTypeList
        {
            get { return _RTDSignalTypeList; }
            set { SetPropertyValue(ref _RTDSignalTypeList, value, "RTDSignalTypeList"); }
        }

        private List<Unit> _TempList;
        public List<Unit> TempList
        {
            get { return _TempList; }
            set { SetPropertyValue(ref _TempList, value, "TempList"); }
        }

        private bool _IsWaitingForDataLRV;
        public bool IsWaitingForDataLRV
        {
            get { return _IsWaitingForDataLRV; }
            set { SetPropertyValue(ref _IsWaitingForDataLRV, value, "IsWaitingForDataLRV"); }
        }
        private bool _IsWaitingForDataURV;
        public bool IsWaitingForDataURV
        {
            get { return _IsWaitingForDataURV; }
            set { SetPropertyValue(ref _IsWaitingForDataURV, value, "IsWaitingForDataURV"); }
        }
        private bool _IsWaitingForDataAccuracy;
        public bool IsWaitingForDataAccuracy
        {
            get { return _IsWaitingForDataAccuracy; }
            set { SetPropertyValue(ref _IsWaitingForDataAccuracy, value, "IsWaitingForDataAccuracy"); }
        }

        protected override void InitView()
        {
            base.InitView();
            RTDSignalTypeList = Cal2.DomainModel.RTDSignalType.GetRTDSignals();
            TempList = Unit.GetTemperatureUnits();
            // Existing UUTs keep their stored unit and signal type; empty lists leave a new UUT's
            // values untouched.
            if (UUT.IsNew)
            {
                if (TempList != null && TempList.Count > 0)
                    UUT.InputSignalUnit = TempList[0].Name;
                if (RTDSignalTypeList != null && RTDSignalTypeList.Count > 0)
                {
                    UUT.InputRTDSignalObject = RTDSignalTypeList[0];
                }
            }
        }
        /// <summary>
        /// The first failing check returns at once, so flags for later fields keep their earlier
        /// values.
        /// </summary>
        internal override bool IsValid()
        {
            if (!UUT.InputSignalURV.HasValue)
            {
                IsWaitingForDataURV = true;
                return false;
            }
            else
                IsWaitingForDataURV = false;
            // LRV must be strictly below URV: 100 and 100 fail and set the LRV flag.
            if (!UUT.InputSignalLRV.HasValue || UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
            {
                IsWaitingForDataLRV = true;
                return false;
            }
            else
                IsWaitingForDataLRV = false;
            // A tolerance of zero or less counts as missing.
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
            {
                IsWaitingForDataAccuracy = true;
                return false;
            }
            else
                IsWaitingForDataAccuracy = false;

            // Both bounds are known by now; the text, e.g. "(0~100)" followed by the unit name, is
            // rebuilt only when the unit is not empty.
            if (UUT.InputSignalLRV.HasValue && UUT.InputSignalURV.HasValue && !string.IsNullOrEmpty(UUT.InputSignalUnit))
            {
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }
            return true;
        }
    }
}
