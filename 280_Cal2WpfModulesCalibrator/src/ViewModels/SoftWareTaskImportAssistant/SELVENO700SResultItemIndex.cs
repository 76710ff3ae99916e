namespace Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant
{
    /// <summary>
    /// The field numbers of a SELVENO-700S precise-gauge result record (the record's keys are these
    /// numbers as text). The numbers are the ones the data-program base's SELVENO-700S import
    /// (118, SWHomePageViewModel_PrecisionDial) reads for the same fields.
    /// </summary>
    public enum SELVENO700SResultItemIndex
    {
        PrecisionDial_Result_UAID = 1,
        PrecisionDial_Result_UCID = 2,
        PrecisionDial_Result_Customer = 4,
        PrecisionDial_Result_FactoryID = 7,
        PrecisionDial_Result_CustomerID = 9,
        PrecisionDial_Result_MaxErr = 10,
        PrecisionDial_Result_Uncertainty = 11,
        PrecisionDial_Result_SampleID = 12,
        PrecisionDial_Result_Manufacturer = 18,
        PrecisionDial_Result_ManufactureDate = 19,
        PrecisionDial_Result_UUTRangeLow = 20,
        PrecisionDial_Result_UUTRangeHigh = 21,
        PrecisionDial_Result_UUTRangeUnit = 22,
        PrecisionDial_Result_UUTIndex = 23,
        PrecisionDial_Result_CalibrationType = 25,
        PrecisionDial_Result_Interval = 26,
        PrecisionDial_Result_Option = 28,
        PrecisionDial_Result_Cycle = 31,
        PrecisionDial_Result_ReceiveDate = 45,
        PrecisionDial_Result_Air = 68,
        PrecisionDial_Result_MediaType = 90,
        PrecisionDial_Result_ResponseTimeType = 104,
        PrecisionDial_Result_ZeroMaxErr = 105,
        PrecisionDial_Result_ZeroMaxErr1 = 106,
        PrecisionDial_Result_EvaluateItems = 360,
        PrecisionDial_Result_AtmosphericPressure = 363,
        PrecisionDial_Result_HumidityRate = 364,
        PrecisionDial_Result_Temperature = 365,
        PrecisionDial_Result_CalibrationPoint1 = 410,
        PrecisionDial_Result_StandardReadingP1 = 430
    }
}
