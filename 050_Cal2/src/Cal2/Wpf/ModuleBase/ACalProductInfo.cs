/*
 * Keeps process-wide product and licence state in static members and answers feature questions
 * from it. The static constructor sets Company from the system profile INI file. SetLicenseInfo
 * then stores the licence, derives SoftwareVersion from the licence and the installer profile, and
 * merges module trial windows into TrialData. The flag and limit properties read this state on
 * every call, and most licence reads catch exceptions and return a fixed fallback. SetAuthurities
 * and SetFollowFunction prune the shared UUT classification lists in place and recompute whether
 * calibration functions are shown; the embed-tool checks later rely on that pruning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Cal2.Dongles.Client.Interfaces;
using Cal2.Util;

using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Installer;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;

namespace Cal2.Wpf.ModuleBase
{
	/// <summary>
	/// Provides information about .net application product including product version, copyright, etc.
	/// </summary>
	public class ACalProductInfo
	{
		#region Public Fields

		/// <summary>
		/// Field initializer value. The static constructor overwrites it when the profile's CN
		/// entry parses as a CompanyName member, either by name or as a number.
		/// </summary>
		public static readonly CompanyName Company = CompanyName.Telveria;

		/// <summary>
		/// Cache for IsDeveloperDebugMode. It stays null until the first read, and after that the
		/// settings file is not read again for the life of the process.
		/// </summary>
		static private bool? _IsDeveloperDebugMode = null;

		/// <summary>
		/// Starts at DEFAULT. IsACalStandardVersion and FaceRecognitionEnabled treat DEFAULT like
		/// ACalStandard, but EnableBarcodeFunction and GetSoftwareVersionName do not.
		/// SetLicenseInfo replaces it.
		/// </summary>
		public static WelteNixwareVersion SoftwareVersion = WelteNixwareVersion.DEFAULT;

		public static LicenseInfo SoftLicense;

		/// <summary>
		/// Latest-ending trial window collected by UpdateLastTrialData; only its start, end and
		/// update dates are ever set.
		/// </summary>
		public static TrialData TrialData;

		public static DateTime? OfflineActivateDate = null;

		public const string UIThreadName = "ACAL_UI_THREAD";

		#endregion

		#region Constructors and Initialization

		/// <summary>
		/// Runs once, after the field initializers and before the first use of any static member,
		/// so Company is settled before SetLicenseInfo and SetAuthurities compare it.
		/// </summary>
		static ACalProductInfo()
		{
			string cnString = INIFile.ReadINIValue(Cal2FileSystem.Instance.SysProfileFile, "Product", "CN");
			string svString = INIFile.ReadINIValue(Cal2FileSystem.Instance.SysProfileFile, "Product", "SV");

			CompanyName tmpCompany;
			// An unparsed or missing CN keeps Company at Telveria.
			if (Enum.TryParse(cnString, out tmpCompany))
			{
				ACalProductInfo.Company = tmpCompany;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// 是否为开发人员调试模式,如果为true，忽略加密狗控制，且显示开发人员管理相关功能！
		/// </summary>
		public static bool IsDeveloperDebugMode
		{
			get
			{
				if (!_IsDeveloperDebugMode.HasValue)
				{
					string isDeveloperDebugMode = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Setting", "IsShowSystemProfile");
					// Only the exact text "1" gives true; a missing entry or any other text caches
					// false.
					_IsDeveloperDebugMode = isDeveloperDebugMode == "1" ? true : false;
				}
				return _IsDeveloperDebugMode.Value;
			}
		}

		public static bool IsTrialVersion
		{
			get
			{
				try
				{
					// Any exception while reading the licence counts as a trial, so the TRIAL_
					// limits and the trial prompts apply.
					return SoftLicense.IsTrailVersion;
				}
				catch
				{
					return true;
				}
			}
		}

		public static bool IsSalesDemoVersion
		{
			get
			{
				try
				{
					// True when IntProperties2 equals 10. A read that throws also gives true, the
					// same fallback IsTrialVersion uses.
					return SoftLicense.IntProperties2 == 10;
				}
				catch
				{
					return true;
				}
			}
		}

		public static bool IsACalStandardVersion
		{
			get
			{
				return (SoftwareVersion == WelteNixwareVersion.ACalStandard || SoftwareVersion == WelteNixwareVersion.DEFAULT);
			}
		}

		public static bool IsMetVersion
		{
			get
			{
				try
				{
					// True when IntProperties4 equals 2. Unlike the trial and demo checks, a read
					// that throws gives false here, and that also makes the three measurement
					// flags below false.
					return SoftLicense.IntProperties4 == 2;
				}
				catch
				{
					return false;
				}
			}
		}

		public static bool FaceRecognitionEnabled
		{
			get
			{
				if (SoftwareVersion == WelteNixwareVersion.ACalStandard || SoftwareVersion == WelteNixwareVersion.DEFAULT)
					return false;
				return true;
			}
		}

		public static bool IsACalNetworkVersion
		{
			get
			{
				return SoftwareVersion == WelteNixwareVersion.ACalNetwork;
			}
		}

		public static bool OnlyAccessTaskManagement
		{
			get
			{
				// There is no try block here, so an exception from reading the licence reaches the
				// caller. SetAuthurities reads the same BoolProperties3 flag to hide calibration
				// functions.
				return SoftLicense.BoolProperties3;
			}
		}

		public static bool IsPressureMet
		{
			get
			{
				// A sales demo is excluded before module 29's permission is read. Example:
				// IntProperties4 = 2, IntProperties2 = 5 and module 29 trial-authorised gives
				// true, but IntProperties2 = 10 gives false whatever module 29 allows.
				if (!IsMetVersion)
					return false;

				if (IsSalesDemoVersion)
					return false;

				var permission = LicenseModuleHelper.GetLicenseModulePermission(29);
				return permission == LicenseModulePermission.FULLAUTHURIZED || permission == LicenseModulePermission.TRIALAUTHURIZED;
			}
		}

		public static bool IsTemperatureMet
		{
			get
			{
				if (!IsMetVersion)
					return false;

				if (IsSalesDemoVersion)
					return false;

				var permission = LicenseModuleHelper.GetLicenseModulePermission(59);
				return permission == LicenseModulePermission.FULLAUTHURIZED || permission == LicenseModulePermission.TRIALAUTHURIZED;
			}
		}

		public static bool IsHumidityMet
		{
			get
			{
				if (!IsMetVersion)
					return false;

				if (IsSalesDemoVersion)
					return false;

				var permission = LicenseModuleHelper.GetLicenseModulePermission(119);
				return permission == LicenseModulePermission.FULLAUTHURIZED || permission == LicenseModulePermission.TRIALAUTHURIZED;
			}
		}

		/// <summary>
		/// 设置了WelteNixwareVersion之后才能在后续步骤中使用Trial主体信息，不然会出错
		/// </summary>
		/// <param name="licenseInfo"></param>
		public static void SetLicenseInfo(LicenseInfo licenseInfo)
		{
			SoftLicense = licenseInfo;

			// IntProperties3 goes through its decimal text, so a successful parse makes
			// SoftwareVersion numerically equal to it. Only a failed parse falls back to
			// ACalStandard.
			if (!Enum.TryParse<WelteNixwareVersion>(licenseInfo.IntProperties3.ToString(), out SoftwareVersion))
			{
				SoftwareVersion = WelteNixwareVersion.ACalStandard;
			}

			#region 在狗中改变x-Cal版本号


			// The installer profile decides the XCal question in both directions. Licence XCal
			// with installer ACalPlus gives ACalPlus, and licence ACalPlus with installer XCal
			// gives XCal. When neither is XCal, the licence value stands.
			if (SoftwareVersion == WelteNixwareVersion.XCal && 
				ACalInstallerProfile.Current.InstallerParameter.SoftVersion != WelteNixwareVersion.XCal)
			{
				SoftwareVersion = ACalInstallerProfile.Current.InstallerParameter.SoftVersion;
			}

			if (SoftwareVersion != WelteNixwareVersion.XCal &&
				ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal)
			{
				SoftwareVersion = WelteNixwareVersion.XCal;
			}

			#endregion

			// VerifySoftwareVersion's return value replaces the version chosen above, and it is
			// the value every later check reads.
			SoftwareVersion = LicenseModuleHelper.VerifySoftwareVersion(SoftwareVersion);

			#region ship版的用户手册加入，方便测试和调试速度

			// The flag file is only checked for Telveria. When present, it enables all module
			// authorisations for the five listed subsystems before the trial data is read.
			if (ACalProductInfo.Company == CompanyName.Telveria)
			{
				if (File.Exists(Cal2FileSystem.Instance.TelveriaPresetLicenseFlagFile))
				{

					SoftLicense.EnabledAllModuleAuthurization((byte)LicenseModuleType.PressureCalibrationSubsystem);
					SoftLicense.EnabledAllModuleAuthurization((byte)LicenseModuleType.TemperatureCalibrationSubsystem);
					SoftLicense.EnabledAllModuleAuthurization((byte)LicenseModuleType.ElectronicCalibrationSubsystem);
					SoftLicense.EnabledAllModuleAuthurization((byte)LicenseModuleType.HumidityCalibrationSubsystem);
					SoftLicense.EnabledAllModuleAuthurization((byte)LicenseModuleType.ThermaCouple);
				}
			}
			#endregion

			// Each soft module's trial window is offered first. Then the system CAL trial is
			// offered when it exists and is not empty, and UpdateLastTrialData keeps the one with
			// the latest end date.
			LicenseModuleHelper.SoftModules.ForEach(t => { UpdateLastTrialData(t.TrialData); });

			ModuleTrialData sysTrial = LicenseModuleHelper.GetSysTrial(SysTrialDataType.CAL);
			if (sysTrial != null
				&& !sysTrial.IsEmpty())
			{
				UpdateLastTrialData(sysTrial);
			}
		}

		private static void UpdateLastTrialData(ModuleTrialData trialData)
		{
			// Replaces the stored window when it is empty or ends earlier. Example: stored end day
			// 100 and incoming day 120 gives -20 days, so it is replaced. Incoming day 90 gives
			// +10, so the stored window stays, and an equal end date keeps it as well.
			if (TrialData.IsEmpty()
							|| (TrialData.TrialEndDate - trialData.TrialEndDate).TotalDays < 0)
			{
				TrialData = new TrialData
				{
					TrialEndDate = trialData.TrialEndDate,
					TrialStartDate = trialData.TrialStartDate,
					TrialUpdateDate = trialData.TrialUpdateDate
				};
			}
		}

		/// <summary>
		/// 某些情况下，不限制uut数量，如标准版，教育版，共享版，课堂教育版，但是有些license不存在ARM, H, S, M, Current_Group等模块，
		/// 导致demo版的限制临时不可用！！乱了乱了！
		/// </summary>
		public static uint UUT_LIMIT_NUMBERS
		{
			get
			{
				// Only a trial licence gets the TRIAL_ limit; sales demo and full licences both
				// receive the DEMO_ value from the installer parameters.
				if (IsTrialVersion)
					return ACalInstallerProfile.Current.InstallerParameter.TRIAL_UUT_LIMIT_NUMBERS;
				else
					return ACalInstallerProfile.Current.InstallerParameter.DEMO_UUT_LIMIT_NUMBERS;
			}
		}

		public static uint CALTASK_LIMIT_NUMBERS
		{
			get
			{
				if (IsTrialVersion)
					return ACalInstallerProfile.Current.InstallerParameter.TRIAL_CALTASK_LIMIT_NUMBERS;
				else
					return ACalInstallerProfile.Current.InstallerParameter.DEMO_CALTASK_LIMIT_NUMBERS;
			}
		}

		public static uint DATA_LIMIT_NUMBERS
		{
			get
			{
				if (IsTrialVersion)
					return ACalInstallerProfile.Current.InstallerParameter.TRIAL_DATA_LIMIT_NUMBERS;
				else
					return ACalInstallerProfile.Current.InstallerParameter.DEMO_DATA_LIMIT_NUMBERS;
			}
		}

		public static uint CERT_LIMIT_NUMBERS
		{
			get
			{
				if (IsTrialVersion)
					return ACalInstallerProfile.Current.InstallerParameter.TRIAL_CERT_LIMIT_NUMBERS;
				else
					return ACalInstallerProfile.Current.InstallerParameter.DEMO_CERT_LIMIT_NUMBERS;
			}
		}

		public static void ShowTrialVersionMessage()
		{
			try
			{
				// Any exception, whether from the licence read or from the message box, is
				// swallowed and nothing further happens.
				if (SoftLicense.IsTrailVersion)
				{
					ACalMessageBox.ShowResxInfo("LANG_SOFTREGISTER_REGISTERPROMPT", "LANG_SOFTREGISTER_TRIALMESSAGE");
				}
			}
			catch { }
		}

		public static void ShowSalesDemoUUTLimitNmubers()
		{
			try
			{
				// Shown for a sales demo or a trial. The limit is passed as the single format
				// argument of the localized prompt, and the other three prompts follow the same
				// pattern.
				if (IsSalesDemoVersion || IsTrialVersion)
				{
					ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_UUT_LIMIT_NUMBERS"),
						string.Format(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIAL_LIMIT_PROMPT"), UUT_LIMIT_NUMBERS));
				}
			}
			catch { }
		}

		public static void ShowSalesDemoCalTaskLimitNmubers()
		{
			try
			{
				if (IsSalesDemoVersion || IsTrialVersion)
				{
					ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_CALTASK_LIMIT_NUMBERS"),
						string.Format(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIAL_LIMIT_PROMPT"), CALTASK_LIMIT_NUMBERS));
				}
			}
			catch { }
		}

		public static void ShowSalesDemoCalRecordLimitNmubers()
		{
			try
			{
				if (IsSalesDemoVersion || IsTrialVersion)
				{
					ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_DATA_LIMIT_NUMBERS"),
						string.Format(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIAL_LIMIT_PROMPT"), DATA_LIMIT_NUMBERS));
				}
			}
			catch { }
		}

		public static void ShowSalesDemoCertificateLimitNmubers()
		{
			try
			{
				if (IsSalesDemoVersion || IsTrialVersion)
				{
					ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_CERT_LIMIT_NUMBERS"),
						string.Format(LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIAL_LIMIT_PROMPT"), CERT_LIMIT_NUMBERS));
				}
			}
			catch { }
		}

		public static bool EnableBarcodeFunction
		{
			get
			{
				// An explicit installer setting wins. When it is null, only ACalStandard turns
				// barcodes off, so DEFAULT and every other version turn them on.
				if (ACalInstallerProfile.Current.InstallerParameter.ENABLE_BARCODE_FUNCTION != null)
					return ACalInstallerProfile.Current.InstallerParameter.ENABLE_BARCODE_FUNCTION.Value;
				else if (SoftwareVersion == WelteNixwareVersion.ACalStandard)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		public static string GetSoftwareVersionName()
		{
			return GetSoftwareVersionName(SoftwareVersion);
		}

		public static string GetSoftwareVersionName(WelteNixwareVersion softwareVersion)
		{
			if (softwareVersion == WelteNixwareVersion.ACalNetwork)
			{
				return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_VERSION_ACALNETWORK");
			}
			else if (softwareVersion == WelteNixwareVersion.ACalPlus)
			{
				return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_VERSION_ACALPROFESSIONAL");
			}
			else if (softwareVersion == WelteNixwareVersion.ACalStandard)
			{
				return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_VERSION_ACALSTANDARD");
			}
			else if (softwareVersion == WelteNixwareVersion.ACalNetworkOffline)
			{
				return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_VERSION_ACALNETWORKOFFLINE");
			}
			else if (softwareVersion == WelteNixwareVersion.XCal)
			{
				return LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_VERSION_XCAL");
			}
			return "";
		}

		public static void SetAuthurities()
		{
			try
			{
				var supportLanguageIDList = new List<int>() { 
					2, 7, 8, 9, 10, 12, 15, 16, 17, 18,
					29, 42, 48, 53, 59, 72, 74, 75, 76, 77,
					106, 107, 108, 109, 110, 111, 119, 121, 122, 123,
				};

				// For Telveria these module types are removed from SoftModules before the
				// empty-licence check. This happens even when the licence is empty.
				if (Company == CompanyName.Telveria)
				{
					// Each number removes every soft module whose ModuleType matches it; numbers
					// with no match remove nothing.
					supportLanguageIDList.ForEach(t =>
					{
						LicenseModuleHelper.SoftModules.RemoveAll(t1 => t == (int)t1.ModuleType);
					});
				}

				// An empty licence leaves the UUT lists and _IsShowCalibrationFunction unchanged.
				if (SoftLicense.IsEmpty())
					return;

				if (IsDeveloperDebugMode)
				{
					// Developer debug mode shows calibration functions and skips all the UUT
					// pruning below.
					_IsShowCalibrationFunction = true;
					return;
				}

				for (int i = 0; i < UUTTypeHelper.UUTClassificationList.Count; i++)
				{
					var uutClass = UUTTypeHelper.UUTClassificationList[i];
					{
						// Walks backwards so that RemoveAt(j) does not shift entries still to be
						// visited. Each removing branch continues to the next j, so a removed
						// index is never read again.
						for (int j = uutClass.UUTTypeList.Count - 1; j >= 0; j--)
						{
							var licenseUUTIndex = UUTTypeConstant.GetLicenseUUTTypeIndex(uutClass.UUTTypeList[j].UUTTypeID);
							if (licenseUUTIndex < 0)
							{
								// A type with no licence index (a negative result) is removed
								// before any other check.
								uutClass.UUTTypeList.RemoveAt(j);
								continue;
							}
							else
							{
								//压力打绝模块特殊处理
								if (uutClass.ClassID == 100)
								{
									// In classification 100, when CheckSubSystemVersion returns
									// true for the pressure subsystem with ACalStandard, the five
									// listed types are dropped. For the company compared below,
									// they are also dropped from SoftModules.
									if (SoftLicense.CheckSubSystemVersion(SoftwareVersion, LicenseModuleType.PressureCalibrationSubsystem, WelteNixwareVersion.ACalStandard)
										&&
										(uutClass.UUTTypeList[j].UUTTypeID == UUTTypeConstant.P_CONTROLLER ||
										 uutClass.UUTTypeList[j].UUTTypeID == UUTTypeConstant.P_ANEROID_BAROMETER ||
										 uutClass.UUTTypeList[j].UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER ||
										 uutClass.UUTTypeList[j].UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR ||
										 uutClass.UUTTypeList[j].UUTTypeID == UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR))
									{
										if (ACalProductInfo.Company == CompanyName.Telveria)
										{
											LicenseModuleHelper.SoftModules.RemoveAll(t => t.UUTTypeID == uutClass.UUTTypeList[j].UUTTypeID);
										}
										uutClass.UUTTypeList.RemoveAt(j);
										continue;
									}
								}
								//温度打绝模块特殊处理
								if (uutClass.ClassID == 200)
								{
									// Same rule for classification 200, using the temperature
									// subsystem and the four listed types.
									if (SoftLicense.CheckSubSystemVersion(SoftwareVersion, LicenseModuleType.TemperatureCalibrationSubsystem, WelteNixwareVersion.ACalStandard)
										&&
										(uutClass.UUTTypeList[j].UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS ||
										 uutClass.UUTTypeList[j].UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH ||
										 uutClass.UUTTypeList[j].UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE ||
										 uutClass.UUTTypeList[j].UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH))
									{
										if (ACalProductInfo.Company == CompanyName.Telveria)
										{
											LicenseModuleHelper.SoftModules.RemoveAll(t => t.UUTTypeID == uutClass.UUTTypeList[j].UUTTypeID);
										}
										uutClass.UUTTypeList.RemoveAt(j);
										continue;
									}
								}
								//湿度打绝模块特殊处理
								if (uutClass.ClassID == 500)
								{
									// Humidity types stay listed, but every type in the
									// classification is marked as not supporting calibration. All
									// only drives the loop; its lambda returns true, so no element
									// is skipped.
									if (SoftLicense.CheckSubSystemVersion(SoftwareVersion, LicenseModuleType.HumidityCalibrationSubsystem, WelteNixwareVersion.ACalStandard))
									{
										//特殊处理
										uutClass.UUTTypeList.All(t =>
										{
											t.SupportCalibration = false;
											return true;
										});
									}
								}

								// The final check for every surviving type, humidity included: an
								// Unauthorized permission for its licence index removes it.
								if (LicenseModuleHelper.GetLicenseModulePermission((byte)licenseUUTIndex).Equals(LicenseModulePermission.Unauthorized))
									uutClass.UUTTypeList.RemoveAt(j);
							}
						}
					}
				}

				//需要要移除类型，以免影响后续的代码
				UUTTypeHelper.UUTClassificationList.RemoveAll(t => t.UUTTypeList == null || t.UUTTypeList.Count == 0);

				// When BoolProperties3 is set, calibration functions are hidden regardless of
				// which types are left. Otherwise they are shown when any remaining type supports
				// calibration.
				if (SoftLicense.BoolProperties3)
				{
					_IsShowCalibrationFunction = false;
				}
				else
				{
					var items = (from t in UUTTypeHelper.UUTClassificationList from u in t.UUTTypeList where u.SupportCalibration select u);
					if (items == null)
						_IsShowCalibrationFunction = false;

					_IsShowCalibrationFunction = items.Any(t => t.SupportCalibration);
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged and swallowed. Removals made before it stay in place,
				// and _IsShowCalibrationFunction keeps its previous value.
				Cal2Logger.Instance.Exception(ex);
			}
		}

		public static void SetFollowFunction(List<string> unfollowFunctions)
		{
			// A null or empty list leaves the UUT lists and _IsShowCalibrationFunction unchanged.
			if (unfollowFunctions == null || unfollowFunctions.Count == 0)
				return;

			for (int i = 0; i < UUTTypeHelper.UUTClassificationList.Count; i++)
			{
				var uutClass = UUTTypeHelper.UUTClassificationList[i];

				for (int j = uutClass.UUTTypeList.Count - 1; j >= 0; j--)
				{
					// Types are matched by the exact text of UUTTypeID, walking backwards so that
					// removals do not skip entries.
					if (unfollowFunctions.Contains(uutClass.UUTTypeList[j].UUTTypeID.ToString()))
						uutClass.UUTTypeList.RemoveAt(j);
				}
			}

			//需要要移除类型，以免影响后续的代码
			UUTTypeHelper.UUTClassificationList.RemoveAll(t => t.UUTTypeList == null || t.UUTTypeList.Count == 0);

			var items = (from t in UUTTypeHelper.UUTClassificationList from u in t.UUTTypeList where u.SupportCalibration select u);
			if (items == null)
				_IsShowCalibrationFunction = false;

			// Recomputed from the remaining types only. BoolProperties3 is not consulted, so
			// calling this after SetAuthurities can turn calibration functions back on.
			_IsShowCalibrationFunction = items.Any(t => t.SupportCalibration);
		}

		static bool _IsShowCalibrationFunction;
		public static bool IsShowCalibrationFunction
		{
			get
			{
				return _IsShowCalibrationFunction;
			}
		}

		public static bool IsForbidLoadingModuleOfACalStandalone(string moduleID)
		{
			// Upper-casing both sides makes the comparisons case-insensitive; a null moduleID
			// throws here.
			var uModuleID = moduleID.ToUpper();

			// The barcode settings module is checked first, so it is forbidden whenever barcodes
			// are off, even on ACalNetwork. Otherwise ACalNetwork allows every module, and other
			// versions forbid only the two pending-upload modules.
			if (uModuleID == "Module_Settings_DBCode".ToUpper() && !ACalProductInfo.EnableBarcodeFunction)
				return true;

			if (SoftwareVersion == WelteNixwareVersion.ACalNetwork)
			{
				return false;
			}
			else
			{
				if (uModuleID == "MODULE_MYTASKS_PENDINGUPLOADCALREOCRD".ToUpper() ||
					uModuleID == "MODULE_MYTASKS_PENDINGUPLOADCERTIFICATE".ToUpper())
					return true;
				else
					return false;
			}
		}

		public static bool IsForbidLoadingEmbedTool(string toolID)
		{
			var app = Application.Current as IApp;
			var uToolID = toolID.ToUpper();

			// The authority and classification checks run only when the current WPF application
			// implements IApp; otherwise only the fixed checks further down apply.
			if (app != null)
			{
				if (uToolID == "EmbedTool_Tool_ACal_Data_Migration_Tool".ToUpper())
				{
					if (!app.HasAuthority("AUTH_MODULE_SYSTEM_USERS"))
					{
						return true;
					}
				}

				if (uToolID == "EmbedTool_Tool_SELVENO700sDataMigration".ToUpper())
				{
					if (!app.HasAuthority("AUTH_MODULE_SYSTEM_USERS"))
					{
						return true;
					}
				}

				var pressureEmbedTools = new List<string>()
				{
					"EMBEDTOOL_TOOL_PRESSURECONVERTER",
					"EMBEDTOOL_TOOL_ACCURACYTOTOLERENCE",
					"EMBEDTOOL_TOOL_SELVENO700SDATAMIGRATION",
					"EMBEDTOOL_TOOL_EXCEL_PRESSURE_CALDATA_IMPORT",
				};

				var temperatureEmbedTools = new List<string>()
				{
					"EMBEDTOOL_TOOL_TEMPERATURESENSORCONVERSION",
					"EMBEDTOOL_TOOL_SELVENO4000DATAMIGRATION",
				};

				// Tools tied to a classification are forbidden once that classification has no
				// types left after SetAuthurities or SetFollowFunction. The second migration tool
				// also appears in the pressure list, so either rule can forbid it.
				if (!UUTTypeHelper.IsContainClassification(100))// 压力打绝模块特殊处理
				{
					if (pressureEmbedTools.Contains(uToolID))
						return true;
				}

				if (!UUTTypeHelper.IsContainClassification(200))// 温度打绝模块特殊处理
				{
					if (temperatureEmbedTools.Contains(uToolID))
						return true;
				}
			}

			// These four import tools are forbidden for every version and application.
			if (uToolID == "EmbedTool_Tool_ADT761TaskImport".ToUpper()
				|| uToolID == "EmbedTool_Tool_ADT760TaskImport".ToUpper()
				|| uToolID == "EmbedTool_Tool_SELVENO811TaskImport".ToUpper()
				|| uToolID == "EmbedTool_Tool_SELVENO810TaskImport".ToUpper())
			{
				return true;
			}

			// The data exchange tool is forbidden for ACalStandard and ACalPlus. The network
			// branch adds nothing, so network versions and any other version reach the final
			// false.
			if (SoftwareVersion == WelteNixwareVersion.ACalStandard || SoftwareVersion == WelteNixwareVersion.ACalPlus)
			{
				if (uToolID == "EmbedTool_Tool_ACAL_DATA_EXCHANGE_TOOL".ToUpper())
				{
					return true;
				}
			}
			else if (SoftwareVersion == WelteNixwareVersion.ACalNetwork || SoftwareVersion == WelteNixwareVersion.ACalNetworkOffline)
			{

			}
			return false;
		}
		#endregion
	}
}
