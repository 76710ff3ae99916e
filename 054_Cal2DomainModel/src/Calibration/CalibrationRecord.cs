#region Using
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using Cal2.Core;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.CustomerConfigurations;

using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Common;
#endregion

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// Calibration record for one instrument. It holds the instrument info, the configuration, and
    /// the as-found and as-left test data, and Calculate decides pass or fail from them.
    /// </summary>
    public class CalibrationRecord : ViewModel
    {
        #region Fileds

        private string _RecordID;
        private CalibrationData _SourceCalData;
        private UUTBaseInfo _UUTBaseInfo;
        private UUTConfiguration _UUTConfiguration;
        private TestProgramConfiguration _TestConfiguration;
        private CalibrationInfo _CalibrationInfo;
        private TestDataBase _AsFoundData;
        private TestDataBase _AsLeftData;
        private bool _JJGCalibrationMode;

        private bool _JustToShowCalculationProcess = false;
        private string _RecordFilePath;
        private bool? _UploadStatus;
        private DateTime? _UploadDate;
        #endregion

        #region Constructors

        public CalibrationRecord()
            : base(false, false)
        { }

        #endregion

        #region Properties

        /// <summary>
        /// Get or set CalibrationRecord ID.
        /// </summary>
        public string RecordID
        {
            get { return _RecordID; }
            set { SetPropertyValue(ref _RecordID, value, () => RecordID); }
        }

        /// <summary>
        /// Get or set source calibration data.
        /// </summary>
        public CalibrationData SourceCalData
        {
            get { return _SourceCalData; }
            set { _SourceCalData = value; }
        }

        /// <summary>
        /// Get or set UUTInfo
        /// </summary>
        public UUTBaseInfo UUTInfo
        {
            get { return _UUTBaseInfo; }
            set
            {
                if (SetPropertyValue(ref _UUTBaseInfo, value, () => UUTInfo))
                {
                    // An instrument info without an ID gets a fresh one here, so the test data
                    // that share this object always see a non-empty UUTID.
                    if (value != null && string.IsNullOrEmpty(value.UUTID)) value.UUTID = Cal2Guid.NewGuid();
                    // Both test data sets point at the same instrument info object as the record,
                    // so the three stay in step when it is replaced.
                    if (AsFoundData != null)
                        AsFoundData.UUTInfo = value;
                    if (AsLeftData != null)
                        AsLeftData.UUTInfo = value;
                    // When a global setting picks an instrument field as the record number, the
                    // number is copied from the new info each time it is set.
                    if (_UUTBaseInfo != null && CalibrationInfo != null && GlobalParam.Instance.IsUseSpecificFieldAsRecordNo)
                    {
                        NumberSetting recordNoSetting = GlobalParam.Instance.SelectedRecordNoField;
                        if (recordNoSetting!= null)
                            CalibrationInfo.RecordNo = recordNoSetting.GetDutBaseInfoPropertyValue<string>(_UUTBaseInfo);

                    }
                    // Only records from DataProgram take the calibration interval from the
                    // instrument info. Null values and the None date type leave the existing
                    // interval unchanged.
                    if (DataSource == CalRecordDataSource.DataProgram && _UUTBaseInfo != null && CalibrationInfo != null)//* 用原始数据来判断校准间隔 *//
                    {
                        if (_UUTBaseInfo.CalInterval != null)
                            CalibrationInfo.CalIntervalValue = _UUTBaseInfo.CalInterval;

                        if (_UUTBaseInfo.CalIntervalDateType != null && _UUTBaseInfo.CalIntervalDateType != Cal2.DomainModel.Common.CalibrationIntervalDateType.None)
                        {
                            CalibrationInfo.CalIntervalDateTypeObject = _UUTBaseInfo.CalIntervalDateType;
                        }

                        // CalibrationInfo is changed in place, so the change is raised by hand for
                        // bindings that read through it.
                        RaisePropertyChanged("CalibrationInfo");
                    }
                }
            }
        }

        /// <summary>
        /// Get or set UUTConfiguration
        /// </summary>
        public UUTConfiguration UUTConfiguration
        {
            get { return _UUTConfiguration; }
            set { SetPropertyValue(ref _UUTConfiguration, value, () => UUTConfiguration); }
        }

        /// <summary>
        /// Get or set TestConfiguration.
        /// </summary>
        public TestProgramConfiguration TestConfiguration
        {
            get { return _TestConfiguration; }
            set { SetPropertyValue(ref _TestConfiguration, value, () => TestConfiguration); }
        }

        /// <summary>
        /// Get or set CalibrationInfo
        /// </summary>
        public CalibrationInfo CalibrationInfo
        {
            get { return _CalibrationInfo; }
            set { SetPropertyValue(ref _CalibrationInfo, value, () => CalibrationInfo); }
        }

        /// <summary>
        /// Derived only from which of AsFoundData and AsLeftData are non-null. Unknown means
        /// neither is set.
        /// </summary>
        public TestDataType TestDataType
        {
            get
            {
                if (AsFoundData != null && AsLeftData != null)
                {
                    return TestDataType.AsFoundAndAsLeft;
                }
                else if (AsFoundData != null)
                {
                    return TestDataType.AsFound;
                }
                else if (AsLeftData != null)
                {
                    return TestDataType.AsLeft;
                }
                return TestDataType.Unknown;
            }
        }

        /// <summary>
        /// Get or set Calibration AsFoundData
        /// </summary>
        public TestDataBase AsFoundData
        {
            get { return _AsFoundData; }
            set
            {
                SetPropertyValue(ref _AsFoundData, value, () => AsFoundData);
                // TestData follows AsFoundData only while there is no as-left data, so as-left
                // data keeps priority.
                if (AsLeftData == null) TestData = value;
            }
        }

        /// <summary>
        /// Get or set Calibration AsLeftData
        /// </summary>
        public TestDataBase AsLeftData
        {
            get { return _AsLeftData; }
            set
            {
                SetPropertyValue(ref _AsLeftData, value, () => AsLeftData);
                // Clearing as-left data makes TestData fall back to the as-found data, which may
                // itself be null.
                if (value == null)
                {
                    TestData = AsFoundData;
                }
                else
                {
                    TestData = value;
                }

            }
        }

        private TestDataBase _TestData;
        /// <summary>
        /// Get current Test Data. 
        /// <para>1.Used by some reports </para>
        /// <para>2.Just used for display Setpoint and CalPoint in Setpoints view</para>
        /// </summary>
        public TestDataBase TestData
        {
            get
            {
                // If the profile has no UUTConfiguration, the getter fills it in from the record,
                // so reading TestData can change the profile.
                if (_TestData != null && _TestData.Profile != null && _TestData.Profile.UUTConfiguration == null)
                    _TestData.Profile.UUTConfiguration = this.UUTConfiguration;
                return _TestData;
            }
            set
            {
                SetPropertyValue(ref _TestData, value, () => TestData);
            }
        }

        /// <summary>
        /// Get or set customer defined report data.
        /// </summary>
        public string TextData { get; set; }

        public string TestBatchNo { get; set; }


        /// <summary>
        /// Get or set CalRecordDataSource
        /// </summary>
        public CalRecordDataSource DataSource { get; set; }

        /// <summary>
        /// True means that the caibration record's test data change by calibrator.
        /// </summary>
        public bool IsCalibratorImportingData { get; set; }

        /// <summary>
        /// Get or set JJG469Mode
        /// </summary>
        public bool JJGCalibrationMode
        {
            get { return _JJGCalibrationMode; }
            set { SetPropertyValue(ref _JJGCalibrationMode, value, () => JJGCalibrationMode); }
        }

        /// <summary>
        /// Get or set DataPrinted status
        /// </summary>
        public bool? DataPrinted { get; set; }

        /// <summary>
        /// Get or set CertPrinted status
        /// </summary>
        public bool? CertPrinted { get; set; }

        /// <summary>
        /// Get or set LabelPrinted status
        /// </summary>
        public bool? LabelPrinted { get; set; }

        /// <summary>
        /// Get or set AuditPrinted status
        /// </summary>
        public bool? AuditStatus { get; set; }

        /// <summary>
        /// Get or set CreateDate.
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Get or set UpdateDate.
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// Get or set operator
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// Get or set record backup path
        /// </summary>
        public string RecordBackupPath { get; set; }

        /// <summary>
        /// Get or set record file full path 
        /// </summary>
        public string RecordFilePath
        {
            get { return _RecordFilePath; }
            set { _RecordFilePath = value; }
        }

        /// <summary>
        /// Get or set upload result status.
        /// </summary> 
        public bool? UploadStatus
        {
            get { return _UploadStatus; }
            set
            {
                SetPropertyValue(ref _UploadStatus, value, () => UploadStatus);
            }
        }

        /// <summary>
        /// Get or set upload result date.
        /// </summary>
        public DateTime? UploadDate
        {
            get { return _UploadDate; }
            set
            {
                SetPropertyValue(ref _UploadDate, value, () => UploadDate);
            }
        }
        /// <summary>
        /// Get or set TemperatureTaskID.
        /// </summary>
        public string TemperatureTaskID { get; set; }
        /// <summary>
        /// Get or set temperature task serial number.
        /// </summary>
        public string IndexInTemperatureTask { get; set; }

        /// <summary>
        /// Get Temperat TemperatureCalibrationDeviceList.
        /// </summary>
        public ObservableCollection<LabDevice> TemperatureCalibrationDeviceList
        {
            // A new list is built on every read, so adding to the returned collection does not
            // change the record. Devices are kept once by DeviceID: the test data references come
            // first, then the CalibrationInfo devices.
            get
            {
                ObservableCollection<LabDevice> list = new ObservableCollection<LabDevice>();
                if (this.TestData is TemperatureTestData)
                {
                    TemperatureTestData ttd = this.TestData as TemperatureTestData;
                    // The per-setpoint references are gathered into the test data first, so the
                    // reference lists below are complete.
                    ttd.UpdateAllSetPointDataReferenceToTestData();
                    if (ttd.TemperatureReferences != null)
                    {
                        foreach (LabDevice device in ttd.TemperatureReferences)
                        {
                            if (!list.Any(t => t.DeviceID == device.DeviceID))
                            {
                                list.Add(device);
                            }
                        }
                    }
                    if (ttd.ElectricalReferences != null)
                    {
                        foreach (LabDevice device in ttd.ElectricalReferences)
                        {
                            if (!list.Any(t => t.DeviceID == device.DeviceID))
                            {
                                list.Add(device);
                            }
                        }
                    }
                    if (ttd.TemperatureControllers != null)
                    {
                        foreach (LabDevice device in ttd.TemperatureControllers)
                        {
                            if (!list.Any(t => t.DeviceID == device.DeviceID))
                            {
                                list.Add(device);
                            }
                        }
                    }
                    if (ttd.TemperatureFields != null)
                    {
                        foreach (LabDevice device in ttd.TemperatureFields)
                        {
                            if (!list.Any(t => t.DeviceID == device.DeviceID))
                            {
                                list.Add(device);
                            }
                        }
                    }
                }
                else if (this.TestData is DomainModel.Calibration.TestData.SpaceTemperatureField.SpaceTemperatureFieldTestDataBase)
                {
                    DomainModel.Calibration.TestData.SpaceTemperatureField.SpaceTemperatureFieldTestDataBase td = this.TestData as DomainModel.Calibration.TestData.SpaceTemperatureField.SpaceTemperatureFieldTestDataBase;
                    // Only setpoints with a non-null EReference add a device.
                    foreach (Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField.SpaceTemperatureFieldSetPointFinalResultBase spData in td.SetPointDatas)
                    {
                        if (spData.EReference != null && !list.Any(t => t.DeviceID == spData.EReference.DeviceID))
                        {
                            list.Add(spData.EReference);
                        }
                    }
                }
                if (this.CalibrationInfo != null && this.CalibrationInfo.CalibrationDeviceList != null)
                {
                    foreach (LabDevice device in this.CalibrationInfo.CalibrationDeviceList)
                    {
                        if (!list.Any(t => t.DeviceID == device.DeviceID))
                        {
                            list.Add(device);
                        }
                    }
                }
                return list; ;
            }
        }
        /// <summary>
        /// Get or set CertificateTemplateFilePath
        /// </summary>
        public string CertificateTemplateFilePath { get; set; }

        /// <summary>
        /// Get or set Temperat JustToShowCalculationProcess when calling calculateAndInvalidate of Calculator.
        /// </summary>
        public bool JustToShowCalculationProcess
        {
            get { return _JustToShowCalculationProcess; }
            set { _JustToShowCalculationProcess = value; }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Valid calibration record before calculation.
        /// </summary> 
        /// <returns>Returns True is valid</returns>
        public bool ValidBeforeCalculation()
        {
            bool result = true;
            // In JJG mode or under ISO17025, each data set that is present must be valid and a
            // missing one is skipped. Otherwise only as-found data is checked, and it must not be
            // null.
            if (JJGCalibrationMode || UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
            {
                if (AsFoundData != null && !AsFoundData.IsValidData()) result = false;
                if (AsLeftData != null && !AsLeftData.IsValidData()) result = false;
            }
            else
            {
                result = AsFoundData.IsValidData();
            }
            return result;
        }

        /// <summary>
        /// Calculate CalibrationRecord without show message.
        /// </summary> 
        /// <returns>Returns True is asfound&asleft pass; False is not pass.</returns>
        public bool Calculate()
        {
            // No message box, and the test data are not reassigned before the check.
            return Calculate(false, false);
        }

        /// <summary>
        /// Calculate CalibrationRecord.
        /// </summary> 
        /// <returns>Returns True is asfound&asleft pass; False is not pass.</returns>
        public bool Calculate(bool isShowMessage, bool assignValue)
        {
            // The result is reset to InCalibration first, so an invalid record never keeps a stale
            // Pass or UnPass.
            this.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            String noPassContent = string.Empty;
            // When assignValue is true, AssignmentData runs on both data sets before validation,
            // so the validation checks the assigned values.
            if (assignValue)
            {
                if (AsFoundData != null) AsFoundData.AssignmentData();
                if (AsLeftData != null) AsLeftData.AssignmentData();
            }
            if (ValidBeforeCalculation())
            {
                this.CalibrationInfo.IsCalculation = true;
                bool showMessageResult = false;
                if (JJGCalibrationMode || UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    bool result1 = true;
                    bool result2 = true;
                    string tempMessage = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTUNPASS");
                    if (AsFoundData != null)
                    {
                        AsFoundData.Calculate();
                        if (AsFoundData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                        {
                            result1 = false;
                            tempMessage = tempMessage + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + AsFoundData.NoPassContent;

                        }
                        else
                        {
                            AsFoundData.NoPassContent = string.Empty;
                        }
                    }
                    if (AsLeftData != null)
                    {
                        AsLeftData.Calculate();
                        if (AsLeftData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                        {
                            result2 = false;
                            tempMessage = tempMessage + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + AsLeftData.NoPassContent;
                        }
                        else
                        {
                            AsLeftData.NoPassContent = string.Empty;
                        }
                    }
                    // When both data sets exist, only the as-left result decides the overall
                    // result. A failing as-found set still adds its text to the fail message.
                    if (AsFoundData != null && AsLeftData != null)
                    {
                        if (result2)
                        {
                            this.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.Pass;
                            this.CalibrationInfo.NoPassContent = string.Empty;
                            showMessageResult = false;
                        }
                        else
                        {
                            this.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.UnPass;
                            this.CalibrationInfo.NoPassContent = tempMessage;
                            showMessageResult = true;
                        }
                    }
                    else
                    {
                        // With one data set, that set decides. result1 and result2 start true so
                        // that the missing set never fails the record.
                        if (result1 && result2)
                        {
                            this.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.Pass;
                            this.CalibrationInfo.NoPassContent = string.Empty;
                            showMessageResult = false;
                        }
                        else
                        {
                            this.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.UnPass;
                            this.CalibrationInfo.NoPassContent = tempMessage;
                            showMessageResult = true;
                        }
                    }
                }
                else
                {
                    // Outside JJG and ISO17025 only as-found data is used, and its TestResult is
                    // copied as it is.
                    AsFoundData.Calculate();
                    if (AsFoundData.IsPass() == CalibrationRecordTestItemStatus.Pass)
                    {
                        this.CalibrationInfo.CalibrationResult = AsFoundData.TestResult;
                        this.CalibrationInfo.NoPassContent = string.Empty;
                        showMessageResult = false;
                    }
                    else
                    {
                        this.CalibrationInfo.CalibrationResult = AsFoundData.TestResult;
                        this.CalibrationInfo.NoPassContent = AsFoundData.NoPassContent;
                        showMessageResult = true;
                    }
                }
                if (isShowMessage)
                {
                    if (showMessageResult)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTUNPASS"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTPASS"));
                }
                // True means the calculation ran, not that the record passed. The outcome is in
                // CalibrationInfo.CalibrationResult.
                return true;
            }
            else
            {
                if (isShowMessage) ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAINVALID"));
                return false;
            }
        }

        #endregion
    }
}
