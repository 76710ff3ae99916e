/*
 * Builds the list of lab instrument groups offered for selection, where each group is a localized
 * name plus the DeviceType values it contains. GetAvailibleLabDeviceTypes asks UUTTypeHelper which
 * UUT classifications, by numeric code, are present and adds matching groups in a fixed order. It
 * then always appends an electric group and an other-devices group. Name and DeviceTypes raise
 * change notification through SimpleViewModel, and both constructors leave DeviceTypes as an
 * empty, non-null list.
 */
using Cal2.Device.Base;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 仪器类型
    /// </summary>
    public class LabDeviceClassification : SimpleViewModel
    {
        private string _Name;
        private List<DeviceType> _DeviceTypes;

        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, () => Name); }
        }

        public List<DeviceType> DeviceTypes
        {
            get { return _DeviceTypes; }
            set { SetPropertyValue(ref _DeviceTypes, value, () => DeviceTypes); }
        }

        /// <summary>
        /// Starting with an empty list lets callers Add to DeviceTypes right after construction, as
        /// GetAvailibleLabDeviceTypes does.
        /// </summary>
        public LabDeviceClassification()
        {
            DeviceTypes = new List<DeviceType>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so DeviceTypes exists before Name is set.
        /// </summary>
        public LabDeviceClassification(string name)
            : this()
        {
            Name = name;
        }

        /// <summary>
        /// 获取所有可用的实验室仪器类型
        /// </summary>
        /// <returns></returns>
        public static List<LabDeviceClassification> GetAvailibleLabDeviceTypes()
        {
            // Group order in the result is classification 100, then 200, then 600 (followed by a
            // reduced temperature group when 200 is absent), then 500, then electric, then others.
            // The 500 group lands before the electric group even though the electric group is
            // created first. Example: with only 600 present, the list holds the 600 group, then
            // the reduced temperature group (sensor, gauge, multi-channel collector), then
            // electric (Multimeter, ProcessCalibrator, MultifunctionCalibrationSource), then
            // others.
            List<LabDeviceClassification> list = new List<LabDeviceClassification>();
            if (UUTTypeHelper.IsContainClassification(100))
            {
                LabDeviceClassification labDeviceClassification = new LabDeviceClassification(LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_PRESSUREINSTRUMENTS"));
                labDeviceClassification.DeviceTypes.Add(DeviceType.DigitalPressureGauge);
                labDeviceClassification.DeviceTypes.Add(DeviceType.PistonGauge);
                labDeviceClassification.DeviceTypes.Add(DeviceType.PressureCalibrator);
                labDeviceClassification.DeviceTypes.Add(DeviceType.PressureController);
                labDeviceClassification.DeviceTypes.Add(DeviceType.PressureJunctionBoard);
                labDeviceClassification.DeviceTypes.Add(DeviceType.PressurePumpSource);
                labDeviceClassification.DeviceTypes.Add(DeviceType.InstrumentRecognizer);
                labDeviceClassification.DeviceTypes.Add(DeviceType.BarometerCalBox);
                // Thermometer is also listed in the 600 group, so when both classifications are
                // present it appears in two groups.
                labDeviceClassification.DeviceTypes.Add(DeviceType.Thermometer);
                list.Add(labDeviceClassification);
            }

            if (UUTTypeHelper.IsContainClassification(200))
            {
                LabDeviceClassification labDeviceClassification = new LabDeviceClassification(LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_TEMPERATUREINSTRUMENTS"));
                labDeviceClassification.DeviceTypes.Add(DeviceType.TemperatureSensor);
                labDeviceClassification.DeviceTypes.Add(DeviceType.TemperatureGauge);
                labDeviceClassification.DeviceTypes.Add(DeviceType.TemperatureCalibrator);
                labDeviceClassification.DeviceTypes.Add(DeviceType.TemperatureController);
                labDeviceClassification.DeviceTypes.Add(DeviceType.ThermostaticBath);
                labDeviceClassification.DeviceTypes.Add(DeviceType.CalibrationFurnace);
                // TemperatureChamber is left out when ACalProductInfo.Company equals the
                // CompanyName value tested here. Every other entry in this group is added
                // unconditionally.
                if (ACalProductInfo.Company != CompanyName.Fluke) labDeviceClassification.DeviceTypes.Add(DeviceType.TemperatureChamber);
                labDeviceClassification.DeviceTypes.Add(DeviceType.MultiChannelTemperatureCollector);
                labDeviceClassification.DeviceTypes.Add(DeviceType.TemperatureInstrumentRecognizer);
                list.Add(labDeviceClassification);
            }

            if (UUTTypeHelper.IsContainClassification(600))
            {
                LabDeviceClassification labDeviceClassification = new LabDeviceClassification(LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_THERMO_HYGROMETER"));
                labDeviceClassification.DeviceTypes.Add(DeviceType.DewpointGenerator);//添加露点发生器
                labDeviceClassification.DeviceTypes.Add(DeviceType.HumidityGenerator);//湿度发生器
                labDeviceClassification.DeviceTypes.Add(DeviceType.ThermohygroBox);//温湿度箱
                labDeviceClassification.DeviceTypes.Add(DeviceType.DewpointMeter);//露点仪
                labDeviceClassification.DeviceTypes.Add(DeviceType.Thermometer);
                list.Add(labDeviceClassification);

                // Without classification 200 no temperature group exists yet, so a smaller one is
                // added with only sensor, gauge and multi-channel collector. When 200 is present,
                // the full group above already covers these.
                if (!UUTTypeHelper.IsContainClassification(200))
                {
                    LabDeviceClassification labTemp = new LabDeviceClassification(LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_TEMPERATUREINSTRUMENTS"));
                    labTemp.DeviceTypes.Add(DeviceType.TemperatureSensor);
                    labTemp.DeviceTypes.Add(DeviceType.TemperatureGauge);
                    labTemp.DeviceTypes.Add(DeviceType.MultiChannelTemperatureCollector);
                    list.Add(labTemp);
                }
            }

            // The electric group is filled in stages: its extra entries depend on 200, 500 and
            // 100, and it joins the list only after the 500 group.
            LabDeviceClassification labDeviceClassificationElectric = new LabDeviceClassification(LanguageHelper.Instance.GetString("LANG_UUTCLASS_NAME_ELECTRICINSTRUMENTS"));
            labDeviceClassificationElectric.DeviceTypes.Add(DeviceType.Multimeter);
            // Because of the else-if, when both 200 and 500 are present only
            // MultiplexChannelSwitch is added. MultiChannelTemperatureCollector therefore joins
            // the electric group only for 500 without 200.
            if (UUTTypeHelper.IsContainClassification(200))
            {
                labDeviceClassificationElectric.DeviceTypes.Add(DeviceType.MultiplexChannelSwitch);
            }
            else if (UUTTypeHelper.IsContainClassification(500))
            {
                labDeviceClassificationElectric.DeviceTypes.Add(DeviceType.MultiChannelTemperatureCollector);
            }

            if (UUTTypeHelper.IsContainClassification(100))
            {
                labDeviceClassificationElectric.DeviceTypes.Add(DeviceType.ParallelCollecter);
            }

            if (UUTTypeHelper.IsContainClassification(500))
            {
                LabDeviceClassification tempCheck = new LabDeviceClassification(LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_TEMP_FEILD_TEST_TYPE"));
                tempCheck.DeviceTypes.Add(DeviceType.WiredTemperatureProbe);
                tempCheck.DeviceTypes.Add(DeviceType.WiredHumidityProbe);
                tempCheck.DeviceTypes.Add(DeviceType.WiredTemperatureHumidityProbe);
                list.Add(tempCheck);
            }

            // These two are added last on every path, so they always end the electric group's
            // list.
            labDeviceClassificationElectric.DeviceTypes.Add(DeviceType.ProcessCalibrator);
            labDeviceClassificationElectric.DeviceTypes.Add(DeviceType.MultifunctionCalibrationSource);
            list.Add(labDeviceClassificationElectric);


            // This group is added regardless of classification, so the result is never empty. With
            // no classification matched, it still holds the electric and other-devices groups.
            LabDeviceClassification labDeviceClassificationOtherDevices = new LabDeviceClassification(LanguageHelper.Instance.GetString("LANG_DEVICEGROUPTYPE_OTHERDEVICES"));
            labDeviceClassificationOtherDevices.DeviceTypes.Add(DeviceType.OtherDevices);
            labDeviceClassificationOtherDevices.DeviceTypes.Add(DeviceType.Flowmeter);
            list.Add(labDeviceClassificationOtherDevices);

            return list;
        }
    }
}
