/*
 * Connects to a HART or Profibus PA transmitter and reports whether it is online. Both methods run
 * under _lock and branch on a transmitter type ID. For HART, the code switches the electric
 * measure function to HartMillivoltage and uses the first device in the HART list. It runs a
 * polled device search only when that list is empty. For Profibus, it always searches, polls for
 * PA messages and connects to the first address. Two fixed type IDs succeed without any device
 * query, and any other ID yields false.
 */
using System.Collections.Generic;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.APC2.Data;
using Cal2.MetrologyBase;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Transmitter;
using DomainModel_Unit = Cal2.MetrologyBase.Unit;
using Cal2.DomainModel;
using Selbera.Comm.Data.Common;
using ResistancePowerSupplyMode = Selbera.Comm.Devices.DPC2.ResistancePowerSupplyMode;
using SearchState = Selbera.Comm.Devices.DPC2.SearchState;

namespace Cal2.Device.P23
{
    public partial class P23 : IHartTransmitterRemoteComm
    {
        #region IFieldbusTransmitter

        /// <summary>
        /// Returns true only when the chosen bus reports a usable link. The polling below keeps
        /// _lock held the whole time, about 36 s for a HART search and about 12 s for a PA search.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID, bool reConnect, System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            lock (_lock)
            {
                bool result = false;

                if (transmitterTypeID == 10030010)
                {
                    result = true;
                }
                else if (transmitterTypeID == Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_HART)
                {
                    iResponse<ElectricMeasureFunction> response = _DeviceCommInstance.GetElectricMeasureFunction();

                    if (response.IsCorrect)
                    {
                        // The function is read a second time for this comparison. The switch to
                        // HartMillivoltage is sent only when the device is in another mode, and
                        // the response of the set call does not affect result.
                        if (!(_DeviceCommInstance.GetElectricMeasureFunction().Result == ElectricMeasureFunction.HartMillivoltage))
                            _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.HartMillivoltage, 0);


                        iResponse<List<int>> ackResponse = _DeviceCommInstance.GetHartDevices();

                        // A non-empty list means a device is already known, so no search is run,
                        // and the first entry is the one used.
                        if (ackResponse.IsCorrect && ackResponse.Result.Count > 0)
                        {
                            iResponse<bool> connectedResponse = _DeviceCommInstance.IsHartDeviceConnected();

                            // An existing connection succeeds without connecting again. Otherwise
                            // the connect call's own success becomes the result, with no
                            // IsHartDeviceConnected polling as in the search branch.
                            if (connectedResponse.IsCorrect && connectedResponse.Result)
                            {
                                result = true;
                            }
                            else
                            {
                                var cr = _DeviceCommInstance.ConnectHartDevice(ackResponse.Result[0]);
                                if (cr.IsCorrect)
                                {
                                    result = true;
                                }
                            }
                        }
                        else //没有设备的情况下需要重新搜索
                        {
                            // The search starts with the resistance power supply mode set to Off.
                            _DeviceCommInstance.SetHartSupplyMode(ResistancePowerSupplyMode.Off);
                            _DeviceCommInstance.SearchHart(SearchState.Start);

                            // The counter starts at -1 and rises after each empty poll, and the
                            // loop ends once it exceeds 10. That gives at most 12 polls 3 s apart.
                            // Finding devices breaks before the increment, so the count stays at
                            // 10 or less.
                            int searchHartCount = -1;
                            do
                            {
                                System.Threading.Thread.Sleep(3000);
                                ackResponse = _DeviceCommInstance.GetHartDevices();

                                if (ackResponse.IsCorrect && ackResponse.Result.Count > 0)
                                {
                                    break;
                                }

                                searchHartCount++;
                            }
                            while (!(searchHartCount > 10));

                            // A count of 11 means every poll came back empty, and result stays
                            // false. Any lower count means ackResponse holds a non-empty list from
                            // the last poll.
                            if (searchHartCount <= 10)
                            {
                                var cr = _DeviceCommInstance.ConnectHartDevice(ackResponse.Result[0]);
                                if (cr.IsCorrect)
                                {
                                    //同步读取
                                    int connectCount = -1;
                                    // Confirms the link every 500 ms. connectCount climbs from -1
                                    // to 6 over failed checks, so there are at most 7 checks,
                                    // about 3.5 s, before result is left false.
                                    do
                                    {
                                        System.Threading.Thread.Sleep(500);
                                        iResponse<bool> connectedResponse = _DeviceCommInstance.IsHartDeviceConnected();

                                        if (connectedResponse.IsCorrect && connectedResponse.Result)
                                        {
                                            result = true;
                                            break;
                                        }
                                        connectCount++;
                                    } while (connectCount <= 5);
                                }
                            }
                        }

                    }
                    else
                    {
                        result = false;
                    }
                }
                else if (transmitterTypeID == Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_PROFIBUS)
                {
                    iResponse<ElectricMeasureFunction> response = _DeviceCommInstance.GetElectricMeasureFunction();

                    if (response.IsCorrect)
                    {
                        // Same pattern as HART: the function is re-read and switched to PAProtocal
                        // only when needed, before searching.
                        if (!(_DeviceCommInstance.GetElectricMeasureFunction().Result == ElectricMeasureFunction.PAProtocal))
                            _DeviceCommInstance.SetElectricMeasureFunction(ElectricMeasureFunction.PAProtocal, 0);

                        #region Profibus
                        // Unlike HART, a PA search is always started, and it is started again
                        // after each empty poll.
                        iResponse searchResponse = _DeviceCommInstance.SearchPA();
                        // Counted like the HART search: at most 12 polls 1 s apart, ending with
                        // the count at 11 when nothing answered.
                        int paSearchCount = -1;
                        iResponse<List<Selbera.Comm.Devices.APC2.Data.PAMassage>> ackResponse = null;
                        do
                        {
                            System.Threading.Thread.Sleep(1000);
                            ackResponse = _DeviceCommInstance.GetPAMassage();
                            if (ackResponse.IsCorrect && ackResponse.Result.Count > 0)
                            {
                                break;
                            }
                            paSearchCount++;
                            searchResponse = _DeviceCommInstance.SearchPA();
                        }
                        while (!(paSearchCount > 10));
                        //还没有找到就返回false
                        if (paSearchCount > 10)
                        {
                            result = false;
                        }
                        else
                        {
                            // Connects to the address in the first PA message, and result follows
                            // only the success of this call.
                            var cr = _DeviceCommInstance.ConnectPA(ackResponse.Result[0].Address);


                            if (cr.IsCorrect)
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        result = false;
                    }
                }
                else if (transmitterTypeID == 30002040)
                {
                    // The second fixed ID succeeds without device traffic. Any ID not matched
                    // above leaves result false.
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Online means the device answered the query. For HART the reply must also report a
        /// connected device; for Profibus it is a successful serial number read. Two fixed type IDs always count as
        /// online.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                bool result = false;

                if (transmitterTypeID == 10030010)
                {
                    result = true;
                }
                else if (transmitterTypeID == Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_HART)
                {
                    iResponse<bool> response = _DeviceCommInstance.IsHartDeviceConnected();

                    // The query must succeed and its boolean must be true. A failed query reads as
                    // offline.
                    result = response.IsCorrect && response.Result;
                }
                else if (transmitterTypeID == Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_PROFIBUS)
                {
                    iResponse<string> response = _DeviceCommInstance.GetPADeviceSerialNumber();

                    result = response.IsCorrect;
                }
                else if (transmitterTypeID == 10030040)
                {
                    // This fixed ID, 10030040, is not the 30002040 that ConnectTransmitter
                    // accepts, so the two methods pass different sets of type IDs without a device
                    // query.
                    result = true;
                }
                // Any type ID not matched above is reported offline.
                return result;
            }
        }
        #endregion
    }
}
