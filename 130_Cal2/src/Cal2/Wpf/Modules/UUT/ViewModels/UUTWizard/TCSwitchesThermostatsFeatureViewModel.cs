/*
 * Backs the wizard page for TC switches and thermostats, which holds a TC signal type, an input
 * range with its temperature unit, and a tolerance on the shared UUT. InitView loads the TC signal
 * and temperature unit lists. For a new UUT only, it preselects the first entry of each non-empty
 * list. IsValid checks the upper bound, then the lower bound, then the tolerance, and returns
 * false at the first failure. When all pass, it stores the input range string on the UUT.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT.Constants;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    /// <summary>
    /// TC开关及限温仪ViewModel
    /// </summary>
    internal class TCSwitchesThermostatsFeatureViewModel : FeatureInfoPageViewModel
    {
        /// <summary>
        /// TC类型列表
        /// </summary>
        private List<TCSignalType> _TCSignalTypeList;

        /// <summary>
        /// 温度单位列表
        /// </summary>
        private List<Unit> _TempList;

        /// <summary>
        /// 控制输入范围下限版面上对提示文字的显示
        /// </summary>
        private bool _IsWaitingForDataLRV;

        /// <summary>
        /// 控制输入范围上限版面上对提示文字的显示
        /// </summary>
        private bool _IsWaitingForDataURV;

        /// <summary>
        /// 控制精度版面上对提示文字的显示
        /// </summary>
        private bool _IsWaitingForDataAccuracy;

        public TCSwitchesThermostatsFeatureViewModel(DomainModel.UUT uut)
            : base(uut)
        {
            // The hint flags start true, so each hint shows until IsValid has reached and passed
            // the matching check.
            IsWaitingForDataLRV = IsWaitingForDataURV = IsWaitingForDataAccuracy = true;
            _UUTTypeID = (int)UUTTypeWithID.TSSwitcheAndThermostat;
        }

        /// <summary>
        /// TC类型列表
        /// </summary>
        public List<TCSignalType> TCSignalTypeList
        {
            get { return _TCSignalTypeList; }
            set { SetPropertyValue(ref _TCSignalTypeList, value, "TCSignalTypeList"); }
        }

        /// <summary>
        /// 温度单位列表
        /// </summary>
        public List<Unit> TempList
        {
            get { return _TempList; }
            set { SetPropertyValue(ref _TempList, value, "TempList"); }
        }

        /// <summary>
        /// 控制输入范围下限版面上对提示文字的显示
        /// </summary>
        public bool IsWaitingForDataLRV
        {
            get { return _IsWaitingForDataLRV; }
            set { SetPropertyValue(ref _IsWaitingForDataLRV, value, "IsWaitingForDataLRV"); }
        }

        /// <summary>
        /// 控制输入范围上限版面上对提示文字的显示
        /// </summary>
        public bool IsWaitingForDataURV
        {
            get { return _IsWaitingForDataURV; }
            set { SetPropertyValue(ref _IsWaitingForDataURV, value, "IsWaitingForDataURV"); }
        }

        /// <summary>
        /// 控制精度版面上对提示文字的显示
        /// </summary>
        public bool IsWaitingForDataAccuracy
        {
            get { return _IsWaitingForDataAccuracy; }
            set { SetPropertyValue(ref _IsWaitingForDataAccuracy, value, "IsWaitingForDataAccuracy"); }
        }

        protected override void InitView()
        {
            base.InitView();

            //初始化TC信号列表
            TCSignalTypeList = TCSignalType.GetTCSignals();

            //初始化温度单位列表
            TempList = Unit.GetTemperatureUnits();

            // Defaults are written straight into the UUT and only for a new one; a null or empty
            // list is skipped rather than indexed.
            if (UUT.IsNew)
            {
                if (TempList != null && TempList.Count > 0)
                {
                    //默认选择第一个测试单位
                    UUT.InputSignalUnit = TempList[0].Name;
                }

                if (TCSignalTypeList != null && TCSignalTypeList.Count > 0)
                {
                    //默认选择第一个TC信号类型
                    UUT.InputTCSignalObject = TCSignalTypeList[0];
                }
            }
        }

        /// <summary>
        /// 判断能否保存
        /// </summary>
        /// <returns></returns>
        internal override bool IsValid()
        {
            //上限
            if (!UUT.InputSignalURV.HasValue)
            {
                IsWaitingForDataURV = true;

                // The early return leaves the lower-bound and accuracy flags unchanged, so they
                // reflect the constructor or the last call that reached them.
                return false;
            }
            else
            {
                IsWaitingForDataURV = false;

                //下限
                if (!UUT.InputSignalLRV.HasValue || UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
                {
                    // Covers both a missing lower bound and one that is not strictly below the
                    // upper; for example, LRV 200 and URV 100 set this flag.
                    IsWaitingForDataLRV = true;

                    return false;
                }
                else
                {
                    IsWaitingForDataLRV = false;

                    //精确度
                    if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
                    {
                        // A zero or negative ToleranceSpan is rejected in the same way as a
                        // missing one.
                        IsWaitingForDataAccuracy = true;

                        return false;
                    }
                    else
                    {
                        IsWaitingForDataAccuracy = false;

                        // Both bounds already hold values here; an empty unit only skips the
                        // string, and true is still returned. For example, LRV -50, URV 150 and
                        // unit U give "(-50~150)U".
                        if (UUT.InputSignalLRV.HasValue && UUT.InputSignalURV.HasValue && !string.IsNullOrEmpty(UUT.InputSignalUnit))
                        {
                            //输入信号的一些组合信息
                            UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
                        }

                        return true;
                    }
                }
            }
        }
    }
}
