/*
 * Serves as the base profile for process calibrations with switch-point checks, adding to
 * ProcessCalibrationProfile a switch-check flag, the switch points, a cycle count and a switch
 * type. Turning the switch check on or off also moves TabSelectedIndex between 1 and 0. When the
 * check is on, ToString appends a localized summary of cycles and switch points to the inherited
 * description.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Text;

namespace Cal2.DomainModel.Calibration.Profiles.ProcessNew
{
    [Serializable]
    public class Pro_SwitchCalibrationProfile : Process.ProcessCalibrationProfile
    {
        /// <summary>
        /// Adds nothing and returns whatever the inherited implementation returns.
        /// </summary>
        public override ObservableCollection<TestItemCalibrationPointSettings> GetSetPointItemList()
        {
            return base.GetSetPointItemList();
        }
        //切点校准开关
        private bool _IsCheckSwitchValue = false;
        public bool IsCheckSwitchValue
        {
            get { return _IsCheckSwitchValue; }
            set
            {
                SetPropertyValue(ref _IsCheckSwitchValue, value, () => IsCheckSwitchValue);
                // Runs after SetPropertyValue on every assignment, so setting the flag always
                // forces the tab index, even when the flag value does not change.
                if (value) TabSelectedIndex = 1;
                else TabSelectedIndex = 0;
                

            }
        }
        private int _TabSelectedIndex = 0;
        public int TabSelectedIndex
        {
            get { return _TabSelectedIndex; }
            set { SetPropertyValue(ref _TabSelectedIndex, value, () => TabSelectedIndex); }
        }
        //切点点位
        private ObservableCollection<CalibrationPointInfo> _SwitchPoints = new ObservableCollection<CalibrationPointInfo>();
        public ObservableCollection<CalibrationPointInfo> SwitchPoints
        {
            get { return _SwitchPoints; }
            set { SetPropertyValue(ref _SwitchPoints, value, () => SwitchPoints); }
        }
        private int _SwitchCycle = 1;
        public int SwitchCycle
        {
            get { return _SwitchCycle; }
            set { SetPropertyValue(ref _SwitchCycle, value, () => SwitchCycle);  }
        }

        private MetrologyBase.Pro_SwitchCalType _SwitchCalType = MetrologyBase.Pro_SwitchCalType.E;

        public MetrologyBase.Pro_SwitchCalType SwitchCalType
        {
            get { return _SwitchCalType; }
            set { SetPropertyValue(ref _SwitchCalType, value, () => SwitchCalType); }
        }
        /// <summary>
        /// 切点类型是否为T类切点
        /// </summary>
        public bool IsSwitchCalTypeT
        {
            // Computed from SwitchCalType on each read; it has no backing field and no setter.
            get { return SwitchCalType == MetrologyBase.Pro_SwitchCalType.T; }
        }

        /// <summary>
        /// Offers E and T as the choices; the setter replaces the list directly without going
        /// through SetPropertyValue.
        /// </summary>
        private List<MetrologyBase.Pro_SwitchCalType> _SwitchCalTypeList = new List<MetrologyBase.Pro_SwitchCalType> { MetrologyBase.Pro_SwitchCalType.E, MetrologyBase.Pro_SwitchCalType.T };

        public List<MetrologyBase.Pro_SwitchCalType> SwitchCalTypeList
        {
            get { return _SwitchCalTypeList; }
            set { _SwitchCalTypeList = value; }
        }
        public override string ToString()
        {
            string ResultName = base.ToString();
            if (IsCheckSwitchValue)
            {
                string SwitchPointsStr = string.Empty;

                // Joins the BindingSetPoint values with ", ": points holding 10 and 20 give "10,
                // 20", and an empty SwitchPoints gives an empty string.
                for (int i = 0; i < SwitchPoints.Count; i++)
                {
                    if (i == 0)
                        SwitchPointsStr = SwitchPoints[i].BindingSetPoint.ToString();
                    else
                        SwitchPointsStr = SwitchPointsStr + ", " + SwitchPoints[i].BindingSetPoint.ToString();
                }
                ResultName += "\r\n";
                ResultName += LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_CONTACTACTION") + ":";
                // After the localized contact-action label and its colon, produces text shaped
                // like "<cycles label>:1;   <setpoints label>:10, 20".
                ResultName += string.Format("{0}:{1};   {2}:{3}", LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), SwitchCycle, LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), SwitchPointsStr);
            }
            return ResultName;
        }

    }
}
