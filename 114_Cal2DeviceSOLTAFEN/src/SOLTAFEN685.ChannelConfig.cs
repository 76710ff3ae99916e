/*
 * Builds the device channel configuration for one acquisition channel of the SOLTAFEN685.
 * CreateChannelConfig picks a branch from the runtime type of the channel's measuring item:
 * thermocouple, RTD, thermistor, current, voltage, resistance or switch. Each branch fills the
 * fields common to that kind and hands range, category or sensor-name mapping to the helper
 * builders below. The board type (front panel, primary box or secondary box) and the reserved name
 * "REF1" decide whether a plain multimeter config or a secondary-box transmitter or switch config
 * is produced. The code reads the instance settings EnableRTDLargeGear and
 * EnableCurrentCommutationOfWire3RTD and the constant MULTIMETER_CHANNEL_NAME.
 */
using System;
using Cal2.Device.Base;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.TAU;
using DIFunctionChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionChannelConfig;
using DIFunctionRTDChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionRTDChannelConfig;
using DIFunctionResistanceChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionResistanceChannelConfig;
using DIFunctionTCChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionTCChannelConfig;
using DIFunctionThermistorChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionThermistorChannelConfig;
using DIFunctionTransmitterConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionTransmitterConfig;
using DIFunctionVoltageChannelConfig = Selbera.Comm.Devices.DMM.Data.DIFunctionVoltageChannelConfig;

