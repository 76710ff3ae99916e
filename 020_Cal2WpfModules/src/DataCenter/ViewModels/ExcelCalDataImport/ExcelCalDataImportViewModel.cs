/*
 * Runs an embedded tool that imports calibration records from an Excel workbook, using a separate
 * Excel configuration file that describes the workbook's layout. Commands bound in the constructor
 * let the user pick the record file and the config file, save a blank record template, unpack a
 * merge tool into a chosen folder, open a help file, and start the import. The import runs on a
 * background thread through ImportRecordByExcel and reports back through DispatcherInvoke. The
 * config file path is shared with later sessions through the user settings INI file: it is read
 * when the view model is built and written after an import attempt that throws no exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Forms;

namespace Cal2.Wpf.Modules.DataCenter.ViewModels.ExcelCalDataImport
{
    /// <summary>
    /// NonShared makes MEF create a fresh instance for each import, so the paths and flags below
    /// start empty every time the tool is opened, apart from the config path restored from the INI
    /// file.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_EmbedToolViewModel_ExcelCalDataImportTool")]
    public class ExcelCalDataImportViewModel : EmbedToolViewModel
    {
        #region Constructor

        public ExcelCalDataImportViewModel()
        {
            SelectCalRecordFileCommand =
             new DelegateCommand(SelectCalRecordFile);

            SelectCalRecordConfigFileCommand =
                new DelegateCommand(SelectCalRecordConfigFile);

            OpenMergeToolCommand =
                new DelegateCommand(OpenMergeTool);

            GetImportRecordTemplateCommand =
                new DelegateCommand(GetImportRecordTemplate);

            HelpCommand =
                new DelegateCommand(Help);

            // The import command can only execute while IsStartImport is false.
            ImportCommand =
                 new DelegateCommand(ImportCalData, () => !IsStartImport);

            initialization();
        }
        #endregion

        #region Command Properties

        public IDelegateCommand OpenMergeToolCommand
        {
            get; private set;
        }

        public IDelegateCommand GetImportRecordTemplateCommand
        {
            get; private set;
        }

        public IDelegateCommand HelpCommand
        {
            get; private set;
        }


        public IDelegateCommand SelectCalRecordFileCommand
        {
            get; private set;
        }

        public IDelegateCommand SelectCalRecordConfigFileCommand
        {
            get; private set;
        }

        public IDelegateCommand ImportCommand
        {
            get; private set;
        }
        #endregion

        /// <summary>
        /// Returns the same key as the ExportViewModel attribute above.
        /// </summary>
        public override string View
        {
            get
            {
                return "Cal2_EmbedToolViewModel_ExcelCalDataImportTool";
            }
        }

        #region Public Properties
        string _CalRecordFilePath = null;
        public string CalRecordFilePath
        {
            get
            {
                return _CalRecordFilePath;
            }
            set
            {
                // ErrorMessage is cleared on every assignment, so choosing a new record file wipes
                // any message left over from the previous file.
                SetPropertyValue(ref _CalRecordFilePath, value, () => CalRecordFilePath);
                ErrorMessage = string.Empty;
            }
        }

        string _CalRecordConfigFilePath = null;
        public string CalRecordConfigFilePath
        {
            get
            {
                return _CalRecordConfigFilePath;
            }
            set
            {
                SetPropertyValue(ref _CalRecordConfigFilePath, value, () => CalRecordConfigFilePath);
            }
        }

        /// <summary>
        /// Set to true just before ImportRecordByExcel.ImportCalData runs and reset afterwards; it
        /// also gates ImportCommand.
        /// </summary>
        bool _IsStartImport = false;
        public bool IsStartImport
        {
            get
            {
                return _IsStartImport;
            }
            set
            {
                SetPropertyValue(ref _IsStartImport, value, () => IsStartImport);
            }
        }

        string _ErrorMessage = null;
        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }

            set
            {
                SetPropertyValue(ref _ErrorMessage, value, () => ErrorMessage);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Restores the config path from the same INI section and key that ImportCalData writes to,
        /// so the last used config file is preselected.
        /// </summary>
        private void initialization()
        {
            CalRecordConfigFilePath = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile,
                SECTION_REPORTIMPORT, KEY_IMPORTCONFIGPATH);
        }

        private void GetImportRecordTemplate()
        {
            var dlg = new SaveFileDialog();
            dlg.Filter = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCELFILE");
            dlg.FileName = "检定记录表";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Overwrite is true, so saving over an existing file replaces it with a fresh copy
                // of the template. Process.Start then opens the copy with whatever program the
                // shell associates with its extension.
                File.Copy(Cal2FileSystem.Instance.ExcelCalDataImport_CalRecordFileTemplate, dlg.FileName, true);

                Process.Start(dlg.FileName);
            }
        }

        private void OpenMergeTool()
        {
            var dlg = new FolderBrowserDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The subfolder name is fixed, so repeated calls with the same parent folder point
                // at the same directory.
                string mergeTool = Path.Combine(dlg.SelectedPath, "指针压力表检定数据导入工具");
                // Files are copied only when the folder is new. An existing folder is opened as is
                // and is not refreshed from the bundled tool.
                if (!Directory.Exists(mergeTool))
                {
                    Directory.CreateDirectory(mergeTool);
                    FileHelper.CopyDir(Cal2FileSystem.Instance.ExcelCalDataImport_MergeTool, mergeTool);
                }

                Process.Start(mergeTool);
            }
        }

        private void SelectCalRecordFile()
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCELFILE");
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;
            // If the dialog is cancelled, the current path is kept. The dialog allows a single
            // file and only one that exists.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                CalRecordFilePath = dlg.FileName;
            }
        }

        private void SelectCalRecordConfigFile()
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_EXCELFILE");
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                CalRecordConfigFilePath = dlg.FileName;
            }
        }

        /// <summary>
        /// Runs the import on a background thread, so a slow workbook does not block the UI. The
        /// outer try covers only creating and starting the thread. Errors raised during the import
        /// are caught by the inner catch, which logs them and shows the message through the
        /// dispatcher.
        /// </summary>
        private void ImportCalData()
        {
            try
            {
                Thread t = new Thread(() =>
                {
                    try
                    {
                    ImportRecordByExcel importRecord = new ImportRecordByExcel(CalRecordFilePath, CalRecordConfigFilePath);

                    var checkRecordFile = importRecord.CheckRecordFile();
                    // A missing or invalid record file ends the attempt with an info box, before
                    // IsStartImport is touched.
                    if (!checkRecordFile)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RECORDFILENOTFOUND"));
                        });

                        return;
                    }

                    var checkConfigFile = importRecord.CheckConfigFile();
                    if (!checkConfigFile)
                    {
                        // Fallback: the record workbook is checked as its own configuration. Only
                        // the importer's copy of the path changes. The view model's
                        // CalRecordConfigFilePath, which is later saved to the INI file, keeps the
                        // user's choice.
                        importRecord.CalRecordConfigFilePath = importRecord.CalRecordFilePath;
                        checkConfigFile = importRecord.CheckConfigFile();
                    }

                    // With neither file usable as configuration, the user gets three choices. Yes
                    // saves a blank template, No reopens the config picker, and Cancel (the
                    // default) does nothing. In every case the import is abandoned, and the user
                    // must start it again.
                    if (!checkConfigFile)
                    {
                        string title = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILD");
                        string message = string.Format("{0}\n{1}\n{2}",
                                                       LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTCONFIGNOTFOUND"),
                                                       LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_GETTEMPLATEHINT"),
                                                       LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECTCONFIGHINT"));
                        var clickBtn1 = new ACalMessageBoxButton()
                        {
                            Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_GETTEMPLATE"),
                            ClickResult = MessageBoxResult.Yes
                        };
                        var clickBtn2 = new ACalMessageBoxButton()
                        {
                            Content = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SELECTCONFIG"),
                            ClickResult = MessageBoxResult.No
                        };
                        var clickBtn3 = new ACalMessageBoxButton()
                        {
                            Content = LanguageHelper.Instance.GetString("LANG_BUTTON_CANCEL"),
                            ClickResult = MessageBoxResult.Cancel,
                            IsDefault = true
                        };
                        var buttons = new List<ACalMessageBoxButton> { clickBtn1, clickBtn2, clickBtn3 };
                        MessageBoxResult boxResult = MessageBoxResult.Cancel;

                        boxResult = ACalMessageBox.ShowQuestion(title, message, buttons);

                        // The chosen action runs on the dispatcher because both handlers open
                        // dialogs. In this switch, `return` for Cancel only leaves the dispatched
                        // lambda.
                        DispatcherInvoke(() =>
                        {
                            switch (boxResult)
                            {
                                case MessageBoxResult.Cancel:
                                    return;
                                case MessageBoxResult.Yes:
                                    GetImportRecordTemplate();
                                    break;
                                case MessageBoxResult.No:
                                    SelectCalRecordConfigFile();
                                    break;
                            }
                        });
                        return;
                    }

                    IsStartImport = true;

                    // A false result means the configuration did not match the record file and the
                    // tool stays open. True closes the tool through RaiseCloseRequest.
                    bool importRet = importRecord.ImportCalData();
                    if (!importRet)
                    {
                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CONFIGFILESETERROR"));
                        });
                    }
                    else
                    {
                        RaiseCloseRequest(true);
                    }

                    // Runs after both a failed and a successful import, so a config path is
                    // remembered even when it produced no data. An exception thrown earlier in the
                    // import skips this write.
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile,
                        SECTION_REPORTIMPORT, KEY_IMPORTCONFIGPATH, CalRecordConfigFilePath);

                    IsStartImport = false;
                    }
                    catch (Exception ex)
                    {
                        IsStartImport = false;

                        Cal2Logger.Instance.Exception(ex);

                        DispatcherInvoke(() =>
                        {
                            ACalMessageBox.ShowError(ex.Message);
                        });
                    }
                });

                t.IsBackground = true;
                t.Start();
            }
            catch (Exception ex)
            {
                IsStartImport = false;

                Cal2Logger.Instance.Exception(ex);

                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowError(ex.Message);
                });
            }
            finally
            {
                // Runs as soon as the thread has been started, not when the import finishes.
                IsStartImport = false;
            }
        }

        private void Help()
        {
            // A missing help file is ignored without any message to the user.
            if (File.Exists(Cal2FileSystem.Instance.ExportExcelRecordDataHelperFile))
            {
                Process.Start(Cal2FileSystem.Instance.ExportExcelRecordDataHelperFile);
            }
        }

        #endregion

        #region Constant
        /// <summary>
        /// The section and key are used both by initialization and by the write after an import, so
        /// renaming either loses the stored path for existing users.
        /// </summary>
        const string SECTION_REPORTIMPORT = "ReportImport";

        const string KEY_IMPORTCONFIGPATH = "ImportConfigPath";
        #endregion
    }
}
