/*
 * Exposes a bindable command that opens the add-UUT dialog for the record's current UUT type and,
 * on confirmation, stores the first selected UUT as the calibration record's UUT info. The record,
 * visualizer and parent view key are fixed at construction.
 */
using System.Diagnostics;
using Cal2.DomainModel.Calibration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;

namespace Cal2.Wpf.Modules.DataCenter.DataStruct
{
    public class ManageUUTInfoCommandTM : ViewModel
    {
        IUIVisualizer uiVisualizer = null;
        CalibrationRecord calRecord = null;
        string View = string.Empty;
        /// <summary>
        /// 管理被校品信息命令
        /// </summary>
        IDelegateCommand _ManageUUTInfoCommand;
        public IDelegateCommand ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        public ManageUUTInfoCommandTM(IUIVisualizer iUIVisualizer,CalibrationRecord calRe,string view)
        {
            ManageUUTInfoCommand = new DelegateCommand(ManageUUTInfo);
            uiVisualizer = iUIVisualizer;
            calRecord = calRe;
            View = view;
        }

        public void ManageUUTInfo()
        {
            // The dialog is built for the UUT type currently configured on the record.
            var vm = new AddUUTTestQueueViewModel(this.calRecord.UUTConfiguration.CurrentUUTType, true);
            // Shown as a child of the view key passed to the constructor.
            var x = ModuleManager.Instance.ShowView(uiVisualizer, "Cal2UI_TestProgram_AddUUTTestQueueView", vm, View);
            if (x.HasValue && x.Value)
            {
                var list = vm.SelectedTodoUUTList;
                // Only the first selected entry is used; a null or empty selection leaves UUTInfo
                // unchanged even when the dialog is confirmed.
                if (list != null && list.Count > 0)
                    calRecord.UUTInfo =list[0];
                Debug.WriteLine("ManageUUTInfo");
            }

        }
    }
}
