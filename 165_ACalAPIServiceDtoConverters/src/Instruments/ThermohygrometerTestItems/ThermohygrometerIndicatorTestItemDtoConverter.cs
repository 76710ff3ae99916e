/*
 * Converter for Indicator test items, which CreateConverter picks for
 * ThermohygrometerCalItemType.Indicator. Both Convert overrides only delegate to the base class,
 * so Indicator items convert exactly like the general ones.
 */
namespace ACalAPIService.DtoConverters.Instruments.ThermohygrometerTestItems
{
    public class ThermohygrometerIndicatorTestItemDtoConverter : ThermohygrometerTestItemDtoConverter
    {
        protected override Selbera.ACal.Dto.Profiles.Thermohygrometers.ThermohygrometerTestItem Convert(Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items.ThermohygrometerCalItem acalTestItem)
        {
            return base.Convert(acalTestItem);
        }
        protected override Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items.ThermohygrometerCalItem Convert(Selbera.ACal.Dto.Profiles.Thermohygrometers.ThermohygrometerTestItem dtoTestItem)
        {
            return base.Convert(dtoTestItem);
        }
    }
}
