/*
 * Builds the default calibration item lists for several instrument types, each as a fresh
 * ObservableCollection of CalibrationItem. Every method asks ServiceConditionType for a set of
 * service conditions and adds the same fixed sequence of items once per condition, so each list is
 * grouped by condition and each Code repeats once per condition. After filling, every item's
 * SelectedStatus is set to JoinCalibration through a LINQ All call whose lambda returns true; only
 * the noble metal list then overrides some entries. Each call returns new objects, and no state is
 * kept between calls.
 */
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.DomainModel;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// 校准项目帮助
    /// <remarks>
    /// 在此管理所有预置的校准项目,如果项目没有key,默认获取name为key
    /// </remarks>
    /// </summary>
    public partial class CalibrationItemHelper
    {
        /// <summary>
        /// 获取17025数字气压表的校准项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> Get17025DigitalBarometerCalibrationItems()
        {
            // A new collection is built on every call, so a caller may change items, statuses or
            // selections without affecting the lists that later calls return.
            var result = new ObservableCollection<CalibrationItem>();

            CalibrationItem item;

            // Uses the 17025 set of service conditions, while every other method here uses
            // GetServiceConditionType. The result holds two items per condition, so a set of three
            // conditions would give six items.
            var scs = ServiceConditionType.Get17025ServiceConditionType();

            // Items are appended in a fixed order inside the loop, so the list is grouped by
            // condition: reading error then hysteresis for the first condition, then the same pair
            // for the next one.
            foreach (var sc in scs)
            {
                //示值误差必校
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // The local item is reassigned to a new object before each Add, so every entry in
                // the list is a distinct object even though one variable is reused.
                result.Add(item);

                //回程误差选项
                item = new CalibrationItem()
                {
                    Code = HYSTERESIS_ERROR,
                    Name = "回程误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR",
                    ResourceName = "appbar_reset",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // Reading error's Status holds only JoinCalibration, so it cannot be switched off;
                // hysteresis also offers NeverCalibration, so a user may drop it.
                result.Add(item);
            }

            // All is used here as a loop. It stops at the first element for which the lambda
            // returns false, so the lambda must return true for every item to be visited.
            // JoinCalibration is a valid choice for every item because each Status list contains
            // it.
            result.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            // Every item is returned selected as JoinCalibration, hysteresis included, even though
            // hysteresis can later be set to NeverCalibration.
            return result;
        }

        /// <summary>
        /// 获取贵金属热电偶的默认校准项目列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetNobleMetalTCCalibrationItems()
        {
            var result = new ObservableCollection<CalibrationItem>();

            CalibrationItem item;

            // Each condition gets three items in this order: appearance, electrode diameter and
            // reading error. With three conditions the list would hold nine entries, with each
            // Code appearing three times, once per ServiceCondition.
            var scs = ServiceConditionType.GetServiceConditionType();

            foreach (var sc in scs)
            {
                //外观检查可选校
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);

                //电极直径可选校
                item = new CalibrationItem()
                {
                    Code = ELECTRODE_DIAMETER,
                    Name = "电极直径",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ELECTRODEDIAMETER",
                    ResourceName = "appbar_dimension_line_width",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // Appearance and electrode diameter offer NeverCalibration, AlwaysPass and
                // JoinCalibration. The reading error item that follows offers only
                // JoinCalibration, which makes it mandatory.
                result.Add(item);

                //示值误差必校
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);
            }

            // This default pass gives every item JoinCalibration. It must run before the electrode
            // diameter override below, or the default would overwrite the override.
            result.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            //在役和跟踪条件下电极直径不校
            result.Where(t => t.Code == ELECTRODE_DIAMETER 
                 && (t.ServiceCondition == ServiceConditionType.FollowUpCalibration 
                    || t.ServiceCondition == ServiceConditionType.InServiceCalibration))
                .All(p =>
            {
                // Only items whose Code is ELECTRODE_DIAMETER and whose ServiceCondition equals
                // FollowUpCalibration or InServiceCalibration reach here. Electrode diameter under
                // any other condition keeps JoinCalibration. NeverCalibration is in this item's
                // Status list, so the selection stays one of its options.
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // With three conditions, two electrode diameter entries would end as NeverCalibration
            // and the other seven entries as JoinCalibration.
            return result;
        }

        /// <summary>
        /// 获取廉金属热电偶的默认校准项目列表
        /// <remarks>
        /// JJF1176-2007
        /// </remarks>
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetCheapMetalTCCalibrationItems_JJF1176_2007()
        {
            /*
             廉金属热电偶——工业热电偶：
            （1）工厂标定条件下——示值误差
            （2）跟踪标定条件下——示值误差
            （3）在役标定条件下——示值误差 
             */
            var result = new ObservableCollection<CalibrationItem>();

            CalibrationItem item;

            // One item per condition, reading error only. Its Status holds JoinCalibration alone,
            // so the list has no optional items.
            var scs = ServiceConditionType.GetServiceConditionType();
            foreach (var sc in scs)
            {
                //示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // With three conditions the result has three entries that differ only in
                // ServiceCondition.
                result.Add(item); 
            }

            // Here the default selection matches the single option each item offers.
            result.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            return result;
        }

        /// <summary>
        /// 获取廉金属热电偶的默认校准项目列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetCheapMetalTCCalibrationItems()
        {
            var result = new ObservableCollection<CalibrationItem>();

            CalibrationItem item;

            // Each condition gets two items: appearance, then reading error. This matches
            // GetTTCCalibrationItems and GetCheapMetalTCCalibrationItems2017 item for item.
            var scs = ServiceConditionType.GetServiceConditionType();
            foreach (var sc in scs)
            {
                //外观检查可选校
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // Appearance is optional: NeverCalibration, AlwaysPass and JoinCalibration are all
                // offered.
                result.Add(item);
                //示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);
            }

            // Appearance starts as JoinCalibration although a user may change it to
            // NeverCalibration or AlwaysPass. Reading error cannot be changed.
            result.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return result;
        }

        /// <summary>
        /// 采用热护套结构的热电偶、热电阻校准项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetSheathedTCCalibrationItems()
        {
            var result = new ObservableCollection<CalibrationItem>();

            CalibrationItem item;

            // Same shape as the cheap metal list, with insulation resistance in place of the
            // appearance check as the optional item before reading error.
            var scs = ServiceConditionType.GetServiceConditionType();
            foreach (var sc in scs)
            {
                //绝缘电阻可选校
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // Insulation resistance offers NeverCalibration, AlwaysPass and JoinCalibration,
                // so it can be skipped or recorded as passed.
                result.Add(item);
                //示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item); 
            }

            // Both items start as JoinCalibration, so insulation resistance is included until a
            // user changes it.
            result.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return result;
        }

        /// <summary>
        /// 获取热阻条结构粗劣可校准项目
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetTTCCalibrationItems()
        {
            var result = new ObservableCollection<CalibrationItem>();

            CalibrationItem item;

            // Each condition gets appearance, then reading error, the same pair and order as the
            // cheap metal lists.
            var scs = ServiceConditionType.GetServiceConditionType();
            foreach (var sc in scs)
            {
                //外观检查可选校
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);
                //示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);
            }

            // All items start as JoinCalibration; only appearance can later be changed.
            result.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return result;
        }

        /// <summary>
        /// 获取廉金属热电偶的默认校准项目列表(2017版)
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetCheapMetalTCCalibrationItems2017()
        {
            var result = new ObservableCollection<CalibrationItem>();

            CalibrationItem item;

            // Each condition gets appearance, then reading error. Only the method name sets this
            // list apart from GetCheapMetalTCCalibrationItems.
            var scs = ServiceConditionType.GetServiceConditionType();
            foreach (var sc in scs)
            {
                //外观检查可选校
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);
                //示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);
            }

            // Same default as the other lists: every item selected as JoinCalibration.
            result.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return result;
        }

        /// <summary>
        /// 获取廉金属热电偶的默认校准项目列表(2022版)
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetCheapMetalTCCalibrationItems2022()
        {
            var result = new ObservableCollection<CalibrationItem>();

            CalibrationItem item;

            // Each condition gets three items: appearance, insulation resistance and reading
            // error. Insulation resistance uses the same INSULATION_RESISTANCE code, name and
            // ResxName as in the sheathed list.
            var scs = ServiceConditionType.GetServiceConditionType();
            foreach (var sc in scs)
            {
                //外观检查
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);
                //绝缘电阻
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // The two optional items come before the mandatory reading error within each
                // condition.
                result.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);
            }

            // All three items per condition start as JoinCalibration; appearance and insulation
            // resistance may later be changed to NeverCalibration or AlwaysPass.
            result.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            return result;
        }
        /// <summary>
        /// 获取工业热电偶各种条件下的校准项(依照GB3772国标)
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetCheapMetalTCCalibrationItemsGB()
        {
            var result = new ObservableCollection<CalibrationItem>();

            CalibrationItem item;

            // Each condition gets five items: appearance, reading error, room temperature
            // insulation, high temperature insulation and stability. Reading error comes second
            // here, while the other lists put it last, so code that reads items by position cannot
            // assume one layout.
            var scs = ServiceConditionType.GetServiceConditionType();
            foreach (var sc in scs)
            {
                //外观检查
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                result.Add(item);

                //示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // Reading error remains the only item whose Status holds JoinCalibration alone.
                result.Add(item);
                
                //绝缘电阻（常温）
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻(常温)",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE_NORMALTEMPERATURE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // The room temperature insulation item keeps the INSULATION_RESISTANCE code used
                // by the other lists but has its own Name and ResxName. A lookup by Code therefore
                // finds it as the plain insulation item.
                result.Add(item);

                //绝缘电阻（高温）
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE_HIGH,
                    Name = "绝缘电阻(高温)",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE_HIGHTEMPERATURE",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // High temperature insulation has its own code, INSULATION_RESISTANCE_HIGH, so
                // within one condition it stays separate from the room temperature item when items
                // are matched by Code.
                result.Add(item);

                //稳定性
                item = new CalibrationItem()
                {
                    Code = STABILITY_CHECK,
                    Name = "稳定性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STABILIZATION",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration },
                    ServiceCondition = sc
                };
                // Stability is optional like the insulation and appearance items. With three
                // conditions the whole list would hold fifteen entries.
                result.Add(item);
            }

            // Every item starts as JoinCalibration, stability and both insulation items included.
            // Reading error is the only one that cannot be changed from it.
            result.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            // The caller receives a new list in which every item is selected as JoinCalibration.
            return result;
        }
    }
}
