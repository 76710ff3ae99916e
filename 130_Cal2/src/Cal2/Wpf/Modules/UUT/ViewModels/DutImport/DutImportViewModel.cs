/*
 * Imports devices under test from a spreadsheet data file into the database, and exports template
 * folders that show the expected layout. FormLoad fills the numbering choices and restores the
 * last config path and numbering choice from the user settings INI file. The select commands set
 * the two file paths, and OK starts ImportDUT on a background thread. ImportDUT loads the import
 * config, reads and validates the data, saves the valid devices and reports the counts through
 * dispatcher-invoked message boxes. It then writes the config path and numbering ID back to the
 * same INI keys that FormLoad reads, and it raises IsStartImport for the run and clears it on
 * every exit path.
 */
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.Modules.UUT.Utils;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using MessageBox = System.Windows.Forms.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Cal2.Wpf.Modules.UUT.ViewModels.DutImport
{
    /// <summary>
    /// 工具助手  【一体化模块】DEVICE数据导入
    /// </summary>
    [ExportViewModel("Cal2_EmbedToolViewModel_DUTImport")]
    public class DutImportViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Folder names passed to CombineTemplateFilePath to locate the template sources; Pressure
        /// and Temperature also name the subfolders created in the destination the user picks.
        /// </summary>
        private const string FOLDER_DUT = "UUT";
        private const string FOLDER_IMPORT = "Import";
        private const string FOLDER_PRESSURE = "Pressure";
        private const string FOLDER_TEMPERATURE = "Temperature";

        /// <summary>
        /// INI section and keys in the user settings file. FormLoad reads them, and only a
        /// completed import writes them, so the last config file and numbering choice carry over
        /// between sessions.
        /// </summary>
        private const string SECTION_DUTIMPORT = "DutImport";
        private const string KEY_IMPORTCONFIGPATH = "ImportConfigPath";
        private const string KEY_UNIQUENOID = "UniqueNoID";

        /// <summary>
        /// After FormLoad, entry 0 is always NumberSetting.Unknown, followed only by the global
        /// settings whose IsUsing is true.
        /// </summary>
        private ObservableCollection<NumberSetting> _NumberSettingList;//序号设置列表
        private NumberSetting _SelectedMajorSerialNumber;//选中的序号

        private string _ConfigFilePath;//配置文件路径
        private string _DataFilePath;//数据文件路径

        /// <summary>
        /// Set true at the start of ImportDUT on the worker thread, and set back to false before
        /// each return and in the catch block.
        /// </summary>
        private bool _IsStartImport;//是否开始导入

        public IDelegateCommand FormLoadCommand { get; private set; }
        public IDelegateCommand HelpCommand { get; private set; }
        public IDelegateCommand GetImportDutTemplateCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand SelectDataFileCommand { get; private set; }
        public IDelegateCommand SelectConfigFileCommand { get; private set; }

        public ObservableCollection<NumberSetting> NumberSettingList
        {
            get
            {
                return _NumberSettingList;
            }
            set
            {
                _NumberSettingList = value;
            }
        }

        public NumberSetting SelectedMajorSerialNumber
        {
            get { return _SelectedMajorSerialNumber; }
            set { SetPropertyValue(ref _SelectedMajorSerialNumber, value, () => SelectedMajorSerialNumber); }
        }

        public string ConfigFilePath
        {
            get { return _ConfigFilePath; }
            set { SetPropertyValue(ref _ConfigFilePath, value, () => ConfigFilePath); }
        }

        public string DataFilePath
        {
            get { return _DataFilePath; }
            set { SetPropertyValue(ref _DataFilePath, value, () => DataFilePath); }
        }

        public bool IsStartImport
        {
            get { return _IsStartImport; }
            set { SetPropertyValue(ref _IsStartImport, value, () => IsStartImport); }
        }

        /// <summary>
        /// The list is created once here so that FormLoad can clear and refill the same instance
        /// the view is bound to.
        /// </summary>
        public DutImportViewModel()
        {
            //1 初始化Command
            FormLoadCommand = new DelegateCommand(FormLoad);
            HelpCommand = new DelegateCommand(OpenHelpDocument);
            GetImportDutTemplateCommand = new DelegateCommand(GetImportDutTemplate);
            OKCommand = new DelegateCommand(OK);
            SelectDataFileCommand = new DelegateCommand(SelectDataFile);
            SelectConfigFileCommand = new DelegateCommand(SelectConfigFile);
            //2 初始化集合
            NumberSettingList = new ObservableCollection<NumberSetting>();
        }

        /// <summary>
        /// Example: if the INI holds UniqueNoID "7" and no in-use setting has ID 7, no entry
        /// matches and the first entry, Unknown, is selected.
        /// </summary>
        private void FormLoad()
        {
            //加载序号设置至列表中
            var numberSettingList = DomainModel.TestConfiguration.GlobalParam.Instance.NumberSettingList;
            NumberSettingList.Clear();
            NumberSettingList.Add(NumberSetting.Unknown);
            foreach (var item in numberSettingList)
            {
                if (item.IsUsing)
                    NumberSettingList.Add(item);
            }
            //加载上次选中的配置
            ConfigFilePath = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_DUTIMPORT, KEY_IMPORTCONFIGPATH);
            string uniqueNoID = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_DUTIMPORT, KEY_UNIQUENOID);
            // Matching compares ID.ToString() with the stored text, so the value must be written
            // with ID.ToString(), as ImportDUT does. The fallback below can't return null because
            // Unknown is always present.
            NumberSetting numberSetting = NumberSettingList.FirstOrDefault(n => n.ID.ToString() == uniqueNoID);
            if (numberSetting == null)
                numberSetting = NumberSettingList.FirstOrDefault();
            SelectedMajorSerialNumber = numberSetting;
        }

        /// <summary>
        /// Process.Start with a file path opens the document with the shell's handler for its type.
        /// </summary>
        private void OpenHelpDocument()
        {
            if (File.Exists(Cal2FileSystem.Instance.UUTTemplateDocumentFile))
                Process.Start(Cal2FileSystem.Instance.UUTTemplateDocumentFile);
            else
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_HOME_NOFOUNDHELPDOCUMENT"));
        }
        /// <summary>
        /// 获取UUT模板文件
        /// </summary>
        private void GetImportDutTemplate()
        {
            // A folder picker is used because whole template directories are copied; nothing
            // happens on cancel. ImportDUT also calls this method from its failure prompt inside
            // DispatcherInvoke, so it runs on the UI thread there too.
            FolderBrowserDialog openFileDialog = new FolderBrowserDialog();
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //从Templates目录拷贝数据文件到对应文件夹
                string dstDirPath = openFileDialog.SelectedPath;
                // SelectedPath is normally an existing folder, so this check only creates it when
                // it is missing.
                if (!Directory.Exists(dstDirPath))
                    Directory.CreateDirectory(dstDirPath);
                //压力
                string srcDirPath, subDirPath;
                // Each template set is copied only when UUTTypeHelper reports that classification;
                // with only 200 present, just a Temperature subfolder is created.
                if (UUTTypeHelper.IsContainClassification(100))
                {
                    srcDirPath = Cal2FileSystem.Instance.CombineTemplateFilePath(true, FOLDER_DUT, FOLDER_IMPORT, FOLDER_PRESSURE);
                    subDirPath = Path.Combine(dstDirPath, FOLDER_PRESSURE);
                    if (!Directory.Exists(subDirPath))
                    {
                        Directory.CreateDirectory(subDirPath);
                    }
                    // CopyDir copies into subDirPath, which the step above creates if needed.
                    FileHelper.CopyDir(srcDirPath, subDirPath);
                }

                //温度
                if (UUTTypeHelper.IsContainClassification(200))
                {
                    srcDirPath = Cal2FileSystem.Instance.CombineTemplateFilePath(true, FOLDER_DUT, FOLDER_IMPORT, FOLDER_TEMPERATURE);
                    subDirPath = Path.Combine(dstDirPath, FOLDER_TEMPERATURE);
                    if (!Directory.Exists(subDirPath))
                    {
                        Directory.CreateDirectory(subDirPath);
                    }
                    FileHelper.CopyDir(srcDirPath, subDirPath);
                }

                // The folder is opened even when neither classification matched, and in that case
                // it holds no copied templates.
                Process.Start(dstDirPath);
            }
        }

        /// <summary>
        /// Running the import on a background thread keeps the UI responsive; a background thread
        /// also won't keep the process alive if the app closes mid-import.
        /// </summary>
        private void OK()
        {
            var thread = new Thread(ImportDUT) { IsBackground = true };
            thread.Start();
        }

        private void SelectDataFile()
        {
            // Single-file picker with the localized spreadsheet filter; cancelling leaves
            // DataFilePath unchanged.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_TWOFORMATEXCEL");
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                DataFilePath = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Same dialog as SelectDataFile, but the result goes to ConfigFilePath; it is also reached
        /// from ImportDUT's failure prompt through the select-config button.
        /// </summary>
        private void SelectConfigFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_TWOFORMATEXCEL");
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ConfigFilePath = openFileDialog.FileName;
            }
        }
        /// <summary>
        /// 导入DUT
        /// </summary>
        private void ImportDUT()
        {
            // This method runs on the worker thread started by OK, so every message box goes
            // through DispatcherInvoke to reach the UI thread.
            IsStartImport = true;
            try
            {
                #region 配置和验证数据文件 =================
                ImportDutFromExcel importDutFromExcel = new ImportDutFromExcel();
                importDutFromExcel.ConfigFilePath = ConfigFilePath;
                // The config is tried in two places: first the chosen config file, then the data
                // file itself, so one workbook can carry both its config and its data.
                bool isLoadConfigSucceeded = importDutFromExcel.LoadConfig();//加载配置文件
                //如果配置文件加载不成功，则尝试加载数据文件中的配置
                if (!isLoadConfigSucceeded)
                {
                    importDutFromExcel.ConfigFilePath = DataFilePath;
                    isLoadConfigSucceeded = importDutFromExcel.LoadConfig();
                }

                //如果最终配置文件加载不成功，则作出提示与修正建议
                if (!isLoadConfigSucceeded)
                {
                    IsStartImport = false;
                    string title = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILD");
                    string content = string.Format("{0}\n{1}\n{2}",
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTCONFIGNOTFOUND"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_GETTEMPLATEHINT"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECTCONFIGHINT"));

                    // Yes opens the template export, No opens the config file picker, and Cancel
                    // (the default) does nothing. The import is not retried after either action,
                    // so the user has to press OK again.
                    var button1 = new ACalMessageBoxButton()
                    {
                        Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_GETTEMPLATE"),
                        ClickResult = MessageBoxResult.Yes
                    };
                    var button2 = new ACalMessageBoxButton()
                    {
                        Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECTCONFIG"),
                        ClickResult = MessageBoxResult.No
                    };
                    var button3 = new ACalMessageBoxButton()
                    {
                        Content = LanguageHelper.Instance.GetString("LANG_BUTTON_CANCEL"),
                        ClickResult = MessageBoxResult.Cancel,
                        IsDefault = true,
                    };
                    var buttons = new System.Collections.Generic.List<ACalMessageBoxButton> { button1, button2, button3 };

                    // The switch sits inside the same dispatched lambda, so it acts on the button
                    // the user actually clicked.
                    MessageBoxResult result = MessageBoxResult.Cancel;
                    DispatcherInvoke(() =>
                    {
                        result = ACalMessageBox.ShowQuestion(title, content, buttons);
                        switch (result)
                        {
                            case MessageBoxResult.Cancel:
                                break;
                            case MessageBoxResult.Yes:
                                GetImportDutTemplate();
                                break;
                            case MessageBoxResult.No:
                                SelectConfigFile();
                                break;
                        }
                    });
                    return;
                }

                importDutFromExcel.DataFilePath = DataFilePath;
                // ReadData fills DutValidResults; a null result stops the import with the
                // data-file-not-found message.
                importDutFromExcel.ReadData();//读取数据

                if (importDutFromExcel.DutValidResults == null)
                {
                    IsStartImport = false;
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILD")
                            , LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DUTDATAFILENOTFOUND"));
                    });
                    return;
                }
                #endregion=================================

                #region 导入数据 ===========================
                var validResults = importDutFromExcel.DutValidResults;
                // Only results marked valid are carried forward, each cast to DomainModel.UUT.
                var duts = validResults.Where(r => r.IsValid).Select(r => r.Instance as DomainModel.UUT).ToList();
                int successCount = 0;
                // failedCount starts at the total, so if FillInNecessaryAndValidate returns false
                // the summary shows 0 succeeded and every result failed. Example: with 10 results,
                // a false return gives 0 and 10; a true return with 8 valid gives 8 and 2. The
                // counts are read from validResults after the call, not from
                // perfectedValidResults.
                int failedCount = validResults.Count;
                System.Collections.Generic.List<InstanceValidateResult> perfectedValidResults;
                // duts is passed by ref, so this call may replace the list that is saved below.
                if (importDutFromExcel.FillInNecessaryAndValidate(ref duts, out perfectedValidResults))
                {
                    successCount = validResults.Count(r => r.IsValid);
                    failedCount = validResults.Count(r => !r.IsValid);
                }

                var flag = false;
                // With the Unknown choice, the devices go to PagingSaveImportedDuts. Otherwise the
                // selected setting is passed in a one-element list to
                // PagingSaveOrUpdateImportedDuts.
                if (SelectedMajorSerialNumber.ID == NumberSetting.Unknown.ID)
                {
                    flag = UUTDAO.PagingSaveImportedDuts(duts);//导入UUT
                }
                else
                {
                    var uutSerialNoLst = new System.Collections.Generic.List<NumberSetting>() { SelectedMajorSerialNumber };
                    flag = UUTDAO.PagingSaveOrUpdateImportedDuts(duts, uutSerialNoLst);//导入UUT
                }

                // A system log entry is added only when the save reports success; the summary
                // below is shown either way.
                if (flag)
                {
                    UUTSystemLogHelper.AddSystemLog(duts, "LANG_MODULE_TESTCENTER_IMPORTUUT");
                }
                #endregion===================================

                IsStartImport = false;
                DispatcherInvoke(() =>
                {
                    // Format: success label and count, failure label and count, a blank line, then
                    // the view-result question. If the user answers Yes, a result report is
                    // created and opened with the shell.
                    string content = string.Format("{0}: {1}\n{2}: {3}" + "\n\n{4}?",
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SUCCESSFUL"), successCount,
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_FAILED"), failedCount,
                        LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_VIEWIMPORTRESULT"));
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTCOMPLETED"), content) == MessageBoxResult.Yes)
                    {
                        var resultReport = importDutFromExcel.CreateResultReport();
                        Process.Start(resultReport);
                    }
                });

                // Settings are saved only on this path. A failed config load, a missing data
                // result or an exception all skip these writes.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_DUTIMPORT, KEY_IMPORTCONFIGPATH, ConfigFilePath);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, SECTION_DUTIMPORT, KEY_UNIQUENOID, SelectedMajorSerialNumber.ID.ToString());
            }
            catch (Exception ex)
            {
                // The exception is logged and the busy flag cleared before its message is shown on
                // the UI thread.
                Cal2Logger.Instance.Exception(ex);
                IsStartImport = false;
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowError(ex.Message);
                });
            }
        }

        public override string View
        {
            get
            {
                return "Cal2_EmbedToolView_DutImport";
            }
        }
    }
}
