/*
 * Edits the switch set points of a process switch profile. The constructor copies the input signal
 * LRV, URV and unit from a ProcessCalibrationProfile. InitPointProfilePoints reads a
 * Pro_SwitchCalibrationProfile: it either clones the profile's SwitchPoints after filling in a
 * missing control type and switch state, or generates three points at 10, 50 and 90 percent of the
 * input span. Insert and add duplicate a point and renumber the list. Clear asks for confirmation
 * first.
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
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles.Process;

namespace Cal2.DomainModel.Calibration.CalibrationPointProfile
{
    public class Pro_SwitchCalibrationPointProfileViewModel : CalibrationPointProfileBaseViewModel
    {
        /// <summary>
        /// Starts as a Pro_CalibrationPointProfileBase; AddPoint casts PointProfile to that type to
        /// read the unit.
        /// </summary>
        private CalibrationPointProfileBase _PointProfile = new Pro_CalibrationPointProfileBase();
        /// <summary>
        /// Replacing the profile recomputes the points through GetPoints.
        /// </summary>
        public override CalibrationPointProfileBase PointProfile { get { return _PointProfile; } set { SetPropertyValue(ref _PointProfile, value, () => PointProfile);
            GetPoints();
        } }

        public Pro_SwitchCalibrationPointProfileViewModel(CalibrationProfileBase profile)
            : base(profile)
        {
            Pro_CalibrationPointProfileBase point = PointProfile as Pro_CalibrationPointProfileBase;
            ProcessCalibrationProfile switchProfile = profile as ProcessCalibrationProfile;
            // The values are copied only when the profile is a ProcessCalibrationProfile.
            if (point != null && switchProfile != null)
            {
                point.InputSignalLRV = switchProfile.InputSignalLRV;
                point.InputSignalURV = switchProfile.InputSignalURV;
                point.InputSignalUnit = switchProfile.InputSignalUnit;
            }   
                
        }

       
        /// <summary>
        /// 初始化点序列
        /// </summary>
        /// <param name="profile"></param>
        public override void InitPointProfilePoints(CalibrationProfileBase profile)
        {
            Pro_SwitchCalibrationProfile switchProfile = profile as Pro_SwitchCalibrationProfile;
            if (switchProfile == null)
                return;
            // The profile's switch points are reused when present; an empty or missing list leads
            // to generated defaults.
            if (switchProfile.SwitchPoints != null && switchProfile.SwitchPoints.Count > 0)
            {
                foreach (var item in switchProfile.SwitchPoints)
                {
                    // Defaults are filled only for ProNew_SwitchCalibrationPointInfo items. They
                    // are written into the profile's own points before those points are cloned.
                    ProNew_SwitchCalibrationPointInfo sp = item as ProNew_SwitchCalibrationPointInfo;

                    // An unset or Unknow control type becomes High.
                    if (sp != null && (sp.Type == null || sp.Type == PressureSwitchSetPointControlType.Unknow))
                    {
                        sp.Type = PressureSwitchSetPointControlType.High;
                    }

                    // An empty switch state string counts as unset, so the state defaults to
                    // AlwaysClose.
                    if (sp != null && string.IsNullOrEmpty(sp.SwitchState.SwitchSettingStateStr))
                    {
                        sp.SwitchState = SwitchSettingState.AlwaysClose;
                    }

                    // A clone is added rather than the profile's own item.
                    PointProfile.Points.Add(item.Clone() as ProNew_SwitchCalibrationPointInfo);
                }
            }
            else
            {
                // Points are placed at LRV + (URV − LRV) × fraction. For example, LRV 4 and URV 20
                // give 5.6, 12 and 18.4.
                PointProfile.Points = new ObservableCollection<CalibrationPointInfo>();

                PointProfile.Points.Add(new ProNew_SwitchCalibrationPointInfo((switchProfile.InputSignalURV -switchProfile.InputSignalLRV) * 0.1 +switchProfile.InputSignalLRV,switchProfile.InputSignalUnit));
                PointProfile.Points.Add(new ProNew_SwitchCalibrationPointInfo((switchProfile.InputSignalURV - switchProfile.InputSignalLRV) * 0.5 + switchProfile.InputSignalLRV, switchProfile.InputSignalUnit));
                PointProfile.Points.Add(new ProNew_SwitchCalibrationPointInfo((switchProfile.InputSignalURV - switchProfile.InputSignalLRV) * 0.9 + switchProfile.InputSignalLRV, switchProfile.InputSignalUnit));
            }
            // Both branches end here, so sequence numbers match list order.
            UpdatePointsSequenceNumber();
        }

        /// <summary>
        /// 清空
        /// </summary>
        public override void ClearPoint()
        {
            // Points are removed only when the user answers Yes; No is the default answer.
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
            ProNew_SwitchCalibrationPointInfo selectedPoint = PointProfile.SelectedPoint.Clone() as ProNew_SwitchCalibrationPointInfo;
            // The copy is inserted at the selected point's index, which places it before the
            // original; the copy then becomes the selection.
            PointProfile.Points.Insert(oldindex, selectedPoint);
            PointProfile.SelectedPoint = selectedPoint;
            UpdatePointsSequenceNumber();
        }

        /// <summary>
        /// 添加
        /// </summary>
        public override void AddPoint()
        {
            ProNew_SwitchCalibrationPointInfo newInfo = null;
            // A new point copies the last point, so it inherits that point's values and type.
            if (PointProfile.Points.Count > 0)
            {
                newInfo = PointProfile.Points.LastOrDefault().Clone() as ProNew_SwitchCalibrationPointInfo;
            }
            else
            {
                // With an empty list, the new point starts at 0 in the input signal unit, which
                // requires PointProfile to be a Pro_CalibrationPointProfileBase.
                newInfo = new ProNew_SwitchCalibrationPointInfo(0.0, (PointProfile as Pro_CalibrationPointProfileBase).InputSignalUnit);
                // The bound text is set to match the numeric set point, giving "0".
                newInfo.BindingSetPoint = newInfo.SetPoint.ToString();
            }
            PointProfile.Points.Add(newInfo);
            PointProfile.SelectedPoint = newInfo;
            UpdatePointsSequenceNumber();
        }
    }

}
