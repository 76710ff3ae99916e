/*
 * Configures a temperature-switch calibration that keeps a measurement range (lower limit, upper
 * limit, unit) next to the inherited switch settings. It also holds flags for manual,
 * single-process, custom change-rate and controller auto-calibration modes. Changing any part of
 * the range rebuilds a range string. AutoDivideSetPoints turns the range and SetPointNumber into
 * evenly spaced setpoints, then sequences and rounds them and copies them into TestProgramPoints
 * and Points. The two controller auto-calibration flags together decide
 * IsCalibrationModeConfigEnabled, and ToString reports only the switch settings, turning the
 * switch check on as it does so.
 */
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Text;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.Profiles.ProcessNew
{
    [Serializable]
    public class Pro_TemperatureSwitchCalibrationProfile : Pro_SwitchCalibrationProfile, ITC_Compensate, IPro_Range
    {
        public Pro_TemperatureSwitchCalibrationProfile()
        {
            // Turns on the inherited IsShowConverselyCal flag for new instances.
            IsShowConverselyCal = true;
        }
        private bool _IsOneProcess;
        public bool IsOneProcess
        {
            get { return _IsOneProcess; }
            set { SetPropertyValue(ref _IsOneProcess, value, "IsOneProcess"); }
        }

        private bool _IsCustomChangeRateRange;
        public bool IsCustomChangeRateRange
        {
            get { return _IsCustomChangeRateRange; }
            set { SetPropertyValue(ref _IsCustomChangeRateRange, value, "IsCustomChangeRateRange"); }
        }

        private bool _IsManual;
        public bool IsManual
        {
            get { return _IsManual; }
            set
            {
                SetPropertyValue(ref _IsManual, value, "IsManual");
            }
        }
        /// <summary>
        /// 强制仪表校准，是否使用控制器自动切点校准(切点校准的单温箱有效)
        /// </summary>
        private bool _IsControllerAutoCalibration;
        public bool IsControllerAutoCalibration
        {
            get { return _IsControllerAutoCalibration; }
            set
            {
                SetPropertyValue(ref _IsControllerAutoCalibration, value, "IsControllerAutoCalibration");
                // Writes false with an extra true argument, but readers never see this stored
                // value, because the IsCalibrationModeConfigEnabled getter rebuilds the field from
                // both controller flags on each read.
                SetPropertyValue(ref _IsCalibrationModeConfigEnabled, false, "IsCalibrationModeConfigEnabled", true);
            }
        }

        /// <summary>
        /// 是否能控制器自动校准
        /// </summary>
        private bool _CanControllerAutoCalibration;

        public bool CanControllerAutoCalibration
        {
            get { return _CanControllerAutoCalibration; }
            set
            {
                SetPropertyValue(ref _CanControllerAutoCalibration, value, "CanControllerAutoCalibration");
                // Same pattern as IsControllerAutoCalibration: the false written here is replaced
                // on the next read of IsCalibrationModeConfigEnabled.
                SetPropertyValue(ref _IsCalibrationModeConfigEnabled, false, "IsCalibrationModeConfigEnabled", true);
            }
        }

        /// <summary>
        /// 强制仪表校准配置配置是否可用，即用户是否选择了使用切点校准
        /// </summary>
        private bool _IsCalibrationModeConfigEnabled;
        public bool IsCalibrationModeConfigEnabled
        {
            get
            {
                // Enabled unless both flags are true. Can true with Is true gives false, while
                // either one false gives true. The getter also overwrites the backing field with
                // the result.
                _IsCalibrationModeConfigEnabled = !CanControllerAutoCalibration || !IsControllerAutoCalibration;
                return _IsCalibrationModeConfigEnabled;
            }
        }

        private double _ControllerAutoCalibrationSwitchToleranceDivide = 5;

        /// <summary>
        /// 控制器自动切点校准时，容差=仪表容差/该分压值(默认5)
        /// </summary>
        public double ControllerAutoCalibrationSwitchToleranceDivide
        {
            get { return _ControllerAutoCalibrationSwitchToleranceDivide; }
            set { SetPropertyValue(ref _ControllerAutoCalibrationSwitchToleranceDivide, value, "ControllerAutoCalibrationSwitchToleranceDivide"); }
        }

        /// <summary>
        /// 自动等分设定点
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints()
        {
            if (string.IsNullOrEmpty(ProRange))
                return new ObservableCollection<CalibrationPointInfo>();
            ObservableCollection<CalibrationPointInfo> CalibrationPointCollection = new ObservableCollection<CalibrationPointInfo>();
            // Splits the range into SetPointNumber + 1 equal gaps and keeps only the inner points.
            // With lower 0, upper 100 and four points, the step is 20 and the setpoints are 20,
            // 40, 60, 80, each rounded to four decimals by RoundDouble45. With SetPointNumber 0
            // the loop adds nothing.
            double stepinterval = (ProRangeUp - ProRangeDown) / (SetPointNumber + 1);
            for (int i = 1; i <= SetPointNumber; i++)
            {

                CalibrationPointCollection.Add(new Pro_SwitchCalibrationPointInfo()
                {
                    SetPoint =DecimalDigitsRound.RoundDouble45( ProRangeDown + stepinterval * i,4),
                    SequenceNumber = i,
                    Unit = ProRangeUnit
                });
            }
            // Runs only after every point exists, since both calls work on the whole collection.
            SequencingService.SetCollectionSequence(CalibrationPointCollection);
            RoundSetPoint(CalibrationPointCollection);
            // Replaces TestProgramPoints and Points with new collections holding the same point
            // objects as the returned collection, so a change to one point shows in all three; an
            // empty result leaves both of them empty.
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            Points = new ObservableCollection<CalibrationPointInfo>();
            // The loop variable casts each element to Pro_SwitchCalibrationPointInfo, which holds
            // here because every element was created as that type.
            foreach (Pro_SwitchCalibrationPointInfo Point in CalibrationPointCollection)
            {
                TestProgramPoints.Add(Point);
                Points.Add(Point);
            }
            return CalibrationPointCollection;

        }
        /// <summary>
        /// 自动等分设定点(集成校准用)
        /// </summary>
        public override ObservableCollection<CalibrationPointInfo> AutoDivideSetPoints(UUTConfiguration config)
        {
            if (string.IsNullOrEmpty(ProRange))
                return new ObservableCollection<CalibrationPointInfo>();
            // Builds the same points and updates TestProgramPoints and Points exactly as the
            // parameterless overload does.
            ObservableCollection<CalibrationPointInfo> CalibrationPointCollection = new ObservableCollection<CalibrationPointInfo>();
            double stepinterval = (ProRangeUp - ProRangeDown) / (SetPointNumber + 1);
            for (int i = 1; i <= SetPointNumber; i++)
            {

                CalibrationPointCollection.Add(new Pro_SwitchCalibrationPointInfo()
                {
                    SetPoint = DecimalDigitsRound.RoundDouble45(ProRangeDown + stepinterval * i, 4),
                    SequenceNumber = i,
                    Unit = ProRangeUnit
                });
            }
            SequencingService.SetCollectionSequence(CalibrationPointCollection);
            RoundSetPoint(CalibrationPointCollection);
            TestProgramPoints = new ObservableCollection<CalibrationPointInfo>();
            Points = new ObservableCollection<CalibrationPointInfo>();
            foreach (Pro_SwitchCalibrationPointInfo Point in CalibrationPointCollection)
            {
                TestProgramPoints.Add(Point);
                Points.Add(Point);
            }
            return CalibrationPointCollection;

        }
        public override string ToString()
        {
            // Forces IsCheckSwitchValue on before building the text, and through the inherited
            // setter this also sets TabSelectedIndex to 1, so calling ToString changes the
            // profile's state.
            IsCheckSwitchValue = true;
            // Starts empty instead of from base.ToString(), so the result holds only the switch
            // summary and begins with a line break.
            string ResultName = string.Empty;

            if (IsCheckSwitchValue)
            {
                string SwitchPointsStr = string.Empty;

                for (int i = 0; i < SwitchPoints.Count; i++)
                {
                    if (i == 0)
                        SwitchPointsStr = SwitchPoints[i].BindingSetPoint.ToString();
                    else
                        SwitchPointsStr = SwitchPointsStr + ", " + SwitchPoints[i].BindingSetPoint.ToString();
                }
                ResultName += "\r\n";
                ResultName += LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TESTITEMTYPE_CONTACTACTION") + ":";
                ResultName += string.Format("{0}:{1};   {2}:{3}", LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), SwitchCycle, LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTS"), SwitchPointsStr);
            }
            return ResultName;
        }
        #region Pro_Range
        private double _ProRangeUp;
        /// <summary>
        /// 测量范围上限值
        /// </summary>
        public double ProRangeUp
        {
            get { return _ProRangeUp; }
            set
            {
                SetPropertyValue(ref _ProRangeUp, value, "ProRangeUp");
                // Rebuilds the stored range text after each change: lower 0, upper 100 and unit
                // bar give "(0～100)bar".
                SetPropertyValue(ref _ProRange, "(" + ProRangeDown.ToString() + "～" + ProRangeUp.ToString() + ")" + ProRangeUnit, "ProRange");
            }
        }
        private double _ProRangeDown;
        /// <summary>
        /// 测量范围下限值
        /// </summary>
        public double ProRangeDown
        {
            get { return _ProRangeDown; }
            set
            {
                SetPropertyValue(ref _ProRangeDown, value, "ProRangeDown");
                SetPropertyValue(ref _ProRange, "(" + ProRangeDown.ToString() + "～" + ProRangeUp.ToString() + ")" + ProRangeUnit, "ProRange");
            }
        }
        private string _ProRangeUnit;
        /// <summary>
        /// 测量范围单位
        /// </summary>
        public string ProRangeUnit
        {
            get { return _ProRangeUnit; }
            set { SetPropertyValue(ref _ProRangeUnit, value, "ProRangeUnit");
            // Same rebuild for a unit change; a null unit adds nothing, giving "(0～100)".
            SetPropertyValue(ref _ProRange, "(" + ProRangeDown.ToString() + "～" + ProRangeUp.ToString() + ")" + ProRangeUnit, "ProRange");
            }
        }
        private string _ProRange;

        public string ProRange
        {
            // Computed on each read from the three range properties rather than read from
            // _ProRange, so it always matches their current values.
            get { return "(" + ProRangeDown.ToString() + "～" + ProRangeUp.ToString() + ")" + ProRangeUnit; }
        }
        #endregion

    }
}
