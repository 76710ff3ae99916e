/*
 * Builds the default calibration item catalogues for several instrument types, each returned as a
 * new ObservableCollection of CalibrationItem. Every method walks
 * ServiceConditionType.GetServiceConditionType() and, inside that loop, appends a fixed sequence
 * of items for the current condition. The list is therefore grouped by condition, in the order the
 * conditions are yielded. Each item carries the Status options a user may pick from, and it then
 * gets a default SelectedStatus. First every item is set to JoinCalibration, and then some methods
 * switch chosen codes to NeverCalibration under in-service or follow-up calibration. No state is
 * shared between calls, because every call allocates new items and new option collections.
 */
using System.Linq;

using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// 校验项目辅助类
    /// </summary>
    public partial class CalibrationItemHelper
    {
        /// <summary>
        /// Builds the analogue indicator catalogue: eight items per service condition, in the order
        /// of the comment list below. With conditions A and B, the result is A's eight items
        /// followed by B's eight, sixteen in total. Defaults are applied in passes after the loop,
        /// so each item's SelectedStatus is final only once the method returns.
        /// </summary>
        public static ObservableCollection<CalibrationItem> Get_ProAnalogueIndicator_CalibrationItems()
        {
            ObservableCollection<CalibrationItem> list = new ObservableCollection<CalibrationItem>();

            //外观检查
            //示值误差
            //回程误差
            //绝缘电阻
            //绝缘强度
            //稳定性
            //设定点偏差
            //切换差

            foreach (var s in ServiceConditionType.GetServiceConditionType()) {
                // Each item gets its own newly created Status collection, so changing one item's
                // options does not alter any other item's options.
                var dataItem = new CalibrationItem() {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                // Adding inside the condition loop places this item next to the other items of the
                // same condition, not next to the items that share its code.
                list.Add(dataItem);

                // Reading error offers only JoinCalibration, so no other status can be chosen for
                // it from this list. The override passes below also leave this code out.
                dataItem = new CalibrationItem() {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = STABILITY_ERROR,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILIZATION",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);

                // Set-point deviation and the following differential gap offer only
                // NeverCalibration and JoinCalibration, with no AlwaysPass. Both use the same
                // ResourceName value.
                dataItem = new CalibrationItem() {
                    Code = SET_POINT_DEVIATION,
                    Name = "设定点偏差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration  ,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);
                dataItem = new CalibrationItem() {
                    Code = DIFFERENTIAL_GAP,
                    Name = "切换差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration  ,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);
            }

            // All is used here as a loop for its side effect. It visits elements until the lambda
            // returns false, so the lambda must return true or every item after the first would be
            // skipped. On an empty list it visits nothing and simply returns true.
            list.All(p => {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            //在用校准默认非必检
            list.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == HYSTERESIS_ERROR || t.Code == DIFFERENTIAL_GAP || t.Code == STABILITY_ERROR || t.Code == INSULATION_RESISTANCE || t.Code == INSULATION_STRENGTH))
                .All(p => {
                    // Where is lazy, and the trailing All is what runs the filter and applies the
                    // change. This pass must come after the blanket JoinCalibration pass, or that
                    // pass would overwrite it. Under in-service calibration, hysteresis,
                    // differential gap, stability and both insulation items default to
                    // NeverCalibration, while appearance, reading error and set-point deviation
                    // stay on JoinCalibration. Each targeted item lists NeverCalibration in its
                    // Status, so the default stays one of its allowed options.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
            //后续校准
            list.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && (t.Code == STABILITY_ERROR || t.Code == INSULATION_STRENGTH))
                .All(p => {
                    // Under follow-up calibration, only stability and insulation strength are
                    // switched off. Hysteresis, differential gap and insulation resistance keep
                    // JoinCalibration there. Conditions other than in-service and follow-up are
                    // touched by neither pass, so all of their items stay on JoinCalibration.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });

            // The list is built fresh on each call and this method keeps no reference to it, so
            // the caller may change it freely.
            return list;
        }

        /// <summary>
        /// Builds the temperature controller catalogue: reading error and insulation resistance for
        /// each service condition, two items per condition. There is no override pass, so every
        /// item defaults to JoinCalibration, including insulation resistance under in-service
        /// calibration.
        /// </summary>
        public static ObservableCollection<CalibrationItem> Get_ProTemperatureController_CalibrationItems()
        {
            ObservableCollection<CalibrationItem> list = new ObservableCollection<CalibrationItem>();

            //示值误差
            //绝缘电阻

            foreach (var s in ServiceConditionType.GetServiceConditionType()) {
                // Reading error comes first here and, as in the other methods, offers
                // JoinCalibration only.
                var dataItem = new CalibrationItem() {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);
            }

            // The same side-effect loop as above: returning true keeps All from stopping after the
            // first item.
            list.All(p => {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return list;
        }
        /// <summary>
        /// 获取环境试验设备校准项目集合
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetEnvironmentalTestDeviceCalibrationItems()
        {
            // Builds four items per condition: appearance, insulation resistance, insulation
            // strength and reading error, in that order. In the analogue indicator list, by
            // contrast, reading error comes second.
            ObservableCollection<CalibrationItem> list = new ObservableCollection<CalibrationItem>();
            //外观检查
            //绝缘电阻
            //绝缘强度
            //示值误差
            foreach (var s in ServiceConditionType.GetServiceConditionType()) {
                var dataItem = new CalibrationItem() {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);


                dataItem = new CalibrationItem() {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);
            }

            // Every item starts on JoinCalibration before the condition-specific passes below
            // narrow the defaults.
            list.All(p => {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            //在用校准默认非必检
            list.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == INSULATION_STRENGTH || t.Code == INSULATION_RESISTANCE))
                .All(p => {
                    // Under in-service calibration, both insulation items default to
                    // NeverCalibration, while appearance and reading error stay on
                    // JoinCalibration.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
            //后续校准
            list.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && t.Code == INSULATION_STRENGTH)
                .All(p => {
                    // Under follow-up calibration, only insulation strength is switched off.
                    // Insulation resistance stays on JoinCalibration, which matches the analogue
                    // indicator's follow-up rule for that item.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });

            return list;
        }
        /// <summary>
        /// 压力变送器校准项目集合
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetProTransmitterCalibrationItems()
        {
            // Builds the same four items, in the same order and with the same defaults, as the
            // environmental test device method; the two bodies are identical apart from their
            // names. A change to one does not reach the other, so both have to be edited together
            // if they are to stay in step.
            ObservableCollection<CalibrationItem> list = new ObservableCollection<CalibrationItem>();
            //外观检查
            //绝缘电阻
            //绝缘强度
            //示值误差
            foreach (var s in ServiceConditionType.GetServiceConditionType()) {
                var dataItem = new CalibrationItem() {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);


                dataItem = new CalibrationItem() {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);
            }

            list.All(p => {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            //在用校准默认非必检
            list.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == INSULATION_STRENGTH || t.Code == INSULATION_RESISTANCE))
                .All(p => {
                    // The in-service override again covers only the two insulation items, and it
                    // relies on the blanket pass above having run first.
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });
            //后续校准
            list.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && t.Code == INSULATION_STRENGTH)
                .All(p => {
                    p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                    return true;
                });

            return list;
        }

        /// <summary>
        /// 获取压力变送器校准项目集合 - JJF1183-2025之后
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetJJF1183_2025ProTransmitterCalibrationItems() {
            // This transmitter variant builds a single item, reading error, for each service
            // condition. That item's only Status option is JoinCalibration, so the result holds
            // one mandatory item per condition and has nothing to override.
            ObservableCollection<CalibrationItem> list = new ObservableCollection<CalibrationItem>();

            // If GetServiceConditionType yields no conditions, this method, like every other
            // method here, returns an empty list.
            foreach (var s in ServiceConditionType.GetServiceConditionType()) {
                var dataItem = new CalibrationItem() {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);
            }

            // Sets SelectedStatus to the only option each item offers.
            list.All(p => {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return list;
        }

        /// <summary>
        /// Builds the RTD indicator catalogue: appearance, insulation resistance and insulation
        /// strength, three items per condition. Unlike the transmitter and environmental test
        /// device methods, it has no in-service or follow-up override, so both insulation items
        /// default to JoinCalibration under every condition.
        /// </summary>
        public static ObservableCollection<CalibrationItem> Get_ProRTDIndicator_CalibrationItems() {
            ObservableCollection<CalibrationItem> list = new ObservableCollection<CalibrationItem>();

            foreach (var s in ServiceConditionType.GetServiceConditionType()) {
                var dataItem = new CalibrationItem() {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };

                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);

                dataItem = new CalibrationItem() {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>() {
                        CalibrationItemConfig.NeverCalibration , CalibrationItemConfig.AlwaysPass,CalibrationItemConfig.JoinCalibration
                    },
                    ServiceCondition = s
                };
                list.Add(dataItem);
            }

            // Returning true keeps All visiting every item, so all of them end on JoinCalibration.
            list.All(p => {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return list;
        }

    }
}
