/*
 * Builds the default calibration item lists for pressure sensors, an ISO/IEC 17025 variant for
 * pressure sensors, and pressure controllers. Each method creates a fresh collection on every
 * call, with one CalibrationItem per test and per service condition. Each item carries its code, a
 * label, a resource key, an icon name and the list of CalibrationItemConfig options it allows.
 * After the items are built, every SelectedStatus is set to JoinCalibration. Some methods then
 * override chosen items to NeverCalibration for specific service conditions, so the default pass
 * must run before the overrides.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;


namespace Cal2.DataAccess.Config
{
    public partial class CalibrationItemHelper
    {
        /// <summary>
        /// Returns 11 sensor items for each condition from
        /// ServiceConditionType.GetServiceConditionType(), so three conditions would give 33 items.
        /// Items for the same test code differ only in ServiceCondition. Callers therefore have to
        /// filter on both Code and ServiceCondition to find a single item.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetPressureSensorCalibrationItems()
        {
            // The collection is created per call, so a caller can change SelectedStatus on the
            // result without affecting lists returned by later calls.
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();

            // If the condition list is empty, no items are built and the method returns an empty
            // collection; the later All calls then never invoke their lambdas.
            foreach (ServiceConditionType t in ServiceConditionType.GetServiceConditionType())
            {
                // A single local is reused for every item; each assignment creates a new object,
                // so items already added are not overwritten.
                CalibrationItem item;

                // Appearance allows all three options; the Status list defines what a user may
                // later pick for this test under this condition.
                item = new CalibrationItem
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>{ CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = TIGHTNESS,
                    Name = "密封性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TIGHTNESS",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };                
                items.Add(item);

                // Reading error, repeatability, hysteresis and linearity allow only
                // JoinCalibration for sensors, so they cannot be switched off or forced to pass.
                item = new CalibrationItem
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITYERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "迟滞",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SENSORHYSTERESIS",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig> {CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = LINEARITY,
                    Name = "线性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_LINEARITY",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                // Zero shift, stability, static pressure and curve conformity allow
                // NeverCalibration but not AlwaysPass.
                item = new CalibrationItem
                {
                    Code = ZERO_SHIFT,
                    Name = "零点漂移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROSHIFT",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

            item = new CalibrationItem
                {
                    Code = STABILITY_CHECK,
                    Name = "周期稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = STATIC_PRESSURE,
                    Name = "静压影响",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STATICPRESSURE",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = CURVE_CONFORMITY,
                    Name = "曲线符合度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_CURVECONFORMITY",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

            }

            // All stands in for a foreach here: it keeps walking only while the predicate returns
            // true, so the lambda must return true or the pass stops after the first item. This
            // default must run before the overrides below, otherwise it would reset them.
            items.All(p =>
                          {
                              p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                              return true;
                          });

            // Where is lazy and the following All forces it to run. For the first-calibration
            // condition, the stability item is switched to NeverCalibration, which is one of its
            // allowed options. If no item's ServiceCondition equals FirstCalibration, nothing
            // changes.
            items.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration && t.Code ==STABILITY_CHECK).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });

            // For follow-up calibration only tightness is turned off; every other item keeps
            // JoinCalibration from the default pass.
            items.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && t.Code ==TIGHTNESS).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });

            // In-service calibration turns off five sensor tests. Each of them lists
            // NeverCalibration in its Status, so the selection stays within the allowed options;
            // any code added to this filter should allow NeverCalibration too.
            items.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && 
                (t.Code == TIGHTNESS || t.Code ==INSULATION_RESISTANCE || t.Code ==STABILITY_CHECK || t.Code ==STATIC_PRESSURE || t.Code ==CURVE_CONFORMITY)).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });

            // The returned list has every item set to JoinCalibration except the overridden
            // combinations above.
            return items;
        }

        /// <summary>
        /// Returns two items, reading error and hysteresis, for each condition from
        /// Get17025ServiceConditionType(), a condition set separate from the one the other two
        /// methods use.
        /// </summary>
        public static ObservableCollection<CalibrationItem> Get17025PressureSensorCalibrationItems()
        {
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();

            // Both items allow only JoinCalibration, so this method needs no per-condition
            // overrides.
            foreach (ServiceConditionType t in ServiceConditionType.Get17025ServiceConditionType())
            {
                CalibrationItem item;

                item = new CalibrationItem
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "迟滞",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SENSORHYSTERESIS",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig> {CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);
            }
            // The same All-as-loop pattern; returning true keeps the walk going over every item.
            items.All(p =>
                          {
                              p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                              return true;
                          });

            // Every item in this list ends with SelectedStatus set to JoinCalibration.
            return items;
        }

        /// <summary>
        /// Returns 12 controller items for each condition from GetServiceConditionType(), using the
        /// same build, default and override steps as the sensor method but with a different set of
        /// tests.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetPressureControllerCalibrationItems()
        {
            ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>();

            // Four condition values would yield 48 items, in the same order for each condition.
            foreach (ServiceConditionType t in ServiceConditionType.GetServiceConditionType())
            {
                CalibrationItem item;
                item = new CalibrationItem
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = TIGHTNESS,
                    Name = "密封性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TIGHTNESS",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                // The controller zero shift uses the same code as the sensor one but a different
                // label; only the code is used in the filters below.
                item = new CalibrationItem
                {
                    Code = ZERO_SHIFT,
                    Name = "零位漂移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROSHIFT",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                // Unlike the sensor list, the controller reading error also allows
                // NeverCalibration and AlwaysPass.
                item = new CalibrationItem
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                // The controller hysteresis item reuses the sensor's code but has its own resource
                // key, and it allows NeverCalibration.
                item = new CalibrationItem
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig> {CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                // Control stability allows NeverCalibration but is never overridden below, so it
                // stays JoinCalibration for every condition.
                item = new CalibrationItem
                {
                    Code = CONTROL_STABILITY,
                    Name = "控制稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_CONTROLSTABILITY",
                    ResourceName = "appbar_dimension_line_width",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);

                item = new CalibrationItem
                {
                    Code = OVER_UNDER_SHOOT,
                    Name = "压力控制超调、回调量",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_OVERUNDERSHOOT",
                    ResourceName = "appbar_dimension_line_height",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);
                item = new CalibrationItem
                {
                    Code = STABLE_DURATION_TIME,
                    Name = "目标压力稳定持续时间",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABLEDURATIONTIME",
                    ResourceName = "appbar_clock",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);   
                item = new CalibrationItem
                {
                    Code = CONTROL_RESPONSE_TIME,
                    Name = "控制响应时间",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_CONTROLRESPONSETIME",
                    ResourceName = "appbar_clock",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration},
                    ServiceCondition = t
                };
                items.Add(item);
            }

            // Sets the baseline for every controller item. This must come before the three
            // overrides that follow, or they would be undone.
            items.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            // As in the sensor list, stability is turned off for the first-calibration condition
            // only.
            items.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration && t.Code == STABILITY_CHECK).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });

            // Follow-up calibration turns off tightness and insulation strength; insulation
            // resistance stays selected here.
            items.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration &&
                (t.Code == TIGHTNESS || t.Code == INSULATION_STRENGTH)).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });

            // In-service calibration turns off seven controller tests. Appearance, zero shift,
            // reading error, hysteresis and control stability stay at JoinCalibration.
            items.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration &&
                (t.Code == TIGHTNESS || t.Code == INSULATION_RESISTANCE || t.Code == INSULATION_STRENGTH || t.Code == STABILITY_CHECK || t.Code == OVER_UNDER_SHOOT || t.Code == STABLE_DURATION_TIME ||
                t.Code == CONTROL_RESPONSE_TIME)).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });

            // The caller receives the finished list with every item's SelectedStatus already set.
            return items;
        }
    }
}
