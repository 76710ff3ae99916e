/*
 * Builds default calibration item lists, one public static method per instrument kind. Each method
 * makes a new ObservableCollection of CalibrationItem entries and repeats one fixed block of items
 * for every ServiceConditionType that GetServiceConditionType yields, setting ServiceCondition to
 * that type. Each item carries a code, display name, resource key, icon name and the Status list
 * of choices a user may pick. After building, every method selects JoinCalibration on all items
 * through an All call used as a loop. Some methods then switch chosen items to NeverCalibration
 * for particular service conditions, using Where filters on ServiceCondition and Code. The methods
 * share no state, and each call returns new items.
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
        /// 初始化测试项目
        /// 红外测温仪项目
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetInfraredBodyThermometerCalibrationItems()
        {
            // A new collection is built on each call with nothing cached, so callers can edit the
            // returned items without touching another caller's copy.
            ObservableCollection<CalibrationItem> configs = new ObservableCollection<CalibrationItem>();
            // Holds the item currently being built. It is reassigned before every Add, so the
            // initial null is never added.
            CalibrationItem ca = null;
            // The three items below are added once per service condition, grouped condition by
            // condition. For example, three returned conditions would yield nine items.
            foreach (ServiceConditionType type in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                ca = new CalibrationItem
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // The appearance check offers all three statuses, so it can be skipped, passed
                // automatically or tested.
                configs.Add(ca);
                //示值误差
                ca = new CalibrationItem
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Here reading error has the same three choices as the appearance check, unlike
                // the thermometer and hygrometer methods below, where it offers only
                // JoinCalibration.
                configs.Add(ca);
                //实验室误差
                ca = new CalibrationItem
                {
                    Code = "LabError",
                    Name = "实验室误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_LABERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Lab error's Status list holds only JoinCalibration, which is also the value
                // selected below, so its selection always matches its single choice.
                configs.Add(ca);
            }
            // All is used as a loop. The lambda always returns true, so every item is visited.
            // Returning false would stop enumeration at that item and leave the rest unset.
            configs.All(p =>
            {
                // No overrides follow in this method, so every item for every condition ends up
                // joined.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            return configs;
        }

        /// <summary>
        /// 电子体温计项目
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetMedicalElectronicThermometerCalibrationItems()
        {

            // Each call returns a new collection. The override filters below find items by
            // condition and code, not by position, so the order in which items are added does not
            // matter to them.
            ObservableCollection<CalibrationItem> configs = new ObservableCollection<CalibrationItem>();
            CalibrationItem ca = null;
            // Nine items are added per condition. Later filters switch some of them off by
            // condition, so the final selection depends on both the code and the condition.
            foreach (ServiceConditionType type in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                ca = new CalibrationItem
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Appearance stays joined for follow-up calibration, but the in-service filter
                // below sets it to NeverCalibration.
                configs.Add(ca);
                //显示范围
                ca = new CalibrationItem
                {
                    Code = "DisplayRange",
                    Name = "显示范围",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DISPLAYRANGE",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // The literal codes DisplayRange and DisplayResolution are matched again in the
                // follow-up filter below, so renaming a code here means editing that filter too.
                configs.Add(ca);
                //显示分辨率
                ca = new CalibrationItem
                {
                    Code = "DisplayResolution",
                    Name = "显示分辨力",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DISPLAYRESOLUTION",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Display resolution is switched off for both in-service and follow-up
                // calibration, so it stays joined only for conditions matched by neither filter.
                configs.Add(ca);
                //测量提示
                ca = new CalibrationItem
                {
                    Code = "MeasurementReminder",
                    Name = "测量提示",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_MEASUREMENTREMINDER",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Measurement reminder is switched off only for in-service calibration and stays
                // joined for every other condition.
                configs.Add(ca);
                //超量程提示
                ca = new CalibrationItem
                {
                    Code = "OverrangeReminder",
                    Name = "超量程提示",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_OVERRANGEREMINDER",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Over-range reminder offers no AlwaysPass, only skip or test. Both overrides
                // below select NeverCalibration for it, and that value is in its list.
                configs.Add(ca);
                //最大值保持
                ca = new CalibrationItem
                {
                    Code = "KeepMaximum",
                    Name = "最大值保持",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_KEEPMAXIMUM",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // The literal KeepMaximum is excluded from the in-service filter below, so it is
                // one of the two items still joined for that condition.
                configs.Add(ca);
                //记忆功能
                ca = new CalibrationItem
                {
                    Code = "MemoryFunction",
                    Name = "记忆功能",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_MEMORYFUNCTION",
                    ResourceName = "appbar_medical_pulse",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Memory function, like auto stop next, is switched off only by the in-service
                // filter.
                configs.Add(ca);
                //自动关机
                ca = new CalibrationItem
                {
                    Code = "AutoStop",
                    Name = "自动关机",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_AUTOSTOP",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Auto stop offers all three choices. Its default of JoinCalibration is changed
                // only for in-service calibration.
                configs.Add(ca);
                //示值误差
                ca = new CalibrationItem
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Reading error offers only JoinCalibration. Both override filters leave it
                // untouched, so it is joined for every condition.
                configs.Add(ca);
            }
            // This default pass must run before the filters below. Running it afterwards would
            // overwrite their NeverCalibration choices.
            configs.All(p =>
            {
                // Together with the two filters below, this sets the starting selection that they
                // then narrow down.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // In-service calibration keeps only reading error and keep maximum joined. Its other
            // seven items become NeverCalibration. The filter reads only ServiceCondition and
            // Code, which the lambda does not change, so setting SelectedStatus while enumerating
            // does not change which items match.
            configs.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && t.Code != READINGERROR_CHECK && t.Code != "KeepMaximum").All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // Follow-up calibration drops display range, display resolution and over-range
            // reminder, leaving its other six items joined. A condition matched by neither filter
            // keeps all nine items joined.
            configs.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && (t.Code == "DisplayRange" || t.Code == "DisplayResolution" || t.Code == "OverrangeReminder")).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // Each returned item still holds its full Status list, so a user can move any item
            // away from these defaults within its allowed choices.
            return configs;
        }
        /// <summary>
        /// 数字温湿度计项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetDigitalThermohygrometerCalibrationItems()
        {

            // Builds three items per service condition: appearance, reading error and humidity
            // stability.
            ObservableCollection<CalibrationItem> configs = new ObservableCollection<CalibrationItem>();
            CalibrationItem ca = null;
            // Items are appended in the same order for each condition. The overrides below find
            // them by code, not by position.
            foreach (ServiceConditionType type in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                ca = new CalibrationItem
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Appearance offers all three choices, and no override changes it, so it stays
                // joined for every condition.
                configs.Add(ca);
                //示值误差
                ca = new CalibrationItem
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Reading error has only the JoinCalibration choice. Neither filter below touches
                // it, so it is joined for every condition.
                configs.Add(ca);
                //湿度稳定性
                ca = new CalibrationItem
                {
                    Code = "HumidityStability",
                    Name = "湿度稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HUMIDITYSTABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // HumidityStability is the only item the overrides below change. They match it by
                // this literal code, so a rename here must also be made in both filters.
                configs.Add(ca);
            }

            // Default pass: every item is joined before the two condition-specific overrides
            // narrow it down.
            configs.All(p =>
            {
                // Every item is selected as JoinCalibration, including HumidityStability, whose
                // list contains that value.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            //首检不做湿度
            configs.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration && t.Code == "HumidityStability").All(p =>
            {
                // Humidity stability becomes NeverCalibration for first calibration, which is a
                // value in its Status list.
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // Together with the filter above, humidity stability stays joined only for conditions
            // other than first and in-service calibration.
            configs.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && t.Code == "HumidityStability").All(p =>
            {
                // For in-service calibration, appearance and reading error stay joined and only
                // humidity stability is switched off.
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // For first and in-service calibration, two of the three items are joined. For any
            // other returned condition, all three are joined.
            return configs;
        }

        /// <summary>
        /// 机械式温湿度计
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetMechanicalThermohygrometerCalibrationItems()
        {

            // Builds four items per service condition: appearance, reading error, hysteresis and
            // repeatability.
            ObservableCollection<CalibrationItem> configs = new ObservableCollection<CalibrationItem>();
            CalibrationItem ca = null;
            // The block below is repeated for every condition, so each condition gets its own item
            // objects, and the overrides can change one condition without affecting another.
            foreach (ServiceConditionType type in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                ca = new CalibrationItem
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Appearance offers all three choices and no filter below touches it, so it is
                // joined for every condition.
                configs.Add(ca);
                //示值误差
                ca = new CalibrationItem
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Reading error has only the JoinCalibration choice and stays joined for every
                // condition.
                configs.Add(ca);
                //湿度回程误差
                ca = new CalibrationItem
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Hysteresis offers only skip or test. The filters below match it through the same
                // HYSTERESIS_ERROR name, so its code and the filters change together.
                configs.Add(ca);
                //湿度重复性
                ca = new CalibrationItem
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Repeatability, like hysteresis, offers no AlwaysPass and is matched through
                // REPEATABILITY_ERROR in the filters below.
                configs.Add(ca);
            }

            // Every item starts as JoinCalibration. The two filters that follow must run after
            // this pass, or it would undo them.
            configs.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // In-service calibration skips hysteresis and repeatability, leaving appearance and
            // reading error joined.
            configs.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == HYSTERESIS_ERROR || t.Code == REPEATABILITY_ERROR)).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // Follow-up calibration skips the same two items. Hysteresis and repeatability
            // therefore stay joined only for conditions matched by neither filter, such as first
            // calibration if it is among those returned.
            configs.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && (t.Code == HYSTERESIS_ERROR || t.Code == REPEATABILITY_ERROR)).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // The Status lists are kept intact, so a user can still re-join hysteresis or
            // repeatability where the defaults switched them off.
            return configs;
        }
        /// <summary>
        /// 温湿度变送器
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetTemperatureHumidityTransmitterCalibrationItems()
        {

            // Builds the same four items, with the same status choices and the same overrides, as
            // the mechanical method above. Each method has its own copy, so editing one leaves the
            // other unchanged.
            ObservableCollection<CalibrationItem> configs = new ObservableCollection<CalibrationItem>();
            CalibrationItem ca = null;
            // Four items are added per condition. The result size is four times the number of
            // conditions returned.
            foreach (ServiceConditionType type in ServiceConditionType.GetServiceConditionType())
            {
                //外观检查
                ca = new CalibrationItem
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.AlwaysPass,
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Appearance offers all three choices and is joined for every condition.
                configs.Add(ca);
                //示值误差
                ca = new CalibrationItem
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Reading error has only the JoinCalibration choice, and no filter below changes
                // it.
                configs.Add(ca);
                //湿度回程误差
                ca = new CalibrationItem
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Hysteresis offers skip or test. The filters below find it through
                // HYSTERESIS_ERROR.
                configs.Add(ca);
                //湿度重复性
                ca = new CalibrationItem
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig> 
                    {
                     CalibrationItemConfig.NeverCalibration, 
                     CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = type
                };
                // Repeatability offers skip or test. The filters below find it through
                // REPEATABILITY_ERROR.
                configs.Add(ca);
            }

            // Default pass: all items are joined first, and the filters below then switch selected
            // ones off.
            configs.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // In-service calibration switches hysteresis and repeatability to NeverCalibration,
            // leaving two of its four items joined.
            configs.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == HYSTERESIS_ERROR || t.Code == REPEATABILITY_ERROR)).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // Follow-up calibration does the same, so only conditions matched by neither filter
            // keep all four items joined.
            configs.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && (t.Code == HYSTERESIS_ERROR || t.Code == REPEATABILITY_ERROR)).All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // Returns the items with these defaults. Each item's Status list still limits the
            // statuses that can be chosen for it.
            return configs;
        }
    }
}
