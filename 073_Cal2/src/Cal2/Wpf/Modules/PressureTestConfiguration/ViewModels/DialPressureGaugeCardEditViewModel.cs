/*
 * Backs the edit dialog for one dial pressure gauge under test. The constructor loads the
 * accuracy-type and ASME-grade lists, the customer choice and the verification-level accuracy
 * values, then runs InitialUI. InitialUI swaps the gauge's sensor and accuracy values for the
 * matching list instances and shows exactly one of four accuracy panels. SelectedIndexChange and
 * RangeHighChange redo the panel and default-resolution steps on demand. CanSave reruns
 * Validation, which also rebuilds ResolutionStr. CustomAccuracyCommand opens a segment-accuracy
 * dialog, and CustomAccuracyValidation checks its segments against the gauge range.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.BaseData.ViewModels;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using MetrologyBase = Cal2.MetrologyBase;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
	public class DialPressureGaugeCardEditViewModel : UUTCardEditViewModel
	{
		#region Field

		private string _View;

		private List<MetrologyBase.AccuracyType> _AccuracyTypeList;
		private List<MetrologyBase.ASMEGradeType> _AccuracyGradeList;

		/// <summary>
		/// Visibility flags for the four accuracy panels; SelectedIndexChange makes one visible and
		/// collapses the other three for each handled accuracy type.
		/// </summary>
		private Visibility _AccuracyCN;
		private Visibility _AccuracyOne;
		private Visibility _AccuracyTwo;
		private Visibility _AccuracyThree;

		/// <summary>
		/// Shows the customer and custom-accuracy dialogs by view name.
		/// </summary>
		[Import]
		private IUIVisualizer _uiVisualizer = null;

		#endregion

		#region Override Properties

		public override string View
		{
			get { return _View; }
			set { _View = value; }
		}

		public override Boolean CanSave
		{
			get
			{
				// Every read reruns Validation, including its write to ResolutionStr, so reading
				// CanSave also updates the UUT.
				if (Validation())
					return true;

				return false;
			}
		}

		#endregion

		#region Property

		public IDelegateCommand CustomAccuracyCommand { get; private set; }

		public List<MetrologyBase.AccuracyType> AccuracyTypeList
		{
			get { return _AccuracyTypeList; }
			set
			{
				SetPropertyValue<List<MetrologyBase.AccuracyType>>(ref _AccuracyTypeList, value, "AccuracyTypeList");
			}
		}

		public List<MetrologyBase.ASMEGradeType> AccuracyGradeList
		{
			get { return _AccuracyGradeList; }
			set
			{
				SetPropertyValue<List<MetrologyBase.ASMEGradeType>>(ref _AccuracyGradeList, value, "AccuracyGradeList");
			}
		}

		public Visibility AccuracyCN
		{
			get { return _AccuracyCN; }
			set
			{
				SetPropertyValue<Visibility>(ref _AccuracyCN, value, "AccuracyCN");
			}
		}

		public Visibility AccuracyOne
		{
			get { return _AccuracyOne; }
			set
			{
				SetPropertyValue<Visibility>(ref _AccuracyOne, value, "AccuracyOne");
			}
		}

		public Visibility AccuracyTwo
		{
			get { return _AccuracyTwo; }
			set
			{
				SetPropertyValue<Visibility>(ref _AccuracyTwo, value, "AccuracyTwo");
			}
		}

		public Visibility AccuracyThree
		{
			get { return _AccuracyThree; }
			set
			{
				SetPropertyValue<Visibility>(ref _AccuracyThree, value, "AccuracyThree");
			}
		}

		/// <summary>
		/// Enables CustomAccuracyCommand only for a PressureGaugeInfo whose range is non-empty and
		/// rising: 0 to 10 passes, while 10 to 10 fails.
		/// </summary>
		private Boolean CanCustomSegmentAccuracy
		{
			get
			{
				var pgInfo = UUT as PressureGaugeInfo;
				if (pgInfo != null && !pgInfo.Range.IsEmpty() && pgInfo.Range.Up.P > pgInfo.Range.Down.P)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Values for the verification-level panel, taken from the global dial gauge accuracy list.
		/// </summary>
		public ObservableCollection<Double> AccuracyGradeCN { get; set; }

		#endregion

		#region Constructor

		public DialPressureGaugeCardEditViewModel(DialPressureGaugeInfo uut, UUTConfiguration uutProfile)
			: base(uut)
		{
			_View = "Cal2UIDialPressureGaugeCardEidtView";
			CustomAccuracyCommand = new DelegateCommand(NewCustomAccuracyMethod, () => CanCustomSegmentAccuracy);

			// Both lists must be filled before InitialUI runs, because SelectedIndexChange indexes
			// and searches them.
			AccuracyTypeList = uutProfile.GetAccuracyTypeList();
			AccuracyGradeList = MetrologyBase.ASMEGradeType.GetAllGradeTypes();
			SetCustomer();

			if (CustomerSelectedItem != null)
				CustomerText = CustomerSelectedItem.Name;

			AccuracyGradeCN = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList;
			// IsNew decides whether the default resolution is recomputed: a new gauge gets one,
			// while an existing gauge keeps its stored value.
			InitialUI(uut.IsNew);
		}

		#endregion

		#region Override Method

		public override void InitialUI(Boolean isInitialResoulation)
		{
			DialPressureGaugeInfo pgi = UUT as DialPressureGaugeInfo;
			// Swaps the stored sensor type for the list entry with the same TypeID, so the held
			// value is the list's own instance; with no match it becomes null.
			pgi.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pgi.SensorType.TypeID).FirstOrDefault();
			SelectedIndexChange(isInitialResoulation);
		}

		public override void NewOrEditCustomer()
		{
			try
			{
				bool? ret = false;

				// No selected customer means create a new one; otherwise the selected customer is
				// reloaded by its ID and edited.
				if (CustomerSelectedItem == null)
				{
					var vm = new NewCustomerViewModel(null);
					vm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_NEWCUSTOMER");

					ret = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", vm);

					if (ret.HasValue && ret.Value == true)
					{
						CustomerList = CustomerDAO.GetData().ToList();
						// After a successful create, the list is reloaded and its first entry is
						// selected.
						CustomerSelectedItem = CustomerList[0];
					}
				}
				else
				{
					var updateCustomer = CustomerDAO.GetDataByCustomerID(CustomerSelectedItem.NewCustomerID);
					var vm = new NewCustomerViewModel(updateCustomer);
					vm.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_EDITCUSTOMER");

					ret = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", vm);

					if (ret.HasValue && ret.Value == true)
					{
						// Selects the reloaded object that the dialog edited, not the earlier list
						// entry.
						CustomerSelectedItem = updateCustomer;
					}
				}
			}
			catch (Exception e)
			{
				ExceptionHelper.HandleException(e);
			}
		}

		public override Boolean Validation()
		{
			var baseValid = base.Validation();

			if (!baseValid)
				return false;

			DialPressureGaugeInfo uutInfo = UUT as DialPressureGaugeInfo;
			// Base checks must pass first; then a nonzero UUT type, a valid range and accuracy,
			// and a resolution that is not NaN and above zero are all required.
			if (uutInfo.UUTType != null && uutInfo.UUTType.UUTTypeID != 0
				&& uutInfo.Range.IsValidRange() && uutInfo.Accuracy.IsValidAccuracy()
				&& !Double.IsNaN(uutInfo.Resolution) && uutInfo.Resolution > 0)
			{
				// Resolution text and unit text joined with no separator; a resolution of 0.02
				// gives "0.02" followed directly by the unit's text.
				uutInfo.ResolutionStr = String.Format("{0}{1}", uutInfo.Resolution.ToString(), uutInfo.Range.Unit.ToString());
				return true;
			}

			return false;
		}

		#endregion

		#region Method
		public void SelectedIndexChange()
		{
			SelectedIndexChange(true);
		}

		public void SelectedIndexChange(Boolean isInitialResoulation)
		{
			DialPressureGaugeInfo pgi = UUT as DialPressureGaugeInfo;

			// An Unknow type, or one missing from the list, falls back to the first list entry, so
			// the list must not be empty; otherwise the value is swapped for the list instance
			// with the same TypeID.
			if (pgi.Accuracy.Type == MetrologyBase.AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
				pgi.Accuracy.Type = AccuracyTypeList[0];
			else
				pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();

			if (pgi.Accuracy.Type == MetrologyBase.AccuracyType.FullSpan)
			{
				AccuracyOne = Visibility.Visible;
				AccuracyTwo = AccuracyThree = AccuracyCN = Visibility.Collapsed;
			}
			else if (pgi.Accuracy.Type == MetrologyBase.AccuracyType.Grade)
			{
				// Grade gets the same fallback as the type: an unknown or unlisted grade becomes
				// the first ASME grade.
				if (pgi.Accuracy.Grade == MetrologyBase.ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
					pgi.Accuracy.Grade = AccuracyGradeList[0];
				else
					pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();

				AccuracyThree = AccuracyOne = AccuracyCN = Visibility.Collapsed;
				AccuracyTwo = Visibility.Visible;
			}
			else if (pgi.Accuracy.Type == MetrologyBase.AccuracyType.Custom)
			{
				AccuracyTwo = AccuracyOne = AccuracyCN = Visibility.Collapsed;
				AccuracyThree = Visibility.Visible;
			}
			else if (pgi.Accuracy.Type == MetrologyBase.AccuracyType.VerificationLevel)
			{
				AccuracyTwo = AccuracyOne = AccuracyThree = Visibility.Collapsed;
				AccuracyCN = Visibility.Visible;
			}

			// The parameterless overload always passes true, so only InitialUI on an existing
			// gauge skips the resolution recompute.
			if (isInitialResoulation)
				RangeHighChange();
		}

		public void RangeHighChange()
		{
			PressureGaugeInfo pgi = UUT as PressureGaugeInfo;

			// Needs a non-empty range with an upper pressure above zero and a nonzero full-span
			// percent that is not NaN; otherwise Resolution is left unchanged.
			if (pgi.Range != null && !pgi.Range.IsEmpty() && pgi.Range.Up.P > 0)
			{
				if (pgi.Accuracy != null && !Double.IsNaN(pgi.Accuracy.FSPercent) && pgi.Accuracy.FSPercent != 0)
				{
					// The span is the absolute difference of the range ends, so a 0 to 1.6 range
					// gives 1.6 whatever the order of the ends.
					Double resulation = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(pgi.Range.Up.P - pgi.Range.Down.P), pgi.Accuracy.FSPercent);

					if (!Double.IsNaN(resulation))
						pgi.Resolution = resulation;
				}
			}
		}

		private void NewCustomAccuracyMethod()
		{
			string title = string.Empty;
			if (UUT.IsNew)
				title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_NEWCUSTOMACCURACY");
			else
				title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCONFIGURATION_EDITCUSTOMACCURACY");

			NewCustomAccuracyViewModel vm = new NewCustomAccuracyViewModel(UUT as PressureGaugeInfo);
			vm.Title = title;

			// Keeps the current segment accuracy so the dialog's edits can be undone.
			var previousSegmentAccuracy = (UUT as PressureGaugeInfo).Accuracy.SegmentAccuracy;
			bool? ret = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", vm);
			// Cancelling or closing the dialog restores the segment accuracy held before the
			// dialog was opened, so a half-built custom accuracy is never kept.
			if (ret == null || ret.Value == false)
			{
				(UUT as PressureGaugeInfo).Accuracy.SegmentAccuracy = previousSegmentAccuracy;
			}
		}

		#endregion

		#region Override Method

		protected override bool CustomAccuracyValidation()
		{
			DialPressureGaugeInfo pgi = UUT as DialPressureGaugeInfo;

			if (pgi.Accuracy.Type == MetrologyBase.AccuracyType.Custom)
			{
				// For a custom accuracy the segments must exist and their outer ends must equal
				// the range ends: a 0 to 10 range passes with 0–4 and 4–10 but fails with 0–4 and
				// 5–9, whose maximum is 9.
				if (pgi.Accuracy.SegmentAccuracy == null || pgi.Accuracy.SegmentAccuracy.AccuracyItems.Count == 0
					|| pgi.Range.Down.P != pgi.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
					|| pgi.Range.Up.P != pgi.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
				{
					ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
						LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
					return false;
				}
			}

			return true;
		}

		#endregion
	}
}
