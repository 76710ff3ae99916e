/*
 * Feature view model for environmental test equipment, chosen for UUT type "500010" and built on
 * the space temperature field base. It seeds default temperature and humidity tolerances for a new
 * UUT that is not the latest one. It turns humidity editing off for one sub-type. When the
 * temperature unit changes, it rebuilds the tolerance ranges in the new unit.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.SpaceTemperatureField;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Business.ViewModels.SpaceTemperatureField;
using Cal2.Wpf.Modules.UUT.ViewModels;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
namespace Cal2.Wpf.Modules.UUT.ViewModels.SpaceTemperatureFieldFeature
{
    /// <summary>
    /// 环境试验设备的交互逻辑
    /// </summary>
    [DUTFeatureViewModel("500010")] //根据窗口传回来的UUT类型，来确定使用哪个界面
    public class EnvironmentalTestEquipmentFeatureViewModel : SpaceTemperatureFieldFeatureViewModel
    {
        public EnvironmentalTestEquipmentFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // The base constructor has already run, so these defaults come after its interval and
            // resolution defaults. UUTs that are not new, or are the latest UUT, keep their stored
            // tolerances.
            if (UUT.IsNew && !UUT.IsLatestUUT)
            {
                UUT.TemperatureTolerances = TemperatureToleranceManager.GetDefaultTemperatureTolerances();
                UUT.HumidityTolerances = HumidityToleranceManager.GetDefaultHumidityTolerances();
            }
        }

        public override void GraurationTypeChanged()
        {
            // Called from the base GraurationType setter, including during base construction;
            // sub-type 50001001 disables humidity and every other sub-type enables it.
            IsEnabledHumidity = !(this.GraurationType.UUTTypeID == 50001001);

        }

        public override void RangeUnitChanged()
        {
            // Works on a serialized clone, so the UUT's current manager is untouched until the
            // final assignment replaces it.
            TemperatureToleranceManager newTTM = CloneHelper.CloneSerialiableObject<TemperatureToleranceManager>(UUT.TemperatureTolerances);
            // Lower and upper keep their numbers and only the unit changes, with no conversion; a
            // range of -2 to 2 stays -2 to 2 in the new unit.
            newTTM.TemperatureTolerance = new TemperatureRange(newTTM.TemperatureTolerance.Lower.Value, newTTM.TemperatureTolerance.Upper.Value, UUT.TemperatureUnitObject);
            newTTM.TemperatureToleranceOfStability = new TemperatureRange(newTTM.TemperatureToleranceOfStability.Lower.Value, newTTM.TemperatureToleranceOfStability.Upper.Value, UUT.TemperatureUnitObject);
            newTTM.TemperatureToleranceOfUniformity = new TemperatureRange(newTTM.TemperatureToleranceOfUniformity.Lower.Value, newTTM.TemperatureToleranceOfUniformity.Upper.Value, UUT.TemperatureUnitObject);
            this.UUT.TemperatureTolerances = newTTM;

        }
    }
}
