namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温场类型
    /// </summary>
    public enum TemperatureFieldType
    {
        /// <summary>
        /// Zero is the default, so an unset field type reads as Unknown.
        /// </summary>
        Unknown = 0,
        Thermostatic_Bath = 1,
        Calibration_Furnace = 2,
        DryWell = 3,
        FurnaceHA300C1200C = 4,
        OilBathHA90C310C = 5,
        WaterBath = 6,
        OilBath = 7,
        ColdTrap = 8,
        FixedDryBlock = 9,
        Stirred = 10,
        AutomaticTemperatureApparatus = 11,
        NormalTemperature = 12,
        Calib = 13,
        LowTempFurnace = 14,
        BlackField = 15,
        CalibrateDryBlockFurnace = 16,
        ConstantTemperature = 17,
        Range = 18,
        Metal = 19,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        None = Unknown,
        /// <summary>Same as <see cref="Thermostatic_Bath"/>.</summary>
        Liquid = Thermostatic_Bath,
        /// <summary>Same as <see cref="Thermostatic_Bath"/>.</summary>
        LiquidBath = Thermostatic_Bath,
        /// <summary>Same as <see cref="Thermostatic_Bath"/>.</summary>
        Bath = Thermostatic_Bath,
        /// <summary>Same as <see cref="Thermostatic_Bath"/>.</summary>
        FluidBath = Thermostatic_Bath,
        /// <summary>Same as <see cref="Thermostatic_Bath"/>.</summary>
        Fluid = Thermostatic_Bath,
        /// <summary>Same as <see cref="Thermostatic_Bath"/>.</summary>
        TemperatureBath = Thermostatic_Bath,
        /// <summary>Same as <see cref="Calibration_Furnace"/>.</summary>
        Furnace = Calibration_Furnace,
        /// <summary>Same as <see cref="Calibration_Furnace"/>.</summary>
        FurnaceTube = Calibration_Furnace,
        /// <summary>Same as <see cref="DryWell"/>.</summary>
        Dry = DryWell,
        /// <summary>Same as <see cref="DryWell"/>.</summary>
        DryField = DryWell,
        /// <summary>Same as <see cref="DryWell"/>.</summary>
        DryBlockCalibrator = DryWell,
        /// <summary>Same as <see cref="DryWell"/>.</summary>
        WellBlock = DryWell,
    }
}
