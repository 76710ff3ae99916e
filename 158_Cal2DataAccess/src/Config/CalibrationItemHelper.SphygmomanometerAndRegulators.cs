/*
 * Builds default calibration check lists for four instrument kinds, each returned as a new
 * collection. Each builder uses two phases. First, a loop over a service-condition list creates
 * every check once per condition, in a fixed order, with its own Status list of allowed modes.
 * Then a pass sets every item's SelectedStatus to JoinCalibration, and narrower passes filtered on
 * ServiceCondition and Code switch chosen items to NeverCalibration. The overrides depend on
 * running after the blanket pass. Nothing is shared between calls, conditions or items, so editing
 * one returned item never changes another.
 */
namespace Cal2.DataAccess.Config
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Builds the default inspection-item setups for each instrument kind. Each method creates one
    /// CalibrationItem per check per service condition. For example, six checks and three
    /// conditions give 18 items, all held in a new collection on every call. Callers own the
    /// returned collection, and changes to it do not affect later calls. Within one condition,
    /// items are added in a fixed order, and that is the order in which they appear in the
    /// collection.
    /// </summary>
    public partial class CalibrationItemHelper
    {
        #region 检定项目Code
        /// <summary>
        /// Item codes are the keys the default-mode overrides filter on. Renaming a value changes
        /// which items those filters match.
        /// </summary>
        /// <summary>
        /// 外观检查
        /// </summary>

        /// <summary>
        /// 指针偏转平稳性
        /// </summary>

        /// <summary>
        /// 零位误差
        /// </summary>

        /// <summary>
        /// 轻敲位移
        /// </summary>

        /// <summary>
        /// 回程误差
        /// </summary>

        /// <summary>
        ///  密封性
        /// </summary>

        /// <summary>
        /// 灵敏度
        /// </summary>

        /// <summary>
        /// 安全阀
        /// </summary>

        /// <summary>
        ///   附加功能
        /// </summary>

        /// <summary>
        /// 两管连通性
        /// </summary>

        /// <summary>
        /// 振动耐久性
        /// </summary>
        #endregion

        /// <summary>
        /// 获取数字式血压计的表Calibration配置
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetSphygmomanometerCalibrationItems()
        {
            // Each call starts from an empty collection, so repeated calls never share or
            // duplicate items.
            var calibrationItems = new ObservableCollection<CalibrationItem>();

            // One full set of checks is added per service condition. Item instances are never
            // shared between conditions, so setting one condition's mode leaves the others
            // unchanged.
            foreach (var type in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                var calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type,
                };
                // The local variable is reused for every check. Each later initializer makes a new
                // instance and replaces the reference only after this item is already in the
                // collection, so the items stay distinct.
                calibrationItems.Add(calibrationItem);

                //指针偏转平稳性
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INDICATOR_SMOTHNESS,
                    Name = "指针偏转平稳性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORSMOTHNESS",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Smoothness allows all three modes. No override in this method targets it, so it
                // ends as JoinCalibration under every condition.
                calibrationItems.Add(calibrationItem);


                //零位误差
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ZERO_ERROR,
                    Name = "零位误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Zero error is also left alone by the in-service override and keeps the default
                // JoinCalibration everywhere.
                calibrationItems.Add(calibrationItem);

                //灵敏度
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.SENSITIVITY,
                    Name = "血压计的灵敏度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SENSITIVITY",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // The Name here is longer than the plain sensitivity label, but Code stays
                // SENSITIVITY. The in-service override matches on Code, so editing Name does not
                // affect it, while changing Code would drop this item from that override.
                calibrationItems.Add(calibrationItem);


                //密封性
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TIGHTNESS,
                    Name = "密封性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TIGHTNESS",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Tightness keeps all three modes and is never overridden here.
                calibrationItems.Add(calibrationItem);


                //示值检定
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Reading error's Status holds only JoinCalibration, so it can be neither skipped
                // nor auto-passed, and the default pass picks its sole option. It closes each
                // condition's group of six, so item i of the c-th condition, counted from zero,
                // sits at index 6c + i; for example, index 11 is the second condition's reading
                // error.
                calibrationItems.Add(calibrationItem);
            }

            // Enumerable.All is used only for its side effect of setting every item. The lambda
            // must return true: All stops at the first false, and any later items would keep an
            // unset SelectedStatus. Every item here lists JoinCalibration in its Status, so this
            // default is always one of its allowed modes.
            calibrationItems.All(p =>
            {
                // If the condition list yields nothing, the collection is empty, All returns true
                // without ever calling this lambda, and an empty collection is returned.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // The in-service condition of a digital sphygmomanometer skips appearance and
            // sensitivity by default. This must run after the blanket default on line 169, or that
            // line would reset these two items to JoinCalibration. NeverCalibration is in both
            // items' Status lists, so the default stays a selectable choice.
            calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == CalibrationItemHelper.APPEARANCE_CHECK || t.Code == CalibrationItemHelper.SENSITIVITY))
                .All(p =>
                {
                    // Worked example under InServiceCalibration: appearance Never, smoothness
                    // Join, zero error Join, sensitivity Never, tightness Join, reading error
                    // Join. Items for every other condition keep all six at Join. If no item
                    // matches the filter, this lambda never runs and nothing changes.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    // Where is lazy. This All call is what enumerates the filtered items and
                    // applies the assignment, so a call that does not enumerate would leave the
                    // override unapplied.
                    return true;
                });
            // On return, every item has a SelectedStatus. Only in-service appearance and
            // sensitivity differ from JoinCalibration.
            return calibrationItems;
        }

        /// <summary>
        /// 获取校准器的检定项目配置集合
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetPressureRegulatorCalibrationItems()
        {
            // Has the same shape as the flowmeter variant but without the two flowmeter checks. A
            // change to a shared check usually has to be made in both methods.
            var calibrationItems = new ObservableCollection<CalibrationItem>();

            // Checks here start with zero error and follow a different order from the
            // sphygmomanometer list. Code that reads items by position rather than by Code sees a
            // different layout for each builder.
            foreach (var type in ServiceConditionType.GetServiceConditionType())
            {
                //零位误差
                var calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ZERO_ERROR,
                    Name = "零位误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // As in the other builders, the next initializer replaces the reference only after
                // this item has been added, so each check is its own instance.
                calibrationItems.Add(calibrationItem);


                //指针偏转平稳性
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INDICATOR_SMOTHNESS,
                    Name = "指针偏转平稳性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORSMOTHNESS",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // This list has no appearance or sensitivity check, so overrides keyed on those
                // codes would have nothing to match here.
                calibrationItems.Add(calibrationItem);

                //密封性
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TIGHTNESS,
                    Name = "密封性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TIGHTNESS",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Tightness offers all three modes, and under every condition its only value is
                // the default.
                calibrationItems.Add(calibrationItem);

                //安全阀
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.SAFETY_VALVE,
                    Name = "安全阀",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SAFETYVALVE",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // The safety valve appears only in the two regulator builders. It allows all three
                // modes and defaults to JoinCalibration.
                calibrationItems.Add(calibrationItem);

                //示值检定
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Only JoinCalibration is allowed, so this check always runs. With eight checks
                // per condition, it sits at index 8c + 4 for the c-th condition counted from zero.
                calibrationItems.Add(calibrationItem);

                //轻敲位移
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TAPPED_CHANGES,
                    Name = "轻敲位移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TAPPEDCHANGES",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Tapped changes lists only NeverCalibration and JoinCalibration. It has no
                // AlwaysPass option, so it can be run or skipped but not marked passed.
                calibrationItems.Add(calibrationItem);

                //回程误差
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Hysteresis error uses the same two-mode list as tapped changes.
                calibrationItems.Add(calibrationItem);

                //附加功能
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ADDITIONAL_FUNCTION,
                    Name = "附加功能",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ADDITIONALFUNCTION",
                    ResourceName = "appbar_deeplink_round",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // This is the last of eight checks per condition, so k conditions yield 8k items,
                // all set to JoinCalibration by the pass below.
                calibrationItems.Add(calibrationItem);
            }
            // Pressure regulators have no per-condition overrides, so every check defaults to
            // JoinCalibration under every condition. The lambda must return true so that All
            // visits every item.
            calibrationItems.All(p =>
            {
                // Every item's Status contains JoinCalibration, including the two-mode checks and
                // the single-mode reading error, so this default is valid for each one.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // No override pass follows, so each returned SelectedStatus is exactly what the
            // blanket pass set.
            return calibrationItems;
        }

        /// <summary>
        /// 获取校准器的检定项目配置集合
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetPressureRegulatorWithFlowmeterCalibrationItems()
        {
            // Repeats the plain regulator's checks and then adds the flowmeter reading and
            // hysteresis checks for each condition.
            var calibrationItems = new ObservableCollection<CalibrationItem>();

            // The loop uses the same general condition list as the plain regulator, so both
            // regulator builders cover the same conditions in the same order.
            foreach (var type in ServiceConditionType.GetServiceConditionType())
            {
                //零位误差
                var calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ZERO_ERROR,
                    Name = "零位误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // The first eight checks of each condition's group match the plain regulator index
                // for index, in content and order. Keeping them aligned lets the two lists be
                // compared position by position.
                calibrationItems.Add(calibrationItem);


                //指针偏转平稳性
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INDICATOR_SMOTHNESS,
                    Name = "指针偏转平稳性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORSMOTHNESS",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Smoothness keeps all three modes, the same as in the plain regulator.
                calibrationItems.Add(calibrationItem);

                //密封性
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TIGHTNESS,
                    Name = "密封性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TIGHTNESS",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Tightness is unchanged from the plain regulator's version.
                calibrationItems.Add(calibrationItem);

                //安全阀
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.SAFETY_VALVE,
                    Name = "安全阀",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SAFETYVALVE",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // The safety valve entry is copied from the plain regulator, including its
                // ResourceName.
                calibrationItems.Add(calibrationItem);

                //示值检定
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Only JoinCalibration is allowed, so the main reading-error check always runs.
                calibrationItems.Add(calibrationItem);

                //轻敲位移
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TAPPED_CHANGES,
                    Name = "轻敲位移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TAPPEDCHANGES",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Like the plain regulator, tapped changes allows only NeverCalibration and
                // JoinCalibration.
                calibrationItems.Add(calibrationItem);

                //回程误差
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Hysteresis error has the same two-mode list as tapped changes.
                calibrationItems.Add(calibrationItem);

                //附加功能
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ADDITIONAL_FUNCTION,
                    Name = "附加功能",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ADDITIONALFUNCTION",
                    ResourceName = "appbar_deeplink_round",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // After the eight shared checks, the two flowmeter checks close each group. Each
                // condition therefore contributes ten items, and item i of the c-th condition sits
                // at index 10c + i.
                calibrationItems.Add(calibrationItem);


                //流量计示值检定
                calibrationItem = new CalibrationItem()
                {
                    Code = "FlowmeterReadingError",
                    Name = "流量计示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_FLOWMETERREADINGERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Code here is a literal string rather than one of the helper's code constants, so
                // any filter meant to match this item must compare against this exact text. Its
                // Status allows only JoinCalibration, as with the main reading-error check.
                calibrationItems.Add(calibrationItem);

                //流量计回程误差
                calibrationItem = new CalibrationItem()
                {
                    Code = "FlowmeterHysteresisError",
                    Name = "流量计回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_FLOWMETERHYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                // Flowmeter hysteresis mirrors the main hysteresis check. It offers
                // NeverCalibration and JoinCalibration, with no AlwaysPass, and is likewise keyed
                // by a literal Code.
                calibrationItems.Add(calibrationItem);
            }
            // Same blanket default as the plain regulator, with no per-condition overrides. The
            // two flowmeter items get JoinCalibration along with the rest.
            calibrationItems.All(p =>
            {
                // With three conditions, for example, this pass visits 30 items and leaves all of
                // them at JoinCalibration, since nothing here overrides any item afterwards.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // Each returned item's SelectedStatus is JoinCalibration, a value every item's Status
            // list contains.
            return calibrationItems;
        }

        /// <summary>
        /// 获取机车上压力表的表Calibration配置
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetLocomotivePressureGaugeCalibrationItems()
        {
            // A new collection is made on each call, so the override passes below only touch items
            // created in this call.
            var calibrationItems = new ObservableCollection<CalibrationItem>();

            // This loop uses the locomotive-specific condition list, not the general one used by
            // the other methods. The overrides below compare against FirstCalibration,
            // FollowUpCalibration and InServiceCalibration, so those values must be the ones this
            // list yields.
            foreach (var type in ServiceConditionType.GetServiceConditionType_Locomotive())
            {
                //外观检查
                var calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                calibrationItems.Add(calibrationItem);

                //指针偏转平稳性
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INDICATOR_SMOTHNESS,
                    Name = "指针偏转平稳性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORSMOTHNESS",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                calibrationItems.Add(calibrationItem);


                //零位误差
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.ZERO_ERROR,
                    Name = "零位误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ZEROERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                calibrationItems.Add(calibrationItem);

                //示值检定
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                calibrationItems.Add(calibrationItem);

                //回程误差
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                calibrationItems.Add(calibrationItem);

                //轻敲位移
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TAPPED_CHANGES,
                    Name = "轻敲位移",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TAPPEDCHANGES",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                calibrationItems.Add(calibrationItem);

                //两管连通性
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TUBECONNECTIVITY,
                    Name = "两管连通性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TUBECONNECTIVITY",
                    ResourceName = "appbar_dimension_line_width",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                calibrationItems.Add(calibrationItem);

                //振动耐久性
                calibrationItem = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.VIBRATION_DURABILITY,
                    Name = "振动耐久性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_VIBRATIONDURABILITY",
                    ResourceName = "appbar_dimension_line_height",
                    Status = new ObservableCollection<CalibrationItemConfig>() { 
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = type
                };
                calibrationItems.Add(calibrationItem);

            }


            // The blanket default must come first. The three condition-specific passes below only
            // narrow items to NeverCalibration, and moving them above this line would let it
            // overwrite them.
            calibrationItems.All(p =>
            {
                // All eight locomotive checks include JoinCalibration in their Status lists, so
                // this default is allowed for each.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            //首次检定-振动耐久性不检
            calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration && t.Code == CalibrationItemHelper.VIBRATION_DURABILITY)
                .All(p =>
                {
                    // Under FirstCalibration, seven of eight checks stay JoinCalibration and only
                    // vibration durability becomes NeverCalibration, which its Status list
                    // permits.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });

            //后续检定-振动耐久性不检
            calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && t.Code == CalibrationItemHelper.VIBRATION_DURABILITY)
               .All(p =>
               {
                   // Follow-up calibration gets the same single override as first calibration. The
                   // three override passes filter on different conditions and touch disjoint
                   // items, so their order among themselves does not matter.
                   p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                   return true;
               });

            //使用中检定-两管连通性、回程误差、指针偏转平稳性、轻敲位移、振动耐久性 不检
            calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration 
                && (t.Code==CalibrationItemHelper.INDICATOR_SMOTHNESS
                || t.Code == CalibrationItemHelper.HYSTERESIS_ERROR || t.Code == CalibrationItemHelper.TAPPED_CHANGES
                || t.Code == CalibrationItemHelper.TUBECONNECTIVITY || t.Code == CalibrationItemHelper.VIBRATION_DURABILITY))
                .All(p =>
                {
                    // Under InServiceCalibration, five of eight checks become NeverCalibration,
                    // leaving only appearance, zero error and reading error at JoinCalibration.
                    // Hysteresis and tapped changes lack AlwaysPass but do list NeverCalibration,
                    // so this value is in every targeted item's Status. Vibration durability ends
                    // up skipped under all three named conditions, and under any other condition
                    // the list yields, every check stays JoinCalibration.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
            // On return, every item has a SelectedStatus taken from its own Status list.
            return calibrationItems;
        }
    }
}
