namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// What a batch audit is opened for: calibration records or their certificates.
    /// </summary>
    public enum AuditType
    {
        Record,
        Certificate
    }
}
