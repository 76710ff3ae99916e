/*
 * Sets up the editing state for a wired humidity probe's technical indicator. The base class
 * supplies the lab device and any indicator it loaded from the XML document, and this class fills
 * in defaults when nothing was loaded. The output unit list must be filled before defaulting,
 * because a new indicator takes its output unit from that list. Correction values are edited on a
 * copy in a modal dialog. Reading and writing go through the base class's quantizable helpers
 * under this class's node ID.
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

using Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;


namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicator("IHumidityProbe")]
    public class WiredHumidityProbeTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        #region fields

        /// <summary>
        /// Units offered for the output signal. The constructor fills the list with "mA" then "V",
        /// and its first entry is the output unit for a new indicator.
        /// </summary>
        private List<string> _OutputSignalUnitList;
        #endregion

        #region comands

        public IDelegateCommand EditCorrectionValueCommand { get; private set; }
        #endregion

        #region properties

        protected override string QuantizableTechnicalIndicatorNodeID
        {
            // The base class's quantizable read and write helpers use this ID to find this
            // indicator's data.
            get { return "IWiredHumidityProbe"; }
        }


        public List<string> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }

        #endregion

        #region constructors

        public WiredHumidityProbeTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            EditCorrectionValueCommand = new DelegateCommand(EditCorrectionValue);

            OutputSignalUnitList = new List<string>(){"mA","V"};

            // Null means the base constructor found no stored indicator, so a new one is built. It
            // gets a 0 to 100 range and a 0 to 20 output signal in "mA", the first listed unit.
            if (TechnicalIndicator == null)
            {
                var tiToAdd = new WiredHumidityProbeTechnicalIndicator();
                TechnicalIndicator = tiToAdd;

                tiToAdd.RangeLower = 0;
                tiToAdd.RangeUpper = 100;

                tiToAdd.OutputSingalLower = 0;
                tiToAdd.OutputSingalUpper = 20;
                tiToAdd.OutputSingalUnit = OutputSignalUnitList.FirstOrDefault();

                // set default value of new CorrectionValue
                tiToAdd.CorrectionValue = TempFieldProbeCorrectionValue.GetNewCorrectionValue("%RH");
            }

            // Only a device without an ID gets a default model name, and only when it has no model
            // yet.
            if (string.IsNullOrEmpty(NewLabDevice.DeviceID))
            {
                if (string.IsNullOrEmpty(NewLabDevice.Model))
                {
                    NewLabDevice.Model = "Humidity Probe";
                }
            }
        }

        #endregion

        #region methods for commands

        public void EditCorrectionValue()
        {
            try
            {
                // The dialog works on a copy, so cancelling leaves the stored correction value
                // untouched.
                var correctionValue = ((TechnicalIndicator as WiredHumidityProbeTechnicalIndicator).CorrectionValue).Copy();
                ProbeCorrectionEditViewModel vm = new ProbeCorrectionEditViewModel(correctionValue);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ProbeCorrectionEditView", vm);
                // ShowDialog returns a nullable bool; only an explicit true replaces the
                // correction value.
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    (TechnicalIndicator as WiredHumidityProbeTechnicalIndicator).CorrectionValue = vm.CorrectionValue;
                }

            }
            catch (Exception ex)
            {
                // Any failure while building or showing the dialog goes to the shared exception
                // handler instead of leaving the command.
                ExceptionHelper.HandleException(ex);
            }
        }

        #endregion

        #region methods

        public override void ReadTechnicalIndicator()
        {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(WiredHumidityProbeTechnicalIndicator));
        }

        public override void WriteTechnicalIndicator()
        {
            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        public override bool ValidData()
        {
            // No field is checked, so this view model never rejects the data.
            return true;
        }
        #endregion
    }
}
