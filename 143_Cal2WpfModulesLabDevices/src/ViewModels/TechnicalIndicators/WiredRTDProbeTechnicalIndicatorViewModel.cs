/*
 * Sets up the editing state for a wired RTD probe's technical indicator, for both a freshly
 * defaulted indicator and one the base class loaded from XML. The constructor first fills the
 * unit, graduation and wire-type lists, then points the indicator's range unit and graduation at
 * entries taken from those lists. Two commands keep related values in step: a range unit change
 * relabels the correction value's unit, and a graduation change renames the device model. Writing
 * copies the range text into the device's Reserve1 field before the base class serializes the
 * indicator. Validation rejects a missing, empty or inverted range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Selbera.Domain;
using Selbera.Domain.Thermology;


using Cal2.Device.Base.Attributes;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase.Configuration;

using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicator("IRTDProbe")]
    public class WiredRTDProbeTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        #region fields

        private List<Unit> _TemperatureUnitList;
        private List<UUTType> _GraduationTypeList;

        private List<RTDWireType> _WireTypeList;
        #endregion

        #region comands

        public IDelegateCommand EditCorrectionValueCommand { get; private set; }
        public IDelegateCommand RangeUnitChangedCommand { get; private set; }
        public IDelegateCommand GraduationTypeChangedCommand { get; private set; }
        #endregion

        #region properties

        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get { return "IWiredRTDProbe"; }
        }

        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, () => TemperatureUnitList); }
        }

        public List<UUTType> GraduationTypeList
        {
            get { return _GraduationTypeList; }
            set { SetPropertyValue(ref _GraduationTypeList, value, () => GraduationTypeList); }
        }

        public List<RTDWireType> WireTypeList
        {
            get { return _WireTypeList; }
            set { SetPropertyValue(ref _WireTypeList, value, () => WireTypeList); }
        }
        #endregion

        #region constructor
        public WiredRTDProbeTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            EditCorrectionValueCommand = new DelegateCommand(EditCorrectionValue);
            RangeUnitChangedCommand = new DelegateCommand(RangeUnitChanged);
            GraduationTypeChangedCommand = new DelegateCommand(GraduationTypeChanged);

            // The shared unit array is copied into a new list, so changes to this list do not
            // touch the shared array.
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            // Graduations are the sub-types of one temperature UUT type, minus the entry whose
            // UUTTypeID is 20029999. If no entry has that ID, FirstOrDefault yields null and
            // Remove(null) simply returns false.
            GraduationTypeList = UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList.ToList();
            var r100 =GraduationTypeList.FirstOrDefault((t) => (t.UUTTypeID == 20029999));
            GraduationTypeList.Remove(r100);

            WireTypeList = RTDWireType.GetRTDWireTypes();

            if (TechnicalIndicator == null)
            {
                var tiToAdd = new WiredRTDProbeTechnicalIndicator();
                TechnicalIndicator = tiToAdd;
                // A new probe defaults to -200 to 850 in Celsius (second unit of the K, C, F list),
                // four-wire connection and the first graduation.
                tiToAdd.Range = new TemperatureRange(-200, 850, TemperatureUnitList.ElementAtOrDefault(1));
                tiToAdd.GraduationType = GraduationTypeList.FirstOrDefault();
                tiToAdd.WireType = RTDWireType.Wire4;

                // set default value of new CorrectionValue
                tiToAdd.CorrectionValue = TempFieldProbeCorrectionValue.GetNewCorrectionValue(tiToAdd.Range.Unit.Display);
            }
            else
            {
                var ti = TechnicalIndicator as WiredRTDProbeTechnicalIndicator;

                // The unit is matched by Display text, so ToUnit receives the instance held in
                // TemperatureUnitList rather than the deserialized unit.
                var rangeUnit = TemperatureUnitList.FirstOrDefault((t) => (t.Display == ti.Range.Unit.Display));
                ti.Range = ti.Range.ToUnit(rangeUnit);

                // The deserialized wire type is replaced by whatever Parse returns for its ID, so
                // only the ID is kept from the stored value.
                ti.WireType = RTDWireType.Parse(ti.WireType.ID);

                // A stored graduation is swapped for the list entry with the same UUTTypeID, and a
                // missing one falls back to the first entry. If the stored ID is not in the list,
                // FirstOrDefault yields null.
                if (ti.GraduationType == null)
                    ti.GraduationType = GraduationTypeList.FirstOrDefault();
                else
                    ti.GraduationType = GraduationTypeList.FirstOrDefault((t) => t.UUTTypeID == ti.GraduationType.UUTTypeID);
            }

            // For a device that has no ID yet, the model name follows the graduation and
            // overwrites any model already set.
            if (string.IsNullOrEmpty(NewLabDevice.DeviceID))
            {
                var ti = TechnicalIndicator as WiredRTDProbeTechnicalIndicator;
                NewLabDevice.Model = ti.GraduationType.Name;
            }
        }
        #endregion

        #region methods for commands

        /// <summary>
        /// Edits a copy of the correction value in a modal dialog. The indicator's value is
        /// replaced only when the dialog returns true, and exceptions go to the shared handler.
        /// </summary>
        public void EditCorrectionValue()
        {
            try
            {
                var correctionValue = ((TechnicalIndicator as WiredRTDProbeTechnicalIndicator).CorrectionValue).Copy();
                ProbeCorrectionEditViewModel vm = new ProbeCorrectionEditViewModel(correctionValue);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ProbeCorrectionEditView", vm);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    (TechnicalIndicator as WiredRTDProbeTechnicalIndicator).CorrectionValue = vm.CorrectionValue;
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Runs after the range unit changes. Only the correction value's unit text is assigned
        /// here; for example, switching the range to F sets the correction unit to F's display
        /// text.
        /// </summary>
        public void RangeUnitChanged()
        {
            var ti = TechnicalIndicator as WiredRTDProbeTechnicalIndicator;

            ti.CorrectionValue.Unit = ti.Range.Unit.Display;
        }

        /// <summary>
        /// Sets the model name to the selected graduation's name for any device, with or without an
        /// ID, unlike the constructor, which does this only for devices without an ID.
        /// </summary>
        public void GraduationTypeChanged()
        {
            var ti = TechnicalIndicator as WiredRTDProbeTechnicalIndicator;
            NewLabDevice.Model = ti.GraduationType.Name;
        }
        #endregion

        #region methods
        public override void ReadTechnicalIndicator()
        {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(WiredRTDProbeTechnicalIndicator));
        }

        public override void WriteTechnicalIndicator()
        {
            var ti = TechnicalIndicator as WiredRTDProbeTechnicalIndicator;
            // Reserve1 receives the range's string form before serialization, so the device record
            // holds the range alongside the indicator data.
            NewLabDevice.Reserve1 = ti.Range.ToString();

            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        public override bool ValidData()
        {
            var ti = TechnicalIndicator as WiredRTDProbeTechnicalIndicator;
            if (ti == null)
                return false;

            string errMsg = "";

            // A range fails when it is null, empty, or when Lower is not below Upper. For example,
            // -200 to -200 and 850 to -200 both fail, while -200 to 850 passes.
            if ((ti.Range == null || ti.Range.IsEmpty()) || (ti.Range.Lower >= ti.Range.Upper))
            {
                errMsg += LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_INVALID_RANGE_MSG") + "\r\n";
            }

            // Messages are collected first, so a single error box shows every failed check before
            // the method returns false.
            if (errMsg.Length > 0)
            {
                ACalMessageBox.ShowError(errMsg);
                return false;
            }

            return true;
        }
        #endregion
    }
}
