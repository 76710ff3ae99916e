/*
 * Builds the default lists of calibration items that the partial CalibrationItemHelper offers for
 * pressure transmitters and pressure switches. Each builder walks the service conditions returned
 * by ServiceConditionType and creates one fresh CalibrationItem per check for every condition.
 * Each item gets its code, display and localization names, icon resource and the statuses a user
 * may pick. Once the collection is full, each builder sets every item's SelectedStatus to
 * JoinCalibration, then some builders switch chosen codes under particular service conditions to
 * NeverCalibration. Those overrides must run after the blanket assignment, because the last write
 * decides an item's starting status.
 */
namespace Cal2.DataAccess.Config
{
	using Cal2.DomainModel;
	using Cal2.DomainModel.TestConfiguration;
	using System.Collections.ObjectModel;
	using System.Linq;

	public partial class CalibrationItemHelper
	{
		/// <summary>
		/// Returns a new collection on every call, holding seven items per service condition and
		/// grouped by condition in the order the conditions are yielded. Within a group the order
		/// is fixed: appearance, tightness, insulation resistance, insulation strength, reading
		/// error, hysteresis, static pressure. Callers get their own objects, so changing a
		/// SelectedStatus on the result does not affect later calls.
		/// </summary>
		public static ObservableCollection<CalibrationItem> GetJJG882_2004PressureTransmitterCalibrationItems()
		{
			ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
			// Reused as a scratch reference; each assignment below builds a new object, so no two
			// entries in the collection share an instance.
			CalibrationItem item;

			// Every item is tagged with the condition of the current iteration, and the filters
			// after the loop match on that tag to pick which items to switch off.
			foreach (var serviceCondition in ServiceConditionType.GetServiceConditionType())
			{
				// Status holds the options a user may choose for this check; here that is skipping
				// it, forcing a pass, or taking part in the calibration.
				item = new CalibrationItem
				{
					Code = APPEARANCE_CHECK,
					Name = "外观检查",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
					ResourceName = "appbar_box",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = TIGHTNESS,
					Name = "密封性",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TIGHTNESS",
					ResourceName = "appbar_crop",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = INSULATION_RESISTANCE,
					Name = "绝缘电阻",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
					ResourceName = "appbar_code_xml",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = INSULATION_STRENGTH,
					Name = "绝缘强度",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
					ResourceName = "appbar_crop",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = READINGERROR_CHECK,
					Name = "示值误差",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
					ResourceName = "appbar_scale",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				// The reading-error check offers JoinCalibration as its only option, and none of
				// the filters below name its code, so it always starts as JoinCalibration.
				items.Add(item);
				// Hysteresis and static pressure may be skipped or calibrated but offer no
				// AlwaysPass option, unlike the four checks above.
				item = new CalibrationItem
				{
					Code = HYSTERESIS_ERROR,
					Name = "回程误差",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
					ResourceName = "appbar_reset",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = STATIC_PRESSURE,
					Name = "静压影响",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STATICPRESSURE",
					ResourceName = "appbar_gauge_0",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
			}

			// All is used only for its side effect: the lambda always returns true, so enumeration
			// never stops early and every item receives JoinCalibration as its starting selection.
			items.All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
				return true;
			});
			// Under InServiceCalibration, tightness, insulation strength, insulation resistance
			// and hysteresis start as NeverCalibration. For example, the HYSTERESIS_ERROR item for
			// InServiceCalibration ends as NeverCalibration, while its FollowUpCalibration twin
			// keeps JoinCalibration because the next filter does not list that code. Each value
			// written here is one of the options in that item's own Status list.
			items.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == TIGHTNESS || t.Code == INSULATION_STRENGTH || t.Code == INSULATION_RESISTANCE || t.Code == HYSTERESIS_ERROR)).All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
				return true;
			});
			// Under FollowUpCalibration only tightness and insulation strength are switched off,
			// while insulation resistance and hysteresis stay at JoinCalibration. Items for any
			// other service condition are untouched by both filters and keep JoinCalibration.
			items.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && (t.Code == TIGHTNESS || t.Code == INSULATION_STRENGTH)).All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
				return true;
			});

			// The status writes have already happened, since All enumerates its source immediately
			// rather than deferring, so the returned items carry their final starting selections.
			return items;
		}

		/// <summary>
		/// Builds the same seven checks per service condition as the 2004 builder above, with the
		/// same statuses, icons and default selections. The two differ only in their method name,
		/// so a change to one set of defaults has to be repeated in the other if they are to stay
		/// alike.
		/// </summary>
		public static ObservableCollection<CalibrationItem> GetJJG882_2019PressureTransmitterCalibrationItems()
		{
			ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
			CalibrationItem item;

			foreach (var serviceCondition in ServiceConditionType.GetServiceConditionType())
			{
				item = new CalibrationItem
				{
					Code = APPEARANCE_CHECK,
					Name = "外观检查",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
					ResourceName = "appbar_box",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = TIGHTNESS,
					Name = "密封性",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TIGHTNESS",
					ResourceName = "appbar_crop",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = INSULATION_RESISTANCE,
					Name = "绝缘电阻",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
					ResourceName = "appbar_code_xml",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = INSULATION_STRENGTH,
					Name = "绝缘强度",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
					ResourceName = "appbar_crop",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = READINGERROR_CHECK,
					Name = "示值误差",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
					ResourceName = "appbar_scale",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = HYSTERESIS_ERROR,
					Name = "回程误差",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
					ResourceName = "appbar_reset",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = STATIC_PRESSURE,
					Name = "静压影响",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STATICPRESSURE",
					ResourceName = "appbar_gauge_0",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
			}

			// Same order-dependent defaulting as in the 2004 builder: every item first joins, then
			// the two filters below switch selected codes off for particular conditions.
			items.All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
				return true;
			});
			items.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == TIGHTNESS || t.Code == INSULATION_STRENGTH || t.Code == INSULATION_RESISTANCE || t.Code == HYSTERESIS_ERROR)).All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
				return true;
			});
			items.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && (t.Code == TIGHTNESS || t.Code == INSULATION_STRENGTH)).All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
				return true;
			});

			return items;
		}

		/// <summary>
		/// Draws its conditions from Get17025ServiceConditionType instead of
		/// GetServiceConditionType, and creates only two items per condition: reading error, then
		/// hysteresis.
		/// </summary>
		public static ObservableCollection<CalibrationItem> Get17025PressureTransmitterCalibrationItems()
		{
			ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
			CalibrationItem item;

			foreach (var serviceCondition in ServiceConditionType.Get17025ServiceConditionType())
			{
				item = new CalibrationItem
				{
					Code = READINGERROR_CHECK,
					Name = "示值误差",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
					ResourceName = "appbar_scale",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = HYSTERESIS_ERROR,
					Name = "回程误差",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
					ResourceName = "appbar_reset",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
			}

			// No per-condition overrides follow, so every item here, hysteresis included, starts
			// at JoinCalibration whatever its service condition.
			items.All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
				return true;
			});

			return items;
		}

		/// <summary>
		/// Builds the pressure-switch checks, seven per service condition, in the order appearance,
		/// control range, set point deviation, repeatability, differential gap, insulation
		/// resistance, insulation strength. Only appearance and the two insulation checks offer
		/// AlwaysPass; the other four allow only skipping or calibrating.
		/// </summary>
		public static ObservableCollection<CalibrationItem> GetPressureSwitchCalibrationItems()
		{
			ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();
			CalibrationItem item;

			// Uses the same condition source as the transmitter builders, so each switch item set
			// lines up with the same conditions.
			foreach (var serviceCondition in ServiceConditionType.GetServiceConditionType())
			{
				item = new CalibrationItem
				{
					Code = APPEARANCE_CHECK,
					Name = "外观检查",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
					ResourceName = "appbar_box",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = PRESSURE_CONTROL_RANGE,
					Name = "控压范围",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_RANGE",
					ResourceName = "appbar_code_xml",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = SET_POINT_DEVIATION,
					Name = "设定点偏差",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
					ResourceName = "appbar_gauge_0",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = REPEATABILITY_ERROR,
					Name = "重复性误差",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITYERROR",
					ResourceName = "appbar_transform_flip_horizontal",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = DIFFERENTIAL_GAP,
					Name = "切换差",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
					ResourceName = "appbar_gauge_0",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = INSULATION_RESISTANCE,
					Name = "绝缘电阻",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
					ResourceName = "appbar_code_xml",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
				item = new CalibrationItem
				{
					Code = INSULATION_STRENGTH,
					Name = "绝缘强度",
					ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
					ResourceName = "appbar_reset",
					Status = new ObservableCollection<CalibrationItemConfig>
					{
						CalibrationItemConfig.NeverCalibration,
						CalibrationItemConfig.AlwaysPass,
						CalibrationItemConfig.JoinCalibration
					},
					ServiceCondition = serviceCondition
				};
				items.Add(item);
			}

			// As in the transmitter builders, this blanket JoinCalibration must come first so that
			// the two filters below can override it.
			items.All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
				return true;
			});
			// Under FollowUpCalibration only insulation strength is switched off; insulation
			// resistance, unlike in the transmitter builders, stays joined under every condition.
			items.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && t.Code == INSULATION_STRENGTH).All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
				return true;
			});
			// Under InServiceCalibration, insulation strength, appearance and control range start
			// as NeverCalibration. For example, APPEARANCE_CHECK defaults to JoinCalibration for
			// follow-up but NeverCalibration for in-service, and insulation strength is off under
			// both of those conditions but joins under any other.
			items.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == INSULATION_STRENGTH || t.Code == APPEARANCE_CHECK || t.Code == PRESSURE_CONTROL_RANGE)).All(p =>
			{
				p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
				return true;
			});

			// Each call hands back a newly built collection, so the caller may edit the selections
			// freely.
			return items;
		}
	}
}
