/*
 * Edits the switch set points of a limit switches and alarms profile. The constructor copies
 * ProRangeDown, ProRangeUp and ProRangeUnit into the point profile's input signal fields, and
 * GetRange builds a pressure range from the same three values. InitPointProfilePoints either
 * copies the profile's existing points after filling in missing defaults, or generates three
 * points across the span. Insert and add duplicate a point and renumber the list. Clear asks for
 * confirmation first.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile
{
    public class Pro_LimitSwitchesAlarmsSwitchCalibrationPointProfileViewModel : CalibrationPointProfileBaseViewModel
    {
        /// <summary>
        /// Starts as a Pro_CalibrationPointProfileBase so that the constructor's cast succeeds.
        /// </summary>
        private CalibrationPointProfileBase _PointProfile = new Pro_CalibrationPointProfileBase();
        /// <summary>
        /// Replacing the profile recomputes the points through GetPoints.
        /// </summary>
        public override CalibrationPointProfileBase PointProfile { get { return _PointProfile; } set { SetPropertyValue(ref _PointProfile, value, () => PointProfile);
            GetPoints();
        } }
        public Pro_LimitSwitchesAlarmsSwitchCalibrationPointProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        {
            Pro_CalibrationPointProfileBase point = PointProfile as Pro_CalibrationPointProfileBase;
            LOOPLimitSwitchesAlarmsCalibrationProfile limitProfile = profile as LOOPLimitSwitchesAlarmsCalibrationProfile;
            // The values are copied only when the profile is a
            // LOOPLimitSwitchesAlarmsCalibrationProfile.
            if (point != null && limitProfile != null)
            {
                point.InputSignalLRV = limitProfile.ProRangeDown;
                point.InputSignalURV = limitProfile.ProRangeUp;
                point.InputSignalUnit = limitProfile.ProRangeUnit;
            }
        }

        /// <summary>
        /// 获取Range
        /// </summary>
        public override void GetRange(CalibrationProfileBase profile)
        {
                LOOPLimitSwitchesAlarmsCalibrationProfile limitfile = profile as LOOPLimitSwitchesAlarmsCalibrationProfile;
                // For any other profile type, Range is left unchanged.
                if (limitfile != null)
                {
                    PointProfile.Range = new PressureRange(limitfile.ProRangeDown, limitfile.ProRangeUp, limitfile.ProRangeUnit);
                }
        }

        /// <summary>
        /// 初始化点序列
        /// </summary>
        public override void InitPointProfilePoints(CalibrationProfileBase profile)
        {
            LOOPLimitSwitchesAlarmsCalibrationProfile limitProfile = profile as LOOPLimitSwitchesAlarmsCalibrationProfile;
            if (limitProfile == null)
                return;
            // Existing points are reused; only a missing or empty list leads to generated
            // defaults.
            if (limitProfile.Points != null && limitProfile.Points.Count > 0)
            {
                foreach (var item in limitProfile.Points)
                {
                    // Defaults are filled only for Pro_SwitchCalibrationPointInfo items. They are
                    // written into the profile's own point objects before those objects are
                    // cloned.
                    Pro_SwitchCalibrationPointInfo sp = item as Pro_SwitchCalibrationPointInfo;
                    // An unset or Unknow control type becomes High.
                    if (sp != null && (sp.Type == null || sp.Type == PressureSwitchSetPointControlType.Unknow))
                        sp.Type = PressureSwitchSetPointControlType.High;

                    // A NaN bound becomes five resolution steps from the set point. For example,
                    // SetPoint 10 with Resolution 0.1 gives a lower bound of 9.5 and an upper
                    // bound of 10.5.
                    if (sp != null && double.IsNaN(sp.SwitchIntervalLower))
                        sp.SwitchIntervalLower = sp.SetPoint - sp.Resolution * 5;
                    if (sp != null && double.IsNaN(sp.SwitchIntervalUpper))
                        sp.SwitchIntervalUpper = sp.SetPoint + sp.Resolution * 5;

                    // A clone is added rather than the profile's own item.
                    PointProfile.Points.Add(item.Clone() as Pro_SwitchCalibrationPointInfo);
                }
            }
            else
            {
                // The collection is replaced instead of cleared before the generated points are
                // added.
                PointProfile.Points = new ObservableCollection<CalibrationPointInfo>();

                 // Abs keeps the span positive. For example, with Down 0 and Up 200 the span is
                 // 200, giving set points 20, 100 and 180.
                 double num = Math.Abs(limitProfile.ProRangeUp - limitProfile.ProRangeDown);
                PointProfile.Points.Add(new Pro_SwitchCalibrationPointInfo(num * 0.1 + limitProfile.ProRangeDown, limitProfile.ProRangeUnit));
                PointProfile.Points.Add(new Pro_SwitchCalibrationPointInfo(num * 0.5 + limitProfile.ProRangeDown, limitProfile.ProRangeUnit));
                PointProfile.Points.Add(new Pro_SwitchCalibrationPointInfo(num * 0.9 + limitProfile.ProRangeDown, limitProfile.ProRangeUnit));
            }
            // Both branches end here, so sequence numbers match list order.
            UpdatePointsSequenceNumber();
        }

        /// <summary>
        /// 清空
        /// </summary>
        public override void ClearPoint()
        {
            // Points are removed only when the user answers Yes. No is the default answer, so
            // dismissing the dialog keeps the points.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_DELETEALLMESSAGE"), MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                PointProfile.Points.Clear();
            }
        }

        /// <summary>
        /// 插入
        /// </summary>
        public override void InsertPoint()
        {
            // When nothing is selected, or the selection is not in the list, the method does
            // nothing.
            int oldindex = PointProfile.Points.IndexOf(PointProfile.SelectedPoint);
            if (oldindex == -1)
                return;
            Pro_SwitchCalibrationPointInfo selectedPoint = PointProfile.SelectedPoint.Clone() as Pro_SwitchCalibrationPointInfo;
            // The copy goes in at the selected point's index, which places it before the original;
            // the copy then becomes the selection.
            PointProfile.Points.Insert(oldindex, selectedPoint);
            PointProfile.SelectedPoint = selectedPoint;
            UpdatePointsSequenceNumber();
        }

        /// <summary>
        /// 添加
        /// </summary>
        public override void AddPoint()
        {
            Pro_SwitchCalibrationPointInfo newInfo = null;
            // A new point copies the last point, so it inherits that point's values and type.
            if (PointProfile.Points.Count > 0)
            {
                newInfo = PointProfile.Points.LastOrDefault().Clone() as Pro_SwitchCalibrationPointInfo;
            }
            else
            {
                // With an empty list, the new point starts at 0 in the unit of PointProfile.Range,
                // so Range must already be set, for example by GetRange.
                newInfo = new Pro_SwitchCalibrationPointInfo(0.0, PointProfile.Range.Unit.Name);
                // The bound text is set to match the numeric set point, giving "0".
                newInfo.BindingSetPoint = newInfo.SetPoint.ToString();
            }
            PointProfile.Points.Add(newInfo);
            PointProfile.SelectedPoint = newInfo;
            UpdatePointsSequenceNumber();
        }
    }
}
