/*
 * Edits the technical indicator of a temperature-field lab device: range, overall, axial and
 * radial uniformity, and fluctuation. The constructor takes a new indicator's range from the
 * device's rated range when the device's comm instance implements ITemperatureField, falling back
 * to 0..100 °C with 0.1 °C tolerances. For a stored indicator it converts the range to the
 * matching listed unit. When the device is reachable, its DeviceType is copied in either case.
 * Before writing, WriteTechnicalIndicator aligns units and fills Reserve1 only for the master
 * measuring-range interface, and SetTemperatureRange resets the range and all four tolerances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Core;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;

using Selbera.Domain;
using Selbera.Domain.Thermology;

using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;


using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;

using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;



namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators {
    /// <summary>
    /// Binds this editor to devices whose interface ID is "ITemperatureField".
    /// </summary>
    [TechnicalIndicator("ITemperatureField")]
    public class TemperatureFieldTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase {

        protected override string QuantizableTechnicalIndicatorNodeID {
            get {
                return "ITemperatureField";
            }
        }

        #region TemperatureUnitList DependencyProperty定義
        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue<List<Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }
        #endregion

        #region Constructor & Destructor
        public TemperatureFieldTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, System.Xml.XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument) {

            // The same device lookup as the controller editor. A missing ID or a failed
            // CreateCommInstance leaves tempField null.
            var ConfigurableDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID == newLabDevice.SystemDeviceID);

            ITemperatureField tempField = null;
            if (ConfigurableDevice != null) {
                if (ConfigurableDevice.CreateCommInstance()) {
                    tempField = ConfigurableDevice.CommInstance as ITemperatureField;
                }
            }
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);


            if (TechnicalIndicator == null) {
                var ti = new TemperatureFieldTechnicalIndicator();
                TechnicalIndicator = ti;
                if (tempField != null) {
                    ti.Range = tempField.GetTemperatureFieldRatedRange();
                }
                // Applies both when no device was found and when the device returns a null or
                // empty range.
                if (ti.Range == null || ti.Range.IsEmpty()) ti.Range = new TemperatureRange(0, 100, TemperatureUnit.C);
                // All four tolerances start at 0.1 °C, regardless of the unit of the device range.
                ti.Uniformity = new Temperature(0.1, TemperatureUnit.C);
                ti.AxialUniformity = new Temperature(0.1, TemperatureUnit.C);
                ti.RadialUniformity = new Temperature(0.1, TemperatureUnit.C);
                ti.Fluctuation = new Temperature(0.1, TemperatureUnit.C);


            } else {
                TemperatureFieldTechnicalIndicator ti = TechnicalIndicator as TemperatureFieldTechnicalIndicator;

                // Finds the K/C/F entry whose Display text equals the stored unit's and converts
                // the range to it.
                Unit tUnit = TemperatureUnitList.FirstOrDefault(t => t.Display == ti.Range.Unit.Display);
                ti.Range = ti.Range.ToUnit(tUnit);
            }

            // Runs for new and stored indicators alike, so a reachable device always overwrites
            // the stored DeviceType.
            if (tempField != null) {
                (TechnicalIndicator as TemperatureFieldTechnicalIndicator).DeviceType = tempField.DeviceType;
            }
        }
        #endregion

        public override void ReadTechnicalIndicator() {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(TemperatureFieldTechnicalIndicator)) as TemperatureFieldTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator() {

            var ti = TechnicalIndicator as TemperatureFieldTechnicalIndicator;
            // Upper takes Lower's unit only when Lower is not empty.
            if (ti.Range.Lower.IsEmpty() == false) ti.Range.Upper.Unit = ti.Range.Lower.Unit;


            // Reserve1 gets the range text only when the base reports ITemperatureField as the
            // master measuring-range interface; otherwise it keeps its old value.
            if (IsMasterMeasuringRangeInterface(typeof(ITemperatureField))) {
                //填入 Range
                NewLabDevice.Reserve1 = ti.Range.ToString();
            }

            // Only Uniformity and Fluctuation are moved to the range unit here; AxialUniformity
            // and RadialUniformity keep theirs.
            ti.Uniformity.Unit = ti.Range.Unit;
            ti.Fluctuation.Unit = ti.Range.Unit;

            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        /// <summary>
        /// 設定主校溫度範圍
        /// </summary>
        /// <param name="range"></param>
        public void SetTemperatureRange(TemperatureRange range) {

            // Works on the current indicator and resets all four tolerances to 0.1 in the new
            // unit. For example, a range in K gives tolerances of 0.1 K.
            var technicalIndicator = TechnicalIndicator as TemperatureFieldTechnicalIndicator;
            technicalIndicator.Range = new TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
            technicalIndicator.Uniformity = new Temperature(0.1, range.Unit);
            technicalIndicator.AxialUniformity = new Temperature(0.1, range.Unit);
            technicalIndicator.RadialUniformity = new Temperature(0.1, range.Unit);
            technicalIndicator.Fluctuation = new Temperature(0.1, range.Unit);

            TechnicalIndicator = technicalIndicator;
        }
    }
}
