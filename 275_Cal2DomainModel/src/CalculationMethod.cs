namespace Cal2.DomainModel
{
    /// <summary>
    /// Unknown is 0 and is the value of an unset field.
    /// </summary>
    public enum CalculationMethod
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// With Reference
        /// </summary>
        WithReference = 1,

        /// <summary>
        /// Without Reference
        /// </summary>
        WithoutReference = 2,
        /// <summary>
        /// No global method: each instrument's own setting applies (the calibration settings, 169); same as <see cref="Unknown"/>, which the calculations read so.
        /// </summary>
        DoNot = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        None = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        Null = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        Default = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        Empty = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        FS = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        NUII = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        NC = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        NonIEEE1451_4 = Unknown,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        ByPointSetting = Unknown,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        Float = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        CalibrationMethod = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        Continuity = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        N = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        Method2 = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        ONII = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        DataSpread = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        SetPointCalMethod = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        CalculatedByNominalValue = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        RBSSetPointMethod = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        UsingDUTAscAndDescValue = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        ApprovedValue = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        SPA = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        Pressure2 = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        AscAverage = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        UUT = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        SystemPressureError = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        Rate = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        跟随被检表过程点 = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        GetBoundaryValue = WithoutReference,
        /// <summary>Same as <see cref="WithoutReference"/>.</summary>
        Method_b = WithoutReference,
        /// <summary>Same as <see cref="Unknown"/>.</summary>
        MaxReadingError = Unknown,
    }
}
