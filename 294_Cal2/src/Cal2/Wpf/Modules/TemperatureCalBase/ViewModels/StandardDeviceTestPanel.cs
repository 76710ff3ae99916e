/*
 * Wraps one reference lab device, the standard, for a temperature test program panel. Assigning
 * Reference, which the constructor does, classifies the device as sensor or thermometer and sets
 * its output unit and display digits from its technical indicator. SetChannelInfo then fills a
 * data-acquisition channel for a reference sensor with gear, wire type, sensor name and display
 * labels.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.MetrologyBase;
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class StandardDeviceTestPanel : DeviceTestPanelBase
    {
        private LabDevice _Reference;
        public LabDevice Reference
        {
            get { return _Reference; }
            // Null is stored, but the flags, unit and digits of the previous device stay as they
            // were.
            set
            {
                SetPropertyValue(ref _Reference, value, "Reference");
                if (value != null)
                {
                    IsSenser = value.IsTSensor();
                    IsTC = value.IsTCReference();
                    IsRTD = value.IsRTDReference();
                    // A sensor's reading uses the device's electrical unit; a thermometer's uses
                    // the current set point's unit. This reads TestProgramVM, so the test program
                    // must be available before Reference is assigned.
                    ReferenceOutputUnit = IsSenser ? value.ElectricUnitString : TestProgramVM.CurrentSetPoint.Unit;
                    if (IsSenser)
                    {
                        // Sensor digits are only taken when CollectDataList exists; otherwise the
                        // earlier values remain.
                        if (CollectDataList != null)
                        {
                            TSensorTechnicalIndicator ti = value.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                            if (ti != null)
                            {
                                DecimalDigits = ti.DecimalDigits;
                                DecimalDigits_T = ti.TDecimalDigits;
                            }
                        }
                    }
                    else
                    {
                        // Thermometers report temperature directly, so both digit counts take
                        // TDecimalDigits.
                        var ti = value.TechnicalIndicatorManager.GetThermometerTechnicalIndicator();
                        if (ti != null)
                        {
                            DecimalDigits = ti.TDecimalDigits;
                            DecimalDigits_T = ti.TDecimalDigits;
                        }
                    }
                }
            }
        }

        private bool _IsSenser = false;               
        public bool IsSenser
        {
            get { return _IsSenser; }
            set { SetPropertyValue(ref _IsSenser, value, "IsSenser"); }
        }

        private bool _IsTC = false;
        public bool IsTC
        {
            get { return _IsTC; }
            set { SetPropertyValue(ref _IsTC, value, "IsTC"); }
        }

        private bool _IsRTD = false;
        public bool IsRTD
        {
            get { return _IsRTD; }
            set { SetPropertyValue(ref _IsRTD, value, "IsRTD"); }
        }

        private string _ReferenceOutputUnit = string.Empty;
        public string ReferenceOutputUnit
        {
            get { return _ReferenceOutputUnit; }
            set { SetPropertyValue(ref _ReferenceOutputUnit, value, "ReferenceOutputUnit"); }
        }


        private TemperatureReferenceFeature _ReferenceFeature;
        public TemperatureReferenceFeature ReferenceFeature
        {
			get { return _ReferenceFeature; }
			set { SetPropertyValue(ref _ReferenceFeature, value, () => ReferenceFeature); }
		}

        private bool _SupportAutoReadingReference = false;
        public bool SupportAutoReadingReference
        {
            get { return _SupportAutoReadingReference; }
            set { SetPropertyValue(ref _SupportAutoReadingReference, value, () => SupportAutoReadingReference); }
        }

        public StandardDeviceTestPanel(TemperatureTestProgramViewModelBase tpViewModel, LabDevice labDevice, DataAcquisitionChannelInfo channelInfo = null)
            : base(tpViewModel, channelInfo)
        {
            // Assigned after the base constructor has received the test program that the setter
            // reads.
            Reference = labDevice;
        }

        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channel)
        {
            base.SetChannelInfo(channel);

            // Only sensor references on a channel that needs configuring are written here;
            // otherwise the base settings stand.
            if (IsNeedConfigChannel && IsSenser && ChannelInfo != null)
            {
                TSensorTechnicalIndicator ti = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();

                RTDWireType rtdWireType;
                ChannelInfo.Gear = TestProgramVM.GetReferenceMeasuringGear(Reference, out rtdWireType);
                ChannelInfo.RTDWireType = rtdWireType.GetWireTypeValue();
                ChannelInfo.SensorSN = Reference.DeviceNo;
                // SPRT is tested before RTD, so an indicator matching both is configured as SPRT.
                // An indicator of none of the listed types leaves MeasuringItem and SensorName
                // unchanged.
                if (ti is SPRTTechnicalIndicator)
                {
                    ChannelInfo.MeasuringItem = RTDMeasuringGear.AutoRange;
                    SPRTTechnicalIndicator sprtInfo = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator()  as SPRTTechnicalIndicator;
                    if (sprtInfo != null)
                        ChannelInfo.SensorName = "SPRT";
                }
                else if (ti is RTDTechnicalIndicator)
                {
                    ChannelInfo.MeasuringItem = RTDMeasuringGear.AutoRange;
                    RTDTechnicalIndicator cvdInfo = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator()  as RTDTechnicalIndicator;
                    if (cvdInfo != null)
                        ChannelInfo.SensorName = "CVD";
                }
                else if (ti is STCTechnicalIndicator || ti is BTCTechnicalIndicator)
                {
                    ChannelInfo.MeasuringItem = TCMeasuringGear.AutoRange;
                    if (ti is STCTechnicalIndicator)
                    {
                        ChannelInfo.SensorName = "S";
                    }
                    else if (ti is BTCTechnicalIndicator)
                    {
                        ChannelInfo.SensorName = "B";
                    }
                    // Thermocouple references also get cold-junction settings on the channel.
                    SetChannelCJCnfo();
                }
                ChannelInfo.Instrument = Reference.GetTemperatureSensorInfo();
               
                // The third label copies SensorName, so this must follow the type checks above.
                // Example: task "T1" with an S-type device numbered 42 gives "T1", "STD:42" and
                // "S".
                ChannelInfo.InstrumentInfo1 = TestProgramVM.CalibrationTask.TaskName;
                ChannelInfo.InstrumentInfo2 = "STD:" + Reference.DeviceNo;
                ChannelInfo.InstrumentInfo3 = ChannelInfo.SensorName;
            }
        }

    }

}
