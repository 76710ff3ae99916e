namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    /// <summary>
    /// The IDs of the task-name number settings (GlobalParam.SelectedTaskNameNoSetting.ID) that
    /// pick the UUT number field the device number goes to: 10 consignation number, 30 sample
    /// number, 40 and 50 the two reserve numbers.
    /// </summary>
    public enum TaskNameNo
    {
        No10 = 10,
        No30 = 30,
        No40 = 40,
        No50 = 50
    }
}
