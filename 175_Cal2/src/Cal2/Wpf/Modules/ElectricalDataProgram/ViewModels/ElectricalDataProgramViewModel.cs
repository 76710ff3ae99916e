/*
 * Abstract base view model for electrical data program screens, built on DataProgramViewModelBase.
 * The constructor creates three commands: one runs the overridable SetDefaultValue, one exports
 * reading images for the current CalRecord, and ActivateCommand runs FormLoad. InitOthersCommand
 * builds the standard, lab info and measurement standard command objects from the shared CalRecord
 * and View, so it needs CalRecord to be set first.
 */
using System.Windows;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ElectricalDataProgram.ViewModels
{
    public abstract class ElectricalDataProgramViewModel : DataProgramViewModelBase
    {
        private string _Title;

        public IDelegateCommand SetDefaultValueCommand { get; private set; }
        public IDelegateCommand ExportReadingImageCommand { get; private set; }

        public IDelegateCommand ActivateCommand { get; private set; }

        public string Title 
        {
            get
            {
                return this._Title;
            }
            set
            {
                SetPropertyValue(ref this._Title, value, () => this.Title);
            }
        }

        private ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get
            {
                return this._ManageStandardCommand;
            }
            set
            {
                SetPropertyValue(ref this._ManageStandardCommand, value, "ManageStandardCommand");
            }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get
            {
                return this._ManageLabInfoCommand;
            }
            set
            {
                SetPropertyValue(ref this._ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        /// <summary>
        /// Each command is created once here; the properties have private setters, so bindings keep
        /// the same instances.
        /// </summary>
        public ElectricalDataProgramViewModel()
        {
            this.SetDefaultValueCommand = new DelegateCommand(SetDefaultValue);
            this.ExportReadingImageCommand = new DelegateCommand(ExportReadingImage);
            this.ActivateCommand = new DelegateCommand(this.FormLoad);
        }

        /// <summary>
        /// The base version does nothing, so SetDefaultValueCommand has no effect unless a derived
        /// screen overrides this method.
        /// </summary>
        protected virtual void SetDefaultValue()
        { }

        /// <summary>
        /// If CreateCalRecordFolder returns null or empty, the method returns without showing any
        /// message. Otherwise DoExportReadingImage's true or false result picks the success or
        /// failure text.
        /// </summary>
        private void ExportReadingImage()
        {
            string folderPath = this.CreateCalRecordFolder(TestDataType.Unknown);
            if (!string.IsNullOrEmpty(folderPath))
            {
                if (DoExportReadingImage(folderPath, this.CalRecord.TestData))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFAILED"));
                }
            }
        }

        /// <summary>
        /// All three command objects share the same _uiVisualizer, CalRecord and View.
        /// CalRecord.UUTConfiguration must be non-null, because its UUTTypeID is read for the
        /// measurement standard command.
        /// </summary>
        protected virtual void InitOthersCommand()
        {
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            
            this.ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, this.CalRecord, View, this.CalRecord.UUTConfiguration.UUTTypeID);
        }
    }
}
