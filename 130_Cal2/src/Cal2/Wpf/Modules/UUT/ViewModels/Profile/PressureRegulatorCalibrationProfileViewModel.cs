using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPointProfile;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    using Environment = System.Environment;
    using UUT = Cal2.DomainModel.UUT;
	/// <summary>
	/// Base-class hooks (Save, CanSave, UpdateProfilePoints, SavePointProfile, InitPointProfileVM)
	/// are extended so that each one handles Points2 after the base has handled Points.
	/// </summary>
	public class PressureRegulatorCalibrationProfileViewModel : CalibrationProfileBaseViewModel
	{
		/// <summary>
		/// Set in InitNewCalibrationProfileViewModel to whether the first range's RangeType is
		/// Compound.
		/// </summary>
		private bool _IsNegRangeAndPosRangeExist;

		/// <summary>
		/// True only when a second range exists and its RangeType is Compound; with no second range
		/// it is false.
		/// </summary>
		private bool _IsNegRangeAndPosRangeExist2;

		/// <summary>
		/// Filled in InitNewCalibrationProfileViewModel from
		/// CalibrationPointDivisionMethod.GetDataNew().
		/// </summary>
		private ObservableCollection<CalibrationPointDivisionMethod> _PointDivisionMethodList;

		/// <summary>
		/// False when no configuration was found or the configuration is JJG; the division method
		/// is then fixed to Symmetric rather than chosen by the user.
		/// </summary>
		private bool _IsShowDivisionMethodList;

		/// <summary>
		/// Set to 2 on every initialization.
		/// </summary>
		private int _Minimum;

		/// <summary>
		/// Set to 2 only when a configuration was found; with a null Configuration it keeps its
		/// default of 0.
		/// </summary>
		private int _NegativeMinimum;

		private bool _IsTapping;

		private bool _IsShowTapped;

		public bool IsNegRangeAndPosRangeExist
		{
			get
			{
				return _IsNegRangeAndPosRangeExist;
			}
			set
			{
				SetPropertyValue(ref _IsNegRangeAndPosRangeExist, value, "IsNegRangeAndPosRangeExist");
			}
		}

		public bool IsNegRangeAndPosRangeExist2
		{
			get
			{
				return _IsNegRangeAndPosRangeExist2;
			}
			set
			{
				SetPropertyValue(ref _IsNegRangeAndPosRangeExist2, value, "IsNegRangeAndPosRangeExist2");
			}
		}

		public ObservableCollection<CalibrationPointDivisionMethod> PointDivisionMethodList
		{
			get
			{
				return _PointDivisionMethodList;
			}
			set
			{
				SetPropertyValue(ref _PointDivisionMethodList, value, "PointDivisionMethodList");
			}
		}

		public bool IsShowDivisionMethodList
		{
			get
			{
				return _IsShowDivisionMethodList;
			}
			set
			{
				SetPropertyValue(ref _IsShowDivisionMethodList, value, "IsShowDivisionMethodList");
			}
		}

		/// <summary>
		/// Copied from the profile's UUTConfiguration during initialization and passed to every
		/// AutoDivide call; it is null when the lookup finds no entry of the required standard.
		/// </summary>
		private UUTConfiguration Configuration { get; set; }

		public int Minimum
		{
			get
			{
				return _Minimum;
			}
			set
			{
				SetPropertyValue(ref _Minimum, value, "Minimum");
			}
		}

		public int NegativeMinimum
		{
			get
			{
				return _NegativeMinimum;
			}
			set
			{
				SetPropertyValue(ref _NegativeMinimum, value, "NegativeMinimum");
			}
		}

		public bool IsTapping
		{
			get
			{
				return _IsTapping;
			}
			set
			{
				SetPropertyValue(ref _IsTapping, value, "IsTapping");
			}
		}

		public bool IsShowTapped
		{
			get
			{
				return _IsShowTapped;
			}
			set
			{
				SetPropertyValue(ref _IsShowTapped, value, "IsShowTapped");
			}
		}

		/// <summary>
		/// Like the other two Low commands, assigned in InitNewCalibrationProfileViewModel, which
		/// the constructor calls, and bound to the Points2 handlers.
		/// </summary>
		public IDelegateCommand SetPointNumberChangedLowCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SelectionChangedLowCommand
		{
			get;
			private set;
		}

		public IDelegateCommand SetPointModeSelectionChangedLowCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// The UUT supplies the ranges, rated pressures, tolerance type and gauge flag; isCanSave
		/// sets IsEnableSave.
		/// </summary>
		public PressureRegulatorCalibrationProfileViewModel(UUT UUT, CalibrationProfileBase profile, bool isCanSave)
		{
			ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.NewPressureRegulatorCalibrationProfileView";
			base.IsEnableSave = isCanSave;
			// The first range always exists, and its unit comes from InputSignalUnitObject.
			PressureRange pressureRange = new PressureRange(new Pressure((double)UUT.InputSignalLRV.Value, UUT.InputSignalUnitObject.ToString()), new Pressure((double)UUT.InputSignalURV.Value, UUT.InputSignalUnitObject.ToString()));
			// The second range is built only when both LRV2 and URV2 have values; otherwise it is
			// null, and both Range2 and the second compound flag follow from that.
			PressureRange range = (!UUT.InputSignalLRV2.HasValue || !UUT.InputSignalURV2.HasValue) ? null : new PressureRange(new Pressure((double)UUT.InputSignalLRV2.Value, UUT.InputSignalUnitObject2.ToString()), new Pressure((double)UUT.InputSignalURV2.Value, UUT.InputSignalUnitObject2.ToString()));
			// A null profile, or one of another type, leads to a new
			// PressureRegulatorCalibrationProfile; a matching one is replaced by its Clone()
			// result.
			PressureRegulatorCalibrationProfile pressureRegulatorCalibrationProfile = profile as PressureRegulatorCalibrationProfile;
			if ((object)pressureRegulatorCalibrationProfile == null)
			{
				pressureRegulatorCalibrationProfile = new PressureRegulatorCalibrationProfile();
			}
			else
			{
				pressureRegulatorCalibrationProfile = (pressureRegulatorCalibrationProfile.Clone() as PressureRegulatorCalibrationProfile);
			}
			((PressureCalibrationProfile)pressureRegulatorCalibrationProfile).Range = pressureRange;
			pressureRegulatorCalibrationProfile.Range2 = range;
			// An unset rated pressure becomes 0. Save compares set points against these values, so
			// with a rated inlet of 0 any positive inlet set point, say 5, fails the over-range
			// check.
			pressureRegulatorCalibrationProfile.RatedInletPressure = UUT.PressureRegulatorExtendInfo.HighGaugeInfo.RatedPressure.GetValueOrDefault();
			pressureRegulatorCalibrationProfile.RatedOutletPressure = UUT.PressureRegulatorExtendInfo.LowGaugeInfo.RatedPressure.GetValueOrDefault();
			// Verification-level tolerance selects the JJG configuration and any other type
			// selects ISO17025; FirstOrDefault yields null when the DAO returns no such entry.
			if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
			{
				pressureRegulatorCalibrationProfile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where((UUTConfiguration t) => t.StandardType == IndustryStandardType.JJG).FirstOrDefault();
			}
			else
			{
				pressureRegulatorCalibrationProfile.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(UUT.CurrentUUTType, true).Where((UUTConfiguration t) => t.StandardType == IndustryStandardType.ISO17025).FirstOrDefault();
			}
			// A null IsIgnoreLowPressureGauge counts as false, so the low gauge is checked in
			// Save.
			pressureRegulatorCalibrationProfile.IsIgnoreLowPressureGauge = (UUT.IsIgnoreLowPressureGauge.HasValue && UUT.IsIgnoreLowPressureGauge.Value);
			InitNewCalibrationProfileViewModel(pressureRegulatorCalibrationProfile, pressureRange.RangeType == PressureRangeType.Compound, range != null && range.RangeType == PressureRangeType.Compound, UUT);
		}

		public void InitNewCalibrationProfileViewModel(PressureRegulatorCalibrationProfile profile, bool isCompoundRange, bool isCompoundRange2, UUT UUT)
		{
			SetPointNumberChangedLowCommand = new DelegateCommand(OnSetPointNumberChangedLow);
			SelectionChangedLowCommand = new DelegateCommand<SelectionChangedEventArgs>(OnSetPointChangedLow);
			SetPointModeSelectionChangedLowCommand = new DelegateCommand(OnSetPointModeChangedLow);
			PointDivisionMethodList = new ObservableCollection<CalibrationPointDivisionMethod>(CalibrationPointDivisionMethod.GetDataNew());
			Configuration = profile.UUTConfiguration;
			// A missing configuration is handled like JJG: symmetric division, the method list
			// hidden and tapping switched on in the profile.
			if (Configuration == null || Configuration.StandardType == IndustryStandardType.JJG)
			{
				profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
				IsShowDivisionMethodList = false;
				profile.IsTapping = true;
			}
			else
			{
				IsShowDivisionMethodList = true;
			}
			// Profile must be assigned before the steps below, because OnSetPointModeChanged and
			// the casts read base.Profile.
			base.Profile = profile;
			// The calibration date is reset to the current time on every open, even for a profile
			// that was passed in.
			base.Profile.CalibrationDate = DateTime.Now;
			if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
			{
				// A cycle count of 0 becomes 1; any other value is kept.
				base.Profile.Cycles = ((base.Profile.Cycles == 0) ? 1 : profile.Cycles);
				base.Profile.SetPointNumber = GlobalParam.Instance.PressureRegulator.SetPointNumber;
				((PressureCalibrationProfile)(base.Profile as PressureRegulatorCalibrationProfile)).NegativeSetPointNumber = 3;
				// The tolerance level is a percentage. NaN or 0 falls back to 2.5, and the value
				// is scaled by 0.01, so 2.5 reaches CalScales as 0.025 and 0.5 as 0.005.
				double num = UUT.ToleranceLevelSelectedItem;
				if (double.IsNaN(num) || num == 0.0)
				{
					num = 2.5;
				}
				profile.AutoGeneratedPoints = UUTPointProfileHelper.Entity.CalScales((double)UUT.InputSignalLRV, (double)UUT.InputSignalURV, num * 0.01);
				// With a null list the null-conditional comparison is false, so the global
				// set-point number stays.
				if (profile.AutoGeneratedPoints?.Count > 0)
				{
					profile.SetPointNumber = profile.AutoGeneratedPoints.Count;
				}
				// Points are generated only when the profile has none, so points that were already
				// loaded are not overwritten.
				if (base.Profile.Points == null || base.Profile.Points.Count <= 0)
				{
					OnSetPointModeChanged();
				}
			}
			// The low range gets defaults only when its own tolerance type is verification level
			// and both of its bounds exist.
			bool isLowRangeVerification = UUT.SelectedToleranceType2 == AccuracyType.VerificationLevel && UUT.InputSignalLRV2.HasValue && UUT.InputSignalURV2.HasValue;
			if (isLowRangeVerification)
			{
				(base.Profile as PressureRegulatorCalibrationProfile).Cycles2 = (((base.Profile as PressureRegulatorCalibrationProfile).Cycles2 == 0) ? 1 : profile.Cycles2);
				(base.Profile as PressureRegulatorCalibrationProfile).SetPointNumber2 = GlobalParam.Instance.PressureRegulator.SetPointNumber;
				(base.Profile as PressureRegulatorCalibrationProfile).NegativeSetPointNumber2 = 3;
				// The same fallback of 2.5 percent and scaling by 0.01 as for the first range,
				// applied to the second tolerance level.
				double num3 = UUT.ToleranceLevelSelectedItem2;
				if (double.IsNaN(num3) || num3 == 0.0)
				{
					num3 = 2.5;
				}
				profile.AutoGeneratedPoints2 = UUTPointProfileHelper.Entity.CalScales((double)UUT.InputSignalLRV2, (double)UUT.InputSignalURV2, num3 * 0.01);
				if (profile.AutoGeneratedPoints2?.Count > 0)
				{
					profile.SetPointNumber2 = profile.AutoGeneratedPoints2.Count;
				}
				// As for the first range, Points2 is regenerated only when it is null or empty.
				if ((base.Profile as PressureRegulatorCalibrationProfile).Points2 == null || (base.Profile as PressureRegulatorCalibrationProfile).Points2.Count <= 0)
				{
					OnSetPointModeChangedLow();
				}
			}
			IsNegRangeAndPosRangeExist = isCompoundRange;
			IsNegRangeAndPosRangeExist2 = isCompoundRange2;
			Minimum = 2;
			if (Configuration != null)
			{
				NegativeMinimum = 2;
			}
			// Both lists are rounded after any regeneration above, so generated points are rounded
			// as well.
			base.Profile.RoundSetPoint(base.Profile.Points);
			base.Profile.RoundSetPoint((base.Profile as PressureRegulatorCalibrationProfile).Points2);
		}

		/// <summary>
		/// Replaces Points with a fresh auto division, discarding edits to individual points;
		/// nothing happens while Profile is null.
		/// </summary>
		public override void OnSetPointNumberChanged()
		{
			if (base.Profile != null)
			{
				base.Profile.Points = base.Profile.AutoDivideSetPoints(Configuration);
			}
		}

		public override void OnSetPointChanged(SelectionChangedEventArgs e)
		{
			base.OnSetPointChanged(e);
		}

		/// <summary>
		/// Has no null guard, unlike OnSetPointNumberChanged; initialization calls it only after
		/// Profile is assigned.
		/// </summary>
		public override void OnSetPointModeChanged()
		{
			base.Profile.Points = base.Profile.AutoDivideSetPoints(Configuration);
		}

		/// <summary>
		/// Low-range counterpart of OnSetPointNumberChanged: it rebuilds Points2 with
		/// AutoDivideLowPressureGaugeSetPoints and the same Configuration.
		/// </summary>
		public override void OnSetPointNumberChangedLow()
		{
			if (base.Profile != null)
			{
				(base.Profile as PressureRegulatorCalibrationProfile).Points2 = (base.Profile as PressureRegulatorCalibrationProfile).AutoDivideLowPressureGaugeSetPoints(Configuration);
			}
		}

		/// <summary>
		/// Rebuilds Points2 from the current low-range settings in the same way as the
		/// set-point-number handler.
		/// </summary>
		private void OnSetPointChangedLow(SelectionChangedEventArgs e)
		{
			(base.Profile as PressureRegulatorCalibrationProfile).Points2 = (base.Profile as PressureRegulatorCalibrationProfile).AutoDivideLowPressureGaugeSetPoints(Configuration);
		}

		/// <summary>
		/// Called from initialization when Points2 is empty, as well as through its command.
		/// </summary>
		private void OnSetPointModeChangedLow()
		{
			(base.Profile as PressureRegulatorCalibrationProfile).Points2 = (base.Profile as PressureRegulatorCalibrationProfile).AutoDivideLowPressureGaugeSetPoints(Configuration);
		}

		/// <summary>
		/// Any failed step shows a message and returns without saving; the dialog closes only after
		/// every check passes.
		/// </summary>
		public override void Save()
		{
			// CanSave may commit an open low-range panel and return false; Save then stops so the
			// committed result can be reviewed first.
			if (!CanSave())
			{
				return;
			}
			// Copies the point lists from the point-profile view model into the profile so the
			// checks below see the user's current points.
			UpdateProfilePoints();
			PressureRegulatorCalibrationProfile pressureRegulatorCalibrationProfile = base.Profile as PressureRegulatorCalibrationProfile;
			if (pressureRegulatorCalibrationProfile != null)
			{
				// For example, with a rated inlet of 10 and inlet points 0, 5, 10 and 12, the 12
				// aborts the save. The outlet list is checked only when the low gauge is not
				// ignored.
				if ((pressureRegulatorCalibrationProfile.Points.Any((CalibrationPointInfo p) => p.SetPoint > pressureRegulatorCalibrationProfile.RatedInletPressure) || (!pressureRegulatorCalibrationProfile.IsIgnoreLowPressureGauge && pressureRegulatorCalibrationProfile.Points2.Any((CalibrationPointInfo p) => p.SetPoint > pressureRegulatorCalibrationProfile.RatedOutletPressure))))
				{
					ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_RATEDPRESSUREOVERRANGE"));
					return;
				}
				// The second flag is also true when the low gauge is ignored, so no outlet point
				// is asked for then.
				bool flag = pressureRegulatorCalibrationProfile.Points.Any((CalibrationPointInfo p) => p.SetPoint == pressureRegulatorCalibrationProfile.RatedInletPressure);
				bool flag2 = pressureRegulatorCalibrationProfile.IsIgnoreLowPressureGauge || pressureRegulatorCalibrationProfile.Points2.Any((CalibrationPointInfo p) => p.SetPoint == pressureRegulatorCalibrationProfile.RatedOutletPressure);
				if (!flag || !flag2)
				{
					// The question defaults to No; any answer other than Yes cancels the save
					// without adding points.
					MessageBoxResult messageBoxResult = ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_PROFILE_RATEDPRESSUREADDPOINT"), MessageBoxResult.No);
					if (messageBoxResult != MessageBoxResult.Yes)
					{
						return;
					}
					if (!flag)
					{
						// The rated inlet point takes the unit name of the first range.
						CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo(pressureRegulatorCalibrationProfile.RatedInletPressure, ((PressureCalibrationProfile)pressureRegulatorCalibrationProfile).Range.Unit.Name);
						// The new point gets the highest existing sequence number plus one. An
						// empty Points list counts as a highest sequence number of 0.
						int sequenceNumber = pressureRegulatorCalibrationProfile.Points.OrderBy((CalibrationPointInfo p) => p.SequenceNumber).LastOrDefault()?.SequenceNumber ?? 0;
						calibrationPointInfo.SequenceNumber = sequenceNumber + 1;
						pressureRegulatorCalibrationProfile.Points.Add(calibrationPointInfo);
					}
					if (!flag2 && pressureRegulatorCalibrationProfile.Range2 != null)
					{
						// Range2 is null when the UUT has no second input range. No rated
						// point is added then, since there is no unit to give it.
						CalibrationPointInfo calibrationPointInfo2 = new CalibrationPointInfo(pressureRegulatorCalibrationProfile.RatedOutletPressure, pressureRegulatorCalibrationProfile.Range2.Unit.Name);
						// Points2 numbers its added point by the same rule as Points.
						int sequenceNumber2 = pressureRegulatorCalibrationProfile.Points2.OrderBy((CalibrationPointInfo p) => p.SequenceNumber).LastOrDefault()?.SequenceNumber ?? 0;
						calibrationPointInfo2.SequenceNumber = sequenceNumber2 + 1;
						pressureRegulatorCalibrationProfile.Points2.Add(calibrationPointInfo2);
					}
				}
			}
			// Collects first-range entries that parse but lie outside the range, so they are all
			// reported together; a text that fails to parse aborts at once instead.
			List<string> list = new List<string>();
			foreach (CalibrationPointInfo point in base.Profile.Points)
			{
				// The bound text is the source of truth and overwrites SetPoint. The NaN check is
				// needed because double.TryParse accepts the culture's NaN symbol.
				double setPoint = double.NaN;
				if (!double.TryParse(point.BindingSetPoint, out setPoint) || double.IsNaN(setPoint))
				{
					ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTHIGHPRESSUREGAUGE") + string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), point.BindingSetPoint));
					return;
				}
				point.SetPoint = setPoint;
				// The range check is skipped when Range is null or empty; parsing still runs.
				if ((base.Profile as PressureCalibrationProfile).Range != null && !(base.Profile as PressureCalibrationProfile).Range.IsEmpty())
				{
					string name = (base.Profile as PressureCalibrationProfile).Range.Unit.ToString();
					if (!(base.Profile as PressureCalibrationProfile).Range.Contains(new Pressure(point.SetPoint, name)))
					{
						list.Add(point.BindingSetPoint);
					}
				}
			}
			if (list.Count > 0)
			{
				// For example, with a range of 0 to 10 and texts 5, 12 and -1, the message lists
				// 12,-1.
				ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_HIGHGAUGESETPOINTLISTOUTRANGE") + Environment.NewLine + string.Join(",", list));
				return;
			}
			// The same parse-and-collect pass for Points2 against Range2, using the low-gauge
			// messages.
			List<string> list2 = new List<string>();
			foreach (CalibrationPointInfo item in (base.Profile as PressureRegulatorCalibrationProfile).Points2)
			{
				double setPoint2 = double.NaN;
				if (!double.TryParse(item.BindingSetPoint, out setPoint2))
				{
					ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGE") + string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), item.BindingSetPoint));
					return;
				}
				item.SetPoint = setPoint2;
				if ((base.Profile as PressureRegulatorCalibrationProfile).Range2 != null && !(base.Profile as PressureRegulatorCalibrationProfile).Range2.IsEmpty())
				{
					string name2 = (base.Profile as PressureRegulatorCalibrationProfile).Range2.Unit.ToString();
					if (!(base.Profile as PressureRegulatorCalibrationProfile).Range2.Contains(new Pressure(item.SetPoint, name2)))
					{
						list2.Add(item.BindingSetPoint);
					}
				}
			}
			if (list2.Count > 0)
			{
				ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_PROFILE_LOWGAUGESETPOINTLISTOUTRANGE") + Environment.NewLine + string.Join(",", list2));
				return;
			}
			// Only after both lists pass are they pushed back to the point-profile view model and
			// persisted, and the close request is raised with true.
			base.PointProfileVM.UpdateBindingSetPoint(base.Profile.Points);
			base.PointProfileVM.UpdateBindingSetPoint((base.Profile as PressureRegulatorCalibrationProfile).Points2);
			SavePointProfile();
			RaiseCloseRequest(true);
		}

		public override void Cancel()
		{
			RaiseCloseRequest(false);
		}

		/// <summary>
		/// Returns false after committing an open low-range divide panel or history panel, and also
		/// when the point-profile view model is not the regulator type.
		/// </summary>
		public override bool CanSave()
		{
			if (!base.CanSave())
			{
				return false;
			}
			PressureRegulatorCalibrationPointProfileViewModel pressureRegulatorCalibrationPointProfileViewModel = base.PointProfileVM as PressureRegulatorCalibrationPointProfileViewModel;
			if (pressureRegulatorCalibrationPointProfileViewModel != null)
			{
				if (pressureRegulatorCalibrationPointProfileViewModel.OpenDividRangePanel2)
				{
					// Applies the low-range auto-divide tool and blocks this save, so the user
					// sees the resulting points before saving again.
					pressureRegulatorCalibrationPointProfileViewModel.SaveAutoDividRangeTools2();
					return false;
				}
				if (pressureRegulatorCalibrationPointProfileViewModel.OpenHistoryPanel2)
				{
					pressureRegulatorCalibrationPointProfileViewModel.SelectHistoryPointProfile2();
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// The base copies the first-range points, then Points2 and its two counts are taken from
		/// PointProfile2 after UpdatePoints2.
		/// </summary>
		public override void UpdateProfilePoints()
		{
			base.UpdateProfilePoints();
			PressureRegulatorCalibrationPointProfileViewModel pressureRegulatorCalibrationPointProfileViewModel = base.PointProfileVM as PressureRegulatorCalibrationPointProfileViewModel;
			PressureRegulatorCalibrationProfile pressureRegulatorCalibrationProfile = base.Profile as PressureRegulatorCalibrationProfile;
			if (pressureRegulatorCalibrationPointProfileViewModel != null && pressureRegulatorCalibrationProfile != null)
			{
				pressureRegulatorCalibrationPointProfileViewModel.UpdatePoints2();
				pressureRegulatorCalibrationProfile.Points2 = pressureRegulatorCalibrationPointProfileViewModel.PointProfile2.Points;
				pressureRegulatorCalibrationProfile.SetPointNumber2 = pressureRegulatorCalibrationPointProfileViewModel.PointProfile2.SetPointNumber;
				pressureRegulatorCalibrationProfile.NegativeSetPointNumber2 = pressureRegulatorCalibrationPointProfileViewModel.PointProfile2.NegativeSetPointNumber;
			}
		}

		/// <summary>
		/// The base persists the first range; the low list is written back to PointProfile2 and
		/// saved with the profile's UUTConfiguration.
		/// </summary>
		public override void SavePointProfile()
		{
			base.SavePointProfile();
			PressureRegulatorCalibrationPointProfileViewModel pressureRegulatorCalibrationPointProfileViewModel = base.PointProfileVM as PressureRegulatorCalibrationPointProfileViewModel;
			PressureRegulatorCalibrationProfile pressureRegulatorCalibrationProfile = base.Profile as PressureRegulatorCalibrationProfile;
			if (pressureRegulatorCalibrationPointProfileViewModel != null && pressureRegulatorCalibrationProfile != null)
			{
				pressureRegulatorCalibrationPointProfileViewModel.UpdateBindingSetPoint2(pressureRegulatorCalibrationProfile.Points2);
				pressureRegulatorCalibrationPointProfileViewModel.PointProfile2.Points = pressureRegulatorCalibrationProfile.Points2;
				CalibrationPointProfileDAO.SavePressureRegulatorLowProfile(pressureRegulatorCalibrationProfile, pressureRegulatorCalibrationProfile.UUTConfiguration);
			}
		}

		/// <summary>
		/// Creates the point-profile view model for the current profile and adds each history
		/// record it can deserialize to the first-range list, with the record's ID. When there is
		/// no history it returns before either selection step runs.
		/// </summary>
		public override void InitPointProfileVM()
		{
			base.PointProfileVM = new PressureRegulatorCalibrationPointProfileViewModel(base.Profile);
			if (base.HistoryCalPointProfiles == null || base.HistoryCalPointProfiles.Count <= 0)
			{
				return;
			}
			foreach (CalibrationPointProfiles historyCalPointProfile in base.HistoryCalPointProfiles)
			{
				try
				{
					// A record that fails to deserialize is skipped by the empty catch, and a null
					// result is skipped too, so one bad record does not stop the loading.
					CalibrationPointProfileBase calibrationPointProfileBase = (CalibrationPointProfileBase)SerializerFactory.BinaryDeserialize(typeof(CalibrationPointProfileBase), historyCalPointProfile.PointData);
					if (calibrationPointProfileBase != null)
					{
						calibrationPointProfileBase.ID = historyCalPointProfile.ID;
						base.PointProfileVM.CalibrationPointProfiles.Add(calibrationPointProfileBase);
					}
					continue;
				}
				catch
				{
					continue;
				}
			}
			HighPointsAutoDividPoints();
			LowPointsAutoDividPoints();
		}

		/// <summary>
		/// In auto-divide mode the first history entry is selected and its clone becomes the
		/// working profile, or the current profile is added when the list is empty. Otherwise an
		/// entry with the same set points, in order, is moved to the front and selected, or else
		/// the current profile is inserted at the front.
		/// </summary>
		private void HighPointsAutoDividPoints()
		{
			if (base.PointProfileVM.IsSetAutoDividPoints)
			{
				if (base.PointProfileVM.CalibrationPointProfiles.Count > 0)
				{
					base.PointProfileVM.PointProfile = (base.PointProfileVM.CalibrationPointProfiles[0].Clone() as CalibrationPointProfileBase);
					base.PointProfileVM.SelectedPointProfile = base.PointProfileVM.CalibrationPointProfiles[0];
				}
				else
				{
					base.PointProfileVM.CalibrationPointProfiles.Add(base.PointProfileVM.PointProfile);
					base.PointProfileVM.SelectedPointProfile = base.PointProfileVM.PointProfile;
				}
			}
			else
			{
				bool flag = false;
				int num = 0;
				if (base.PointProfileVM.CalibrationPointProfiles.Count > 0)
				{
					using (IEnumerator<CalibrationPointProfileBase> enumerator = base.PointProfileVM.CalibrationPointProfiles.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							CalibrationPointProfileBase current = enumerator.Current;
							// num first counts matching set points; a full match leaves num equal
							// to the entry's count, and num is then reused to hold the entry's
							// index for the Move below.
							num = 0;
							if (current.Points.Count == base.PointProfileVM.PointProfile.Points.Count)
							{
								// For example, with current points 0, 5, 10 and history entries
								// (0, 4, 10) and (0, 5, 10), the first stops at 1 and the second
								// reaches 3, so index 1 is moved to 0.
								while (num < current.Points.Count && current.Points[num].SetPoint == base.PointProfileVM.PointProfile.Points[num].SetPoint)
								{
									num++;
								}
							}
							if (num == current.Points.Count)
							{
								flag = true;
								num = base.PointProfileVM.CalibrationPointProfiles.IndexOf(current);
							}
							if (flag)
							{
								break;
							}
						}
					}
				}
				if (!flag)
				{
					base.PointProfileVM.CalibrationPointProfiles.Insert(0, base.PointProfileVM.PointProfile);
					base.PointProfileVM.SelectedPointProfile = base.PointProfileVM.PointProfile;
				}
				else
				{
					base.PointProfileVM.SelectedPointProfile = base.PointProfileVM.CalibrationPointProfiles[num];
					base.PointProfileVM.CalibrationPointProfiles.Move(num, 0);
				}
			}
		}

		/// <summary>
		/// Same selection rules as HighPointsAutoDividPoints, applied to PointProfile2 and
		/// CalibrationPointProfiles2; nothing happens when the point-profile view model is not the
		/// regulator type.
		/// </summary>
		private void LowPointsAutoDividPoints()
		{
			PressureRegulatorCalibrationPointProfileViewModel pressureRegulatorCalibrationPointProfileViewModel = base.PointProfileVM as PressureRegulatorCalibrationPointProfileViewModel;
			if (pressureRegulatorCalibrationPointProfileViewModel != null)
			{
				if (pressureRegulatorCalibrationPointProfileViewModel.IsSetAutoDividPoints2)
				{
					if (pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2.Count > 0)
					{
						pressureRegulatorCalibrationPointProfileViewModel.PointProfile2 = (pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2[0].Clone() as CalibrationPointProfileBase);
						pressureRegulatorCalibrationPointProfileViewModel.SelectedPointProfile2 = pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2[0];
					}
					else
					{
						pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2.Add(pressureRegulatorCalibrationPointProfileViewModel.PointProfile2);
						pressureRegulatorCalibrationPointProfileViewModel.SelectedPointProfile2 = pressureRegulatorCalibrationPointProfileViewModel.PointProfile2;
					}
				}
				else
				{
					bool flag = false;
					int i = 0;
					if (pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2.Count > 0)
					{
						using (IEnumerator<CalibrationPointProfileBase> enumerator = pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2.GetEnumerator())
						{
							while (enumerator.MoveNext())
							{
								CalibrationPointProfileBase current = enumerator.Current;
								// i counts matching set points and, after a full match, becomes
								// the index that is selected and moved to the front.
								i = 0;
								if (current.Points.Count == pressureRegulatorCalibrationPointProfileViewModel.PointProfile2.Points.Count)
								{
									while (i < current.Points.Count && current.Points[i].SetPoint == pressureRegulatorCalibrationPointProfileViewModel.PointProfile2.Points[i].SetPoint)
									{
										i++;
									}
								}
								if (i == current.Points.Count)
								{
									flag = true;
									i = pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2.IndexOf(current);
								}
								if (flag)
								{
									break;
								}
							}
						}
					}
					if (!flag)
					{
						pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2.Insert(0, pressureRegulatorCalibrationPointProfileViewModel.PointProfile2);
						pressureRegulatorCalibrationPointProfileViewModel.SelectedPointProfile2 = pressureRegulatorCalibrationPointProfileViewModel.PointProfile2;
					}
					else
					{
						pressureRegulatorCalibrationPointProfileViewModel.SelectedPointProfile2 = pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2[i];
						pressureRegulatorCalibrationPointProfileViewModel.CalibrationPointProfiles2.Move(i, 0);
					}
				}
			}
		}
	}
}
