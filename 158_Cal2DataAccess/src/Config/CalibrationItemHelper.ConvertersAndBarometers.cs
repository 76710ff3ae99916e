/*
 * Builds the default calibration item lists for several instrument kinds, each as a new
 * ObservableCollection grouped by service condition. Every method does the same three steps. It
 * loops over a condition sequence from ServiceConditionType and creates one CalibrationItem per
 * check, carrying its code, display name, localization key, resource key, allowed statuses and the
 * condition. It then selects JoinCalibration on every item. Some methods finish with narrower
 * passes that switch chosen items to NeverCalibration by code and condition. The methods share no
 * mutable state, and those passes must run after the blanket default or it would overwrite them.
 */
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;

namespace Cal2.DataAccess.Config
{
    public partial class CalibrationItemHelper
    {
        /// <summary>
        /// Item codes identify an item across lists and are matched by the override passes.
        /// Changing a value breaks those matches and any stored configuration keyed on it.
        /// </summary>
        /// <summary>
        /// The casing of this value differs from the other codes. Comparisons elsewhere in this
        /// class use ==, which is case-sensitive.
        /// </summary>

        /// <summary>
        /// 获取 IP气体流量转换器 计算项目列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetIPConvertersCalibrationItems()
        {
            // Each call builds a fresh collection of newly created items, so a caller that edits
            // selections on the result does not affect what later calls return.
            var list = new ObservableCollection<CalibrationItem>();
            // Items are grouped by condition: for each condition the five checks below are added
            // in this fixed order, so k conditions yield 5k entries. An empty condition sequence
            // yields an empty list, and the default pass then does nothing.
            foreach (var s in ServiceConditionType.GetServiceConditionType())
            {
                // Status is the set of choices offered for the item, and SelectedStatus is later
                // chosen from it. The appearance check offers all three: excluded, automatic pass
                // or joined.
                CalibrationItem item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // Assigning to the same variable creates a new object each time; the entry already
                // added keeps its own reference, so no two list entries share an instance.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // Reading error offers only JoinCalibration, so it can be neither excluded nor
                // auto-passed. Every list built in this file contains it with that single choice.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // Hysteresis error may be excluded but has no AlwaysPass choice.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // The ResourceName here is reused by other items in this file, such as the
                // supplementary corrected value and stability items, so only Code tells items
                // apart.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.AIR_PRESSURE_CHANGE,
                    Name = "气源压力变化影响",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_AIRPRESSURECHANGE",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);
            }

            // All serves only to visit every element. The lambda always returns true, so All never
            // stops early and its bool result is discarded. A predicate that could return false
            // would halt at the first false and leave later items unset.
            list.All(p =>
            {

                // JoinCalibration is in every Status list built in this file, so this default is
                // always one of the offered choices.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;

                return true;
            });


            // No override pass follows, so every item of every condition starts joined.
            return list;
        }

        //获取最小计算项目
        public static ObservableCollection<CalibrationItem> Get17025IPConvertersCalibrationItems()
        {
            // Same construction as the full converter list, but with two checks per condition
            // instead of five, giving 2k entries for k conditions.
            var list = new ObservableCollection<CalibrationItem>();
            // Conditions come from Get17025ServiceConditionType rather than
            // GetServiceConditionType, so the conditions in this list can differ from those in the
            // full one.
            foreach (var s in ServiceConditionType.Get17025ServiceConditionType())
            {

                // Reading error is built with the same code, name, keys and single allowed status
                // as in the full list, so code-based matching treats the two as the same check.
                CalibrationItem item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);
            }

            // Same blanket default as the full list. With no pass after it, both checks start
            // joined under every condition.
            list.All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;

