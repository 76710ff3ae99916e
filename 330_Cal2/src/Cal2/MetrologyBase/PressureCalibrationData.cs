/*
 * Holds the results of a pressure calibration: the calibration date and next due date, each
 * mirrored into a text form for display, and a collection of point records. Each point stores its
 * index, a unit string, the set-point, reference and actual values, and finished and selected
 * flags. The date setters keep the text copies in step in one direction only; writing the text
 * properties leaves the dates unchanged.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;

namespace Cal2.MetrologyBase
{
    public class PressureCalibrationData : SimpleViewModel
    {
        private DateTime? _CalibrationDate;
        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime? CalibrationDate
        {
            get
            {
                return _CalibrationDate;
            }
            set
            {
                // The text copy is refreshed only when SetPropertyValue reports a change, so
                // setting the same date again leaves it as is. Null clears the text; any other
                // date is written as a four-digit year, two-digit month and two-digit day joined
                // by hyphens.
                if (base.SetPropertyValue(ref _CalibrationDate, value, () => CalibrationDate))
                {
                    if (value == null)
                    {
                        CalibrationDateBinding = string.Empty;
                    }
                    else
                    {
                        CalibrationDateBinding = value.Value.ToString("yyyy-MM-dd");
                    }
                }
            }
        }

        private string _CalibrationDateBinding;
        /// <summary>
        /// 校准日期,用于绑定显示
        /// </summary>
        public string CalibrationDateBinding
        {
            get
            {
                return _CalibrationDateBinding;
            }
            set
            {
                base.SetPropertyValue(ref _CalibrationDateBinding, value, () => CalibrationDateBinding);
            }
        }

        private DateTime? _NextCalibrationDate;
        /// <summary>
        /// 下一次校正日期
        /// </summary>
        public DateTime? NextCalibrationDate
        {
            get
            {
                return _NextCalibrationDate;
            }
            set
            {
                // Follows the same rule as CalibrationDate: on a reported change, the text becomes
                // empty for null or takes the yyyy-MM-dd form of the date.
                if (base.SetPropertyValue(ref _NextCalibrationDate, value, () => NextCalibrationDate))
                {
                    if (value == null)
                    {
                        NextCalibrationDateBinding = string.Empty;
                    }
                    else
                    {
                        NextCalibrationDateBinding = value.Value.ToString("yyyy-MM-dd");
                    }
                }
            }
        }

        private string _NextCalibrationDateBinding;
        /// <summary>
        /// 下一次校正日期,用于绑定显示
        /// </summary>
        public string NextCalibrationDateBinding
        {
            get
            {
                return _NextCalibrationDateBinding;
            }
            set
            {
                base.SetPropertyValue(ref _NextCalibrationDateBinding, value, () => NextCalibrationDateBinding);
            }
        }

        /// <summary>
        /// There is no initializer, so Datas is null until a collection is assigned.
        /// </summary>
        private ObservableCollection<PressureCalibrationPointData> _Datas;
        public ObservableCollection<PressureCalibrationPointData> Datas
        {
            get
            {
                return _Datas;
            }
            set
            {
                base.SetPropertyValue(ref _Datas, value, () => Datas);
            }
        }
    }

    /// <summary>
    /// One calibration point. The three readings are nullable, so a point holds no value until one
    /// is set.
    /// </summary>
    public class PressureCalibrationPointData : SimpleViewModel
    {
        /// <summary>
        /// Stored as given; uniqueness within Datas is not enforced.
        /// </summary>
        private int _Index;
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                base.SetPropertyValue(ref _Index, value, () => Index);
            }
        }

        //单位字符串的控件绑定值
        private string _StrUnit="kPa";
        /// <summary>
        /// Starts as kPa and is a free string; nothing here checks it against the readings.
        /// </summary>
        public string StrUnit
        {
            get
            {
                return _StrUnit;
            }
            set
            {
                base.SetPropertyValue(ref _StrUnit, value, () => StrUnit);
            }
        }

        private double? _SetPointValue;
        /// <summary>
        /// 设定值
        /// </summary>
        public double? SetPointValue
        {
            get
            {
                return _SetPointValue;
            }
            set
            {
                base.SetPropertyValue(ref _SetPointValue, value, () => SetPointValue);
            }
        }

        private double? _ReferenceValue;
        /// <summary>
        /// 参考值
        /// </summary>
        public double? ReferenceValue
        {
            get
            {
                return _ReferenceValue;
            }
            set
            {
                base.SetPropertyValue(ref _ReferenceValue, value, () => ReferenceValue);
            }
        }

        private double? _ActualValue;
        /// <summary>
        /// 实际值
        /// </summary>
        public double? ActualValue
        {
            get
            {
                return _ActualValue;
            }
            set
            {
                base.SetPropertyValue(ref _ActualValue, value, () => ActualValue);
            }
        }

        /// <summary>
        /// A stored flag only; nothing in this class sets it from the values.
        /// </summary>
        private bool _IsFinish;
        /// <summary>
        /// 是否已完成测量
        /// </summary>
        public bool IsFinish
        {
            get
            {
                return _IsFinish;
            }
            set
            {
                base.SetPropertyValue(ref _IsFinish, value, () => IsFinish);
            }
        }

        private bool _IsSelected = false;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                base.SetPropertyValue(ref _IsSelected, value, () => IsSelected);
            }
        }
    }
}
