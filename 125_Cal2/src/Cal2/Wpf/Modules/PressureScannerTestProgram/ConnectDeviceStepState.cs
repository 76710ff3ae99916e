namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    //连接标准源子步骤的状态
    public enum ConnectDeviceStepState
    {
        ToDo,   //等待执行
        Doing,  //执行中
        Done    //完成
    }
}
