/*
 * Exposes the commands behind a calibration record's As Found and As Left test data as properties
 * and runs each one against the DataProgramViewModelBase passed to the constructor. The create,
 * delete and copy handlers change ViewModel.CalRecord directly and keep the view model's has-value
 * flags in step. The delete and copy handlers also rebind pressure data to whichever data set
 * remains or was just produced. The chart and reading-image commands only forward to the
 * same-named methods on that view model. Every handler reads ViewModel when it runs, so ViewModel
 * must be set before any command executes.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Core;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataProgramBase.DataStruct
{
    /// <summary>
    /// The delete and copy handlers are protected virtual so a subclass can replace them, while the
    /// create, default-value, chart and image handlers are private.
    /// </summary>
    public class ManageTestDataCommandTM : ViewModel
    {
        [Import]
        private IUIVisualizer _uiVisualizer = null;
        
        #region Properties
        /// <summary>
        /// Each command property below stores its value in a backing field through SetPropertyValue
        /// and passes its own name as a string, so renaming a property means updating that string
        /// as well.
        /// </summary>
        public IDelegateCommand NewAsFoundTestDataCommand
        {
            get
            {
                return _NewAsFoundTestDataCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _NewAsFoundTestDataCommand, value, "NewAsFoundTestDataCommand");
            }
        }
        private IDelegateCommand _NewAsFoundTestDataCommand;

        public IDelegateCommand NewAsLeftTestDataCommand
        {
            get
            {
                return _NewAsLeftTestDataCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _NewAsLeftTestDataCommand, value, "NewAsLeftTestDataCommand");
            }
        }
        private IDelegateCommand _NewAsLeftTestDataCommand;

        public IDelegateCommand DeleteAsFoundTestDataCommand
        {
            get
            {
                return _DeleteAsFoundTestDataCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _DeleteAsFoundTestDataCommand, value, "DeleteAsFoundTestDataCommand");
            }
        }
        private IDelegateCommand _DeleteAsFoundTestDataCommand;

        public IDelegateCommand DeleteAsLeftTestDataCommand
        {
            get
            {
                return _DeleteAsLeftTestDataCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _DeleteAsLeftTestDataCommand, value, "DeleteAsLeftTestDataCommand");
            }
        }
        private IDelegateCommand _DeleteAsLeftTestDataCommand;

        public IDelegateCommand CopyAsFoundToAsLeftTestDataCommand
        {
            get
            {
                return _CopyAsFoundToAsLeftTestDataCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _CopyAsFoundToAsLeftTestDataCommand, value, "CopyAsFoundToAsLeftTestDataCommand");
            }
        }
        private IDelegateCommand _CopyAsFoundToAsLeftTestDataCommand;

        public IDelegateCommand CopyAsLeftToAsFoundTestDataCommand
        {
            get
            {
                return _CopyAsLeftToAsFoundTestDataCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _CopyAsLeftToAsFoundTestDataCommand, value, "CopyAsLeftToAsFoundTestDataCommand");
            }
        }
        private IDelegateCommand _CopyAsLeftToAsFoundTestDataCommand;

        public IDelegateCommand ViewAsFoundErrorChartCommand
        {
            get
            {
                return _ViewAsFoundErrorChartCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _ViewAsFoundErrorChartCommand, value, "ViewAsFoundErrorChartCommand");
            }
        }
        private IDelegateCommand _ViewAsFoundErrorChartCommand;


        public IDelegateCommand ViewAsLeftErrorChartCommand
        {
            get
            {
                return _ViewAsLeftErrorChartCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _ViewAsLeftErrorChartCommand, value, "ViewAsLeftErrorChartCommand");
            }
        }
        private IDelegateCommand _ViewAsLeftErrorChartCommand;

        /// <summary>
        /// Set AsFound data use default value
        /// </summary>
        public IDelegateCommand SetAsFoundDefaultValueCommand
        {
            get
            {
                return _SetAsFoundDefaultValueCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _SetAsFoundDefaultValueCommand, value, "SetAsFoundDefaultValueCommand");
            }
        }
        private IDelegateCommand _SetAsFoundDefaultValueCommand;

        /// <summary>
        /// Set AsLeft Data use default value
        /// </summary>
        public IDelegateCommand SetAsLeftDefaultValueCommand
        {
            get
            {
                return _SetAsLeftDefaultValueCommand;
            }
            set
            {
                SetPropertyValue<IDelegateCommand>(ref _SetAsLeftDefaultValueCommand, value, "SetAsLeftDefaultValueCommand");
            }
        }
        private IDelegateCommand _SetAsLeftDefaultValueCommand;
        /// <summary>
        /// These four image commands are auto-properties with private setters that are assigned
        /// only in the constructor. Unlike the properties above, they do not go through
        /// SetPropertyValue.
        /// </summary>
        public IDelegateCommand ShowAsFoundReadingImageCommand { get; private set; }
        public IDelegateCommand ShowAsLeftReadingImageCommand { get; private set; }
        public IDelegateCommand ExportAsFoundReadingImageCommand { get; private set; }
        public IDelegateCommand ExportAsLeftReadingImageCommand { get; private set; }

        /// <summary>
        /// This is the target of every command handler. Each handler uses ViewModel and its
        /// CalRecord without a null check, so both must be non-null when a command executes.
        /// </summary>
        public DataProgramViewModelBase ViewModel
        {
            get { return _ViewModel; }
            set { SetPropertyValue<DataProgramViewModelBase>(ref _ViewModel, value, "ViewModel"); }
        }
        private DataProgramViewModelBase _ViewModel = null;
        #endregion


        /// <summary>
        /// Each command wraps one handler method of this class, and the viewModel argument is
        /// stored last. The handlers run only when a command executes, so this order does not
        /// affect them.
        /// </summary>
        public ManageTestDataCommandTM(DataProgramViewModelBase viewModel)
        {
            NewAsFoundTestDataCommand = new DelegateCommand(NewAsFoundTestData);
            NewAsLeftTestDataCommand = new DelegateCommand(NewAsLeftTestData);
            DeleteAsFoundTestDataCommand = new DelegateCommand(DeleteAsFoundTestData);
            DeleteAsLeftTestDataCommand = new DelegateCommand(DeleteAsLeftTestData);
            CopyAsFoundToAsLeftTestDataCommand = new DelegateCommand(CopyAsFoundToAsLeftTestData);
            CopyAsLeftToAsFoundTestDataCommand = new DelegateCommand(CopyAsLeftToAsFoundTestData);

            ViewAsFoundErrorChartCommand = new DelegateCommand(ViewAsFoundErrorChart);
            ViewAsLeftErrorChartCommand = new DelegateCommand(ViewAsLeftErrorChart);
            SetAsFoundDefaultValueCommand = new DelegateCommand(SetAsFoundDefaultValue);
            SetAsLeftDefaultValueCommand = new DelegateCommand(SetAsLeftDefaultValue);

            ShowAsFoundReadingImageCommand = new DelegateCommand(ShowAsFoundReadingImage);
            ShowAsLeftReadingImageCommand = new DelegateCommand(ShowAsLeftReadingImage);
            ExportAsFoundReadingImageCommand = new DelegateCommand(ExportAsFoundReadingImage);
            ExportAsLeftReadingImageCommand = new DelegateCommand(ExportAsLeftReadingImage);
            ViewModel = viewModel;
        }

        #region Methods
        /// <summary>
        /// Both default-value handlers pass the record's current As Left or As Found object to
        /// ViewModel.SetDefaultValue. No new data set is created here.
        /// </summary>
        private void SetAsLeftDefaultValue()
        {
            ViewModel.SetDefaultValue(ViewModel.CalRecord.AsLeftData);
        }
        private void SetAsFoundDefaultValue()
        {
            ViewModel.SetDefaultValue(ViewModel.CalRecord.AsFoundData);
        }
        /// <summary>
        /// Replaces any existing As Found data with a new set from ViewModel.NewTestData, gives it
        /// a fresh ID from Cal2Guid, marks it present and clears the record's IsCalculation flag.
        /// </summary>
        private void NewAsFoundTestData()
        {
            // The previous As Found object is dropped without asking the user.
            ViewModel.CalRecord.AsFoundData = ViewModel.NewTestData(TestDataType.AsFound);
            ViewModel.CalRecord.AsFoundData.ID = Cal2Guid.NewGuid();
            ViewModel.IsAsFoundDataHasValue = true;

            ViewModel.CalRecord.CalibrationInfo.IsCalculation = false;
        }
        /// <summary>
        /// Deletes the As Found data only after the user answers Yes and only while As Left data
        /// exists, so this command cannot remove the record's last data set.
        /// </summary>
        protected virtual void DeleteAsFoundTestData()
        {
            // The answer is compared with MessageBoxResult.Yes, so No, Cancel or closing the box
            // all leave the data as it is.
            var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (result)
            {
                // If there is no As Left data, the user is told that at least one data set is
                // needed and nothing changes.
                if (ViewModel.CalRecord.AsLeftData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    ViewModel.CalRecord.AsFoundData = null;
                    ViewModel.IsAsFoundDataHasValue = false;
                    // After the removal, the pressure data bindings are rebuilt from the remaining
                    // As Left set.
                    ViewModel.InitialBindingPressureData(ViewModel.CalRecord.AsLeftData);
                }
            }
        }

        /// <summary>
        /// Copy As Left data to As Found Data
        /// </summary>
        protected virtual void CopyAsLeftToAsFoundTestData()
        {
            // Copies by serializing the As Left data with BuildData and rebuilding it with
            // TestDataBase.LoadData, instead of assigning the As Left reference to the As Found
            // slot.
            if (ViewModel.CalRecord.AsLeftData != null)
            {
                byte[] dataBuffer = ViewModel.CalRecord.AsLeftData.BuildData();
                ViewModel.CalRecord.AsFoundData = TestDataBase.LoadData(dataBuffer);
                // LoadData may return null, so DataMapping runs only on a rebuilt object.
                // InitialBindingPressureData below receives the result either way.
                if (ViewModel.CalRecord.AsFoundData != null)
                    ViewModel.CalRecord.AsFoundData.DataMapping();
                // IsCalculation is set to true only when the source data passes. Otherwise its
                // current value is kept.
                if (ViewModel.CalRecord.AsLeftData.IsPass() == CalibrationRecordTestItemStatus.Pass)
                    ViewModel.CalRecord.CalibrationInfo.IsCalculation = true;
                ViewModel.InitialBindingPressureData(ViewModel.CalRecord.AsFoundData);
            }
            else
            {
                // When there is no As Left data to copy, the user is shown a message and the As
                // Found slot is not touched.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                   LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATAISNULLFIALEDTOCOPY"));
            }
            ViewModel.IsAsFoundDataHasValue = true;
        }
        /// <summary>
        /// Works like NewAsFoundTestData for the As Left slot: it replaces the data without asking,
        /// assigns a new ID, sets the flag and clears IsCalculation.
        /// </summary>
        private void NewAsLeftTestData()
        {
            ViewModel.CalRecord.AsLeftData = ViewModel.NewTestData(TestDataType.AsLeft);
            ViewModel.CalRecord.AsLeftData.ID = Cal2Guid.NewGuid();
            ViewModel.IsAsLeftDataHasValue = true;

            ViewModel.CalRecord.CalibrationInfo.IsCalculation = false;
        }
        /// <summary>
        /// Works like DeleteAsFoundTestData: it needs a Yes answer and existing As Found data, then
        /// clears As Left and rebinds the pressure data to As Found.
        /// </summary>
        protected virtual void DeleteAsLeftTestData()
        {
            var result = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURETODELETEDATA")) == MessageBoxResult.Yes;
            if (result)
            {
                if (ViewModel.CalRecord.AsFoundData == null)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ATLEASTONEDATAISNEEDED"));
                }
                else
                {
                    ViewModel.CalRecord.AsLeftData = null;
                    ViewModel.IsAsLeftDataHasValue = false;
                    ViewModel.InitialBindingPressureData(ViewModel.CalRecord.AsFoundData);
                }
            }
        }

        /// <summary>
        /// Copy AsFound data to AsLeft Data
        /// </summary>
        protected virtual void CopyAsFoundToAsLeftTestData()
        {
            // Uses the same byte-buffer round trip as CopyAsLeftToAsFoundTestData in the other
            // direction. As Found is rebuilt into the As Left slot, which is overwritten without
            // asking the user.
            if (ViewModel.CalRecord.AsFoundData != null)
            {
                byte[] dataBuffer = ViewModel.CalRecord.AsFoundData.BuildData();
                ViewModel.CalRecord.AsLeftData = TestDataBase.LoadData(dataBuffer);
                if (ViewModel.CalRecord.AsLeftData != null)
                    ViewModel.CalRecord.AsLeftData.DataMapping();
                if (ViewModel.CalRecord.AsFoundData.IsPass() == CalibrationRecordTestItemStatus.Pass)
                    ViewModel.CalRecord.CalibrationInfo.IsCalculation = true;
                // Pressure data is rebound to the new As Left object so the bindings follow it
                // instead of the replaced one.
                ViewModel.InitialBindingPressureData(ViewModel.CalRecord.AsLeftData);
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                   LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATAISNULLFIALEDTOCOPY"));
            }
            ViewModel.IsAsLeftDataHasValue = true;
        }

        /// <summary>
        /// The chart, show-image and export-image handlers below do no work of their own and
        /// forward straight to the same-named ViewModel methods.
        /// </summary>
        private void ViewAsFoundErrorChart()
        {
            ViewModel.ViewAsFoundErrorChart();
        }

        private void ViewAsLeftErrorChart()
        {
            ViewModel.ViewAsLeftErrorChart();
        }

        private void ShowAsFoundReadingImage()
        {
            ViewModel.ShowAsFoundReadingImage();
        }
        private void ShowAsLeftReadingImage()
        {
            ViewModel.ShowAsLeftReadingImage();
        }
        private void ExportAsFoundReadingImage()
        {
            ViewModel.ExportAsFoundReadingImage();
        }
        private void ExportAsLeftReadingImage()
        {
            ViewModel.ExportAsLeftReadingImage();
        }
        #endregion
    }
}
