/*
 * Backs a settings dialog for uploading photogravure data. The constructor builds two option
 * lists, loads the stored settings and copies them from GlobalParam.Instance into bindable
 * properties, filling in defaults when the stored indices are zero. The view edits these
 * properties. The OK command writes them back into GlobalParam.Instance, saves them through
 * GlobalParamDAO and closes the dialog only when that save succeeds. The private helpers translate
 * between list positions and numeric codes by matching list entry text against setting names held
 * in GlobalParam.Instance.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
	public class PhotogravureDataUploadConfigurationViewModel : ViewModel
	{
        /// <summary>
        /// Each backing field is assigned only through its property, which passes it by ref to
        /// SetPropertyValue together with the property's own name as a string.
        /// </summary>
        private bool _IsAutoUpdate;
        private ObservableCollection<string> _PhotogravureDataNameList;
        /// <summary>
        /// Positions in PhotogravureDataNameList for the two file name parts. Position 0 is the
        /// empty entry, so the constructor treats both at 0 as no stored choice.
        /// </summary>
        private int _FileNameOneSelectedIndex;
        private int _FileNameTwoSelectedIndex;
        private int _SerialNumberThreeSelectedIndex;
        private string _Prefix;
        private string _Suffix;
        private ObservableCollection<string> _FolderModeList;
        /// <summary>
        /// Positions in FolderModeList, copied to and from GlobalParam unchanged. With the list
        /// that Initial builds, the positions that exist are 0 to 2.
        /// </summary>
        private int _FolderModeOne;
        private int _FolderModeTwo;
        private int _BackupFormatSelectedIndex;
        
		/// <summary>
		/// Created in the constructor; the private setter keeps it from being replaced outside this
		/// class.
		/// </summary>
		public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public bool IsAutoUpdate
        {
            get
            {
                return this._IsAutoUpdate;
            }
            set
            {
                this.SetPropertyValue<bool>(ref this._IsAutoUpdate, value, "IsAutoUpdate");
            }
        }
        public ObservableCollection<string> PhotogravureDataNameList
        {
            get
            {
                return this._PhotogravureDataNameList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<string>>(ref this._PhotogravureDataNameList, value, "PhotogravureDataNameList");
            }
        }
        public int FileNameOneSelectedIndex
        {
            get
            {
                return this._FileNameOneSelectedIndex;
            }
            set
            {
                this.SetPropertyValue<int>(ref this._FileNameOneSelectedIndex, value, "FileNameOneSelectedIndex");
            }
        }
        public int FileNameTwoSelectedIndex
        {
            get
            {
                return this._FileNameTwoSelectedIndex;
            }
            set
            {
                this.SetPropertyValue<int>(ref this._FileNameTwoSelectedIndex, value, "FileNameTwoSelectedIndex");
            }
        }
        public int SerialNumberThreeSelectedIndex
        {
            get
            {
                return this._SerialNumberThreeSelectedIndex;
            }
            set
            {
                this.SetPropertyValue<int>(ref this._SerialNumberThreeSelectedIndex, value, "SerialNumberThreeSelectedIndex");
            }
        }
        public string Prefix
        {
            get
            {
                return this._Prefix;
            }
            set
            {
                this.SetPropertyValue<string>(ref this._Prefix, value, "Prefix");
            }
        }

        public string Suffix
        {
            get
            {
                return this._Suffix;
            }
            set
            {
                this.SetPropertyValue<string>(ref this._Suffix, value, "Suffix");
            }
        }


        public ObservableCollection<string> FolderModeList
        {
            get
            {
                return this._FolderModeList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<string>>(ref this._FolderModeList, value, "FolderModeList");
            }
        }
        public int FolderModeOne
        {
            get
            {
                return this._FolderModeOne;
            }
            set
            {
                this.SetPropertyValue<int>(ref this._FolderModeOne, value, "FolderModeOne");
            }
        }
        public int FolderModeTwo
        {
            get
            {
                return this._FolderModeTwo;
            }
            set
            {
                this.SetPropertyValue<int>(ref this._FolderModeTwo, value, "FolderModeTwo");
            }
        }
        public int BackupFormatSelectedIndex
        {
            get
            {
                return this._BackupFormatSelectedIndex;
            }
            set
            {
                this.SetPropertyValue<int>(ref this._BackupFormatSelectedIndex, value, "BackupFormatSelectedIndex");
            }
        }

		public PhotogravureDataUploadConfigurationViewModel()
		{
            // Builds both option lists before any index property is given a value, so each index
            // refers to a list that already holds its entries.
            this.Initial();
            // Runs before any GlobalParam.Instance value is read below, so the properties start
            // from whatever state this load leaves there. An exception here is not caught and ends
            // the constructor.
            GlobalParamDAO.LoadCertUpdateSettings(); 
            // Each property is copied from its GlobalParam value with no range check, so a stored
            // index beyond the end of its list reaches the view as it is.
            this.IsAutoUpdate = GlobalParam.Instance.PhotographyDataIsAutoUpdate;  
            this.Prefix = GlobalParam.Instance.PhotographyDataFileNamePrefix;
            this.FileNameOneSelectedIndex = GlobalParam.Instance.PhotographyDataFileNameOne;
            this.FileNameTwoSelectedIndex = GlobalParam.Instance.PhotographyDataFileNameTwo;
            this.Suffix = GlobalParam.Instance.PhotographyDataFileNameSuffix;
            this.FolderModeOne = GlobalParam.Instance.PhotographyDataFolderModeOne;
            this.FolderModeTwo = GlobalParam.Instance.PhotographyDataFolderModeTwo;
            // Position 0 in PhotogravureDataNameList is the empty string, so two zero indices
            // would give no name part at all. The first part then falls back to position 1; for
            // example, stored 0 and 0 show as 1 and 0.
            if (this.FileNameOneSelectedIndex == 0 && this.FileNameTwoSelectedIndex == 0)
            {
                this.FileNameOneSelectedIndex = 1;
            }
            // When both folder modes are stored as 0, they default to 1 and 2. These are only
            // display values until OK saves them.
            if (this.FolderModeOne == 0 && this.FolderModeTwo == 0)
            {
                this.FolderModeOne = 1;
                this.FolderModeTwo = 2;
            }

			OKCommand = new DelegateCommand(OK);
		}

        private void OK()
        {
            // Every value is written into GlobalParam.Instance before the save is tried. After a
            // failed save, the in-memory settings already hold the edits while the dialog stays
            // open.
            GlobalParam.Instance.PhotographyDataIsAutoUpdate = this.IsAutoUpdate;
            GlobalParam.Instance.PhotographyDataFileNamePrefix = this.Prefix;
            GlobalParam.Instance.PhotographyDataFileNameOne = this.FileNameOneSelectedIndex;
            GlobalParam.Instance.PhotographyDataFileNameTwo = this.FileNameTwoSelectedIndex;
            GlobalParam.Instance.PhotographyDataFileNameSuffix = this.Suffix;
            GlobalParam.Instance.PhotographyDataFolderModeOne = this.FolderModeOne;
            GlobalParam.Instance.PhotographyDataFolderModeTwo = this.FolderModeTwo;

            try
            {
                GlobalParamDAO.SaveCertUpdateSettings();
            }
            catch (Exception ex)
            {
             // A failed save is passed to ExceptionHelper, and the return skips RaiseCloseRequest,
             // leaving the dialog open so OK can be pressed again.
             ExceptionHelper.HandleException(ex);
               return;
            }
            // Reached only after SaveCertUpdateSettings returns without throwing; true is passed
            // as the close result.
            RaiseCloseRequest(true);
        }

        private void Initial()
        {
            // Each call replaces the list with a new collection of three entries: an empty string
            // at position 0, then two localized texts looked up by key through LanguageHelper.
            this.PhotogravureDataNameList = new ObservableCollection<string>();
            this.PhotogravureDataNameList.Add("");
            this.PhotogravureDataNameList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICETYPE"));
            this.PhotogravureDataNameList.Add(LanguageHelper.Instance.GetString("LANG_UUT_MANAGEMENTCATEGORY"));

            // Built the same way, so positions 1 and 2 here are the values that the constructor's
            // folder mode defaults select.
            this.FolderModeList = new ObservableCollection<string>();
            this.FolderModeList.Add("");
            this.FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENO"));
            this.FolderModeList.Add(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_DEVICENAME"));
        }

        /// <summary>
        /// Turns a position in PhotogravureDataNameList into a code. Positions up to 2, negative
        /// ones included, are returned unchanged. A higher position is matched by its entry text
        /// against five setting names in GlobalParam.Instance, giving codes 3 to 7 in the order
        /// tested. Text that matches none gives 0, and any exception, such as a position past the
        /// end of the list, is caught and also gives 0.
        /// </summary>
        private int GerSerialNumberIndex(int selectedIndex)
        {
            try
            {
                int i = 0;
                if (selectedIndex <= 2)
                {
                    i = selectedIndex;
                }
                else if (this.PhotogravureDataNameList[selectedIndex] == GlobalParam.Instance.FactoryNoSetting.Name)
                {
                    i = 3;
                }
                else if (this.PhotogravureDataNameList[selectedIndex] == GlobalParam.Instance.SampleNoSetting.Name)
                {
                    i = 4;
                }
                else if (this.PhotogravureDataNameList[selectedIndex] == GlobalParam.Instance.ConsignationNoSetting.Name)
                {
                    i = 5;
                }
                else if (this.PhotogravureDataNameList[selectedIndex] == GlobalParam.Instance.ReserveNoOneSetting.Name)
                {
                    i = 6;
                }
                else if (this.PhotogravureDataNameList[selectedIndex] == GlobalParam.Instance.ReserveNoTwoSetting.Name)
                {
                    i = 7;
                }
                return i;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Reverse of GerSerialNumberIndex. Codes up to 2 are returned unchanged, codes 3 to 7
        /// become the position of the matching setting name in PhotogravureDataNameList, and any
        /// higher code gives 0. IndexOf yields -1 when the name is absent; for example, code 4
        /// gives -1 unless SampleNoSetting.Name equals one of the list entries.
        /// </summary>
        private int ParseSerialNumberIndex(int index)
        {
            int i = 0;
            if (index <= 2)
            {
                i = index;
            }
            else if (index == 3)
            {
                i = this.PhotogravureDataNameList.IndexOf(GlobalParam.Instance.FactoryNoSetting.Name);
            }
            else if (index == 4)
            {
                i = this.PhotogravureDataNameList.IndexOf(GlobalParam.Instance.SampleNoSetting.Name);
            }
            else if (index == 5)
            {
                i = this.PhotogravureDataNameList.IndexOf(GlobalParam.Instance.ConsignationNoSetting.Name);
            }
            else if (index == 6)
            {
                i = this.PhotogravureDataNameList.IndexOf(GlobalParam.Instance.ReserveNoOneSetting.Name);
            }
            else if (index == 7)
            {
                i = this.PhotogravureDataNameList.IndexOf(GlobalParam.Instance.ReserveNoTwoSetting.Name);
            }
            return i;
        }

        /// <summary>
        /// Same scheme as GerSerialNumberIndex, applied to FolderModeList, with positions up to 4
        /// passed through. Single setting names map to codes 5 to 9. Two names joined by an
        /// underscore map to codes 10 to 15, which cover three of the names in both orders. For
        /// example, the FactoryNoSetting name, an underscore and the SampleNoSetting name give 10,
        /// and the reversed pair gives 11.
        /// </summary>
        private int GetFolderModeSelectedIndex(int selectedIndex)
        {
            try
            {
                int i = 0;
                if (selectedIndex <= 4)
                {
                    i = selectedIndex;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.FactoryNoSetting.Name)
                {
                    i = 5;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.SampleNoSetting.Name)
                {
                    i = 6;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.ConsignationNoSetting.Name)
                {
                    i = 7;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.ReserveNoOneSetting.Name)
                {
                    i = 8;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.ReserveNoTwoSetting.Name)
                {
                    i = 9;
                }
                else if (this.FolderModeList[selectedIndex] == GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name)
                {
                    i = 10;
                }
                else if (FolderModeList[selectedIndex] == GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name)
                {
                    i = 11;
                }
                else if (FolderModeList[selectedIndex] == GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name)
                {
                    i = 12;
                }
                else if (FolderModeList[selectedIndex] == GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name)
                {
                    i = 13;
                }
                else if (FolderModeList[selectedIndex] == GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name)
                {
                    i = 14;
                }
                else if (FolderModeList[selectedIndex] == GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name)
                {
                    i = 15;
                }
                return i;
            }
            catch
            {
                // Any exception, including a position past the end of FolderModeList, yields 0,
                // the same result as an entry that matches nothing.
                return 0;
            }
        }

        /// <summary>
        /// Reverse of GetFolderModeSelectedIndex. Codes up to 4 pass through, and codes 5 to 15
        /// become the position of the single or joined name in FolderModeList, or -1 when that text
        /// is absent. Codes above 15 give 0.
        /// </summary>
        private int ParseFolderModeIndex(int index)
        {
            int i = 0;
            if (index <= 4)
            {
                i = index;
            }
            else if (index == 5)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.FactoryNoSetting.Name);
            }
            else if (index == 6)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.SampleNoSetting.Name);
            }
            else if (index == 7)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.ConsignationNoSetting.Name);
            }
            else if (index == 8)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.ReserveNoOneSetting.Name);
            }
            else if (index == 9)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.ReserveNoTwoSetting.Name);
            }
            else if (index == 10)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name);
            }
            else if (index == 11)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name);
            }
            else if (index == 12)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.FactoryNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name);
            }
            else if (index == 13)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.FactoryNoSetting.Name);
            }
            else if (index == 14)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.SampleNoSetting.Name + "_" + GlobalParam.Instance.ConsignationNoSetting.Name);
            }
            else if (index == 15)
            {
                i = this.FolderModeList.IndexOf(GlobalParam.Instance.ConsignationNoSetting.Name + "_" + GlobalParam.Instance.SampleNoSetting.Name);
            }
            return i;
        }
	}
}
