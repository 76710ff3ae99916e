/*
 * Describes the cold-junction end of a temperature channel from a cold-end profile. It picks which
 * measuring gears and wire type apply, and sets a tooltip. With an industry sensor it uses fixed
 * resistance and RTD gears. Otherwise it looks up the reference lab device and takes the settings
 * from its technical indicator through the shared base logic.
 */
using Cal2.DataAccess.Config;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Device.Base.Multimeters;
using System;
using System.Collections.Generic;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel
{
    public class CoolEndInfo : EndInfoBase
    {
        private SolutionCoolendProfile _CoolendProfile;
        public SolutionCoolendProfile CoolendProfile
        {
            get
            {
                return _CoolendProfile;
            }
            set
            {
                SetPropertyValue<SolutionCoolendProfile>(ref _CoolendProfile, value);
            }
        }

        public string ToolTip
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor swallows every exception, so a failure leaves the object with whatever
        /// was set before the throw. For example, if the RTD conversion lookup throws,
        /// MeasuringItem stays empty and WireType stays Wire2.
        /// </summary>
        public CoolEndInfo(SolutionCoolendProfile coolProfile)
        {
            CoolendProfile = coolProfile;
            // A fresh list is needed because SetLabDevice appends to MeasuringItem instead of
            // replacing it.
            this.MeasuringItem = new List<MeasuringGearBase>();
            try
            {
                if (CoolendProfile.UsingIndustrySensor)
                {
                    TSensorConverterBase converert = TSensorConverterHelper.GetRTDConversion(CoolendProfile.IndustrySensorID);
                    MeasuringItem.Add(ResistanceMeasuringGear.AutoRange);
                    MeasuringItem.Add(RTDMeasuringGear.AutoRange);
                    WireType = CoolendProfile.WireType;
                    ToolTip = "Pt100(385)";
                }
                else
                {
                    // If no device matches the ID, nothing else is set: MeasuringItem stays empty,
                    // WireType stays Wire2 and ToolTip stays null.
                    var magneatTempDevice = LabDeviceDAO.GetLabDeviceByDeviceID(CoolendProfile.ReferenceTemperatureSensorID);
                    if (magneatTempDevice != null)
                    {
                        this.SetLabDevice(magneatTempDevice);
                        ToolTip = magneatTempDevice.GetToolTip();
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