                return true;
            });


            return list;
        }

        /// <summary>
        /// 获取最小大气压传感器计算项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> Get17025AtmosphericPressureSensorCalibrationItems()
        {
            var list = new ObservableCollection<CalibrationItem>();
            // Only one item per condition is added: reading error. Its sole allowed status is
            // JoinCalibration, so the default set below is also the only selection it can hold.
            foreach (var s in ServiceConditionType.Get17025ServiceConditionType())
            {


                CalibrationItem item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s

                };

                list.Add(item);
            }

            // With only reading error present, this pass leaves the whole list joined, k entries
            // for k conditions.
            list.All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;

                return true;
            });


            return list;
        }

        /// <summary>
        /// 获取最小压力扫描阀计算项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> Get17025PressureScannerCalibrationItems()
        {
            var list = new ObservableCollection<CalibrationItem>();
            // Produces the same three checks as GetPressureScannerCalibrationItems; the two differ
            // only in where the conditions come from.
            foreach (var s in ServiceConditionType.Get17025ServiceConditionType())
            {
                CalibrationItem item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // This code is a literal rather than a class constant, and the same literal
                // appears in the full pressure scanner list. Both must change together for matches
                // on Code to keep working.
                item = new CalibrationItem()
                {
                    Code = "UniformityOfDifferentChannels",
                    Name = "通道一致性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_UNIFORMITYOFDIFFERENTCHANNELS",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);
            }

            // All three checks start joined. Hysteresis and channel uniformity also offer
            // NeverCalibration, so callers can switch them off afterwards.
            list.All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;

                return true;
            });


            return list;
        }

        /// <summary>
        /// 获取 无液气压表 计算项目列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetAneroidBarometerCalibrationItems()
        {
            // Five checks per condition, giving 5k entries for k conditions, in the order added
            // below.
            var list = new ObservableCollection<CalibrationItem>();
            foreach (var s in ServiceConditionType.GetServiceConditionType())
            {
                CalibrationItem item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // The other-items check offers all three choices, like the appearance check.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.OTHER_CHECK,
                    Name = "其他项目",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_OTHERS",
                    ResourceName = "appbar_deeplink_round",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // Temperature coefficient is switched off later for in-service calibration only.
                // Its Status keeps NeverCalibration, so that override stays within the offered
                // choices.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.TEMPERATURE_COEFFICIENT,
                    Name = "温度系数",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TEMPERATURE_COEFFICIENT",
                    ResourceName = "appbar_cell_function",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // Its Status includes NeverCalibration, the value a later pass sets for this check
                // under every condition.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.BAROMETER_SUPPLEMENTARY_CORRECTED_VALUE,
                    Name = "补充修正值(气压表)",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_BAROMETER_SUPPLEMENTARY_CORRECTEDVALUE",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);
            }

            // The blanket default must run before the two narrower passes below. Swapping the
            // order would let it overwrite their NeverCalibration selections.
            list.All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;

                return true;
            });

            // Matches on Code alone, so the supplementary corrected value starts excluded under
            // every condition: with k conditions, k entries change.
            list.Where(t => t.Code == CalibrationItemHelper.BAROMETER_SUPPLEMENTARY_CORRECTED_VALUE).All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;

                return true;
            });

            // Both tests must hold, so only the temperature coefficient entry made for
            // InServiceCalibration is switched off. Example: with conditions A,
            // InServiceCalibration and B, one of the three temperature coefficient entries becomes
            // NeverCalibration and the other two stay joined.
            list.Where(t => ((t.ServiceCondition == ServiceConditionType.InServiceCalibration) && (t.Code == CalibrationItemHelper.TEMPERATURE_COEFFICIENT))).All(p =>
            {
                
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;

                return true;
            });

            // Every entry is now joined, except the supplementary corrected value everywhere and
            // temperature coefficient under in-service calibration.
            return list;
        }

        /// <summary>
        /// 获取 数字气压表 计算项目列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetDigitalBarometerCalibrationItems()
        {
            // Five checks per condition, 5k entries for k conditions. Only stability has a
            // condition-dependent default, set after the blanket pass.
            var list = new ObservableCollection<CalibrationItem>();
            foreach (var s in ServiceConditionType.GetServiceConditionType())
            {
                CalibrationItem item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // Function check may be excluded but not auto-passed.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.FUNCTION_CHECK,
                    Name = "功能检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_FUNCTION",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // Stability is the one check the override below targets; its Status offers
                // NeverCalibration for that purpose.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);
            }

            // This default must come first, because the stability override below changes some of
            // the values it sets.
            list.All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;

                return true;
            });

            // Stability is switched off for FirstCalibration and InServiceCalibration and stays
            // joined for any other condition in the sequence. If those two were the only
            // conditions returned, stability would start excluded everywhere.
            list.Where(t=> ((t.ServiceCondition == ServiceConditionType.FirstCalibration || t.ServiceCondition == ServiceConditionType.InServiceCalibration) && (t.Code == CalibrationItemHelper.STABILITY_CHECK))).All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;

                return true;
            });

            return list;
        }

        /// <summary>
        /// 获取 大气压传感器 或【数字气压计】 计算项目列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetAtmosphericPressureSensorCalibrationItems()
        {
            // Three checks per condition, 3k entries for k conditions. Their codes are shared with
            // the barometer lists, but the names and localization keys differ.
            var list = new ObservableCollection<CalibrationItem>();
            foreach (var s in ServiceConditionType.GetServiceConditionType())
            {
                // Uses the same APPEARANCE_CHECK code as the other lists but a different Name and
                // ResxName. Code-based matching treats it as the same check; only the displayed
                // text differs.
                CalibrationItem item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观和标识检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCEANDIDENTIFY",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // Keeps READINGERROR_CHECK and its single JoinCalibration choice while showing a
                // measuring-error name and key instead of the indication-error ones.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "测量误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_MEASURINGERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // The ResxName ends in STABILIZATION where the digital barometer list uses
                // STABILITY for the same code, so the two lists show text from different
                // localization keys.
                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILIZATION",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);
            }

            list.All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;

                return true;
            });

            // Same override as the digital barometer list: stability starts excluded for first and
            // in-service calibration and joined under any other condition.
            list.Where(t => ((t.ServiceCondition == ServiceConditionType.FirstCalibration || t.ServiceCondition == ServiceConditionType.InServiceCalibration) && (t.Code == CalibrationItemHelper.STABILITY_CHECK))).All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;

                return true;
            });

            return list;
        }

        /// <summary>
        /// 获取 压力扫描阀 计算项目列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetPressureScannerCalibrationItems()
        {
            // Unlike the barometer lists, there is no appearance check. Each condition contributes
            // reading error, hysteresis and channel uniformity, giving 3k entries for k
            // conditions.
            var list = new ObservableCollection<CalibrationItem>();
            foreach (var s in ServiceConditionType.GetServiceConditionType())
            {
                CalibrationItem item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                item = new CalibrationItem()
                {
                    Code = CalibrationItemHelper.HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);

                // The same literal code appears in the reduced scanner list; the two must stay
                // identical for matches on Code.
                item = new CalibrationItem()
                {
                    Code = "UniformityOfDifferentChannels",
                    Name = "通道一致性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_UNIFORMITYOFDIFFERENTCHANNELS",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(item);
            }

            // No override pass follows, so every entry, including channel uniformity, starts
            // joined under every condition.
            list.All(p =>
            {

                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;

                return true;
            });

            // The collection is returned as is. Because it is an ObservableCollection, any later
            // additions or removals by the caller raise change notifications to its subscribers.
            return list;
        }

    }
}
