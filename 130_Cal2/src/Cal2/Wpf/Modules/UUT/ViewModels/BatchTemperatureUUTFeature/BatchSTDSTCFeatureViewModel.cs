/*
 * Sets up the batch temperature UUT view model for this type. The constructor offers only the
 * RegularLevel accuracy type, with grades 1.0 and 2.0. The CreatNewUUT override adds defaults on
 * top of the base result.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = global::Cal2.DomainModel.UUT;

    internal class BatchSTDSTCFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        public BatchSTDSTCFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            // The support lists are filled before Add() is called, so they already hold these
            // entries when it runs.
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.RegularLevel);
            SupportRegularAccuracyList.Add(1.0);
            SupportRegularAccuracyList.Add(2.0);

            Add();
        }

        public override UUT CreatNewUUT()
        {
            UUT newUUT = base.CreatNewUUT();
            // The accuracy type becomes RegularLevel when IsNew is true and IsLatestUUT is false,
            // or when the type is still unknown; otherwise a known type is kept.
            if ((newUUT.IsNew && !newUUT.IsLatestUUT) || newUUT.SelectedTemperatureAccuracyType.IsUnknown()) newUUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.RegularLevel;

            if (newUUT.IsNew && !newUUT.IsLatestUUT)
            {
                // The range and unit defaults use only the IsNew and not IsLatestUUT test, giving
                // an input span of -50 to 1768.1 in C and a full-span tolerance of 2.
                newUUT.TCDiameter = 0.3;
                newUUT.InputSignalLRV = -50;
                newUUT.InputSignalURV = 1768.1;
                newUUT.InputSignalUnit = TemperatureUnit.C.ToString();
                newUUT.ToleranceFullSpan= 2;
            }

            return newUUT;
        }
    }
}
