/*
 * Keeps one shared set of boolean station settings, mostly visibility flags for columns and test
 * items, which code reads and writes through Instance. Every property setter hands its backing
 * field, the new value and a lambda naming the property to SetPropertyValue from SimpleViewModel.
 * Nothing here loads, saves or validates the flags, so their values come entirely from whoever
 * sets them.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.LocomotivePressureGaugeTestProgram.Domain
{
	/// <summary>
	/// 车压表站位设置
	/// </summary>
	public class LocomotivePressureGaugeStationSetting : SimpleViewModel
	{
		/// <summary>
		/// Null until Instance is first read; after that it holds the shared object for the rest of
		/// the process, since nothing here clears it.
		/// </summary>
		private static LocomotivePressureGaugeStationSetting _Instance;

		private bool _BusinessTypeVisibility;

		/// <summary>
		/// The only field initialised to true; a new instance therefore reports
		/// GlobalConfigBusinessType as true, while every other flag starts false.
		/// </summary>
		private bool _GlobalConfigBusinessType = true;

		/// <summary>
		/// The explicit false matches the default bool value, so this field behaves the same as the
		/// uninitialised fields around it.
		/// </summary>
		private bool _EnableSettingAdjustTypeAtStation = false;

		private bool _WorkMediumVisibility;

		private bool _IsCalPlaceDisplayOnToolbar;

		private bool _SetPointVisibility;

		private bool _ReferenceValueVisibility;

		private bool _NotTappedIndicationVisibility;

		private bool _ToleranceVisibility;

		private bool _IndicationErrorVisibility;

		private bool _TappingChangeValueVisibility;

		private bool _TwoPointerIndicationErrorVisibility;

		private bool _HysteresisErrorVisibility;

		private bool _TARVisibility;

		private bool _TestItemOfAppearanceVisibility;

		private bool _TestItemOfIndicatorSmothnessVisibility;

		private bool _TestItemOfZeroErrorVisibility;

		private bool _TestItemOfDoublePipeConnectivityVisibility;

		private bool _TestItemOfVibrationDurabilityVisibility;

		private bool _TestItemOfOtherCheckVisibility;

		/// <summary>
		/// Created on first read and reused afterwards, so all callers reading Instance see and
		/// change the same flags. The class keeps the implicit public constructor, so code that
		/// calls new gets a separate object whose flags are independent of Instance.
		/// </summary>
		public static LocomotivePressureGaugeStationSetting Instance
		{
			get
			{
				if (_Instance == null)
				{
					_Instance = new LocomotivePressureGaugeStationSetting();
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Getters return the backing field directly with no computation, so a read gives exactly
		/// the last value set or the field's initial value.
		/// </summary>
		public bool BusinessTypeVisibility
		{
			get
			{
				return _BusinessTypeVisibility;
			}
			set
			{
				// Each setter follows this pattern, and the ref field and the lambda must both
				// refer to the property being set. When adding a flag, changing only one of them
				// would pair one property's storage with another property's name.
				this.SetPropertyValue(ref _BusinessTypeVisibility, value, (() => BusinessTypeVisibility));
			}
		}

		public bool GlobalConfigBusinessType
		{
			get
			{
				return _GlobalConfigBusinessType;
			}
			set
			{
				// Reading this before any write returns true because of the field initialiser,
				// unlike the other flags.
				this.SetPropertyValue(ref _GlobalConfigBusinessType, value, (() => GlobalConfigBusinessType));
			}
		}

		public bool EnableSettingAdjustTypeAtStation
		{
			get
			{
				return _EnableSettingAdjustTypeAtStation;
			}
			set
			{
				this.SetPropertyValue(ref _EnableSettingAdjustTypeAtStation, value, (() => EnableSettingAdjustTypeAtStation));
			}
		}

		public bool WorkMediumVisibility
		{
			get
			{
				return _WorkMediumVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _WorkMediumVisibility, value, (() => WorkMediumVisibility));
			}
		}

		public bool IsCalPlaceDisplayOnToolbar
		{
			get
			{
				return _IsCalPlaceDisplayOnToolbar;
			}
			set
			{
				this.SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value, (() => IsCalPlaceDisplayOnToolbar));
			}
		}

		public bool SetPointVisibility
		{
			get
			{
				return _SetPointVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _SetPointVisibility, value, (() => SetPointVisibility));
			}
		}

		public bool ReferenceValueVisibility
		{
			get
			{
				return _ReferenceValueVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _ReferenceValueVisibility, value, (() => ReferenceValueVisibility));
			}
		}

		public bool NotTappedIndicationVisibility
		{
			get
			{
				return _NotTappedIndicationVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _NotTappedIndicationVisibility, value, (() => NotTappedIndicationVisibility));
			}
		}

		public bool ToleranceVisibility
		{
			get
			{
				return _ToleranceVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _ToleranceVisibility, value, (() => ToleranceVisibility));
			}
		}

		public bool IndicationErrorVisibility
		{
			get
			{
				return _IndicationErrorVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _IndicationErrorVisibility, value, (() => IndicationErrorVisibility));
			}
		}

		public bool TappingChangeValueVisibility
		{
			get
			{
				return _TappingChangeValueVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _TappingChangeValueVisibility, value, (() => TappingChangeValueVisibility));
			}
		}

		public bool TwoPointerIndicationErrorVisibility
		{
			get
			{
				return _TwoPointerIndicationErrorVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _TwoPointerIndicationErrorVisibility, value, (() => TwoPointerIndicationErrorVisibility));
			}
		}

		public bool HysteresisErrorVisibility
		{
			get
			{
				return _HysteresisErrorVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _HysteresisErrorVisibility, value, (() => HysteresisErrorVisibility));
			}
		}

		public bool TARVisibility
		{
			get
			{
				return _TARVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _TARVisibility, value, (() => TARVisibility));
			}
		}

		/// <summary>
		/// The test-item flags from here to the end of the class are independent of one another;
		/// setting one never touches another field.
		/// </summary>
		public bool TestItemOfAppearanceVisibility
		{
			get
			{
				return _TestItemOfAppearanceVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, (() => TestItemOfAppearanceVisibility));
			}
		}

		public bool TestItemOfIndicatorSmothnessVisibility
		{
			get
			{
				return _TestItemOfIndicatorSmothnessVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _TestItemOfIndicatorSmothnessVisibility, value, (() => TestItemOfIndicatorSmothnessVisibility));
			}
		}

		public bool TestItemOfZeroErrorVisibility
		{
			get
			{
				return _TestItemOfZeroErrorVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _TestItemOfZeroErrorVisibility, value, (() => TestItemOfZeroErrorVisibility));
			}
		}

		public bool TestItemOfDoublePipeConnectivityVisibility
		{
			get
			{
				return _TestItemOfDoublePipeConnectivityVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _TestItemOfDoublePipeConnectivityVisibility, value, (() => TestItemOfDoublePipeConnectivityVisibility));
			}
		}

		public bool TestItemOfVibrationDurabilityVisibility
		{
			get
			{
				return _TestItemOfVibrationDurabilityVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _TestItemOfVibrationDurabilityVisibility, value, (() => TestItemOfVibrationDurabilityVisibility));
			}
		}

		/// <summary>
		/// Like every flag here, it accepts any bool without checks, and reassigning the current
		/// value still passes through SetPropertyValue.
		/// </summary>
		public bool TestItemOfOtherCheckVisibility
		{
			get
			{
				return _TestItemOfOtherCheckVisibility;
			}
			set
			{
				this.SetPropertyValue(ref _TestItemOfOtherCheckVisibility, value, (() => TestItemOfOtherCheckVisibility));
			}
		}
	}
}
