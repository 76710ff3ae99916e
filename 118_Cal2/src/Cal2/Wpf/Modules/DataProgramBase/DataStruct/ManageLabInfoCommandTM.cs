/*
 * Wraps a command that lets the user pick lab information for a calibration record through a modal
 * view and writes the choice back into that record.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataProgramBase.DataStruct
{
    public class ManageLabInfoCommandTM : ViewModel
    {
        IDelegateCommand _ManageLabInfoCommand;
        public IDelegateCommand ManageLabInfoCommand
        {
            get
            {
                return _ManageLabInfoCommand;
            }
            set
            {
                SetPropertyValue(ref _ManageLabInfoCommand, value, () => this.ManageLabInfoCommand);
            }
        }

        /// <summary>
        /// Visualizer, target record and parent view key are fixed at construction and used on
        /// every command run.
        /// </summary>
        IUIVisualizer uiVisualizer = null;
        CalibrationRecord calRecord = null;
        string parentViewKey = string.Empty;
        public ManageLabInfoCommandTM(IUIVisualizer iUIVisualizer, CalibrationRecord calRe, string parentView)
        {
            // The command is bound to ManageLabInfo, which writes into the record passed here.
            this.ManageLabInfoCommand = new DelegateCommand(this.ManageLabInfo);
            this.uiVisualizer = iUIVisualizer;
            this.calRecord = calRe;
            this.parentViewKey = parentView;
        }

        //管理实验室信息
        public void ManageLabInfo()
        {
            var vm = new ManageLabInfoViewModel();
            // The lab info view is shown by key, owned by this view model's window and tied to the
            // parent view key.
            var isOK = ModuleManager.Instance.ShowView(uiVisualizer, "Cal2UI_SystemConfiguration_DataCenter_ManageLabInfoView", vm, parentViewKey,this.MyViewWindow);
            // Only an explicit true result replaces the record's LabInfo; cancelling or closing
            // leaves it unchanged.
            if (isOK.HasValue && isOK.Value)
            {
                calRecord.CalibrationInfo.LabInfo = vm.SelectedItem;
            }
        }
    }
}
