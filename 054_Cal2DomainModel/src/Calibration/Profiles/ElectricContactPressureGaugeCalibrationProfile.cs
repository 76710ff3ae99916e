/*
 * Holds the settings of an electric-contact pressure gauge calibration profile on top of
 * PressureCalibrationProfile: which test items run, how many contact set points there are, the
 * adjust type, resolution, tolerance and controller auto-calibration options.
 * AutoDivideElectricContactSetPoints builds the paired set-point and upper-limit lists from the
 * inherited Range, the set-point count and the adjust type, then rounds them by Resolution. Those
 * three values must therefore be set before it is called. IsElectricSetPointsListEqual compares
 * these lists between two profiles. ToString joins cycles, pressure points, contact points and
 * tapping into one localized line. Every setter stores its value through the inherited
 * SetPropertyValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Xml.Serialization;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq.Expressions;
using Cal2.Util;


namespace Cal2.DomainModel.Calibration.Profiles
{
    /// <summary>
    /// 电接点压力表校准程序配置。
    /// </summary>
    [Serializable]
    public class ElectricContactPressureGaugeCalibrationProfile : PressureCalibrationProfile
    {
        /// <summary>
        /// 是否进行压力示值测试。
        /// </summary>
        private bool _EnablePressureTestItem = true;

        /// <summary>
        /// 是否进行压力示值测试。
        /// </summary>
        public bool EnablePressureTestItem
        {
            get
            {
                return _EnablePressureTestItem;
            }
            set
            {
                // Both test-item flags default to true; ToString reads them to decide which
                // sections appear.
                SetPropertyValue(ref _EnablePressureTestItem, value, () => EnablePressureTestItem);
            }
        }

        /// <summary>
        /// 是否进行电接点示值测试。
        /// </summary>
        private bool _EnableElectricContactPointTestItem = true;

        /// <summary>
        /// 是否进行电接点示值测试。
        /// </summary>
        public bool EnableElectricContactPointTestItem
        {
            get
            {
                return _EnableElectricContactPointTestItem;
            }
            set
            {
                SetPropertyValue(ref _EnableElectricContactPointTestItem, value, () => EnableElectricContactPointTestItem);
            }
        }

        /// <summary>
        /// Both set-point lists start null and stay null until AutoDivideElectricContactSetPoints
        /// or a setter assigns them. ToString null-checks ElectricContactSetPoints, and
        /// IsElectricSetPointsListEqual null-checks both lists.
        /// </summary>
        private ObservableCollection<CalibrationPointInfo> _ElectricContactSetPoints;
        /// <summary>
        /// 电接点设定点。
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> ElectricContactSetPoints
        {
            get
            {
                return _ElectricContactSetPoints;
            }
            set
            {
                SetPropertyValue(ref _ElectricContactSetPoints, value, () => ElectricContactSetPoints);
            }
        }

        /// <summary>
        /// Holds, index for index, the upper limit paired with each entry of
        /// ElectricContactSetPoints. AutoDivideElectricContactSetPoints always fills both lists
        /// with the same count.
        /// </summary>
        private ObservableCollection<CalibrationPointInfo> _ElectricContactUpperLimitSetPoints;
        /// <summary>
        /// 电接点上限设定点。
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> ElectricContactUpperLimitSetPoints
        {
            get
            {
                return _ElectricContactUpperLimitSetPoints;
            }
            set
            {
                SetPropertyValue(ref _ElectricContactUpperLimitSetPoints, value, () => ElectricContactUpperLimitSetPoints);
            }
        }

        /// <summary>
        /// Only ThreeAdjustment is tested for in this class. Any other value, including the default
        /// TwoAdjustment, takes the same path in AutoDivideElectricContactSetPoints and skips the
        /// upper-limit comparison.
        /// </summary>
        private ElectricContactPressureGaugeAdjustType _ElectricContactAdjustType = ElectricContactPressureGaugeAdjustType.TwoAdjustment;
        /// <summary>
        /// 电接点调整类型。
        /// </summary>
        public ElectricContactPressureGaugeAdjustType ElectricContactAdjustType
        {
            get
            {
                return _ElectricContactAdjustType;
            }
            set
            {
                SetPropertyValue(ref _ElectricContactAdjustType, value, () => ElectricContactAdjustType);
            }
        }

        /// <summary>
        /// Defaults to 1 and is not range-checked. In AutoDivideElectricContactSetPoints, 0 yields
        /// three points outside ThreeAdjustment and one point under it, and a negative count yields
        /// one point.
        /// </summary>
        private int _ElectricContactSetPointNumber = 1;
        /// <summary>
        /// 电接点设定点数量。
        /// </summary>
        public int ElectricContactSetPointNumber
        {
            get
            {
                return _ElectricContactSetPointNumber;
            }
            set
            {
                SetPropertyValue(ref _ElectricContactSetPointNumber, value, () => ElectricContactSetPointNumber);
            }
        }

        /// <summary>
        /// 分辨力
        /// </summary>
        private double? _Resolution;

        /// <summary>
        /// 分辨力
        /// </summary>
        public double? Resolution
        {
            get
            {
                // Null when unset; AutoDivideElectricContactSetPoints passes it unchanged to
                // RoundDoubleDataByResolution.
                return _Resolution;
            }
            set
            {
                SetPropertyValue(ref _Resolution, value, () => Resolution);
            }
        }

        /// <summary>
        /// 是否需要弹出提示设定点信息的窗口。
        /// </summary>
        public bool NeedToPromptInfoOfSetPoint
        {
            get
            {
                // Derived from the count alone, e.g. 1 gives false and 2 gives true; it has no
                // backing field or setter.
                return this.ElectricContactSetPointNumber > 1;
            }
        }

        /// <summary>
        /// 公差范围。
        /// </summary>
        private ElectricContactPressureGaugeToleranceInfo _ToleranceInfo = new ElectricContactPressureGaugeToleranceInfo();

        /// <summary>
        /// 公差范围。
        /// </summary>
        public ElectricContactPressureGaugeToleranceInfo ToleranceInfo
        {
            get
            {
                // Starts as a new instance, so it reads non-null unless null is assigned through
                // the setter.
                return _ToleranceInfo;
            }
            set
            {
                SetPropertyValue(ref _ToleranceInfo, value, () => ToleranceInfo);
            }
        }


        /// <summary>
        /// 是否可以开启控制器自动校准功能。
        /// </summary>
        private bool _CanControllerAutoCalibration;

        /// <summary>
        /// 是否可以开启控制器自动校准功能。
        /// </summary>
        public bool CanControllerAutoCalibration
        {
            get
            {
                return _CanControllerAutoCalibration;
            }
            set
            {
                SetPropertyValue(ref _CanControllerAutoCalibration, value, () => CanControllerAutoCalibration);
            }
        }

        /// <summary>
        /// 是否自动校准。
        /// </summary>
        private bool _IsControllerAutoCalibration;

        /// <summary>
        /// 是否自动校准。
        /// </summary>
        public bool IsControllerAutoCalibration
        {
            get
            {
                // Reads true only while both flags are true. A stored true is kept but hidden
                // while CanControllerAutoCalibration is false, and shows again once that flag
                // turns true without this one being set again.
                return _IsControllerAutoCalibration && _CanControllerAutoCalibration;
            }
            set
            {
                SetPropertyValue(ref _IsControllerAutoCalibration, value, () => IsControllerAutoCalibration);
            }
        }

        /// <summary>
        /// 参考标准器开始切换的公差的分数值。
        /// </summary>
        private double _ControllerAutoCalibrationSwitchToleranceDivide = 5;

        /// <summary>
        /// 参考标准器开始切换的公差的分数值。
        /// </summary>
        public double ControllerAutoCalibrationSwitchToleranceDivide
        {
            get
            {
                // Defaults to 5; this class only stores and returns it.
                return _ControllerAutoCalibrationSwitchToleranceDivide;
            }
            set
            {
                SetPropertyValue(ref _ControllerAutoCalibrationSwitchToleranceDivide, value, () => ControllerAutoCalibrationSwitchToleranceDivide);
            }
        }

        /// <summary>
        /// 设置电接点点值。
        /// </summary>
        public void AutoDivideElectricContactSetPoints()
        {
            // Both lists are replaced with new empty collections before any check, so an empty
            // Range leaves them empty rather than null and no earlier points survive.
            ElectricContactSetPoints = new ObservableCollection<CalibrationPointInfo>();
            ElectricContactUpperLimitSetPoints = new ObservableCollection<CalibrationPointInfo>();

            if (Range.IsEmpty())
                return;

            // Takes the pressure value P of each range bound.
            List<double> range = new List<double> { Range.Down.P, Range.Up.P };


            //将压力范围按绝对值排序
            range = range.OrderBy(b => Math.Abs(b - 0)).ToList();
            // Ordering by distance from zero makes startP the bound nearer zero. For a range of
            // -100 to 0, startP is 0 and endP is -100, so amount is negative and points step from
            // 0 toward -100. OrderBy is stable, so for equal magnitudes such as -50 and 50 the
            // Down bound stays first.
            double startP = range[0];
            double endP = range[1];

            //1.根据电接点调整类型，计算电接点设定点。
            if (ElectricContactAdjustType != ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
            {
                // Outside ThreeAdjustment, counts up to four use quarter steps of the span, and
                // larger counts split the span into count + 1 steps.
                if (ElectricContactSetPointNumber <= 4)
                {
                    // Example with startP 0 and endP 100: amount is 25. Count 3 or 0 gives set
                    // points 25, 50, 75 with upper limits 50, 75, 100. Count 2 gives 50, 75 with
                    // 75, 100. Count 1 or a negative count gives 50 with 75.
                    double amount = (endP - startP)/4;
                    switch (ElectricContactSetPointNumber)
                    {
                        // With the same 0 to 100 range, count 4 gives set points 25, 50, 50, 75
                        // and upper limits 50, 75, 75, 100.
                        case 4:
                            // Each value goes through DecimalDigitsRound.RoundDouble45 with the
                            // argument 4 and takes Range.Unit.Name as its unit. The switch cases
                            // set no SequenceNumber, unlike the loops below.
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 1 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });


                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 4 * amount, 4), Unit = Range.Unit.Name });
                            break;
                        case 3:
                        case 0:
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 1 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });

                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 4 * amount, 4), Unit = Range.Unit.Name });
                            break;
                        case 2:
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });

                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 4 * amount, 4), Unit = Range.Unit.Name });
                            break;
                        default:
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });

                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });
                            break;

                    }
                }
                else
                {
                    // Example with startP 0, endP 60 and count 5: amount is 10, set points run 10
                    // to 50, and each upper limit is one step higher, 20 to 60. The last upper
                    // limit therefore lands on endP.
                    double amount = (endP - startP)/(ElectricContactSetPointNumber + 1);
                    for (int i = 1; i <= ElectricContactSetPointNumber; i++)
                    {
                        ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + amount * i, 4), SequenceNumber = i, Unit = Range.Unit.Name });
                        ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + amount * (i + 1), 4), SequenceNumber = i, Unit = Range.Unit.Name });
                    }

                }
                // Runs on both lists after every point has been added, whichever branch filled
                // them.
                ElectricContactSetPoints.SetCollectionSequence();
                ElectricContactUpperLimitSetPoints.SetCollectionSequence();
            }
            else
            {
                // Under ThreeAdjustment, counts below 3 (including 0 and negatives) use quarter
                // steps; from 3 up the span is split into count + 2 steps.
                if (ElectricContactSetPointNumber < 3)
                {
                    // With startP 0 and endP 100, count 2 gives set points 25, 50 with upper
                    // limits 50, 75; any other count below 3 gives 50 with 75.
                    double amount = (endP - startP)/4;
                    switch (ElectricContactSetPointNumber)
                    {
                        case 2:
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 1 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });
                            break;
                        default:
                            ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 2 * amount, 4), Unit = Range.Unit.Name });
                            ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + 3 * amount, 4), Unit = Range.Unit.Name });
                            break;

                    }
                }
                else
                {
                    // With startP 0, endP 100 and count 3, amount is 20: set points 20, 40, 60 and
                    // upper limits 40, 60, 80. The last upper limit stays one step below endP,
                    // unlike the count + 1 split used for other adjust types.
                    double amount = (endP - startP)/(ElectricContactSetPointNumber + 2);
                    for (int i = 1; i <= ElectricContactSetPointNumber; i++)
                    {
                        ElectricContactSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + amount * i, 4), SequenceNumber = i, Unit = Range.Unit.Name });
                        ElectricContactUpperLimitSetPoints.Add(new CalibrationPointInfo { SetPoint = DecimalDigitsRound.RoundDouble45(startP + amount * (i + 1), 4), SequenceNumber = i, Unit = Range.Unit.Name });
                    }

                }
                ElectricContactSetPoints.SetCollectionSequence();
                ElectricContactUpperLimitSetPoints.SetCollectionSequence();
            }

            //根据分辨力修改点值
            RoundDoubleDataByResolution(ElectricContactSetPoints, Resolution, 1);
            // Resolution rounding runs last, after sequencing, on both lists with the same
            // Resolution and the same third argument, so it acts on the final points of whichever
            // branch ran.
            RoundDoubleDataByResolution(ElectricContactUpperLimitSetPoints, Resolution, 1);
        }

        /// <summary>
        /// 判断配置之间的电接点设定点数据是否相等。
        /// </summary>
        /// <param name="profile">电接点压力表校准程序配置。</param>
        /// <returns>配置之间的电接点设定点数据是否相等。</returns>
        public bool IsElectricSetPointsListEqual(ElectricContactPressureGaugeCalibrationProfile profile)
        {
            // A null profile throws here. Differing adjust types make the profiles unequal before
            // any list is examined.
            if (ElectricContactAdjustType != profile.ElectricContactAdjustType)
                return false;

            bool a = true;
            // Because && binds tighter than ||, this is true exactly when one list is null and the
            // other is not; two null lists count as equal.
            if (profile.ElectricContactSetPoints != null && ElectricContactSetPoints == null || (profile.ElectricContactSetPoints == null && ElectricContactSetPoints != null))
                a = false;
            else if (profile.ElectricContactSetPoints == null && ElectricContactSetPoints == null)
                a = true;
            else
            {
                // Lists must match in count and, position by position, in SetPoint (exact double
                // equality) and Unit. SequenceNumber is not compared. The loop continues after a
                // mismatch, which does not change the result.
                if (profile.ElectricContactSetPoints.Count != ElectricContactSetPoints.Count)
                    a = false;
                else
                    for (int i = 0; i < profile.ElectricContactSetPoints.Count; i++)
                    {
                        if (profile.ElectricContactSetPoints[i].SetPoint != ElectricContactSetPoints[i].SetPoint || profile.ElectricContactSetPoints[i].Unit != ElectricContactSetPoints[i].Unit)
                            a = false;
                    }
            }
            // Upper limits are compared only under ThreeAdjustment, where both profiles share that
            // type by now, and only if the set points already matched. For other adjust types,
            // different upper-limit lists still count as equal.
            if (a && ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
            {
                if (profile.ElectricContactUpperLimitSetPoints != null && ElectricContactUpperLimitSetPoints == null || (profile.ElectricContactUpperLimitSetPoints == null && ElectricContactUpperLimitSetPoints != null))
                    a = false;
                else if (profile.ElectricContactUpperLimitSetPoints == null && ElectricContactUpperLimitSetPoints == null)
                    a = true;
                else
                {
                    if (profile.ElectricContactUpperLimitSetPoints.Count != ElectricContactUpperLimitSetPoints.Count)
                        a = false;
                    else
                        for (int i = 0; i < profile.ElectricContactUpperLimitSetPoints.Count; i++)
                        {
                            if (profile.ElectricContactUpperLimitSetPoints[i].SetPoint != ElectricContactUpperLimitSetPoints[i].SetPoint || profile.ElectricContactUpperLimitSetPoints[i].Unit != ElectricContactUpperLimitSetPoints[i].Unit)
                                a = false;
                        }
                }
            }
            return a;
        }

        /// <summary>
        /// 将对象转换为可比较的字符串。
        /// </summary>
        /// <returns>对象的字符串表示形式。</returns>
        public override string ToString()
        {
            // Returns an empty string unless there is at least one pressure point, a non-null
            // DivisionMethod and a nonzero Cycles value.
            if ((Points != null && Points.Count != 0 && this.DivisionMethod != null) && this.Cycles != 0)
            {
                string result1 = string.Empty;
                string str1 = string.Empty;
                // Joins the points' text with ", ", e.g. 0, 50, 100 for three points.
                for (int i = 0; i < this.Points.Count; i++)
                {
                    if (i == 0)
                        str1 = Points[i].ToString();
                    else
                        str1 = str1 + ", " + Points[i];
                }
                // The cycles and pressure set-point section appears only when the pressure test
                // item is enabled; str1 is built either way.
                if (EnablePressureTestItem)
                    result1 = result1 + string.Format("{0}:{1};   {2}:{3};   ", LanguageHelper.Instance.GetString("LANG_PROFILE_CYCLES"), Cycles, LanguageHelper.Instance.GetString("LANG_PRESSURE_PROFILE_SETPOINTS"), str1);
                string str2 = string.Empty;
                // The electric-contact section needs a non-empty set-point list and the
                // electric-contact test item enabled.
                if (ElectricContactSetPoints != null && ElectricContactSetPoints.Count > 0 && EnableElectricContactPointTestItem)
                {
                    for (int i = 0; i < ElectricContactSetPoints.Count; i++)
                    {
                        try
                        {
                            if (i == 0)
                                str2 = ElectricContactSetPoints[i].ToString();
                            else
                                str2 = str2 + ", " + ElectricContactSetPoints[i];
                            // Under ThreeAdjustment each set point is followed by the upper limit
                            // at the same index. Set points shown as 25 and 50 with limits 50 and
                            // 75 give 25, 50, 50, 75. If the upper list is null or shorter, the
                            // exception is swallowed by the empty catch, so the set point stays
                            // and its partner is left out.
                            if (ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                                str2 += ", " + ElectricContactUpperLimitSetPoints[i];
                        }
                        catch
                        {

                        }
                    }
                    // Each section is written as a localized label, a colon and its value,
                    // followed by a semicolon and three spaces.
                    result1 += string.Format("{0}:{1};   ", LanguageHelper.Instance.GetString("LANG_ELECTRIC_PROFILE_SETPOINTS"), str2);
                }
                // The tapping entry, a localized yes or no, is always added last and has no
                // trailing separator.
                result1 += string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_PROFILE_TAPPING"), IsTapping ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") : LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO"));
                return result1;
            }
            else
                return string.Empty;
        }
    }
}
