/*
 * Exposes a bindable command that opens the lab-information management dialog and, when the user
 * confirms, writes the chosen lab info into the calibration record supplied at construction. The
 * dialog is shown as a child of the view identified by the parent view key.
 */
using System.Diagnostics;
using Cal2.DomainModel.Calibration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataCenter.Controls;


namespace Cal2.Wpf.Modules.DataCenter.DataStruct
{
    public class ManageLabInfoCommandTM : ViewModel
    {
        IUIVisualizer uiVisualizer = null;
        CalibrationRecord calRecord = null;
        string parentViewKey = string.Empty;

        /// <summary>
        /// 管理实验室信息命令
        /// </summary>
        IDelegateCommand _ManageLabInfoCommand;
        public IDelegateCommand ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        /// <summary>
        /// The command is created first, but ManageLabInfo reads the stored fields only when
        /// invoked, so the assignments that follow are in place before any click.
        /// </summary>
        public ManageLabInfoCommandTM(IUIVisualizer iUIVisualizer,CalibrationRecord calRe,string parentView)
        {
            ManageLabInfoCommand = new DelegateCommand(ManageLabInfo);
            uiVisualizer = iUIVisualizer;
            calRecord = calRe;
            parentViewKey = parentView;
        }

        public void ManageLabInfo()
        {
            ManageLabInfoViewModel vm = new ManageLabInfoViewModel();
            var x = ModuleManager.Instance.ShowView(uiVisualizer, "Cal2UI_SystemConfiguration_DataCenter_ManageLabInfoView", vm,parentViewKey);
            // ShowView returns a nullable bool; only an explicit true commits the selection, while
            // false or null leaves the record unchanged.
            if (x.HasValue && x.Value)
            {
                // Writes straight into the shared record's CalibrationInfo, so the change is
                // visible to every holder of that record.
                calRecord.CalibrationInfo.LabInfo= vm.SelectedItem;
                Debug.WriteLine("ManageLabInfo");
            }
        }
    }
}