namespace Cal2.Device.SOLTAFEN
{
    public partial class SOLTAFEN685
    {
        /// <summary>
        /// The first branch whose measuring-item type matches decides the result. Instrument info
        /// and label are copied for thermocouple, RTD, thermistor and current configs, but not for
        /// voltage, resistance or switch configs. The method returns null when the item type
        /// matches no branch, or when a switch channel's board type is none of the three handled
        /// types.
        /// </summary>
        private DIFunctionChannelConfig CreateChannelConfig(DataAcquisitionChannelInfoBase channel, string channelTAUName = null, bool isTempfieldTest = false)
        {
            // d stays null for any channel that is not a DataAcquisitionChannelInfo, such as a
            // sub-channel. The current and voltage branches then fall through to the plain
            // multimeter builders.
            DataAcquisitionChannelInfo d = channel as DataAcquisitionChannelInfo;
            // A null or empty name is replaced with the TAU name resolved for this channel, so
            // every builder below receives a concrete name.
            if (string.IsNullOrEmpty(channelTAUName))
            {
                channelTAUName = this.GetTAUChannelNumber(channel).TAUName;
            }

			if (channel.MeasuringItem is TCMeasuringGear)
			{
                DIFunctionTCChannelConfig diFunctionTCChannelConfig = new DIFunctionTCChannelConfig();
                diFunctionTCChannelConfig.Enabled = true;
				diFunctionTCChannelConfig.Name = channelTAUName;
				// In a temperature-field test the channel's own sensor name is passed through;
				// otherwise the fixed sensor name "mV" is sent.
				if (isTempfieldTest)
					diFunctionTCChannelConfig.SensorName = channel.SensorName;
				else
					diFunctionTCChannelConfig.SensorName = "mV";
				diFunctionTCChannelConfig.Range = 0;
				diFunctionTCChannelConfig.IsOpenDetect = channel.EnableTCOffDetection;
                diFunctionTCChannelConfig.ElectricalFunctionType = 100;
				// CJC type 1 is forced for the multimeter channel and for any front-panel board.
				// Other channels map CJCType.None to 0 and send every other value as its byte
				// cast.
				if (channelTAUName == MULTIMETER_CHANNEL_NAME || (channel is DataAcquisitionChannelInfo && (channel as DataAcquisitionChannelInfo).BoardInfo.BoardType == DataAcquisitionBoardType.FrontPanel))
					diFunctionTCChannelConfig.CjcType = 1;
				else
					diFunctionTCChannelConfig.CjcType = channel.CJCType == CJCType.None ? (byte)0 : (byte)channel.CJCType;
				diFunctionTCChannelConfig.CJCFixedValue = (float)channel.CJCFixedValue;
				diFunctionTCChannelConfig.Delay = 200u;
				SetInstrumentInfo(diFunctionTCChannelConfig, channel);
				return diFunctionTCChannelConfig;
			}
			if (channel.MeasuringItem is RTDMeasuringGear)
			{
				DIFunctionRTDChannelConfig diFunctionRTDChannelConfig = new DIFunctionRTDChannelConfig();
                diFunctionRTDChannelConfig.Enabled = true;
                diFunctionRTDChannelConfig.Name = channelTAUName;
                diFunctionRTDChannelConfig.ElectricalFunctionType = 3;
				// The compensation interval has a floor of 200. For example, 150 becomes 200 and
				// 500 stays 500.
				diFunctionRTDChannelConfig.CompensateInterval = (ushort)((channel.CompensateInterval >= 200) ? channel.CompensateInterval : 200);
				diFunctionRTDChannelConfig.Wire = channel.RTDWireType;
				diFunctionRTDChannelConfig.IsSquareRooting2Current = false;
				// In a temperature-field test the sensor name comes from the channel. Otherwise it
				// is derived from the instrument's maximum value through GetRTDGearSensorName.
				if (isTempfieldTest)
					diFunctionRTDChannelConfig.SensorName = channel.SensorName;
				else
					diFunctionRTDChannelConfig.SensorName = GetRTDGearSensorName(channel);
				diFunctionRTDChannelConfig.Delay = 200u;
				SetInstrumentInfo(diFunctionRTDChannelConfig, channel);
				// This call must come after Wire is assigned, because commutation is enabled only
				// when Wire is 3.
				SetCurrentCommutationOfWire3RTD(diFunctionRTDChannelConfig);
				return diFunctionRTDChannelConfig;
			}
			if (channel.MeasuringItem is ThermistorMeasuringGear)
			{
				DIFunctionThermistorChannelConfig diFunctionThermistorChannelConfig = new DIFunctionThermistorChannelConfig();
				diFunctionThermistorChannelConfig.Name = channelTAUName;
				diFunctionThermistorChannelConfig.Enabled = true;
                diFunctionThermistorChannelConfig.ElectricalFunctionType = 4;
				diFunctionThermistorChannelConfig.IsAutoRange = true;
                // A 2-wire setting is kept. Every other wire value, including 3, is sent as
                // 4-wire.
                if (channel.RTDWireType == 2)
                    diFunctionThermistorChannelConfig.Wire = 2;
                else
				    diFunctionThermistorChannelConfig.Wire = 4;
				SetInstrumentInfo(diFunctionThermistorChannelConfig, channel);
				return diFunctionThermistorChannelConfig;
			}
			if (channel.MeasuringItem is CurrentMeasuringGear)
			{
				DIFunctionChannelConfig item = null;
				// A REF1 channel always gets the plain current config, even when its board is a
				// secondary box.
				if ((channelTAUName != "REF1") && (d != null) && (d.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox))
				{
					item = CreateDIFunctionSecondaryBoxCurrentChannelConfig(channelTAUName, d.PowerSupply, channel.Gear, channel.RTDWireType);
				}
				else
				{
					item = CreateDIFunctionCurrentChannelConfig(channelTAUName, channel.Gear);
				}
				SetInstrumentInfo(item, channel);
				return item;
			}
			if (channel.MeasuringItem is VoltageMeasuringGear)
			{
				DIFunctionChannelConfig item = null;
                // Same board rule as the current branch: REF1 or a non-secondary-box channel uses
                // the plain voltage builder.
                if (channelTAUName != "REF1" && d != null && d.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox)
				{
					item = CreateDIFunctionSecondaryBoxVoltageChannelConfig(channelTAUName, channel.Gear, channel.RTDWireType);
				}
				else
				{
					item = CreateDIFunctionVoltageChannelConfig(channelTAUName, channel.Gear);
				}
				return item;
			}
			if (channel.MeasuringItem is ResistanceMeasuringGear)
			{
				DIFunctionChannelConfig item = CreateDIFunctionResistanceChannelConfig(channelTAUName, channel.Gear, channel.RTDWireType);
				return item;
			}
			if (channel.MeasuringItem is SwitchMeasuringGear)
			{
				DIFunctionChannelConfig item = null;
                // For a main channel the board type is read directly. For a sub-channel it is read
                // from the parent channel's board.
                if (channel is DataAcquisitionChannelInfo)
				{
					DataAcquisitionChannelInfo aquiInfo = channel as DataAcquisitionChannelInfo;
					// REF1, front-panel and primary-box switch channels are measured as a 2-wire
					// resistance on the 100 ohm range.
					if ((channelTAUName == "REF1") || (aquiInfo.BoardInfo.BoardType == DataAcquisitionBoardType.FrontPanel) || (aquiInfo.BoardInfo.BoardType == DataAcquisitionBoardType.PrimaryBox))
					{
						item = CreateDIFunctionResistanceChannelConfig(channelTAUName, ResistanceMeasuringGear.R100ohm, 2);
					}
					else
					{
						if (aquiInfo.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox)
						{
							item = CreateDIFunctionSecondarySwitchChannelConfig(channelTAUName, channel.Gear);
						}
					}
				}
                else if (channel is DataAcquisitionSubChannelInfo)
				{
					DataAcquisitionSubChannelInfo subInfo = channel as DataAcquisitionSubChannelInfo;
					if ((channelTAUName == "REF1") || (subInfo.ParentChannelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.FrontPanel) || (subInfo.ParentChannelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.PrimaryBox))
					{
						item = CreateDIFunctionResistanceChannelConfig(channelTAUName, ResistanceMeasuringGear.R100ohm, 2);
					}
					else
					{
						if (subInfo.ParentChannelInfo.BoardInfo.BoardType == DataAcquisitionBoardType.SecondaryBox)
						{
							item = CreateDIFunctionSecondarySwitchChannelConfig(channelTAUName, channel.Gear);
						}
					}
				}
				// A switch channel on an unhandled board type leaves item null and reaches the
				// final return null.
				if (item != null)
				{
					return item;
				}
			}
			return null;
		}
		/// <summary>
		/// With no recognised instrument the maximum defaults to 400, which yields "R400". The
		/// thresholds are inclusive: a maximum of 100 gives "R100", and 138.5 gives "R400".
		/// Anything above 400 gives "R4k".
		/// </summary>
		private string GetRTDGearSensorName(DataAcquisitionChannelInfoBase channel)
		{
			double num = 400.0;
            if (channel.Instrument is TemperatureSensorInfo)
            {
                num = (channel.Instrument as TemperatureSensorInfo).GetRTDSensorMaxEValue();
            }
            else if (channel.Instrument is RTDInfo)
			{
                num = (channel.Instrument as RTDInfo).GetSensorMaxEValue();
                // The large-gear override applies only to RTDInfo instruments. It replaces any
                // sensor maximum with 4000, so the result becomes "R4k".
                if (this.EnableRTDLargeGear.HasValue && this.EnableRTDLargeGear.Value)
                    num = 4000.0;
			}
            else if ( channel.Instrument is SPRTInfo )
            {
                num = (channel.Instrument as SPRTInfo).GetSensorMaxEValue();
            } 

			if (num <= 100.0)
			{
				return "R100";
			}
			if (num <= 400.0)
			{
				return "R400";
			}
			return "R4k";
		}

