/*
 * Builds the default lists of calibration items offered for several kinds of temperature
 * instrument, with one static factory per instrument type in this part of CalibrationItemHelper.
 * Every factory walks the service conditions returned by
 * ServiceConditionType.GetServiceConditionType() and, for each condition, adds a fixed sequence of
 * new CalibrationItem objects. The result is grouped by condition, with the items in the same
 * order inside each group. Each item carries a Code constant, a display name, a resource key, an
 * icon name and the list of CalibrationItemConfig choices it allows. After building, every item's
 * SelectedStatus is set to JoinCalibration, and two factories then switch chosen items under
 * FollowUpCalibration or InServiceCalibration to NeverCalibration.
 */
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.DomainModel;

namespace Cal2.DataAccess.Config
{
    public partial class CalibrationItemHelper
    {
        /// <summary>
        /// 得到标准状态信号发生器的MetrologyBase性能项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetSTDS2022TCCalibrationItems()
        {
            // A new collection is built on every call, so callers may change items and selections
            // without touching the lists returned by earlier or later calls.
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            // Reused for every item in the loop; each assignment creates a new object, so the
            // collection never holds the same instance twice.
            CalibrationItem calItem;

            // Produces one group of three items per service condition, in the order the conditions
            // are returned. For example, two conditions give six items, and the first three are
            // tied to the first condition.
            foreach (var serCondition in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                // Appearance check allows NeverCalibration, AlwaysPass and JoinCalibration, so the
                // user may skip it, record it as passed without measuring, or measure it.
                calItems.Add(calItem);

                //示值误差
                calItem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // Reading error lists JoinCalibration as its only choice, so it cannot be switched
                // off under any service condition.
                calItems.Add(calItem);

                //稳定性
                calItem = new CalibrationItem()
                {
                    Code = STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILIZATION",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // Stability is added last in each group; the order of the Add calls is the order
                // in which anyone iterating the collection sees the items.
                calItems.Add(calItem);
            }

            // All is used here only to visit every element. Enumerable.All stops at the first
            // false result, so the lambda must return true or only the first item would get its
            // default.
            calItems.All(p =>
            {
                // JoinCalibration is present in every item's Status list in this method, so this
                // default is always one of the allowed choices.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            // If there are no service conditions, the loop adds nothing and an empty collection is
            // returned.
            return calItems;
        }

        /// <summary>
        /// 得到热电阻的MetrologyBase性能项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetThermistorCalibrationItems()
        {
            // Follows the same build pattern, but with two items per condition: reading error,
            // then insulation resistance.
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calItem;

            // With three conditions, the result would hold six items that alternate between the
            // reading error code and the insulation resistance code, grouped by condition.
            foreach (var serCondition in ServiceConditionType.GetServiceConditionType())
            {
                //示值误差
                calItem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // Only JoinCalibration is offered, so reading error is required for every service
                // condition.
                calItems.Add(calItem);

                //绝缘电阻
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                // Insulation resistance may be skipped, marked as passed or measured, through its
                // three allowed states.
                calItems.Add(calItem);
            }

            // No later pass changes any item here, so insulation resistance stays JoinCalibration
            // under every condition, unlike in the indication controller list below.
            calItems.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return calItems;
        }

        /// <summary>
        /// 得到显示控制器的MetrologyBase性能项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetIndicationControllerCalibrationItems()
        {
            // Builds seven items per service condition, the longest group in this file.
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calItem;

            // Each condition's items are added in this order: appearance, reading error, set point
            // deviation, differential gap, stability, insulation resistance and insulation
            // strength. Three conditions would give 21 items.
            foreach (var serCondition in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                calItems.Add(calItem);

                //示值误差
                calItem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // Reading error again offers JoinCalibration alone, so no pass in this method can
                // leave it unselected.
                calItems.Add(calItem);

                //设定点误差
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                // Set point deviation allows NeverCalibration and JoinCalibration only. AlwaysPass
                // is not offered, so the item is either measured or skipped.
                calItems.Add(calItem);

                //切换差
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                // Differential gap has the same two choices as set point deviation.
                calItems.Add(calItem);

                //稳定性
                calItem = new CalibrationItem()
                {
                    Code = STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILIZATION",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // Stability, insulation resistance and insulation strength are the three codes
                // that the override pass below may switch to NeverCalibration.
                calItems.Add(calItem);

                //绝缘电阻
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                // Insulation resistance keeps all three choices, so the later NeverCalibration
                // selection stays within its Status list.
                calItems.Add(calItem);

                //绝缘强度
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                // Insulation strength is the last item of each group and the third code matched by
                // the override pass.
                calItems.Add(calItem);
            }

            // This default pass must run before the override below. If their order were reversed,
            // the overridden items would be reset to JoinCalibration.
            calItems.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            //将后续检定和使用中检验的稳定性、绝缘电阻和绝缘强度修改为不检定
            calItems.Where(t => (t.ServiceCondition == ServiceConditionType.InServiceCalibration
                    || t.ServiceCondition == ServiceConditionType.FollowUpCalibration)
                    && (t.Code == STABILITY_CHECK || t.Code == INSULATION_RESISTANCE || t.Code == INSULATION_STRENGTH))
                    .All(p =>
                    {
                        // Only items whose condition is InServiceCalibration or
                        // FollowUpCalibration and whose code is stability, insulation resistance
                        // or insulation strength reach here. NeverCalibration is in each of their
                        // Status lists, so the override is an allowed choice. Items under any
                        // other condition keep JoinCalibration.
                        p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                        // Returning true keeps All walking the whole filtered sequence. Where is
                        // evaluated lazily as All pulls items, which works here because the loop
                        // only sets SelectedStatus and never adds or removes elements.
                        return true;
                    });

            // Example: in the FollowUpCalibration group, appearance, reading error, set point
            // deviation and differential gap come back as JoinCalibration, and the last three
            // items come back as NeverCalibration.
            return calItems;
        }

        /// <summary>
        /// 得到三线制温度变送器的MetrologyBase性能项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetTemperatureTransmitterCalibrationItems()
        {
            // Builds four items per condition: appearance, reading error, insulation resistance
            // and insulation strength.
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calItem;

            // Each condition gets its own four new items, so changing the selection for one
            // condition does not alter another condition's items.
            foreach (var serCondition in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                calItems.Add(calItem);

                //示值误差
                calItem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // Reading error is fixed to JoinCalibration, as in the other lists.
                calItems.Add(calItem);


                //绝缘电阻
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                // Insulation resistance offers all three choices, but nothing later in this method
                // changes its default.
                calItems.Add(calItem);

                //绝缘强度
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                // Insulation strength closes each group; the group size here is four.
                calItems.Add(calItem);
            }

            // No override follows, so both insulation items stay JoinCalibration under every
            // condition, unlike in the indication controller list.
            calItems.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return calItems;
        }

        /// <summary>
        /// 得到三线制温度变送器的MetrologyBase性能项目(2025)
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetTemperatureTransmitterCalibrationItems_2025()
        {
            // Produces one reading error item per service condition and nothing else.
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calItem;

            // The length of the result equals the number of service conditions, and an empty
            // condition list gives an empty collection.
            foreach (var serCondition in ServiceConditionType.GetServiceConditionType())
            {
                // Status holds JoinCalibration alone, so every item in this list is required, and
                // the default pass below sets the only possible value.
                calItem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                calItems.Add(calItem);
            }

            // Kept for consistency with the other factories; the assigned value matches the single
            // allowed status.
            calItems.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return calItems;
        }

        /// <summary>
        /// 得到温度开关的MetrologyBase性能项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetTemperatureSwitchCalibrationItems()
        {
            // Builds two items per condition: set point deviation, then differential gap.
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calItem;

            // With three conditions, the result would hold six items in the order deviation, gap,
            // deviation, gap, deviation, gap.
            foreach (var serCondition in ServiceConditionType.GetServiceConditionType())
            {
                //设定点误差
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                // Neither item in this list offers AlwaysPass, so each is either measured or
                // skipped.
                calItems.Add(calItem);

                //切换差
                calItem = new CalibrationItem()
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
                    ServiceCondition = serCondition
                };
                calItems.Add(calItem);
            }

            // Both codes keep JoinCalibration under every condition because no override pass
            // follows.
            calItems.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return calItems;
        }

        /// <summary>
        /// 得到温度开关的MetrologyBase性能项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetTemperatureSwitch2017CalibrationItems()
        {
            // Uses the same two codes as the method above, SET_POINT_DEVIATION and
            // DIFFERENTIAL_GAP, but with different display names and resource keys. Code that
            // matches items by Code treats both lists alike.
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calItem;

            foreach (var serCondition in ServiceConditionType.GetServiceConditionType())
            {
                //动作温度误差
                calItem = new CalibrationItem()
                {
                    Code = SET_POINT_DEVIATION,
                    Name = "动作温度误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ACTIONTEMPERROR",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // ResourceName and Status match the set point deviation item of the previous list;
                // only Name and ResxName differ.
                calItems.Add(calItem);

                //通断温度差
                calItem = new CalibrationItem()
                {
                    Code = DIFFERENTIAL_GAP,
                    Name = "通断温度差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ONOFFDIFFERENCE",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // The label shown for this item comes from its own resource key, not from the
                // differential gap key used in the previous list.
                calItems.Add(calItem);
            }

            // Every item ends with JoinCalibration, which is one of the two choices each item
            // allows.
            calItems.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return calItems;
        }

        /// <summary>
        /// 得到玻璃液体温度计的MetrologyBase性能项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetGlassLiquidThermometerCalibrationItems()
        {
            // Builds four items per condition: a general requirements check stored under the
            // appearance code, then stability, reading error and linearity.
            ObservableCollection<CalibrationItem> calItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calItem;

            foreach (var serCondition in ServiceConditionType.GetServiceConditionType())
            {
                //通用技术要求
                calItem = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "通用技术要求",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // This item reuses the APPEARANCE_CHECK code and the appearance resource key,
                // while its Name differs. Anything keyed on Code or ResxName sees it as the
                // appearance check.
                calItems.Add(calItem);

                //示值稳定度
                calItem = new CalibrationItem()
                {
                    Code = STABILITY_CHECK,
                    Name = "示值稳定度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORSTABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // STABILITY_CHECK is used here with its own name and resource key, and the
                // override below matches it by Code alone.
                calItems.Add(calItem);

                //示值误差
                calItem = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // Reading error keeps JoinCalibration as its only choice, so the override pass
                // never targets it.
                calItems.Add(calItem);

                //线性度
                calItem = new CalibrationItem()
                {
                    Code = LINEARITY,
                    Name = "线性度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DEGREEOFLINEARITY",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig>
                        {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                            CalibrationItemConfig.JoinCalibration
                        },
                    ServiceCondition = serCondition
                };
                // LINEARITY is the second code that the override pass may switch to
                // NeverCalibration.
                calItems.Add(calItem);
            }

            // Runs before the override so that the override is the last write to the matched
            // items.
            calItems.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            //将后续检定和使用中检验的示值稳定度和线性度修改为不检定
            calItems.Where(t => (t.ServiceCondition == ServiceConditionType.FollowUpCalibration
                    || t.ServiceCondition == ServiceConditionType.InServiceCalibration) 
                    && (t.Code == STABILITY_CHECK || t.Code == LINEARITY))
                    .All(p =>
                    {
                        // Reached only by stability and linearity items under FollowUpCalibration
                        // or InServiceCalibration, and both list NeverCalibration among their
                        // choices. The appearance and reading error items keep JoinCalibration
                        // under every condition.
                        p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                        return true;
                    });

            // Example: in the InServiceCalibration group, the four items come back as
            // JoinCalibration, NeverCalibration, JoinCalibration and NeverCalibration, in their
            // build order.
            return calItems;
        }

    }
}
