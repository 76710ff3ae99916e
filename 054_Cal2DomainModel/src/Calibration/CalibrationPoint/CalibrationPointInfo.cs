using System;

using Cal2.Core.Interfaces;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    /// <summary>
    /// 校准点信息类
    /// </summary>
    [Serializable]
    public class CalibrationPointInfo : SimpleViewModel, ISequencedObject, ICloneable
    {
        /// <summary>
        /// When both dates are set, changing either one recomputes TestElapsedTime.
        /// </summary>
        private DateTime? _StartTestDate;
        private DateTime? _FinishTestDate;
        private string _TestElapsedTime;
        private string _InnerID;

        /// <summary>
        /// 校准点
        /// </summary>
        private double _SetPoint;
        /// <summary>
        /// 校准点的显示值
        /// </summary>
        private string _BindingSetPoint;

        /// <summary>
        /// 是否已校完
        /// </summary>
        [NonSerialized]
        private bool _IsFinished;

        /// <summary>
        /// 是否正在校准
        /// </summary>
        [NonSerialized]
        private bool _IsCalibrating;

        /// <summary>
        /// 是否启用
        /// </summary>
        private bool _IsEnabled;

        /// <summary>
        /// 点是否在编辑状态下
        /// </summary>
        private bool _IsDescEnabled = false;

        /// <summary>
        /// 是否是当前校准点
        /// </summary>
        [NonSerialized]
        private bool _IsCurrent = false;

        /// <summary>
        /// 是否为共检点
        /// </summary>
        private bool _IsCommonPoint = false;

        /// <summary>
        /// kPa is the default unit. Constructors given only a number keep this unit.
        /// </summary>
        private string _sUnit = "kPa";

        public CalibrationPointInfo()
        {
        }

        public CalibrationPointInfo(double point)
        {
            SetPoint = point;
        }

        public CalibrationPointInfo(Pressure p)
        {
            SetPoint = p.P;
            Unit = p.SUnit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationPointInfo"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="unit">The unit.</param>
        public CalibrationPointInfo(double point, string unit)
        {
            SetPoint = point;
            Unit = unit;
        }

        /// <summary>
        /// 开始测量时间
        /// </summary>
        /// <value>The start test date.</value>
        public DateTime? StartTestDate
        {
            get { return _StartTestDate; }
            set
            {
                // Recomputes only when the value really changed. A finish before the start, or a
                // missing date, clears the text. Example: start at 10:00:00.00 and finish at
                // 10:00:12.34 gives 12.34 s, rounded by Round45 to one decimal, so the text is
                // "12.3s".
                if (SetPropertyValue(ref _StartTestDate, value, () => StartTestDate))
                {
                    if (_StartTestDate.HasValue && _FinishTestDate.HasValue
                        && (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        TestElapsedTime = DecimalDigitsRound.Round45((_FinishTestDate.Value - _StartTestDate.Value).TotalSeconds, 1) + "s";
                    }
                    else
                    {
                        TestElapsedTime = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 结束测量时间
        /// </summary>
        /// <value>The finish test date.</value>
        public DateTime? FinishTestDate
        {
            get { return _FinishTestDate; }
            set
            {
                // Same rule as StartTestDate, so the dates can be set in either order.
                if (SetPropertyValue(ref _FinishTestDate, value, () => FinishTestDate))
                {
                    if (_StartTestDate.HasValue && _FinishTestDate.HasValue
                        && (_FinishTestDate.Value - _StartTestDate.Value).TotalMilliseconds >= 0)
                    {
                        TestElapsedTime = DecimalDigitsRound.Round45((_FinishTestDate.Value - _StartTestDate.Value).TotalSeconds, 1) + "s";
                    }
                    else
                    {
                        TestElapsedTime = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 实测时长
        /// </summary>
        /// <value>The elapsed test time.</value>
        public string TestElapsedTime
        {
            get { return _TestElapsedTime; }
            set
            {
                SetPropertyValue(ref _TestElapsedTime, value, () => TestElapsedTime);
            }
        }

        /// <summary>
        /// 根据电量值创建校准信息类方法
        /// </summary>
        /// <param name="electricValue">电量值</param>
        public CalibrationPointInfo(PhysicalQuantity electricValue)
        {
            SetPoint = electricValue.Value;
            Unit = electricValue.Unit.Display;
        }

        /// <summary>
        /// 根据温度值创建校准信息类方法
        /// </summary>
        /// <param name="t">温度值</param>
        public CalibrationPointInfo(Temperature t)
        {
            SetPoint = t.Value;
            Unit = t.Unit.Display;
        }

        /// <summary>
        /// 内部Id
        /// </summary>
        /// <value>The inner ID.</value>
        public string InnerID
        {
            get
            {
                return _InnerID;
            }

            set
            {
                SetPropertyValue(ref _InnerID, value, () => InnerID);
            }
        }

        /// <summary>
        /// 校准点
        /// </summary>
        public virtual double SetPoint
        {
            get
            {
                return _SetPoint;
            }

            set
            {
                // Every numeric assignment overwrites the text typed into BindingSetPoint. The
                // text uses the current culture's ToString format.
                SetPropertyValue(ref _SetPoint, value, () => SetPoint);
                BindingSetPoint = value.ToString();
            }
        }

        /// <value>The unit.</value>
        public string Unit
        {
            get
            {
                return _sUnit;
            }

            set
            {
                SetPropertyValue(ref _sUnit, value, () => Unit);
            }
        }

        /// <summary>
        /// Text bound to the editor. It reaches SetPoint only when RefreshData is called.
        /// </summary>
        public string BindingSetPoint
        {
            get
            {
                return _BindingSetPoint;
            }

            set
            {
                this.SetPropertyValue(ref _BindingSetPoint, value, () => BindingSetPoint);
            }
        }

        /// <summary>
        /// 索引值
        /// </summary>
        /// <value>The sequence number.</value>
        public int SequenceNumber { get; set; }

        /// <summary>
        /// 执行与该实例等效的新对象的深层复制
        /// </summary>
        /// <returns>一个用于添加校准点的新对象，该对象是第一个实例的副本。</returns>
        public object Clone()
        {
            // Clone depends on every field being serializable, and a subclass copy comes back as
            // its own type. It returns null if serialization produced no bytes.
            using (System.IO.MemoryStream ms = SerializerFactory.BinarySerialize(this))
            {
                if (ms != null && ms.Length > 0)
                {
                    // GetBuffer may hold unused trailing bytes beyond Length. Deserialization
                    // reads only the object's own data from it.
                    return SerializerFactory.BinaryDeserialize(typeof(CalibrationPointInfo), ms.GetBuffer());
                }
                return null;
            }
        }

        /// <summary>
        /// 是否新增信息
        /// </summary>
        /// <value><c>true</c> if this instance has calibrate date; otherwise, <c>false</c>.</value>
        public bool IsHasCalDate
        {
            get
            {
                return StartTestDate.HasValue && FinishTestDate.HasValue;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is finished.
        /// </summary>
        /// <value><c>true</c> if this instance is finished; otherwise, <c>false</c>.</value>
        public bool IsFinished
        {
            get
            {
                return _IsFinished;
            }

            set
            {
                SetPropertyValue(ref _IsFinished, value, () => IsFinished);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is calibrating.
        /// </summary>
        /// <value><c>true</c> if this instance is calibrating; otherwise, <c>false</c>.</value>
        public bool IsCalibrating
        {
            get
            {
                return _IsCalibrating;
            }

            set
            {
                SetPropertyValue(ref _IsCalibrating, value, () => IsCalibrating);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }

            set
            {
                SetPropertyValue(ref _IsEnabled, value, () => IsEnabled);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is desc enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is desc enabled; otherwise, <c>false</c>.</value>
        public bool IsDescEnabled
        {
            get
            {
                return _IsDescEnabled;
            }
            set
            {
                this.SetPropertyValue(ref _IsDescEnabled, value, () => IsDescEnabled);
            }
        }

        public bool IsCurrent
        {
            get
            {
                return _IsCurrent;

            }
            set
            {
                SetPropertyValue(ref _IsCurrent, value, () => IsCurrent);
            }
        }

        /// <summary>
        /// 是否为共检点
        /// </summary>
        public bool IsCommonPoint
        {
            get
            {
                return _IsCommonPoint;
            }
            set
            {
                SetPropertyValue(ref _IsCommonPoint, value, () => IsCommonPoint);
            }
        }

        /// <summary>
        /// 获取尝试转换后的校准点描述
        /// </summary>
        /// <returns>校准点描述</returns>
        public virtual string GetPointInfo()
        {
            return BindingSetPoint;
        }

        /// <summary>
        /// 刷新点值（通过公开属性BindingSetPoint）
        /// </summary>
        /// <returns><c>true</c> if the value was parsed, <c>false</c> otherwise.</returns>
        public virtual bool RefreshData()
        {
            // Parses with the current culture, the same one SetPoint uses to write the text.
            // Rounding to 7 digits removes float noise, for example 0.30000000000000004 becomes
            // 0.3. Text that does not parse leaves SetPoint unchanged and returns false.
            double currentValue = 0;

            if (double.TryParse(BindingSetPoint, out currentValue))
            {
                this.SetPoint = Math.Round(currentValue, 7);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Refreshes the data form binding.
        /// </summary>
        /// <param name="bindingValue">The binding value.</param>
        /// <param name="value">The value.</param>
        /// <param name="digits">The digits.</param>
        /// <returns><c>true</c> if the value was parsed, <c>false</c> otherwise.</returns>
        public static bool RefreshDataFormBinding(string bindingValue, out double value, int digits = 7)
        {
            if (double.TryParse(bindingValue, out value))
            {
                value = Math.Round(value, digits);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// SequenceNumber is an auto-property that raises no notification, so callers use this
        /// after renumbering.
        /// </summary>
        public void RaiseSequenceNumberPropertyChanged()
        {
            this.RaisePropertyChanged(() => this.SequenceNumber);
        }

        public override string ToString()
        {
            return this.SetPoint.ToString() + this.Unit;
        }
    }
}
