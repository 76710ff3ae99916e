/*
 * Turns a chosen gauge, accuracy type, grade and a pressure range typed into text boxes into
 * tolerance text for a WPF view, and switches the interface language. The constructor seeds the
 * selection lists from Gauge, AccuracyType, AccuracyHelper and Unit. Selection handlers call
 * AccuracyTypeChanged, which toggles the input panels, reloads grade lists and then runs
 * Calculate. Calculate first runs IsValid, whose range check parses the range text into Low and
 * Up; every calculation branch then reads those two fields, so validation must come first.
 * KeyDownEvent snapshots a text box before each key, and PutInEvent then filters the resulting
 * text change and recalculates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Resources;
using System.Windows;

namespace AccuracyToTolerence
{
    /// <summary>
    /// Every public setter below stores its value and then raises PropertyChanged under the
    /// property's own name. Values that the constructor writes straight into backing fields raise
    /// no notification.
    /// </summary>
    class AccuracyToTolerenceViewModel : INotifyPropertyChanged
    {
        #region INotifyPropertyChange
        /// <summary>
        /// Setters invoke this event without a null check, so at least one handler must be attached
        /// before any public setter runs.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region 属性
        private static AccuracyToTolerenceViewModel _viewModel;
        /// <summary>
        /// The first read creates the shared instance and later reads return that same object. The
        /// public constructor can still create separate instances.
        /// </summary>
        public static AccuracyToTolerenceViewModel ViewModel
        {
            get
            {
                if (_viewModel == null)
                    _viewModel = new AccuracyToTolerenceViewModel();
                return _viewModel;
            }
        }

        private List<string> _GaugeList = new List<string>();
        /// <summary>
        /// Starts empty; the constructor replaces it with Gauge.gaugeList.
        /// </summary>
        public List<string> GaugeList
        {
            get { return _GaugeList; }

            set
            {
                _GaugeList = value;
                PropertyChanged(this, new PropertyChangedEventArgs("GaugeList"));
            }
        }

        private List<string> _PressureUnitList = new List<string>();
        public List<string> PressureUnitList
        {
            get { return _PressureUnitList; }
            set
            {
                _PressureUnitList = value;
                PropertyChanged(this, new PropertyChangedEventArgs("PressureUnitList"));
            }
        }

        private List<string> _AccuracyTypeList = new List<string>();
        public List<string> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set
            {
                _AccuracyTypeList = value;
                PropertyChanged(this, new PropertyChangedEventArgs("AccuracyTypeList"));
            }
        }

        /// <summary>
        /// Grade values offered for the verification level. AccuracyTypeChanged replaces this list
        /// according to the current gauge and sets it to null when the gauge name matches none of
        /// the known gauges.
        /// </summary>
        private ObservableCollection<double> _AccuracyGradeCN = new ObservableCollection<double>();
        public ObservableCollection<double> AccuracyGradeCN
        {
            get { return _AccuracyGradeCN; }
            set
            {
                _AccuracyGradeCN = value;
                PropertyChanged(this, new PropertyChangedEventArgs("AccuracyGradeCN"));
            }
        }

        /// <summary>
        /// Filled from ASMEGradeType.GetAllGradeTypes each time the ASME accuracy type is chosen.
        /// </summary>
        private ObservableCollection<ASMEGradeType> _AccuracyASMEGradeCN = new ObservableCollection<ASMEGradeType>();
        public ObservableCollection<ASMEGradeType> AccuracyASMEGradeCN
        {
            get { return _AccuracyASMEGradeCN; }
            set
            {
                _AccuracyASMEGradeCN = value;
                PropertyChanged(this, new PropertyChangedEventArgs("AccuracyASMEGradeCN"));
            }
        }

        private string _CurrentGaugeName;
        public string CurrentGaugeName
        {
            get { return _CurrentGaugeName; }
            set
            {
                _CurrentGaugeName = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CurrentGaugeName"));
            }
        }

        /// <summary>
        /// Unit label appended to the ends of each range and to each tolerance in the result
        /// strings. Changing it only relabels the output; no value is converted.
        /// </summary>
        private string _SelectedUnitItem = Unit.kPa;
        public string SelectedUnitItem
        {
            get { return _SelectedUnitItem; }
            set
            {
                _SelectedUnitItem = value;
                PropertyChanged(this, new PropertyChangedEventArgs("SelectedUnitItem"));
            }
        }

        private String _CurrentAccuracyTypeName;
        public String CurrentAccuracyTypeName
        {
            get { return _CurrentAccuracyTypeName; }
            set
            {
                _CurrentAccuracyTypeName = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CurrentAccuracyTypeName"));
            }
        }

        /// <summary>
        /// For the dial pressure gauge, this grade is a key into two tolerance tables. For the
        /// other gauges, it is used directly as a percentage of the span.
        /// </summary>
        private double _CurrentAccuracyGradeCN;
        public double CurrentAccuracyGradeCN
        {
            get { return _CurrentAccuracyGradeCN; }
            set
            {
                _CurrentAccuracyGradeCN = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CurrentAccuracyGradeCN"));
            }
        }

        /// <summary>
        /// Raw full-span grade text. Calculate converts it into CurrentFullSpanGrade only after
        /// IsValid has confirmed that it parses.
        /// </summary>
        private string _CurrentFullSpanGradeStr;
        public string CurrentFullSpanGradeStr
        {
            get { return _CurrentFullSpanGradeStr; }
            set
            {
                _CurrentFullSpanGradeStr = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CurrentFullSpanGradeStr"));
            }
        }

        /// <summary>
        /// Plain field with no change notification; only Calculate writes it.
        /// </summary>
        public double? CurrentFullSpanGrade;

        private ASMEGradeType _CurrentAccuracyASMEGradeCN;
        public ASMEGradeType CurrentAccuracyASMEGradeCN
        {
            get { return _CurrentAccuracyASMEGradeCN; }
            set
            {
                _CurrentAccuracyASMEGradeCN = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CurrentAccuracyASMEGradeCN"));
            }
        }

        /// <summary>
        /// Parsed copy of the reading-grade text. Calculate fills it for the custom type; the
        /// string property is the one the view binds to.
        /// </summary>
        private double? CurrentAccuracyCustomRDGrade = null;
        private String _CurrentAccuracyCustomRDGradeStr = null;
        public String CurrentAccuracyCustomRDGradeStr
        {
            get { return _CurrentAccuracyCustomRDGradeStr; }
            set
            {
                _CurrentAccuracyCustomRDGradeStr = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CurrentAccuracyCustomRDGradeStr"));
            }
        }

        /// <summary>
        /// Parsed copy of the full-scale grade text, filled by Calculate for the custom type.
        /// </summary>
        private double? CurrentAccuracyCustomFSGrade = null;
        private String _CurrentAccuracyCustomFSGradeStr = null;
        public String CurrentAccuracyCustomFSGradeStr
        {
            get { return _CurrentAccuracyCustomFSGradeStr; }
            set
            {
                _CurrentAccuracyCustomFSGradeStr = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CurrentAccuracyCustomFSGradeStr"));
            }
        }

        /// <summary>
        /// Parsed set point, filled by Calculate for the custom type from SetPointStr.
        /// </summary>
        private double? SetPoint = null;
        private String _SetPointStr = null;
        public String SetPointStr
        {
            get { return _SetPointStr; }
            set
            {
                _SetPointStr = value;
                PropertyChanged(this, new PropertyChangedEventArgs("SetPointStr"));
            }
        }

        /// <summary>
        /// For each of the four known accuracy types, AccuracyTypeChanged sets exactly one of this
        /// and the next three visibilities to Visible. The constructor sets this one and
        /// FullSpanGradeVisible explicitly.
        /// </summary>
        private System.Windows.Visibility _VerificationoVisible;
        public System.Windows.Visibility VerificationoVisible
        {
            get { return _VerificationoVisible; }
            set
            {
                _VerificationoVisible = value;
                PropertyChanged(this, new PropertyChangedEventArgs("VerificationoVisible"));
            }
        }

        private System.Windows.Visibility _ASMELevelVisible = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility ASMELevelVisible
        {
            get { return _ASMELevelVisible; }
            set
            {
                _ASMELevelVisible = value;
                PropertyChanged(this, new PropertyChangedEventArgs("ASMELevelVisible"));
            }
        }

        private System.Windows.Visibility _FullSpanGradeVisible;
        public System.Windows.Visibility FullSpanGradeVisible
        {
            get { return _FullSpanGradeVisible; }
            set
            {
                _FullSpanGradeVisible = value;
                PropertyChanged(this, new PropertyChangedEventArgs("FullSpanGradeVisible"));
            }
        }

        private System.Windows.Visibility _CustomGradeVisible = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility CustomGradeVisible
        {
            get { return _CustomGradeVisible; }
            set
            {
                _CustomGradeVisible = value;
                PropertyChanged(this, new PropertyChangedEventArgs("CustomGradeVisible"));
            }
        }

        /// <summary>
        /// Kept opposite to TorenceListOfCustomVisible. The custom type shows the single value in
        /// TorenceOfCustomStr; every other type shows the TorenceRangespanList lines.
        /// </summary>
        private System.Windows.Visibility _TorenceListExceptCustomVisible = System.Windows.Visibility.Visible;
        public System.Windows.Visibility TorenceListExceptCustomVisible
        {
            get { return _TorenceListExceptCustomVisible; }
            set
            {
                _TorenceListExceptCustomVisible = value;
                PropertyChanged(this, new PropertyChangedEventArgs("TorenceListExceptCustomVisible"));
            }
        }

        private System.Windows.Visibility _TorenceListOfCustomVisible = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility TorenceListOfCustomVisible
        {
            get { return _TorenceListOfCustomVisible; }
            set
            {
                _TorenceListOfCustomVisible = value;
                PropertyChanged(this, new PropertyChangedEventArgs("TorenceListOfCustomVisible"));
            }
        }

        /// <summary>
        /// The constructor overwrites this default from LanguageHelper.Manager.Lang. The text must
        /// match an entry of LanguageList exactly, because btnSelectLanguage compares the same
        /// literals.
        /// </summary>
        private string _SelectedLanguage = "简体中文(Simplified Chinese)";
        public string SelectedLanguage
        {
            get { return _SelectedLanguage; }
            set
            {
                _SelectedLanguage = value;
                PropertyChanged(this, new PropertyChangedEventArgs("SelectedLanguage"));
            }
        }

        private ObservableCollection<string> _LanguageList = new ObservableCollection<string> { "English", "简体中文(Simplified Chinese)", "繁体中文(Traditional Chinese)" };
        public ObservableCollection<string> LanguageList
        {
            get { return _LanguageList; }
            set
            {
                _LanguageList = value;
                PropertyChanged(this, new PropertyChangedEventArgs("LanguageList"));
            }
        }

        // 量程上下限输入框
        private double? Up = null;
        /// <summary>
        /// Raw upper-range text. IsValialRange parses it into Up, so Up holds a usable value only
        /// after that check has returned true.
        /// </summary>
        private String _RangeUpStr = null;
        public String RangeUpStr
        {
            get { return _RangeUpStr; }
            set
            {
                _RangeUpStr = value;
                PropertyChanged(this, new PropertyChangedEventArgs("RangeUpStr"));
            }
        }

        /// <summary>
        /// Lower range value parsed by IsValialRange. Low may end up greater than Up; the
        /// calculations reorder the ends or take the absolute span.
        /// </summary>
        private double? Low = null;
        private String _RangeLowStr = null;
        public String RangeLowStr
        {
            get { return _RangeLowStr; }
            set
            {
                _RangeLowStr = value;
                PropertyChanged(this, new PropertyChangedEventArgs("RangeLowStr"));
            }
        }

        // 计算结果
        private ObservableCollection<String> _torenceRangespanList = new ObservableCollection<String>();
        /// <summary>
        /// Result lines for every type except custom. Calculate sets this to null when the input is
        /// invalid, and GetASMEGTreeSegmentTolerance also assigns it directly.
        /// </summary>
        public ObservableCollection<String> TorenceRangespanList
        {
            get { return _torenceRangespanList; }
            set
            {
                _torenceRangespanList = value;
                PropertyChanged(this, new PropertyChangedEventArgs("TorenceRangespanList"));
            }
        }

        /// <summary>
        /// Custom tolerance value. Its display string carries a "±" prefix and the unit suffix.
        /// </summary>
        private double? TorenceOfCustom = null;
        private String _TorenceOfCustomStr = null;
        public String TorenceOfCustomStr
        {
            get { return _TorenceOfCustomStr; }
            set
            {
                _TorenceOfCustomStr = value;
                PropertyChanged(this, new PropertyChangedEventArgs("TorenceOfCustomStr"));
            }
        }


        #endregion


        #region 构造方法
        /// <summary>
        /// Maps the language code zh-CHS or zh-CHT to its list entry, and any other code to
        /// English. When AccuracyTypeList holds exactly one type, the view opens on the
        /// verification level with the dial-gauge grades. Otherwise it opens on full span with
        /// empty grade text. These values are written to backing fields, so the constructor raises
        /// no PropertyChanged.
        /// </summary>
        public AccuracyToTolerenceViewModel()
        {
            if (LanguageHelper.Manager.Lang == "zh-CHS")
                _SelectedLanguage = "简体中文(Simplified Chinese)";
            else if (LanguageHelper.Manager.Lang == "zh-CHT")
                _SelectedLanguage = "繁体中文(Traditional Chinese)";
            else
                _SelectedLanguage = "English";

            _GaugeList = Gauge.gaugeList;
            _AccuracyTypeList = AccuracyType.accuracyList;

            _CurrentGaugeName = Gauge.DialPressureGauge.Name;

            if (_AccuracyTypeList.Count == 1)
            {
                _VerificationoVisible = Visibility.Visible;
                _FullSpanGradeVisible = Visibility.Collapsed;

                _CurrentAccuracyTypeName = AccuracyType.VerificationLevel.Name;

                _AccuracyGradeCN = AccuracyHelper.DialPressureGaugeSystemAccuracyList;
                // FirstOrDefault gives 0 if the grade list is empty.
                _CurrentAccuracyGradeCN = AccuracyHelper.DialPressureGaugeSystemAccuracyList.FirstOrDefault();
            }
            else
            {
                _VerificationoVisible = Visibility.Collapsed;
                _FullSpanGradeVisible = Visibility.Visible;

                _CurrentAccuracyTypeName = AccuracyType.FullSpan.Name;

                _CurrentFullSpanGradeStr = null;

            }
            _PressureUnitList = Unit.GetPressureUnitValues();

        }
        #endregion



        #region 方法
        public void Calculate()
        {
            if (IsValid())
            {
                if (CurrentAccuracyTypeName == AccuracyType.VerificationLevel.Name)
                {
                    TorenceRangespanList = VerificationLevelCalculate();
                }
                else if (CurrentAccuracyTypeName == AccuracyType.FullSpan.Name)
                {
                    // Low.Value and Up.Value were set by IsValialRange during the IsValid call
                    // above.
                    CurrentFullSpanGrade = Convert.ToDouble(_CurrentFullSpanGradeStr);
                    TorenceRangespanList = FullSpanCalculate(Low.Value, Up.Value, CurrentFullSpanGrade.Value);
                }
                else if (CurrentAccuracyTypeName == AccuracyType.ASMEGrade.Name)
                {
                    TorenceRangespanList = ASMEGradeCalculate(Low.Value, Up.Value);
                }
                else if (CurrentAccuracyTypeName == AccuracyType.Custom.Name)
                {
                    SetPoint = Convert.ToDouble(_SetPointStr);
                    CurrentAccuracyCustomFSGrade = Convert.ToDouble(_CurrentAccuracyCustomFSGradeStr);
                    CurrentAccuracyCustomRDGrade = Convert.ToDouble(_CurrentAccuracyCustomRDGradeStr);
                    TorenceOfCustom = CustomCalculate(Low.Value, Up.Value, SetPoint.Value, CurrentAccuracyCustomRDGrade.Value, CurrentAccuracyCustomFSGrade.Value);
                    // The custom result is printed with the default double formatting, without the
                    // 8-decimal rounding that the list results get. This branch leaves
                    // TorenceRangespanList as it was; visibility decides which output the view
                    // shows.
                    TorenceOfCustomStr = "±" + TorenceOfCustom.ToString() + SelectedUnitItem;
                }
                else
                {
                    // A type name that matches none of the four types yields an empty list, not
                    // null.
                    TorenceRangespanList = new ObservableCollection<string>();
                }


            }
            else
            {
                // On invalid input, both outputs are cleared so that the view shows no result for
                // either panel.
                TorenceRangespanList = null;
                TorenceOfCustomStr = null;
            }
        }


        /// <summary>
        /// Runs for a type or gauge change. AccuracyTypeChanged reloads the grade list for the
        /// current gauge and itself ends with Calculate, which this method then calls once more on
        /// the same state.
        /// </summary>
        public void SelectionChanged()
        {
            AccuracyTypeChanged();
            Calculate();
        }
        /// <summary>
        /// A grade or unit change needs no list reload, only a recalculation, which also rewrites
        /// the unit suffix in the output.
        /// </summary>
        public void SelectionAccuracyOrUnitChanged()
        {

            Calculate();
        }

        /// <summary>
        /// Shows the input panel for the selected type and hides the others. For the verification
        /// level, it loads the grade list that belongs to the current gauge and resets the selected
        /// grade to its first entry, so changing the gauge always resets the grade. An unknown
        /// gauge nulls the list but keeps the previous CurrentAccuracyGradeCN.
        /// </summary>
        public void AccuracyTypeChanged()
        {
            if (CurrentAccuracyTypeName == AccuracyType.VerificationLevel.Name)
            {
                VerificationoVisible = Visibility.Visible;
                ASMELevelVisible = Visibility.Collapsed;
                FullSpanGradeVisible = Visibility.Collapsed;
                CustomGradeVisible = Visibility.Collapsed;
                TorenceListExceptCustomVisible = Visibility.Visible;
                TorenceListOfCustomVisible = Visibility.Collapsed;
                if (CurrentGaugeName == Gauge.DialPressureGauge.Name)
                {
                    AccuracyGradeCN = AccuracyHelper.DialPressureGaugeSystemAccuracyList;
                    CurrentAccuracyGradeCN = AccuracyGradeCN.FirstOrDefault();
                }
                else if (CurrentGaugeName == Gauge.PreciseDialPressureGauge.Name)
                {
                    AccuracyGradeCN = AccuracyHelper.PrecisePressureGaugeSystemAccuracyList;
                    CurrentAccuracyGradeCN = AccuracyGradeCN.FirstOrDefault();
                }
                else if (CurrentGaugeName == Gauge.DigitalPressureGauge.Name)
                {
                    AccuracyGradeCN = AccuracyHelper.DigitalPressureGaugeSystemAccuracyList;
                    CurrentAccuracyGradeCN = AccuracyGradeCN.FirstOrDefault();
                }
                else if (CurrentGaugeName == Gauge.PressureTransmitter.Name)
                {
                    AccuracyGradeCN = AccuracyHelper.PressureTransmitterSystemAccuracyList;
                    CurrentAccuracyGradeCN = AccuracyGradeCN.FirstOrDefault();
                }
                else if (CurrentGaugeName == Gauge.PressureSwitches.Name)
                {
                    AccuracyGradeCN = AccuracyHelper.PressureSwitchSystemAccuracyList;
                    CurrentAccuracyGradeCN = AccuracyGradeCN.FirstOrDefault();
                }
                else
                {
                    AccuracyGradeCN = null;
                }


            }
            else if (CurrentAccuracyTypeName == AccuracyType.FullSpan.Name)
            {
                VerificationoVisible = Visibility.Collapsed;
                ASMELevelVisible = Visibility.Collapsed;
                FullSpanGradeVisible = Visibility.Visible;
                CustomGradeVisible = Visibility.Collapsed;
                TorenceListExceptCustomVisible = Visibility.Visible;
                TorenceListOfCustomVisible = Visibility.Collapsed;

            }
            else if (CurrentAccuracyTypeName == AccuracyType.ASMEGrade.Name)
            {
                VerificationoVisible = Visibility.Collapsed;
                ASMELevelVisible = Visibility.Visible;
                FullSpanGradeVisible = Visibility.Collapsed;
                CustomGradeVisible = Visibility.Collapsed;
                TorenceListExceptCustomVisible = Visibility.Visible;
                TorenceListOfCustomVisible = Visibility.Collapsed;

                // The ASME list is rebuilt and the selection reset to its first item every time
                // this type is chosen.
                AccuracyASMEGradeCN = ASMEGradeType.GetAllGradeTypes();
                CurrentAccuracyASMEGradeCN = AccuracyASMEGradeCN.FirstOrDefault();

            }
            else if (CurrentAccuracyTypeName == AccuracyType.Custom.Name)
            {
                VerificationoVisible = Visibility.Collapsed;
                ASMELevelVisible = Visibility.Collapsed;
                FullSpanGradeVisible = Visibility.Collapsed;
                CustomGradeVisible = Visibility.Visible;
                TorenceListExceptCustomVisible = Visibility.Collapsed;
                TorenceListOfCustomVisible = Visibility.Visible;
            }
            // Recalculates so that the output matches the newly shown inputs.
            Calculate();
        }


        /// <summary>
        /// Collects a single flag instead of returning early, so the range check always runs first
        /// and refreshes Low and Up even when the grade input is rejected. An unknown accuracy type
        /// is always invalid.
        /// </summary>
        public bool IsValid()
        {
            bool IsValid = true;
            double parsed;
            if (!IsValialRange())
            {
                IsValid = false;
            }

            if (CurrentAccuracyTypeName == AccuracyType.VerificationLevel.Name)
            {
                if (String.IsNullOrEmpty(_CurrentAccuracyGradeCN.ToString()))
                    IsValid = false;
            }
            else if (CurrentAccuracyTypeName == AccuracyType.FullSpan.Name)
            {
                // The grade text must parse as a double in the current culture; empty text is
                // rejected.
                if (String.IsNullOrEmpty(_CurrentFullSpanGradeStr) || !double.TryParse(_CurrentFullSpanGradeStr, out parsed))
                    IsValid = false;
            }
            else if (CurrentAccuracyTypeName == AccuracyType.ASMEGrade.Name)
            {
                if (CurrentAccuracyASMEGradeCN == null)
                    IsValid = false;
            }
            else if (CurrentAccuracyTypeName == AccuracyType.Custom.Name)
            {
                // The custom type needs all three texts (full-scale grade, reading grade and set
                // point) to parse. The parsed value is discarded here, and Calculate converts each
                // string again.
                if (String.IsNullOrEmpty(_CurrentAccuracyCustomFSGradeStr) || String.IsNullOrEmpty(_CurrentAccuracyCustomRDGradeStr) || String.IsNullOrEmpty(_SetPointStr)
                    || !double.TryParse(_CurrentAccuracyCustomFSGradeStr, out parsed) || !double.TryParse(_CurrentAccuracyCustomRDGradeStr, out parsed) || !double.TryParse(_SetPointStr, out parsed))
                    IsValid = false;
            }
            else
            {
                IsValid = false;
            }

            return IsValid;
        }

        /// <summary>
        /// Returns false for empty or unparsable text. Otherwise it assigns Low and Up before the
        /// NaN test, so a "NaN" entry still overwrites them even though the method returns false. A
        /// reversed range or a zero-width range passes.
        /// </summary>
        public bool IsValialRange()
        {
            if (String.IsNullOrEmpty(_RangeLowStr) || String.IsNullOrEmpty(_RangeUpStr))
                return false;
            else
            {


                double lowParsed, upParsed;
                if (!double.TryParse(_RangeLowStr, out lowParsed) || !double.TryParse(_RangeUpStr, out upParsed))
                    return false;
                Low = lowParsed;
                Up = upParsed;

                if (!(double.IsNaN(Up.Value) || double.IsNaN(Low.Value)))
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// For a dial pressure gauge, each side of zero is split at 90% of its extent. The part
        /// nearer zero uses the tolerance from the 0–90 table, and the outer 10% uses the 90–100
        /// table. Every amount is span × percentage / 100, rounded to 8 places. For example, range
        /// 0 to 100 with a looked-up 1.6 gives (0~90) ±1.6.
        /// </summary>
        public ObservableCollection<String> VerificationLevelCalculate()
        {
            ObservableCollection<String> result = new ObservableCollection<String>();
            double upper = Up.Value;
            double down = Low.Value;
            string text = LanguageHelper.Manager.GetString("TolerenceIs");

            if (CurrentGaugeName == Gauge.DialPressureGauge.Name)
            {
                // Reorders the ends so that down ≤ upper; the band arithmetic below depends on
                // that order.
                if (Low.Value > Up.Value)
                {
                    down = Up.Value;
                    upper = Low.Value;
                }
                // This is an offset, not a pressure: 90% of the span. It is added to down or
                // subtracted from upper.
                double SplitPoint10 = Math.Abs(upper - down) * 90 * 0.01;
                double diff = Math.Abs(upper - down);

                double tolerence0_90 = GetAccuracyTolerance0_90(CurrentAccuracyGradeCN);
                double tolerence90_100 = GetAccuracyTolerance90_100(CurrentAccuracyGradeCN);

                // For a range wholly at or above zero, 0 to 100 gives (0~90) with the 0–90
                // tolerance and (90~100) with the 90–100 tolerance.
                if ((upper > 0) && down >= 0)
                {
                    result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", down, down + SplitPoint10, SelectedUnitItem, text, Math.Round(diff * tolerence0_90 * 0.01, 8), SelectedUnitItem));
                    result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", down + SplitPoint10, upper, SelectedUnitItem, text, Math.Round(diff * tolerence90_100 * 0.01, 8), SelectedUnitItem));
                }
                else if (down < 0 && upper <= 0)
                {
                    // Mirror image for a range at or below zero. For -100 to 0 the offset is 90,
                    // giving (-100~-90) with the 90–100 tolerance and (-90~0) with the 0–90
                    // tolerance.
                    result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", down, upper - SplitPoint10, SelectedUnitItem, text, Math.Round(diff * tolerence90_100 * 0.01, 8), SelectedUnitItem));
                    result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", upper - SplitPoint10, upper, SelectedUnitItem, text, Math.Round(diff * tolerence0_90 * 0.01, 8), SelectedUnitItem));
                }
                else if (down < 0 && upper > 0)
                {
                    // For a range that straddles zero, each side is split at 90% of its own
                    // distance from zero, while every tolerance still uses the whole span. For -50
                    // to 100 this gives (-50~-45), (-45~0), (0~90) and (90~100), each scaled by a
                    // diff of 150.
                    SplitPoint10 = Math.Abs(0 - down) * 90 * 0.01;
                    diff = Math.Abs(upper - down);
                    result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", down, 0 - SplitPoint10, SelectedUnitItem, text, Math.Round(diff * tolerence90_100 * 0.01, 8), SelectedUnitItem));
                    result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", 0 - SplitPoint10, 0, SelectedUnitItem, text, Math.Round(diff * tolerence0_90 * 0.01, 8), SelectedUnitItem));

                    SplitPoint10 = Math.Abs(upper - 0) * 90 * 0.01;
                    result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", 0, SplitPoint10, SelectedUnitItem, text, Math.Round(diff * tolerence0_90 * 0.01, 8), SelectedUnitItem));
                    result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", SplitPoint10, upper, SelectedUnitItem, text, Math.Round(diff * tolerence90_100 * 0.01, 8), SelectedUnitItem));
                }
                else
                {
                    // After the reordering, the only case left is both ends equal to zero, so the
                    // tolerance printed is 0.
                    result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", down, upper, SelectedUnitItem, text, 0, SelectedUnitItem));
                }


                return result;
            }
            else
            {

                // Gauges other than the dial gauge treat the selected grade as a single percentage
                // of the full span. Here the ends are passed in their original order.
                return FullSpanCalculate(Low.Value, Up.Value, CurrentAccuracyGradeCN);
            }
        }

        /// <summary>
        /// Produces one line covering the whole range, with ends printed in the order given. The
        /// tolerance is |up − low| × grade / 100, rounded to 8 places. For example, 0, 250 and 0.4
        /// give "(0~250)kPa &lt;text&gt; ±1kPa" when the unit is kPa.
        /// </summary>
        public ObservableCollection<String> FullSpanCalculate(double low, double up, double grade)
        {
            ObservableCollection<String> result = new ObservableCollection<String>();
            string text = LanguageHelper.Manager.GetString("TolerenceIs");
            result.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", low, up, SelectedUnitItem, text, Math.Round(Math.Abs(up - low) * grade * 0.01, 8), SelectedUnitItem));
            return result;
        }

        /// <summary>
        /// Returns null when no grade is selected. Type IDs 10–40 map to one full-span percentage
        /// and IDs 50–80 to three segment percentages. Any other ID returns the empty list created
        /// at the start.
        /// </summary>
        public ObservableCollection<String> ASMEGradeCalculate(double low, double up)
        {
            ObservableCollection<String> result = new ObservableCollection<String>();

            if (CurrentAccuracyASMEGradeCN == null)
            {
                return null;
            }
            else
            {
                // Re-parses the selected item from its Description, and the switch reads the
                // TypeID of the parsed result.
                ASMEGradeType type = ASMEGradeType.Parse(CurrentAccuracyASMEGradeCN.Description);
                switch (type.TypeID)
                {
                    case 10: result = FullSpanCalculate(low, up, 0.1); break;
                    case 20: result = FullSpanCalculate(low, up, 0.25); break;
                    case 30: result = FullSpanCalculate(low, up, 0.5); break;
                    case 40: result = FullSpanCalculate(low, up, 1.0); break;

                    case 50: result = GetASMEGTreeSegmentTolerance(low, up, 2.0, 1.0, 2.0); break;
                    case 60: result = GetASMEGTreeSegmentTolerance(low, up, 3.0, 2.0, 3.0); break;
                    case 70: result = GetASMEGTreeSegmentTolerance(low, up, 4.0, 3.0, 4.0); break;
                    case 80: result = GetASMEGTreeSegmentTolerance(low, up, 5.0, 5.0, 5.0); break;
                }

                return result;
            }
        }

        /// <summary>
        /// Splits the span, measured upward from the smaller end, into 0–25%, 25–75% and 75–100%,
        /// each with its own percentage. For 0 to 100 with ID 50 (2, 1, 2), the lines are (0~25)
        /// ±2, (25~75) ±1 and (75~100) ±2. The list is also assigned to TorenceRangespanList
        /// directly, so it is published before Calculate assigns the same list again.
        /// </summary>
        private ObservableCollection<String> GetASMEGTreeSegmentTolerance(double low, double up, double value25, double value50, double value75)
        {
            string text = LanguageHelper.Manager.GetString("TolerenceIs");
            double result25 = double.NaN;
            double result50 = double.NaN;
            double result75 = double.NaN;

            double diff = Math.Abs(up - low);
            double lowTmp = low;
            // Using the smaller end lets a reversed range still produce ascending segments.
            if (up < low)
                lowTmp = up;
            TorenceRangespanList = new ObservableCollection<string>();

            result25 = Math.Round((diff * value25 * 0.01), 8);
            TorenceRangespanList.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", lowTmp, (lowTmp + diff * 0.25), SelectedUnitItem, text, result25, SelectedUnitItem));

            result50 = Math.Round((diff * value50 * 0.01), 8);
            TorenceRangespanList.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", (lowTmp + diff * 0.25), (lowTmp + diff * 0.75), SelectedUnitItem, text, result50, SelectedUnitItem));

            result75 = Math.Round((diff * value75 * 0.01), 8);
            TorenceRangespanList.Add(string.Format("({0}~{1}){2} {3} ±{4}{5}", (lowTmp + diff * 0.75), (lowTmp + diff), SelectedUnitItem, text, result75, SelectedUnitItem));

            return TorenceRangespanList;
        }



        /// <summary>
        /// Adds a reading-based part and a span-based part: set point × rdGrade% + |up − low| ×
        /// fsGrade%. For example, set point 50, rdGrade 0.5, range 0–100 and fsGrade 0.1 give 0.25
        /// + 0.1 ≈ 0.35. The set point is not made absolute, so a negative set point with a
        /// positive rdGrade lowers the total.
        /// </summary>
        public double CustomCalculate(double low, double up, double setPoint, double rdGrade, double fsGrade)
        {
            double result = 0;
            result = setPoint * rdGrade * 0.01 + Math.Abs(up - low) * fsGrade * 0.01;

            return result;
        }


        /// <summary>
        /// Finds the grade's index in the dial-gauge grade list, using exact double equality, and
        /// returns the entry at the same index in the parallel 0–90 table. That table must
        /// therefore be at least as long as the grade list. A grade that is not in the list is
        /// returned unchanged as its own percentage.
        /// </summary>
        public double GetAccuracyTolerance0_90(double value)
        {
            if (AccuracyHelper.DialPressureGaugeSystemAccuracyList.Contains(value))
                return AccuracyHelper.DialPressureGaugeSystemAccuracyListTolerance0_90[AccuracyHelper.DialPressureGaugeSystemAccuracyList.IndexOf(value)];
            else
                return value;
        }

        /// <summary>
        /// Same lookup against the 90–100 table, with the same fallback to the grade itself.
        /// </summary>
        public double GetAccuracyTolerance90_100(double value)
        {
            if (AccuracyHelper.DialPressureGaugeSystemAccuracyList.Contains(value))
                return AccuracyHelper.DialPressureGaugeSystemAccuracyListTolerance90_100[AccuracyHelper.DialPressureGaugeSystemAccuracyList.IndexOf(value)];
            else
                return value;
        }

        # endregion

        #region 事件
        //事件部分
        bool flag = false;
        int count = 0;  //输入非法后置1，在下一次按键前阻止继续输入
        int selectStart = 0;        //输入框输入值的时候光标的位置
        string textboxOldvalue = "";      //暂存按键前textbox的值，输入非法时用于还原textbox原来的值
        double result = 0;       //定义一个double型值，通过TryParse()方法会把字符串转换成double类型的值

        double functionStr = 0;  //输入判断时转换得到的double值

        /// <summary>
        /// TextChanged handler for the range and grade boxes. It compares the new text with the
        /// snapshot that KeyDownEvent took, then accepts, normalises or reverts the change. Setting
        /// textbox.Text here raises TextChanged again, and flag turns that nested call into a
        /// no-op. Every path that set flag clears it before leaving. A null sender falls back to
        /// the box from the last key press.
        /// </summary>
        public void PutInEvent(object sender, TextChangedEventArgs e)
        {
            if (sender == null)
            {
                if (currenttextsender != null)
                {
                    sender = currenttextsender;
                }
                else
                {
                    return;
                }
            }
            TextBox textbox = (TextBox)sender;

            if (flag)
                return;
            flag = true;
            string Suffix = "";      //用于正则表达式存储后缀的匹配，存储.和0之类的

            //通过结合tryparse()，serect()，TextBox.text.substring() 等函数实现在用户实际输入的时候的输入判断
            //输出判断两种情况（用于TextBox输入框）：
            //当TextBox输入框的文本值比之前的值多一位的时候
            if (textboxOldvalue.Length < textbox.Text.Length)
            {
                // After a rejected key, count stays 1 and any further growth is undone until the
                // next KeyDownEvent resets count to 0.
                if (count != 0)
                {
                    textbox.Text = textboxOldvalue;
                    textbox.SelectionStart = selectStart;
                    flag = false;
                    return;
                }
                //进一步判断是否可以转换成double型
                if (!double.TryParse(textbox.Text, out result))
                {

                    //只输入小数点时，自动补成"0."
                    if (textbox.Text == ".")
                    {
                        // A lone "." becomes "0." with the caret at the end. Execution then
                        // continues to the closing Calculate call.
                        functionStr = 0;
                        Suffix = ".";
                        textbox.Text = functionStr.ToString() + Suffix;
                        textbox.SelectionStart = textbox.Text.Length;
                        flag = false;
                    }
                    // 当需要负号，但是只输入一个时，不进行任何操作
                    else if (textbox.Text == "-")
                    {
                        // A lone "-" is kept so a negative number can still be typed; no
                        // recalculation is done.
                        flag = false;
                        return;

                    }
                    // 当需要负号，却输入两个时，文本框不改变
                    else if (textbox.Text == "--")
                    {
                        textbox.Text = textboxOldvalue;
                        textbox.SelectionStart = selectStart;
                        flag = false;
                        return;
                    }
                    // 当需要负小数，却输入"-."时，文本框不改变
                    else if (textbox.Text == "-.")
                    {
                        textbox.Text = textboxOldvalue;
                        textbox.SelectionStart = selectStart;
                        flag = false;
                        return;
                    }
                    // 当需要输入负数，却按下两次负号键，将自动转换成正数
                    else if (textbox.Text.Count(x => x.Equals('-')) == 2)
                    {
                        // A second minus sign toggles the old value's sign. For example, a
                        // previous value of "-12" becomes "12" with the caret at the start.
                        double.TryParse(textboxOldvalue, out functionStr);
                        functionStr = -functionStr;
                        textbox.Text = functionStr.ToString() + Suffix;
                        textbox.SelectionStart = 0;
                        flag = false;
                    }
                    //当需要输入小数点的，却按下两次小数点，变成一个小数点
                    else if (textbox.Text.Count(x => x.Equals('.')) == 2)
                    {
                        // The last two characters decide which branch runs, but both branches
                        // restore the pre-key text, so the second decimal point is always dropped.
                        string textboxText = textbox.Text.Substring(0, textbox.Text.Length - 1);
                        if (textbox.Text.Substring(textboxText.Length - 1, 2).Count(x => x.Equals('.')) == 2)
                        {
                            functionStr = Convert.ToDouble(textboxText.Substring(0, textboxOldvalue.Length - 1));
                            Suffix = ".";
                        }
                        else
                        {
                            functionStr = Convert.ToDouble(textboxOldvalue);
                        }
                        textbox.Text = textboxOldvalue;
                        textbox.SelectionStart = selectStart;
                        flag = false;
                    }
                    else
                    {
                        // Any other unparsable growth is rejected. If the old text was a number,
                        // it is rewritten from its parsed value, keeping a trailing dot (so "1."
                        // stays "1."), and count locks further input.
                        if (textboxOldvalue != "" && double.TryParse(textboxOldvalue, out result))
                        {
                            functionStr = Convert.ToDouble(textboxOldvalue);
                            //当输入框的值为小数的时候
                            if (textboxOldvalue.Substring(textboxOldvalue.Length - 1, 1) == ".")
                            {
                                Suffix = ".";
                            }
                            textbox.Text = functionStr.ToString() + Suffix;
                            textbox.SelectionStart = selectStart + 1;
                            count = 1;
                            flag = false;
                            return;
                        }
                        // When the old text was empty or unparsable, that old text is restored as
                        // it was.
                        textbox.Text = textboxOldvalue;
                        textbox.SelectionStart = selectStart + 1;
                        count = 1;
                        flag = false;
                        return;
                    }
                }
                // 可以转换成double类型的话
                else
                {
                    // Parsable growth. A value equal to zero, such as "0", "-0", "0." or "0.0", is
                    // left exactly as typed and recalculated at once.
                    functionStr = double.Parse(textbox.Text);
                    if (functionStr == 0)
                    {
                        flag = false;
                        Calculate();
                        return;
                    }
                    //当最后的输入等于"."的时候，textbox.text为转换成double之类的int值
                    if (textbox.Text.Substring(textbox.Text.Length - 1, 1) == ".")
                    {
                        // The new text ends in a dot, as when "12" becomes "12."; it is rebuilt
                        // from the old value plus the dot.
                        functionStr = Convert.ToDouble(textboxOldvalue);
                        Suffix = ".";
                        textbox.Text = functionStr.ToString() + Suffix;
                        textbox.SelectionStart = selectStart + 1;
                        flag = false;
                    }
                    else
                    {
                        // Other numeric input keeps its text, and the caret moves one place past
                        // where it was at key-down.
                        string fString = textbox.Text;
                        functionStr = Convert.ToDouble(textbox.Text);
                        textbox.Text = fString;
                        textbox.SelectionStart = selectStart + 1;
                        flag = false;
                    }
                }
            }
            // 当textbox输入框文本值没有变长的时候（如退格）
            else
            {
                // Reached when the text did not grow, as after a deletion. Here the caret position
                // is taken from the box itself, not from the key-down snapshot.
                selectStart = textbox.SelectionStart;   //存储退格键的时候光标位置
                string estr = textbox.Text.Substring(0, selectStart);  //获取光标前的文本
                // If the remaining text parses, it is rewritten. When the text before the caret
                // changes in the rewrite, the caret moves back by one.
                if (double.TryParse(textbox.Text, out functionStr))
                {
                    if (textbox.Text.Substring(textbox.Text.Length - 1, 1) == ".")
                    {
                        functionStr = Convert.ToDouble(textbox.Text.Substring(0, textbox.Text.Length - 1));
                        Suffix = ".";
                        textbox.Text = functionStr.ToString() + Suffix;
                        string eestr = textbox.Text.Substring(0, selectStart);
                        if (estr.Equals(eestr))
                            textbox.SelectionStart = selectStart;
                        else
                            textbox.SelectionStart = selectStart - 1;
                        // 退格键回退到小数点的时候
                    }
                    else
                    {
                        string functionStr2 = textbox.Text;

                        textbox.Text = functionStr2;
                        string eeestr = textbox.Text.Substring(0, selectStart);

                        if (estr.Equals(eeestr))
                            textbox.SelectionStart = selectStart;
                        else
                            textbox.SelectionStart = selectStart - 1;
                        flag = false;
                    }

                }
                else
                {
                    // Text left unparsable after a deletion, such as "" or "-", skips
                    // recalculation, so the previous results stay on screen.
                    flag = false;
                    return;
                }
                flag = false;
            }

            // Runs for accepted edits, including those that were normalised or reverted, so the
            // results follow the current box contents.
            Calculate();
        }



        /// <summary>
        /// Snapshots the box text and caret position and clears the rejection lock. It is expected
        /// to run before the TextChanged that the same key causes, because PutInEvent compares
        /// against these values.
        /// </summary>
        public void KeyDownEvent(object sender, KeyEventArgs e)
        {
            count = 0;
            TextBox textbox = (TextBox)sender;
            textboxOldvalue = textbox.Text;
            selectStart = textbox.SelectionStart;
            currenttextsender = sender;
        }


        /// <summary>
        /// Last text box that received a key; PutInEvent uses it when called with a null sender.
        /// </summary>
        object currenttextsender = null;

        /// <summary>
        /// Maps each display name from LanguageList to a XAML resource URI; a name that does not
        /// match leaves the current language unchanged.
        /// </summary>
        public void btnSelectLanguage(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedLanguage == "English")
            {
                LoadLanguageFile("pack://application:,,,/lang/en-US.xaml");
            }
            else if (SelectedLanguage == "简体中文(Simplified Chinese)")
            {
                LoadLanguageFile("pack://application:,,,/lang/zh-CHS.xaml");
            }
            else if (SelectedLanguage == "繁体中文(Traditional Chinese)")
            {
                LoadLanguageFile("pack://application:,,,/lang/zh-CHT.xaml");
            }
        }

        /// <summary>
        /// Replaces the first merged dictionary of the application resources, so at least one
        /// merged dictionary must already exist. Bound resource lookups then resolve against the
        /// new file.
        /// </summary>
        private void LoadLanguageFile(string languagefileName)
        {
            Application.Current.Resources.MergedDictionaries[0] = new ResourceDictionary()
            {
                Source = new Uri(languagefileName, UriKind.RelativeOrAbsolute)
            };
        }
        #endregion
    }
}
