/*
 * Represents one row in a data program's list of test items, carrying its as-found and as-left
 * test data, their status objects and a combined status text for display. The status setters
 * rebuild Status from the descriptions of the parsed status IDs, and JJGCalibrationMode decides
 * whether both results appear. EnterCalibrationCommand resolves a test-item view model by
 * TestItemID, hands it the current data, shows its view over the owning data program's view, and
 * on confirmation writes the returned data both to this row and to the owning program's
 * calibration record.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Core.Services;

namespace Cal2.Wpf.Modules.DataCenter.DataStruct
{
    public class TestItem : SimpleViewModel
    {
        /// <summary>
        /// Plain property without change notification; it starts true and nothing here sets it
        /// false.
        /// </summary>
        private bool _IsNew=true;

        public bool IsNew
        {
            get { return _IsNew; }
            set { _IsNew = value; }
        }
        /// <summary>
        /// 该项是否校准，true-校准，false-不校准
        /// </summary>
        private bool _IsCalibrationChecked = true;
        public bool IsCalibrationChecked
        {
            get { return _IsCalibrationChecked; }
            set { SetPropertyValue(ref _IsCalibrationChecked, value, "IsCalibrationChecked"); }
        }
        /// <summary>
        /// 该项是否启用，true-启用，false-不启用
        /// </summary>
         private bool _IsEnableChecked = true;
         public bool IsEnableChecked
         {
             get { return _IsEnableChecked; }
             set { SetPropertyValue(ref _IsEnableChecked, value, "IsEnableChecked"); }
         }

         /// <summary>
         /// Read by the status setters at assignment time, so it must be set before the statuses;
         /// changing it afterwards does not rebuild Status.
         /// </summary>
         private bool _JJGCalibrationMode = false;
         public bool JJGCalibrationMode
         {
             get { return _JJGCalibrationMode; }
             set { SetPropertyValue(ref _JJGCalibrationMode, value, "JJGCalibrationMode"); }
         }

         private TestDataBase _AsFoundTestData;
         public TestDataBase AsFoundTestData
         {
             get { return _AsFoundTestData; }
             set { SetPropertyValue(ref _AsFoundTestData, value, "AsFoundTestData"); }
         }

         private TestDataBase _AsLeftTestData;
         public TestDataBase AsLeftTestData
         {
             get { return _AsLeftTestData; }
             set { SetPropertyValue(ref _AsLeftTestData, value, "AsLeftTestData"); }
         }
        private string _TestItemID = string.Empty;
        /// <summary>
        /// 测试项编号
        /// </summary>
        public string TestItemID
        {
            get { return _TestItemID; }
            set { SetPropertyValue(ref _TestItemID, value, "TestItemID"); }
        }
        private string _Name = string.Empty;
        /// <summary>
        /// 测试项名称
        /// </summary>
        public string ItemName
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "ItemName"); }
        }

        private CalibrationRecordTestItemStatus _AsFoundTestStatus;
        /// <summary>
        /// 该条记录的校准结果
        /// </summary>
        public CalibrationRecordTestItemStatus AsFoundTestStatus
        {
            get { return _AsFoundTestStatus; }
            set
            {
                // Status is always rebuilt from the description of the status parsed from its
                // StatusID, not from the assigned object directly.
                SetPropertyValue(ref _AsFoundTestStatus, value, "AsFoundTestStatus", true);
                // In JJG mode with as-left data present, Status becomes "found/left", e.g.
                // descriptions A and B give "A/B"; this reads AsLeftTestStatus, so it must already
                // be set. Without as-left data only the as-found description is shown.
                if (JJGCalibrationMode)
                {
                    if (AsLeftTestData == null)
                        Status = string.Format(CalibrationRecordTestItemStatus.Parse(AsFoundTestStatus.StatusID).Description);
                    else
                        Status = string.Format("{0}/{1}",CalibrationRecordTestItemStatus.Parse(AsFoundTestStatus.StatusID).Description, CalibrationRecordTestItemStatus.Parse(AsLeftTestStatus.StatusID).Description);
                    
                }
                else
                    Status = string.Format("{0}", CalibrationRecordTestItemStatus.Parse(AsFoundTestStatus.StatusID).Description);
            }
        }
        private CalibrationRecordTestItemStatus _AsLeftTestStatus;
        /// <summary>
        /// 该条记录的校准结果
        /// </summary>
        public CalibrationRecordTestItemStatus AsLeftTestStatus
        {
            get { return _AsLeftTestStatus; }
            set
            {
                SetPropertyValue(ref _AsLeftTestStatus, value, "AsLeftTestStatus", true);
                // Setting the as-left status changes Status only in JJG mode; in normal mode the
                // as-found status alone drives Status.
                if (JJGCalibrationMode)
                {
                    // With no as-found data only the as-left description is shown; otherwise the
                    // same "found/left" form as the as-found setter.
                    if(AsFoundTestData==null)
                        Status=string.Format(CalibrationRecordTestItemStatus.Parse(AsLeftTestStatus.StatusID).Description);
                    else
                        Status=string.Format("{0}/{1}", CalibrationRecordTestItemStatus.Parse(AsFoundTestStatus.StatusID).Description, CalibrationRecordTestItemStatus.Parse(AsLeftTestStatus.StatusID).Description);
                }
            }
        }

        private string _Status;
        /// <summary>
        /// 该条记录的校准结果
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { SetPropertyValue(ref _Status, value, "Status"); }
        }

        /// <summary>
        /// Plain setter without notification; must be assigned before EnterCalibration runs, since
        /// that method reads its View and CalRecord.
        /// </summary>
        private DataProgramViewModelBase _DataProgramViewModel;
        public DataProgramViewModelBase DataProgramViewModel
        {
            get { return _DataProgramViewModel; } 
            set { _DataProgramViewModel = value; }
        }

        private int _serialNumber;
        /// <summary>
        /// 序号
        /// </summary>
        public int SerialNumber
        {
            get { return _serialNumber; }
            set { SetPropertyValue(ref _serialNumber, value, "SerialNumber"); }
        }

         private string _resourceName = string.Empty;
        public string ResourceName
        {
            get { return _resourceName; }
            set
            {
                SetPropertyValue(ref _resourceName, value, "ResourceName");
            }
        }

        private string _EnterCalibrationView;
        public string EnterCalibrationView
        {
            get { return _EnterCalibrationView; }
            set
            {
                SetPropertyValue(ref _EnterCalibrationView, value, "EnterCalibrationView");
            }
        }

        private string _EnterCalibrationViewModel;
        public string EnterCalibrationViewModel
        {
            get { return _EnterCalibrationViewModel; }
            set
            {
                SetPropertyValue(ref _EnterCalibrationViewModel, value, "EnterCalibrationViewModel");
            }
        }
        /// <summary>
        /// 进入校准命令
        /// </summary>
        public IDelegateCommand EnterCalibrationCommand{get;private set;}

        public TestItem()
        {
            EnterCalibrationCommand = new DelegateCommand(EnterCalibration);
        }
         /// <summary>
         /// Filled in by MEF composition through the Import attribute; it stays null if this object
         /// is created with new and never composed.
         /// </summary>
         [Import]
        public IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// 进入校准
        /// </summary>
        private void EnterCalibration()
        {
            TestItemViewModelBase vm = null;
            object obj;
            // An empty TestItemID makes the command do nothing.
            if (!string.IsNullOrEmpty(TestItemID))
            {
                // Looks up a view model registered under TestItemID; if none is found the command
                // returns without any message.
                if(!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(TestItemID,out obj))
                    return;
                vm = obj as TestItemViewModelBase;
                vm.JJGCalibrationMode = JJGCalibrationMode;
                // The view model receives this row's current data objects to work on.
                vm.BackUpAsFoundTestData = AsFoundTestData;
                vm.BackUpAsLeftTestData = AsLeftTestData;
                // A failed validation shows a localized information box and stops before
                // initialization or display.
                if(!vm.Validate())
                {
                    string message = LanguageHelper.Instance.GetString("LANG_MOUDLE_DATACENTER_VALIDFAILED");
                    string title = LanguageHelper.Instance.GetString("LANG_MOUDLE_DATACENTER_INFORMATION");
                    ACalMessageBox.ShowInfo(title, message);
                    return;
                }
                // Initialization runs after the mode and data are handed over, and the title is
                // taken from this row's item name.
                vm.InitializationItem();
                vm.Title = ItemName;
                var x = ModuleManager.Instance.ShowView(_uiVisualizer, vm.View, vm, DataProgramViewModel.View);
                if (x.HasValue && x.Value)
                {
                    // On confirmation the row and the owning CalRecord receive the same data
                    // objects, keeping both in step; a cancel leaves both as they were. Assigning
                    // data here does not rebuild Status, which only the status setters do.
                    AsFoundTestData = vm.BackUpAsFoundTestData;
                    DataProgramViewModel.CalRecord.AsFoundData = vm.BackUpAsFoundTestData;
                    AsLeftTestData = vm.BackUpAsLeftTestData;
                    DataProgramViewModel.CalRecord.AsLeftData = vm.BackUpAsLeftTestData;
                }
            }

        }
    }
}
