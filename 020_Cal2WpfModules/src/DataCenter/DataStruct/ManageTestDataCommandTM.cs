/*
 * Bundles the commands that create, delete and copy a calibration record's as-found and as-left
 * test data and open their error charts. All of them act on the DataProgramViewModelBase passed to
 * the constructor. Every handler reads or writes ViewModel.CalRecord, and most also set the view
 * model's has-value flags, so the view model and its record must be ready before any command runs.
 * A delete is refused while the other side is empty, so a deletion never leaves both sides empty.
 * Copies go through a binary round trip and then rebind the pressure data; for the JJG875_2005_YLJ
 * view model they also copy or clear its zero-shift and static-pressure zero values.
 */
using System.Text;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Modules.DataCenter.Views;
using Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.DataCenter.DataStruct
{
    /// <summary>
    /// 有关测试数据命令的数据结构。
    /// </summary>
    public class ManageTestDataCommandTM
         : ViewModel
    {
        /// <summary>
        /// 新建Found测试数据命令。
        /// </summary>
        public IDelegateCommand NewAsFoundTestDataCommand
        {
            get { return _NewAsFoundTestDataCommand; }
            set { this.SetPropertyValue(ref this._NewAsFoundTestDataCommand, value, "NewAsFoundTestDataCommand"); }
        }
        private IDelegateCommand _NewAsFoundTestDataCommand;

        /// <summary>
        /// 新建Left测试数据命令。
        /// </summary>
        public IDelegateCommand NewAsLeftTestDataCommand
        {
            get { return _NewAsLeftTestDataCommand; }
            set { this.SetPropertyValue(ref this._NewAsLeftTestDataCommand, value, "NewAsLeftTestDataCommand"); }
        }
        private IDelegateCommand _NewAsLeftTestDataCommand;

        /// <summary>
        /// 删除Found测试数据命令。
        /// </summary>
        public IDelegateCommand DeleteAsFoundTestDataCommand
        {
            get { return _DeleteAsFoundTestDataCommand; }
            set { this.SetPropertyValue(ref this._DeleteAsFoundTestDataCommand, value, "DeleteAsFoundTestDataCommand"); }
        }
        private IDelegateCommand _DeleteAsFoundTestDataCommand;

        /// <summary>
        /// 删除Left测试数据命令。
        /// </summary>
        public IDelegateCommand DeleteAsLeftTestDataCommand
        {
            get { return _DeleteAsLeftTestDataCommand; }
            set { this.SetPropertyValue(ref this._DeleteAsLeftTestDataCommand, value, "DeleteAsLeftTestDataCommand"); }
        }
        private IDelegateCommand _DeleteAsLeftTestDataCommand;

        /// <summary>
        /// 复制Found测试数据到Left测试数据命令。
        /// </summary>
        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand
        {
            get { return _CopyAsFoundToAsLeftTestDataCommand; }
            set { this.SetPropertyValue(ref this._CopyAsFoundToAsLeftTestDataCommand, value, "CopyAsFoundToAsLeftTestDataCommand"); }
        }
        private IDelegateCommand _CopyAsFoundToAsLeftTestDataCommand;

        /// <summary>
        /// 复制Left测试数据到Found测试数据命令。
        /// </summary>
        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand
        {
            get { return _CopyAsLeftToAsFoundTestDataCommand; }
            set { this.SetPropertyValue(ref this._CopyAsLeftToAsFoundTestDataCommand, value, "CopyAsLeftToAsFoundTestDataCommand"); }
        }
        private IDelegateCommand _CopyAsLeftToAsFoundTestDataCommand;

        /// <summary>
        /// 查看AsFound误差图表。
        /// </summary>
        public IDelegateCommand ViewAsFoundErrorChartCommand
        {
            get { return _ViewAsFoundErrorChartCommand; }
            set { this.SetPropertyValue(ref this._ViewAsFoundErrorChartCommand, value, "ViewAsFoundErrorChartCommand"); }
        }
        private IDelegateCommand _ViewAsFoundErrorChartCommand;

        /// <summary>
        /// 查看AsLeft误差图表。
        /// </summary>
        public IDelegateCommand ViewAsLeftErrorChartCommand
        {
            get { return _ViewAsLeftErrorChartCommand; }
            set { this.SetPropertyValue(ref this._ViewAsLeftErrorChartCommand, value, "ViewAsLeftErrorChartCommand"); }
        }
        private IDelegateCommand _ViewAsLeftErrorChartCommand;

        /// <summary>
        ///UI可视服务
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// 测试数据程序使用的视图模型对象。
        /// </summary>
        public DataProgramViewModelBase ViewModel
        {
            get { return _ViewModel; }
            set { this.SetPropertyValue(ref this._ViewModel, value, "ViewModel"); }
        }
        /// <summary>
        /// Shared view model whose CalRecord the handlers read and replace; it stays null until the
        /// constructor assigns it.
        /// </summary>
        private DataProgramViewModelBase _ViewModel = null;

        /// <summary>
        /// 管理测试数据命令的构造函数。
        /// </summary>
        /// <param name="viewModel">测试数据程序使用的视图模型对象。</param>
        public ManageTestDataCommandTM(DataProgramViewModelBase viewModel)
        {
            //命令绑定
            this.NewAsFoundTestDataCommand = new DelegateCommand(this.NewAsFoundTestData);
            // Each command is bound to the matching private handler below. Handlers read ViewModel
            // only when executed, so creating the commands before the view model is assigned is
            // harmless.
            this.NewAsLeftTestDataCommand = new DelegateCommand(this.NewAsLeftTestData);
            this.DeleteAsFoundTestDataCommand = new DelegateCommand(this.DeleteAsFoundTestData);
            this.DeleteAsLeftTestDataCommand = new DelegateCommand(this.DeleteAsLeftTestData);
            this.CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(this.CopyAsFoundToAsLeftTestData);
            this.CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(this.CopyAsLeftToAsFoundTestData);
            this.ViewAsFoundErrorChartCommand = new DelegateCommand(this.ViewAsFoundErrorChart);
            this.ViewAsLeftErrorChartCommand = new DelegateCommand(this.ViewAsLeftErrorChart);
            //视图模型
            this.ViewModel = viewModel;
        }

        #region 实现操作
        
        /// <summary>
        /// 新建As Found 测试数据。
        /// </summary>
        private void NewAsFoundTestData()
        {
            // NewTestData builds a fresh as-found set that replaces any existing one without
            // asking the user. The has-value flag is set alongside it so the UI state matches the
            // record.
            this.ViewModel.CalRecord.AsFoundData = this.ViewModel.NewTestData(TestDataType.AsFound);
            this.ViewModel.IsAsFoundDataHasValue = true;
            // Clearing IsCalculation marks the record as changed, the same way NewAsLeftTestData
            // does for the as-left side.
            this.ViewModel.CalRecord.CalibrationInfo.IsCalculation = false;
        }

        /// <summary>
        /// 删除As Found 测试数据。
        /// </summary>
        private void DeleteAsFoundTestData()
        {
            // Nothing is deleted unless the user answers Yes.
            bool confirmed = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (confirmed)
            {
                // The delete is refused while as-left is empty, so the record never ends up with
                // neither data set.
                if (this.ViewModel.CalRecord.AsLeftData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    // The flag is cleared together with the data so the two stay in step. The
                    // bindings are then rebuilt from the remaining as-left set.
                    this.ViewModel.CalRecord.AsFoundData = null;
                    this.ViewModel.IsAsFoundDataHasValue = false;
                    ///仅删除AsFound时需更新数据绑定（任何形式的压力检定文件都需更新）
                    this.ViewModel.InitialBindingPressureData(ViewModel.CalRecord.AsLeftData);
                    // The JJG875_2005_YLJ view model holds its as-found zero-shift and
                    // static-pressure zero values on itself rather than in CalRecord, so they are
                    // cleared here separately.
                    if (this.ViewModel is JJG875_2005_YLJDataProgramViewModel)
                    {
                        var tempvm = this.ViewModel as JJG875_2005_YLJDataProgramViewModel;
                        tempvm.AsFoundZeroShiftValues.Clear();
                        tempvm.AsFoundStaticPressureZeroValues.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// 复制As Left到As Found。
        /// </summary>
        private void CopyAsLeftToAsFoundTestData()
        {
            // Copy path: the as-left set is the source, and an empty source only produces a
            // message.
            if (this.ViewModel.CalRecord.AsLeftData != null)
            {
                // The as-left set is written to bytes and read back as the new as-found set,
                // rather than by assigning the same reference to both sides.
                byte[] newBinary = this.ViewModel.CalRecord.AsLeftData.BuildData();

                this.ViewModel.CalRecord.AsFoundData = TestDataBase.LoadData(newBinary);

                // DataMapping runs only if LoadData returned an object. A null result leaves
                // as-found empty, yet the steps below still run.
                if (this.ViewModel.CalRecord.AsFoundData != null)
                    this.ViewModel.CalRecord.AsFoundData.DataMapping();

                // 如果已有数据已检定合格 则在复制检定数据时 无需变更检定日期 可上传 v3.0
                if (ViewModel.CalRecord.AsLeftData.IsPass() == CalibrationRecordTestItemStatus.Pass)
                    ViewModel.CalRecord.CalibrationInfo.IsCalculation = true;

                // Bindings are rebuilt from the newly loaded as-found set, so the pressure view
                // shows the copied data.
                this.ViewModel.InitialBindingPressureData(this.ViewModel.CalRecord.AsFoundData);
                // For the JJG875_2005_YLJ view model, the as-found zero values are cleared and
                // then filled field by field from the as-left side: five zero-shift values and
                // three static-pressure zero values. Adding a field to either group needs a
                // matching line here and in CopyAsFoundToAsLeftTestData.
                if (this.ViewModel is JJG875_2005_YLJDataProgramViewModel)
                {
                    var tempvm = this.ViewModel as JJG875_2005_YLJDataProgramViewModel;
                    tempvm.AsFoundZeroShiftValues.Clear();
                    tempvm.AsFoundZeroShiftValues.FirstZeroShiftValue = tempvm.AsLeftZeroShiftValues.FirstZeroShiftValue;
                    tempvm.AsFoundZeroShiftValues.SecondZeroShiftValue = tempvm.AsLeftZeroShiftValues.SecondZeroShiftValue;
                    tempvm.AsFoundZeroShiftValues.ThirdZeroShiftValue = tempvm.AsLeftZeroShiftValues.ThirdZeroShiftValue;
                    tempvm.AsFoundZeroShiftValues.FourthZeroShiftValue = tempvm.AsLeftZeroShiftValues.FourthZeroShiftValue;
                    tempvm.AsFoundZeroShiftValues.FifthZeroShiftValue = tempvm.AsLeftZeroShiftValues.FifthZeroShiftValue;
                    tempvm.AsFoundStaticPressureZeroValues.Clear();
                    tempvm.AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = tempvm.AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue;
                    tempvm.AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = tempvm.AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue;
                    tempvm.AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = tempvm.AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue;
                }
            }
            else
            {
                // With no as-left data, the user is told that the copy could not be made.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }

            // This line is reached on both branches, so IsAsFoundDataHasValue ends true whether or
            // not a copy was made.
            this.ViewModel.IsAsFoundDataHasValue = true;
        }

        /// <summary>
        /// 新建As Left 测试数据。
        /// </summary>
        private void NewAsLeftTestData()
        {
            // Mirrors NewAsFoundTestData for the as-left side: a fresh set replaces any existing
            // one without confirmation.
            this.ViewModel.CalRecord.AsLeftData = this.ViewModel.NewTestData(TestDataType.AsLeft);
            this.ViewModel.IsAsLeftDataHasValue = true;
            this.ViewModel.CalRecord.CalibrationInfo.IsCalculation = false;//AsLeft数据被手动更改，则认定该证书被更改

        }

        /// <summary>
        /// 删除As Left 测试数据。
        /// </summary>
        private void DeleteAsLeftTestData()
        {
            // Nothing is deleted unless the user answers Yes.
            bool confirmed = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (confirmed)
            {
                // Symmetric guard: the delete is refused while as-found is empty, so one data set
                // always remains.
                if (this.ViewModel.CalRecord.AsFoundData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    // Data and flag are cleared together, and the bindings are then rebuilt from
                    // the remaining as-found set.
                    this.ViewModel.CalRecord.AsLeftData = null;
                    this.ViewModel.IsAsLeftDataHasValue = false;
                    ///仅删除AsLeft时需更新数据绑定（任何形式的压力检定文件都需更新）
                    this.ViewModel.InitialBindingPressureData(ViewModel.CalRecord.AsFoundData);
                    // The as-left zero-shift and static-pressure zero values on the
                    // JJG875_2005_YLJ view model are cleared so no values from the deleted set
                    // linger.
                    if (this.ViewModel is JJG875_2005_YLJDataProgramViewModel)
                    {
                        var tempvm = this.ViewModel as JJG875_2005_YLJDataProgramViewModel;
                        tempvm.AsLeftZeroShiftValues.Clear();
                        tempvm.AsLeftStaticPressureZeroValues.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// 复制As Found到As Left。
        /// </summary>
        private void CopyAsFoundToAsLeftTestData()
        {
            // Copy path in the opposite direction: the as-found set is the source, and an empty
            // source only produces a message.
            if (this.ViewModel.CalRecord.AsFoundData != null)
            {
                // The as-found set is written to bytes and read back as the new as-left set,
                // rather than by sharing the reference.
                byte[] newBinary = this.ViewModel.CalRecord.AsFoundData.BuildData();

                this.ViewModel.CalRecord.AsLeftData = TestDataBase.LoadData(newBinary);

                // DataMapping runs only on a non-null result. A null result leaves as-left empty
                // while the later steps still run.
                if (this.ViewModel.CalRecord.AsLeftData != null)
                    this.ViewModel.CalRecord.AsLeftData.DataMapping();

                // 如果已有数据已检定合格 则在复制检定数据时 无需变更检定日期 可上传 v3.0
                if (ViewModel.CalRecord.AsFoundData.IsPass() == CalibrationRecordTestItemStatus.Pass)
                    ViewModel.CalRecord.CalibrationInfo.IsCalculation = true;

                // Bindings are rebuilt from the new as-left set.
                this.ViewModel.InitialBindingPressureData(this.ViewModel.CalRecord.AsLeftData);
                // The as-left zero values are cleared and then filled from the as-found side: five
                // zero-shift values and three static-pressure zero values, matching the reverse
                // copy above.
                if (this.ViewModel is JJG875_2005_YLJDataProgramViewModel)
                {
                    var tempvm = this.ViewModel as JJG875_2005_YLJDataProgramViewModel;
                    tempvm.AsLeftZeroShiftValues.Clear();
                    tempvm.AsLeftZeroShiftValues.FirstZeroShiftValue = tempvm.AsFoundZeroShiftValues.FirstZeroShiftValue;
                    tempvm.AsLeftZeroShiftValues.SecondZeroShiftValue = tempvm.AsFoundZeroShiftValues.SecondZeroShiftValue;
                    tempvm.AsLeftZeroShiftValues.ThirdZeroShiftValue = tempvm.AsFoundZeroShiftValues.ThirdZeroShiftValue;
                    tempvm.AsLeftZeroShiftValues.FourthZeroShiftValue = tempvm.AsFoundZeroShiftValues.FourthZeroShiftValue;
                    tempvm.AsLeftZeroShiftValues.FifthZeroShiftValue = tempvm.AsFoundZeroShiftValues.FifthZeroShiftValue;
                    tempvm.AsLeftStaticPressureZeroValues.Clear();
                    tempvm.AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = tempvm.AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue;
                    tempvm.AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = tempvm.AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue;
                    tempvm.AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = tempvm.AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue;
                }
            }
            else
            {
                // With no as-found data, the user is told that the copy could not be made.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }

            // This line is reached on both branches, so IsAsLeftDataHasValue ends true whether or
            // not a copy was made.
            this.ViewModel.IsAsLeftDataHasValue = true;
        }

        /// <summary>
        /// 查看As Found 误差图表。
        /// </summary>
        private void ViewAsFoundErrorChart()
        {
            // Chart display is handled entirely by the view model; this command only forwards the
            // call.
            this.ViewModel.ViewAsFoundErrorChart();
        }

        /// <summary>
        /// 查看As Left 误差图表。
        /// </summary>
        private void ViewAsLeftErrorChart()
        {
            // Forwards to the view model's as-left chart display, matching the as-found command.
            this.ViewModel.ViewAsLeftErrorChart();
        }
        #endregion
    }
}
