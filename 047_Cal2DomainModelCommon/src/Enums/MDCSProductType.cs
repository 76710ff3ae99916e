namespace Cal2.DomainModel.Common.Enums
{
    /// <summary>
    /// Product types of pressure regulators with a reference or flowmeter, compared with a UUT type
    /// ID. No file gives their codes, so each takes the next free code after the
    /// pressure-regulator-with-flowmeter type (100910).
    /// </summary>
    public enum MDCSProductType
    {
        Pro7_Pressure_regulator_with_Inspector_smart_reference = 100911,
        Regular_7_Pressure_regulator_with_Inspector_smart_reference = 100912,
        Pro11_Pressure_regulator_with_flowmeter = 100913,
        Regular_11_Pressure_regulator_with_flowmeter = 100914,
    }
}
