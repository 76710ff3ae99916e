/*
 * Builds the default calibration test lists for three instrument kinds, each returned as a flat
 * observable collection that holds every test item once per service condition. Each method loops
 * over ServiceConditionType.GetServiceConditionType() and creates a fresh CalibrationItem per test
 * per condition. Each item carries its code, display text keys, the choices it offers in Status,
 * and its condition. After the loop, every item's SelectedStatus is set to JoinCalibration, then
 * chosen code and condition pairs are overridden to NeverCalibration. The overrides must run after
 * the blanket default, or the default would wipe them out.
 */
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using System.Collections.ObjectModel;

namespace Cal2.DataAccess.Config
{
    public partial class CalibrationItemHelper
    {
        /// <summary>
        /// Yields 11 items per service condition, so three conditions give 33 entries; one code
        /// appears once for each condition and is told apart only by ServiceCondition. An empty
        /// condition list gives an empty collection, since every later step only works on items
        /// already added.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetProMeasurementRecorderCalibrationItems()
        {
            // A new collection is built on each call, so callers can change items or selections
            // without affecting the next call's result.
            ObservableCollection<CalibrationItem> c_calibrationItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calibrationItem;
            // Items are added in loop order, grouped by condition and then by test within each
            // condition; callers that show the list unsorted will see that order.
            foreach (ServiceConditionType serviceConditionType in ServiceConditionType.GetServiceConditionType())
            {


                // Each item gets its own Status collection, so adding or removing a choice on one
                // item leaves the same test under another condition unchanged.
                calibrationItem = new CalibrationItem() { Code = APPEARANCE_CHECK, Name = "外观检查", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE", ResourceName = "appbar_box", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                // The code here is a string literal, not a constant, so the filter that later
                // matches "StepResponse" must use exactly the same spelling or the override
                // silently misses.
                calibrationItem = new CalibrationItem() { Code = "StepResponse", Name = "阶跃响应", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETRESPONSE", ResourceName = "appbar_medical_pulse", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                calibrationItem = new CalibrationItem() { Code = "RecordingQuality", Name = "记录质量", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_RECORDINGQUALITY", ResourceName = "appbar_page_copy", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                calibrationItem = new CalibrationItem() { Code = INSULATION_RESISTANCE, Name = "绝缘电阻", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE", ResourceName = "appbar_code_xml", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                calibrationItem = new CalibrationItem() { Code = INSULATION_STRENGTH, Name = "绝缘强度", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH", ResourceName = "appbar_crop", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                // This item offers only NeverCalibration and JoinCalibration, so AlwaysPass is not
                // a choice for it; the same two-choice list is used for DIFFERENTIAL_GAP and
                // REPEATABILITY_ERROR below.
                calibrationItem = new CalibrationItem() { Code = SET_POINT_DEVIATION, Name = "设定点偏差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR", ResourceName = "appbar_gauge_0", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                calibrationItem = new CalibrationItem() { Code = DIFFERENTIAL_GAP, Name = "切换差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP", ResourceName = "appbar_gauge_0", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                calibrationItem = new CalibrationItem() { Code = REPEATABILITY_ERROR, Name = "重复性", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY", ResourceName = "appbar_transform_flip_horizontal", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                calibrationItem = new CalibrationItem() { Code = HYSTERESIS_ERROR, Name = "回程误差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR", ResourceName = "appbar_reset", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                // READINGERROR_CHECK and the RecordError item below offer JoinCalibration as their
                // only choice, and no later override names them, so they stay JoinCalibration
                // under every condition.
                calibrationItem = new CalibrationItem() { Code = READINGERROR_CHECK, Name = "示值误差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR", ResourceName = "appbar_scale", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
                calibrationItem = new CalibrationItem() { Code = "RecordError", Name = "记录误差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_RECORDINGERROR", ResourceName = "appbar_scale", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
            }
            // All is used here only to run a side effect on every element: the lambda always
            // returns true, so All never stops early and visits the whole collection. If the
            // lambda returned false, only the first item would be updated.
            c_calibrationItems.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
            // Where is lazy, and the trailing All forces it to run. Under InServiceCalibration,
            // six tests default to NeverCalibration, leaving five of the eleven as
            // JoinCalibration. The filter compares codes as strings, so it mixes constants with
            // the literal "StepResponse" and "RecordingQuality" values used when the items were
            // built.
            c_calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == INSULATION_STRENGTH || t.Code == INSULATION_RESISTANCE || t.Code == "StepResponse" || t.Code == REPEATABILITY_ERROR || t.Code == HYSTERESIS_ERROR || t.Code == "RecordingQuality")).All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            // Under FollowUpCalibration, only three tests switch to NeverCalibration, so eight of
            // eleven stay JoinCalibration. Any other condition from GetServiceConditionType keeps
            // all eleven as JoinCalibration.
            c_calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && (t.Code == INSULATION_STRENGTH || t.Code == REPEATABILITY_ERROR || t.Code == "RecordingQuality")).All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            return c_calibrationItems;
        }

        /// <summary>
        /// Builds three items per condition: reading error, hysteresis and insulation resistance.
        /// The same default-then-override pattern is used, with hysteresis as the only item whose
        /// default changes.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetProTemperatureDisplayCalibrationItems()
        {
            ObservableCollection<CalibrationItem> c_calibrationItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calibrationItem;
            // Conditions come from the same shared source as the other two methods, so all three
            // lists cover the same set of service conditions.
            foreach (ServiceConditionType serviceConditionType in ServiceConditionType.GetServiceConditionType())
            {
                // This item offers JoinCalibration as its only choice and no override touches it,
                // so it is always selected.
                calibrationItem = new CalibrationItem() { Code = READINGERROR_CHECK, Name = "示值误差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR", ResourceName = "appbar_scale", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                calibrationItem = new CalibrationItem() { Code = HYSTERESIS_ERROR, Name = "回程误差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR", ResourceName = "appbar_reset", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                calibrationItem = new CalibrationItem() { Code = INSULATION_RESISTANCE, Name = "绝缘电阻", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE", ResourceName = "appbar_code_xml", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
            }
            c_calibrationItems.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
            // The three lines for FirstCalibration, InServiceCalibration and FollowUpCalibration
            // each reset the hysteresis item for one condition to NeverCalibration. Hysteresis
            // stays JoinCalibration only under a condition not named in any of the three, while
            // the reading error and insulation resistance items stay JoinCalibration everywhere.
            c_calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration && t.Code == HYSTERESIS_ERROR).All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            c_calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && t.Code == HYSTERESIS_ERROR).All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            c_calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && t.Code == HYSTERESIS_ERROR).All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            return c_calibrationItems;
        }


        /// <summary>
        /// Yields 10 items per condition, adding a tilt test and switch repeatability to the shared
        /// tests. Only one override follows the blanket default, so this list keeps more items
        /// joined than the recorder list.
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetProMovingCoilIndicatorCalibrationItems()
        {
            ObservableCollection<CalibrationItem> c_calibrationItems = new ObservableCollection<CalibrationItem>();
            CalibrationItem calibrationItem;
            // The per-condition loop matches the other methods, so a test with a given code can be
            // found for any condition by filtering on both Code and ServiceCondition.
            foreach (ServiceConditionType serviceConditionType in ServiceConditionType.GetServiceConditionType())
            {
                calibrationItem = new CalibrationItem() { Code = APPEARANCE_CHECK, Name = "外观检查", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE", ResourceName = "appbar_box", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                calibrationItem = new CalibrationItem() { Code = READINGERROR_CHECK, Name = "示值误差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR", ResourceName = "appbar_scale", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                calibrationItem = new CalibrationItem() { Code = HYSTERESIS_ERROR, Name = "回程误差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_HYSTERESISERROR", ResourceName = "appbar_reset", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                calibrationItem = new CalibrationItem() { Code = REPEATABILITY_ERROR, Name = "重复性", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_REPEATABILITY", ResourceName = "appbar_transform_flip_horizontal", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                // "TiltError" is built from a string literal rather than a constant, so any code
                // that looks it up must match that exact text.
                calibrationItem = new CalibrationItem() { Code = "TiltError", Name = "倾斜误差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_TILTERROR", ResourceName = "appbar_scale", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                calibrationItem = new CalibrationItem() { Code = INSULATION_RESISTANCE, Name = "绝缘电阻", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE", ResourceName = "appbar_code_xml", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration}, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                calibrationItem = new CalibrationItem() { Code = INSULATION_STRENGTH, Name = "绝缘强度", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH", ResourceName = "appbar_crop", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.AlwaysPass, CalibrationItemConfig.JoinCalibration}, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                // SET_POINT_DEVIATION, DIFFERENTIAL_GAP and SWITCH_REPEATABILITY_ERROR each offer
                // only NeverCalibration or JoinCalibration, so none of them can be set to
                // AlwaysPass.
                calibrationItem = new CalibrationItem() { Code = SET_POINT_DEVIATION, Name = "设定点偏差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SETPOINTERROR", ResourceName = "appbar_gauge_0", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                calibrationItem = new CalibrationItem() { Code = DIFFERENTIAL_GAP, Name = "切换差", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP", ResourceName = "appbar_gauge_0", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);

                calibrationItem = new CalibrationItem() { Code = SWITCH_REPEATABILITY_ERROR, Name = "切换重复性", ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SWITCHREPEATABILITY", ResourceName = "appbar_transform_flip_horizontal", Status = new ObservableCollection<CalibrationItemConfig> { CalibrationItemConfig.NeverCalibration, CalibrationItemConfig.JoinCalibration }, ServiceCondition = serviceConditionType };
                c_calibrationItems.Add(calibrationItem);
            }
            // The same forced enumeration as in the other methods: All with an always-true lambda
            // visits every item and sets the default before the override below runs.
            c_calibrationItems.All(p => { p.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
            // Only insulation strength under InServiceCalibration defaults to NeverCalibration.
            // With three conditions, that is one of the thirty items, so the other twenty-nine
            // stay JoinCalibration.
            c_calibrationItems.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && t.Code == INSULATION_STRENGTH).All(p => { p.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
            return c_calibrationItems;
        }
    }
}
