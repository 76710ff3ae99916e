/*
 * Edits a wired temperature probe's technical indicator. It is registered as "ITemperatureProbe"
 * but read and written under the "IWiredTemperatureProbe" node. The constructor first builds the
 * unit, wire-type and graduation-type choices. It then either creates a default indicator or
 * rebinds a loaded one so that its range unit, wire type and graduation type are instances taken
 * from those lists. EditCorrectionValue lets the user change the correction values in a dialog
 * that works on a copy, and keeps the changes only when the user confirms. A device without an ID
 * is given a fixed model name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.Modules.LabDevices.ViewModels.TempFieldProbe;
using Cal2.DomainModel.TestConfiguration;
using System.ComponentModel.Composition;
using Cal2.Device.Base.Attributes;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    [TechnicalIndicator("ITemperatureProbe")]
    public class WiredTemperatureProbeTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        /// <summary>
        /// Assigned in the constructor to a DelegateCommand that runs EditCorrectionValue.
        /// </summary>
        public IDelegateCommand EditCorrectionValueCommand { get; private set; }

        /// <summary>
        /// This node ID differs from the name in the class attribute; reads and writes use
        /// "IWiredTemperatureProbe".
        /// </summary>
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            get
            {
                return "IWiredTemperatureProbe";
            }
        }

        private List<Unit> _TemperatureUnitList = null;
        public List<Unit> TemperatureUnitList
        {
            get
            {
                return this._TemperatureUnitList;
            }
            set
            {
                base.SetPropertyValue(ref this._TemperatureUnitList, value, "TemperatureUnitList");
            }
        }
        /// <summary>
        /// Graduation choices gathered from the sub-types of three temperature UUT types; the
        /// constructor fills the list.
        /// </summary>
        private List<UUTType> _GraduationTypeList;
        public List<UUTType> GraduationTypeList
        {
            get
            {
                return _GraduationTypeList;
            }
            set
            {
                base.SetPropertyValue(ref this._GraduationTypeList, value, "GraduationTypeList");
            }
        }

        private List<RTDWireType> _WireTypeList;

        public List<RTDWireType> WireTypeList
        {
            get
            {
                return _WireTypeList;
            }
            set
            {
                base.SetPropertyValue(ref this._WireTypeList, value, "WireTypeList"); 
            }
        }



        public WiredTemperatureProbeTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            this.EditCorrectionValueCommand = new DelegateCommand(EditCorrectionValue);
            this.TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            this.WireTypeList = RTDWireType.GetRTDWireTypes();
            // The sub-type lists are joined in the order 200000, 200100, 200200, so the first
            // entry, which is used as a default, comes from 200000 whenever that type has
            // sub-types.
            this.GraduationTypeList = UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList.ToList();
            this.GraduationTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList.ToList());
            this.GraduationTypeList.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList.ToList());
            // Drops the entry with this UUTTypeID. If there is no such entry, FirstOrDefault
            // yields null and Remove finds nothing to drop.
            this.GraduationTypeList.Remove(GraduationTypeList.FirstOrDefault(t => t.UUTTypeID == 20029999));
            if (TechnicalIndicator == null)
            {
                var _ti = new WiredTemperatureProbeTechnicalIndicator();
                // The indicator is assigned before its fields are set. Since it is the same
                // object, the settings below still reach TechnicalIndicator.
                TechnicalIndicator = _ti;
                _ti.GraduationType = GraduationTypeList.FirstOrDefault();
                // The default range is 0 to 1100 degrees Celsius.
                _ti.Range = new MetrologyBase.Temperatures.TemperatureRange(0, 1100.0, TemperatureUnit.C);
                _ti.WireType = RTDWireType.Wire4;
                // The correction value is built from the range unit's Display text, so this line
                // must run after Range is assigned.
                _ti.CorrectionValue = TempFieldProbeCorrectionValue.GetNewCorrectionValue(_ti.Range.Unit.Display);
            }
            else
            {
                var ti = TechnicalIndicator as WiredTemperatureProbeTechnicalIndicator;
                // Picks the list unit whose Display text matches the loaded range's unit and
                // converts the range to that unit, so the range uses an instance from
                // TemperatureUnitList.
                Unit u = this.TemperatureUnitList.FirstOrDefault(t => t.Display == ti.Range.Unit.Display);
                ti.Range = ti.Range.ToUnit(u);
                // Re-parses the wire type from its ID to get the instance that RTDWireType itself
                // provides.
                ti.WireType = RTDWireType.Parse(ti.WireType.ID);
                // A missing graduation type falls back to the first list entry. Otherwise the type
                // is matched by UUTTypeID, and an ID that is not in the list leaves it null.
                if (ti.GraduationType == null)
                    ti.GraduationType = this.GraduationTypeList.FirstOrDefault();
                else
                    ti.GraduationType = this.GraduationTypeList.FirstOrDefault(t => t.UUTTypeID == ti.GraduationType.UUTTypeID);
            }
            // For a device with no ID, the model is set to a fixed probe name, replacing any model
            // text already there.
            if (string.IsNullOrEmpty(NewLabDevice.DeviceID))
            {
                var ti = TechnicalIndicator as WiredTemperatureProbeTechnicalIndicator;
                NewLabDevice.Model = "T&H Probe";
            }
        }

        public void EditCorrectionValue()
        {
            try
            {
                // The dialog works on a copy, so cancelling leaves the stored correction value
                // unchanged.
                var corrValue = (TechnicalIndicator as WiredTemperatureProbeTechnicalIndicator).CorrectionValue.Copy();
                var vm = new ProbeCorrectionEditViewModel(corrValue);
                var rslt = _uiVisualizer.ShowDialog("Cal2UI_SpaceTemperatureField_ProbeCorrectionEditView", vm);
                // ShowDialog returns a nullable bool, and only an explicit true puts the edited
                // value into the indicator.
                if (rslt.HasValue && rslt.Value)
                {
                    (TechnicalIndicator as WiredTemperatureProbeTechnicalIndicator).CorrectionValue = vm.CorrectionValue;
                }
            }
            catch(Exception e)
            {
                // Any exception from the cast, the copy or the dialog is passed to ExceptionHelper
                // instead of propagating to the caller.
                ExceptionHelper.HandleException(e);
            }
        }

        public override void ReadTechnicalIndicator()
        {
            // No cast is applied, so the read object is assigned exactly as the base method
            // returns it.
            this.TechnicalIndicator = this.ReadQuantizableTechnicalIndicator(typeof(WiredTemperatureProbeTechnicalIndicator));
        }

        public override void WriteTechnicalIndicator()
        {
            var ti = this.TechnicalIndicator as WiredTemperatureProbeTechnicalIndicator;
            this.WriteQuantizableTechnicalIndicator(this.TechnicalIndicator);
        }

        /// <summary>
        /// Always returns true, so this page never marks its data as invalid.
        /// </summary>
        public override bool ValidData()
        {
            return true;
        }
    }
}
