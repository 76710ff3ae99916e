/*
 * Loads and saves the barcode and QR-content rules for four kinds of record: UUT, lab device,
 * certificate and calibration record. Reload reads the stored SystemSet rows, fills the option
 * lists and picks a current selection for each, falling back to a default or the first list item.
 * Save writes those selections back into SystemSet rows, pushes them onto
 * MakerProvider.MakerInstance, and persists the rows in a single SetScannerSetting call. The
 * private SystemSet template fields are shared state: Reload copies each stored row's NewID into
 * them, and Save sends them back with new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.Metro;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess;
using Cal2.MetrologyBase.Scanner;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Core;
using Cal2.Dongles.Client.Interfaces;
namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    /// <summary>
    /// 编号规则
    /// </summary>
    [ExportViewModel("Cal2ModuleDBCodeSettingsVM")]
    public class DBCodeSettingViewModel : ModuleViewModel
    {
        #region View Model Properties
        /// <summary>
        /// 条码生成规则命令行
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// Rereads every stored setting through Reload, replacing whatever the user selected but
        /// did not save.
        /// </summary>
        public IDelegateCommand ReloadCommand { get; private set; }

        /// <summary>
        /// Opens the help dialog for the text-content labels; see TextContentLabelHelp.
        /// </summary>
        public IDelegateCommand TextContentLabelHelpCommand { get; private set; }

        /// <summary>
        /// Stored UUT data-type row as found by Reload, or null when no row exists. Save then
        /// builds a new row instead of updating this one. The setter raises no change notification,
        /// because the value is only held for Save.
        /// </summary>
        private SystemSet _UUTDataTypeSet;
        public SystemSet UUTDataTypeSet
        {
            get { return _UUTDataTypeSet; }
            set
            {
                _UUTDataTypeSet = value;
            }
        }

        /// <summary>
        /// Stored UUT text-type row, or null when none exists; handled by Save in the same way as
        /// UUTDataTypeSet.
        /// </summary>
        private SystemSet _UUTDataTextTypeSet;
        public SystemSet UUTDataTextTypeSet
        {
            get { return _UUTDataTextTypeSet; }
            set
            {
                _UUTDataTextTypeSet = value;
            }
        }

        /// <summary>
        /// Stored lab-device data-type row, or null when none exists; Save writes
        /// CurrectLabDeviceType.TypeName into it.
        /// </summary>
        private SystemSet _LabDeviceTypeSet;
        public SystemSet LabDeviceTypeSet
        {
            get { return _LabDeviceTypeSet; }
            set
            {
                _LabDeviceTypeSet = value;
            }
        }
        /// <summary>
        /// Stored lab-device text-type row, or null when none exists; Save writes
        /// CurrectLabDeviceTextType.TypeName into it.
        /// </summary>
        private SystemSet _LabDeviceTextTypeSet;
        public SystemSet LabDeviceTextTypeSet
        {
            get { return _LabDeviceTextTypeSet; }
            set
            {
                _LabDeviceTextTypeSet = value;
            }
        }

        /// <summary>
        /// UUT data-type options after filtering by the IsUsing switches;
        /// RefreshScannerDataSubTypeLists rebuilds this list on every Reload.
        /// </summary>
        private List<ScannerDataSubType> _UUTSubTypeList;
        public List<ScannerDataSubType> UUTSubTypeList
        {
            get { return _UUTSubTypeList; }
            set { SetPropertyValue(ref _UUTSubTypeList, value, () => UUTSubTypeList); }
        }

        /// <summary>
        /// Selected UUT data type. Reload always sets it to an item of UUTSubTypeList, or to null
        /// if that list is empty. Save stores its SubTypeName.
        /// </summary>
        private ScannerDataSubType _CurrectUUTSubType;
        public ScannerDataSubType CurrectUUTSubType
        {
            get { return _CurrectUUTSubType; }
            set { SetPropertyValue(ref _CurrectUUTSubType, value, () => CurrectUUTSubType); }
        }

        /// <summary>
        /// UUT text-type options, filtered the same way as UUTSubTypeList.
        /// </summary>
        private List<ScannerDataSubType> _UUTSubTextTypeList;
        public List<ScannerDataSubType> UUTSubTextTypeList
        {
            get { return _UUTSubTextTypeList; }
            set { SetPropertyValue(ref _UUTSubTextTypeList, value, () => UUTSubTextTypeList); }
        }

        /// <summary>
        /// Selected UUT text type. Reload normalises it against UUTSubTextTypeList.
        /// </summary>
        private ScannerDataSubType _CurrectUUTSubTextType;
        public ScannerDataSubType CurrectUUTSubTextType
        {
            get { return _CurrectUUTSubTextType; }
            set { SetPropertyValue(ref _CurrectUUTSubTextType, value, () => CurrectUUTSubTextType); }
        }

        /// <summary>
        /// Lab-device data-type options. The constructor fills this list once, without filtering,
        /// and Reload does not rebuild it.
        /// </summary>
        private List<LabDeviceQRType> _LabDeviceTypeList;
        public List<LabDeviceQRType> LabDeviceTypeList
        {
            get { return _LabDeviceTypeList; }
            set { SetPropertyValue(ref _LabDeviceTypeList, value, () => LabDeviceTypeList); }
        }

        /// <summary>
        /// Selected lab-device data type. Reload takes it from LabDeviceQRType.Parse of the stored
        /// value and does not match it against LabDeviceTypeList.
        /// </summary>
        private LabDeviceQRType _CurrectLabDeviceType;
        public LabDeviceQRType CurrectLabDeviceType
        {
            get { return _CurrectLabDeviceType; }
            set { SetPropertyValue(ref _CurrectLabDeviceType, value, () => CurrectLabDeviceType); }
        }

        /// <summary>
        /// Lab-device text-type options, also filled once in the constructor.
        /// </summary>
        private List<LabDeviceQRType> _LabDeviceTextTypeList;
        public List<LabDeviceQRType> LabDeviceTextTypeList
        {
            get { return _LabDeviceTextTypeList; }
            set { SetPropertyValue(ref _LabDeviceTextTypeList, value, () => LabDeviceTextTypeList); }
        }

        /// <summary>
        /// Selected lab-device text type, parsed from the stored value in the same way as
        /// CurrectLabDeviceType.
        /// </summary>
        private LabDeviceQRType _CurrectLabDeviceTextType;
        public LabDeviceQRType CurrectLabDeviceTextType
        {
            get { return _CurrectLabDeviceTextType; }
            set { SetPropertyValue(ref _CurrectLabDeviceTextType, value, () => CurrectLabDeviceTextType); }
        }

        /// <summary>
        /// Global simple-QR flag held in GlobalParam rather than in a row of this class. The
        /// notification name TAG_ISSIMPLEQRCONTENT equals "IsSimpleQRContent", so it matches the
        /// property name.
        /// </summary>
        private bool _IsSimpleQRContent;
        public bool IsSimpleQRContent
        {
            get { return _IsSimpleQRContent; }
            set { SetPropertyValue(ref _IsSimpleQRContent, value, TAG_ISSIMPLEQRCONTENT); }
        }

        /// <summary>
        /// Simple-QR flag for lab devices, loaded from and saved to _IsSimpleQRContentLabDeviceSet.
        /// </summary>
        private bool _IsSimpleQRContentLabDevice;
        public bool IsSimpleQRContentLabDevice
        {
            get { return _IsSimpleQRContentLabDevice; }
            set { SetPropertyValue(ref _IsSimpleQRContentLabDevice, value, () => IsSimpleQRContentLabDevice); }
        }

        /// <summary>
        /// Simple-QR flag for certificates, backed by _IsSimpleQRContentCertificateSet.
        /// </summary>
        private bool _IsSimpleQRContentCertificate;
        public bool IsSimpleQRContentCertificate
        {
            get { return _IsSimpleQRContentCertificate; }
            set { SetPropertyValue(ref _IsSimpleQRContentCertificate, value, () => IsSimpleQRContentCertificate); }
        }

        /// <summary>
        /// Certificate data-type options after IsUsing filtering.
        /// </summary>
        private List<ScannerDataSubType> _CertificateSubTypeList;
        public List<ScannerDataSubType> CertificateSubTypeList
        {
            get { return _CertificateSubTypeList; }
            set { SetPropertyValue(ref _CertificateSubTypeList, value, () => CertificateSubTypeList); }
        }

        /// <summary>
        /// Selected certificate data type. It defaults to ScannerDataSubType.CertificateNo when no
        /// row is stored, then is normalised against CertificateSubTypeList.
        /// </summary>
        private ScannerDataSubType _CurrentCertificateSubType;
        public ScannerDataSubType CurrentCertificateSubType
        {
            get { return _CurrentCertificateSubType; }
            set { SetPropertyValue(ref _CurrentCertificateSubType, value, () => CurrentCertificateSubType); }
        }

        /// <summary>
        /// Certificate text-type options after IsUsing filtering.
        /// </summary>
        private List<ScannerDataSubType> _CertificateSubTextTypeList;
        public List<ScannerDataSubType> CertificateSubTextTypeList
        {
            get { return _CertificateSubTextTypeList; }
            set { SetPropertyValue(ref _CertificateSubTextTypeList, value, () => CertificateSubTextTypeList); }
        }

        /// <summary>
        /// Selected certificate text type, which also defaults to CertificateNo.
        /// </summary>
        private ScannerDataSubType _CurrentCertificateSubTextType;
        public ScannerDataSubType CurrentCertificateSubTextType
        {
            get { return _CurrentCertificateSubTextType; }
            set
            {
                SetPropertyValue(ref _CurrentCertificateSubTextType, value, () => CurrentCertificateSubTextType);
            }
        }

        /// <summary>
        /// Simple-QR flag for calibration records, backed by
        /// _IsSimpleQRContentCalibrationRecordSet.
        /// </summary>
        private bool _IsSimpleQRContentCalibrationRecord;
        public bool IsSimpleQRContentCalibrationRecord
        {
            get { return _IsSimpleQRContentCalibrationRecord; }
            set { SetPropertyValue(ref _IsSimpleQRContentCalibrationRecord, value, () => IsSimpleQRContentCalibrationRecord); }
        }

        /// <summary>
        /// Calibration-record data-type options. RefreshScannerDataSubTypeLists builds them from
        /// the same source list as the certificate options.
        /// </summary>
        private List<ScannerDataSubType> _CalibrationRecordSubTypeList;
        public List<ScannerDataSubType> CalibrationRecordSubTypeList
        {
            get { return _CalibrationRecordSubTypeList; }
            set { SetPropertyValue(ref _CalibrationRecordSubTypeList, value, () => CalibrationRecordSubTypeList); }
        }

        /// <summary>
        /// Selected calibration-record data type; it defaults to
        /// ScannerDataSubType.CalibrationRecordNo when no row is stored.
        /// </summary>
        private ScannerDataSubType _CurrentCalibrationRecordSubType;
        public ScannerDataSubType CurrentCalibrationRecordSubType
        {
            get { return _CurrentCalibrationRecordSubType; }
            set
            {
                SetPropertyValue(ref _CurrentCalibrationRecordSubType, value, () => CurrentCalibrationRecordSubType);
            }
        }

        /// <summary>
        /// Calibration-record text-type options, built from the certificate text source list.
        /// </summary>
        private List<ScannerDataSubType> _CalibrationRecordSubTextTypeList;
        public List<ScannerDataSubType> CalibrationRecordSubTextTypeList
        {
            get { return _CalibrationRecordSubTextTypeList; }
            set { SetPropertyValue(ref _CalibrationRecordSubTextTypeList, value, () => CalibrationRecordSubTextTypeList); }
        }

        /// <summary>
        /// Selected calibration-record text type, which also defaults to CalibrationRecordNo.
        /// </summary>
        private ScannerDataSubType _CurrentCalibrationRecordSubTextType;
        public ScannerDataSubType CurrentCalibrationRecordSubTextType
        {
            get { return _CurrentCalibrationRecordSubTextType; }
            set
            {
                SetPropertyValue(ref _CurrentCalibrationRecordSubTextType, value, () => CurrentCalibrationRecordSubTextType);
            }
        }
        #endregion

        #region Private Consts
        /// <summary>
        /// Type value shared by every row this view model reads or writes. Within that Type,
        /// SubType names the record kind and Tag names the setting.
        /// </summary>
        private const string TYPE_BARCODESETTING = "BarCodeSetting";
        private const string TAG_ISSIMPLEQRCONTENT = "IsSimpleQRContent";
        private const string TAG_DATATYPE = "DataType";
        private const string TAG_DATATEXTTYPE = "DataTextType";
        #endregion

        #region Private Fields
        /// <summary>
        /// Dialog service supplied by MEF composition through [Import]. It stays null until
        /// composition has run, and TextContentLabelHelp calls it directly.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
        /// <summary>
        /// Key template for the lab-device simple-QR row, identified by Type, SubType and Tag.
        /// GetBarCodeSetting_IsSimpleQRContent fills in its NewID, and Save sets its value and
        /// persists it.
        /// </summary>
        private SystemSet _IsSimpleQRContentLabDeviceSet = new SystemSet()
        {
            Type = TYPE_BARCODESETTING,
            SubType = ScannerDataType.LaBDevice.TypeName,
            Tag = TAG_ISSIMPLEQRCONTENT
        };
        /// <summary>
        /// Key template for the certificate simple-QR row.
        /// </summary>
        private SystemSet _IsSimpleQRContentCertificateSet = new SystemSet()
        {
            Type = TYPE_BARCODESETTING,
            SubType = ScannerDataType.Certificate.TypeName,
            Tag = TAG_ISSIMPLEQRCONTENT
        };

        /// <summary>
        /// Key template for the certificate data-type row, used by GetBarCodeSetting_Content and by
        /// Save.
        /// </summary>
        private SystemSet _CertificateSubTypeSet = new SystemSet()
        {
            Type = TYPE_BARCODESETTING,
            SubType = ScannerDataType.Certificate.TypeName,
            Tag = TAG_DATATYPE
        };

        /// <summary>
        /// Key template for the certificate text-type row.
        /// </summary>
        private SystemSet _CertificateSubTextTypeSet = new SystemSet()
        {
            Type = TYPE_BARCODESETTING,
            SubType = ScannerDataType.Certificate.TypeName,
            Tag = TAG_DATATEXTTYPE
        };

        /// <summary>
        /// Key template for the calibration-record simple-QR row.
        /// </summary>
        private SystemSet _IsSimpleQRContentCalibrationRecordSet = new SystemSet()
        {
            Type = TYPE_BARCODESETTING,
            SubType = ScannerDataType.CalibrationRecord.TypeName,
            Tag = TAG_ISSIMPLEQRCONTENT
        };
        /// <summary>
        /// Key template for the calibration-record data-type row.
        /// </summary>
        private SystemSet _CalibrationRecordSubTypeSet = new SystemSet()
        {
            Type = TYPE_BARCODESETTING,
            SubType = ScannerDataType.CalibrationRecord.TypeName,
            Tag = TAG_DATATYPE
        };

        /// <summary>
        /// Key template for the calibration-record text-type row.
        /// </summary>
        private SystemSet _CalibrationRecordSubTextTypeSet = new SystemSet()
        {
            Type = TYPE_BARCODESETTING,
            SubType = ScannerDataType.CalibrationRecord.TypeName,
            Tag = TAG_DATATEXTTYPE
        };
        #endregion
        #region 构造函数
        public DBCodeSettingViewModel()
        {
            // Commands are created first so the view can bind to them before any data has loaded.
            SaveCommand = new DelegateCommand(Save);
            ReloadCommand = new DelegateCommand(Reload);
            TextContentLabelHelpCommand = new DelegateCommand(TextContentLabelHelp);

            //加载所有可选设备条码数据类型
            LabDeviceTypeList = LabDeviceQRType.GetAllLabDeviceQRType();
            //加载所有可选设备条码文本类型
            LabDeviceTextTypeList = LabDeviceQRType.GetAllLabDeviceTextType();
            

            // Loads the stored settings straight away, so the view opens showing saved values.
            Reload();
        }
        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            // Any exception here, including dereferencing a null selection such as
            // CurrectUUTSubType, goes to ExceptionHelper, and then nothing is persisted.
            try
            {
                // Collects every row to write, so all of them are persisted together by
                // SetScannerSetting at the end.
                List<SystemSet> systemSets = new List<SystemSet>();
				#region UUT
				// Null means Reload found no stored row. A new row is built with the fixed SubType
				// "UUTDataSetting" and Tag "UUTDataType". Otherwise the loaded row is reused with
				// only its Value changed.
				if(UUTDataTypeSet == null)
                {
                    SystemSet systemSet = new SystemSet()
                      {
                          Type = TYPE_BARCODESETTING,
                          SubType = "UUTDataSetting",
                          Tag = "UUTDataType",
                          Value = CurrectUUTSubType.SubTypeName
                      };
                    systemSets.Add(systemSet);
                }
                else
                {
                    UUTDataTypeSet.Value = CurrectUUTSubType.SubTypeName;
                    systemSets.Add(UUTDataTypeSet);
                }
                // 更新当前
                MakerProvider.MakerInstance.SubDataType = CurrectUUTSubType;

                // The global flag is saved through GlobalParamDAO on its own. It is not part of
                // the systemSets batch.
                GlobalParam.Instance.IsSimpleQRContent = IsSimpleQRContent;
                GlobalParamDAO.SaveSimpleQRContentSetting();
                // The lab-device flag goes into its template row, which keeps the NewID that
                // Reload loaded.
                _IsSimpleQRContentLabDeviceSet.SetBoolValue(IsSimpleQRContentLabDevice);
                systemSets.Add(_IsSimpleQRContentLabDeviceSet);
                // 更新当前
                MakerProvider.MakerInstance.IsSimpleQRContentLabDevice = IsSimpleQRContentLabDevice;

                // Same create-or-reuse choice as the UUT data type, using SubType
                // "UUTDataTextSetting" and Tag "UUTDataTextType".
                if (UUTDataTextTypeSet == null)
                {
                    SystemSet systemSet = new SystemSet()
                      {
                          Type = TYPE_BARCODESETTING,
                          SubType = "UUTDataTextSetting",
                          Tag = "UUTDataTextType",
                          Value = CurrectUUTSubTextType.SubTypeName
                      };
                    systemSets.Add(systemSet);
                }
                else
                {
                    UUTDataTextTypeSet.Value = CurrectUUTSubTextType.SubTypeName;
                    systemSets.Add(UUTDataTextTypeSet);
                }
                // 更新当前
                MakerProvider.MakerInstance.SubTextType = CurrectUUTSubTextType;

                // 设备编号
                #region 设备编号
                if (LabDeviceTypeSet == null)
                {
                    // Lab-device rows store LabDeviceQRType.TypeName, not a
                    // ScannerDataSubType.SubTypeName, and Reload reads that value back with
                    // LabDeviceQRType.Parse.
                    SystemSet systemSet = new SystemSet()
                      {
                          Type = TYPE_BARCODESETTING,
                          SubType = "LabDeviceDataSetting",
                          Tag = "LabDeviceDataType",
                          Value = CurrectLabDeviceType.TypeName
                      };
                    systemSets.Add(systemSet);
                }
                else
                {
                    LabDeviceTypeSet.Value = CurrectLabDeviceType.TypeName;
                    systemSets.Add(LabDeviceTypeSet);
                }
                // 更新当前
                MakerProvider.MakerInstance.LabDeviceDataType = CurrectLabDeviceType;

                if (LabDeviceTextTypeSet == null)
                {
                    // New lab-device text row with SubType "LabDeviceDataTextSetting" and Tag
                    // "LabDeviceDataTextType", used when Reload found no stored row.
                    SystemSet systemSet = new SystemSet()
                      {
                          Type = TYPE_BARCODESETTING,
                          SubType = "LabDeviceDataTextSetting",
                          Tag = "LabDeviceDataTextType",
                          Value = CurrectLabDeviceTextType.TypeName
                      };
                    systemSets.Add(systemSet);
                }
                else
                {
                    LabDeviceTextTypeSet.Value = CurrectLabDeviceTextType.TypeName;
                    systemSets.Add(LabDeviceTextTypeSet);
                }
                // 更新当前
                MakerProvider.MakerInstance.LabDeviceTextType = CurrectLabDeviceTextType;
                #endregion
                #endregion

                #region 证书
                // The certificate and calibration-record rows need no null branch, because their
                // templates always exist. A null NewID marks a row that was not stored.
                _IsSimpleQRContentCertificateSet.SetBoolValue(IsSimpleQRContentCertificate);
                systemSets.Add(_IsSimpleQRContentCertificateSet);
                // 更新当前
                MakerProvider.MakerInstance.IsSimpleQRContentCertificate = IsSimpleQRContentCertificate;

                // Stores the SubTypeName, which Reload turns back into a selection with
                // ScannerDataSubType.Parse.
                _CertificateSubTypeSet.Value = CurrentCertificateSubType.SubTypeName;
                systemSets.Add(_CertificateSubTypeSet);
                // 更新当前
                MakerProvider.MakerInstance.CertificateDataType = CurrentCertificateSubType;

                _CertificateSubTextTypeSet.Value = CurrentCertificateSubTextType.SubTypeName;
                systemSets.Add(_CertificateSubTextTypeSet);
                // 更新当前
                MakerProvider.MakerInstance.CertificateTextType = CurrentCertificateSubTextType;
                #endregion

                #region 校准记录
                // Calibration-record section, which follows the same pattern as the certificate
                // section.
                _IsSimpleQRContentCalibrationRecordSet.SetBoolValue(IsSimpleQRContentCalibrationRecord);
                systemSets.Add(_IsSimpleQRContentCalibrationRecordSet);
                // 更新当前
                MakerProvider.MakerInstance.IsSimpleQRContentCalibrationRecord = IsSimpleQRContentCalibrationRecord;

                _CalibrationRecordSubTypeSet.Value = CurrentCalibrationRecordSubType.SubTypeName;
                systemSets.Add(_CalibrationRecordSubTypeSet);
                // 更新当前
                MakerProvider.MakerInstance.CalibrationRecordDataType = CurrentCalibrationRecordSubType;

                _CalibrationRecordSubTextTypeSet.Value = CurrentCalibrationRecordSubTextType.SubTypeName;
                systemSets.Add(_CalibrationRecordSubTextTypeSet);
                // 更新当前
                MakerProvider.MakerInstance.CalibrationRecordTextType = CurrentCalibrationRecordSubTextType;
                #endregion

                // One batched write of all collected rows; its boolean result picks the success or
                // failure message.
                if (SystemSetDAO.SetScannerSetting(systemSets))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_DATACENTER_SAVESUCCESSFULLY");
                }
                else
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_DATACENTER_SAVEFAILED");
                }
                // The edit is logged whether the save succeeded or failed.
                AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 文本内容 标签帮助
        /// </summary>
        private void TextContentLabelHelp()
        {
            // A fresh help view model is built for each dialog.
            var viewModel = new QrCodeLabelHelpViewModel();
            _uiVisualizer.ShowDialog("Cal2_QrCodes_ExtraTextContentHelpView", viewModel);
        }

        /// <summary>
        /// 添加系统日志
        /// </summary>
        /// <param name="operationTypeResxName"></param>
        private void AddSystemLog(string operationTypeResxName)
        {
            // Writes a log entry only when system logging is switched on globally.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                // This empty instance is replaced by the result of SystemLog.CreateLog.
                SystemLog systemLogEntity = new SystemLog();

                // The log's category and business type come from fixed resource keys; only the
                // operation type varies with the caller.
                string meatureTool = LanguageHelper.Instance.GetString("MODULE_CLASS_SETTINGS");//资源化
                string businessType = LanguageHelper.Instance.GetString("MODULE_SETTINGS_DBCODE");//资源化
                string operationType = LanguageHelper.Instance.GetString(operationTypeResxName);

                systemLogEntity = SystemLog.CreateLog(meatureTool, businessType, operationType, string.Empty, string.Empty);

                SystemLogDAO systemLogDao = new SystemLogDAO();
                systemLogDao.AddLog(systemLogEntity);
            }
        }

        /// <summary>
        /// 加载配置
        /// </summary>
        private void Reload()
        {
            // The new thread only passes the whole body to DispatcherInvoke, so the properties are
            // set inside that call.
            System.Threading.Thread thread = new System.Threading.Thread(() =>
            {
                DispatcherInvoke(() =>
                {
                    try
                    {
                        // The busy flag is set here and cleared in finally, so it is reset even
                        // when loading throws.
                        IsWaittingStatus = true;
                        // 加载
                        GlobalParamDAO.LoadSimpleQRContentSetting();

                        // Reads the flag that LoadSimpleQRContentSetting has just refreshed in
                        // GlobalParam.
                        IsSimpleQRContent = GlobalParam.Instance.IsSimpleQRContent;

                        // The lists must be rebuilt before any selection is chosen, because the
                        // selections are matched against them and the IsUsing switches may have
                        // changed.
                        RefreshScannerDataSubTypeLists();

                        // With no stored row the first option is taken. If the filtered list is
                        // empty, indexing it throws and the catch below handles the exception.
                        UUTDataTypeSet = SystemSetDAO.GetUUTDataType();
                        if (UUTDataTypeSet == null)
                        {
                            CurrectUUTSubType = UUTSubTypeList[0];
                        }
                        else
                        {
                            // Matches the stored value by SubTypeName; this gives null when
                            // nothing matches.
                            CurrectUUTSubType = UUTSubTypeList
                                .FirstOrDefault(t => t.SubTypeName == UUTDataTypeSet.Value);
                        }
                        // Keeps the selection only if it is in the filtered list, otherwise takes
                        // the first item, or null if the list is empty. For example, a stored
                        // DUTNo with DUTNoSetting.IsUsing false was filtered out, so the first
                        // enabled option is selected.
                        CurrectUUTSubType = UUTSubTypeList
                            .FirstOrDefault(t => t == CurrectUUTSubType) 
                            ?? UUTSubTypeList.FirstOrDefault();

                        // Same load, match and normalise sequence for the UUT text type.
                        UUTDataTextTypeSet = SystemSetDAO.GetUUTDataTextType();
                        if (UUTDataTextTypeSet == null)
                        {
                            CurrectUUTSubTextType = UUTSubTextTypeList[0];
                        }
                        else
                        {
                            CurrectUUTSubTextType = UUTSubTextTypeList
                                .FirstOrDefault(t => t.SubTypeName == UUTDataTextTypeSet.Value);
                        }
                        CurrectUUTSubTextType = UUTSubTextTypeList
                            .FirstOrDefault(t => t == CurrectUUTSubTextType)
                            ?? UUTSubTextTypeList.FirstOrDefault();

                        // IsSimpleQRContentLabDevice
                        IsSimpleQRContentLabDevice = GetBarCodeSetting_IsSimpleQRContent(
                            ref _IsSimpleQRContentLabDeviceSet);
                        // 设备编号
                        LabDeviceTypeSet = SystemSetDAO.GetLabDeviceDataType();
                        // With no stored row the first lab-device option is taken. Otherwise the
                        // value is parsed and the result is used as it is.
                        if (LabDeviceTypeSet == null)
                        {
                            CurrectLabDeviceType = LabDeviceTypeList[0];
                        }
                        else
                        {
                            CurrectLabDeviceType = LabDeviceQRType.Parse(
                                LabDeviceTypeSet.Value);
                        }
                        // Lab-device text type, chosen in the same way as the data type above.
                        LabDeviceTextTypeSet = SystemSetDAO.GetLabDevuceDataTextType();
                        if (LabDeviceTextTypeSet == null)
                        {
                            CurrectLabDeviceTextType = LabDeviceTextTypeList[0];
                        }
                        else
                        {
                            CurrectLabDeviceTextType = LabDeviceQRType.Parse(
                                LabDeviceTextTypeSet.Value);
                        }

                        #region 证书 校准记录
                        // IsSimpleQRContentCertificate
                        IsSimpleQRContentCertificate = GetBarCodeSetting_IsSimpleQRContent(
                            ref _IsSimpleQRContentCertificateSet);

                        // 证书
                        CurrentCertificateSubType = GetBarCodeSetting_Content(
                            ref _CertificateSubTypeSet, ScannerDataSubType.CertificateNo);
                        // The default or parsed value is re-matched against the filtered
                        // certificate list, and the first item is used when it is absent.
                        CurrentCertificateSubType = CertificateSubTypeList
                            .FirstOrDefault(t => t == CurrentCertificateSubType)
                            ?? CertificateSubTypeList.FirstOrDefault();
                        // The text type also defaults to CertificateNo before normalisation.
                        CurrentCertificateSubTextType = GetBarCodeSetting_Content(
                           ref _CertificateSubTextTypeSet, ScannerDataSubType.CertificateNo);
                        CurrentCertificateSubTextType = CertificateSubTextTypeList
                            .FirstOrDefault(t => t == CurrentCertificateSubTextType)
                            ?? CertificateSubTextTypeList.FirstOrDefault();

                        // IsSimpleQRContentCalibrationRecord
                        IsSimpleQRContentCalibrationRecord = GetBarCodeSetting_IsSimpleQRContent(
                            ref _IsSimpleQRContentCalibrationRecordSet);

                        // 校准记录
                        CurrentCalibrationRecordSubType = GetBarCodeSetting_Content(
                            ref _CalibrationRecordSubTypeSet, ScannerDataSubType.CalibrationRecordNo);
                        // Calibration-record values default to CalibrationRecordNo and are
                        // normalised against their own lists.
                        CurrentCalibrationRecordSubType = CalibrationRecordSubTypeList
                            .FirstOrDefault(t => t == CurrentCalibrationRecordSubType)
                            ?? CalibrationRecordSubTypeList.FirstOrDefault();
                        CurrentCalibrationRecordSubTextType = GetBarCodeSetting_Content(
                           ref _CalibrationRecordSubTextTypeSet, ScannerDataSubType.CalibrationRecordNo);
                        CurrentCalibrationRecordSubTextType = CalibrationRecordSubTextTypeList
                            .FirstOrDefault(t => t == CurrentCalibrationRecordSubTextType)
                            ?? CalibrationRecordSubTextTypeList.FirstOrDefault();
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.HandleException(ex);
                    }
                    finally
                    {
                        // Clears the busy indicator whether loading succeeded or failed.
                        IsWaittingStatus = false;
                    }
                });
            });
            // A background thread does not keep the process alive after the windows close.
            thread.IsBackground = true;
            // Gives the thread the application's culture before it starts, which has to happen
            // before Start.
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// 刷新ScannerDataSubTypeLists
        /// </summary>
        private void RefreshScannerDataSubTypeLists()
        {
            // Each list is replaced as a whole through its property setter, so bound views receive
            // the new instance.
            UUTSubTypeList = FilterScannerDataSubTypeList(
                ScannerDataSubType.GetDUTScannerDataSubTypeList());
            UUTSubTextTypeList = FilterScannerDataSubTypeList(
                ScannerDataSubType.GetDUTScannerTextSubTypeList());

            CertificateSubTypeList = FilterScannerDataSubTypeList(
                ScannerDataSubType.GetCertificateScannerDataSubTypeList());
            CertificateSubTextTypeList = FilterScannerDataSubTypeList(
                ScannerDataSubType.GetCertificateScannerTextSubTypeList());

            // The calibration-record lists reuse the certificate source lists, so both record
            // kinds offer the same options.
            CalibrationRecordSubTypeList = FilterScannerDataSubTypeList(
                ScannerDataSubType.GetCertificateScannerDataSubTypeList());
            CalibrationRecordSubTextTypeList = FilterScannerDataSubTypeList(
                ScannerDataSubType.GetCertificateScannerTextSubTypeList());
        }

        /// <summary>
        /// 过滤不使用的标识
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        private List<ScannerDataSubType> FilterScannerDataSubTypeList(
            List<ScannerDataSubType> source)
        {
            // Keeps the source order and drops only the entries that IsScannerDataSubTypeUsing
            // rejects.
            return source.Where(IsScannerDataSubTypeUsing).ToList();
        }

        /// <summary>
        /// 校验subType是否开启
        /// </summary>
        /// <param name="scannerDataSubType"></param>
        /// <returns></returns>
        private bool IsScannerDataSubTypeUsing(ScannerDataSubType scannerDataSubType)
        {
            // Only DUTNo, ReserveNoOne and ReserveNoTwo can be switched off through their
            // GlobalParam settings; every other subtype is always kept.
            if (scannerDataSubType == ScannerDataSubType.DUTNo)
                return GlobalParam.Instance.DUTNoSetting.IsUsing;
            if (scannerDataSubType == ScannerDataSubType.ReserveNoOne)
                return GlobalParam.Instance.ReserveNoOneSetting.IsUsing;
            if (scannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                return GlobalParam.Instance.ReserveNoTwoSetting.IsUsing;
            return true;
        }

        /// <summary>
        /// 获取条码设置--Content
        /// </summary>
        /// <param name="barCodeSet"></param>
        /// <param name="defaultDataSubType"></param>
        /// <returns></returns>
        private ScannerDataSubType GetBarCodeSetting_Content(
            ref SystemSet barCodeSet, ScannerDataSubType defaultDataSubType)
        {
            ScannerDataSubType uUTDataType;
            // Looks up the stored row by the template's key fields, then copies its NewID into the
            // template passed by ref so Save writes back to that row.
            var set = SystemSetDAO.GetBarCodeSetting(barCodeSet);
            if (set == null)
            {
                // When no row exists the NewID is cleared and the caller's default is returned.
                barCodeSet.NewID = null;
                uUTDataType = defaultDataSubType;
            }
            else
            {
                barCodeSet.NewID = set.NewID;
                // The stored string is turned back into a subtype. The caller still checks the
                // result against its filtered list.
                uUTDataType = ScannerDataSubType.Parse(set.Value);
            }

            return uUTDataType;
        }

        /// <summary>
        /// 获取条码设置--IsSimpleQRContent
        /// </summary>
        /// <param name="barCodeSet"></param>
        /// <returns></returns>
        private bool GetBarCodeSetting_IsSimpleQRContent(ref SystemSet barCodeSet)
        {
            bool result;
            // Same lookup as GetBarCodeSetting_Content, but it reads a boolean.
            var set = SystemSetDAO.GetBarCodeSetting(barCodeSet);
            if (set == null)
            {
                barCodeSet.NewID = null;
                // A missing row means the simple-QR option is off.
                result = false;
            }
            else
            {
                barCodeSet.NewID = set.NewID;
                result = set.GetBoolValue();
            }

            return result;
        }

        #region ShowSave
        /// <summary>
        /// Controls whether the view shows the save command; SetAuthoritys sets it.
        /// </summary>
        private bool _IsShowSave;
        public bool IsShowSave
        {
            get { return _IsShowSave; }
            set
            {
                SetPropertyValue(ref _IsShowSave, value, () => IsShowSave);
            }
        }
        #endregion

        #region ShowReload
        /// <summary>
        /// Controls whether the view shows the reload command; SetAuthoritys sets it.
        /// </summary>
        private bool _IsShowReload;
        public bool IsShowReload
        {
            get { return _IsShowReload; }
            set
            {
                SetPropertyValue(ref _IsShowReload, value, () => IsShowReload);
            }
        }
        #endregion

        #region IModule 成员

        /// <summary>
        /// 设置权限
        /// </summary>
        public override void SetAuthoritys()
        {
            // Both commands are always shown, whatever the user's rights.
            IsShowSave = true;
            IsShowReload = true;
        }
        #endregion

    }
}