		/// <summary>
		/// Copies the three instrument info fields and the label from the calibration channel onto
		/// the device config. The values are assigned as they are, with no checks.
		/// </summary>
		private void SetInstrumentInfo(DIFunctionChannelConfig tauConfig, DataAcquisitionChannelInfoBase acalConfig)
		{
			tauConfig.ChannelInfo1 = acalConfig.InstrumentInfo1;
			tauConfig.ChannelInfo2 = acalConfig.InstrumentInfo2;
			tauConfig.ChannelInfo3 = acalConfig.InstrumentInfo3;
			tauConfig.Label = acalConfig.Label;
        }
		/// <summary>
		/// Commutation takes the configured value only for 3-wire RTDs when the setting has a
		/// value. Every other case, including a 3-wire RTD with the setting unset, is explicitly
		/// set to false.
		/// </summary>
		private void SetCurrentCommutationOfWire3RTD(DIFunctionRTDChannelConfig tauConfig)
		{
			if (tauConfig == null) return;
			if (tauConfig.Wire == 3 && EnableCurrentCommutationOfWire3RTD.HasValue)
			{
				tauConfig.IsCurrentCommutation = EnableCurrentCommutationOfWire3RTD.Value;
			}
			else
			{
				tauConfig.IsCurrentCommutation = false;
			}
		}
		/// <summary>
		/// Maps voltage gears to Range 0 to 3 (100 mV, 1 V, 10 V, 50 V). Any other gear sets
		/// IsAutoRange and leaves Range at its default. High impedance is set in every case.
		/// </summary>
		private DIFunctionVoltageChannelConfig CreateDIFunctionVoltageChannelConfig(string channelName, MeasuringGearBase gear)
		{
			DIFunctionVoltageChannelConfig diFunctionVoltageChannelConfig = new DIFunctionVoltageChannelConfig();
			diFunctionVoltageChannelConfig.Name = channelName;
            diFunctionVoltageChannelConfig.Enabled = true;
            diFunctionVoltageChannelConfig.ElectricalFunctionType = 0;
			if (gear == VoltageMeasuringGear.U100mV)
			{
                diFunctionVoltageChannelConfig.Range = 0;
			}
			else
			{
                if (gear == VoltageMeasuringGear.U1V)
				{
                    diFunctionVoltageChannelConfig.Range = 1;
				}
				else
				{
                    if (gear == VoltageMeasuringGear.U10V)
					{
                        diFunctionVoltageChannelConfig.Range = 2;
					}
					else
					{
						if (gear == VoltageMeasuringGear.U50V)
						{
                            diFunctionVoltageChannelConfig.Range = 3;
						}
						else
						{
                            diFunctionVoltageChannelConfig.IsAutoRange = true;
						}
					}
				}
			}
			diFunctionVoltageChannelConfig.HighImpedance = true;
			return diFunctionVoltageChannelConfig;
		}
		/// <summary>
		/// The secondary-box voltage transmitter always uses function type 103 and Range 2,
		/// whatever the gear. Only the wire type comes from the caller.
		/// </summary>
		private DIFunctionChannelConfig CreateDIFunctionSecondaryBoxVoltageChannelConfig(string channelName, MeasuringGearBase gear, byte wireType)
		{
		    DIFunctionTransmitterConfig diFunctionTransmitterChannelConfig = new DIFunctionTransmitterConfig ();
            diFunctionTransmitterChannelConfig.Name = channelName;
            diFunctionTransmitterChannelConfig.Enabled = true ;
            diFunctionTransmitterChannelConfig.ElectricalFunctionType = 103;
            diFunctionTransmitterChannelConfig.Wire = wireType;
            diFunctionTransmitterChannelConfig.Range = 2;
            return diFunctionTransmitterChannelConfig;
		}

