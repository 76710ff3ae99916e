/*
 * Represents one calibration test item in a pressure data program list: its ID, name, check and
 * enable flags, its as-found and as-left test data with their statuses, and a Status text built
 * from those statuses. EnterCalibrationCommand resolves the item's view model from TestItemID,
 * passes it the mode and both data sets, validates and initializes it, and shows its view as a
 * dialog over the owning data program's view. A true dialog result writes the returned data sets
 * back both to this item and to the data program's calibration record, so DataProgramViewModel
 * must be set before the command reaches that point.
 */
using System.ComponentModel.Composition;

using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureDataProgram.DataStruct
{
    public class TestItem : SimpleViewModel
    {
        /// <summary>
        /// A new item starts marked as new, checked and enabled.
        /// </summary>
        private bool _IsNew = true;
        private bool _IsCalibrationChecked = true;
        private bool _IsEnableChecked = true;
        private bool _JJGCalibrationMode;
        private TestDataBase _AsFoundTestData;
        private TestDataBase _AsLeftTestData;
        private string _TestItemID = string.Empty;
        private string _Name = string.Empty;
        private CalibrationRecordTestItemStatus _AsFoundTestStatus;
        private CalibrationRecordTestItemStatus _AsLeftTestStatus;
        private string _Status;
        private DataProgramViewModelBase _DataProgramViewModel;
        private int _serialNumber;
        private string _resourceName = string.Empty;

        #region 通用属性

        /// <summary>
        /// 是否新增数据项
        /// </summary>
        public bool IsNew
        {
            get { return _IsNew; }
            // Unlike most other properties, this setter raises no change notification.
            set { _IsNew = value; }
        }

        /// <summary>
        /// 是否勾选
        /// </summary>
        public bool IsCalibrationChecked
        {
            get { return _IsCalibrationChecked; }
            set { this.SetPropertyValue(ref _IsCalibrationChecked, value, "IsCalibrationChecked"); }
        }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnableChecked
        {
            get { return _IsEnableChecked; }
            set { this.SetPropertyValue(ref _IsEnableChecked, value, "IsEnableChecked"); }
        }

        /// <summary>
        /// 全新检定模式
        /// </summary>
        public bool JJGCalibrationMode
        {
            get { return _JJGCalibrationMode; }
            set { this.SetPropertyValue(ref _JJGCalibrationMode, value, "JJGCalibrationMode"); }
        }

        /// <summary>
        /// AsFound检定数据
        /// </summary>
        public TestDataBase AsFoundTestData
        {
            get { return _AsFoundTestData; }
            set { this.SetPropertyValue<TestDataBase>(ref _AsFoundTestData, value, "AsFoundTestData"); }
        }

        /// <summary>
        /// AsLeft检定数据
        /// </summary>
        public TestDataBase AsLeftTestData
        {
            get { return _AsLeftTestData; }
            set { this.SetPropertyValue<TestDataBase>(ref _AsLeftTestData, value, "AsLeftTestData"); }
        }

        /// <summary>
        /// 数据项ID
        /// </summary>
        public string TestItemID
        {
            get { return _TestItemID; }
            set { this.SetPropertyValue(ref _TestItemID, value, "TestItemID"); }
        }

        /// <summary>
        /// 数据项名称
        /// </summary>
        public string ItemName
        {
            get { return _Name; }
            set { this.SetPropertyValue(ref _Name, value, "ItemName"); }
        }

        /// <summary>
        /// AsFound数据项的结果
        /// </summary>
        public CalibrationRecordTestItemStatus AsFoundTestStatus
        {
            get { return _AsFoundTestStatus; }
            set
            {
                this.SetPropertyValue(ref _AsFoundTestStatus, value, "AsFoundTestStatus", true);

                // In JJG mode Status shows only the as-found description until as-left data
                // exists, then "<found>/<left>". Outside JJG mode it shows only the as-found
                // description. The test data is read at the moment the status is set, so data
                // should be assigned before statuses for Status to be current.
                if (JJGCalibrationMode)
                {
                    if (this.AsLeftTestData == null)
                    {
                        Status = string.Format(CalibrationRecordTestItemStatus.Parse(AsFoundTestStatus.StatusID).Description);
                    }
                    else
                    {
                        Status = string.Format("{0}/{1}", CalibrationRecordTestItemStatus.Parse(AsFoundTestStatus.StatusID).Description
                         , CalibrationRecordTestItemStatus.Parse(AsLeftTestStatus.StatusID).Description);
                    }
                }
                else
                {
                    Status = string.Format("{0}", CalibrationRecordTestItemStatus.Parse(AsFoundTestStatus.StatusID).Description);
                }
            }
        }

        /// <summary>
        /// AsLeft数据项的结果
        /// </summary>
        public CalibrationRecordTestItemStatus AsLeftTestStatus
        {
            get { return _AsLeftTestStatus; }
            set
            {
                this.SetPropertyValue(ref _AsLeftTestStatus, value, "AsLeftTestStatus", true);

                // Status changes here only in JJG mode, where it shows the as-left description
                // alone until as-found data exists. Outside JJG mode the text set by the as-found
                // status stays.
                if (JJGCalibrationMode)
                {
                    if (this.AsFoundTestData == null)
                    {
                        Status = string.Format(CalibrationRecordTestItemStatus.Parse(AsLeftTestStatus.StatusID).Description);
                    }
                    else
                    {
                        Status = string.Format("{0}/{1}", CalibrationRecordTestItemStatus.Parse(AsFoundTestStatus.StatusID).Description 
                        , CalibrationRecordTestItemStatus.Parse(AsLeftTestStatus.StatusID).Description);
                    }
                }
            }
        }

        public string Status
        {
            get { return _Status; }
            set
            {
                this.SetPropertyValue(ref _Status, value, "Status");
            }
        }

        /// <summary>
        /// 逻辑数据
        /// </summary>
        public DataProgramViewModelBase DataProgramViewModel
        {
            get { return _DataProgramViewModel; }
            set { _DataProgramViewModel = value; }
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                this.SetPropertyValue(ref _serialNumber, value, "SerialNumber");
            }
        }

        public string ResourceName
        {
            get { return _resourceName; }
            set
            {
                this.SetPropertyValue(ref _resourceName, value, "ResourceName");
            }
        }

        #endregion

        /// <summary>
        /// 进入检定命令
        /// </summary>
        public IDelegateCommand EnterCalibrationCommand { get; private set; }

        private string _EnterCalibrationView;

        public string EnterCalibrationView
        {
            get { return _EnterCalibrationView; }
            set { this.SetPropertyValue(ref _EnterCalibrationView, value, "EnterCalibrationView"); }
        }

        private string _EnterCalibrationViewModel;

        public string EnterCalibrationViewModel
        {
            get { return _EnterCalibrationViewModel; }
            set { this.SetPropertyValue(ref _EnterCalibrationViewModel, value, "EnterCalibrationViewModel"); }
        }

        public TestItem()
        {
            // The command has no can-execute predicate, so it is always available to the view.
            this.EnterCalibrationCommand = new DelegateCommand(EnterCalibration);
        }

        /// <summary>
        /// MEF composition fills this through [Import]; it stays null on an instance that is never
        /// composed.
        /// </summary>
        [Import]
        public IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Does nothing when TestItemID is empty or when the locator cannot resolve a view model
        /// for it.
        /// </summary>
        private void EnterCalibration()
        {
            Cal2.DomainModel.Calibration.TestItemViewModelBase testItemViewModel = null;
            object testItemObject;

            if (!string.IsNullOrEmpty(TestItemID))
            {
                //获取数据项Model
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(TestItemID, out testItemObject))
                    return;
                testItemViewModel = testItemObject as Cal2.DomainModel.Calibration.TestItemViewModelBase;

                //指定模式
                testItemViewModel.JJGCalibrationMode = JJGCalibrationMode;
                //指定AsFound数据
                testItemViewModel.BackUpAsFoundTestData = AsFoundTestData;
                //指定AsLeft数据
                testItemViewModel.BackUpAsLeftTestData = AsLeftTestData;

                //检查运行时条件
                if (!testItemViewModel.Validate())
                {
                    // The variable names are the reverse of their roles: the information caption
                    // is passed first and the validation-failed text second, matching the argument
                    // order of the other ShowInfo calls.
                    var title = LanguageHelper.Instance.GetString("LANG_MOUDLE_DATACENTER_VALIDFAILED");
                    var message = LanguageHelper.Instance.GetString("LANG_MOUDLE_DATACENTER_INFORMATION");
                    ACalMessageBox.ShowInfo(message, title);
                    return;
                }

                //初始化Model
                testItemViewModel.InitializationItem();

                // The title is set after InitializationItem, so ItemName replaces any title set
                // during initialization.
                testItemViewModel.Title = ItemName;

                //显示Model的View
                bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, testItemViewModel.View, testItemViewModel, this.DataProgramViewModel.View);
                // Only an explicit true result writes anything back; false or null keeps the
                // previous data on this item and in the record.
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // Each returned set goes both to this item, where its setter notifies the
                    // list, and to the record, so both refer to the same object.
                    this.AsFoundTestData = testItemViewModel.BackUpAsFoundTestData;
                    this.DataProgramViewModel.CalRecord.AsFoundData = testItemViewModel.BackUpAsFoundTestData;

                    this.AsLeftTestData = testItemViewModel.BackUpAsLeftTestData;
                    this.DataProgramViewModel.CalRecord.AsLeftData = testItemViewModel.BackUpAsLeftTestData;
                }
            }
        }
    }
}
