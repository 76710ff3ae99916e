/*
 * Reads each transmitter under test through whichever device interface its transmitter type and
 * the switch settings select, filters repeated readings when the data collection profile asks for
 * it, shows the reading beside the reference pressure and stores both in the stroke's set-point
 * data. The collection method brackets its work with the panel's IsCollectingData flag, and
 * StopCalibration clears that flag on every panel. DelayedDataCollection waits in 100 ms slices
 * before a reading and checks ProgramStatus in each slice, so pause, stop and next-point requests
 * take effect during the wait. The remaining overrides restore device communication settings when
 * calibration stops, free a parallel collector channel when a panel is removed, and close A11
 * connections when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.Specialized;
using Cal2.Device.Interfaces;
using System.ComponentModel;
using Cal2.Wpf.Modules.TestProgramBase.Controls;
using Cal2.DataAccess;
using System.Windows.Controls;
using System.Windows.Threading;
using Selbera_Common = Selbera.Comm.Core;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.Device.Base;
using Selbera.Comm.Core;
using System.Windows.Controls.Primitives;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using System.Windows.Media.Animation;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram
{
    public abstract partial class PressureTransmitterTestProgramViewModelBase : PressureTestProgramBaseViewModel
    {

        #region //校准行为
        

        /// <summary>
        /// 采集被测变送器的读数（按采集配置进行滤波）并写入设定点数据
        /// </summary>
        /// <param name="testPanel"></param>
        /// <param name="dpgData"></param>
        /// <param name="currStroke">行程</param>
        private void GetMultimeterCollectedDataWithFilter(PressureTransmitterTestPanelViewModelBase testPanel, RoundTripPressureTransmitterSetPointData dpgData, TestStroke currStroke)
        {

            // pq starts as PhysicalQuantity.Empty, so when no branch below matches the transmitter
            // type or the device interface, the IsEmpty checks fail and the panel's displayed
            // values are left as they were.
            PhysicalQuantity pq = PhysicalQuantity.Empty;
            PressureTransmitterInfo pti = testPanel.UUTInfo as PressureTransmitterInfo;

            // The UUT value is rounded and formatted to this many decimals and the reference to
            // one more; with dataDigits = 3 the UUT uses "F3" and the reference "F4".
            int dataDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);

            // 加载前清除数值绑定的实例对象，预备接收新的读数。
            testPanel.IsCollectingData = true;

            #region //电流型压力变送器

            // This branch reads the UUT through the IMultimeter interface, and the reference it
            // shows is the live pressure converted by pti.PressureToEMF rather than the pressure
            // itself.
            if (pti.TransmitterType.UUTTypeID == 10030010)
            {
                if (testPanel.WorkingMultimeter.CommInstance is IMultimeter)
                {
                    IMultimeter m = (testPanel.WorkingMultimeter.CommInstance as IMultimeter);

                    // Soft filtering runs only when a profile exists and enables it; otherwise one
                    // single reading is taken and used unfiltered.
                    if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                    {
                        DataFilter df = new DataFilter(
                                TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                        // A device that implements IMultiDataFilter returns the whole batch of
                        // DataCollectTimes values in one call, in place of the per-reading loop
                        // below.
                        if (testPanel.WorkingMultimeter.CommInstance is IMultiDataFilter)
                        {
                            df.AddRange((testPanel.WorkingMultimeter.CommInstance as IMultiDataFilter).GetValues(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes).ToArray());
                        }
                        else
                        {
                            // Being a do-while, the loop reads at least once even when
                            // DataCollectTimes is 0; with DataCollectTimes = 5 it makes five
                            // reads, and empty readings are dropped, so the filter may get fewer
                            // than five values.
                            int i = 0;
                            do
                            {
                                pq = m.GetMeasurementValue();
                                if (!pq.IsEmpty())
                                {
                                    df.Add(pq.Value);
                                }
                                i++;
                            } while (i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);
                        }

                        // The filtered result replaces only the Value of pq; the other members of
                        // pq are left as they were after the last read.
                        pq.Value = df.GetValue();
                    }
                    else
                    {
                        pq = m.GetMeasurementValue();
                    }

                    if (!pq.IsEmpty())
                    {

                        // The reference is converted to the same signal as the UUT reading and
                        // rounded to dataDigits + 1 places; RefValueString is updated only when
                        // the result is a number, so a NaN reference leaves the old text on
                        // screen.
                        testPanel.RefValue = DecimalDigitsRound.RoundDouble(pti.PressureToEMF(RealReferencePressure.P), dataDigits + 1);
                        if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                        // The reading is shown as the device returned it, with no unit conversion,
                        // because it is already in the signal that the reference was converted
                        // into.
                        testPanel.UUTValue = pq.Value;
                        testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                    }
                }
            }

            #endregion

            #region //HART型压力变送器

            // HART transmitters are read directly through IHARTTransmitter only when neither the
            // multi-UUT nor the HART remote-comm multiplex switch is enabled; every other case
            // goes to the remote interfaces in the else part.
            if (pti.TransmitterType.UUTTypeID == 10030020)
            {
                if (testPanel.WorkingMultimeter.CommInstance is IHARTTransmitter && !EnabledPressureMultiplexSwitch_MoreThenOneUUT
                    && !EnabledPressureMultiplexSwitch_HARTRemoteComm)
                {
                    IHARTTransmitter phit = (testPanel.WorkingMultimeter.CommInstance as IHARTTransmitter);

                    if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                    {
                        DataFilter df = new DataFilter(
                                TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                        if (testPanel.WorkingMultimeter.CommInstance is IMultiDataFilter)
                        {
                            df.AddRange((testPanel.WorkingMultimeter.CommInstance as IMultiDataFilter).GetValues(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes).ToArray());
                        }
                        else
                        {
                            int i = 0;
                            do
                            {
                                // The process item read is chosen by pti.HARTProcessItem.ID, and
                                // in this loop every reading is added to the filter, empty ones
                                // included.
                                pq = phit.GetHARTProcessValue(pti.HARTProcessItem.ID);
                                df.Add(pq.Value);
                                i++;
                            } while (i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);
                        }

                        pq.Value = df.GetValue();
                    }
                    else
                    {
                        pq = phit.GetHARTProcessValue(pti.HARTProcessItem.ID);
                    }

                    if (!pq.IsEmpty())
                    {
                        // For the PV item the reading is a pressure, so the live pressure is shown
                        // as the reference and the reading is converted into the range unit; any
                        // other item is compared against the EMF equivalent of the pressure.
                        if (pti.HARTProcessItem.ID == DomainModel.HART.PV.ID)
                        {
                            testPanel.RefValue = RealReferencePressure.P;
                            if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                            // The unit that came back with the reading is parsed with
                            // PressureUnit.Parse and converted into pti.Range.Unit before
                            // rounding, so the UUT value and the reference share one unit; for
                            // example, a reading in kPa shown against a range in MPa is divided by
                            // 1000 first.
                            testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(pq.Value,
                                    PressureUnit.Parse(pq.Unit.Display), pti.Range.Unit), dataDigits);
                            testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                        }
                        else
                        {
                            // Same path as the IMultimeter branch: reference converted by
                            // PressureToEMF with one extra decimal, reading shown unconverted.
                            testPanel.RefValue = DecimalDigitsRound.RoundDouble(pti.PressureToEMF(RealReferencePressure.P), dataDigits + 1);
                            if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                            testPanel.UUTValue = pq.Value;
                            testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                        }
                    }
                }
                else
                {
                    // The remote-comm path addresses the transmitter by the panel's HartIdentifier
                    // together with pti.HARTProcessItem.GetXmasValue(), so one interface instance
                    // can serve several panels.
                    if (testPanel.WorkingMultimeter.CommInstance is IHartTransmitterRemoteComm)
                    {
                        IHartTransmitterRemoteComm phit_channel = (testPanel.WorkingMultimeter.CommInstance as IHartTransmitterRemoteComm);

                        if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                        {
                            DataFilter df = new DataFilter(
                                    TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                    TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                            if (testPanel.WorkingMultimeter.CommInstance is IMultiDataFilter)
                            {
                                df.AddRange((testPanel.WorkingMultimeter.CommInstance as IMultiDataFilter).GetValues(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes).ToArray());
                            }
                            else
                            {
                                int i = 0;
                                do
                                {
                                    // Each reading is retried while it is empty or the reference
                                    // pressure is NaN, for at most three attempts: doCount goes
                                    // 0→1→2→3 and the check 3 < 3 ends the loop, so a reading that
                                    // is still empty after the third attempt is skipped.
                                    int doCount = 0;
                                    do
                                    {
                                        pq = phit_channel.GetHARTProcessValue(testPanel.HartIdentifier, pti.HARTProcessItem.GetXmasValue());
                                    } while ((pq.IsEmpty() || Double.IsNaN(RealReferencePressure.P)) && ((++doCount) < 3));
                                    // Only non-empty readings reach the filter, so
                                    // DataFilter.GetValue works on however many of the
                                    // DataCollectTimes attempts succeeded.
                                    if (!pq.IsEmpty()) df.Add(pq.Value);
                                    i++;
                                } while (i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);
                            }

                            pq.Value = df.GetValue();
                        }
                        else
                        {
                            int doCount = 0;
                            do
                            {
                                pq = phit_channel.GetHARTProcessValue(testPanel.HartIdentifier, pti.HARTProcessItem.GetXmasValue());
                            } while ((pq.IsEmpty() || Double.IsNaN(RealReferencePressure.P)) && ((++doCount) < 3));
                        }
                    }
                    else if (testPanel.WorkingMultimeter.CommInstance is IHartProcessValue)
                    {
                        IHartProcessValue phps = (testPanel.WorkingMultimeter.CommInstance as IHartProcessValue);
                        // The range unit is passed by name under the "Unit" key, which ties the
                        // requested reading to the unit that the display and conversion below
                        // expect.
                        Dictionary<string, string> ParametersValue = new Dictionary<string, string>();
                        ParametersValue.Add("Unit", (pti.Range.Unit).ToString());


                        // This interface has no batch path: the readings are always taken one by
                        // one with the three-attempt retry, whether or not the device implements
                        // IMultiDataFilter.
                        if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                        {
                            DataFilter df = new DataFilter(
                                    TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                    TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                            int i = 0;
                            do
                            {
                                int doCount = 0;
                                do
                                {
                                    pq = phps.GetHARTProcessValue(testPanel.PanelID, pti.HARTProcessItem.ID, ParametersValue);
                                } while ((pq.IsEmpty() || Double.IsNaN(RealReferencePressure.P)) && ((++doCount) < 3));
                                if (!pq.IsEmpty()) df.Add(pq.Value);
                                i++;
                            } while (i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                            pq.Value = df.GetValue();
                        }
                        else
                        {
                            int doCount = 0;
                            do
                            {
                                pq = phps.GetHARTProcessValue(testPanel.PanelID, pti.HARTProcessItem.ID, ParametersValue);
                            } while ((pq.IsEmpty() || Double.IsNaN(RealReferencePressure.P)) && ((++doCount) < 3));
                        }
                    }
                    // Both remote interfaces end here and share the PV and non-PV display logic
                    // used by the direct HART path; when neither interface matched, pq is still
                    // Empty and nothing is shown.
                    if (!pq.IsEmpty())
                    {
                        if (pti.HARTProcessItem.ID == DomainModel.HART.PV.ID)
                        {
                            testPanel.RefValue = RealReferencePressure.P;
                            if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                            testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(pq.Value,
                                    PressureUnit.Parse(pq.Unit.Display), pti.Range.Unit), dataDigits);
                            testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                        }
                        else
                        {
                            testPanel.RefValue = DecimalDigitsRound.RoundDouble(pti.PressureToEMF(RealReferencePressure.P), dataDigits + 1);
                            if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                            testPanel.UUTValue = pq.Value;
                            testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                        }
                    }
                }
            }

            #endregion

            #region //111型PROFIBUS压力变送器
            // Fieldbus transmitters of this type use the remote transmission channel when
            // EnabledPressureMultiplexSwitch_FieldbusRemoteComm is set; otherwise the device
            // interface decides between the direct Profibus reader and the per-panel Profibus
            // channel.
            if (pti.TransmitterType.UUTTypeID == 10030030)
            {
                if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                {
                    IFieldbusTransmitterWithTransmission pft_channel = (testPanel.WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission);
                    // TRANS1_TRIMMED_VALUE is the value requested on both the remote channel and
                    // the two Profibus interfaces below.
                    int ProbusValueType = DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID;

                    if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                    {
                        DataFilter df = new DataFilter(
                                TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                        int i = 0;
                        do
                        {
                            int doCount = 0;
                            do
                            {
                                // The remote channel is addressed by the transmitter type ID and
                                // the panel's CommAddress, and each read uses the same
                                // three-attempt retry as the HART remote path.
                                pq = pft_channel.GetProcessValue(pti.TransmitterType.UUTTypeID, testPanel.CommAddress, ProbusValueType);
                            } while ((pq.IsEmpty() || Double.IsNaN(RealReferencePressure.P)) && ((++doCount) < 3));
                            if (!pq.IsEmpty()) df.Add(pq.Value);
                            i++;
                        } while (i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                        pq.Value = df.GetValue();
                    }
                    else
                    {
                        int doCount = 0;
                        do
                        {
                            pq = pft_channel.GetProcessValue(pti.TransmitterType.UUTTypeID, testPanel.CommAddress, ProbusValueType);
                        } while ((pq.IsEmpty() || Double.IsNaN(RealReferencePressure.P)) && ((++doCount) < 3));
                    }

                    if (!pq.IsEmpty())
                    {
                        // Fieldbus readings are pressures, so the live reference pressure is shown
                        // directly and the reading is converted from its reported unit into the
                        // range unit, with no EMF step.
                        testPanel.RefValue = RealReferencePressure.P;
                        if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                        testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(pq.Value,
                                PressureUnit.Parse(pq.Unit.Display), pti.Range.Unit), dataDigits);
                        testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));

                    }
                }
                else if (testPanel.WorkingMultimeter.CommInstance is IProfibusTransmitter && !EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                {
                    // The direct Profibus reader is used only when the multi-UUT multiplex switch
                    // is off; in its loop every reading, empty or not, goes to the filter.
                    IProfibusTransmitter ppt = (testPanel.WorkingMultimeter.CommInstance as IProfibusTransmitter);

                    if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                    {
                        DataFilter df = new DataFilter(
                                TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                        int i = 0;
                        do
                        {
                            pq = ppt.GetProfibusProcessValue(DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID);
                            df.Add(pq.Value);
                            i++;
                        } while (i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                        pq.Value = df.GetValue();
                    }
                    else
                    {
                        pq = ppt.GetProfibusProcessValue(DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID);
                    }

                    if (!pq.IsEmpty())
                    {
                        testPanel.RefValue = RealReferencePressure.P;
                        if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                        testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(pq.Value,
                                PressureUnit.Parse(pq.Unit.Display), pti.Range.Unit), dataDigits);
                        testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                    }
                }
                else if (testPanel.WorkingMultimeter.CommInstance is IProfibusProcessValue)
                {
                    // This channel interface is addressed by the panel's PanelID, so several
                    // panels can share one instance, and it uses the three-attempt retry.
                    IProfibusProcessValue ppt_channel = (testPanel.WorkingMultimeter.CommInstance as IProfibusProcessValue);

                    if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                    {
                        DataFilter df = new DataFilter(
                                TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                        int i = 0;
                        do
                        {
                            int doCount = 0;
                            do
                            {
                                pq = ppt_channel.GetProfibusProcessValue(testPanel.PanelID, DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID);
                            } while ((pq.IsEmpty() || Double.IsNaN(RealReferencePressure.P)) && ((++doCount) < 3));
                            if (!pq.IsEmpty()) df.Add(pq.Value);
                            i++;
                        } while (i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                        pq.Value = df.GetValue();
                    }
                    else
                    {
                        int doCount = 0;
                        do
                        {
                            pq = ppt_channel.GetProfibusProcessValue(testPanel.PanelID, DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID);
                        } while ((pq.IsEmpty() || Double.IsNaN(RealReferencePressure.P)) && ((++doCount) < 3));
                    }

                    if (!pq.IsEmpty())
                    {
                        testPanel.RefValue = RealReferencePressure.P;
                        if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                        testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(pq.Value,
                                PressureUnit.Parse(pq.Unit.Display), pti.Range.Unit), dataDigits);
                        testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));
                    }
                }
            }
            #endregion


            #region //FF压力变送器
            // FF transmitters follow the same pattern as Profibus and request
            // FoundationFieldbus.PRIMARY_VALUE, but neither FF path retries a failed read.
            if (pti.TransmitterType.UUTTypeID == 10030040)
            {
                // The remote transmission channel is chosen by the switch setting alone, before
                // the type of the working multimeter's comm instance is checked.
                if (EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                {
                    IFieldbusTransmitterWithTransmission pft_channel = (testPanel.WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission);


                    if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                    {
                        DataFilter df = new DataFilter(
                                TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                        int i = 0;
                        do
                        {
                            // Addressing matches the Profibus remote path (type ID plus
                            // CommAddress); in this loop every reading goes to the filter without
                            // an empty check.
                            pq = pft_channel.GetProcessValue(pti.TransmitterType.UUTTypeID, testPanel.CommAddress, DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                            df.Add(pq.Value);
                            i++;
                        } while (i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                        pq.Value = df.GetValue();
                    }
                    else
                    {
                        pq = pft_channel.GetProcessValue(pti.TransmitterType.UUTTypeID, testPanel.CommAddress, DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                    }

                    if (!pq.IsEmpty())
                    {
                        testPanel.RefValue = RealReferencePressure.P;
                        if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                        testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(pq.Value,
                                PressureUnit.Parse(pq.Unit.Display), pti.Range.Unit), dataDigits);
                        testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));

                    }
                }
                else if (testPanel.WorkingMultimeter.CommInstance is IFFTransmitter)
                {
                    // The direct FF reader is chosen whenever the comm instance implements
                    // IFFTransmitter and the fieldbus remote switch is off.
                    IFFTransmitter pft = (testPanel.WorkingMultimeter.CommInstance as IFFTransmitter);

                    if (TestConfiguration.MultimeterDataCollectProfile != null && TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                    {
                        DataFilter df = new DataFilter(
                                TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                        int i = 0;
                        do
                        {
                            // Each loop pass makes one direct read of the primary value, and the
                            // filter receives it even when it is empty.
                            pq = pft.GetFFProcessValue(DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                            df.Add(pq.Value);
                            i++;
                        } while (i < TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                        pq.Value = df.GetValue();
                    }
                    else
                    {
                        pq = pft.GetFFProcessValue(DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                    }

                    if (!pq.IsEmpty())
                    {
                        testPanel.RefValue = RealReferencePressure.P;
                        if (!double.IsNaN(testPanel.RefValue)) testPanel.RefValueString = testPanel.RefValue.ToString(string.Format("F{0}", dataDigits + 1));//仅改变界面上的显示单位，不改变源数据和计算链里的数据

                        testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(pq.Value,
                                PressureUnit.Parse(pq.Unit.Display), pti.Range.Unit), dataDigits);
                        testPanel.UUTValueString = testPanel.UUTValue.ToString(string.Format("F{0}", dataDigits));

                    }
                }
            }
            #endregion

            // 加载完成后显示数值接收对象实例，驱动数值显示。
            testPanel.IsCollectingData = false;

            #region 将校准采集的数据存入数据库

            // The stored reference is RealReferencePressure.P as read at this moment, unrounded,
            // and the stored EMF is derived from it again, so the rounded display value never
            // reaches the set-point data.
            if (currStroke == TestStroke.Asc)
            {
                dpgData.AscRefValue = RealReferencePressure.P;
                dpgData.AscRefEMF = pti.PressureToEMF(dpgData.AscRefValue);
                dpgData.AscUUTValue = testPanel.UUTValue;
                // With DefaultDescEqualAsc set, one ascending reading fills both strokes, so the
                // descending values are already there even when no descending pass is run.
                if (DefaultDescEqualAsc)
                {
                    dpgData.DescRefValue = dpgData.AscRefValue;
                    dpgData.DescRefEMF = dpgData.AscRefEMF;
                    dpgData.DescUUTValue = dpgData.AscUUTValue;
                }
            }
            else
            {
                //计量特性数据相关信息的初始化
                dpgData.DescRefValue = RealReferencePressure.P;
                dpgData.DescRefEMF = pti.PressureToEMF(dpgData.DescRefValue);
                dpgData.DescUUTValue = testPanel.UUTValue;
            }

            //计量特性数据相关信息的处理
            dpgData.AssignmentData();
            // Calculate follows AssignmentData and runs once the stroke values above are set, so
            // its results include the reading just taken.
            dpgData.Calculate();

            // The finish time is taken after calculation, so it marks the moment this set point
            // was last written.
            dpgData.FinishTestDate = DateTime.Now;
            #endregion

        }
        /// <summary>
        /// 每一次采集前进行的处理
        /// </summary>
        /// <param name="currStroke">行程</param>
        private void DelayedDataCollection(TestStroke currStroke)
        {
            // The delay is split into 100 ms slices, so a delay of 3 gives 30 slices, and status
            // changes are seen within about 100 ms instead of only after the whole wait.
            int elapsedSliceCount = (int)(PJBCHCollectDelayTime * 1000 / 100);
            while (elapsedSliceCount > 0)
            {
                elapsedSliceCount--;
                System.Threading.Thread.Sleep(100);
                // SetPauseStatus is called from inside the wait loop, and the Stopping and
                // CalNextPoint checks after it run once it returns.
                if (ProgramStatus == TestProgramStatus.Pausing)
                {
                    SetPauseStatus();
                }
                // Stopping ends the wait at once, so the caller goes on without waiting out the
                // remaining slices.
                if (ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }
                // A request to move to the next point hands over to GoNextPointConfirmDataInput
                // for this stroke and ends the wait.
                if (ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    GoNextPointConfirmDataInput(currStroke);
                    return;
                }
            }

        }

        #endregion

        
        #region

        /// <summary>
        /// 停止校准
        /// </summary>
        protected override void StopCalibration()
        {
            // Clearing IsCollectingData on every panel first returns each panel to the state that
            // the collection method sets when it finishes, even if a reading was cut off by the
            // stop.
            foreach (PressureTransmitterTestPanelViewModelBase item in UUTTestPanels)
            {
                item.IsCollectingData = false;
            }
            // The panel flags are reset before the base stop logic runs.
            base.StopCalibration();
        }

        /// <summary>
        /// 停止校准时恢复被测设备的通信状态
        /// </summary>
        public override void OnStoppingCalibration()
        {
            // HART panels get IsHARTProcessEnable set back to true when calibration stops.
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureTransmitterTestPanelViewModelBase testPanel = UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                if (testPanel.IsHARTDevice)
                {
                    testPanel.IsHARTProcessEnable = true;
                }
            }
            // A11 devices have their communication cycle set back to the
            // OriginalCommunicationCycle value kept on the device interface.
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureTransmitterTestPanelViewModelBase testPanel = UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                if (testPanel.TransmitterCommType == PressureTransmitterCommType.A11)
                {
                    IA11PressureTransmitter a11UUT = testPanel.WorkingMultimeter.CommInstance as IA11PressureTransmitter;
                    a11UUT.SetCommunicationCycle(a11UUT.OriginalCommunicationCycle); //还原通信周期
                }
            }


            // Remote mode is closed only when no parallel collector is used, the working
            // multimeter supports HART calibration and HART remote comm is enabled; only the first
            // panel's working multimeter is checked.
            if (!EnabledParallelCollector && WorkingMultimeterSupportCalHART && EnabledPressureMultiplexSwitch_HARTRemoteComm)
            {
                ConfigurableDevice HartChannel1 = (UUTTestPanels[0] as PressureTransmitterTestPanelViewModelBase).WorkingMultimeter;
                // A null device, a null comm instance or a virtual instance is skipped, so only a
                // real instance gets the close command.
                if (HartChannel1 != null && HartChannel1.CommInstance != null && !HartChannel1.CommInstance.IsVirtualed)
                {
                    IHartTransmitterRemoteComm Hart = HartChannel1.CommInstance as IHartTransmitterRemoteComm;
                    // CloseRemoteMode is called only when the device reports SupplyRemoteMode.
                    if (Hart != null && Hart.SupplyRemoteMode) Hart.CloseRemoteMode();
                }
            }

            // The device settings are restored before the base stop handling runs.
            base.OnStoppingCalibration();
        }


        protected override void UUTTestPanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Base handling runs first; the code below only frees the parallel collector channel
            // of a removed panel.
            base.UUTTestPanels_CollectionChanged(sender, e);
            try
            {
                if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // Only the first removed item is handled, taken from OldItems.SyncRoot as an
                    // object array.
                    PressureTransmitterTestPanelViewModelBase remove = (e.OldItems.SyncRoot as object[])[0] as PressureTransmitterTestPanelViewModelBase;
                    if (remove.SelectedParallelCollectorBoardParameterInfo != null)
                    {
                        int boardPosition = remove.SelectedParallelCollectorBoardParameterInfo.Positioin;
                        // The board is found by its Positioin, then the channel by its Positioin,
                        // and ChannelControl is set to null so the channel is no longer bound to
                        // the removed panel; if either lookup fails, First throws and the empty
                        // catch ignores it.
                        int channelPosition = remove.SelectedParallelCollectorChannelParameterInfo.Positioin;

                        (ParallelCollectorBoardParameters.Where(t => t.Positioin == boardPosition).First().ChannelInfoList.
                            Where(t => t.Positioin == channelPosition).First() as
                            ParallelCollectorChannelParameterViewModel).ChannelControl = null;
                    }
                }
            }
            catch { }
        }

        protected override void OnClosingWindow(CancelEventArgs e)
        {
            if (UUTTestPanels.Count > 0)
            {
                // Each A11 panel has its own try block, so an exception from one device does not
                // stop the others from being closed.
                foreach (PressureTransmitterTestPanelViewModelBase testPanel in UUTTestPanels)
                {
                    if (testPanel.TransmitterCommType == PressureTransmitterCommType.A11)//A11压力变送器断开通信
                    {
                        try
                        {
                            // Only an online comm instance is closed and then disposed, in that
                            // order.
                            if (testPanel.WorkingMultimeter.CommInstance.Online)
                            {
                                testPanel.WorkingMultimeter.CommInstance.Close();
                                testPanel.WorkingMultimeter.CommInstance.Dispose();
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // The A11 connections are closed before the base window-closing logic runs.
            base.OnClosingWindow(e);
        }

        #endregion

        /// <summary>
        /// Compares the arrays element by element over the length of a and returns false at the
        /// first mismatch; elements of b past a's length are not examined.
        /// </summary>
        private bool SameArray(byte[] a, byte[] b)
        {
            for (int i = 0; i < a.Count(); i++)
            {
                if (a[i] != b[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// 是否所有的UUT都能够建立通讯
        /// </summary>
        /// <returns>是，否</returns>
        private bool IsAllCanCommunicate()
        {
            // A null or empty panel collection counts as not able to communicate.
            if (UUTTestPanels == null || UUTTestPanels.Count == 0) return false;
            for (int i = 0; i < UUTTestPanels.Count; i++)
            {
                PressureTransmitterTestPanelViewModelBase testPanel = UUTTestPanels[i] as PressureTransmitterTestPanelViewModelBase;
                // A panel fails the check when it has no working multimeter or comm instance, or
                // when its instance is virtual; the first such panel makes the result false.
                if (testPanel.WorkingMultimeter == null || testPanel.WorkingMultimeter.CommInstance == null ||
                    testPanel.WorkingMultimeter.CommInstance.IsVirtualed)
                {
                    return false;
                }
            }
            return true;
        }



    }
}
