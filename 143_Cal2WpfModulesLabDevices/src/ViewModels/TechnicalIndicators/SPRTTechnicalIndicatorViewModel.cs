/*
 * Backs the editing view for a platinum-resistance technical indicator of a lab device. The
 * constructor builds commands and choice lists, then either creates a default indicator or
 * normalizes a loaded one. The low-range and high-range type selections set coefficient labels and
 * field visibility and zero coefficients the chosen type does not use. When fired from the view,
 * they also snap one bound of the temperature range. ValidData copies the W100 text into the
 * indicator and checks the range and Rtp. WriteTechnicalIndicator then stores the range text on
 * the device and writes the indicator through the base class.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Windows.Mvvm;
using System.Xml;
using System.Linq;
using Cal2.Device.Base.Attributes;
using System.Windows;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    /// <summary>
    /// Tags the view model with the indicator name "IPlatinumThermalResistance";
    /// QuantizableTechnicalIndicatorNodeID below uses the same name with a trailing Q.
    /// </summary>
    [TechnicalIndicator("IPlatinumThermalResistance")]
    public class SPRTTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        /// <summary>
        /// Low-range choices; None is the entry that makes LRTypeSelectionChanged hide and zero
        /// both low-range coefficients and move the lower bound to 0 °C.
        /// </summary>
        private List<SPRT_LR_Type> _LRTypeList = new List<SPRT_LR_Type>() { SPRT_LR_Type.A4B4, SPRT_LR_Type.A5B5, SPRT_LR_Type.None };
        public List<SPRT_LR_Type> LRTypeList { get { return _LRTypeList; } }

        /// <summary>
        /// High-range choices, in the same order as the branches of HRTypeSelectionChanged, which
        /// go from four coefficient fields plus W660_323 down to a single field.
        /// </summary>
        private List<SPRT_HR_Type> _HRTypeList = new List<SPRT_HR_Type>() { SPRT_HR_Type.A6B6C6D6W660_323, SPRT_HR_Type.A7B7C7, SPRT_HR_Type.A8B8, SPRT_HR_Type.A9B9, SPRT_HR_Type.A10, SPRT_HR_Type.A11 };
        public List<SPRT_HR_Type> HRTypeList { get { return _HRTypeList; } }



        private List<Unit> _TemperatureUnitList;
        private List<SPRTGraduationType> _SPRTGraduationTypeList;
        private List<RTDWireType> _WireTypeList;

        /// <summary>
        /// Both branches below end by calling the selection handlers with false, so labels,
        /// visibility and unused coefficients match the stored types while the stored range stays
        /// untouched.
        /// </summary>
        public SPRTTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            GraduationTypeSelectionChangedCommand = new DelegateCommand(GraduationTypeSelectionChanged);
            LRTypeSelectionChangedCommand = new DelegateCommand(LRTypeSelectionChanged);
            HRTypeSelectionChangedCommand = new DelegateCommand(HRTypeSelectionChanged);
            OpenTemperatureSensorConversionCommand = new DelegateCommand(OpenTemperatureSensorConversion);
            TemperatureRangeUnitChangedCommand = new DelegateCommand(TemperatureRangeUnitChanged);
               
            // A new list is built from the KCF units array and becomes the item source for the
            // range unit selector.
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            SPRTGraduationTypeList = SPRTGraduationType.GetResistanceGraduationTypes();
            WireTypeList = RTDWireType.GetRTDWireTypes();

            // Default indicator: -200 to 420 °C, four-wire, A4B4 and A8B8. These bounds are the
            // same ones the handlers would pick for those types (-200 °C lower for A4B4, 420 °C
            // upper for A8B8).
            if (TechnicalIndicator == null)
            {
                SPRTTechnicalIndicator ti = new SPRTTechnicalIndicator();
                TechnicalIndicator = ti;
                ti.Range = new TemperatureRange(-200, 420, TemperatureUnit.C);
                ti.WireType = RTDWireType.Wire4;

                ti.LRType = SPRT_LR_Type.A4B4;
                ti.HRType = SPRT_HR_Type.A8B8;
            }
            else
            {
                SPRTTechnicalIndicator ti = TechnicalIndicator as SPRTTechnicalIndicator;

                // The unit is matched by display text rather than by reference, and the range is
                // converted into that list entry.
                Unit u = TemperatureUnitList.FirstOrDefault(t => t.Display == ti.Range.Unit.Display);
                ti.Range = ti.Range.ToUnit(u);

                // Replaces the loaded wire type with whatever RTDWireType.Parse returns for its
                // ID.
                ti.WireType = RTDWireType.Parse(ti.WireType.ID);
                // W100 is edited as text; when the indicator has no W100, W100String stays null.
                if (ti.W100.HasValue) W100String = ti.W100.Value.ToString();
            }
            LRTypeSelectionChanged(false);
            HRTypeSelectionChanged(false);
        }
        /// <summary>
        /// Text form of W100; it reaches the indicator only when ValidData runs.
        /// </summary>
        private string _W100String;

        #region Properties

        /// <summary>
        /// Node id the base class uses when reading and writing the quantizable indicator XML.
        /// </summary>
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get { return "IPlatinumThermalResistanceQ"; }
        }

        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, () => TemperatureUnitList); }
        }

        public List<SPRTGraduationType> SPRTGraduationTypeList
        {
            get { return _SPRTGraduationTypeList; }
            set { SetPropertyValue(ref _SPRTGraduationTypeList, value, () => SPRTGraduationTypeList); }
        }

        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue(ref _WireTypeList, value, () => WireTypeList); }
        }


        /// <summary>
        /// Label for the first high-range coefficient field, set by HRTypeSelectionChanged, for
        /// example "a8" under A8B8 or "a11" under A11.
        /// </summary>
        private string _a;
        public string a
        {
            get { return _a; }
            set { SetPropertyValue(ref _a, value, () => a); }
        }
        
        private string _b;
        public string b
        {
            get { return _b; }
            set { SetPropertyValue(ref _b, value, () => b); }
        }

        private string _c;
        public string c
        {
            get { return _c; }
            set { SetPropertyValue(ref _c, value, () => c); }
        }

        /// <summary>
        /// Label for the first low-range coefficient, "a4" under A4B4 and "a5" under A5B5; b4 holds
        /// the matching second label.
        /// </summary>
        private string _a4;
        public string a4
        {
            get { return _a4; }
            set { SetPropertyValue(ref _a4, value, () => a4); }
        }

        private string _b4;
        public string b4
        {
            get { return _b4; }
            set { SetPropertyValue(ref _b4, value, () => b4); }
        }

        public string W100String
        {
            get { return _W100String; }
            set { SetPropertyValue(ref _W100String, value, () => W100String); }
        }

        /// <summary>
        /// The a, b, c and d visibilities and W660_323Visibility are driven by
        /// HRTypeSelectionChanged; a4Visibility and b4Visibility are driven by
        /// LRTypeSelectionChanged.
        /// </summary>
        private Visibility _aVisibility;
        public Visibility aVisibility
        {
            get { return _aVisibility; }
            set { SetPropertyValue(ref _aVisibility, value, () => aVisibility); }
        }

        private Visibility _bVisibility;
        public Visibility bVisibility
        {
            get { return _bVisibility; }
            set { SetPropertyValue(ref _bVisibility, value, () => bVisibility); }
        }

        private Visibility _cVisibility;
        public Visibility cVisibility
        {
            get { return _cVisibility; }
            set { SetPropertyValue(ref _cVisibility, value, () => cVisibility); }
        }

        private Visibility _dVisibility;
        public Visibility dVisibility
        {
            get { return _dVisibility; }
            set { SetPropertyValue(ref _dVisibility, value, () => dVisibility); }
        }

        private Visibility _a4Visibility;
        public Visibility a4Visibility
        {
            get { return _a4Visibility; }
            set { SetPropertyValue(ref _a4Visibility, value, () => a4Visibility); }
        }

        private Visibility _b4Visibility;
        public Visibility b4Visibility
        {
            get { return _b4Visibility; }
            set { SetPropertyValue(ref _b4Visibility, value, () => b4Visibility); }
        }

        private Visibility _W660_323Visibility;
        public Visibility W660_323Visibility
        {
            get { return _W660_323Visibility; }
            set { SetPropertyValue(ref _W660_323Visibility, value, () => W660_323Visibility); }
        }

        #endregion

        #region Commands

        public IDelegateCommand GraduationTypeSelectionChangedCommand { get; private set; }
        /// <summary>
        /// The LR and HR commands call the parameterless overloads, which pass true, so a selection
        /// made in the view moves a range bound.
        /// </summary>
        public IDelegateCommand LRTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand HRTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand OpenTemperatureSensorConversionCommand { get; private set; }
        public IDelegateCommand TemperatureRangeUnitChangedCommand { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// After a successful read, the handlers run with false so labels and visibility follow the
        /// read types without altering the read range.
        /// </summary>
        public override void ReadTechnicalIndicator()
        {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(SPRTTechnicalIndicator)) as SPRTTechnicalIndicator;

            if (TechnicalIndicator != null)
            {
                LRTypeSelectionChanged(false);
                HRTypeSelectionChanged(false);
            }
        }

        public override void WriteTechnicalIndicator()
        {
            // Stores the range text in the device's Reserve1 before the indicator XML is written;
            // TechnicalIndicator is expected to be an SPRTTechnicalIndicator here.
            NewLabDevice.Reserve1 = (TechnicalIndicator as SPRTTechnicalIndicator).Range.ToString();
            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        /// <summary>
        /// Collects every problem into one message and shows it once. The range fails when it is
        /// null, empty, or when Lower &gt;= Upper (for example -200 to -200). Rtp must be above
        /// zero.
        /// </summary>
        public override bool ValidData()
        {
            SPRTTechnicalIndicator ti = TechnicalIndicator as SPRTTechnicalIndicator;
            if (ti == null)
                return false;

            string msg = "";
            if (ti.Range == null || ti.Range.IsEmpty() || ti.Range.Lower >= ti.Range.Upper)
            {
                msg += LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_INVALID_RANGE_MSG") + "\r\n";
            }
            if (ti.Rtp <= 0.0)
            {
                msg += LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_INVALID_CERT_PARAMETER_MSG") + "\r\n";
            }
          
            // W100 is copied even when validation then fails. Text that does not parse under the
            // current culture becomes null without a message: "1.39" gives 1.39, while "abc" gives
            // null.
            double x;
            if (!string.IsNullOrEmpty(W100String) && double.TryParse(W100String, out x))
            {
                ti.W100 = x;
            }
            else
            {
                ti.W100 = null;
            }

            if (msg.Length > 0)
            {
                ACalMessageBox.ShowError(msg);
                return false;
            }

            return true;
        }

        private void GraduationTypeSelectionChanged()
        {
        }

        #region LRType

        /// <summary>
        /// Command entry point; passes true so the lower bound follows the new type.
        /// </summary>
        private void LRTypeSelectionChanged()
        {
            LRTypeSelectionChanged(true);
        }

        private void LRTypeSelectionChanged(bool updateRange)
        {
            SPRTTechnicalIndicator ti = TechnicalIndicator as SPRTTechnicalIndicator;
            if (ti == null)
                return;

            // Every branch assigns t, so the bound check below is decided only by updateRange and
            // by whether the current lower bound already equals t.
            Temperature t = Temperature.Empty;
            if (ti.LRType == SPRT_LR_Type.A4B4 || ti.LRType == SPRT_LR_Type.A5B5)
            {
                if (ti.LRType == SPRT_LR_Type.A4B4)
                {
                    a4 = "a4";
                    b4 = "b4";
                    t = new Temperature(-200, TemperatureUnit.C);
                }
                else
                {
                    a4 = "a5";
                    b4 = "b5";
                    t = new Temperature(-40, TemperatureUnit.C);
                }
                b4Visibility = a4Visibility = Visibility.Visible;
            }
            else
            {
                // None zeroes both low-range coefficients, so values entered under an earlier type
                // are not kept.
                ti.a4 = ti.b4 = 0;
                b4Visibility = a4Visibility = Visibility.Collapsed;
                t = new Temperature(0, TemperatureUnit.C);
            }

            if (!t.IsEmpty() && updateRange)
            {
                // The upper bound is converted into the unit of t so both bounds share Celsius.
                // For example, with a range of 73.15 K to 693.15 K and A4B4 chosen, the range
                // becomes -200 °C to 420 °C.
                if (ti.Range.Lower != t)
                {
                    ti.Range.Lower = t;
                    ti.Range.Upper = ti.Range.Upper.ToOtherUnit(t.Unit);
                }
            }
        }

        #endregion

        #region HRType

        /// <summary>
        /// Command entry point; passes true so the upper bound follows the new type.
        /// </summary>
        private void HRTypeSelectionChanged()
        {
            HRTypeSelectionChanged(true);
        }

        private void HRTypeSelectionChanged(bool updateRange)
        {
            SPRTTechnicalIndicator ti = TechnicalIndicator as SPRTTechnicalIndicator;
            if (ti == null)
                return;

            // Everything is collapsed first and each branch reopens only its own fields; if HRType
            // matches no branch, all stay hidden and t stays empty, so the range is left alone.
            aVisibility = bVisibility = cVisibility = dVisibility = W660_323Visibility = Visibility.Collapsed;

            Temperature t = Temperature.Empty;
            if (ti.HRType == SPRT_HR_Type.A6B6C6D6W660_323)
            {
                aVisibility = bVisibility = cVisibility = dVisibility = W660_323Visibility = Visibility.Visible;
                a = "a6";
                b = "b6";
                c = "c6";

                t = new Temperature(960, TemperatureUnit.C);
            }
            else if(ti.HRType == SPRT_HR_Type.A7B7C7)
            {
                aVisibility = bVisibility = cVisibility = Visibility.Visible;
                a = "a7";
                b = "b7";
                c = "c7";

                // Each narrower type zeroes the coefficients it hides, such as d and W660_323
                // here, so stale values are not written with the indicator.
                ti.W660_323 = ti.d = 0;
                t = new Temperature(660, TemperatureUnit.C);
            }
            else if(ti.HRType == SPRT_HR_Type.A8B8)
            {
                aVisibility = bVisibility = Visibility.Visible;
                a = "a8";
                b = "b8";

                ti.W660_323 = ti.d = ti.c = 0;
                t = new Temperature(420, TemperatureUnit.C);
            }
            else if (ti.HRType == SPRT_HR_Type.A9B9)
            {
                aVisibility = bVisibility = Visibility.Visible;
                a = "a9";
                b = "b9";

                ti.W660_323 = ti.d = ti.c = 0;
                t = new Temperature(232, TemperatureUnit.C);
            }
            else if (ti.HRType == SPRT_HR_Type.A10)
            {
                aVisibility = Visibility.Visible;
                a = "a10";

                ti.W660_323 = ti.d = ti.c = ti.b = 0;
                t = new Temperature(157, TemperatureUnit.C);
            }
            else if (ti.HRType == SPRT_HR_Type.A11)
            {
                aVisibility = Visibility.Visible;
                a = "a11";

                ti.W660_323 = ti.d = ti.c = ti.b = 0;
                t = new Temperature(30, TemperatureUnit.C);
            }

            if (!t.IsEmpty() && updateRange)
            {
                // Example: with a range of -200 to 420 °C and A7B7C7 chosen, the upper bound
                // becomes 660 °C and the lower bound is converted to °C, staying at -200.
                if (ti.Range.Upper != t)
                {
                    ti.Range.Upper = t;
                    ti.Range.Lower = ti.Range.Lower.ToOtherUnit(t.Unit);
                }
            }
        }

        #endregion

        /// <summary>
        /// Starts the conversion tool minimized from the embedded tools folder, with arguments
        /// built by the indicator. Failures in building the path or arguments, or in starting the
        /// process, go to ExceptionHelper instead of propagating to the view.
        /// </summary>
        private void OpenTemperatureSensorConversion()
        {
            try
            {
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                psi.FileName = Cal2FileSystem.Instance.EmbedToolsPath + @"TemperatureSensorConversion\Program\TemperatureSensorConversion.exe";
                psi.Arguments = (TechnicalIndicator as TSensorTechnicalIndicator).CreateTemperatureSensorConversionArguments();
                psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;

                System.Diagnostics.Process.Start(psi);
            }
            catch(Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Assigns the lower bound's unit object to the upper bound so both bounds carry the unit
        /// picked in the view.
        /// </summary>
        private void TemperatureRangeUnitChanged()
        {
            (TechnicalIndicator as TSensorTechnicalIndicator).Range.Upper.Unit = (TechnicalIndicator as TSensorTechnicalIndicator).Range.Lower.Unit;
        }

        #endregion
    }
}
