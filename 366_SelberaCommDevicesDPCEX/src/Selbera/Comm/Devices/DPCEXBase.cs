using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.HartProtocal;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The DPC-EX documenting process calibrator: measure and source functions, pressure modules,
    /// the barometer and HART. Its command set is not in the code base, so every call is refused before
    /// anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class DPCEXBase : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DPCEXBase"/> class.
        /// </summary>
        public DPCEXBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads the version.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the model.
        /// </summary>
        public iResponse<string> GetModel()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the serial number.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Sets the measure function.
        /// </summary>
        public iResponse ChangeToMeasure(ChannelType channel)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to current.
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to millivolts.
        /// </summary>
        public iResponse ChangeToMeasure_mV()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to volts.
        /// </summary>
        public iResponse ChangeToMeasure_V()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to frequency.
        /// </summary>
        public iResponse ChangeToMeasure_Hz()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to pulses.
        /// </summary>
        public iResponse ChangeToMeasure_Pulse()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to a switch contact.
        /// </summary>
        public iResponse ChangeToMeasure_Switch()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to resistance.
        /// </summary>
        public iResponse ChangeToMeasure_OHM(OhmWires wires)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the measure function to resistance in kilo-ohms.
        /// </summary>
        public iResponse ChangeToMeasure_kOHM(OhmWires wires)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to current, supplied by the calibrator.
        /// </summary>
        public iResponse ChangeToSource_mAByInnerPower()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to current, supplied from outside.
        /// </summary>
        public iResponse ChangeToSource_mAByExternalPower()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to millivolts.
        /// </summary>
        public iResponse ChangeToSource_mV()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to volts.
        /// </summary>
        public iResponse ChangeToSource_V()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to frequency.
        /// </summary>
        public iResponse ChangeToSource_Hz()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to resistance.
        /// </summary>
        public iResponse ChangeToSource_OHM()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the source function to resistance in kilo-ohms.
        /// </summary>
        public iResponse ChangeToSource_kOHM()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the measurement.
        /// </summary>
        public iResponse<ValueAndUnit> GetMeasureValue()
        {
            return UnknownCommand.Response<ValueAndUnit>();
        }

        /// <summary>
        /// Reads the resistance measurement.
        /// </summary>
        public iResponse<Resistance> GetMeasureValue_OHM()
        {
            return UnknownCommand.Response<Resistance>();
        }

        /// <summary>
        /// Reads the switch contact.
        /// </summary>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            return UnknownCommand.Response<OpenCloseState>();
        }

        /// <summary>
        /// Reads the thermocouple measurement.
        /// </summary>
        public iResponse<TCMeasureValue> GetMeasureValue_TC()
        {
            return UnknownCommand.Response<TCMeasureValue>();
        }

        /// <summary>
        /// Zeroes the measurement.
        /// </summary>
        public iResponse MeasureZero()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the range of the current channel.
        /// </summary>
        public iResponse<ChannelRangeInfo> GetChannelRange()
        {
            return UnknownCommand.Response<ChannelRangeInfo>();
        }

        /// <summary>
        /// Reads the source function.
        /// </summary>
        public iResponse<ChannelType> GetSourceChannel()
        {
            return UnknownCommand.Response<ChannelType>();
        }

        /// <summary>
        /// Sets the source function.
        /// </summary>
        public iResponse SetSourceChannel(ChannelType channel)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the source function and the value put out.
        /// </summary>
        public iResponse<SourceChannelValue> GetSourceChannelValue()
        {
            return UnknownCommand.Response<SourceChannelValue>();
        }

        /// <summary>
        /// Sets the value put out.
        /// </summary>
        public iResponse SetSourceValue(double value)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the value put out.
        /// </summary>
        public iResponse SetSouceValue(double value)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the thermocouple source settings.
        /// </summary>
        public iResponse<TCConfigStruct> GetSourceTCConfig()
        {
            return UnknownCommand.Response<TCConfigStruct>();
        }

        /// <summary>
        /// Writes the thermocouple source settings.
        /// </summary>
        public iResponse SetSourceTCConfig(TCConfigStruct config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Writes the thermocouple settings of the measure channel.
        /// </summary>
        public iResponse SetChannelTCConfig(TCConfigStruct config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Writes the resistance thermometer source settings.
        /// </summary>
        public iResponse SetSourceRTDConfig(RTDConfigStruct config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Writes the pulse output settings.
        /// </summary>
        public iResponse SetSourcePulseConfig(PulseStruct config)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the state of the pulse output.
        /// </summary>
        public iResponse<PulseStatusInfo> GetSourcePulseStatus()
        {
            return UnknownCommand.Response<PulseStatusInfo>();
        }

        /// <summary>
        /// Starts or stops the pulse output.
        /// </summary>
        public iResponse SetSourcePulseStatus(PulseStatus status)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Stops the pulse output.
        /// </summary>
        public iResponse SetSourcePulseStop()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the 24 V loop supply.
        /// </summary>
        public iResponse Set24VState(Power24VState state)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the pressure of a module.
        /// </summary>
        public iResponse<Pressure> GetPressure(PressureModelType module)
        {
            return UnknownCommand.Response<Pressure>();
        }

        /// <summary>
        /// Reads the range of a module.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange(PressureModelType module, RangeType type)
        {
            return UnknownCommand.Response<PressureRange>();
        }

        /// <summary>
        /// Zeroes a module.
        /// </summary>
        public iResponse PressureZero(PressureModelType module)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the unit of the external module.
        /// </summary>
        public iResponse SetPressureUnit_EPM(Unit unit)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the barometer.
        /// </summary>
        public iResponse<double> GetBMPValue()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the raw values of the barometer.
        /// </summary>
        public iResponse<List<double>> GetBMPOrgValue()
        {
            return UnknownCommand.Response<List<double>>();
        }

        /// <summary>
        /// Reads the serial number of the barometer; null when it cannot be read.
        /// </summary>
        public string GetAtmosphSN()
        {
            return null;
        }

        /// <summary>
        /// Reads whether a feature is present.
        /// </summary>
        public iResponse<OpenCloseState> GetDiagnosticProfile(FeatureEnum feature)
        {
            return UnknownCommand.Response<OpenCloseState>();
        }

        /// <summary>
        /// Reads the two point user calibration of the barometer.
        /// </summary>
        public iResponse<CalibrationDataStruct> GetCalibrationBarosensorDualData(CalculateMethod method)
        {
            return UnknownCommand.Response<CalibrationDataStruct>();
        }

        /// <summary>
        /// Writes the two point user calibration of the barometer.
        /// </summary>
        public iResponse SetCalibrationBarosensorDualData(CalculateMethod method, double standard1, double actual1, double standard2, double actual2, int year, int month, int day)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Clears the two point user calibration of the barometer.
        /// </summary>
        public iResponse ResetCalibrationBarosensorDualData(CalculateMethod method)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the offset calibration of the barometer.
        /// </summary>
        public iResponse<CalibrationDataStruct> GetCalibrationBarosensorOffset(CalculateMethod method)
        {
            return UnknownCommand.Response<CalibrationDataStruct>();
        }

        /// <summary>
        /// Writes the offset calibration of the barometer.
        /// </summary>
        public iResponse SetCalibrationBarosensorOffset(CalculateMethod method, double standard, double actual, int year, int month, int day)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Clears the offset calibration of the barometer.
        /// </summary>
        public iResponse ResetCalibrationBarosensorOffset(CalculateMethod method)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Checks that a HART device is connected.
        /// </summary>
        public iResponse IsHARTOnline()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads all information of the connected HART device.
        /// </summary>
        public iResponse<Selbera.Comm.Data.DPC.FullHartDeviceInfo> GetFullHartDeviceInfo()
        {
            return UnknownCommand.Response<Selbera.Comm.Data.DPC.FullHartDeviceInfo>();
        }

        /// <summary>
        /// Reads the process values of the connected HART device.
        /// </summary>
        public iResponse<HartProcessInfo> GetHartDeviceProcessInfo()
        {
            return UnknownCommand.Response<HartProcessInfo>();
        }

        /// <summary>
        /// Selects the process value the HART device shows.
        /// </summary>
        public iResponse SetHartProcessDisplay(HartProcessItem item)
        {
            return UnknownCommand.Response();
        }
    }
}
