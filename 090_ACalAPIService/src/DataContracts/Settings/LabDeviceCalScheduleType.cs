namespace ACalAPIService.DataContracts.Settings
{
    /// <summary>
    /// How a reference's calibrations are scheduled, as the reference queries filter them: 1 keeps
    /// the periodically calibrated references, 2 the others.
    /// </summary>
    public enum LabDeviceCalScheduleType
    {
        IntervalDate = 1,

        FixFrequency = 2
    }
}
