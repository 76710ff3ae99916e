/*
 * A view model for one unit-under-test panel in a calibration program window. It holds the unit's
 * info, its test data and calibration record, the panel layout, and the commands its view binds
 * to. Each panel belongs to one parent program (pressure, process or electrical), chosen by
 * constructor overload, and most actions branch on which of the three parent references is
 * non-null. Construction runs InitializeUUTTestPanelViewModel and the subclass's
 * InitializeTestData, then format, TDAP and graph setup. Saving hands the panel to the parent's
 * BuildAndSaveCalibrationRecord, while BuildCalibrationRecord fills the CalibrationRecord from the
 * unit, the active profile and global settings. Typed readings feed the pressure parent's dial
 * control, and the modal prompts block the calling thread by polling ModalDialog.
 */
using Cal2.Core;
using Cal2.Core.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Wpf.Modules.TestProgramBase.Camera;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Cal2.DomainModel.Calibration.SetPointData;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Core.Services;
using Cal2.Windows.Interfaces;
using Cal2Chart.Helper;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.ModuleBase.Views;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    /// <summary>
    /// Subclasses must supply InitializeTestData. They may override the empty virtual hooks: graph
    /// setup and refresh, data format, device closing, recognizer correction, tapping, the dial
    /// focus message and the test-item unbinding used by ClearOtherTestItemBinding.
    /// </summary>
    public abstract class UUTTestPanelViewModelBase : Cal2.Windows.Mvvm.ViewModel, ISequencedObject
    {
        /// <summary>
        /// Set only if the instance is composed through MEF, so it is still null while a
        /// constructor runs. OpenTestDataWindow, SelectNotPassCause and ImageRecognitionFeedback
        /// show their views through it, while EditTestItem resolves its own IUIVisualizer from
        /// ServiceLocator.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        #region Fields

        private int _SequenceNumber;
        private Device.Base.ParallelCollectorBoardParameterInfo _SelectedParallelCollectorBoardParameterInfo;
        private Device.Base.ParallelCollectorChannelParameterInfo _SelectedParallelCollectorChannelParameterInfo;
        private int _PanelWidth;
        private int _PanelHeight;
        /// <summary>
        /// Empty until PanelID is first read. That read caches the unit's UUTID, or a new Cal2Guid
        /// when the UUTID is empty, so the ID stays fixed afterwards even if UUTInfo is replaced.
        /// </summary>
        private string _PanelID = "";
        /// <summary>
        /// Starts at 1, and the UUTInfoColumns setter keeps it between 1 and 4.
        /// </summary>
        private int _UUTInfoColumns = 1;
        private bool _IsReSavedCalibrationRecord;   //是否为重新保存的记录.重新保存的记录，可能已经加入“有效结论记录库”
        private List<int> _ChannelNumList;
        private int _DeviceIndex;
        private int _ChannelNum;
        private bool _IsShowDeviceIndex = true;
        private string _ChannelName;
        private int _BoardNum;
        private bool _IsValidChannelNum;
        private bool _IsValidMultimeter;
        private bool _IsCollectingData;
        private string _UUTDataInputInterval;
        private string _UUTDataInputFormat;
        private bool _IsCheckedSave;
        /// <summary>
        /// SaveUUTPanelTestData and UploadUUTPanelTestData raise it to true at the start of a save.
        /// They lower it on the paths where the panel stays open, and it stays true when the panel
        /// is removed after saving.
        /// </summary>
        private bool _IsSavingCalNotFinished = false;
        private bool _IsConfirmUUTValue;
        private double _RefValue;
        private double _UUTValue;
        private double _NotTappedUUTValue;
        private double _TappedUUTValue;
        private string _NotTappedUUTValueString;
        private string _TappedUUTValueString;
        private double _CurrentPressureValue;
        /// <summary>
        /// Passed to ImageOfReading.Save and Rename together with the test data's ID. It stays
        /// empty unless a subclass assigns it.
        /// </summary>
        protected string ImageFileName = string.Empty;
        private string _NotTappedUUTValueImageFileID;
        private string _TappedUUTValueImageFileID;
        /// <summary>
        /// These defaults are used when the CameraSetting section of the settings INI file has no
        /// parsable integer. InitializeUUTTestPanelViewModel overwrites them from the
        /// CompressionQuality and CompressedSizeLimit keys, and both SaveCameraImage overloads pass
        /// them to ImageOfReading.Save.
        /// </summary>
        protected int CompressionQuality = 90;
        protected int CompressedSizeLimit = 20;
        private string _RefValueString;
        private string _RefUnitString;
        private string _UUTValueString;
        private string _UUTValueForegroundString;
        private string _UUTUnitString;
        private string _NoSupportMultimeterPrompt;
        private string _UUTNumber;
        private string _UUTNumberText;
        private UUTBaseInfo _UUTInfo;
        private CalibrationRecord _CalRecord;
        private PressureTestProgramBaseViewModel _TestProgramViewModel;
        private ProcessTestProgramBaseViewModel _PROTestProgramViewModel;
        private ElectricalTestProgramBaseViewModel _ElectricalTestProgramViewModel;
        private TestDataBase _UUTTestData;
        private TestDataBase _OtherItemTestData;
        private SetPointDataBase _SelectedPressureSetPointData;
        private TestProgramConfiguration _TestConfiguration;
        private bool _IsShowShrinkUUTTestPanelButton = false;
        private bool _IsShowErrorGraphButton = false;
        private bool _IsShowErrorGraph;
        private bool _IsShowUseConditionButton;
        private bool _IsAsFoundSaveOption;
        private bool _IsAsLeftSaveOption;
        private string _CalRemark;
        /// <summary>
        /// White is the unhighlighted state. SetNumericUpDownBackground switches it to DarkSeaGreen
        /// for input indexes 0 and 2, and ClearNumericUpDownBackground restores white.
        /// </summary>
        private Brush _BackgroundUUTValue = Brushes.White;
        private ScanedCameraDisplay _ScanedCamera;
        /// <summary>
        /// Public backing field of OriginalPanelWidth, so writing it directly raises no
        /// property-changed notification. ExtendUUTTestPanelWidth stores the current width here so
        /// that ShrinkUUTTestPanelWidth can restore it.
        /// </summary>
        public int _OriginalPanelWidth;

        /// <summary>
        /// 不确定度评定数据
        /// </summary>
        public UncertaintyEvaluationRecord _UncertaintyRecord;
        private bool _IsRetest = false;
        private bool _IsUserCalibrationSupported = false;
        private bool _IsSupportsDirectWriteDataCalibration;
        private Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase _ChannelInfo;
        private string _BindingChannelText;
        /// <summary>
        /// Re-entry guard for GotUUTDataInputFocus. While it is true, a nested focus event is
        /// marked handled and ignored. The handler sets it before its work and clears it again
        /// before returning.
        /// </summary>
        protected bool handleNumericUpDownGetFocus = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Pressure-program overload. _TestProgramViewModel is assigned before
        /// InitializeUUTTestPanelViewModel, so the pressure parent is already visible to the
        /// commands, the Gen2 check, InitializeTestData and the graph setup that the helper runs.
        /// </summary>
        public UUTTestPanelViewModelBase(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig,PressureTestProgramBaseViewModel ptpViewModel)
        {
            UUTInfo = uutInfo;
            // The label comes from GlobalParam's GetMajorNumberTitle. The process overload and
            // EditUUTInfo build it instead from the chosen setting's Name plus a colon.
            UUTNumberText = GlobalParam.Instance.GetMajorNumberTitle();
            _TestProgramViewModel = ptpViewModel;
            // The helper already assigns the command set, calls InitializeTestData,
            // InitializeOtherItemTestData and SetUUTDataFormat, and reads the camera settings.
            // This overload repeats those calls below, so overrides of these hooks must tolerate
            // being called more than once during construction.
            InitializeUUTTestPanelViewModel(uutInfo, testConfig);
            // The number comes from the first identifier setting flagged IsMajor, checked in this
            // order: consignation, factory, sample, DUT, reserve one, reserve two. If none is
            // major, UUTNumber keeps its default of null.
            if (GlobalParam.Instance.ConsignationNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ConsignationNo;
            }
            else if (GlobalParam.Instance.FactoryNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.FactoryNo;
            }
            else if (GlobalParam.Instance.SampleNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.SampleNo;
            }
            else if (GlobalParam.Instance.DUTNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.DUTNo;
            }
            else if (GlobalParam.Instance.ReserveNoOneSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ReserveNoOne;
            }
            else if (GlobalParam.Instance.ReserveNoTwoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ReserveNoTwo;
            }
            _TestConfiguration = testConfig;
            // The field was assigned directly without notification, so a change event for
            // TestProgramViewModel is raised when the parent reports IsGen2Recognizer. A null
            // parent counts as false through the null-coalescing operator.
            if (TestProgramViewModel?.IsGen2Recognizer??false)
            {
                RaisePropertyChanged("TestProgramViewModel");
            }
            EditUUTInfoCommand = new Cal2.Windows.Mvvm.DelegateCommand(EditUUTInfo, () => this.CanEditUUTInfo);
            OpenTestDataWindowCommand = new Cal2.Windows.Mvvm.DelegateCommand(OpenTestDataWindow, () => this.CanOpenTestDataWindow);
            CloseUUTTestPanelCommand = new Cal2.Windows.Mvvm.DelegateCommand(CloseUUTTestPanel, () => this.CanCloseUUTTestPanel);
            SaveUUTPanelTestDataCommand = new Cal2.Windows.Mvvm.DelegateCommand(SaveUUTPanelTestData, () => this.CanSaveUUTPanelTest);
            ExtendUUTTestPanelWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(ExtendUUTTestPanelWidth, () => this.CanExtendUUTTestPanelWidth);
            ShrinkUUTTestPanelWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(ShrinkUUTTestPanelWidth, () => this.CanShrinkUUTTestPanelWidth);
            UUTGotFocusCommand = new Cal2.Windows.Mvvm.DelegateCommand<RoutedEventArgs>(GotUUTDataInputFocus);
            UUTLostFocusCommand = new Cal2.Windows.Mvvm.DelegateCommand<RoutedEventArgs>(LoseUUTDataInputFocus);
            ShowErrorGraphCommand = new Cal2.Windows.Mvvm.DelegateCommand(ShowErrorGraph);
            ResetConfirmedDUTValueCommand = new Cal2.Windows.Mvvm.DelegateCommand(ResetConfirmedDUTValue);
            SetDefaultValueCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetDefaultValue, () => this.CanPaddingTestData);
            SelectNotPassCauseCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(SelectNotPassCause);
            OpenChannelMenuCommand = new Cal2.Windows.Mvvm.DelegateCommand(OpenChannelMenu);
            SelectedChannelCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(SelectedChannel);
            EditTestItemCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(EditTestItem);
            // Only this pressure overload creates ZeroCalibrationStateManualChangeCommand and
            // ImageRecognitionFeedbackCommand. Under the process and electrical overloads both
            // properties stay null.
            ZeroCalibrationStateManualChangeCommand = new Cal2.Windows.Mvvm.DelegateCommand(ZeroCalibrationStateManualChange);
            ImageRecognitionFeedbackCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(ImageRecognitionFeedback);
            _TestProgramViewModel = ptpViewModel;            
            // InitializeTestData is abstract and runs during base construction, before the derived
            // constructor body executes. An override therefore cannot rely on fields that the
            // derived constructor assigns.
            InitializeTestData();
            InitializeOtherItemTestData();
            SetUUTDataFormat();
            // InitializeTDAP copies UUTInfo.IsTDAPDevice into IsTDAPDevice. The electrical
            // overload skips this call and assigns the property directly at the end.
            InitializeTDAP();
            // The use-condition button is shown only for JJG configurations; every other standard
            // hides it.
            if (testConfig.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsShowUseConditionButton = true;
            }
            else
            {
                IsShowUseConditionButton = false;
            }
            // The error-graph button and InitialGraph apply only to ISO17025 configurations whose
            // unit type is not a pressure switch. Otherwise the button keeps its default of false
            // and no graph setup runs.
            if (testConfig.Configuration.StandardType == IndustryStandardType.ISO17025 && uutInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES)
            {
                IsShowErrorGraphButton = true;
                InitialGraph();
            }
        }

        /// <summary>
        /// Process-program overload. Unlike the pressure and electrical overloads, it labels the
        /// major number with the chosen setting's Name plus a colon, as EditUUTInfo does. It also
        /// re-assigns the parent through the PROTestProgramViewModel property after the field was
        /// set directly.
        /// </summary>
        public UUTTestPanelViewModelBase(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ProcessTestProgramBaseViewModel ptpViewModel)
        {
            UUTInfo = uutInfo;
            _PROTestProgramViewModel = ptpViewModel;
            InitializeUUTTestPanelViewModel(uutInfo, testConfig);
            if (GlobalParam.Instance.ConsignationNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ConsignationNo;
                // Each branch pairs the identifier value from UUTInfo with its setting's display
                // name. For example, a consignation setting named "Order No" yields the label
                // "Order No:".
                UUTNumberText = GlobalParam.Instance.ConsignationNoSetting.Name + ":";
            }
            else if (GlobalParam.Instance.FactoryNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.FactoryNo;
                UUTNumberText = GlobalParam.Instance.FactoryNoSetting.Name + ":";
            }
            else if (GlobalParam.Instance.SampleNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.SampleNo;
                UUTNumberText = GlobalParam.Instance.SampleNoSetting.Name + ":";
            }
            else if (GlobalParam.Instance.DUTNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.DUTNo;
                UUTNumberText = GlobalParam.Instance.DUTNoSetting.Name + ":";
            }
            else if (GlobalParam.Instance.ReserveNoOneSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ReserveNoOne;
                UUTNumberText = GlobalParam.Instance.ReserveNoOneSetting.Name + ":";
            }
            else if (GlobalParam.Instance.ReserveNoTwoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ReserveNoTwo;
                UUTNumberText = GlobalParam.Instance.ReserveNoTwoSetting.Name + ":";
            }
            // InitializeUUTTestPanelViewModel has already stored this configuration; storing it
            // again here leaves the same reference in place.
            _TestConfiguration = testConfig;
            if (TestProgramViewModel?.IsGen2Recognizer ?? false)
            {
                RaisePropertyChanged("TestProgramViewModel");
            }
            EditUUTInfoCommand = new Cal2.Windows.Mvvm.DelegateCommand(EditUUTInfo, () => this.CanEditUUTInfo);
            OpenTestDataWindowCommand = new Cal2.Windows.Mvvm.DelegateCommand(OpenTestDataWindow, () => this.CanOpenTestDataWindow);
            CloseUUTTestPanelCommand = new Cal2.Windows.Mvvm.DelegateCommand(CloseUUTTestPanel, () => this.CanCloseUUTTestPanel);
            SaveUUTPanelTestDataCommand = new Cal2.Windows.Mvvm.DelegateCommand(SaveUUTPanelTestData, () => this.CanSaveUUTPanelTest);
            ExtendUUTTestPanelWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(ExtendUUTTestPanelWidth, () => this.CanExtendUUTTestPanelWidth);
            ShrinkUUTTestPanelWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(ShrinkUUTTestPanelWidth, () => this.CanShrinkUUTTestPanelWidth);
            UUTGotFocusCommand = new Cal2.Windows.Mvvm.DelegateCommand<RoutedEventArgs>(GotUUTDataInputFocus);
            UUTLostFocusCommand = new Cal2.Windows.Mvvm.DelegateCommand<RoutedEventArgs>(LoseUUTDataInputFocus);
            ShowErrorGraphCommand = new Cal2.Windows.Mvvm.DelegateCommand(ShowErrorGraph);
            ResetConfirmedDUTValueCommand = new Cal2.Windows.Mvvm.DelegateCommand(ResetConfirmedDUTValue);
            SetDefaultValueCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetDefaultValue, () => this.CanPaddingTestData);
            SelectNotPassCauseCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(SelectNotPassCause);
            PROTestProgramViewModel = ptpViewModel;
            InitializeTestData();
            InitializeOtherItemTestData();
            SetUUTDataFormat();
            InitializeTDAP();
            if (testConfig.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsShowUseConditionButton = true;
            }
            else
            {
                IsShowUseConditionButton = false;
            }
            if (testConfig.Configuration.StandardType == IndustryStandardType.ISO17025 && uutInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES)
            {
                IsShowErrorGraphButton = true;
                InitialGraph();
            }
