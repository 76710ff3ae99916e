/*
 * Presets default settings for a new batch digital thermohygrometer unit once the base view model
 * has built its UUT list. Defaults cover tolerance, resolution, the two input ranges, the
 * temperature unit and the service condition.
 */
using Cal2.Wpf.ModuleBase;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Temperatures;


namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchThermohygrometerUUTFeature
{
    internal class BatchDigitalFeatureViewModel: BatchThermohygrometerUUTFeatureViewModel
    {
        #region 建構式
        public BatchDigitalFeatureViewModel(UUTType uutType)
            :base(uutType)
        {
            // Only the first entry is preset, and only while it is new and not flagged
            // IsLatestUUT; other entries keep their values. The base constructor must leave at
            // least one entry, or the index throws.
            if (UUTList[0].IsNew && !UUTList[0].IsLatestUUT)
            {
                UUTList[0].ToleranceFullSpan = 1.0;
                UUTList[0].ToleranceFullSpan2 = 1.0;
                UUTList[0].ToleranceType = Cal2.MetrologyBase.AccuracyType.VerificationLevel.TypeID;
                UUTList[0].Resolution = 2;
                UUTList[0].Resolution2 = 2;
                UUTList[0].InputSignalLRV = -20;
                UUTList[0].InputSignalURV = 60;
                UUTList[0].TemperatureUnitObject = TemperatureUnit.C;
                UUTList[0].InputSignalLRV2 = 0;
                UUTList[0].InputSignalURV2 = 100;
                UUTList[0].ServiceCondition = Cal2.DomainModel.ServiceConditionType.FirstCalibration;
 
            }
        }
        #endregion
    }
}
