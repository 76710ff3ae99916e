namespace Cal2.Wpf.Modules.Calibrator.ViewModels
{
    /// <summary>
    /// Outcome of importing one task.
    /// </summary>
    public enum ImportResultType
    {
        AlreadyExisting = 0,   //已存在
        Success = 1,           //成功
        Failed = 2,            //失败
        Skiped = 3,            //已跳过
        Canceled = 4,          //被取消
        Repeat = 5,            //重复
    }
}