#pragma warning disable CS0108 // “UUTTestPanelViewModelBase.IsTDAPDevice”隐藏继承的成员“ViewModel.IsTDAPDevice”。如果是有意隐藏，请使用 new 关键字。
            // This IsTDAPDevice is the property declared in this class, which hides the inherited
            // ViewModel member; that is why CS0108 is suppressed around the assignment.
            IsTDAPDevice = UUTInfo.IsTDAPDevice;
#pragma warning restore CS0108 // “UUTTestPanelViewModelBase.IsTDAPDevice”隐藏继承的成员“ViewModel.IsTDAPDevice”。如果是有意隐藏，请使用 new 关键字。
        }

        /// <summary>
        /// Electrical-program overload. UUTInfo is not set before the helper call because
        /// InitializeUUTTestPanelViewModel assigns it first. The channel-menu, channel-selection
        /// and test-item commands come from the helper. The zero-check and image-feedback commands
        /// are not created, and InitializeTDAP is not called.
        /// </summary>
        public UUTTestPanelViewModelBase(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig, ElectricalTestProgramBaseViewModel ptpViewModel)
        {
            _ElectricalTestProgramViewModel = ptpViewModel;
            InitializeUUTTestPanelViewModel(uutInfo, testConfig);
            // The label is fetched after the helper runs. The number below follows the same
            // IsMajor precedence as the other overloads.
            UUTNumberText = GlobalParam.Instance.GetMajorNumberTitle();
            if (GlobalParam.Instance.ConsignationNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ConsignationNo;
            }
            else if (GlobalParam.Instance.FactoryNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.FactoryNo;
            }
            else if (GlobalParam.Instance.SampleNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.SampleNo;
            }
            else if (GlobalParam.Instance.DUTNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.DUTNo;
            }
            else if (GlobalParam.Instance.ReserveNoOneSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ReserveNoOne;
            }
            else if (GlobalParam.Instance.ReserveNoTwoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ReserveNoTwo;
            }
            _TestConfiguration = testConfig;
            if (TestProgramViewModel?.IsGen2Recognizer ?? false)
            {
                RaisePropertyChanged("TestProgramViewModel");
            }
            EditUUTInfoCommand = new Cal2.Windows.Mvvm.DelegateCommand(EditUUTInfo, () => this.CanEditUUTInfo);
            OpenTestDataWindowCommand = new Cal2.Windows.Mvvm.DelegateCommand(OpenTestDataWindow, () => this.CanOpenTestDataWindow);
            CloseUUTTestPanelCommand = new Cal2.Windows.Mvvm.DelegateCommand(CloseUUTTestPanel, () => this.CanCloseUUTTestPanel);
            SaveUUTPanelTestDataCommand = new Cal2.Windows.Mvvm.DelegateCommand(SaveUUTPanelTestData, () => this.CanSaveUUTPanelTest);
            ExtendUUTTestPanelWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(ExtendUUTTestPanelWidth, () => this.CanExtendUUTTestPanelWidth);
            ShrinkUUTTestPanelWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(ShrinkUUTTestPanelWidth, () => this.CanShrinkUUTTestPanelWidth);
            UUTGotFocusCommand = new Cal2.Windows.Mvvm.DelegateCommand<RoutedEventArgs>(GotUUTDataInputFocus);
            UUTLostFocusCommand = new Cal2.Windows.Mvvm.DelegateCommand<RoutedEventArgs>(LoseUUTDataInputFocus);
            ShowErrorGraphCommand = new Cal2.Windows.Mvvm.DelegateCommand(ShowErrorGraph);
            ResetConfirmedDUTValueCommand = new Cal2.Windows.Mvvm.DelegateCommand(ResetConfirmedDUTValue);
            SetDefaultValueCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetDefaultValue, () => this.CanPaddingTestData);
            SelectNotPassCauseCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(SelectNotPassCause);
            // The field was set before the helper ran. Assigning the property here routes the
            // parent through SetPropertyValue as well.
            ElectricalTestProgramViewModel = ptpViewModel;
            InitializeTestData();
            InitializeOtherItemTestData();
            SetUUTDataFormat();
            if (testConfig.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsShowUseConditionButton = true;
            }
            else
            {
                IsShowUseConditionButton = false;
            }
            if (testConfig.Configuration.StandardType == IndustryStandardType.ISO17025 && uutInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES)
            {
                IsShowErrorGraphButton = true;
                InitialGraph();
            }
#pragma warning disable CS0108 // “UUTTestPanelViewModelBase.IsTDAPDevice”隐藏继承的成员“ViewModel.IsTDAPDevice”。如果是有意隐藏，请使用 new 关键字。
            IsTDAPDevice = UUTInfo.IsTDAPDevice;
