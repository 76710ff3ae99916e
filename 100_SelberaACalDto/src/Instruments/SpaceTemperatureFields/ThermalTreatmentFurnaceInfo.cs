/*
 * Describes a heat-treatment furnace under calibration with its level, furnace kind, effective
 * size and medium, plus how its tolerance is specified.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.SpaceTemperatureFields
{
    [InstrumentTypeLocator(InstrumentType.TemperatureFiled_HeatingTreatmentFurnace)]
    public class ThermalTreatmentFurnaceInfo : SpaceTemperatureFieldDUTInfo
    {

        public ThermalTreatmentFurnaceInfo()
            : base()
        {
            // Set after the empty base constructor, matching the locator attribute.
            InstrumentType = InstrumentType.TemperatureFiled_HeatingTreatmentFurnace;
        }

        /// <summary>
        /// 被校热处理炉的校准等级  菜单（0；1；2；3）
        /// </summary>
        public ThermalTreatmentFurnaceCalibrationLevel CalibrationLevel { get; set; }

        /// <summary>
        /// 被校热处理炉的型号及其名称  菜单（盐浴炉；空气炉；值空气炉；真空炉；流化床炉；水槽炉；温度块负载均匀性炉）
        /// </summary>
        public ThermalTreatmentFurnaceType GaugeType { get; set; }

        /// <summary>
        /// 指标类型
        /// </summary>
        public AccuracyType AccuracyType { get; set; }

        /// <summary>
        /// Stored as a bare number next to AccuracyType rather than as an Accuracy object; this
        /// class does not tie the two together.
        /// </summary>
        public double FixedToleranceValue { get; set; }

        /// <summary>
        /// 被校热处理炉的有效尺寸  单位：“m”
        /// </summary>
        public double EffectiveSize { get; set; }

        /// <summary>
        /// 被校热处理炉的校准介质  菜单（液体介质；固体金属块介质；空气）
        /// </summary>
        public string ThermalTreatmentFuranceAtmosphere { get; set; }
    }
}
