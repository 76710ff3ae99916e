/*
 * Names the 35 field keys of a SELVENO-700S record as enum members; with no explicit values they
 * number 0 to 34 in the order written.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// The field keys of the SELVENO-700S records: SELVENO2000HashTable looks a field up by the member's name.
    /// </summary>
    public enum SELVENO700SAssistantMappingHelper
    {
        /// <summary>
        /// Values follow declaration order, so inserting, removing or reordering a member changes
        /// the integer of every later member; code that uses only the names sees no change.
        /// </summary>
        FactoryNumber,
        SampleNo,
        Model,
        Manufacturer,
        ManufactureDate,
        Customer,
        /// <summary>
        /// CheckItem_Range and CheckItem_Range2 are separate keys, with the adjacent values 6 and
        /// 7.
        /// </summary>
        CheckItem_Range,
        CheckItem_Range2,
        Range_unit,
        CheckItem_DigitalPressureGauge_Resolution,
        WorkMeidum,
        ServiceCondition,
        ItemDefine_S,
        CheckItem_StateArray,
        Uncertainty,
        Accuracy,
        RecordNO,
        CertificateNO,
        TestInterval,
        TestDate_I,
        CycleIndex,
        CheckItem_DigitalPressureGauge_StartRefValue,
        CheckItem_OverallAppearanceCheck,
        CheckItem_MechanicalZero,
        CheckItem_ElectricalZero,
        CheckItem_InternalLeakage,
        CheckItem_PositiveSaturationPressureUni,
        CheckItem_ReverseSaturationPressureUni,
        CheckItem_Comprehensivecommunication,
        CheckItem_InsulationResistance,
        CheckItem_InstabilityMPa,
        CheckItem_KeyValue,
        CheckItem_RangeValue,
        CheckItem_StaticpressureMton,
        CheckItem_StaticpressureMpa
    }
}
