/*
 * Base view model shared by the DUT, reference-standard and cold-end descriptions of a
 * data-acquisition channel end. It holds the wire type and the list of measuring gears that
 * subclasses fill in. It also maps UUT info or a lab device's temperature-sensor indicator onto
 * those settings. A static factory turns a finished end description into the channel-associated
 * instance that matches its concrete subclass.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using System.Collections.Generic;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.ViewModel
{
    public class EndInfoBase : SimpleViewModel
    {
        /// <summary>
        /// The checks run in order, so RTDInfo is tested before the thermocouple check. For
        /// example, an RTD set to Wire2To4 returns Wire4. Thermistor and SPRT info return their own
        /// WireType, and any other UUT returns the Wire2 default.
        /// </summary>
        public static RTDWireType GetWireType(UUTBaseInfo uutInfo)
        {
            RTDWireType wireMode = RTDWireType.Wire2;
            if (uutInfo is RTDInfo)
            {
                if ((uutInfo as RTDInfo).WireType == RTDWireType.Wire2To4)
                    wireMode = RTDWireType.Wire4;
                else
                    wireMode = (uutInfo as RTDInfo).WireType;
            }
            else if (uutInfo.UUTType.IsTC())
            {
                wireMode = RTDWireType.Wire2;
            }
            else if (uutInfo is ThermistorThermometerInfo)
            {
                wireMode = (uutInfo as ThermistorThermometerInfo).WireType;
            }
            else if (uutInfo is SPRTInfo)
            {
                wireMode = (uutInfo as SPRTInfo).WireType;
            }
            return wireMode;
        }

        private RTDWireType _WireType = RTDWireType.Wire2;
        public RTDWireType WireType
        {
            get
            {
                return _WireType;
            }
            protected set
            {
                SetPropertyValue<RTDWireType>(ref _WireType, value);
            }
        }

        /// <summary>
        /// Starts as an empty list. Subclasses may swap in a new list or one shared with the UUT.
        /// </summary>
        private List<MeasuringGearBase> _MeasuringItem = new List<MeasuringGearBase>();
        public List<MeasuringGearBase> MeasuringItem
        {
            get
            {
                return _MeasuringItem;
            }
            set
            {
                SetPropertyValue(ref _MeasuringItem, value, () => MeasuringItem);
            }
        }

        /// <summary>
        /// The base returns null, and no subclass shown here overrides it. Callers use
        /// CreatInstance for the real instance.
        /// </summary>
        public virtual DataAcquisitionChannelAssociatedInsBase CreateChannelAssociatedInstance()
        {
            return null;
        }
        #region static method
        /// <summary>
        /// Returns null for a null argument or for a subclass other than the three handled here. A
        /// DUT end uses the set-point overload only when SetPointInfo is not null. A reference end
        /// passes its device ID, and a cold end passes an empty string.
        /// </summary>
        public static DataAcquisitionChannelAssociatedInsBase CreatInstance(EndInfoBase endInfo)
        {
            DataAcquisitionChannelAssociatedInsBase instance = null;
            if (endInfo != null)
            {
                if (endInfo is DUTEndInfo)
                {
                    DUTEndInfo dutEndInfo = endInfo as DUTEndInfo;
                    if (dutEndInfo.SetPointInfo == null)
                        instance = new DataAcquisitionChannelAssociatedDUT(dutEndInfo.DUTInfo.SequenceNumber, dutEndInfo.DUTInfo.UUTID, dutEndInfo.ChannelParameters);
                    else
                        instance = new DataAcquisitionChannelAssociatedDUT(dutEndInfo.DUTInfo.SequenceNumber, dutEndInfo.DUTInfo.UUTID,
                        dutEndInfo.SetPointInfo.InnerID, dutEndInfo.ChannelParameters);
                }
                else if (endInfo is StandardEndInfo)
                {
                    instance = new DataAcquisitionChannelAssociatedReference(1, (endInfo as StandardEndInfo).Reference.DeviceID);
                }
                else if (endInfo is CoolEndInfo)
                {
                    instance = new DataAcquisitionChannelAssociatedCoolEnd(1, string.Empty);
                }
            }
            return instance;
        }
        #endregion

        /// <summary>
        /// 设置内部的LabDevice
        /// </summary>
        /// <param name="labDevice"></param>
        public void SetLabDevice(LabDevice labDevice)
        {
            // This dereferences labDevice at once, so the device must not be null. Gears are
            // appended to the current MeasuringItem, so calling it twice on the same object adds
            // each gear twice.
            TSensorTechnicalIndicator tsi = labDevice.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
            if (tsi is SPRTTechnicalIndicator || tsi is RTDTechnicalIndicator)
            {
                MeasuringItem.Add(RTDMeasuringGear.AutoRange);
                MeasuringItem.Add(ResistanceMeasuringGear.AutoRange);
                if (tsi is SPRTTechnicalIndicator)
                    WireType = (tsi as SPRTTechnicalIndicator).WireType;
                else if (tsi is RTDTechnicalIndicator)
                    WireType = (tsi as RTDTechnicalIndicator).WireType;
                // An SPRT or RTD indicator whose wire type is unknown falls back to Wire4.
                if (WireType.IsUnknown())
                    WireType = RTDWireType.Wire4;
            }
            else if (tsi is STCTechnicalIndicator || tsi is BTCTechnicalIndicator)
            {
                MeasuringItem.Add(TCMeasuringGear.AutoRange);
                MeasuringItem.Add(VoltageMeasuringGear.AutoRange);
                WireType = RTDWireType.Wire2;
            }
        }
    }
}
