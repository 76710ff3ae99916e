/*
 * Builds, for each service condition type that ServiceConditionType.GetServiceConditionType
 * returns, a new ObservableCollection of calibration items. Each item carries a code, a display
 * name, resource keys, the statuses a user may pick and a preselected status. Both methods work
 * the same way: they create the items type by type, then preselect JoinCalibration for all of
 * them. The second method then overrides that choice for one item per type. Nothing is cached or
 * shared between calls.
 */
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.Device.Base;

namespace Cal2.DataAccess.Config
{
    public partial class CalibrationItemHelper
    {
        /// <summary>
        /// These codes are shared by both instrument lists, so items can be matched by Code
        /// whichever list they come from.
        /// </summary>
        /// <summary>
        /// Returns two items (appearance, reading error) per service condition type, so the count
        /// is twice the number of types. Each item is created new on every call, so callers may
        /// change them freely.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetHumiditySensorCalibrationItems()
        {
            // Items are added in type order, appearance then reading error for each type. With
            // types A and B, the list reads A-appearance, A-reading, B-appearance, B-reading.
            var allItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;
            foreach (var type in ServiceConditionType.GetServiceConditionType())
            {
                // Appearance can be skipped, marked as always passing or measured. Each item gets
                // its own new list of choices, so editing one item's choices leaves the others
                // untouched.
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
                    ServiceCondition = type
                };
                allItems.Add(item);
                // Reading error offers JoinCalibration as its only choice, so it is measured under
                // every service condition type.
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
                    ServiceCondition = type
                };
                allItems.Add(item);
            }
            // All is used only for its side effect. The lambda returns true for every element, so
            // it never stops early and sets SelectedStatus on each item. JoinCalibration is in
            // every item's Status list, so the preselection is always one of the allowed choices.
            allItems.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            return allItems;
        }

        /// <summary>
        /// 获取露点仪的检定项目列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> GetDewPointHygrometerCalibrationItems()
        {
            // Yields five items per service condition type, in the order appearance, sensor check,
            // reading error, repeatability and calculation check, so N types give 5N items.
            var allItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;
            foreach (var type in ServiceConditionType.GetServiceConditionType())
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
                    ServiceCondition = type
                };
                allItems.Add(item);
                // The sensor check and the calculation check use literal codes instead of named
                // constants. The filters below match "CalculationCheck" by this exact string, so
                // the literal and the filters must change together.
                item = new CalibrationItem
                {
                    Code = "SensorCheck",
                    Name = "露点传感器测量室以及制冷器",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DEWPOINTSENSORCHECK",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>
                         {
                            CalibrationItemConfig.NeverCalibration,
                            CalibrationItemConfig.AlwaysPass,
                             CalibrationItemConfig.JoinCalibration
                         },
                    ServiceCondition = type
                };
                allItems.Add(item);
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
                    ServiceCondition = type
                };
                allItems.Add(item);
                // Repeatability and the calculation check can only be skipped or measured; they
                // have no always-pass choice.
                item = new CalibrationItem
                {
                    Code = REPEATABILITY_ERROR,
                    Name = "重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>
                         {
                             CalibrationItemConfig.NeverCalibration,                             
                             CalibrationItemConfig.JoinCalibration
                         },
                    ServiceCondition = type
                };
                allItems.Add(item);
                item = new CalibrationItem
                {
                    Code = "CalculationCheck",
                    Name = "相对湿度计算功能检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_CALCULATORCHECK",
                    ResourceName = "appbar_calculator",
                    Status = new ObservableCollection<CalibrationItemConfig>
                         {
                             CalibrationItemConfig.NeverCalibration,
                             CalibrationItemConfig.JoinCalibration
                         },
                    ServiceCondition = type
                };
                allItems.Add(item);
            }
            // The defaults must be set before the two overrides below; reversing the order would
            // overwrite the NeverCalibration choices with JoinCalibration.
            allItems.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });
            //使用中检查时，相对湿度计算功能检查项目选项为“不检定”
            allItems.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && t.Code == "CalculationCheck").All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            //后续检定时，相对湿度计算功能检查项目选项为“不检定”
            allItems.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && t.Code == "CalculationCheck").All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });
            // The collection and its items are new on every call, so callers may edit them freely.
            return allItems;
        }
    }
}