#pragma warning restore CS0108 // “UUTTestPanelViewModelBase.IsTDAPDevice”隐藏继承的成员“ViewModel.IsTDAPDevice”。如果是有意隐藏，请使用 new 关键字。
        }
        #endregion

        #region Process Panel's Info

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public abstract void InitializeTestData();

        /// <summary>
        /// Shared setup called by all three constructors. It stores the unit and configuration,
        /// creates the command set (including channel menu, channel selection and test-item
        /// editing), and runs the test-data, other-item and format hooks. It then sets button
        /// visibility by standard and finally loads the camera compression settings.
        /// </summary>
        protected void InitializeUUTTestPanelViewModel(UUTBaseInfo uutInfo, TestProgramConfiguration testConfig)
        {
            UUTInfo = uutInfo;
            _TestConfiguration = testConfig;
            // When this helper is called from the process or electrical overload,
            // TestProgramViewModel is still null, so the Gen2 check evaluates to false and no
            // notification is raised.
            if (TestProgramViewModel?.IsGen2Recognizer ?? false)
            {
                RaisePropertyChanged("TestProgramViewModel");
            }
            EditUUTInfoCommand = new Cal2.Windows.Mvvm.DelegateCommand(EditUUTInfo, () => this.CanEditUUTInfo);
            OpenTestDataWindowCommand = new Cal2.Windows.Mvvm.DelegateCommand(OpenTestDataWindow, () => this.CanOpenTestDataWindow);
            CloseUUTTestPanelCommand = new Cal2.Windows.Mvvm.DelegateCommand(CloseUUTTestPanel, () => this.CanCloseUUTTestPanel);
            SaveUUTPanelTestDataCommand = new Cal2.Windows.Mvvm.DelegateCommand(SaveUUTPanelTestData, () => this.CanSaveUUTPanelTest);
            ExtendUUTTestPanelWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(ExtendUUTTestPanelWidth, () => this.CanExtendUUTTestPanelWidth);
            ShrinkUUTTestPanelWidthCommand = new Cal2.Windows.Mvvm.DelegateCommand(ShrinkUUTTestPanelWidth, () => this.CanShrinkUUTTestPanelWidth);
            UUTGotFocusCommand = new Cal2.Windows.Mvvm.DelegateCommand<RoutedEventArgs>(GotUUTDataInputFocus);
            UUTLostFocusCommand = new Cal2.Windows.Mvvm.DelegateCommand<RoutedEventArgs>(LoseUUTDataInputFocus);
            ShowErrorGraphCommand = new Cal2.Windows.Mvvm.DelegateCommand(ShowErrorGraph);
            ResetConfirmedDUTValueCommand = new Cal2.Windows.Mvvm.DelegateCommand(ResetConfirmedDUTValue);
            SetDefaultValueCommand = new Cal2.Windows.Mvvm.DelegateCommand(SetDefaultValue, () => this.CanPaddingTestData);
            SelectNotPassCauseCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(SelectNotPassCause);
            OpenChannelMenuCommand = new Cal2.Windows.Mvvm.DelegateCommand(OpenChannelMenu);
            SelectedChannelCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(SelectedChannel);
            EditTestItemCommand = new Cal2.Windows.Mvvm.DelegateCommand<object>(EditTestItem);
            InitializeTestData();
            InitializeOtherItemTestData();
            SetUUTDataFormat();
            if (testConfig.Configuration.StandardType == IndustryStandardType.JJG)
            {
                IsShowUseConditionButton = true;
            }
            else
            {
                IsShowUseConditionButton = false;
            }
            if (testConfig.Configuration.StandardType == IndustryStandardType.ISO17025 && uutInfo.UUTType.UUTTypeID != UUTTypeConstant.P_SWITCHES)
            {
                IsShowErrorGraphButton = true;
                InitialGraph();
            }
            // Reads CompressionQuality from the CameraSetting section of the user's settings INI.
            // A missing or non-integer value makes TryParse fail, so the default of 90 is kept.
            string compressionQualityString = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "CompressionQuality");
            int compressionQuality;
            if (int.TryParse(compressionQualityString, out compressionQuality))
            {
                CompressionQuality = compressionQuality;
            }
            // CompressedSizeLimit follows the same rule with a default of 20. Neither parsed value
            // is range-checked here; each is passed on as read.
            string compressedSizeLimitString = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "CompressedSizeLimit");
            int compressedSizeLimit;
            if (int.TryParse(compressedSizeLimitString, out compressedSizeLimit))
            {
                CompressedSizeLimit = compressedSizeLimit;
            }
        }

        /// <summary>
        /// Acts only for panels under a pressure program. It identifies the focused numeric input
        /// by its control name and loads that reading into CurrentPressureValue, which also drives
        /// the dial control. It then tells the parent which input is active, that this panel owns
        /// the dial, and that the dial is disabled while typing.
        /// </summary>
        protected virtual void GotUUTDataInputFocus(RoutedEventArgs e)
        {
            if (TestProgramViewModel != null)
            {
                //按下Button.Enter按钮时,NumericUpDown获取不了Focus事件，导致事件无法触发。故进行异常处理
                Cal2.Metro.Controls.NumericUpDown nud = e.Source as Cal2.Metro.Controls.NumericUpDown;
                // Sources other than a NumericUpDown, and focus events that arrive while the guard
                // is set, are marked handled and dropped. A focus raised from inside this handler
                // therefore cannot recurse.
                if (nud == null || handleNumericUpDownGetFocus)
                {
                    e.Handled = true;
                    return;
                }
                handleNumericUpDownGetFocus = true;
                // Index mapping shared with the parent: 0 is the not-tapped reading, 1 the tapped
                // reading, 2 the single reading, and 3 any other NumericUpDown. For index 3,
                // CurrentPressureValue is left as it was.
                if (nud.Name.Equals("nudNotTappedUUTValue"))
                {
                    CurrentPressureValue = NotTappedUUTValue;
                    TestProgramViewModel.CurrentNumericUpDownIndex = 0;
                }
                else if (nud.Name.Equals("nudTappedUUTValue"))
                {
                    CurrentPressureValue = TappedUUTValue;
                    TestProgramViewModel.CurrentNumericUpDownIndex = 1;
                }
                else if (nud.Name.Equals("nudUUTValue"))
                {
                    CurrentPressureValue = UUTValue;
                    TestProgramViewModel.CurrentNumericUpDownIndex = 2;
                }
                else
                    TestProgramViewModel.CurrentNumericUpDownIndex = 3;

                // The parent keeps this panel as the dial's focus owner. LoseUUTDataInputFocus
                // re-enables the dial but does not clear this reference.
                TestProgramViewModel.DialControlFocusUUTPanel = this;
                TestProgramViewModel.DisableDialControl = true;
                e.Handled = true;
                // Clearing the guard closes the re-entry window opened above, so the next genuine
                // focus event is processed again.
                handleNumericUpDownGetFocus = false;
            }
        }

        /// <summary>
        /// Only the pressure parent's dial is re-enabled. The process and electrical parents have
        /// no dial control here.
        /// </summary>
        protected virtual void LoseUUTDataInputFocus(RoutedEventArgs e)
        {
            if (TestProgramViewModel != null)
            {
                TestProgramViewModel.DisableDialControl = false;
            }
        }

        /// <summary>
        /// The base returns null, so callers must handle a null message unless a subclass overrides
        /// this method.
        /// </summary>
        public virtual DialControlGotFocusMessage CreateDialControlGotFocusMessage()
        {
            return null;
        }

        /// <summary>
        /// 清除输入框背景色
        /// </summary>
        public virtual void ClearNumericUpDownBackground()
        {
            BackgroundUUTValue = Brushes.White;
        }

        /// <summary>
        /// 根据输入框序号设置背景色
        /// </summary>
        /// <param name="index">输入框序号</param>
        public virtual void SetNumericUpDownBackground(int index)
        {
            // Indexes 0 and 2 are the not-tapped and single-reading inputs in
            // GotUUTDataInputFocus's numbering. Index 1 (tapped), index 3 and any other value
            // reset to white, because this base tracks only one background brush.
            if (index == 0 || index == 2)
            {
                BackgroundUUTValue = Brushes.DarkSeaGreen;
            }
            else
            {
                BackgroundUUTValue = Brushes.White;
            }
        }

        public virtual void SetNumericUpDownValue(int index, double value)
        {
        }
        #endregion

        public IDelegateCommand ShowErrorGraphCommand
        {
            get;
            private set;
        }

        #region Chart
        /// <summary>
        /// Holds the points bound to the error chart. The base never fills it, because InitialGraph
        /// and RefreshGraph are empty hooks that subclasses implement.
        /// </summary>
        private ObservableCollection<Cal2Chart.Helper.ChartPoint> _ChartPoint;
        public ObservableCollection<Cal2Chart.Helper.ChartPoint> ChartPoint
        {
            get
            {
                return _ChartPoint;
            }
            set
            {
                SetPropertyValue(ref _ChartPoint, value, () => this.ChartPoint);
            }
        }

        private string _ChartTitle;
        public string ChartTitle
        {
            get
            {
                return _ChartTitle;
            }
            set
            {
                SetPropertyValue(ref _ChartTitle, value, () => this.ChartTitle);
            }
        }

        private string _ChartHorTitle;
        public string ChartHorTitle
        {
            get
            {
                return _ChartHorTitle;
            }
            set
            {
                SetPropertyValue(ref _ChartHorTitle, value, () => this.ChartHorTitle);
            }
        }

        private string _ChartVerTitle;
        public string ChartVerTitle
        {
            get
            {
                return _ChartVerTitle;
            }
            set
            {
                SetPropertyValue(ref _ChartVerTitle, value, () => this.ChartVerTitle);
            }
        }
        private Range<double>? _HorizontalRange;
        public Range<double>? HorizontalRange
        {
            get
            {
                return _HorizontalRange;
            }
            set
            {
                SetPropertyValue(ref _HorizontalRange, value, () => this.HorizontalRange);
            }
        }

        private bool _IsShowErrorLineDataLable;
        public bool IsShowErrorLineDataLable
        {
            get { return _IsShowErrorLineDataLable; }
            set { SetPropertyValue(ref _IsShowErrorLineDataLable, value); }
        }

        /// <summary>
        /// Defaults to Percent, so CombineVerticalHeader produces the percent header until a
        /// subclass switches the axis to Value.
        /// </summary>
        private VerticalAxisType _ChartVerticalAxisType = VerticalAxisType.Percent;
        public VerticalAxisType ChartVerticalAxisType
        {
            get { return _ChartVerticalAxisType; }
            set { SetPropertyValue(ref _ChartVerticalAxisType, value); }
        }

        private Range<double>? _VerticalRange;
        public Range<double>? VerticalRange
        {
            get
            {
                return _VerticalRange;
            }
            set
            {
                SetPropertyValue(ref _VerticalRange, value, () => this.VerticalRange);
            }
        }

        /// <summary>
        /// SetVerticalRangeByAccuracy sets the min and max ranges to the same scaled band as
        /// VerticalRange. It sets them to null when the accuracy type gives no tolerance-based
        /// band.
        /// </summary>
        private Range<double>? _MinVerticalRange;
        public Range<double>? MinVerticalRange
        {
            get
            {
                return _MinVerticalRange;
            }
            set
            {
                SetPropertyValue(ref _MinVerticalRange, value, () => this.MinVerticalRange);
            }
        }

        private Range<double>? _MaxVerticalRange;
        public Range<double>? MaxVerticalRange
        {
            get
            {
                return _MaxVerticalRange;
            }
            set
            {
                SetPropertyValue(ref _MaxVerticalRange, value, () => this.MaxVerticalRange);
            }
        }

        /// <summary>
        /// The graph is refreshed before the visibility toggle, so its data is current when it is
        /// shown. The refresh also runs on the click that hides it.
        /// </summary>
        public virtual void ShowErrorGraph()
        {
            RefreshGraph();
            IsShowErrorGraph = !IsShowErrorGraph;
        }

        /// <summary>
        /// 初始化图形
        /// </summary>
        public virtual void InitialGraph()
        {
        }

        /// <summary>
        /// 刷新图形
        /// </summary>
        public virtual void RefreshGraph()
        {
        }

        /// <summary>
        /// 组合图表纵坐标标题
        /// </summary>
        /// <param name="unitString"></param>
        /// <returns></returns>
        public virtual string CombineVerticalHeader(string unitString)
        {
            // Only Value and Percent are mapped; any other axis type returns null. For example,
            // Value with unitString "kPa" puts kPa into the localized header format, while Percent
            // puts "%" there whatever unit is passed.
            string resultUnitString = null;
            switch (ChartVerticalAxisType)
            {
                case VerticalAxisType.Value:
                    resultUnitString = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), unitString);
                    break;
                case VerticalAxisType.Percent:
                    resultUnitString = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), "%");
                    break;
            }

            return resultUnitString;
        }

        /// <summary>
        /// 根据压力表设定的示值范围设置横坐标范围
        /// </summary>
        /// <param name="pressureGaugeInfo"></param>
        public virtual void SetHorizontalByPressureGaugeRange(PressureGaugeInfo pressureGaugeInfo)
        {
            // Adds a margin of 10% of the span on each side and puts the ends in order. Example:
            // Down 0 and Up 1.6 give an offset of 0.16 and a range of -0.16 to 1.76. A reversed
            // range, Down 1.6 and Up 0, gives the same result through the else branch.
            double offSet = Math.Abs((pressureGaugeInfo.Range.Up.P - pressureGaugeInfo.Range.Down.P) * 0.1);
            if (pressureGaugeInfo.Range.Down.P <= pressureGaugeInfo.Range.Up.P)
            {
                HorizontalRange = new Range<double>(pressureGaugeInfo.Range.Down.P - offSet, pressureGaugeInfo.Range.Up.P + offSet);
            }
            else
            {
                HorizontalRange = new Range<double>(pressureGaugeInfo.Range.Up.P - offSet, pressureGaugeInfo.Range.Down.P + offSet);
            }
        }

        /// <summary>
        /// 根据准确度，设置纵坐标范围
        /// </summary>
        /// <param name="pressureGaugeInfo"></param>
        public virtual void SetVerticalRangeByAccuracy(PressureGaugeInfo pressureGaugeInfo)
        {
            // Only FullSpan, VerificationLevel and Grade accuracies produce a tolerance-based
            // band. Every other type falls back to a fixed -1 to 1 range with no min or max
            // limits.
            if ((pressureGaugeInfo.Accuracy.Type == AccuracyType.FullSpan) ||
                (pressureGaugeInfo.Accuracy.Type == AccuracyType.VerificationLevel) ||
                (pressureGaugeInfo.Accuracy.Type == AccuracyType.Grade))
            {
                //取上下限压力的允许误差最大值，进行放大
                double tolerance = pressureGaugeInfo.GetTolerancePercent(pressureGaugeInfo.Range.Down.P, pressureGaugeInfo.Range.Down.P);
                // The tolerance percent returned for the arguments passed above becomes a
                // symmetric band, scaled by 2.2 to leave room beyond ±tolerance. Example: a
                // tolerance of 1.6 gives -3.52 to 3.52 for the current, min and max ranges alike.
                Range<double> range = new Range<double>(-tolerance, tolerance);
                VerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
                MinVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
                MaxVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            }
            else
            {
                Range<double> range = new Range<double>(-1, 1);
                VerticalRange = range;
                MinVerticalRange = null;
                MaxVerticalRange = null;
            }
        }

        #endregion

        #region Test Data

        /// <summary>
        /// 初始化其它检定项目数据
        /// </summary>
        public virtual void InitializeOtherItemTestData()
        {
            // With null-conditionals the lifted comparison is false when the configuration or its
            // item list is missing, so nothing happens then. When items exist, the current
            // UUTTestData, if any, receives them.
            if (TestConfiguration?.Configuration?.CalibrationItemList?.Count > 0)
            {
                UUTTestData?.InitialCalibrationItems(TestConfiguration.Configuration.CalibrationItemList);
            }
        }

        public virtual void InitializeTDAP()
        {
            // The pressure and process constructors call this method; the electrical constructor
            // copies the same flag inline.
            if (UUTInfo.IsTDAPDevice)
                IsTDAPDevice = true;
            else
                IsTDAPDevice = false;
        }

        /// <summary>
        /// 设置测试数据的标准器准确度
        /// </summary>
        /// <param name="refAccuracy"></param>
        public virtual void SetReferenceAccuracyOfTestData(ReferenceAccuracy refAccuracy)
        {
            // Does nothing when there is no test data yet, so the accuracy is not remembered for
            // data created later.
            if (UUTTestData != null)
                UUTTestData.ReferenceAccuracy = refAccuracy;
        }

        /// <summary>
        /// 设置测试数据的标准值小数位数
        /// </summary>
        public virtual void SetReferenceDecimalDigitsOfTestData()
        {
            // Picks the reference-value rounding method for the configured unit type from the
            // matching GlobalParam section. A type not listed leaves the enum default. Only
            // MatchTheDigitCountOfTheReference changes anything: the test data then takes the
            // pressure parent's reference decimal digits, which requires TestProgramViewModel to
            // be set.
            if (UUTTestData != null && TestConfiguration != null && TestConfiguration.Configuration != null)
            {
                ReferenceValueRoundingMethod roundingMethod = default(ReferenceValueRoundingMethod);
                switch (TestConfiguration.Configuration.CurrentUUTType.UUTTypeID)
                {
                    case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                    case UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE:
                        roundingMethod = GlobalParam.Instance.DialPressureGauge.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:
                        roundingMethod = GlobalParam.Instance.PrecisionPressureGauge.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
                        roundingMethod = GlobalParam.Instance.DigitalPressureGauge.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_TRANSMITTER:
                        roundingMethod = GlobalParam.Instance.PressureTransmitter.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_SWITCHES:
                        roundingMethod = GlobalParam.Instance.PressureSwitch.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_SENSOR:
                        roundingMethod = GlobalParam.Instance.PressureSensor.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_CONTROLLER:
                        roundingMethod = GlobalParam.Instance.PressureController.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_SPHYGMOMANOMETER:
                        roundingMethod = GlobalParam.Instance.Sphygmomanometer.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_PRESSURE_REGULATOR:
                        roundingMethod = GlobalParam.Instance.PressureRegulator.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER:
                        roundingMethod = GlobalParam.Instance.PressureRegulatorWithFlowmeter.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE:
                        roundingMethod = GlobalParam.Instance.LocomotivePressureGauge.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_IPCONVERTERS:
                        roundingMethod = GlobalParam.Instance.IPConverters.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_ANEROID_BAROMETER:
                        roundingMethod = GlobalParam.Instance.AneroidBarometer.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_DIGITAL_BAROMETER:
                        roundingMethod = GlobalParam.Instance.DigitalBarometer.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR:
                        roundingMethod = GlobalParam.Instance.AtmosphericPressureSensor.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_PRESSURE_SCANNER:
                        roundingMethod = GlobalParam.Instance.PressureScanner.ReferenceValueRoundMehtod;
                        break;
                    case UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR:
                        roundingMethod = GlobalParam.Instance.BloodPressureSimulator.ReferenceValueRoundMehtod;
                        break;
                }
                if (roundingMethod == ReferenceValueRoundingMethod.MatchTheDigitCountOfTheReference)
                {
                    UUTTestData.ReferenceDecimalDigits = TestProgramViewModel.PressureReferenceDigitDecimals;
                }
            }
        }

        /// <summary>
        /// 信息回填
        /// </summary>
        public virtual void EditUUTInfo()
        {
            // The base ref overload never writes dialogResult. The parent follow-ups below
            // therefore run only when a subclass override reports true, while
            // InitializeOtherItemTestData runs in every case.
            bool dialogResult = false;
            EditUUTInfo(ref dialogResult);
            if (TestProgramViewModel != null && dialogResult)
                TestProgramViewModel.InitDUTCalibrationProfile(this);
            if (PROTestProgramViewModel != null && dialogResult)
                PROTestProgramViewModel.AutoRenameUUTPanel();
            InitializeOtherItemTestData();
        }

        public virtual void EditUUTInfo(ref bool dialogResult)
        {
            // Refreshes the major number and its label from UUTInfo, which the edit may have
            // changed. It uses the same setting precedence as the constructors.
            if (GlobalParam.Instance.ConsignationNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ConsignationNo;
                UUTNumberText = GlobalParam.Instance.ConsignationNoSetting.Name + ":";
            }
            else if (GlobalParam.Instance.FactoryNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.FactoryNo;
                UUTNumberText = GlobalParam.Instance.FactoryNoSetting.Name + ":";
            }
            else if (GlobalParam.Instance.SampleNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.SampleNo;
                UUTNumberText = GlobalParam.Instance.SampleNoSetting.Name + ":";
            }
            else if (GlobalParam.Instance.DUTNoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.DUTNo;
                UUTNumberText = GlobalParam.Instance.DUTNoSetting.Name + ":";
            }
            else if (GlobalParam.Instance.ReserveNoOneSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ReserveNoOne;
                UUTNumberText = GlobalParam.Instance.ReserveNoOneSetting.Name + ":";
            }
            else if (GlobalParam.Instance.ReserveNoTwoSetting.IsMajor)
            {
                UUTNumber = UUTInfo.ReserveNoTwo;
                UUTNumberText = GlobalParam.Instance.ReserveNoTwoSetting.Name + ":";
            }
            SetUUTDataFormat();
            // The base IsIndictorInfoChange always returns true. A false from an override skips
            // the range handling below and also InitialGraph.
            if (!IsIndictorInfoChange())
                return;

            if (TestProgramViewModel != null)
            {
                // Range handling applies only to pressure gauges under a pressure parent that has
                // a profile, and only when both the gauge's range and the profile's range are
                // non-empty.
                PressureGaugeInfo pressureGaugeInfo = UUTInfo as PressureGaugeInfo;
                if (pressureGaugeInfo != null && TestProgramViewModel.CalibrationProfile != null
                    && !pressureGaugeInfo.Range.IsEmpty() && !TestProgramViewModel.CalibrationProfile.Range.IsEmpty())
                {
                    if (CalRecord != null)
                    {
                        // Any as-found and as-left data on the record are cleared before the test
                        // data is rebuilt or dropped.
                        CalRecord.AsFoundData = null;
                        CalRecord.AsLeftData = null;
                    }
                    // Ranges are compared by their string form. With a single panel, the profile
                    // follows the gauge: its range is replaced, set points are re-divided from the
                    // configuration, and test data is rebuilt. With several panels the profile
                    // stays as it is.
                    if (pressureGaugeInfo.Range.ToString() != TestProgramViewModel.CalibrationProfile.Range.ToString())
                    {
                        if (TestProgramViewModel.UUTTestPanels.Count == 1)
                        {
                            TestProgramViewModel.CalibrationProfile.Range = pressureGaugeInfo.Range;
                            TestProgramViewModel.CalibrationProfile.AutoDivideSetPoints(TestConfiguration.Configuration);
                            InitializeTestData();
                        }
                        else
                        {
                            // Setting null through the UUTTestData setter still unbinds the old
                            // data and clears its cached reading images.
                            UUTTestData = null;
                        }
                    }
                    else
                    {
                        InitializeTestData();
                    }
                }
            }
            // The graph hook runs after any range outcome, including when this panel's test data
            // was set to null.
            InitialGraph();
        }

        /// <summary>
        /// 被检表信息是否变更
        /// </summary>
        public virtual bool IsIndictorInfoChange()
        {
            return true;
        }

        /// <summary>
        /// 设置数据输入格式
        /// </summary>
        public virtual void SetUUTDataFormat()
        {
        }

        /// <summary>
        /// Passing null makes SetCalRecordData assign nothing, so the record keeps whatever
        /// as-found and as-left data it already holds.
        /// </summary>
        public virtual bool BuildCalibrationRecord()
        {
            return BuildCalibrationRecord(null);
        }

        /// <summary>
        /// 生成检定记录
        /// </summary>
        /// <param name="dataType">数据类型</param>
        public virtual bool BuildCalibrationRecord(TestDataType dataType)
        {
            // Builds or updates _CalRecord in place and returns true. If any step throws, the
            // exception goes to ExceptionHelper and the method returns false; fields set before
            // the failure keep their new values.
            try
            {
                // A record is created only when none exists, and it is stamped with its creation
                // time. Later calls reuse and overwrite it.
                if (_CalRecord == null)
                {
                    _CalRecord = new CalibrationRecord();
                    _CalRecord.CreateDate = DateTime.Now;
                }
                // DataSource is reset to the enum default on every build.
                _CalRecord.DataSource = default(CalRecordDataSource);
                _CalRecord.TestConfiguration = TestConfiguration;
                _CalRecord.UUTConfiguration = TestConfiguration.Configuration;
                // The configuration's work medium is written onto the UUTInfo object itself, so
                // the change is visible wherever that object is shared.
                if (UUTInfo != null)
                    UUTInfo.WorkMeidum = TestConfiguration.WorkMedium;
                _CalRecord.UUTInfo = UUTInfo;
                SetCalRecordData(dataType);

                // A record without CalibrationInfo, or without a RecordNo, is treated as new and
                // receives a freshly defaulted CalibrationInfo marked InCalibration. An already
                // numbered record keeps its info, and only its environment is refreshed from the
                // pressure profile in the else branch.
                if (_CalRecord.CalibrationInfo == null || _CalRecord.CalibrationInfo.RecordNo == null)
                {
                    _CalRecord.CalibrationInfo = new CalibrationInfo();
                    _CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
                    DataAccess.GlobalDAO.SetCalibrationDefaultValue(_CalRecord.CalibrationInfo, TestConfiguration.Configuration);

                    // The unit's own cycle and interval settings apply when there is no pressure
                    // parent, in the traditional model, or when stations are not supported.
                    // Otherwise they apply only if this panel's station is in DUT association
                    // mode.
                    bool useUUTCalInterval = !(TestProgramViewModel != null && !TestConfiguration.UsingTraditionalModel) || !TestProgramViewModel.IsSupportStation;
                    if (!useUUTCalInterval)
                    {
                        PressureTestProgramStationViewModel station = TestProgramViewModel.TestProgramStations.FirstOrDefault(t => t.UUTPanel == this);
                        useUUTCalInterval = station != null && station.DUTAssociationMode;
                    }
                    if (useUUTCalInterval)
                    {
                        if (_CalRecord.UUTInfo.IsCycleCal.HasValue)
                            _CalRecord.CalibrationInfo.IsCycleCal = _CalRecord.UUTInfo.IsCycleCal;
                        if (_CalRecord.UUTInfo.CalInterval.HasValue)
                            _CalRecord.CalibrationInfo.CalIntervalValue = _CalRecord.UUTInfo.CalInterval;
                        if (_CalRecord.UUTInfo.CalIntervalDateType != null)
                            _CalRecord.CalibrationInfo.CalIntervalDateType = _CalRecord.UUTInfo.CalIntervalDateType.ID;
                    }

                    // Profile source: when several parents are set, the later checks win, so
                    // electrical overrides process, which overrides pressure. When none is set, a
                    // new pressure profile is filled from stored environment info, the current
                    // time and the logged-in user's full name.
                    CalibrationProfileBase calibrationProfile = null;
                    if (_TestProgramViewModel?.CalibrationProfile != null)
                    {
                        calibrationProfile = _TestProgramViewModel.CalibrationProfile;
                    }
                    if (_PROTestProgramViewModel?.CalibrationProfile != null)
                    {
                        calibrationProfile = _PROTestProgramViewModel.CalibrationProfile;
                    }
                    if (_ElectricalTestProgramViewModel?.CalibrationProfile != null)
                    {
                        calibrationProfile = _ElectricalTestProgramViewModel.CalibrationProfile;
                    }
                    if (calibrationProfile == null)
                    {
                        calibrationProfile = new PressureCalibrationProfile();
                        DataAccess.GlobalDAO.GetEnvironmentInfo(calibrationProfile);
                        calibrationProfile.CalibrationDate = DateTime.Now;
                        calibrationProfile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                    }
                    SetEnvironmentInfo(calibrationProfile);
                    _CalRecord.CalibrationInfo.Verifier = calibrationProfile.Verifier;
                    _CalRecord.CalibrationInfo.CalibrationDate = calibrationProfile.CalibrationDate;
                    // Guards an unset date: a default DateTime has year 1, which is below 1900 and
                    // is replaced by the current time.
                    if (_CalRecord.CalibrationInfo.CalibrationDate.Year < 1900)
                        _CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
                    // The due date is computed only when both the interval type object and the
                    // interval value are present.
                    if (_CalRecord.CalibrationInfo.CalIntervalDateTypeObject != null && _CalRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    {
                        CalRecord.CalibrationInfo.DueDate = DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate,
                            CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
                    }
                    _CalRecord.CalibrationInfo.InstallPerson = "";
                    _CalRecord.CalibrationInfo.InstallDate = null;
                    _CalRecord.CalibrationInfo.VerificationDate = null;
                    // Received date and fee come from the linked UUT when one exists, otherwise
                    // from the unit info itself.
                    _CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.UUT != null ? CalRecord.UUTInfo.UUT.ReceiveDate : CalRecord.UUTInfo.ReceivedDate;
                    _CalRecord.CalibrationInfo.CertificateNo = "";
                    _CalRecord.CalibrationInfo.Auditor = "";
                    _CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.UUT != null ? CalRecord.UUTInfo.UUT.CalFee : CalRecord.UUTInfo.CalFee;
                    _CalRecord.CalibrationInfo.RestrictedCondition = string.Empty;
                }
                else
                {
                    if (_TestProgramViewModel?.CalibrationProfile != null)
                        SetEnvironmentInfo(_TestProgramViewModel.CalibrationProfile);
                }

                // With an environment device enabled, the pressure profile's environment
                // overwrites what was set above, for new and existing records alike.
                if (GlobalParam.Instance.EnableEnvironmentDevice && _TestProgramViewModel?.CalibrationProfile != null)
                {
                    SetEnvironmentInfo(_TestProgramViewModel.CalibrationProfile);
                }

                // JJG records default to Verification, then take the unit's own business type or,
                // when it has none, the parent program's. Every other standard always gets
                // Calibration.
                if (_CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    _CalRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Verification;
                    if (TestProgramViewModel != null)
                    {
                        if (_CalRecord.UUTInfo.BusinessType.HasValue)
                            _CalRecord.CalibrationInfo.BusinessType = _CalRecord.UUTInfo.BusinessType.Value;
                        else
                            _CalRecord.CalibrationInfo.BusinessType = TestProgramViewModel.BusinessType;
                    }
                    if (PROTestProgramViewModel != null)
                    {
                        if (_CalRecord.UUTInfo.BusinessType.HasValue)
                            _CalRecord.CalibrationInfo.BusinessType = _CalRecord.UUTInfo.BusinessType.Value;
                        else
                            _CalRecord.CalibrationInfo.BusinessType = PROTestProgramViewModel.BusinessType;
                    }
                    if (ElectricalTestProgramViewModel != null)
                    {
                        if (_CalRecord.UUTInfo.BusinessType.HasValue)
                            _CalRecord.CalibrationInfo.BusinessType = _CalRecord.UUTInfo.BusinessType.Value;
                        else
                            _CalRecord.CalibrationInfo.BusinessType = ElectricalTestProgramViewModel.BusinessType;
                    }
                }
                else
                {
                    _CalRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Calibration;
                }

                // SnHelper assigns the record number only after the calibration info and business
                // type above are in place.
                Cal2.Wpf.Business.Helper.SnHelper.SetRecordNo(_CalRecord, null);
                if (TestConfiguration.Configuration.CalibrationItemList != null)
                {
                    // Only calibration items whose service condition ID matches the unit's are
                    // copied, into a new collection. The unit's ServiceCondition must be set
                    // whenever the configuration has an item list.
                    _CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(
                        TestConfiguration.Configuration.CalibrationItemList.Where(t => t.ServiceCondition.ID == CalRecord.UUTInfo.ServiceCondition.ID));
                }

                // Lab info is looked up for the logged-in user. Its calibration place is then
                // replaced by the parent profile's CalPlace when that is non-empty and lab info
                // was found.
                _CalRecord.CalibrationInfo.LabInfo = DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                if (TestProgramViewModel != null)
                {
                    if (_CalRecord.CalibrationInfo.LabInfo != null && TestProgramViewModel.CalibrationProfile != null && !string.IsNullOrEmpty(TestProgramViewModel.CalibrationProfile.CalPlace))
                        _CalRecord.CalibrationInfo.LabInfo.CalPlace = TestProgramViewModel.CalibrationProfile.CalPlace;
                }
                if (PROTestProgramViewModel != null)
                {
                    if (_CalRecord.CalibrationInfo.LabInfo != null && PROTestProgramViewModel.CalibrationProfile != null && !string.IsNullOrEmpty(PROTestProgramViewModel.CalibrationProfile.CalPlace))
                        _CalRecord.CalibrationInfo.LabInfo.CalPlace = PROTestProgramViewModel.CalibrationProfile.CalPlace;
                }
                if (ElectricalTestProgramViewModel != null)
                {
                    if (_CalRecord.CalibrationInfo.LabInfo != null && ElectricalTestProgramViewModel.CalibrationProfile != null && !string.IsNullOrEmpty(ElectricalTestProgramViewModel.CalibrationProfile.CalPlace))
                        _CalRecord.CalibrationInfo.LabInfo.CalPlace = ElectricalTestProgramViewModel.CalibrationProfile.CalPlace;
                }

                _CalRecord.CalibrationInfo.ImportIndustryNorms(TestConfiguration.Configuration.IndustryNorms);
                if (TestProgramViewModel != null)
                {
                    // Reference devices and measurement standards come from the parent program. A
                    // parent whose UsingMeasurementStandardInfos is null gets an empty standards
                    // collection instead.
                    _CalRecord.CalibrationInfo.CalibrationDeviceList = TestProgramViewModel.GetUsingReferences();
                    if (TestProgramViewModel.UsingMeasurementStandardInfos != null)
                        _CalRecord.CalibrationInfo.MeasurementStandarList = TestProgramViewModel.GetUsingMeasurementStandars();
                    else
                        _CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
                }
                if (PROTestProgramViewModel != null)
                {
                    _CalRecord.CalibrationInfo.CalibrationDeviceList = PROTestProgramViewModel.GetUsingReferences();
                    if (PROTestProgramViewModel.UsingMeasurementStandardInfos != null)
                        _CalRecord.CalibrationInfo.MeasurementStandarList = PROTestProgramViewModel.GetUsingMeasurementStandars();
                    else
                        _CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
                }
                if (ElectricalTestProgramViewModel != null)
                {
                    _CalRecord.CalibrationInfo.CalibrationDeviceList = ElectricalTestProgramViewModel.GetUsingReferences();
                    if (ElectricalTestProgramViewModel.UsingMeasurementStandardInfos != null)
                        _CalRecord.CalibrationInfo.MeasurementStandarList = ElectricalTestProgramViewModel.GetUsingMeasurementStandars();
                    else
                        _CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
                }

                // When the global option allows it, a unit not marked for cycle calibration gets
                // no due date and no interval. Both false and null count as not marked, read from
                // the linked UUT when present.
                if (GlobalParam.Instance.AllowNotCalculateCalibrationCycle)
                {
                    if ((CalRecord.UUTInfo.UUT != null ? CalRecord.UUTInfo.UUT.IsCycleCal : CalRecord.UUTInfo.IsCycleCal) != true)
                    {
                        CalRecord.CalibrationInfo.DueDate = null;
                        CalRecord.CalibrationInfo.CalIntervalDateTypeObject = DomainModel.Common.CalibrationIntervalDateType.None;
                        CalRecord.CalibrationInfo.CalIntervalValue = null;
                    }
                }

                _CalRecord.UpdateDate = DateTime.Now;
                _CalRecord.JJGCalibrationMode = IsCalibrationMode;
                // The operator is the running application's login user, read through IApp. The
                // verifier is then reset to the logged-in user's full name even on existing
                // records, unless the station settings below override it.
                IApp app = Application.Current as IApp;
                _CalRecord.Operator = app.LoginUser;
                CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

                // In pressure station mode, the profile's calibration date keeps its day but takes
                // the current time of day. That value becomes both the record's calibration date
                // and its CreateDate. Operator, fee and, when allowed, the verifier come from the
                // station profile.
                if (TestProgramViewModel != null && TestProgramViewModel.CalibrationProfile != null
                    && !TestProgramViewModel.TestConfiguration.UsingTraditionalModel && TestProgramViewModel.IsSupportStation)
                {
                    DateTime profileDate = TestProgramViewModel.CalibrationProfile.CalibrationDate;
                    TestProgramViewModel.CalibrationProfile.CalibrationDate = new DateTime(profileDate.Year, profileDate.Month, profileDate.Day,
                        DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    _CalRecord.CalibrationInfo.CalibrationDate = _CalRecord.CreateDate = TestProgramViewModel.CalibrationProfile.CalibrationDate;
                    _CalRecord.Operator = TestProgramViewModel.CalibrationProfile.Verifier;
                    _CalRecord.CalibrationInfo.CalFee = _CalRecord.UUTInfo.CalFee;
                    if (TestProgramViewModel.CanSetVerifierAndAuditor)
                    {
                        if (TestProgramViewModel.IsShowVerifier)
                        {
                            _CalRecord.CalibrationInfo.Verifier = TestProgramViewModel.CalibrationProfile.Verifier;
                        }
                        // Showing the auditor marks the record and its info as audited. Hiding it
                        // clears the auditor and resets both audit status flags to null.
                        if (TestProgramViewModel.IsShowAuditor)
                        {
                            _CalRecord.CalibrationInfo.Auditor = TestProgramViewModel.Auditor;
                            _CalRecord.CalibrationInfo.AuditStatus = true;
                            _CalRecord.AuditStatus = true;
                        }
                        else
                        {
                            _CalRecord.CalibrationInfo.Auditor = string.Empty;
                            _CalRecord.CalibrationInfo.AuditStatus = null;
                            _CalRecord.AuditStatus = null;
                        }
                    }
                }

                // Electrical parents always apply the date merge, without the station-mode check
                // the other two use, so their CalibrationProfile must be non-null here. Verifier
                // and auditor are copied only when all three visibility flags are on.
                if (ElectricalTestProgramViewModel != null)
                {
                    DateTime profileDate = ElectricalTestProgramViewModel.CalibrationProfile.CalibrationDate;
                    ElectricalTestProgramViewModel.CalibrationProfile.CalibrationDate = new DateTime(profileDate.Year, profileDate.Month, profileDate.Day,
                        DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    _CalRecord.CalibrationInfo.CalibrationDate = _CalRecord.CreateDate = ElectricalTestProgramViewModel.CalibrationProfile.CalibrationDate;
                    _CalRecord.Operator = ElectricalTestProgramViewModel.CalibrationProfile.Verifier;
                    _CalRecord.CalibrationInfo.CalFee = _CalRecord.UUTInfo.CalFee;
                    if (ElectricalTestProgramViewModel.CanSetVerifierAndAuditor && ElectricalTestProgramViewModel.IsShowVerifier && ElectricalTestProgramViewModel.IsShowAuditor)
                    {
                        CalRecord.CalibrationInfo.Verifier = ElectricalTestProgramViewModel.CalibrationProfile.Verifier;
                        CalRecord.CalibrationInfo.Auditor = ElectricalTestProgramViewModel.Auditor;
                    }
                }

                // Process station mode follows the pressure branch, except that audit status flags
                // are left untouched and verifier and auditor need all three flags.
                if (PROTestProgramViewModel != null && !PROTestProgramViewModel.TestConfiguration.UsingTraditionalModel && PROTestProgramViewModel.IsSupportStation)
                {
                    DateTime profileDate = PROTestProgramViewModel.CalibrationProfile.CalibrationDate;
                    PROTestProgramViewModel.CalibrationProfile.CalibrationDate = new DateTime(profileDate.Year, profileDate.Month, profileDate.Day,
                        DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    _CalRecord.CalibrationInfo.CalibrationDate = _CalRecord.CreateDate = PROTestProgramViewModel.CalibrationProfile.CalibrationDate;
                    _CalRecord.Operator = PROTestProgramViewModel.CalibrationProfile.Verifier;
                    _CalRecord.CalibrationInfo.CalFee = _CalRecord.UUTInfo.CalFee;
                    if (PROTestProgramViewModel.CanSetVerifierAndAuditor && PROTestProgramViewModel.IsShowVerifier && PROTestProgramViewModel.IsShowAuditor)
                    {
                        CalRecord.CalibrationInfo.Verifier = PROTestProgramViewModel.CalibrationProfile.Verifier;
                        CalRecord.CalibrationInfo.Auditor = PROTestProgramViewModel.Auditor;
                    }
                }

                // The record was changed through the field rather than the property, so the change
                // notification is raised explicitly.
                RaisePropertyChanged("CalRecord");
                return true;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// AsFoundAndAsLeft places the same UUTTestData instance in both slots, so later edits to
        /// one show in the other. Any other value, including null, assigns nothing.
        /// </summary>
        public virtual void SetCalRecordData(TestDataType dataType)
        {
            if (dataType == TestDataType.AsFound)
            {
                _CalRecord.AsFoundData = UUTTestData;
            }
            else if (dataType == TestDataType.AsLeft)
            {
                _CalRecord.AsLeftData = UUTTestData;
            }
            else if (dataType == TestDataType.AsFoundAndAsLeft)
            {
                _CalRecord.AsFoundData = _CalRecord.AsLeftData = UUTTestData;
            }
        }

        /// <summary>
        /// 设置环境信息
        /// </summary>
        /// <param name="calibrationProfile"></param>
        public virtual void SetEnvironmentInfo(CalibrationProfileBase calibrationProfile)
        {
            // Requires _CalRecord and its CalibrationInfo to exist. Copies temperature, humidity
            // and atmosphere with their units, plus the environment range settings and the range
            // flag.
            _CalRecord.CalibrationInfo.Temperature = calibrationProfile.Temperature;
            _CalRecord.CalibrationInfo.TemperatureUnit = calibrationProfile.TemperatureUnit;
            _CalRecord.CalibrationInfo.Humidity = calibrationProfile.Humidity;
            _CalRecord.CalibrationInfo.Atmosphere = calibrationProfile.AtmosphereValue;
            _CalRecord.CalibrationInfo.AtmosphereUnit = calibrationProfile.AtmosphereUnit;
            _CalRecord.CalibrationInfo.EnvitonmentTemperatureRange = calibrationProfile.EnvitonmentTemperatureRange;
            _CalRecord.CalibrationInfo.EnvitonmentHumidityRange = calibrationProfile.EnvitonmentHumidityRange;
            _CalRecord.CalibrationInfo.EnvitonmentAtmosphereRange = calibrationProfile.EnvitonmentAtmosphereRange;
            _CalRecord.CalibrationInfo.IsEnvironmentRange = calibrationProfile.IsEnvironmentRange;
        }

        public virtual void ImportOtherItemTestData()
        {
        }

        public virtual void ExportItemTestData()
        {
        }

        /// <summary>
        /// 打开检测数据界面
        /// </summary>
        public virtual void OpenTestDataWindow()
        {
            // Stops the alarm audio first. If the configuration names a data program, its view
            // model is resolved by that name and opened with the current record over the parent
            // program's window. An empty name, or one the locator cannot resolve, leaves without
            // further action.
            if (TestProgramViewModel != null)
            {
                TestProgramViewModel.StopAlarmAudio();
            }
            if (PROTestProgramViewModel != null)
            {
                PROTestProgramViewModel.StopAlarmAudio();
            }
            // Requires TestConfiguration.Configuration.DataProcessorDefinition to exist.
            string dataProgram = TestConfiguration.Configuration.DataProcessorDefinition.DataProgram;
            object located = null;
            bool? dialogResult = null;
            if (!string.IsNullOrEmpty(dataProgram))
            {
                if (!ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgram, out located))
                    return;
                DataProgramViewModelBase dataProgramViewModel = located as DataProgramViewModelBase;
                dataProgramViewModel.IsTestProgramEntry = true;
                // The selected set point is cleared before the data program is created from
                // CalRecord.
                SelectedPressureSetPointData = null;
                dataProgramViewModel.CreateByCalibrationRecord(CalRecord);
                if (TestProgramViewModel != null)
                {
                    // If several parents were set, each would show the dialog in turn, and the
                    // last result would decide.
                    dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, dataProgramViewModel.View, dataProgramViewModel, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
                }
                if (PROTestProgramViewModel != null)
                {
                    dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, dataProgramViewModel.View, dataProgramViewModel, PROTestProgramViewModel.View, PROTestProgramViewModel.MyWindow);
                }
                if (ElectricalTestProgramViewModel != null)
                {
                    dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, dataProgramViewModel.View, dataProgramViewModel, ElectricalTestProgramViewModel.View, ElectricalTestProgramViewModel.MyWindow);
                }
                // On confirmation, the edited record replaces CalRecord through its setter, which
                // unbinds the old record's test data, and the panel is marked as re-saved. Any
                // other dialog result keeps the current record.
                if (dialogResult == true)
                {
                    CalRecord = dataProgramViewModel.CalRecord;
                    IsReSavedCalibrationRecord = true;
                }
            }
        }

        public virtual void OnStoppingCalibration()
        {
            // CloseDevice is empty in the base, so stopping does nothing unless a subclass
            // overrides it.
            CloseDevice();
        }

        /// <summary>
        /// 关闭当前的检定面板
        /// </summary>
        public virtual void CloseUUTTestPanel()
        {
            // Any answer other than Yes cancels. Removal runs through DispatcherInvoke, and when
            // the parent's panel list becomes empty, the parent is reset for a new calibration.
            // Only pressure and process parents are handled here.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MESSAGE_DO_YOU_WANT_CLOSE_THE_WINDOW")) != MessageBoxResult.Yes)
                return;

            DispatcherInvoke(() =>
            {
                if (_TestProgramViewModel != null)
                {
                    _TestProgramViewModel.UUTTestPanels.Remove(this);
                    if (_TestProgramViewModel.UUTTestPanels.Count == 0)
                    {
                        _TestProgramViewModel.InitializeNewCalibrationStatus();
                    }
                }
                if (_PROTestProgramViewModel != null)
                {
                    _PROTestProgramViewModel.UUTTestPanels.Remove(this);
                    if (_PROTestProgramViewModel.UUTTestPanels.Count == 0)
                    {
                        _PROTestProgramViewModel.InitializeNewCalibrationStatus();
                    }
                }
            });
        }

        /// <summary>
        /// 保存当前检定面板的测试数据
        /// </summary>
        public virtual void SaveUUTPanelTestData()
        {
            // Raised before the save. It remains true only when the panel is removed after a
            // successful save the user chose to close.
            IsSavingCalNotFinished = true;
            if (_TestProgramViewModel != null)
            {
                bool saved = _TestProgramViewModel.BuildAndSaveCalibrationRecord(new ObservableCollection<UUTTestPanelViewModelBase> { this }, false, false);
                // Traditional or non-station pressure programs ask whether to close after a
                // successful save, except in adjustment mode. Station mode only reports success or
                // failure and keeps the panel.
                if (TestConfiguration.UsingTraditionalModel || !TestProgramViewModel.IsSupportStation)
                {
                    if (!TestProgramViewModel.IsInAdjustmentMode)
                    {
                        if (saved && ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                            LanguageHelper.Instance.GetString("LANG_MESSAGE_SAVERECORDSUCCESSFULLY_ISCLOSETHISWINDOW")) == MessageBoxResult.Yes)
                        {
                            _TestProgramViewModel.UUTTestPanels.Remove(this);
                            if (_TestProgramViewModel.UUTTestPanels.Count == 0)
                            {
                                _TestProgramViewModel.InitializeNewCalibrationStatus();
                            }
                        }
                        else
                        {
                            IsSavingCalNotFinished = false;
                        }
                    }
                    else
                    {
                        IsSavingCalNotFinished = false;
                    }
                }
                else
                {
                    IsSavingCalNotFinished = false;
                    string message;
                    if (saved)
                    {
                        message = LanguageHelper.Instance.GetString("LANG_COMMON_SAVESUCCESSFULLY");
                    }
                    else
                    {
                        message = LanguageHelper.Instance.GetString("LANG_COMMON_SAVEFAILED");
                    }
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), message);
                }
            }
            if (_PROTestProgramViewModel != null)
            {
                ObservableCollection<UUTTestPanelViewModelBase> panels = new ObservableCollection<UUTTestPanelViewModelBase>();
                panels.Add(this);
                // The process parent uses the two-argument BuildAndSaveCalibrationRecord. A failed
                // save skips the close question through short-circuit evaluation.
                if (_PROTestProgramViewModel.BuildAndSaveCalibrationRecord(panels, false)
                    && ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                    LanguageHelper.Instance.GetString("LANG_MESSAGE_SAVERECORDSUCCESSFULLY_ISCLOSETHISWINDOW")) == MessageBoxResult.Yes)
                {
                    _PROTestProgramViewModel.UUTTestPanels.Remove(this);
                    if (_PROTestProgramViewModel.UUTTestPanels.Count == 0)
                    {
                        _PROTestProgramViewModel.InitializeNewCalibrationStatus();
                    }
                }
                else
                {
                    IsSavingCalNotFinished = false;
                }
            }
        }

        /// <summary>
        /// 保存并上传当前检定面板的测试数据
        /// </summary>
        public virtual void UploadUUTPanelTestData()
        {
            // After a successful save, the upload runs through the finishing-options view model's
            // UploadRecordCommand for this panel alone. Only a failed save lowers the saving flag
            // here, and process or electrical parents are not handled.
            IsSavingCalNotFinished = true;
            if (_TestProgramViewModel != null)
            {
                bool saved = _TestProgramViewModel.BuildAndSaveCalibrationRecord(new ObservableCollection<UUTTestPanelViewModelBase> { this }, false, false);
                if (saved)
                {
                    OperationOptionsOnFinishingTestViewModel optionsViewModel = new OperationOptionsOnFinishingTestViewModel(TestProgramViewModel, new ObservableCollection<UUTTestPanelViewModelBase> { this });
                    optionsViewModel.UploadRecordCommand.Execute(null);
                }
                else
                {
                    IsSavingCalNotFinished = false;
                }
            }
        }

        /// <summary>
        /// 当前检定界面增加宽度
        /// </summary>
        public virtual void ExtendUUTTestPanelWidth()
        {
            // ExtendPanelWidth is 850 in the base, so extending saves the current width, widens
            // the panel to 850 and shows the shrink button. CanExtendUUTTestPanelWidth blocks this
            // while the width is already 850 or more.
            OriginalPanelWidth = PanelWidth;
            PanelWidth = ExtendPanelWidth;
            IsShowShrinkUUTTestPanelButton = true;
        }

        /// <summary>
        /// 当前检定界面减少宽度
        /// </summary>
        public virtual void ShrinkUUTTestPanelWidth()
        {
            // Restores the width saved by ExtendUUTTestPanelWidth. Outside station mode the
            // PanelWidth setter still raises it to PanelMinWidth if needed.
            PanelWidth = OriginalPanelWidth;
            IsShowShrinkUUTTestPanelButton = false;
        }

        public virtual void CloseDevice()
        {
        }
        #endregion

        public bool IsCalibrationMode
        {
            get
            {
                // The pressure parent takes precedence over the process parent. Electrical panels
                // and panels without a parent report false, which BuildCalibrationRecord stores as
                // JJGCalibrationMode.
                if (TestProgramViewModel != null)
                {
                    return TestProgramViewModel.IsCalibrationMode;
                }
                else if (PROTestProgramViewModel != null)
                {
                    return PROTestProgramViewModel.IsCalibrationMode;
                }
                return false;
            }
        }

        /// <summary>
        /// 数据输入时间间隔
        /// </summary>
        public string UUTDataInputInterval
        {
            get
            {
                return _UUTDataInputInterval;
            }
            set
            {
                SetPropertyValue(ref _UUTDataInputInterval, value, "UUTDataInputInterval");
            }
        }
        /// <summary>
        /// 输入格式
        /// </summary>
        public string UUTDataInputFormat
        {
            get
            {
                return _UUTDataInputFormat;
            }
            set
            {
                SetPropertyValue(ref _UUTDataInputFormat, value, "UUTDataInputFormat");
            }
        }

        /// <summary>
        /// 重新保存记录
        /// </summary>
        public bool IsReSavedCalibrationRecord
        {
            get
            {
                return _IsReSavedCalibrationRecord;
            }
            set
            {
                SetPropertyValue(ref _IsReSavedCalibrationRecord, value, () => this.IsReSavedCalibrationRecord);
            }
        }

        /// <summary>
        /// 是否已经完成测试,决定"无法通过原因","不一致的原因"，在“当前数据”列表显示里进行显示
        /// </summary>
        public bool IsCheckedSave
        {
            get
            {
                return _IsCheckedSave;
            }
            set
            {
                SetPropertyValue(ref _IsCheckedSave, value, "IsCheckedSave");
            }
        }

        /// <summary>
        /// Filled by InitChannelNumList with channel numbers from 1 up to the given count.
        /// </summary>
        public List<int> ChannelNumList
        {
            get
            {
                return _ChannelNumList;
            }
            set
            {
                SetPropertyValue(ref _ChannelNumList, value, () => this.ChannelNumList);
            }
        }

        /// <summary>
        /// 设备Index号
        /// </summary>
        public int DeviceIndex
        {
            get
            {
                return _DeviceIndex;
            }
            set
            {
                SetPropertyValue(ref _DeviceIndex, value, () => this.DeviceIndex);
            }
        }

        /// <summary>
        /// 通道号
        /// </summary>
        public int ChannelNum
        {
            get
            {
                return _ChannelNum;
            }
            set
            {
                SetPropertyValue(ref _ChannelNum, value, () => this.ChannelNum);
                // Validity is recomputed on every set. When ChannelNum is positive,
                // ValidChannelNum reads TestProgramViewModel, so a pressure parent must exist by
                // then.
                IsValidChannelNum = ValidChannelNum();
            }
        }

        public bool IsShowDeviceIndex
        {
            get
            {
                return _IsShowDeviceIndex;
            }
            set
            {
                SetPropertyValue(ref _IsShowDeviceIndex, value, () => this.IsShowDeviceIndex);
            }
        }

        public string ChannelName
        {
            get
            {
                return _ChannelName;
            }
            set
            {
                SetPropertyValue(ref _ChannelName, value, () => this.ChannelName);
            }
        }

        /// <summary>
        /// 采集板序号
        /// </summary>
        public int BoardNum
        {
            get
            {
                return _BoardNum;
            }
            set
            {
                SetPropertyValue(ref _BoardNum, value, () => this.BoardNum);
            }
        }

        public string PanelChannelInfo
        {
            get
            {
                // Formats as device#channel; for example, DeviceIndex 2 and ChannelNum 5 give
                // "2#5". Either part being zero yields an empty string.
                if (DeviceIndex == 0 || ChannelNum == 0)
                    return string.Empty;
                else
                    return string.Format("{0}#{1}", DeviceIndex, ChannelNum);
            }
        }

        private bool _IsTDAPDevice;
        /// <summary>
        /// Declared in this class, hiding the inherited ViewModel member of the same name.
        /// InitializeTDAP and the constructors write it.
        /// </summary>
        public bool IsTDAPDevice
        {
            get { return _IsTDAPDevice; }
            set { SetPropertyValue(ref _IsTDAPDevice, value, () => this.IsTDAPDevice); }
        }

        /// <summary>
        /// 通道号是否正确
        /// </summary>
        public bool IsValidChannelNum
        {
            get
            {
                return _IsValidChannelNum;
            }
            set
            {
                SetPropertyValue(ref _IsValidChannelNum, value, () => this.IsValidChannelNum);
            }
        }

        /// <summary>
        /// 万用表是否正确
        /// </summary>
        public bool IsValidMultimeter
        {
            get
            {
                return _IsValidMultimeter;
            }
            set
            {
                SetPropertyValue(ref _IsValidMultimeter, value, "IsValidMultimeter");
            }
        }

        /// <summary>
        /// 是否正处于采集状态
        /// </summary>
        public bool IsCollectingData
        {
            get
            {
                return _IsCollectingData;
            }
            set
            {
                SetPropertyValue(ref _IsCollectingData, value, () => this.IsCollectingData);
            }
        }

        /// <summary>
        /// 信息回填命令
        /// </summary>
        public IDelegateCommand EditUUTInfoCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 打开检测界面
        /// </summary>
        public IDelegateCommand OpenTestDataWindowCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 关闭当前的检定面板
        /// </summary>
        public IDelegateCommand CloseUUTTestPanelCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 保存当前检定面板的测试数据
        /// </summary>
        public IDelegateCommand SaveUUTPanelTestDataCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 当前检定界面增加宽度
        /// </summary>
        public IDelegateCommand ExtendUUTTestPanelWidthCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 当前检定界面减少宽度
        /// </summary>
        public IDelegateCommand ShrinkUUTTestPanelWidthCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// UUT输入框获得焦点操作
        /// </summary>
        public IDelegateCommand UUTGotFocusCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// UUT输入框失去焦点操作
        /// </summary>
        public IDelegateCommand UUTLostFocusCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ResetConfirmedDUTValueCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SetDefaultValueCommand
        {
            get;
            private set;
        }

        public IDelegateCommand SelectNotPassCauseCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 打开选择通道菜单
        /// </summary>
        public IDelegateCommand OpenChannelMenuCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 选择通道菜单
        /// </summary>
        public IDelegateCommand SelectedChannelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 编辑测试项
        /// </summary>
        public IDelegateCommand EditTestItemCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 零点检查状态手动变更
        /// </summary>
        public IDelegateCommand ZeroCalibrationStateManualChangeCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 图像识别反馈
        /// </summary>
        public IDelegateCommand ImageRecognitionFeedbackCommand
        {
            get;
            private set;
        }

        public bool IsConfirmUUTValue
        {
            get
            {
                return _IsConfirmUUTValue;
            }
            set
            {
                // The old value is captured before the set so the routed event can report both
                // values. The event is raised only when SetPropertyValue returns true and a
                // handler is attached.
                bool oldValue = _IsConfirmUUTValue;
                if (SetPropertyValue(ref _IsConfirmUUTValue, value, "IsConfirmUUTValue"))
                {
                    if (IsConfirmUUTValuePropertyChanged != null)
                    {
                        bool newValue = value;
                        RoutedPropertyChangedEventArgs<bool> args = new RoutedPropertyChangedEventArgs<bool>(oldValue, newValue);
                        IsConfirmUUTValuePropertyChanged(this, args);
                    }
                }
            }
        }

        public event RoutedPropertyChangedEventHandler<bool> IsConfirmUUTValuePropertyChanged;

        public bool IsSavingCalNotFinished
        {
            get
            {
                return _IsSavingCalNotFinished;
            }
            set
            {
                SetPropertyValue(ref _IsSavingCalNotFinished, value, "IsSavingCalNotFinished");
            }
        }

        /// <summary>
        /// 活儿测试的参考值
        /// </summary>
        public double RefValue
        {
            get
            {
                return _RefValue;
            }
            set
            {
                SetPropertyValue(ref _RefValue, value, "RefValue");
                // NaN leaves RefValueString at its previous text; other values use default double
                // formatting.
                if (!double.IsNaN(value))
                    RefValueString = value.ToString();
            }
        }

        /// <summary>
        /// UUT值近视看为被测值
        /// </summary>
        public double UUTValue
        {
            get
            {
                return _UUTValue;
            }
            set
            {
                SetPropertyValue(ref _UUTValue, value, "UUTValue");
                // Colors the reading green when it lies strictly inside the set point's tolerance,
                // rounded to 8 decimals, and black otherwise. Example: RefValue 10, tolerance 0.05
                // and UUTValue 10.03 give 0.03 < 0.05, so green; UUTValue 10.05 gives black.
                // RefValue is read here, so set it before UUTValue to get the right color.
                if (SelectedPressureSetPointData != null && Math.Abs(UUTValue - RefValue) < Math.Round(SelectedPressureSetPointData.TestData.GetSingleSetPointTolerance(SelectedPressureSetPointData), 8))
                {
                    UUTValueForegroundString = "#FF008000";
                }
                else
                {
                    UUTValueForegroundString = "#FF000000";
                }

                // Each reading setter also assigns CurrentPressureValue, which forwards the value
                // to the dial control.
                CurrentPressureValue = value;
            }
        }

        /// <summary>
        /// 静止值，自动测试时，2种读数。
        /// </summary>
        public double NotTappedUUTValue
        {
            get
            {
                return _NotTappedUUTValue;
            }
            set
            {
                SetPropertyValue(ref _NotTappedUUTValue, value, "NotTappedUUTValue");
                CurrentPressureValue = value;
            }
        }

        /// <summary>
        /// 震动输入值，自动测试时，2种读数
        /// </summary>
        public double TappedUUTValue
        {
            get
            {
                return _TappedUUTValue;
            }
            set
            {
                SetPropertyValue(ref _TappedUUTValue, value, "TappedUUTValue");
                CurrentPressureValue = value;
            }
        }

        /// <summary>
        /// 静止值，字符串，自动测试时，2种读数。
        /// </summary>
        public string NotTappedUUTValueString
        {
            get
            {
                return _NotTappedUUTValueString;
            }
            set
            {
                SetPropertyValue(ref _NotTappedUUTValueString, value, "NotTappedUUTValueString");
            }
        }

        /// <summary>
        /// 震动输入值，字符串，自动测试时，2种读数
        /// </summary>
        public string TappedUUTValueString
        {
            get
            {
                return _TappedUUTValueString;
            }
            set
            {
                SetPropertyValue(ref _TappedUUTValueString, value, "TappedUUTValueString");
            }
        }

        /// <summary>
        /// 当前测试压力值，用于指针实时变化
        /// </summary>
        public double CurrentPressureValue
        {
            get
            {
                return _CurrentPressureValue;
            }
            set
            {
                SetPropertyValue(ref _CurrentPressureValue, value, () => this.CurrentPressureValue);
                // The value is forwarded to the dial on every set, even when SetPropertyValue
                // found no change.
                SetCurrentPressureValueToDialControl(value);
            }
        }

        /// <summary>
        /// 静止读数的图片ID
        /// </summary>
        public string NotTappedUUTValueImageFileID
        {
            get
            {
                return _NotTappedUUTValueImageFileID;
            }
            set
            {
                SetPropertyValue(ref _NotTappedUUTValueImageFileID, value, () => this.NotTappedUUTValueImageFileID);
            }
        }

        /// <summary>
        /// 震动测试点读数的图片ID
        /// </summary>
        public string TappedUUTValueImageFileID
        {
            get
            {
                return _TappedUUTValueImageFileID;
            }
            set
            {
                SetPropertyValue(ref _TappedUUTValueImageFileID, value, () => this.TappedUUTValueImageFileID);
            }
        }

        public string RefValueString
        {
            get
            {
                return _RefValueString;
            }
            set
            {
                SetPropertyValue(ref _RefValueString, value, "RefValueString");
            }
        }

        public string RefUnitString
        {
            get
            {
                return _RefUnitString;
            }
            set
            {
                SetPropertyValue(ref _RefUnitString, value, "RefUnitString");
            }
        }

        public string UUTValueString
        {
            get
            {
                return _UUTValueString;
            }
            set
            {
                SetPropertyValue(ref _UUTValueString, value, "UUTValueString");
            }
        }

        public string UUTValueForegroundString
        {
            get
            {
                return _UUTValueForegroundString;
            }
            set
            {
                SetPropertyValue(ref _UUTValueForegroundString, value, "UUTValueForegroundString");
            }
        }

        public string UUTUnitString
        {
            get
            {
                return _UUTUnitString;
            }
            set
            {
                SetPropertyValue(ref _UUTUnitString, value, "UUTUnitString");
            }
        }

        /// <summary>
        /// 不支持的万用表提示消息
        /// </summary>
        public string NoSupportMultimeterPrompt
        {
            get
            {
                return _NoSupportMultimeterPrompt;
            }
            set
            {
                SetPropertyValue(ref _NoSupportMultimeterPrompt, value, "NoSupportMultimeterPrompt");
            }
        }

        protected UUTBaseInfo _tempUUTBaseInfo { get; set; }

        /// <summary>
        /// Editing is allowed only while the pressure or process parent is not calibrating. With an
        /// electrical parent or no parent, the command is disabled.
        /// </summary>
        public bool CanEditUUTInfo
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return !_TestProgramViewModel.IsCalibratingStatus();
                }
                else if (_PROTestProgramViewModel != null)
                {
                    return !_PROTestProgramViewModel.IsCalibratingStatus();
                }
                return false;
            }
        }

        public bool CanOpenTestDataWindow
        {
            get
            {                
                // A record without a RecordID cannot be opened. Electrical parents expose
                // IsCalibratingStatus as a property rather than a method.
                if (this.CalRecord == null || string.IsNullOrEmpty(CalRecord.RecordID))
                {
                    return false;
                }
                else
                {
                    if (_TestProgramViewModel != null)
                    {
                        return !_TestProgramViewModel.IsCalibratingStatus();
                    }
                    else if (_PROTestProgramViewModel != null)
                    {
                        return !_PROTestProgramViewModel.IsCalibratingStatus();
                    }
                    else if(_ElectricalTestProgramViewModel!=null)
                    {
                        return !_ElectricalTestProgramViewModel.IsCalibratingStatus;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Closing, saving and default-value padding follow the same rule as editing: they are
        /// enabled only under a non-calibrating pressure or process parent.
        /// </summary>
        public bool CanCloseUUTTestPanel
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return !_TestProgramViewModel.IsCalibratingStatus();
                }
                else if (_PROTestProgramViewModel != null)
                {
                    return !_PROTestProgramViewModel.IsCalibratingStatus();
                }
                return false;
            }
        }

        public bool CanSaveUUTPanelTest
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return !_TestProgramViewModel.IsCalibratingStatus();
                }
                else if (_PROTestProgramViewModel != null)
                {
                    return !_PROTestProgramViewModel.IsCalibratingStatus();
                }
                return false;
            }
        }

        public bool CanPaddingTestData
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return !_TestProgramViewModel.IsCalibratingStatus();
                }
                else if (_PROTestProgramViewModel != null)
                {
                    return !_PROTestProgramViewModel.IsCalibratingStatus();
                }
                return false;
            }
        }

        public bool CanExtendUUTTestPanelWidth
        {
            get
            {
                // The comparisons use ExtendPanelWidth, so shrinking is offered only at exactly
                // the extended width, and extending only below it.
                return PanelWidth < ExtendPanelWidth;
            }
        }

        public bool CanShrinkUUTTestPanelWidth
        {
            get
            {
                return PanelWidth == ExtendPanelWidth;
            }
        }

        /// <summary>
        /// 主编号
        /// </summary>
        public string UUTNumber
        {
            get
            {
                return _UUTNumber;
            }
            set
            {
                SetPropertyValue(ref _UUTNumber, value, "UUTNumber");
            }
        }

        /// <summary>
        /// 主编号标题
        /// </summary>
        public string UUTNumberText
        {
            get
            {
                return _UUTNumberText;
            }
            set
            {
                SetPropertyValue(ref _UUTNumberText, value, "UUTNumberText");
            }
        }

        /// <summary>
        /// 名字，编号
        /// </summary>
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                // On a real change, PanelName is re-announced and the number is copied into
                // UUTInfo, which must be non-null.
                if (SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"))
                {
                    this.RaisePropertyChanged("PanelName");
                    UUTInfo.SequenceNumber = value;
                }
            }
        }

        /// <summary>
        /// 所选的装置板设备的信息
        /// </summary>
        public Device.Base.ParallelCollectorBoardParameterInfo SelectedParallelCollectorBoardParameterInfo
        {
            get
            {
                return _SelectedParallelCollectorBoardParameterInfo;
            }
            set
            {
                SetPropertyValue(ref _SelectedParallelCollectorBoardParameterInfo, value, () => this.SelectedParallelCollectorBoardParameterInfo);
            }
        }

        /// <summary>
        /// 所选的，装置板设备中通道的信息
        /// </summary>
        public Device.Base.ParallelCollectorChannelParameterInfo SelectedParallelCollectorChannelParameterInfo
        {
            get
            {
                return _SelectedParallelCollectorChannelParameterInfo;
            }
            set
            {
                SetPropertyValue(ref _SelectedParallelCollectorChannelParameterInfo, value, () => this.SelectedParallelCollectorChannelParameterInfo);
            }
        }

        public string PanelID
        {
            get
            {
                // Chosen once and then cached. The first read requires UUTInfo to be set.
                if (string.IsNullOrEmpty(_PanelID))
                {
                    _PanelID = UUTInfo.UUTID;

                    if (string.IsNullOrEmpty(_PanelID))
                        _PanelID = Cal2Guid.NewGuid();
                }
                return _PanelID;
            }
        }


        /// <summary>
        /// 名称，根据sequencenumber自动生成
        /// </summary>
        public string PanelName
        {
            get
            {
                // A process panel with an auto reader is always labelled as a station. Otherwise
                // the UUT label applies in the traditional model or when the pressure parent
                // reports no station support. The station label applies in all other cases,
                // including panels without a pressure parent. Example: SequenceNumber 3 appends
                // "3" to the chosen label.
                if(this is ProcessUUTTestPanelViewModelBase pfp && pfp.AutoReader != null)
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION") + this.SequenceNumber.ToString();
                }
                if ((TestConfiguration?.UsingTraditionalModel ?? false) || TestProgramViewModel?.IsSupportStation == false)
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + this.SequenceNumber.ToString();
                }
                else
                {
                    return LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_STATION") + this.SequenceNumber.ToString();
                }
            }
        }

        /// <summary>
        /// 面板宽度
        /// </summary>
        public int PanelWidth
        {
            get
            {
                return _PanelWidth;
            }
            set
            {
                // In pressure station mode any width is accepted. Otherwise values below
                // PanelMinWidth are raised to it; for example, outside both station modes a
                // request of 300 becomes 373.
                if (TestConfiguration?.UsingTraditionalModel == false && TestProgramViewModel?.IsSupportStation == true)
                {
                    SetPropertyValue(ref _PanelWidth, value, "PanelWidth");
                }
                else
                {
                    int panelWidth = value < PanelMinWidth ? PanelMinWidth : value;
                    SetPropertyValue(ref _PanelWidth, panelWidth, "PanelWidth");
                }
            }
        }

        public int PanelHeight
        {
            get
            {
                return _PanelHeight;
            }
            set
            {
                SetPropertyValue(ref _PanelHeight, value, "PanelHeight");
            }
        }

        public virtual int PanelMinWidth
        {
            get
            {
                // Pressure station mode gives 634 with a Gen2 recognizer and 378 without. Process
                // station mode gives 634, and every other case gives 373.
                if (TestConfiguration?.UsingTraditionalModel == false && TestProgramViewModel?.IsSupportStation == true)
                {
                    return (TestProgramViewModel?.IsGen2Recognizer??false) ? 634 : 378;
                }
                else if (TestConfiguration?.UsingTraditionalModel == false && PROTestProgramViewModel?.IsSupportStation == true)
                {
                    return (PROTestProgramViewModel?.IsRecognizer ?? false) ? 634 : 634;
                }
                else
                    return 373;
            }
        }

        public virtual int ExtendPanelWidth
        {
            get
            {
                return 850;
            }
        }


        /// <summary>
        /// UUT信息的列数
        /// </summary>
        public int UUTInfoColumns
        {
            get
            {
                return _UUTInfoColumns;
            }
            set
            {
                // Clamped to the range 1 to 4: 0 becomes 1 and 7 becomes 4.
                int uutInfoColumns = value < 1 ? 1 : value;
                uutInfoColumns = uutInfoColumns > 4 ? 4 : uutInfoColumns;
                SetPropertyValue(ref _UUTInfoColumns, uutInfoColumns, () => this.UUTInfoColumns);
            }
        }

        private int _TestItemColumns = 1;
        public int TestItemColumns
        {
            get
            {
                return _TestItemColumns;
            }
            set
            {
                // Unlike UUTInfoColumns, this value is stored without clamping.
                SetPropertyValue(ref _TestItemColumns, value, () => this.TestItemColumns);
            }
        }

        /// <summary>
        /// 是否是重新检定中
        /// </summary>
        public bool IsRetest
        {
            get
            {
                return _IsRetest;
            }
            set
            {
                SetPropertyValue(ref _IsRetest, value, () => this.IsRetest);
            }
        }

        /// <summary>
        /// 是否支持用户地自检
        /// </summary>
        public virtual bool IsUserCalibrationSupported
        {
            get
            {
                return _IsUserCalibrationSupported;
            }
            set
            {
                SetPropertyValue(ref _IsUserCalibrationSupported, value, () => this.IsUserCalibrationSupported);
            }
        }

        public Brush BackgroundUUTValue
        {
            get
            {
                return _BackgroundUUTValue;
            }
            set
            {
                SetPropertyValue(ref _BackgroundUUTValue, value, "BackgroundUUTValue");
            }
        }

        /// <summary>
        /// UUT信息
        /// </summary>
        public virtual UUTBaseInfo UUTInfo
        {
            get
            {
                return _UUTInfo;
            }
            set
            {
                SetPropertyValue(ref _UUTInfo, value, "UUTInfo");
            }
        }

        public CalibrationRecord CalRecord
        {
            get
            {
                return _CalRecord;
            }
            set
            {
                // The outgoing record's as-found, as-left and test data are unbound before the new
                // record is stored, even when the same record is assigned again.
                if(_CalRecord!=null)
                {
                    _CalRecord.AsFoundData?.UnBindingTestItemStatus();
                    _CalRecord.AsLeftData?.UnBindingTestItemStatus();
                    _CalRecord.TestData?.UnBindingTestItemStatus();
                }
                SetPropertyValue(ref _CalRecord, value, () => this.CalRecord);
            }
        }

        public PressureTestProgramBaseViewModel TestProgramViewModel
        {
            get
            {
                return _TestProgramViewModel;
            }
            set
            {
                SetPropertyValue(ref _TestProgramViewModel, value, () => this.TestProgramViewModel);
            }
        }

        public ProcessTestProgramBaseViewModel PROTestProgramViewModel
        {
            get
            {
                return _PROTestProgramViewModel;
            }
            set
            {
                SetPropertyValue(ref _PROTestProgramViewModel, value, () => this.PROTestProgramViewModel);
            }
        }

        public ElectricalTestProgramBaseViewModel ElectricalTestProgramViewModel
        {
            get
            {
                return _ElectricalTestProgramViewModel;
            }
            set
            {
                SetPropertyValue(ref _ElectricalTestProgramViewModel, value, () => this.ElectricalTestProgramViewModel);
            }
        }

        /// <summary>
        /// 示值测试数据
        /// </summary>
        public TestDataBase UUTTestData
        {
            get
            {
                return _UUTTestData;
            }
            set
            {
                // Before the new value is stored, the outgoing data is unbound and, when it has an
                // ID, its cached reading images are cleared. Assigning null performs only this
                // cleanup.
                if (_UUTTestData != null)
                {
                    _UUTTestData.UnBindingTestItemStatus();
                    if (!string.IsNullOrEmpty(_UUTTestData.ID))
                    {
                        Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading.ClearCache(_UUTTestData.ID);
                    }
                }
                SetPropertyValue(ref _UUTTestData, value, () => this.UUTTestData);
            }
        }

        /// <summary>
        /// 回程或者其它数据
        /// </summary>
        public TestDataBase OtherItemTestData
        {
            get
            {
                return _OtherItemTestData;
            }
            set
            {
                // Other-item data is only unbound on replacement; no image cache is cleared.
                if (_OtherItemTestData != null)
                {
                    _OtherItemTestData.UnBindingTestItemStatus();
                }
                SetPropertyValue(ref _OtherItemTestData, value, () => this.OtherItemTestData);
            }
        }

        /// <summary>
        /// 当前界面所选择设定值点
        /// </summary>
        public SetPointDataBase SelectedPressureSetPointData
        {
            get
            {
                return _SelectedPressureSetPointData;
            }
            set
            {
                SetPropertyValue(ref _SelectedPressureSetPointData, value, "SelectedPressureSetPointData");
            }
        }

        /// <summary>
        /// Read-only. The constructors and InitializeUUTTestPanelViewModel set it through the
        /// field.
        /// </summary>
        public TestProgramConfiguration TestConfiguration
        {
            get
            {
                return _TestConfiguration;
            }
        }

        /// <summary>
        /// 是否现实“收缩当前检定面板”按钮
        /// </summary>
        public bool IsShowShrinkUUTTestPanelButton
        {
            get
            {
                return _IsShowShrinkUUTTestPanelButton;
            }
            set
            {
                SetPropertyValue(ref _IsShowShrinkUUTTestPanelButton, value, () => this.IsShowShrinkUUTTestPanelButton);
            }
        }

        /// <summary>
        /// 是否现实误差曲线按钮
        /// </summary>
        public bool IsShowErrorGraphButton
        {
            get
            {
                return _IsShowErrorGraphButton;
            }
            set
            {
                SetPropertyValue(ref _IsShowErrorGraphButton, value, "IsShowErrorGraphButton");
            }
        }

        /// <summary>
        /// 是否显示误差曲线
        /// </summary>
        public bool IsShowErrorGraph
        {
            get
            {
                return _IsShowErrorGraph;
            }
            set
            {
                SetPropertyValue(ref _IsShowErrorGraph, value, "IsShowErrorGraph");
            }
        }

        /// <summary>
        /// 是否现实使用条件按钮
        /// </summary>
        public bool IsShowUseConditionButton
        {
            get
            {
                return _IsShowUseConditionButton;
            }
            set
            {
                SetPropertyValue(ref _IsShowUseConditionButton, value, "IsShowUseConditionButton");
            }
        }

        public bool IsAsFoundSaveOption
        {
            get
            {
                return _IsAsFoundSaveOption;
            }
            set
            {
                SetPropertyValue(ref _IsAsFoundSaveOption, value, "IsAsFoundSaveOption");
            }
        }

        public bool IsAsLeftSaveOption
        {
            get
            {
                return _IsAsLeftSaveOption;
            }
            set
            {
                SetPropertyValue(ref _IsAsLeftSaveOption, value, "IsAsLeftSaveOption");
            }
        }

        public string CalRemark
        {
            get
            {
                return _CalRemark;
            }
            set
            {
                SetPropertyValue(ref _CalRemark, value, "CalRemark");
            }
        }

        /// <summary>
        /// 摄像机
        /// </summary>
        public ScanedCameraDisplay ScanedCamera
        {
            get
            {
                return _ScanedCamera;
            }
            set
            {
                SetPropertyValue(ref _ScanedCamera, value, "ScanedCamera");
            }
        }

        public int OriginalPanelWidth
        {
            get
            {
                return _OriginalPanelWidth;
            }
            set
            {
                SetPropertyValue(ref _OriginalPanelWidth, value, "OriginalPanelWidth");
            }
        }

        /// <summary>
        /// 不确定度评定数据
        /// </summary>
        public UncertaintyEvaluationRecord UncertaintyRecord
        {
            get
            {
                return _UncertaintyRecord;
            }
            set
            {
                SetPropertyValue(ref _UncertaintyRecord, value, "UncertaintyRecord");
            }
        }

        /// <summary>
        /// 是否支持直接写入数据校准
        /// </summary>
        public virtual bool IsSupportsDirectWriteDataCalibration
        {
            get
            {
                return _IsSupportsDirectWriteDataCalibration;
            }
            set
            {
                SetPropertyValue(ref _IsSupportsDirectWriteDataCalibration, value, () => this.IsSupportsDirectWriteDataCalibration);
            }
        }

        /// <summary>
        /// 绑定的采集通道
        /// </summary>
        public Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase ChannelInfo
        {
            get
            {
                return _ChannelInfo;
            }
            set
            {
                // The display text changes only on a real change: null shows "/", otherwise the
                // channel's Description.
                if (SetPropertyValue(ref _ChannelInfo, value, () => this.ChannelInfo))
                {
                    BindingChannelText = value == null ? "/" : value.Description;
                }
            }
        }

        /// <summary>
        /// 绑定通道的显示文本
        /// </summary>
        public string BindingChannelText
        {
            get
            {
                return _BindingChannelText;
            }
            set
            {
                SetPropertyValue(ref _BindingChannelText, value, () => this.BindingChannelText);
            }
        }

        #region Environment
        /// <summary>
        /// 更新UUT随动值
        /// </summary>
        public virtual void AutoReadValue(bool isTapping, bool isTappedValue)
        {
        }

        /// <summary>
        /// Saves the recognizer's ValueMapData under the test data's ID with the configured
        /// compression settings and returns what ImageOfReading.Save gives back. When image saving
        /// is globally disabled, the result is an empty string. UUTTestData must be set.
        /// </summary>
        protected string SaveCameraImage(IInstrumentRecognizer ir)
        {
            if (GlobalParam.Instance.IsSaveRecognizeImage)
            {
                return Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading.Save(ir.ValueMapData, UUTTestData.ID, ImageFileName, CompressionQuality, CompressedSizeLimit);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Works like the recognizer overload but saves raw image bytes supplied by the caller.
        /// </summary>
        protected string SaveCameraImage(byte[] imageData)
        {
            if (GlobalParam.Instance.IsSaveRecognizeImage)
            {
                return Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading.Save(imageData, UUTTestData.ID, ImageFileName, CompressionQuality, CompressedSizeLimit);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Renames an already saved image under the test data's ID. It returns an empty string when
        /// image saving is disabled, in which case nothing is renamed.
        /// </summary>
        protected string ChangeCameraImageName(string notTappedUUTValueImageFileID, string imageFileName)
        {
            if (GlobalParam.Instance.IsSaveRecognizeImage)
            {
                return Cal2.Wpf.Business.Base.InstrumentRecognizer.ImageOfReading.Rename(UUTTestData.ID, notTappedUUTValueImageFileID, imageFileName);
            }
            else
                return string.Empty;
        }
        #endregion

        public override string ToString()
        {
            // The label depends on SequenceNumber and the station-mode rules in PanelName.
            return this.PanelName;
        }

        /// <summary>
        /// 自动锤击
        /// </summary>
        public virtual void AutoTapping()
        {

        }

        /// <summary>
        /// 获取输出信号类别
        /// </summary>
        /// <returns>4-20mA，0-10V，RS485，RS232,CAN,LIN,N/A(无)</returns>
        public virtual string GetOutputSignalType()
        {
            // The base reports no output signal; subclasses return their own signal type.
            return "N/A";
        }
        /// <summary>
        /// 获取电源配置
        /// </summary>
        /// <returns>（电压-功率极性）的数组</returns>
        public virtual PhysicalQuantity GetPowerSupplyConfiguration()
        {
            return null;
        }

        /// <summary>
        /// 重置当前的数据值
        /// </summary>
        public void ResetConfirmedDUTValue()
        {
            // Only switches true to false, so IsConfirmUUTValuePropertyChanged is raised once and
            // never for a value that is already false.
            if (IsConfirmUUTValue)
                IsConfirmUUTValue = false;
        }

        /// <summary>
        /// 填充当前试验数据
        /// </summary>
        public virtual void SetDefaultValue()
        {
        }

        /// <summary>
        /// 选择测试点不合格原因
        /// </summary>
        /// <param name="obj"></param>
        private void SelectNotPassCause(object obj)
        {
            // The dialog receives the record's UUT configuration and the cast item, and opens over
            // the pressure parent's view window. CalRecord and TestProgramViewModel must therefore
            // be set.
            TestResultItemBase _item = obj as TestResultItemBase;

            var vm = new NotPassCauseOfTestItemViewModel(this.CalRecord.UUTConfiguration, _item);
            var result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_NotPassCauseOfTestItemView"
                , vm, TestProgramViewModel.MyViewWindow);
        }

        /// <summary>
        /// 显示切换通道菜单
        /// </summary>
        protected virtual void OpenChannelMenu()
        {
            // Only pressure parents have a multiplex switch channel menu; with other parents
            // nothing happens.
            if (TestProgramViewModel != null)
                TestProgramViewModel.SetMultiplexSwitchsChannel();
        }

        /// <summary>
        /// 选择通道
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void SelectedChannel(object obj)
        {
            int result = 0;
            // The parameter must be non-null, because it is parsed from its string form.
            // Non-numeric values and the channel already selected are ignored.
            if (!int.TryParse(obj.ToString(), out result))
                return;

            if (result == ChannelNum)
                return;

            // Setting ChannelNum also re-validates it before the parent is told of the change. The
            // parent call needs a pressure parent.
            ChannelNum = result;

            //触发事件，通知所有的测试检测界面关闭当前设备
            TestProgramViewModel.ChannelSelectionChanged(this);
        }

        public virtual void InitChannelNumList(int channelNums)
        {
            List<int> channelNumList = new List<int>();
            // Builds the list 1 to channelNums; for example, 4 gives 1, 2, 3, 4. Zero or a
            // negative count gives an empty list.
            for (int i = 1; i <= channelNums; i++)
            {
                channelNumList.Add(i);
            }
            ChannelNumList = channelNumList;
        }

        public bool ValidChannelNum()
        {
            // Valid when the channel lies between 1 and the parent's multiplex channel count, or,
            // when the device index is hidden, any positive channel. Example: with 8 channels, 8
            // is valid, and 9 is valid only if IsShowDeviceIndex is false.
            return (ChannelNum > 0 && ChannelNum <= TestProgramViewModel.PressureMultiplexSwitchChannelNums)
                || (ChannelNum > 0 && IsShowDeviceIndex == false);
        }

        public virtual void SetCurrentPressureValueToDialControl(double value)
        {
            // Marshalled through DispatcherInvoke. Skipped when there is no pressure parent, no
            // dial control, or the value is NaN.
            DispatcherInvoke(() =>
            {
                if (this.TestProgramViewModel != null
                    && this.TestProgramViewModel.DialControlInstance != null
                    && !double.IsNaN(value))
                {
                    TestProgramViewModel.DialControlInstance.SetCurrentValue(value);
                }
            });
        }

        /// <summary>
        /// 创建不确定度评定记录
        /// </summary>
        public virtual DomainModel.Uncertainty.EvaluationDatas.UncertaintyEvaluationRecord CreateUncertaintyRecordByUncertaintyConfiguration(DomainModel.Uncertainty.Configurations.UncertaintyConfiguration config)
        {
            // Builds an uncertainty evaluation record linked to the current calibration record.
            // CalRecord, its CalibrationInfo and TestConfiguration must be set.
            UncertaintyEvaluationRecord uncertaintyRecord = new UncertaintyEvaluationRecord();

            uncertaintyRecord.EvaluationDate = System.DateTime.Now;
            uncertaintyRecord.UUTConfiguration = this.TestConfiguration.Configuration;
            uncertaintyRecord.Profile = new Cal2.DomainModel.Uncertainty.EvaluationDatas.EvaluationProfile();
            uncertaintyRecord.Operator = this.CalRecord.Operator;

            uncertaintyRecord.CurrentUUTType = UUTInfo.UUTType;
            uncertaintyRecord.DataNo = this.CalRecord.CalibrationInfo.RecordNo;
            uncertaintyRecord.IsFromCalRecord = true;
            // Pre-evaluation mode reuses the profile, data and calibration record of a stored
            // evaluation record looked up by ID. Otherwise a fresh evaluation is built from this
            // panel's record, with its unit taken from the first profile point, which must exist.
            if (config.ConfigProfile.PreEvaluationMode)
            {
                UncertaintyEvaluationRecord record = DataAccess.DataClass.UncertaintyAccessDataDAO.GetUncertaintyRecordByID(config.ConfigProfile.RecordID);
                uncertaintyRecord.Profile = record.Profile;
                uncertaintyRecord.EvaluationData = record.EvaluationData;
                uncertaintyRecord.SetCalibrationRecord(record.CalRecord);
            }
            else
            {
                UncertaintyModel model = DataAccess.DataClass.UncertaintyModelDAO.GetDataByID(config.ConfigProfile.ModelID, false);

                uncertaintyRecord.Profile.SetPoints = new ObservableCollection<EvaluationPoint>();

                TestConfiguration.Profile.Points.All(t =>
                {
                    return true;
                });

                uncertaintyRecord.Profile.Unit = TestConfiguration.Profile.Points.FirstOrDefault().Unit;
                uncertaintyRecord.EvaluationData = new CompleteEvaluationData(uncertaintyRecord.Profile, this.CalRecord);
                uncertaintyRecord.SetCalibrationRecord(this.CalRecord);
                uncertaintyRecord.EvaluationData.NeedRefreshRepetitiveData = config.ConfigProfile.RefreshRepetitiveData;
                // Extraction runs after the calibration record and the refresh flag are set. Both
                // paths end with Calculate on the evaluation data.
                uncertaintyRecord.EvaluationData.ExtractDataFromCalRecord();
            }
            uncertaintyRecord.EvaluationData.Calculate();
            return uncertaintyRecord;
        }

        /// <summary>
        /// 获取识别器校准值
        /// </summary>
        /// <param name="value">校准值</param>        
        public virtual double GetRecognizerCorrectionValue(double value, double setPoint)
        {
            // The base applies no correction and returns the value unchanged.
            return value;
        }

        public virtual bool IsRecognizerValueWithinTolerance(ref double value, double setPoint, int toleranceMultiple = 1)
        {
            // The base accepts every value and leaves it unchanged.
            return true;
        }

        protected bool IsWithinTolerance(double value, double setPoint, double tolerance, int toleranceMultiple = 1)
        {
            // Inclusive check. Value 10.15, set point 10 and tolerance 0.1 give 0.15 <= 0.2 with
            // multiple 2, which is true; with multiple 1 the result is false.
            return Math.Abs(value - setPoint) <= (tolerance * toleranceMultiple);
        }

        protected double CalculateCorrectionValue(double value, double setPoint, double estimatedAccuracyValue, double tolerance)
        {
            // Shifts the value toward the set point by estimatedAccuracyValue only when the
            // shifted value lands inside the tolerance. Example: value 10.2, set point 10,
            // estimate 0.15 and tolerance 0.1 give 10.05 < 10.1, so the result is 10.05; with an
            // estimate of 0.05, 10.15 is not below 10.1, so 10.2 is kept. A value equal to the set
            // point takes the else branch.
            if (value > setPoint)
            {
                if (value - estimatedAccuracyValue < setPoint + tolerance)
                {
                    value -= estimatedAccuracyValue;
                }
            }
            else
            {
                // Mirror case below the set point: value 9.8 with estimate 0.15 and tolerance 0.1
                // gives 9.95 > 9.9, so the result is 9.95.
                if (value + estimatedAccuracyValue > setPoint - tolerance)
                {
                    value += estimatedAccuracyValue;
                }
            }
            return value;
        }

        protected virtual void ModifyVauleByToleranceOfTapped(ref double notTappedValue, ref double tappedValue, double setPoint)
        {
        }

        protected virtual void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
        }

        public virtual void ClearOtherTestItemBinding()
        {
            // Each data set is passed to the UnBindingTestItemStatus hook, which is empty in the
            // base. Missing sets are passed through as null.
            UnBindingTestItemStatus(CalRecord?.AsFoundData);
            UnBindingTestItemStatus(CalRecord?.AsLeftData);
            UnBindingTestItemStatus(CalRecord?.TestData);
            UnBindingTestItemStatus(this.UUTTestData);
            UnBindingTestItemStatus(this.OtherItemTestData);
        }

        private bool _IsScanningChannel;
        private double _UUTLiveData;
        private string _UUTLiveDatUnit;
        /// <summary>
        /// The initial live-data text is "---" until a reading is assigned.
        /// </summary>
        private string _UUTLiveDataString = "---";
        private DateTime _LiveDataTime;
        private TimeSpan _WaiteForTime;
        private bool _IsLiveDataValid = false;
        /// <summary>
        /// Starts as an empty dialog view model, and each ShowModal method replaces it with a new
        /// one.
        /// </summary>
        private Cal2.Wpf.ModuleBase.Views.ModalDialogViewModel _ModalDialog = new Cal2.Wpf.ModuleBase.Views.ModalDialogViewModel();

        public double UUTLiveData
        {
            get { return _UUTLiveData; }
            set { SetPropertyValue(ref _UUTLiveData, value, () => this.UUTLiveData); }
        }

        public string UUTLiveDatUnit
        {
            get { return _UUTLiveDatUnit; }
            set { SetPropertyValue(ref _UUTLiveDatUnit, value, () => this.UUTLiveDatUnit); }
        }

        public string UUTLiveDataString
        {
            get { return _UUTLiveDataString; }
            set
            {
                SetPropertyValue(ref _UUTLiveDataString, value, () => this.UUTLiveDataString);
            }
        }

        public DateTime LiveDataTime
        {
            get { return _LiveDataTime; }
            set { SetPropertyValue(ref _LiveDataTime, value, () => this.LiveDataTime); }
        }

        public TimeSpan WaiteForTime
        {
            get { return _WaiteForTime; }
            set { SetPropertyValue(ref _WaiteForTime, value, () => this.WaiteForTime); }
        }

        public bool IsLiveDataValid
        {
            get { return _IsLiveDataValid; }
            set { SetPropertyValue(ref _IsLiveDataValid, value, () => this.IsLiveDataValid); }
        }

        public bool IsScanningChannel
        {
            get
            {
                return _IsScanningChannel;
            }
            set
            {
                SetPropertyValue(ref _IsScanningChannel, value, () => this.IsScanningChannel);
            }
        }

        private void EditTestItem(object parameter)
        {
            // Parent priority here is pressure, then electrical, then process. One of the three
            // parents must be set, because its configuration is used.
            TestResultItemBase testResult = parameter as TestResultItemBase;
            if (testResult != null)
            {
                TestProgramViewModelBase vm = null;
                if (TestProgramViewModel != null)
                {
                    vm = TestProgramViewModel;
                }
                else if (ElectricalTestProgramViewModel != null)
                {
                    vm = ElectricalTestProgramViewModel;
                }
                else if (PROTestProgramViewModel != null)
                {
                    vm = PROTestProgramViewModel;
                }
                if (testResult != null)
                {
                    // The title joins the localized remark label and the item's name with a
                    // hyphen. The item's Note is replaced only when the dialog returns true.
                    StationTestResultItemNoteSelectViewModel viewModel = new StationTestResultItemNoteSelectViewModel(testResult, vm.TestConfiguration.Configuration);
                    viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EDITCERTREMARK") + "-" + testResult.CalibrationItemName;
                    IUIVisualizer uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                    var result = uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_StationTestResultItemNoteSelectView"
                        , viewModel);
                    if (result == true)
                    {
                        testResult.Note = viewModel.TestResultItemNote;
                    }
                }
            }
        }

        /// <summary>
        /// 零点检查状态手动变更
        /// </summary>
        /// <param name="parameter"></param>
        private void ZeroCalibrationStateManualChange(object parameter)
        {
            // Chooses one of four configured dial-gauge remarks by pass state and by whether the
            // unit has a shotpin. A null Shotpin counts as no shotpin, and any IsPass other than
            // false uses the pass remarks. UUTInfo.UUT must be set.
            TestResultItemWithBool item = parameter as TestResultItemWithBool;
            if (item != null)
            {

                if (item.IsPass == false)
                {
                    if (UUTInfo.UUT.Shotpin.HasValue && UUTInfo.UUT.Shotpin.Value)
                    {
                        item.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointFailRemark;
                    }
                    else
                    {
                        item.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointFailRemark;
                    }
                }
                else
                {
                    if (UUTInfo.UUT.Shotpin.HasValue && UUTInfo.UUT.Shotpin.Value)
                    {
                        item.Note = GlobalParam.Instance.DialPressureGauge.HasShotpinZeroPointPassRemark;
                    }
                    else
                    {
                        item.Note = GlobalParam.Instance.DialPressureGauge.NoShotpinZeroPointPassRemark;
                    }
                }
            }
        }

        /// <summary>
        /// 图像识别反馈
        /// </summary>
        /// <param name="parameter"></param>
        private void ImageRecognitionFeedback(object parameter)
        {
            // The parameter must be a non-empty file path; otherwise nothing happens.
            var filePath = parameter as string;
            if(string.IsNullOrEmpty(filePath))
                return;

            string dataJson = string.Empty;
            // When an auto reader is bound to this panel, its device info, the program name and
            // the unit type's name are serialized to JSON. Without one, an empty string is sent. A
            // pressure parent is required in both cases.
            var reader = this.TestProgramViewModel.AutoReaderVmList.FirstOrDefault(t=>t.UUTPanel== this);
            if(reader != null)
            {
                RecognizerDeviceBasicInfo readerDeviceBasicInfo = reader.GetAutoReaderFeedbackBasicInfo();
                var feedbackInfo = new {
                    ProgramName = "TestCenter",
                    ProductName = TestProgramViewModel?.TestConfiguration?.UUTType?.Name,
                    RecognizerDeviceBasicInfo = readerDeviceBasicInfo,
                };
                dataJson = Cal2.Util.NewtonsoftJsonHelper.ObjectToJson(feedbackInfo);
            }

            var vm =new OnlineFeedbackViewModel(new List<string> { filePath }, FeedbackType.RecognitionIssue, dataJson);            
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_App_OnlineFeedbackView", vm, TestProgramViewModel.View, TestProgramViewModel.MyWindow);
        }

        public Cal2.Wpf.ModuleBase.Views.ModalDialogViewModel ModalDialog
        {
            get { return _ModalDialog; }
            set { SetPropertyValue(ref _ModalDialog, value, () => this.ModalDialog); }
        }

        public MessageBoxResult ShowModalInfo(string content)
        {
            // A countdown of zero means the call waits until the dialog is closed.
            return ShowModalInfo(content, 0);
        }

        public MessageBoxResult ShowModalInfo(string content, int countdownSeconds)
        {
            // Replaces ModalDialog with a new info dialog, then blocks until it closes or the
            // countdown runs out.
            ModalDialog = ModalDialogViewModel.GetInfoDialog(content);
            return WaitDialogResult(countdownSeconds);
        }

        /// <summary>
        /// 显示模态错误消息框
        /// </summary>
        /// <param name="content">消息内容</param>
        public MessageBoxResult ShowModalError(string content)
        {
            // Uses GetInfoDialog and no countdown, so it waits until the dialog is closed.
            ModalDialog = ModalDialogViewModel.GetInfoDialog(content);
            return WaitDialogResult(0);
        }

        /// <summary>
        /// 显示模态资源错误消息框
        /// </summary>
        /// <param name="resxContent">对应key的资源字符串</param>        
        /// <returns>消息提示框返回结果</returns>
        public MessageBoxResult ShowModalResxError(string resxContent, string addTipContent = "")
        {
            // The resource key is localized first, and any extra tip text is appended directly
            // after it.
            ModalDialog = ModalDialogViewModel.GetInfoDialog(LanguageHelper.Instance.GetString(resxContent) + addTipContent);
            return WaitDialogResult(0);
        }

        /// <summary>
        /// 显示模态询问消息框
        /// </summary>
        /// <param name="content">消息内容</param>        
        public MessageBoxResult ShowModalQuestion(string content)
        {
            return ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), content, 0);
        }

        /// <summary>
        /// 显示模态询问消息框
        /// </summary>
        /// <param name="content">消息内容</param>
        /// <param name="defaultbutton">默认按钮</param>
        /// <param name="countdownSeconds">倒计时秒数</param>
        public MessageBoxResult ShowModalQuestion(string content, MessageBoxResult defaultbutton, int countdownSeconds)
        {
            return ShowModalQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), content, defaultbutton, countdownSeconds);
        }

        /// <summary>
        /// 显示模态询问消息框
        /// </summary>
        /// <param name="title">消息框标题</param>
        /// <param name="content">消息内容</param>   
        public MessageBoxResult ShowModalQuestion(string title, string content, int countdownSeconds)
        {
            // The default button is No, which is also the result returned if the countdown runs
            // out.
            ModalDialog = ModalDialogViewModel.GetQuestionDialog(title, content, MessageBoxResult.No);
            return WaitDialogResult(countdownSeconds);
        }

        /// <summary>
        /// 显示模态询问消息框
        /// </summary>
        /// <param name="title">消息框标题</param>
        /// <param name="content">消息内容</param>   
        public MessageBoxResult ShowModalQuestion(string title, string content, MessageBoxResult defaultbutton, int countdownSeconds)
        {
            ModalDialog = ModalDialogViewModel.GetQuestionDialog(title, content, defaultbutton);
            return WaitDialogResult(countdownSeconds);
        }

        /// <summary>
        /// 显示模态询问消息框
        /// </summary>
        /// <param name="content">消息内容</param>        
        public MessageBoxResult ShowModalQuestion(string title, string content, ACalMessageBoxButton btn1, ACalMessageBoxButton btn2, ACalMessageBoxButton btn3, MessageBoxResult defaultbutton, int countdownSeconds)
        {
            ModalDialog = ModalDialogViewModel.GetQuestionDialog(title, content, btn1, btn2, btn3, defaultbutton);
            return WaitDialogResult(countdownSeconds);
        }

        public MessageBoxResult ShowModalQuestion(ModalDialogContentViewModelBase contentViewModel, MessageBoxResult defaultbutton)
        {
            ModalDialog = ModalDialogViewModel.GetQuestionDialog(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), contentViewModel, defaultbutton);
            return WaitDialogResult(0);
        }

        public MessageBoxResult ShowModalQuestion(ModalDialogContentViewModelBase contentViewModel, MessageBoxResult defaultbutton, int countdownSeconds)
        {
            ModalDialog = ModalDialogViewModel.GetQuestionDialog(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), contentViewModel, defaultbutton);
            return WaitDialogResult(countdownSeconds);
        }

        public MessageBoxResult ShowModalQuestion(string title, ModalDialogContentViewModelBase contentViewModel, ACalMessageBoxButton btn1, ACalMessageBoxButton btn2, ACalMessageBoxButton btn3, MessageBoxResult defaultbutton, int countdownSeconds)
        {
            ModalDialog = ModalDialogViewModel.GetQuestionDialog(title, contentViewModel, btn1, btn2, btn3, defaultbutton);
            return WaitDialogResult(countdownSeconds);
        }

        private MessageBoxResult WaitDialogResult(int countdown)
        {
            // Blocks the calling thread, polling once per second while ModalDialog.IsOpen is true.
            // With a positive countdown, the remaining whole seconds are shown, and once the
            // elapsed time passes the countdown, the dialog's DefaultResult is returned. Example:
            // countdown 10 after 3.4 s shows "7". A countdown of zero or less waits until the
            // dialog is closed by something else.
            DateTime dtStart = DateTime.Now;
            ModalDialog.CountdownValue = "";
            // BeforeWaitDialog runs once, after the countdown text is cleared and before polling
            // starts.
            BeforeWaitDialog();            
            while (ModalDialog.IsOpen)
            {
                var js = (DateTime.Now - dtStart);
                if (countdown > 0)
                {
                    if (js.TotalSeconds > countdown)
                    {
                        ModalDialog.Result = ModalDialog.DefaultResult;
                        break;
                    }
                    ModalDialog.CountdownValue = (countdown - (int)(js.TotalSeconds)).ToString();
                }
                // With a one-second sleep, a closed dialog is noticed up to a second late.
                System.Threading.Thread.Sleep(1000);
            }
            // IsOpen is forced to false so that a timed-out dialog is also closed before its
            // result is returned.
            ModalDialog.IsOpen = false;
            return ModalDialog.Result;
        }

        /// <summary>
        /// Empty hook that runs once before WaitDialogResult starts polling.
        /// </summary>
        protected virtual void BeforeWaitDialog()
        {
        }
    }
}
