/*
 * Edit-panel view model for a digital barometer type: it sets the grade list and sensor type, and
 * gives new non-plugin units hPa as input unit when none is set.
 */
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business;
using Cal2.DomainModel.SubDUTType;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    [DUTFeatureViewModelAttribute("1001210")]//数字气压计
    public class DigitalBarometerFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        public DigitalBarometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            AccuracyGradeCN = GlobalParam.Instance.DigitalBarometer.Accuracy.AccuracyList;
            this.UUT.PressureSensorType = PressureSensorType.A;
            if (this.UUT.IsNew && this.UUT.IsUserPluinUUT == false)
            {
                if (this.UUT.InputSignalUnitObject == null)
                {
                    this.UUT.InputSignalUnitObject = PressureUnit.HPa;
                }
            }
        }

        /// <summary>
        /// Range edits on new non-plugin units re-derive resolution through GetUUTResulation before
        /// the base handles the event; other units keep their stored resolution.
        /// </summary>
        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            if (this.UUT.IsNew && this.UUT.IsUserPluinUUT == false)
                GetUUTResulation();
            base.OnRangeTextChanged(e);
        }

        public override bool IsValidData()
        {
            bool bRet = base.IsValidData();
            return bRet;
        }
    }
}
