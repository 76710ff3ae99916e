/*
 * Sets up the editing state for a wired TC probe's technical indicator, either building a default
 * one or adjusting one the base class loaded from XML. The constructor fills the unit and
 * graduation lists first, then points a loaded indicator's range unit and graduation at entries of
 * those lists. Two commands keep related values aligned: a range unit change relabels the
 * correction value's unit, and a graduation change renames the device model. Writing stores the
 * range text in the device's Reserve1 field before the base class serializes the indicator.
 * Validation rejects a missing, empty or inverted range.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;

using Selbera.Domain.Thermology;
using Selbera.Domain;

using Cal2.Device.Base.Attributes;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase.Configuration;


using Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicator("ITCProbe")]
    public class WiredTCProbeTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        #region fields

        private List<Unit> _TemperatureUnitList;
        private List<UUTType> _GraduationTypeList;

        #endregion

        #region comands

        public IDelegateCommand EditCorrectionValueCommand { get; private set; }
        public IDelegateCommand RangeUnitChangedCommand { get; private set; }
        public IDelegateCommand GraduationTypeChangedCommand { get; private set; }
        #endregion

        #region properties

        protected override string QuantizableTechnicalIndicatorNodeID
        {
            // The base class's quantizable read and write helpers use this ID to find this
            // indicator's data.
            get { return "IWiredTCProbe"; }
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

        #endregion

        #region constructors

        public WiredTCProbeTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            EditCorrectionValueCommand = new DelegateCommand(EditCorrectionValue);
            RangeUnitChangedCommand = new DelegateCommand(RangeUnitChanged);
            GraduationTypeChangedCommand = new DelegateCommand(GraduationTypeChanged);

            // The shared unit array is copied into a new list, so this view model holds its own
            // list instance.
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            // Graduations join the sub-types of two temperature UUT types, with those of 200000
            // first. The default graduation for a new indicator therefore comes from that first
            // group, and no entry is removed.
            GraduationTypeList = UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList.ToList();
            GraduationTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList.ToList());

            if (TechnicalIndicator == null)
            {
                var tiToAdd = new WiredTCProbeTechnicalIndicator();
                TechnicalIndicator = tiToAdd;
                // A new range is 0 to 1100 in TemperatureUnit.C, taken directly rather than from
                // TemperatureUnitList. Only a loaded indicator is matched against the list in the
                // else branch.
                tiToAdd.Range = new TemperatureRange(0, 1100, TemperatureUnit.C);
                tiToAdd.GraduationType = GraduationTypeList.FirstOrDefault();
                // set default value of new CorrectionValue
                tiToAdd.CorrectionValue = TempFieldProbeCorrectionValue.GetNewCorrectionValue(tiToAdd.Range.Unit.Display);
            }
            else
            {
                var ti = TechnicalIndicator as WiredTCProbeTechnicalIndicator;

                // The unit is matched by Display text, so ToUnit receives the instance held in
                // TemperatureUnitList rather than the deserialized unit.
                var rangeUnit = TemperatureUnitList.FirstOrDefault((t) => (t.Display == ti.Range.Unit.Display));
                ti.Range = ti.Range.ToUnit(rangeUnit);

                // A stored graduation is swapped for the list entry with the same UUTTypeID, and a
                // missing one falls back to the first entry. An ID that is not in the list yields
                // null.
                if (ti.GraduationType == null)
                    ti.GraduationType = GraduationTypeList.FirstOrDefault();
                else
                    ti.GraduationType = GraduationTypeList.FirstOrDefault((t)=>t.UUTTypeID==ti.GraduationType.UUTTypeID);
            }

            // For a device that has no ID yet, the model name follows the graduation and
            // overwrites any model already set.
            if (string.IsNullOrEmpty(NewLabDevice.DeviceID))
            {
                var ti = TechnicalIndicator as WiredTCProbeTechnicalIndicator;
                NewLabDevice.Model = ti.GraduationType.Name;
            }
        }

        #endregion

        #region methods for commands

        /// <summary>
        /// Edits a copy of the correction value in a modal dialog. The stored value is replaced
        /// only on an explicit true result, and exceptions go to the shared handler.
        /// </summary>
        public void EditCorrectionValue()
        {
            try
            {
                var correctionValue = ((TechnicalIndicator as WiredTCProbeTechnicalIndicator).CorrectionValue).Copy();
                ProbeCorrectionEditViewModel vm = new ProbeCorrectionEditViewModel(correctionValue);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ProbeCorrectionEditView", vm);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    (TechnicalIndicator as WiredTCProbeTechnicalIndicator).CorrectionValue = vm.CorrectionValue;
                }

            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Runs after the range unit changes. It assigns only the correction value's unit text,
        /// taken from the range unit's Display.
        /// </summary>
        public void RangeUnitChanged()
        {
            var ti = TechnicalIndicator as WiredTCProbeTechnicalIndicator;

            ti.CorrectionValue.Unit = ti.Range.Unit.Display;
        }

        /// <summary>
        /// Sets the model name to the selected graduation's name, whether or not the device already
        /// has an ID.
        /// </summary>
        public void GraduationTypeChanged()
        {
            var ti = TechnicalIndicator as WiredTCProbeTechnicalIndicator;
            NewLabDevice.Model = ti.GraduationType.Name;
        }

        #endregion

        #region methods

        public override void ReadTechnicalIndicator()
        {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(WiredTCProbeTechnicalIndicator));
        }

        public override void WriteTechnicalIndicator()
        {
            var ti = TechnicalIndicator as WiredTCProbeTechnicalIndicator;
            // Reserve1 receives the range's string form before serialization, so the device record
            // carries the range as well as the indicator data.
            NewLabDevice.Reserve1 = ti.Range.ToString();

            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        public override bool ValidData()
        {
            var ti = TechnicalIndicator as WiredTCProbeTechnicalIndicator;
            if (ti == null)
                return false;

            string errMsg = "";

            // A range fails when it is null, empty, or when Lower is not below Upper. For example,
            // the default 0 to 1100 passes, while 1100 to 0 or 0 to 0 fails.
            if ((ti.Range == null || ti.Range.IsEmpty()) || (ti.Range.Lower >= ti.Range.Upper))
            {
                errMsg += LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_INVALID_RANGE_MSG") + "\r\n";
            }

            // All messages are collected before one error box is shown, and then the method
            // returns false.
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
