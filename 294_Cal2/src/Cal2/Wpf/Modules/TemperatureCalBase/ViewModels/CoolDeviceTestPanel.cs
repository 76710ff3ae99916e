/*
 * Test panel for the cool-end (cold-junction) measurement channel of a temperature calibration.
 * When the solution cool-end profile uses no industry sensor but names a reference sensor ID, the
 * constructor loads that lab device as CJCInstrument. That device's technical indicator then sets
 * the panel's decimal places. The SetChannelInfo override adds cool-end settings on top of the
 * base data-collection setup: a fixed RTD setup for the industry sensor, or the reference
 * instrument's details otherwise. The channel is configured twice during construction, and only
 * the second pass sees the profile.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Thermology;
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public class CoolDeviceTestPanel: DeviceTestPanelBase
    {
        private SolutionCoolendProfile _CoolendProfile;
	    public SolutionCoolendProfile CoolendProfile
	    {
		    get { return _CoolendProfile; }
		    set { SetPropertyValue(ref _CoolendProfile,value,"CoolendProfile"); }
	    }

        private LabDevice _CJCInstrument;
        public LabDevice CJCInstrument
        {
            get { return _CJCInstrument; }
            set {
                SetPropertyValue(ref _CJCInstrument, value, "CJCInstrument");
                // A null device is stored but leaves the decimal places unchanged.
                if(value !=null)
                {
                    if(value.IsTSensor())
                    {
                        // For a temperature sensor the digits are applied only when
                        // CollectDataList exists. The base constructor has already created it by
                        // the time the constructor below assigns CJCInstrument.
                        if (CollectDataList != null)
                        {
                           TSensorTechnicalIndicator technicalIndicatorTEmp = value.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                           if (technicalIndicatorTEmp != null)
                           {
                               DecimalDigits = technicalIndicatorTEmp.DecimalDigits;
                               DecimalDigits_T = technicalIndicatorTEmp.TDecimalDigits;
                           }
                        }
                    }
                    else
                    {
                        // Any other device takes both digit settings from the thermometer
                        // indicator's TDecimalDigits, e.g. TDecimalDigits 3 sets DecimalDigits and
                        // DecimalDigits_T both to 3.
                        TGaugeTechnicalIndicator technicalIndicator = value.TechnicalIndicatorManager.GetThermometerTechnicalIndicator();
                        if(technicalIndicator!=null)
                        {
                            DecimalDigits = technicalIndicator.TDecimalDigits;
                            DecimalDigits_T = technicalIndicator.TDecimalDigits;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The base constructor calls SetChannelInfo before CoolendProfile is assigned here, so the
        /// override runs with CoolendProfile still null; the body calls it again afterwards.
        /// </summary>
        public CoolDeviceTestPanel(TemperatureTestProgramViewModelBase tpViewModel, SolutionCoolendProfile profile,
            Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfo channelInfo = null)
            : base(tpViewModel,channelInfo)
	    {
            CoolendProfile = profile;
            // The reference device must be assigned before the SetChannelInfo call below, because
            // the reference-instrument branch there needs CJCInstrument.
            if (!CoolendProfile.UsingIndustrySensor && !string.IsNullOrEmpty(CoolendProfile.ReferenceTemperatureSensorID))
            {
                CJCInstrument=Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceID(CoolendProfile.ReferenceTemperatureSensorID);
            }
            // The channel is set up again now that the profile and reference are known.
            if (channelInfo != null)
                SetChannelInfo(channelInfo);
        }

        public override void SetChannelInfo(Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfoBase channel)
        {
            base.SetChannelInfo(channel);

            if (ChannelInfo != null)
            {
                // Auto range is the default; the industry-sensor branch below narrows the
                // resistance gear to R1Kohm.
                ChannelInfo.MeasuringItem = RTDMeasuringGear.AutoRange;
                ChannelInfo.Gear = ResistanceMeasuringGear.AutoRange;

                if (CoolendProfile != null && CoolendProfile.UsingIndustrySensor)
                {
                    ChannelInfo.SensorName = "Pt100(385)";
                    ChannelInfo.RTDWireType = CoolendProfile.WireType.GetWireTypeValue();
                    ChannelInfo.Gear = ResistanceMeasuringGear.R1Kohm;
                    ChannelInfo.InstrumentInfo2 = "";
                    ChannelInfo.InstrumentInfo3 = ChannelInfo.SensorName;
                }
                else if (CoolendProfile != null && !CoolendProfile.UsingIndustrySensor && CJCInstrument != null)
                {
                    ChannelInfo.InstrumentInfo2 = "CJC:" + CJCInstrument.DeviceNo;
                    ChannelInfo.Instrument= CJCInstrument.GetTemperatureSensorInfo();
                    ChannelInfo.InstrumentInfo3 = CJCInstrument.Model;
                    CJCInstrument.SetTSensorChannelInfo(ChannelInfo);
                }
                // The task name is set for any non-null channel, including the first pass made
                // from the base constructor.
                ChannelInfo.InstrumentInfo1=TestProgramVM.CalibrationTask.TaskName;
            }
        }
    }
}
