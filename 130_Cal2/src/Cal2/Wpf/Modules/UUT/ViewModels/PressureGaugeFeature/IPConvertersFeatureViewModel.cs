/*
 * Edit-panel view model for a converter whose electric input is chosen from ElectricSignalUnit
 * entries and whose output is a pressure. The constructor fills empty unit names (mA for input,
 * KPa for output) and selects the matching input unit, whose setter mirrors the name onto the UUT.
 * Resolution is derived from the output signal span, and IsValidData refreshes the output range
 * text. IsNeedUpdateCalibrationProfile compares the loaded profile's pressure range text and
 * electric range with the UUT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;


namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    [DUTFeatureViewModelAttribute("1001100")]//I/P转换器
    public class IPConvertersFeatureViewModel : PressureGaugeFeatureViewModelData
    {

        #region 属性

        private List<ElectricSignalUnit> _InputSignalUnitList;
        /// <summary>
        /// 输入信号单位选择
        /// </summary>
        public List<ElectricSignalUnit> InputSignalUnitList
        {
            get { return _InputSignalUnitList; }
            set { SetPropertyValue(ref _InputSignalUnitList, value, "InputSignalUnitList"); }
        }

        private ElectricSignalUnit _InputSignalUnitSelectedItem;
        /// <summary>
        /// 输入信号单位选择
        /// </summary>
        public ElectricSignalUnit InputSignalUnitSelectedItem
        {
            get { return _InputSignalUnitSelectedItem; }
            set
            {
                // Setting the item also writes its name, or an empty string for null, into
                // UUT.InputSignalUnitString, keeping the record in step with the selection.
                SetPropertyValue(ref _InputSignalUnitSelectedItem, value, "InputSignalUnitSelectedItem");
                this.UUT.InputSignalUnitString = value != null ? value.Name : string.Empty;
            }
        }

        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }

        #endregion

        #region 构造函数

        public IPConvertersFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            this.AccuracyGradeCN = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList;

            InputSignalUnitList = ElectricSignalUnit.GetUnits();


            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            // Empty unit names get their defaults before the lookup below, so a blank input unit
            // is looked up as mA.
            if (string.IsNullOrEmpty(uut.OutputSignalUnit))
                uut.OutputSignalUnit = "KPa";
            if (string.IsNullOrEmpty(uut.InputSignalUnit))
                uut.InputSignalUnit = "mA";

            // A stored name with no matching entry falls back to the first list item, which the
            // setter then writes into UUT.InputSignalUnitString.
            var unit = InputSignalUnitList.Where(t => t.Name == uut.InputSignalUnit).FirstOrDefault();
            if (unit == null)
            {
                InputSignalUnitSelectedItem = InputSignalUnitList.FirstOrDefault();
            }
            else
            {
                InputSignalUnitSelectedItem=unit;
            }
        }
        #endregion

        public override bool IsValidData()
        {
            bool bRet = base.IsValidData();
            // Validity comes from the base alone. The output text (LRV~URV)unit is written
            // whenever both bounds and a unit exist; for example 20, 100 and KPa give
            // "(20~100)KPa".
            if (this.UUT.OutputSignalLRV.HasValue && this.UUT.OutputSignalURV.HasValue && !String.IsNullOrEmpty(this.UUT.OutputSignalUnit))
            {
                this.UUT.OutputSignalString = string.Format("({0}~{1}){2}", this.UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, this.UUT.OutputSignalUnit);
            }
            return bRet;
        }

        public override void GetUUTResulation()
        {
            if (this.UUT.IsValidOutputSignal())
            {
                // The larger absolute output bound is passed to GetDigits with 5 as the second
                // argument, and the digit count d becomes a resolution of 1/10^d; for example d =
                // 2 gives 0.01. A null or NaN result falls back to the first ResolutionList entry.
                int digits = DataLengthRound.GetDigits(Math.Abs(this.UUT.OutputSignalLRV.Value) < Math.Abs(UUT.OutputSignalURV.Value) ? Math.Abs(UUT.OutputSignalURV.Value) : Math.Abs(this.UUT.OutputSignalLRV.Value), 5);
                UUT.UUTResolution = 1 / Math.Pow(10, digits);

                if (!this.UUT.UUTResolution.HasValue || double.IsNaN(this.UUT.UUTResolution.Value))
                    UUT.UUTResolution = ResolutionList.FirstOrDefault();
            }

        }

        /// <summary>
        /// 判断是否需要更新校准程序
        /// </summary>
        /// <returns></returns>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            bool bRet = false;
            // A missing profile, or one without a range, does not trigger an update from this
            // check. Otherwise the profile range is rebuilt as (Down~Up)unit text and must equal
            // UUT.RangeString exactly; for example 0, 100 and kPa must match "(0~100)kPa".
            var profile = DUTWindowVM.UUTProfile as PressureCalibrationProfile;
            if (profile != null && profile.Range != null)
            {
                var range = profile.Range;

                if (range != null)
                {
                    if (string.Format("({0}~{1}){2}", range.Down.P, range.Up.P, range.Up.SUnit) != this.UUT.RangeString)
                    {
                        bRet = true;
                    }
                }
            }
            if (bRet == false)
            {
                // Checked only when the range text matched: any difference between the electric
                // range's LRV, URV or unit and the UUT input signal also flags an update.
                var profile2 = DUTWindowVM.UUTProfile as IPConvertersCalibrationProfile;
                if (profile2 != null && profile2.ElectricRange != null)
                {
                    if(profile2.ElectricRange.URV!=this.UUT.InputSignalURV||profile2.ElectricRange.Unit!=this.UUT.InputSignalUnit||profile2.ElectricRange.LRV!=this.UUT.InputSignalLRV)
                        bRet = true;
                }
            }

            return bRet;
        }
    }
}