		/// <summary>
		/// The wire type is passed through unchanged. The range, or auto-range for an unknown gear,
		/// is set by SetResistanceChannelRange.
		/// </summary>
		private DIFunctionResistanceChannelConfig CreateDIFunctionResistanceChannelConfig(string channelName, MeasuringGearBase gear, byte wireType)
		{
			DIFunctionResistanceChannelConfig diFunctionResistanceChannelConfig = new DIFunctionResistanceChannelConfig();
			diFunctionResistanceChannelConfig.Name = channelName;
            diFunctionResistanceChannelConfig.Enabled = true;
            diFunctionResistanceChannelConfig.ElectricalFunctionType = 2;
			diFunctionResistanceChannelConfig.Wire = wireType;
			SetResistanceChannelRange(diFunctionResistanceChannelConfig, gear);
			return diFunctionResistanceChannelConfig;
		}
		/// <summary>
		/// Maps current gears to Range 0 to 3 (100 uA, 1 mA, 10 mA, 100 mA). Any other gear turns
		/// on auto-range instead.
		/// </summary>
		private DIFunctionChannelConfig CreateDIFunctionCurrentChannelConfig(string channelName, MeasuringGearBase gear)
		{
			DIFunctionChannelConfig dIFunctionChannelConfig = new DIFunctionChannelConfig();
			dIFunctionChannelConfig.Enabled = true;
			dIFunctionChannelConfig.Name = channelName;
            dIFunctionChannelConfig.ElectricalFunctionType = 1;
			if (gear == CurrentMeasuringGear.I100uA)
			{
				dIFunctionChannelConfig.Range = 0;
			}
			else
			{
				if (gear == CurrentMeasuringGear.I1mA)
				{
					dIFunctionChannelConfig.Range = 1;
				}
				else
				{
					if (gear == CurrentMeasuringGear.I10mA)
					{
						dIFunctionChannelConfig.Range = 2;
					}
					else
					{
						if (gear == CurrentMeasuringGear.I100mA)
						{
							dIFunctionChannelConfig.Range = 3;
						}
						else
						{
							dIFunctionChannelConfig.IsAutoRange = true;
						}
					}
				}
			}
			return dIFunctionChannelConfig;
		}
		/// <summary>
		/// The secondary-box current transmitter always uses function type 104 and Range 3. Of the
		/// parameters, only the name and the wire type reach the config.
		/// </summary>
		private DIFunctionChannelConfig CreateDIFunctionSecondaryBoxCurrentChannelConfig(string channelName, byte powerSupply, MeasuringGearBase gear, byte wireType)
		{
			DIFunctionTransmitterConfig diFunctionTransmitterConfig = new DIFunctionTransmitterConfig();
			diFunctionTransmitterConfig.Enabled = true;
			diFunctionTransmitterConfig.Name = channelName;
            diFunctionTransmitterConfig.ElectricalFunctionType = 104;
            diFunctionTransmitterConfig.Wire = wireType;
            diFunctionTransmitterConfig.Range = 3;
			return diFunctionTransmitterConfig;
		}
		/// <summary>
		/// Switch categories are mapped as Passive 0, NPN 1, PNP 2 and Active 3. An unrecognised
		/// gear leaves SwitchCategory at its default, because there is no auto fallback here.
		/// </summary>
		private DIFunctionChannelConfig CreateDIFunctionSecondarySwitchChannelConfig(string channelName, MeasuringGearBase gear)
		{
			DIFunctionSwitchChannelConfig diFunctionSwitchChannelConfig = new DIFunctionSwitchChannelConfig();
			diFunctionSwitchChannelConfig.Name = channelName;
            diFunctionSwitchChannelConfig.Enabled = true;
            diFunctionSwitchChannelConfig.ElectricalFunctionType = 101;
			if (gear == SwitchMeasuringGear.Passive)
			{
				diFunctionSwitchChannelConfig.SwitchCategory = 0;
			}
			else
			{
				if (gear == SwitchMeasuringGear.Active)
				{
					diFunctionSwitchChannelConfig.SwitchCategory = 3;
				}
				else
				{
					if (gear == SwitchMeasuringGear.NPN)
					{
						diFunctionSwitchChannelConfig.SwitchCategory = 1;
					}
					else
					{
						if (gear == SwitchMeasuringGear.PNP)
						{
							diFunctionSwitchChannelConfig.SwitchCategory = 2;
						}
					}
				}
			}
			return diFunctionSwitchChannelConfig;
		}
		/// <summary>
		/// Maps the resistance decades 100 ohm through 100 Mohm to Range 0 through 6; for example,
		/// R10Kohm gives Range 2. Any other gear, including null, sets IsAutoRange and leaves Range
		/// unchanged.
		/// </summary>
		private void SetResistanceChannelRange(DIFunctionChannelConfig tauChannel, MeasuringGearBase gear)
		{
			if (gear == ResistanceMeasuringGear.R100ohm)
			{
				tauChannel.Range = 0;
			}
			else
			{
                if (gear == ResistanceMeasuringGear.R1Kohm)
				{
					tauChannel.Range = 1;
				}
				else
				{
					if (gear == ResistanceMeasuringGear.R10Kohm)
					{
						tauChannel.Range = 2;
					}
					else
					{
						if (gear == ResistanceMeasuringGear.R100Kohm)
						{
							tauChannel.Range = 3;
						}
						else
						{
							if (gear == ResistanceMeasuringGear.R1Mohm)
							{
								tauChannel.Range = 4;
							}
							else
							{
								if (gear == ResistanceMeasuringGear.R10Mohm)
								{
									tauChannel.Range = 5;
								}
								else
								{
									if (gear == ResistanceMeasuringGear.R100Mohm)
									{
										tauChannel.Range = 6;
									}
									else
									{
										tauChannel.IsAutoRange = true;
									}
								}
							}
						}
					}
				}
			}
		}
    }
}
