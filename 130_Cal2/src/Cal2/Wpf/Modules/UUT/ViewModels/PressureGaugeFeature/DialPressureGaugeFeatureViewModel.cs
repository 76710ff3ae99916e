/*
 * Edit-panel view model for a dial-type pressure gauge whose default resolution comes from range
 * span and accuracy via DialPressureGaugeResolutionHelper. Edits to either the range text or the
 * scale-range text re-derive resolution for new non-plugin units before handing the event to the
 * base. A scale multiplier mode switches both the span calculation and the written resolution to
 * the NoMultiplier fields. That mode is on only when the global setting and the UUT flag are both
 * true.
 */
using System;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows.Controls;
using Cal2.Windows.Interfaces;


namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    [DUTFeatureViewModelAttribute("100100")]//压力表
    public class DialPressureGaugeFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        #region 私有字段
        /// <summary>
        /// Copied from the global dial gauge setting in the constructor, and only ever used
        /// combined with UUT.EnableScaleMultiplier.
        /// </summary>
        private bool _EnableScaleMultiplier;
        #endregion

        #region 属性

        public IDelegateCommand ScaleRangeTextChangedCommand { get; private set; }
        public IDelegateCommand ResolutionTextChangedCommand { get; private set; }

        /// <summary>
        /// 倍率开关设置
        /// </summary>
        public bool EnableScaleMultiplier
        {
            get { return _EnableScaleMultiplier; }
            set { SetPropertyValue(ref _EnableScaleMultiplier, value, "EnableScaleMultiplier"); }
        }

        #endregion

        #region 构造函数

        public DialPressureGaugeFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Scale-range edits bind to their own command but run the same resolution refresh as
            // range edits.
            this.ScaleRangeTextChangedCommand = new DelegateCommand<RoutedEventArgs>(ScaleRangeTextChanged);
            this.ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);

            this.AccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;

            this.EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier;
        }
        
        #endregion

        #region 方法

        private void ResolutionTextChanged()
        {
        }

        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            if (this.UUT.IsNew && this.UUT.IsUserPluinUUT == false)
                this.GetUUTResulation();
            base.OnRangeTextChanged(e);
        }

        private void ScaleRangeTextChanged(RoutedEventArgs e)
        {
            if (this.UUT.IsNew && this.UUT.IsUserPluinUUT == false)
                this.GetUUTResulation();
            base.OnRangeTextChanged(e);
        }

        public override bool IsValidData()
        {
            bool bRet = base.IsValidData();
            return bRet;
        }


        public override void GetUUTResulation()
        {
            if (this.UUT.IsValialAccuracy() && this.UUT.IsValialRange())
            {
                double range;
                // Both the global switch and the UUT's own flag must be on to use the bounds
                // without multiplier. Otherwise the ordinary bounds are used; for example 0 to 1.6
                // gives a span of 1.6.
                if (this.EnableScaleMultiplier&&this.UUT.EnableScaleMultiplier)
                {
                    range = Math.Abs(this.UUT.InputSignalURVNoMultiplier.Value - this.UUT.InputSignalLRVNoMultiplier.Value);
                }
                else
                {
                    range = Math.Abs(this.UUT.InputSignalURV.Value - this.UUT.InputSignalLRV.Value);
                }
                
                // The value starts as NaN, so a tolerance type other than FullSpan or
                // VerificationLevel writes NaN as the resolution.
                double resolution=Double.NaN;
                
                // FullSpan passes ToleranceFullSpan as the accuracy argument, while
                // VerificationLevel passes the selected grade.
                if (this.UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    resolution= DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(range, this.UUT.ToleranceFullSpan.Value);
                if (this.UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    resolution=DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(range, this.UUT.ToleranceLevelSelectedItem);
                // The result goes to the same field family the span came from, so resolutions with
                // and without multiplier stay separate.
                if (this.EnableScaleMultiplier && this.UUT.EnableScaleMultiplier)
                {
                    this.UUT.UUTResolutionNoMultiplier = resolution;
                }
                else
                {
                    this.UUT.UUTResolution = resolution;
                }
            }

        }

        #endregion
    }
}
