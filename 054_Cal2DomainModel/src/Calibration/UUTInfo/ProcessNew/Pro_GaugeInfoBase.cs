/*
 * Base for process gauge descriptions. It keeps input and output signal ranges and units,
 * accuracy, resolution and a transfer function as notifying properties, and builds the range,
 * accuracy and resolution text from them. It also supplies a 12-month calibration-interval default
 * and a selection command. ConvertToUUT tags the UUT's tolerance as full span. IsNeedUpdateProfile
 * compares the input range and unit with the attached process profile to decide whether the
 * profile must be rebuilt. Initialization and SelectionChanged are virtual hooks.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Selbera.Domain;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Common;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.UUTInfo.ProcessNew
{
    [Serializable]
    public class Pro_GaugeInfoBase : UUTBaseInfo
    {
        #region properties

        /// <summary>
        /// Marked NonSerialized, so the command is not stored with the object's data; both
        /// constructors create it.
        /// </summary>
        [NonSerialized]
        private IDelegateCommand _SelectionChangedCommand;
        public IDelegateCommand SelectionChangedCommand
        {
            get { return _SelectionChangedCommand; }
            private set
            {
                _SelectionChangedCommand = value;
            }
        }

        /// <summary>
        /// Starts as a new PressureAccuracy rather than null.
        /// </summary>
        private PressureAccuracy _Accuracy = new PressureAccuracy();

        /// <summary>
        /// These doubles start at 0, not NaN, so the NaN tests in the range strings pass even for
        /// an untouched object.
        /// </summary>
        private double _FullScaleAccuracy;
        private double _Resolution;
        private double _InputSignalLRV;
        private double _InputSignalURV;
        private Unit _InputSignalUnit;
        private string _InputSignalString;
        private double _OutputSignalLRV;
        private double _OutputSignalURV;
        /// <summary>
        /// Stays Unknow until a function is assigned.
        /// </summary>
        private TransferFunction _TransferFunction = TransferFunction.Unknow;
        private string _OutputSignalString;

        private ElectricSignalUnit _OutputSignalUnit;

        #endregion

        #region Constructors
        public Pro_GaugeInfoBase(UUT uut) : base(uut)
        {
            // Only the parameterless constructor calls Initialization; this one leaves the
            // interval settings as the base constructor left them.
            SelectionChangedCommand = new DelegateCommand(new Action(SelectionChanged));
        }

        public Pro_GaugeInfoBase()
        {
            SelectionChangedCommand = new DelegateCommand(new Action(SelectionChanged));
            // Initialization is virtual, so a derived override runs here, before that derived
            // class's constructor body.
            Initialization();
        }
        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// 精度
        /// </summary>
        public PressureAccuracy Accuracy
        {
            get { return _Accuracy; }
            set
            {
                SetPropertyValue<PressureAccuracy>(ref _Accuracy, value, () => Accuracy);
                // A non-null accuracy with a numeric FSPercent sets both the text and
                // FullScaleAccuracy. A NaN percentage or a null accuracy clears the text and
                // leaves FullScaleAccuracy unchanged.
                if (value != null)
                {
                    if (double.IsNaN(value.FSPercent))
                        AccuracyStr = "";
                    else
                    {
                        AccuracyStr = value.ToString();
                        FullScaleAccuracy = value.FSPercent;
                    }
                }
                else
                    AccuracyStr = "";
            }
        }

        public double FullScaleAccuracy
        {
            // Each read passes the stored value through RoundDouble with 6 as the digit count; the
            // field keeps the value as assigned.
            get { return Cal2.Util.DecimalDigitsRound.RoundDouble(_FullScaleAccuracy, 6); }
            set
            {
                SetPropertyValue<double>(ref _FullScaleAccuracy, value, () => FullScaleAccuracy);
                // AccuracyStr is built from FullScaleAccuracy, so its change is announced here.
                RaisePropertyChanged("AccuracyStr");
            }
        }

        public double Resolution
        {
            get { return _Resolution; }
            set
            {
                SetPropertyValue<double>(ref _Resolution, value, () => Resolution);
                RaisePropertyChanged("ResolutionStr");
            }
        }

        public double InputSignalLRV
        {
            get { return _InputSignalLRV; }
            set
            {
                SetPropertyValue<double>(ref _InputSignalLRV, value, () => InputSignalLRV);
            }
        }

        public double InputSignalURV
        {
            get { return _InputSignalURV; }
            set
            {
                SetPropertyValue<double>(ref _InputSignalURV, value, () => InputSignalURV);
            }
        }

        public Unit InputSignalUnit
        {
            get { return _InputSignalUnit; }
            set
            {
                // AutoReadingValueUnit shows this unit's Display, so it is announced only when the
                // unit actually changes.
                if (SetPropertyValue<Unit>(ref _InputSignalUnit, value, () => InputSignalUnit))
                {
                    RaisePropertyChanged(() => AutoReadingValueUnit);
                }
            }
        }

        public string InputSignalString
        {
            get
            {
                // While both limits are numbers and a unit is present, the cached text is rebuilt
                // on every read. For example, 4, 20 and mA give "(4～20)mA" with a full-width
                // tilde. Otherwise the last built or assigned text is returned.
                if (!double.IsNaN(InputSignalURV) && !double.IsNaN(InputSignalLRV) && !InputSignalUnit.IsEmpty())
                    _InputSignalString = "(" + InputSignalLRV.ToString() + "～" + InputSignalURV.ToString() + ")" + InputSignalUnit.Display;
                return _InputSignalString;
            }
            set
            {
                SetPropertyValue<string>(ref _InputSignalString, value, () => InputSignalString);
            }
        }


        public double OutputSignalLRV
        {
            get { return _OutputSignalLRV; }
            set
            {
                SetPropertyValue<double>(ref _OutputSignalLRV, value, () => OutputSignalLRV);
            }
        }

        public double OutputSignalURV
        {
            get { return _OutputSignalURV; }
            set
            {
                SetPropertyValue<double>(ref _OutputSignalURV, value, () => OutputSignalURV);
            }
        }

        public string OutputSignalString
        {
            get
            {
                // Works like InputSignalString, but requires a unit with a non-empty Name and uses
                // Name rather than Display.
                if (!double.IsNaN(OutputSignalURV) && !double.IsNaN(OutputSignalLRV) && null != OutputSignalUnit && !string.IsNullOrEmpty(OutputSignalUnit.Name))
                    _OutputSignalString = "(" + OutputSignalLRV.ToString() + "～" + OutputSignalURV.ToString() + ")" + OutputSignalUnit.Name;
                return _OutputSignalString;
            }
            set
            {
                SetPropertyValue<string>(ref _OutputSignalString, value, () => OutputSignalString);
            }
        }

        public ElectricSignalUnit OutputSignalUnit
        {
            get { return _OutputSignalUnit; }
            set
            {
                SetPropertyValue<ElectricSignalUnit>(ref _OutputSignalUnit, value, () => OutputSignalUnit);
            }
        }

        public TransferFunction TransferFunction
        {
            get { return _TransferFunction; }
            set
            {
                SetPropertyValue<TransferFunction>(ref _TransferFunction, value, () => this.TransferFunction);
            }
        }

        #endregion

        #region Override Properties

        public override string UUTRangeStr
        {
            get
            {
                // The range shown for the gauge is the input range text.
                return InputSignalString;
            }
        }

        public override string AccuracyStr
        {
            get
            {
                // For example, a FullScaleAccuracy of 0.05 gives "0.05FS%".
                return string.Format("{0}FS%", FullScaleAccuracy); ;
            }
        }

        public override string ResolutionStr
        {
            get { return Resolution.ToString(); }
        }

        public override string AutoReadingValueUnit
        {
            get
            {
                if (null != InputSignalUnit)
                {
                    return InputSignalUnit.Display;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion Override Properties
        #region Public Methods

        public virtual void Initialization()
        {
            // If either the interval or its type is missing, all three settings become a 12-month
            // cyclic calibration. When both are present, nothing changes.
            if (!CalInterval.HasValue || null == CalIntervalDateType)
            {
                IsCycleCal = true;
                CalInterval = 12;
                CalIntervalDateType = CalibrationIntervalDateType.Months;
            }
        }

        /// <summary>
        /// Empty here; SelectionChangedCommand invokes it, and derived classes can override it.
        /// </summary>
        public virtual void SelectionChanged()
        {

        }

        #endregion

        #region Override

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            // Every gauge built on this base is stored with the full-span tolerance type, matching
            // the FS% accuracy text.
            this.UUT.ToleranceType = AccuracyType.FullSpan.TypeID;
            return this.UUT;
        }
        #endregion Override

        #region 设定点信息

        public virtual bool IsNeedUpdateProfile()
        {
            // Having no process profile attached counts as needing an update.
            ProcessCalibrationProfile profile = DUTProfile as ProcessCalibrationProfile;
            if (profile == null)
                return true;

            // Exact double comparison, so even a tiny rounding difference counts as a change.
            // A missing input unit counts as a change.
            if (InputSignalLRV != profile.InputSignalLRV || InputSignalURV != profile.InputSignalURV
                || null == InputSignalUnit || InputSignalUnit.Display != profile.InputSignalUnit)
                return true;

            // Equal limits and equal unit text mean the profile can stay as it is.
            return false;
        }
        #endregion 设定点信息
    }
}
