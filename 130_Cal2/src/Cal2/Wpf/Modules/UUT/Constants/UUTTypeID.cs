namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// Instrument types whose import fields differ from the defaults. No type of this product
    /// (UUTTypeConstant) stands for them, so their numbers are below zero, which no instrument
    /// type has.
    /// </summary>
    public enum UUTTypeID
    {
        TemperatureBenchDryWellDisplayer = -1,
        TemperatureBenchFreezePointCell = -2,
        TemperatureSampleBalanceDensityMeter = -3
    }

    /// <summary>
    /// Instrument classes the import checks in detail. No class of this product
    /// (UUTClassificationConstant) stands for them, so their numbers are below zero.
    /// </summary>
    public enum UUTClassID
    {
        CheckExpansionEquipment = -1
    }
}
