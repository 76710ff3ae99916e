/*
 * Edits the technical indicator of a resistance-thermometer lab device: range, wire type,
 * graduation type, R0 and the coefficients a, b and c. The constructor first fills the unit,
 * graduation-type and wire-type lists. It then either builds a new RTDTechnicalIndicator and loads
 * the graduation type's defaults, or converts a stored indicator's range to the matching listed
 * unit and rebuilds its wire type. Commands from the view reload the defaults, start an external
 * conversion tool, or align the range units. ValidData checks the range and R0, and
 * WriteTechnicalIndicator copies the range text into Reserve1 before writing the quantizable node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Core;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Selbera.Domain;
using Selbera.Domain.Thermology;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;


using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Helpers;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators {
    /// <summary>
    /// Shared by the RTD and CVD editors, which differ only in the IsCVD flag set from the
    /// interface ID.
    /// </summary>
    public class RTDTechnicalIndicatorViewModelBase : TechnicalIndicatorViewModelBase {
        /// <summary>
        /// Starts Collapsed and is switched to Visible by SetabcVisibility at the end of the
        /// constructor and on each graduation change.
        /// </summary>
        private Visibility _abcVisibility = Visibility.Collapsed;

        #region Command Properties        
        public IDelegateCommand ResetDefaultArgsCommand { get; private set; }

        public IDelegateCommand GraduationTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand OpenTemperatureSensorConversionCommand { get; private set; }

        public IDelegateCommand TemperatureRangeUnitChangedCommand { get; private set; }
        #endregion

        /// <summary>
        /// The CVD subclass does not override this, so RTD and CVD indicators are read and written
        /// under the same node ID.
        /// </summary>
        protected override string QuantizableTechnicalIndicatorNodeID {
            get {
                return "IIndustryRTDQ";
            }
        }


        #region TemperatureUnitList DependencyProperty定義
        /// <summary>
        /// Filled with a copy of UnitsArrayKCF; the constructor also uses it to match a stored
        /// range's unit by Display text.
        /// </summary>
        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue<List<Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }
        #endregion

        #region RTDGraduationTypeList DependencyProperty定義
        /// <summary>
        /// Holds the graduation types that support custom conversion arguments, minus ID 20029999.
        /// </summary>
        private List<UUTType> _RTDGraduationTypeList;
        public List<UUTType> RTDGraduationTypeList {
            get { return _RTDGraduationTypeList; }
            set { SetPropertyValue<List<UUTType>>(ref _RTDGraduationTypeList, value, "RTDGraduationTypeList"); }
        }
        #endregion

        #region WireTypeList DependencyProperty定義
        private List<RTDWireType> _WireTypeList;
        public List<RTDWireType> WireTypeList {
            get { return _WireTypeList; }
            set { SetPropertyValue<List<RTDWireType>>(ref _WireTypeList, value, "WireTypeList"); }
        }
        #endregion

        public Visibility abcVisibility {
            get {
                return _abcVisibility;
            }
            set {
                SetPropertyValue<Visibility>(ref _abcVisibility, value, () => this.abcVisibility);
            }
        }

        private List<int> CuList = new List<int>() { 20022000, 20022010, 20022020, 20022030 };


        #region IsCu DependencyProperty定義
        public bool IsCu {
            get {
                return false;
            }
        }
        #endregion

        #region IsCVD DependencyProperty定義
        private bool _IsCVD;
        public bool IsCVD {
            get { return _IsCVD; }
            set { SetPropertyValue<bool>(ref _IsCVD, value, () => this.IsCVD); }
        }
        #endregion

        #region Constructor
        public RTDTechnicalIndicatorViewModelBase(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument) {

            // A type-name comparison, so a rename of ICVDSensor changes the ID this code expects.
            IsCVD = attr.InterfaceID == (typeof(ICVDSensor).Name);


            // Each command wraps one of the private handlers in the Command Function region.
            ResetDefaultArgsCommand = new DelegateCommand(ResetDefaultArgs);
            GraduationTypeSelectionChangedCommand = new DelegateCommand(GraduationTypeSelectionChanged);
            OpenTemperatureSensorConversionCommand = new DelegateCommand(OpenTemperatureSensorConversion);
            TemperatureRangeUnitChangedCommand = new DelegateCommand(TemperatureRangeUnitChanged);

            // Must be filled before the else branch below, which searches this list for the stored
            // unit.
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            // 20029999 is removed from the selectable list but is still the graduation type of a
            // new indicator, whose defaults ResetDefaultArgs then loads.
            RTDGraduationTypeList = TSensorConverterHelper.GetSupportCustomConversionArgsRTDTypeList();
            // If no entry has this ID, Remove deletes nothing and the list stays as loaded.
            UUTType customTypy = RTDGraduationTypeList.FirstOrDefault(t => t.UUTTypeID == 20029999);
            RTDGraduationTypeList.Remove(customTypy);

            WireTypeList = RTDWireType.GetRTDWireTypes();

            // A null indicator means there is nothing to edit yet, so a new one is built with
            // defaults.
            if (TechnicalIndicator == null) {
                var ti = new RTDTechnicalIndicator();
                TechnicalIndicator = ti;
                // ResetDefaultArgs overwrites this range with the graduation type's TMin..TMax, so
                // -200..850 °C stays only when the list is null.
                ti.Range = new TemperatureRange(-200, 850, TemperatureUnit.C);
                if (RTDGraduationTypeList != null) {
                    ti.WireType = RTDWireType.Wire4;
                    ResetDefaultArgs();
                }
            } else {
                RTDTechnicalIndicator ti = TechnicalIndicator as RTDTechnicalIndicator;
                // Finds the listed unit whose Display text equals the stored range unit's, then
                // converts the range to that unit.
                Unit tUnit = TemperatureUnitList.FirstOrDefault(t => t.Display == ti.Range.Unit.Display);
                ti.Range = ti.Range.ToUnit(tUnit);

                // Replaces the stored wire type with the instance RTDWireType.Parse returns for
                // its ID.
                ti.WireType = RTDWireType.Parse(ti.WireType.ID);
            }

            // An empty DeviceID marks a device not yet saved. Its model is set to "CVD" for RTD
            // and CVD editors alike.
            if (String.IsNullOrEmpty(NewLabDevice.DeviceID)) {
                NewLabDevice.Model = "CVD";
            }


            SetabcVisibility();
        }
        #endregion

        #region Implement assistance function

        public override void ReadTechnicalIndicator() {
            // The "as" cast leaves TechnicalIndicator null if the base returns another type.
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(RTDTechnicalIndicator)) as RTDTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator() {
            //填入 Range
            NewLabDevice.Reserve1 = (TechnicalIndicator as RTDTechnicalIndicator).Range.ToString();
            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        /// <summary>
        /// Collects every message before showing any. For example, a range of 100..50 with R0 = 0
        /// yields both messages joined by CRLF in one error box, and the method returns false.
        /// </summary>
        public override bool ValidData() {

            var ti = TechnicalIndicator as RTDTechnicalIndicator;
            // An indicator of the wrong type fails silently, with no message shown.
            if (ti == null) return false;

            string mgs = "";

            //檢查 Range 設定
            if (ti.Range == null || ti.Range.IsEmpty() || ti.Range.Lower >= ti.Range.Upper) {
                mgs += LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_INVALID_RANGE_MSG") + "\r\n";
            }

            //檢查 RTD 參數設定
            if (ti.R0 <= 0) {
                mgs += LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_INVALID_CERT_PARAMETER_MSG") + "\r\n";
            }


            if (mgs.Length > 0) {
                ACalMessageBox.ShowError(mgs);
                return false;
            }

            return true;
        }
        #endregion

        #region Command Function

        /// <summary>
        /// Loads the defaults of the selected graduation type, replacing range, R0 and a, b, c.
        /// </summary>
        private void ResetDefaultArgs() {

            var ti = TechnicalIndicator as RTDTechnicalIndicator;

            // The conversion is chosen by the graduation type's numeric ID, and its default
            // arguments feed every assignment below.
            RTDConverterBase rtdCnv = TSensorConverterHelper.GetRTDConversion(ti.GraduationType.UUTTypeID);
            var args = rtdCnv.GetSensorDefaultArgs() as RTDConversionArgs;
            ti.Range = new TemperatureRange(args.TMin, args.TMax, args.TUnit);
            ti.R0 = args.R0;
            ti.a = args.a;
            ti.b = args.b;
            ti.c = args.c;

        }

        /// <summary>
        /// Picking a new graduation type discards any R0, a, b, c or range the user typed, because
        /// ResetDefaultArgs replaces them.
        /// </summary>
        private void GraduationTypeSelectionChanged() {
            var ti = TechnicalIndicator as RTDTechnicalIndicator;
            if (ti == null) return;
            ResetDefaultArgs();
            SetabcVisibility();
        }

        /// <summary>
        /// Any exception, such as a missing executable, goes to ExceptionHelper instead of escaping
        /// the command.
        /// </summary>
        private void OpenTemperatureSensorConversion() {
            try {
                System.Diagnostics.ProcessStartInfo myProcess = new System.Diagnostics.ProcessStartInfo();
                // EmbedToolsPath is joined without a separator, so it must already end with one.
                myProcess.FileName = Cal2FileSystem.Instance.EmbedToolsPath + "TemperatureSensorConversion\\Program\\TemperatureSensorConversion.exe";
                // The command-line arguments come from the indicator's current values.
                myProcess.Arguments = (TechnicalIndicator as TSensorTechnicalIndicator).CreateTemperatureSensorConversionArguments();
                myProcess.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
                System.Diagnostics.Process.Start(myProcess);
            } catch (Exception ex) {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void TemperatureRangeUnitChanged() {
            TSensorTechnicalIndicator ti = TechnicalIndicator as TSensorTechnicalIndicator;
            // Gives Upper the same Unit object as Lower, so both ends share one unit after the
            // user changes it.
            ti.Range.Upper.Unit = ti.Range.Lower.Unit;
        }
        #endregion

        private void SetabcVisibility() {
            // Always Visible, whatever the graduation type.
            abcVisibility = Visibility.Visible;
        }
    }
}
