/*
 * Keeps one visibility flag per DUT entry field. At construction the flags are read from the
 * "Settings" section of an INI file, some are then forced by global number settings, and all are
 * copied into the DUTFiledSetting singleton. Saving writes each flag back to the INI file as "1"
 * or "0" and publishes the flags to the singleton again. It then stores the global NumberSetting
 * objects and two global flags through SystemSetDAO under "CalSettings", and asks the dialog to
 * close. Three group flags are derived from the field flags by SetGroupBoxVisibility, which runs
 * from the setters of grouped fields and from SetDUTFiledSetting.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.UUT.Entities;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
   
	/// <summary>
	/// NonShared makes MEF create a new instance for each import, so every opening of the view
	/// reruns the constructor and rereads the INI file.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2_DUTFiledsSettingViewModel")]
    
	public class DUTFiledsSettingViewModel : ViewModel
	{
		/// <summary>
		/// Loading runs in the constructor, so the field flags, group flags and singleton are
		/// filled before any view binds to this instance.
		/// </summary>
		public DUTFiledsSettingViewModel()
		{
            // The command runs SaveDUTFieldProfile, which persists the flags and then closes the
            // dialog.
            SaveDUTFieldProfileCommand = new DelegateCommand(SaveDUTFieldProfile);
			LoadDUTFiledSettings();
		}

		public IDelegateCommand SaveDUTFieldProfileCommand { get; private set; }

		/// <summary>
		/// Not read from the INI file, not written to it and not copied to DUTFiledSetting; it is
		/// only a bindable flag.
		/// </summary>
		bool _EnableEditDutField;
		public bool EnableEditDutField
		{
			get { return _EnableEditDutField; }
			set { SetPropertyValue(ref _EnableEditDutField, value, () => EnableEditDutField); }
		}

		/// <summary>
		/// This flag and the ones through SampleNoVisibility belong to no group test, so their
		/// setters do not recompute group visibility.
		/// </summary>
		bool _DUTCategoryVisibility;
		public bool DUTCategoryVisibility
		{
			get { return _DUTCategoryVisibility; }
			set { SetPropertyValue(ref _DUTCategoryVisibility, value, () => DUTCategoryVisibility); }
		}

		bool _DUTNameVisibility;
		public bool DUTNameVisibility
		{
			get { return _DUTNameVisibility; }
			set { SetPropertyValue(ref _DUTNameVisibility, value, () => DUTNameVisibility); }
		}

		bool _FactoryNoVisibility;
		public bool FactoryNoVisibility
		{
			get { return _FactoryNoVisibility; }
			set { SetPropertyValue(ref _FactoryNoVisibility, value, () => FactoryNoVisibility); }
		}

		bool _CustomerVisibility;
		public bool CustomerVisibility
		{
			get { return _CustomerVisibility; }
			set { SetPropertyValue(ref _CustomerVisibility, value, () => CustomerVisibility); }
		}

		bool _DUTModelVisibility;
		public bool DUTModelVisibility
		{
			get { return _DUTModelVisibility; }
			set { SetPropertyValue(ref _DUTModelVisibility, value, () => DUTModelVisibility); }
		}

		bool _ManufacturerVisibility;
		public bool ManufacturerVisibility
		{
			get { return _ManufacturerVisibility; }
			set { SetPropertyValue(ref _ManufacturerVisibility, value, () => ManufacturerVisibility); }
		}


		bool _SampleNoVisibility;
		public bool SampleNoVisibility
		{
			get { return _SampleNoVisibility; }
			set { SetPropertyValue(ref _SampleNoVisibility, value, () => SampleNoVisibility); }
		}

		/// <summary>
		/// ConsignationNoVisibility is in the profile-config group, so the group flags are
		/// recomputed after every assignment, even when the value is unchanged; recomputing gives
		/// the same result each time.
		/// </summary>
		bool _ConsignationNoVisibility;
		public bool ConsignationNoVisibility
		{
			get { return _ConsignationNoVisibility; }
			set { SetPropertyValue(ref _ConsignationNoVisibility, value, () => ConsignationNoVisibility);
				  SetGroupBoxVisibility();
			}

		}

		bool _DUTNoVisibility;
		public bool DUTNoVisibility
		{
			get { return _DUTNoVisibility; }
			set { SetPropertyValue(ref _DUTNoVisibility, value, () => DUTNoVisibility);
				  SetGroupBoxVisibility();
			}
		}

		/// <summary>
		/// The two reserve-number flags belong to no group, so their setters only store the value.
		/// </summary>
		bool _ReserveNoOneVisibility;
		public bool ReserveNoOneVisibility
		{
			get { return _ReserveNoOneVisibility; }
			set { SetPropertyValue(ref _ReserveNoOneVisibility, value, () => ReserveNoOneVisibility); }
		}

		bool _ReserveNoTwoVisibility;
		public bool ReserveNoTwoVisibility
		{
			get { return _ReserveNoTwoVisibility; }
			set { SetPropertyValue(ref _ReserveNoTwoVisibility, value, () => ReserveNoTwoVisibility); }
		}

		/// <summary>
		/// The profile-config group is CalDate, CalFee, CycleCal, DueDate, DUTProfile,
		/// ConsignationNo, DUTNo and ReciveDate. The other-info group is DUTInstallLocation,
		/// DUTInstallMode, ConnectionType, OtherInformation, ManufactureDate and Remark.
		/// </summary>
		bool _CalDateVisibility;
		public bool CalDateVisibility
		{
			get { return _CalDateVisibility; }
			set { SetPropertyValue(ref _CalDateVisibility, value, () => CalDateVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _CalFeeVisibility;
		public bool CalFeeVisibility
		{
			get { return _CalFeeVisibility; }
			set { SetPropertyValue(ref _CalFeeVisibility, value, () => CalFeeVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _CycleCalVisibility;
		public bool CycleCalVisibility
		{
			get { return _CycleCalVisibility; }
			set { SetPropertyValue(ref _CycleCalVisibility, value, () => CycleCalVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _DueDateVisibility;
		public bool DueDateVisibility
		{
			get { return _DueDateVisibility; }
			set { SetPropertyValue(ref _DueDateVisibility, value, () => DueDateVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _DUTProfileVisibility;
		public bool DUTProfileVisibility
		{
			get { return _DUTProfileVisibility; }
			set { SetPropertyValue(ref _DUTProfileVisibility, value, () => DUTProfileVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _DUTInstallLocationVisibility;
		public bool DUTInstallLocationVisibility
		{
			get { return _DUTInstallLocationVisibility; }
			set { SetPropertyValue(ref _DUTInstallLocationVisibility, value, () => DUTInstallLocationVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _DUTInstallModeVisibility;
		public bool DUTInstallModeVisibility
		{
			get { return _DUTInstallModeVisibility; }
			set { SetPropertyValue(ref _DUTInstallModeVisibility, value, () => DUTInstallModeVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _ManufactureDateVisibility;
		public bool ManufactureDateVisibility
		{
			get { return _ManufactureDateVisibility; }
			set { SetPropertyValue(ref _ManufactureDateVisibility, value, () => ManufactureDateVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _ConnectionTypeVisibility;
		public bool ConnectionTypeVisibility
		{
			get { return _ConnectionTypeVisibility; }
			set { SetPropertyValue(ref _ConnectionTypeVisibility, value, () => ConnectionTypeVisibility);
				  SetGroupBoxVisibility();
			}
		}
		bool _OtherInformationVisibility;
		public bool OtherInformationVisibility
		{
			get { return _OtherInformationVisibility; }
			set { SetPropertyValue(ref _OtherInformationVisibility, value, () => OtherInformationVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _ReciveDateVisibility;
		public bool ReciveDateVisibility
		{
			get { return _ReciveDateVisibility; }
			set { SetPropertyValue(ref _ReciveDateVisibility, value, () => ReciveDateVisibility);
				  SetGroupBoxVisibility();
			}
		}

		bool _RemarkVisibility;
		public bool RemarkVisibility
		{
			get { return _RemarkVisibility; }
			set { SetPropertyValue(ref _RemarkVisibility, value, () => RemarkVisibility);
				  SetGroupBoxVisibility();
			}
		}
        
        /// <summary>
        /// Derived flag. It is never stored in the INI file and is set only by
        /// SetGroupBoxVisibility: true when any field in the profile-config group is visible.
        /// </summary>
        bool _ProfileConfigVisibility;
		public bool ProfileConfigVisibility
		{
			get { return _ProfileConfigVisibility; }
			set { SetPropertyValue(ref _ProfileConfigVisibility, value, () => ProfileConfigVisibility); }
		}
        
        /// <summary>
        /// Derived flag: true when any field in the other-info group is visible.
        /// </summary>
        bool _OtherInfoVisibility;
		public bool OtherInfoVisibility
		{
			get { return _OtherInfoVisibility; }
			set { SetPropertyValue(ref _OtherInfoVisibility, value, () => OtherInfoVisibility); }
		}
        
        /// <summary>
        /// Derived flag: true when either group flag is true, so the shared container is shown.
        /// </summary>
        bool _ProfileConfigAndOtherInfoVisibility;
		public bool ProfileConfigAndOtherInfoVisibility
		{
			get { return _ProfileConfigAndOtherInfoVisibility; }
			set { SetPropertyValue(ref _ProfileConfigAndOtherInfoVisibility, value, () => ProfileConfigAndOtherInfoVisibility); }
		}
        
		/// <summary>
		/// Field initializers run before the constructor body, so this path and SECTION are already
		/// set when the constructor calls LoadDUTFiledSettings.
		/// </summary>
		private readonly string FilePath = Cal2FileSystem.Instance.DUTFiledSettingsConfigFile;
        
		/// <summary>
		/// Load and save share this section, and each key is spelled like the property it holds.
		/// </summary>
		private readonly string SECTION = "Settings";

        /// <summary>
        /// Assigned only through InitDUTFeatureData. The constructor does not set it, so it is null
        /// until a caller supplies a DUT.
        /// </summary>
        FeatureDataViewModelBase _UUTFeatureData;
        public FeatureDataViewModelBase UUTFeatureData
        {
            get { return _UUTFeatureData; }
            set { SetPropertyValue(ref _UUTFeatureData, value, () => UUTFeatureData); }
        }

        /// <summary>
        /// Builds the feature view model for the given DUT, passing null as the other two arguments
        /// of FeatureDataViewModelBase.Create. Raises a property change so a bound view updates.
        /// </summary>
        public void InitDUTFeatureData(DomainModel.UUT dut)
        {
            UUTFeatureData = FeatureDataViewModelBase.Create(null, dut, null);
        }

        /// <summary>
        /// Most keys count as visible unless their text is exactly "0". ConnectionTypeVisibility
        /// and OtherInformationVisibility are visible only when their text is exactly "1". For
        /// example, a stored "true" shows RemarkVisibility but hides ConnectionTypeVisibility.
        /// </summary>
        private void LoadDUTFiledSettings()
		{
			DUTCategoryVisibility = INIFile.ReadINIValue(FilePath, SECTION, "DUTCategoryVisibility") != "0";
			DUTNameVisibility = INIFile.ReadINIValue(FilePath, SECTION, "DUTNameVisibility") != "0";
			CustomerVisibility = INIFile.ReadINIValue(FilePath, SECTION, "CustomerVisibility") != "0";
			// This assignment already triggers SetGroupBoxVisibility while later flags still hold
			// their old values. The final group state comes from the SetDUTFiledSetting call at
			// the end.
			ConsignationNoVisibility = INIFile.ReadINIValue(FilePath, SECTION, "ConsignationNoVisibility") != "0";
			DUTNoVisibility = INIFile.ReadINIValue(FilePath, SECTION, "DUTNoVisibility") != "0";
			DUTModelVisibility = INIFile.ReadINIValue(FilePath, SECTION, "DUTModelVisibility") != "0";
			FactoryNoVisibility = INIFile.ReadINIValue(FilePath, SECTION, "FactoryNoVisibility") != "0";
			ManufacturerVisibility = INIFile.ReadINIValue(FilePath, SECTION, "ManufacturerVisibility") != "0";
			ReserveNoOneVisibility = INIFile.ReadINIValue(FilePath, SECTION, "ReserveNoOneVisibility") != "0";
			ReserveNoTwoVisibility = INIFile.ReadINIValue(FilePath, SECTION, "ReserveNoTwoVisibility") != "0";
			SampleNoVisibility = INIFile.ReadINIValue(FilePath, SECTION, "SampleNoVisibility") != "0";
			CalDateVisibility = INIFile.ReadINIValue(FilePath, SECTION, "CalDateVisibility") != "0";
			CalFeeVisibility = INIFile.ReadINIValue(FilePath, SECTION, "CalFeeVisibility") != "0";
			CycleCalVisibility = INIFile.ReadINIValue(FilePath, SECTION, "CycleCalVisibility") != "0";
			DueDateVisibility = INIFile.ReadINIValue(FilePath, SECTION, "DueDateVisibility") != "0";
			DUTProfileVisibility = INIFile.ReadINIValue(FilePath, SECTION, "DUTProfileVisibility") != "0";
			DUTInstallLocationVisibility = INIFile.ReadINIValue(FilePath, SECTION, "DUTInstallLocationVisibility") != "0";
			DUTInstallModeVisibility = INIFile.ReadINIValue(FilePath, SECTION, "DUTInstallModeVisibility") != "0";
			ManufactureDateVisibility = INIFile.ReadINIValue(FilePath, SECTION, "ManufactureDateVisibility") != "0";
			ConnectionTypeVisibility = INIFile.ReadINIValue(FilePath, SECTION, "ConnectionTypeVisibility") == "1";
			OtherInformationVisibility = INIFile.ReadINIValue(FilePath, SECTION, "OtherInformationVisibility") == "1";
			ReciveDateVisibility = INIFile.ReadINIValue(FilePath, SECTION, "ReciveDateVisibility") != "0";
			RemarkVisibility = INIFile.ReadINIValue(FilePath, SECTION, "RemarkVisibility") != "0";

		   // Global settings override the INI values in memory: a number field marked necessary is
		   // always shown, and an unused reserve number is always hidden. These overrides reach
		   // the INI file only if the user saves.
		   if(GlobalParam.Instance.FactoryNoSetting.IsNecessary) FactoryNoVisibility = true;
		   if(GlobalParam.Instance.SampleNoSetting.IsNecessary) SampleNoVisibility = true;
		   if(GlobalParam.Instance.ConsignationNoSetting.IsNecessary) ConsignationNoVisibility = true;
		   if(GlobalParam.Instance.DUTNoSetting.IsNecessary) DUTNoVisibility = true;
		   if (!GlobalParam.Instance.ReserveNoOneSetting.IsUsing) ReserveNoOneVisibility = false;
		   if (!GlobalParam.Instance.ReserveNoTwoSetting.IsUsing) ReserveNoTwoVisibility = false;
		   // The receive-date field stays hidden unless the global IsCurrentDateAsReciveDate is
		   // set.
		   if (!GlobalParam.Instance.IsCurrentDateAsReciveDate) ReciveDateVisibility = false;

		   // Pushes the final flags, including freshly derived group flags, into the shared
		   // DUTFiledSetting singleton.
		   SetDUTFiledSetting();
		}
        
		/// <summary>
		/// Each flag is written as "1" or "0", so a value saved here reads back the same under
		/// either load rule, "not 0" or "equals 1".
		/// </summary>
		private void SaveDUTFieldProfile()
		{
			INIFile.WriteINIValue(FilePath, SECTION, "DUTCategoryVisibility", DUTCategoryVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "DUTNameVisibility", DUTNameVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "CustomerVisibility", CustomerVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "ConsignationNoVisibility", ConsignationNoVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "DUTNoVisibility", DUTNoVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "DUTModelVisibility", DUTModelVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "FactoryNoVisibility", FactoryNoVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "ManufacturerVisibility", ManufacturerVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "ReserveNoOneVisibility", ReserveNoOneVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "ReserveNoTwoVisibility", ReserveNoTwoVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "SampleNoVisibility", SampleNoVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "CalDateVisibility", CalDateVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "CalFeeVisibility", CalFeeVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "CycleCalVisibility", CycleCalVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "DueDateVisibility", DueDateVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "DUTProfileVisibility", DUTProfileVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "DUTInstallLocationVisibility", DUTInstallLocationVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "DUTInstallModeVisibility", DUTInstallModeVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "ManufactureDateVisibility", ManufactureDateVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "ConnectionTypeVisibility", ConnectionTypeVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "OtherInformationVisibility", OtherInformationVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "ReciveDateVisibility", ReciveDateVisibility ? "1" : "0");
			INIFile.WriteINIValue(FilePath, SECTION, "RemarkVisibility", RemarkVisibility ? "1" : "0");
			
			// Republishes to the singleton after writing, so other views see the new flags without
			// rereading the file.
			SetDUTFiledSetting();
            
			// All SetValue calls below are followed by a single Save call on this DAO.
			SystemSetDAO systemSetDao = new SystemSetDAO("", "CalSettings");
			// The six global number settings are stored in their current in-memory state; nothing
			// in this class changes them.
			List<NumberSetting> numberSettings = new List<NumberSetting>
                {
                    GlobalParam.Instance.ConsignationNoSetting,
                    GlobalParam.Instance.FactoryNoSetting,
                    GlobalParam.Instance.SampleNoSetting,
                    GlobalParam.Instance.ReserveNoOneSetting,
                    GlobalParam.Instance.ReserveNoTwoSetting,
                    GlobalParam.Instance.DUTNoSetting
                };
			foreach (NumberSetting n in numberSettings)
			{
				if (n != null)
				{
					// Each key is the setting's DBName plus a suffix; for example, DBName "X"
					// gives "XIsUsing". Booleans are stored as "1" or "0" and Rename as its text.
					systemSetDao.SetValue("", "CalSettings", n.DBName + "IsUsing", "Global", n.IsUsing ? "1" : "0");
					systemSetDao.SetValue("", "CalSettings", n.DBName + "IsNecessary", "Global", n.IsNecessary ? "1" : "0");
					systemSetDao.SetValue("", "CalSettings", n.DBName + "IsRename", "Global", n.IsRename ? "1" : "0");
					systemSetDao.SetValue("", "CalSettings", n.DBName + "Rename", "Global", n.Rename);
					systemSetDao.SetValue("", "CalSettings", n.DBName + "IsMajor", "Global", n.IsMajor ? "1" : "0");
					systemSetDao.SetValue("", "CalSettings", n.DBName + "IsUnique", "Global", n.IsUnique ? "1" : "0");
				}
				else
				{
					// A null setting only shows a message. The loop continues with the remaining
					// settings, and the final Save and close still run.
					ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NUMBERSAVEFAILED"));
				}
			}
			// The two global flags are stored under the same section after the per-number
			// settings.
			systemSetDao.SetValue("", "CalSettings", "IsCurrentDateAsReciveDate", "Global", GlobalParam.Instance.IsCurrentDateAsReciveDate ? "1" : "0");
			systemSetDao.SetValue("", "CalSettings", "IsSameAsAddedDutList", "Global", GlobalParam.Instance.IsSameAsAddedDutList ? "1" : "0");
			systemSetDao.Save();
            // Closes with a true result, after the INI write and the database Save have both run.
            RaiseCloseRequest(true);
        
		}
        
		/// <summary>
		/// Group flags are recomputed first, so the three derived values copied at the end match
		/// the field flags copied before them.
		/// </summary>
		private void SetDUTFiledSetting()
		{
			SetGroupBoxVisibility();

			DUTFiledSetting.Instance.DUTCategoryVisibility = DUTCategoryVisibility;
			DUTFiledSetting.Instance.DUTNameVisibility = DUTNameVisibility;
			DUTFiledSetting.Instance.CustomerVisibility = CustomerVisibility;
			DUTFiledSetting.Instance.ConsignationNoVisibility = ConsignationNoVisibility;
			DUTFiledSetting.Instance.DUTNoVisibility = DUTNoVisibility;
			DUTFiledSetting.Instance.DUTModelVisibility = DUTModelVisibility;
			DUTFiledSetting.Instance.FactoryNoVisibility = FactoryNoVisibility;
			DUTFiledSetting.Instance.ManufacturerVisibility = ManufacturerVisibility;
			DUTFiledSetting.Instance.ReserveNoOneVisibility = ReserveNoOneVisibility;
			DUTFiledSetting.Instance.ReserveNoTwoVisibility = ReserveNoTwoVisibility;
			DUTFiledSetting.Instance.SampleNoVisibility = SampleNoVisibility;
			DUTFiledSetting.Instance.CalDateVisibility = CalDateVisibility;
			DUTFiledSetting.Instance.CalFeeVisibility = CalFeeVisibility;
			DUTFiledSetting.Instance.CycleCalVisibility = CycleCalVisibility;
			DUTFiledSetting.Instance.DueDateVisibility = DueDateVisibility;
			DUTFiledSetting.Instance.DUTProfileVisibility = DUTProfileVisibility;
			DUTFiledSetting.Instance.DUTInstallLocationVisibility = DUTInstallLocationVisibility;
			DUTFiledSetting.Instance.DUTInstallModeVisibility = DUTInstallModeVisibility;
			DUTFiledSetting.Instance.ConnectionTypeVisibility = ConnectionTypeVisibility;
			DUTFiledSetting.Instance.OtherInformationVisibility = OtherInformationVisibility;
			DUTFiledSetting.Instance.ManufactureDateVisibility = ManufactureDateVisibility;
			DUTFiledSetting.Instance.ReciveDateVisibility = ReciveDateVisibility;
			DUTFiledSetting.Instance.RemarkVisibility = RemarkVisibility;
			
			// ProfileConfig, OtherInfo and the combined flag reach the singleton only here; none
			// of them is stored in the INI file.
			DUTFiledSetting.Instance.ProfileConfigVisibility = ProfileConfigVisibility;
			DUTFiledSetting.Instance.OtherInfoVisibility = OtherInfoVisibility;
			DUTFiledSetting.Instance.ProfileConfigAndOtherInfoVisibility= ProfileConfigAndOtherInfoVisibility;
			
			
		}

		/// <summary>
		/// Example: if only RemarkVisibility is true, ProfileConfigVisibility becomes false,
		/// OtherInfoVisibility true and ProfileConfigAndOtherInfoVisibility true. If every grouped
		/// flag is false, all three become false.
		/// </summary>
		private void SetGroupBoxVisibility()
		{
			if (!ConsignationNoVisibility && !DUTNoVisibility && !CalDateVisibility && !CalFeeVisibility && !CycleCalVisibility && !DueDateVisibility && !ReciveDateVisibility && !DUTProfileVisibility)
				ProfileConfigVisibility = false;
			else ProfileConfigVisibility = true;
			if (!DUTInstallLocationVisibility && !DUTInstallModeVisibility && !ConnectionTypeVisibility && !OtherInformationVisibility && !ManufactureDateVisibility && !RemarkVisibility)
				OtherInfoVisibility = false;
			else OtherInfoVisibility = true;
            // The combined flag depends on the two group flags computed just above, so it must be
            // evaluated last.
            if (!ProfileConfigVisibility && !OtherInfoVisibility) 
                ProfileConfigAndOtherInfoVisibility = false; 
			else ProfileConfigAndOtherInfoVisibility = true;
		}

	}
}
