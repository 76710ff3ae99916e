using System;
using Selbera.Domain.Mechanics;
using System.Collections.Generic;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Comm.Common.Data.DataEnumeration;
using PressureCalData = Selbera.Comm.Data.DPGW.PressureCalData;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// A pressure module of the CDP (and PMK) series. It speaks ConST on the link of the controller or gauge it sits
    /// in, at the address the owner gives it (<see cref="ConSTBaseDevice.Address"/>).
    /// </summary>
    [Serializable]
    public class CDP : ConSTBaseDevice
    {
        /// <summary>
        /// A module reached through the link of its owner.
        /// </summary>
        public CDP(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// A module reached on its own link, opened from the given settings.
        /// </summary>
        public CDP(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Sets the module's pressure unit. The module's command for it is not in the code base,
        /// so the call is refused before anything is sent (Fault6000).
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the module's range and pressure type; refused as <see cref="SetPressureUnit"/>.
        /// </summary>
        public iResponse<PressureRangeDetailedInfo> GetPressureRangeDetailedInfo()
        {
            return new iResponse<PressureRangeDetailedInfo>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Zeroes the module; refused as <see cref="SetPressureUnit"/>.
        /// </summary>
        public iResponse PressureZero()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the module's serial number. The module's command for it is not in the code base,
        /// so the call is refused before anything is sent (Fault6000).
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return new iResponse<string>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the voltage of the module's sensor supply; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<double> GetSensorPowerSupplyValue()
        {
            return new iResponse<double>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the module's pressure range; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            return new iResponse<PressureRange>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the module's pressure; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            return new iResponse<Pressure>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the module's firmware version as its parts; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            return new iResponse<iVersion>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the module's firmware version; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return new iResponse<string>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Starts or stops the module's continuous upload of readings; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Resets the user calibration to the factory one; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse PCal_UserReset()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Cancels the module's zero offset; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse CanclePressureZero()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Starts a user calibration; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse PCal_UserStart()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Cancels the user calibration in progress; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse PCal_UserCancel()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Saves the user calibration in progress; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse PCal_UserSave()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the date of the last user calibration; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<string> PCal_GetUserDate()
        {
            return new iResponse<string>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Writes the date of the last user calibration; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse PCal_SetUserDate(string date)
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads how many ranges the module holds; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<int> GetMultiPressureRangeCount()
        {
            return new iResponse<int>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads one of the module's ranges (from 1); refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<PressureRangeDetailedInfo> GetMultiPressureRangeInfoByIndex(int index)
        {
            return new iResponse<PressureRangeDetailedInfo>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Zeroes an absolute module against the given reference pressure; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse AbsolutePressureZero(Pressure reference)
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Turns the module's reading filter on or off; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse EnableFiltering(OpenCloseState state, double coefficient)
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the module's calibration state (user calibration, point count); refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<PressureCalState> PCAL_GetState()
        {
            return new iResponse<PressureCalState>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads one point of the user calibration; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<PressureCalData> PCal_GetUserPoint(PressureCalItem item)
        {
            return new iResponse<PressureCalData>(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Writes one point of the user calibration; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse PCal_SetUserPoint(PressureCalData data)
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Switches the module's baud rate; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse SetBaudRate(BaudRateEnum baudRate)
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Takes one point of the three-point user calibration at the given reference pressure; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse PCal_GetUserThreePoint(PressureCalItem item, Pressure reference)
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault6000);
        }

        /// <summary>
        /// Reads the module's reading before the user calibration; refused as <see cref="GetSerialNumber"/>.
        /// </summary>
        public iResponse<Pressure> PCal_GetValidateBeforeData()
        {
            return new iResponse<Pressure>(new List<iResult>(), iErrorCode.Fault6000);
        }
    }
}
