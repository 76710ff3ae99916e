/*
 * Turns raw electrical snapshots from _DeviceCommInstance.GetAllElectricityData into per-channel
 * readings. GetT01ChannelData collects a whole run of snapshots before it walks the channel list,
 * so every channel is reduced from the same snapshot set through GetSV, GetWire3ResistanceValue or
 * GetCJCTemperature, while switch channels read only the newest snapshot. GetT01SwitchChannelData
 * takes one snapshot plus the gauge temperature and fills a MultiSwitchCalibrationData with the
 * standard sensor value and each switch channel's PV state.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel.Temperatures;
using System.Collections.Generic;
using Selbera.Comm.Devices.PCB.Data;

namespace Cal2.Device.T05
{
    public partial class ConST650
    {
        /// <summary>
        /// Reads the channels as the T01 (ConST660) does: channels[0].Times snapshots of all
        /// channels, reduced per channel by its filter; null when more than three reads in a row
        /// fail.
        /// </summary>
        private List<DataAcquisitionChannelData> GetT01ChannelData(List<DataAcquisitionChannelInfoBase> channels)
        {
            // Snapshots accumulate until their count reaches channels[0].Times, which sets the
            // count for every channel; the do-while always reads at least once, and the list must
            // hold at least one channel.
            List<AllElectricityData> eDataList = new List<AllElectricityData>();
            int errorTimes = 0;
            do
            {
                var response = _DeviceCommInstance.GetAllElectricityData();
                if (!response.IsCorrect)
                {
                    errorTimes++;
                    if (errorTimes > 3) return null;
                    continue;
                }
                // Only consecutive failures count, because a good read resets the counter: with
                // Times 3, the reads F, F, S, F, S, S end with three snapshots.
                errorTimes = 0;
                eDataList.Add(response.Result);
            } while (eDataList.Count < channels[0].Times);

            List<DataAcquisitionChannelData> channelDatas = new List<DataAcquisitionChannelData>();
            foreach (DataAcquisitionChannelInfoBase item in channels)
            {
                // Each entry must be a DataAcquisitionChannelInfo; otherwise the as-cast gives
                // null and the next member access throws.
                DataAcquisitionChannelInfo dacInfo = item as DataAcquisitionChannelInfo;
                DataAcquisitionChannelData channelData = new DataAcquisitionChannelData() { ChannelInfo = dacInfo };
                if (dacInfo.MeasuringItem is RTDMeasuringGear || dacInfo.MeasuringItem is ThermistorMeasuringGear)
                {
                    if (dacInfo.RTDWireType == RTDWireType.Wire3.GetWireTypeValue())
                    {
                        var re = GetWire3ResistanceValue(dacInfo, eDataList);
                        // A three-wire result is used only when all three values come back, as
                        // reading, Ra and Rb in that order; otherwise ChannelData stays unset.
                        if (re != null && re.Length == 3)
                        {
                            channelData.ChannelData = re[0];
                            channelData.Ra = re[1];
                            channelData.Rb = re[2];
                        }
                    }
                    else
                    {
                        channelData.ChannelData = GetSV(dacInfo, eDataList);
                    }
                }
                // Thermocouple channels get the reduced reading and a cold-junction temperature,
                // both from the same snapshots.
                if (dacInfo.MeasuringItem is TCMeasuringGear)
                {
                    channelData.ChannelData = GetSV(dacInfo, eDataList);
                    channelData.CJCTemperature = GetCJCTemperature(dacInfo, eDataList);
                }
                else if (dacInfo.Gear is CurrentMeasuringGear || dacInfo.Gear is VoltageMeasuringGear)
                {
                    channelData.ChannelData = GetSV(dacInfo, eDataList);
                }
                else if (dacInfo.Gear is SwitchMeasuringGear)
                {
                    int state = 0;
                    // The state is the newest snapshot's SV truncated to int, so 1.0 gives true,
                    // while 0.7 or a channel number other than 1 or 2 gives false.
                    if (dacInfo.ChannelNumber == 1)
                    {
                        state = (int)eDataList[eDataList.Count - 1].CH1.SV.Value;
                    }
                    else if (dacInfo.ChannelNumber == 2)
                    {
                        state = (int)eDataList[eDataList.Count - 1].CH2.SV.Value;
                    }
                    channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(state == 1);
                }
                else if (dacInfo.Gear is HARTMeasuringGear)
                {
                    // HART values are read through GetHARTProcessValue.
                    throw new System.NotSupportedException();
                }
                channelDatas.Add(channelData);
            }
            return channelDatas;
        }

        /// <summary>
        /// Reads the switch channels (from PV) with the standard sensor and the temperature, as the
        /// T01 (ConST660) does; null when three reads fail.
        /// </summary>
        private MultiSwitchCalibrationData GetT01SwitchChannelData(DataAcquisitionChannelInfoBase standardChannel, List<DataAcquisitionChannelInfoBase> dutChannels)
        {
            MultiSwitchCalibrationData data = new MultiSwitchCalibrationData();
            // The temperature is read through this object's ITemperatureGauge implementation
            // before the electrical snapshot is taken.
            data.TemperatureGaugeValue = ((ITemperatureGauge)this).GetTemperature();

            AllElectricityData eData = null;
            int errorTimes = 0;
            do
            {
                var ae = _DeviceCommInstance.GetAllElectricityData();
                if (ae.IsCorrect)
                {
                    eData = ae.Result;
                    break;
                }
                errorTimes++;
            } while (errorTimes < 3);
            // A good read breaks out with errorTimes below 3, so this returns null only when all
            // three reads failed; F, F, S keeps the third snapshot.
            if (errorTimes >= 3) return null;
            // While the external standard sensor is online, a missing value or unit discards the
            // whole result, switch readings included; when it is offline,
            // StandardSensorChannelData stays unset.
            if (eData.IsOnlineOfExternalStandardSensor)
            {
                if (eData.StandardSensorData == null || !eData.StandardSensorData.SV.HasValue || eData.StandardSensorData.SVUnit.IsEmpty())
                    return null;
                data.StandardSensorChannelData = new DataAcquisitionChannelData() { ChannelInfo = standardChannel };
                data.StandardSensorChannelData.ChannelData = Cal2.MetrologyBase.PhysicalQuantity.CreateRightInstance(eData.StandardSensorData.SV.Value, eData.StandardSensorData.SVUnit);
            }
            foreach (var item in dutChannels)
            {
                DataAcquisitionChannelInfo channel = item as DataAcquisitionChannelInfo;
                if (channel.Gear is SwitchMeasuringGear)
                {
                    DataAcquisitionChannelData channelData = new DataAcquisitionChannelData() { ChannelInfo = channel };
                    // Here switches read PV, not SV, and are true only for a PV of exactly 1;
                    // other channel numbers, or a PV without a value, are still added with
                    // ChannelData unset.
                    if (channel.ChannelNumber == 1 && eData.CH1.PV.HasValue)
                    {
                        channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(eData.CH1.PV.Value == 1f);
                    }
                    else if (channel.ChannelNumber == 2 && eData.CH2.PV.HasValue)
                    {
                        channelData.ChannelData = new Cal2.MetrologyBase.Electricity.Switch.Switch(eData.CH2.PV.Value == 1f);
                    }
                    data.SwitchChannelData.Add(channelData);
                }
            }
            return data;
        }
    }
}
