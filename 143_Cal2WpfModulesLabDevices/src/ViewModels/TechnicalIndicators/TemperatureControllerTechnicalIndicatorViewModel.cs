/*
 * Edits the technical indicator of a temperature-controller lab device: range, control stability,
 * control accuracy and stabilisation time. The constructor finds the configurable device by
 * SystemDeviceID. If a comm instance can be created and implements ITemperatureField, its rated
 * range becomes the default for a new indicator, falling back to 0..660 °C. A stored indicator
 * instead has its range converted to the matching unit in the K/C/F list. SetTemperatureRange lets
 * a caller replace the range, and WriteTechnicalIndicator copies the range text into Reserve1
 * before writing the node.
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
    /// Binds this editor to devices whose interface ID is "ITemperatureController".
    /// </summary>
    [TechnicalIndicator("ITemperatureController")]
    public class TemperatureControllerTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase {

        #region Constructor & Destructor
        protected override string QuantizableTechnicalIndicatorNodeID {
            get {
                return "ITemperatureController";
            }
        }

        #region TemperatureUnitList DependencyProperty定義
        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue<List<Unit>>(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }
        #endregion


        public TemperatureControllerTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, System.Xml.XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument) {

            // No matching ID leaves ConfigurableDevice null, so no device range is read.
            var ConfigurableDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID == newLabDevice.SystemDeviceID);
            ITemperatureField tempField = null;
            if (ConfigurableDevice != null) {
                // CommInstance is read only when CreateCommInstance reports success.
                if (ConfigurableDevice.CreateCommInstance()) {
                    // A comm instance that is not an ITemperatureField leaves tempField null.
                    tempField = ConfigurableDevice.CommInstance as ITemperatureField;
                }
            }
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);


            if (TechnicalIndicator == null) {
                var ti = new TemperatureControllerTechnicalIndicator();
                TechnicalIndicator = ti;
                if (tempField != null) {
                    ti.Range = tempField.GetTemperatureFieldRatedRange();
                }
                // Covers both a missing device and a device that reports a null or empty rated
                // range.
                if (ti.Range == null || ti.Range.IsEmpty()) ti.Range = new TemperatureRange(0, 660, TemperatureUnit.C);
                // Stability is 1.0 °C even when the device range above uses another unit.
                ti.ControlStability = new Temperature(1.0, TemperatureUnit.C);
                ti.ControlAccuracy = 0.50;
                ti.ControlStabilityTime = 10;


            } else {
                TemperatureControllerTechnicalIndicator ti = TechnicalIndicator as TemperatureControllerTechnicalIndicator;

                // Matches the stored unit by Display text against the K/C/F list and converts the
                // range to that entry.
                Unit tUnit = TemperatureUnitList.FirstOrDefault(t => t.Display == ti.Range.Unit.Display);
                ti.Range = ti.Range.ToUnit(tUnit);
            }
        }
        #endregion

        public override void ReadTechnicalIndicator() {
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(TemperatureControllerTechnicalIndicator)) as TemperatureControllerTechnicalIndicator;
        }

        public override void WriteTechnicalIndicator() {

            //填入 Range
            NewLabDevice.Reserve1 = (TechnicalIndicator as TemperatureControllerTechnicalIndicator).Range.ToString();

            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        /// <summary>
        /// 設定主校溫度範圍
        /// </summary>
        /// <param name="range"></param>
        public void SetTemperatureRange(TemperatureRange range) {

            // With no indicator yet, this builds one with the same defaults as the constructor,
            // but in the caller's unit.
            if (TechnicalIndicator == null) {
                var ti = new TemperatureControllerTechnicalIndicator();
                // Builds a new TemperatureRange from the values instead of keeping the caller's
                // object.
                ti.Range = new TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                ti.ControlStability = new Temperature(1.0, range.Unit);
                ti.ControlAccuracy = 0.50;
                ti.ControlStabilityTime = 10;
                TechnicalIndicator = ti;
            } else {
                // On an existing indicator, only Range and ControlStability change;
                // ControlAccuracy and ControlStabilityTime keep their values.
                var ti = TechnicalIndicator as TemperatureControllerTechnicalIndicator;
                ti.Range = new TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
                // Stability follows the new unit. For example, a range given in °F gives a
                // stability of 1 °F.
                ti.ControlStability = new Temperature(1, range.Unit);
            }


        }
    }
}
