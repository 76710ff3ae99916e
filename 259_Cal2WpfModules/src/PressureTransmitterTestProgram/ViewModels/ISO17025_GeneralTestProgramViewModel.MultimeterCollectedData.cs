/*
 * Reads the device-under-test value for the current set point from the instrument a test panel is
 * bound to, optionally reading several times and reducing the readings through a DataFilter. It
 * then fills the panel's reference and UUT display values and writes them into the set-point
 * record for the active stroke. The UUT's transmitter type selects the read path: a multimeter for
 * general transmitters, or HART, Profibus or Foundation Fieldbus interfaces for digital ones,
 * narrowed further by the interface CommInstance implements and by the multiplex-switch flags. The
 * same class also pairs panels with free multimeters, waits out a collection delay while reacting
 * to pause, stop and next-point requests, and adds UUTs and panels through dialogs.
 * RealReferencePressure is read by the display step, by the retry loops as a condition, and by the
 * record update at the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;


using Cal2.Core;
using System.Collections.ObjectModel;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;

using Cal2.MetrologyBase;


using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

using Cal2.DomainModel.TestConfiguration;

using Cal2.Wpf.Modules.TestProgramBase;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.Wpf.Modules.UUT.ViewModels;

using System.Threading;
using System.Windows;
using System.Windows.Controls;


using Cal2.Util;

using Cal2.Windows.Mvvm;

using System.ComponentModel.Composition;
using Cal2.Wpf.Helpers;
using Cal2.UserPlugin;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram.ViewModels
{
    public partial class ISO17025_GeneralTestProgramViewModel : PressureTestProgramBaseViewModel
    {
        #region GetMultimeterCollectedDataWithFilter

        /// <summary>
        /// Get multimeter collected data with filter if necessary
        /// </summary>
        private void GetMultimeterCollectedDataWithFilter(ISO17025_PressureTransmitterTestPanelViewModel testPanel, RoundTripPressureTransmitterSetPointData dpgData, TestStroke currStroke)
        {
            // Starts as Empty so that, when no case or interface matches, every later IsEmpty
            // check skips the display update and the panel keeps its previous values.
            PhysicalQuantity uutValueInJudgmentInst = PhysicalQuantity.Empty;
            PressureTransmitterInfo uutInfo = testPanel.UUTInfo as PressureTransmitterInfo; //Get UUT info.
            // Decimal places come from the UUT resolution: UUT values are formatted with
            // roundDigit places and reference values with roundDigit + 1. If GetDataDigits returns
            // 2, a reference of 4.56789 is shown as "4.568" and the UUT value with "F2".
            int roundDigit = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);

            // Raised before any device read and lowered after the switch, so the panel reports
            // data collection for the whole read and display phase.
            testPanel.IsCollectingData = true;
            // Types not listed fall to default, which reads nothing, but the record update after
            // the switch still runs using whatever UUTValue the panel already holds.
            switch (uutInfo.TransmitterType.UUTTypeID)
            {
                case SubUUTTypeConstant.P_TRANSMITTER_GENERAL:
                    {
                        // The read happens only when the bound device implements IMultimeter;
                        // otherwise the value stays Empty and nothing is displayed.
                        if (testPanel.WorkingMultimeter.CommInstance is IMultimeter)
                        {
                            var multimeter = testPanel.WorkingMultimeter.CommInstance as IMultimeter;

                            // With soft filtering on, several readings are collected and reduced
                            // to one value by the configured FilteringMethod, sized by
                            // DataCollectTimes.
                            if (this.TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                            {
                                DataFilter filter = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                    this.TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                                // times counts only non-empty readings. An empty result causes
                                // another read without advancing the count, so with
                                // DataCollectTimes = 5 and two empty replies the meter is read 7
                                // times.
                                int times = 0;
                                // A do-while always performs at least one read, even when
                                // DataCollectTimes is zero or negative.
                                do
                                {
                                    uutValueInJudgmentInst = multimeter.GetMeasurementValue(); //Read multimeter value.
                                    if (uutValueInJudgmentInst.IsEmpty() == false)
                                    {
                                        filter.Add(uutValueInJudgmentInst.Value);
                                        times++;
                                    }
                                }
                                while (times < this.TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);
                                // The object keeps the last reading's other fields, such as its
                                // unit; only Value is replaced by the filtered result.
                                uutValueInJudgmentInst.Value = filter.GetValue();
                            }
                            else
                            {
                                // Read multimeter value.
                                uutValueInJudgmentInst = multimeter.GetMeasurementValue();
                            }

                            // Panel values change only when a reading exists, which leaves the
                            // previous display in place after a failed read.
                            if (uutValueInJudgmentInst.IsEmpty() == false)
                            {
                                // For an electrical-output transmitter, the reference pressure is
                                // converted to the expected electrical signal through the UUT's
                                // PressureToEMF, so both sides are compared in signal units, and
                                // is rounded to one more place than the UUT value.
                                testPanel.RefValue = DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(this.RealReferencePressure.P), roundDigit + 1);
                                // A NaN reference still goes into RefValue, but the string is not
                                // reformatted, so the text field keeps its last shown value.
                                if (!double.IsNaN(testPanel.RefValue))
                                    testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1)); //Refer to PG.

                                // The raw meter value is stored unrounded; only its display string
                                // is limited to roundDigit places.
                                testPanel.UUTValue = uutValueInJudgmentInst.Value; //Display UUT EMF value.
                                testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit)); //Display UUT EMF value. 
                            }
                        }
                    }
                    break;
                case SubUUTTypeConstant.P_TRANSMITTER_HART:
                    {
                        // The HART device is read directly only when neither multi-UUT
                        // multiplexing nor HART remote comm is enabled. In every other case
                        // control passes to the stator paths in the else branch.
                        if (testPanel.WorkingMultimeter.CommInstance is IHARTTransmitter && !this.EnabledPressureMultiplexSwitch_MoreThenOneUUT && !this.EnabledPressureMultiplexSwitch_HARTRemoteComm)
                        {
                            var multimeter = testPanel.WorkingMultimeter.CommInstance as IHARTTransmitter;

                            // In this filtered HART loop, each reply is added to the filter and
                            // counted whether or not it is empty, so exactly DataCollectTimes
                            // reads are made (at least one).
                            if (this.TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                            {
                                DataFilter filter = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                    this.TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                                int times = 0;

                                do
                                {
                                    // Read multimeter value.
                                    uutValueInJudgmentInst = multimeter.GetHARTProcessValue(uutInfo.HARTProcessItem.ID);

                                    filter.Add(uutValueInJudgmentInst.Value);
                                    times++;
                                }
                                while (times < this.TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                                uutValueInJudgmentInst.Value = filter.GetValue();
                            }
                            else
                            {
                                // Read multimeter value.
                                uutValueInJudgmentInst = multimeter.GetHARTProcessValue(uutInfo.HARTProcessItem.ID);
                            }

                            if (uutValueInJudgmentInst.IsEmpty() == false)
                            {
                                // When the configured HART item is the primary variable, the
                                // comparison is done in pressure: the reference is used as is, and
                                // the UUT reading is converted from the unit it reports into the
                                // UUT range unit. For example, 100 kPa against a bar range becomes
                                // 1 bar before rounding to roundDigit places.
                                if (uutInfo.HARTProcessItem.ID == HART.PV.ID)
                                {
                                    testPanel.RefValue = this.RealReferencePressure.P;
                                    //Refer to PG
                                    if (!double.IsNaN(testPanel.RefValue))
                                        testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1));

                                    testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(uutValueInJudgmentInst.Value, PressureUnit.Parse(uutValueInJudgmentInst.Unit.Display), uutInfo.Range.Unit), roundDigit);
                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit));
                                }
                                else
                                {
                                    // Any other HART item is treated as an electrical signal, as
                                    // in the general case: the reference becomes PressureToEMF of
                                    // the reference pressure, and the reading is displayed
                                    // unconverted.
                                    testPanel.RefValue = DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(this.RealReferencePressure.P), roundDigit + 1);
                                    if (!double.IsNaN(testPanel.RefValue))
                                        testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1)); //Refer to PG.

                                    testPanel.UUTValue = uutValueInJudgmentInst.Value; //Display UUT EMF value.
                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit)); //Display UUT EMF value. 
                                }
                            }
                        }
                        else
                        {
                            #region Read from HART STATOR RemoteComm

                            // Remote-comm stator: the UUT is addressed by the panel's
                            // HartIdentifier, and the item is passed as
                            // HARTProcessItem.GetXmasValue() rather than its ID.
                            if (testPanel.WorkingMultimeter.CommInstance is IHartTransmitterRemoteComm)
                            {
                                var stator = testPanel.WorkingMultimeter.CommInstance as IHartTransmitterRemoteComm;

                                if (this.TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                                {
                                    DataFilter filter = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                        this.TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                                    int times = 0;

                                    // Each sample allows up to three attempts. The number of
                                    // samples is fixed at DataCollectTimes, so DataCollectTimes =
                                    // 5 costs at most 15 device calls.
                                    do
                                    {
                                        // The attempt counter is reset for every sample, so one
                                        // sample's retries do not reduce the next sample's
                                        // allowance.
                                        int tryCounter = 0;

                                        // Read multimeter value.
                                        do
                                        {
                                            // Another attempt follows while the reply is empty or
                                            // the reference pressure is NaN. After the third
                                            // attempt the loop moves on with whatever came back.
                                            uutValueInJudgmentInst = stator.GetHARTProcessValue(testPanel.HartIdentifier, uutInfo.HARTProcessItem.GetXmasValue());

                                            tryCounter++;
                                        } while (((uutValueInJudgmentInst.IsEmpty()) || (double.IsNaN(this.RealReferencePressure.P))) && tryCounter < 3);

                                        // Empty samples are left out of the filter, but times
                                        // still advances below, so fewer than DataCollectTimes
                                        // values can reach GetValue.
                                        if (!uutValueInJudgmentInst.IsEmpty())
                                            filter.Add(uutValueInJudgmentInst.Value);

                                        times++;
                                    }
                                    while (times < this.TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                                    uutValueInJudgmentInst.Value = filter.GetValue();
                                }
                                else
                                {
                                    #region Read process value from remotecomm

                                    // The unfiltered path uses the same retry rule of at most
                                    // three attempts, repeating on an empty reply or a NaN
                                    // reference pressure.
                                    int tryCounter = 0;
                                    do
                                    {
                                        // Read multimeter value.
                                        uutValueInJudgmentInst = stator.GetHARTProcessValue(testPanel.HartIdentifier, uutInfo.HARTProcessItem.GetXmasValue());

                                        tryCounter++;
                                    } while (((uutValueInJudgmentInst.IsEmpty()) || (double.IsNaN(this.RealReferencePressure.P))) && tryCounter < 3);

                                    #endregion
                                }
                            }

                            #endregion
                            #region Read from HART STATOR with Serial COM

                            else
                            {
                                // Serial-COM stator: the UUT is addressed by the panel's PanelID
                                // and the item's plain ID, with extra parameters passed in a
                                // dictionary.
                                if (testPanel.WorkingMultimeter.CommInstance is IHartProcessValue)
                                {
                                    var stator = testPanel.WorkingMultimeter.CommInstance as IHartProcessValue;

                                    // The dictionary is built once per call and reused for every
                                    // attempt. It carries the UUT range unit under the "Unit" key
                                    // for the device call.
                                    Dictionary<string, string> dataSet = new Dictionary<string, string>();
                                    dataSet.Add("Unit", uutInfo.Range.Unit.ToString());

                                    if (this.TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                                    {
                                        DataFilter filter = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                            this.TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                                        int times = 0;

                                        do
                                        {
                                            int tryCounter = 0;

                                            // Read multimeter value.
                                            do
                                            {
                                                // The same three-attempt retry rule as the
                                                // remote-comm path applies to each filtered sample.
                                                uutValueInJudgmentInst = stator.GetHARTProcessValue(testPanel.PanelID, uutInfo.HARTProcessItem.ID, dataSet);

                                                tryCounter++;
                                            } while (((uutValueInJudgmentInst.IsEmpty()) || (double.IsNaN(this.RealReferencePressure.P))) && tryCounter < 3);

                                            if (!uutValueInJudgmentInst.IsEmpty())
                                                filter.Add(uutValueInJudgmentInst.Value);

                                            times++;
                                        }
                                        while (times < this.TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                                        uutValueInJudgmentInst.Value = filter.GetValue();
                                    }
                                    else
                                    {
                                        // Unfiltered serial-COM read, retried up to three times on
                                        // an empty reply or a NaN reference pressure.
                                        int tryCounter = 0;

                                        do
                                        {
                                            // Read multimeter value.
                                            uutValueInJudgmentInst = stator.GetHARTProcessValue(testPanel.PanelID, uutInfo.HARTProcessItem.ID, dataSet);

                                            tryCounter++;
                                        } while (((uutValueInJudgmentInst.IsEmpty()) || (double.IsNaN(this.RealReferencePressure.P))) && tryCounter < 3);
                                    }
                                }
                            }

                            #endregion

                            // Both stator paths share this display step. When the device
                            // implements neither stator interface, the value is still Empty and
                            // nothing is shown.
                            if (uutValueInJudgmentInst.IsEmpty() == false)
                            {
                                if (uutInfo.HARTProcessItem.ID == HART.PV.ID)
                                {
                                    testPanel.RefValue = this.RealReferencePressure.P;
                                    //Refer to PG
                                    if (!double.IsNaN(testPanel.RefValue))
                                        testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1));

                                    testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(uutValueInJudgmentInst.Value, PressureUnit.Parse(uutValueInJudgmentInst.Unit.Display), uutInfo.Range.Unit), roundDigit);
                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit));
                                }
                                else
                                {
                                    testPanel.RefValue = DecimalDigitsRound.RoundDouble(uutInfo.PressureToEMF(this.RealReferencePressure.P), roundDigit + 1);
                                    if (!double.IsNaN(testPanel.RefValue))
                                        testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1)); //Refer to PG.

                                    testPanel.UUTValue = uutValueInJudgmentInst.Value; //Display UUT EMF value.
                                    testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit)); //Display UUT EMF value. 
                                }
                            }
                        }
                    }
                    break;
                case SubUUTTypeConstant.P_TRANSMITTER_PROFIBUS:
                    // With fieldbus remote comm enabled, the device is used as
                    // IFieldbusTransmitterWithTransmission and addressed by the UUT type ID, the
                    // panel's CommAddress and the value key. This takes priority over the direct
                    // Profibus interfaces tested below.
                    if (this.EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                    {
                        var gaugePressure = testPanel.WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission;

                        // The trimmed transducer value is the quantity read for every Profibus
                        // path in this case.
                        int key = Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID;

                        // Filtering applies here only when a collect profile exists and enables
                        // it; a null profile falls through to the single retried read.
                        if (this.TestConfiguration.MultimeterDataCollectProfile != null && this.TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                        {
                            DataFilter filter = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                        this.TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                            int times = 0;

                            do
                            {
                                int tryCounter = 0;

                                // Read multimeter value.
                                do
                                {
                                    // Each sample is retried up to three times while the reply is
                                    // empty or the reference pressure is NaN; empty samples are
                                    // counted but not filtered.
                                    uutValueInJudgmentInst = gaugePressure.GetProcessValue(uutInfo.TransmitterType.UUTTypeID, testPanel.CommAddress, key);

                                    tryCounter++;
                                } while (((uutValueInJudgmentInst.IsEmpty()) || (double.IsNaN(this.RealReferencePressure.P))) && tryCounter < 3);

                                if (!uutValueInJudgmentInst.IsEmpty())
                                    filter.Add(uutValueInJudgmentInst.Value);

                                times++;
                            }
                            while (times < this.TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                            uutValueInJudgmentInst.Value = filter.GetValue();
                        }
                        else
                        {
                            // The unfiltered remote read uses the same three-attempt rule.
                            int tryCounter = 0;
                            do
                            {
                                // Read multimeter value.
                                uutValueInJudgmentInst = gaugePressure.GetProcessValue(uutInfo.TransmitterType.UUTTypeID, testPanel.CommAddress, key);

                                tryCounter++;
                            } while (((uutValueInJudgmentInst.IsEmpty()) || (double.IsNaN(this.RealReferencePressure.P))) && tryCounter < 3);
                        }
                        // Fieldbus readings are compared in pressure: the reference is used
                        // directly, and the reading is converted from its reported unit into the
                        // UUT range unit, then rounded.
                        if (!uutValueInJudgmentInst.IsEmpty())
                        {
                            testPanel.RefValue = this.RealReferencePressure.P;
                            //Refer to PG
                            if (!double.IsNaN(testPanel.RefValue))
                                testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1));

                            testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(uutValueInJudgmentInst.Value, PressureUnit.Parse(uutValueInJudgmentInst.Unit.Display), uutInfo.Range.Unit), roundDigit);
                            testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit));
                        }
                    }
                    else if (testPanel.WorkingMultimeter.CommInstance is IProfibusTransmitter && !this.EnabledPressureMultiplexSwitch_MoreThenOneUUT)
                    {
                        var profibusTransmitter = testPanel.WorkingMultimeter.CommInstance as IProfibusTransmitter;

                        int key = Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID;

                        if (this.TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                        {
                            DataFilter filter = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                        this.TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                            int times = 0;

                            do
                            {
                                // Read the trimmed value of pressure transmitter, Pi.
                                uutValueInJudgmentInst = profibusTransmitter.GetProfibusProcessValue(key);
                                filter.Add(uutValueInJudgmentInst.Value);

                                times++;
                            }
                            while (times < this.TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                            uutValueInJudgmentInst.Value = filter.GetValue();
                        }
                        else
                        {
                            // Read the trimmed value of pressure transmitter, Pi.
                            uutValueInJudgmentInst = profibusTransmitter.GetProfibusProcessValue(key);
                        }

                        if (!uutValueInJudgmentInst.IsEmpty())
                        {
                            testPanel.RefValue = this.RealReferencePressure.P;
                            //Refer to PG
                            if (!double.IsNaN(testPanel.RefValue))
                                testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1));

                            testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(uutValueInJudgmentInst.Value, PressureUnit.Parse(uutValueInJudgmentInst.Unit.Display), uutInfo.Range.Unit), roundDigit);
                            testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit));
                        }
                    }
                    else if (testPanel.WorkingMultimeter.CommInstance is IProfibusProcessValue)
                    {
                        var profibusProcessValue = testPanel.WorkingMultimeter.CommInstance as IProfibusProcessValue;

                        if (this.TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                        {
                            DataFilter filter = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                        this.TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                            int times = 0;

                            // Each sample gets a fresh three-attempt allowance; empty samples
                            // advance times without entering the filter.
                            do
                            {
                                int tryCounter = 0;
                                do
                                {
                                    // Read the trimmed value of pressure transmitter, Pi.
                                    uutValueInJudgmentInst = profibusProcessValue.GetProfibusProcessValue(testPanel.PanelID, Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID);

                                    tryCounter++;
                                } while (((uutValueInJudgmentInst.IsEmpty()) || (double.IsNaN(this.RealReferencePressure.P))) && tryCounter < 3);

                                if (!uutValueInJudgmentInst.IsEmpty())
                                    filter.Add(uutValueInJudgmentInst.Value);

                                times++;
                            }
                            while (times < this.TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                            uutValueInJudgmentInst.Value = filter.GetValue();
                        }
                        else
                        {
                            int tryCounter = 0;
                            do
                            {
                                // Read the trimmed value of pressure transmitter, Pi.
                                uutValueInJudgmentInst = profibusProcessValue.GetProfibusProcessValue(testPanel.PanelID, Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID);

                                tryCounter++;
                            } while (((uutValueInJudgmentInst.IsEmpty()) || (double.IsNaN(this.RealReferencePressure.P))) && tryCounter < 3);
                        }
                        
                        // The display follows the same pressure-based rule as the other Profibus
                        // paths.
                        if (!uutValueInJudgmentInst.IsEmpty())
                        {
                            testPanel.RefValue = this.RealReferencePressure.P;
                            //Refer to PG
                            if (!double.IsNaN(testPanel.RefValue))
                                testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1));

                            testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(uutValueInJudgmentInst.Value, PressureUnit.Parse(uutValueInJudgmentInst.Unit.Display), uutInfo.Range.Unit), roundDigit);
                            testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit));
                        }
                    }
                    break;
                // Foundation Fieldbus transmitters are read for their primary value. Neither FF
                // path retries; each filtered read is added and counted.
                case SubUUTTypeConstant.P_TRANSMITTER_FF:
                    if (this.EnabledPressureMultiplexSwitch_FieldbusRemoteComm)
                    {
                        // With fieldbus remote comm enabled, the device is addressed by the UUT
                        // type ID and CommAddress, as in the Profibus remote path.
                        var gaugePressure = testPanel.WorkingMultimeter.CommInstance as IFieldbusTransmitterWithTransmission;

                        if (this.TestConfiguration.MultimeterDataCollectProfile != null && this.TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                        {
                            DataFilter filter = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                        this.TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                            int times = 0;

                            do
                            {
                                // Read multimeter value.
                                uutValueInJudgmentInst = gaugePressure.GetProcessValue(uutInfo.TransmitterType.UUTTypeID, testPanel.CommAddress, Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);

                                filter.Add(uutValueInJudgmentInst.Value);

                                times++;
                            }
                            while (times < this.TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                            uutValueInJudgmentInst.Value = filter.GetValue();
                        }
                        else
                        {
                            // Read multimeter value.
                            uutValueInJudgmentInst = gaugePressure.GetProcessValue(uutInfo.TransmitterType.UUTTypeID, testPanel.CommAddress, Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                        }

                        // FF values are pressures, so the reference pressure is shown directly and
                        // the reading is unit-converted into the range unit.
                        if (!uutValueInJudgmentInst.IsEmpty())
                        {
                            testPanel.RefValue = this.RealReferencePressure.P;

                            if (!double.IsNaN(testPanel.RefValue))
                                testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1));

                            testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(uutValueInJudgmentInst.Value, PressureUnit.Parse(uutValueInJudgmentInst.Unit.Display), uutInfo.Range.Unit), roundDigit);
                            testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit));
                        }
                    }
                    else if (testPanel.WorkingMultimeter.CommInstance is IFFTransmitter)
                    {
                        // Direct FF device read, used only when remote comm is off and the device
                        // implements IFFTransmitter.
                        var ffTransmitter = testPanel.WorkingMultimeter.CommInstance as IFFTransmitter;

                        if (this.TestConfiguration.MultimeterDataCollectProfile != null && this.TestConfiguration.MultimeterDataCollectProfile.EnableSoftFilter)
                        {
                            DataFilter filter = new DataFilter(TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes,
                                        this.TestConfiguration.MultimeterDataCollectProfile.FilteringMethod);

                            int times = 0;

                            do
                            {
                                // Read multimeter value.
                                uutValueInJudgmentInst = ffTransmitter.GetFFProcessValue(Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);

                                filter.Add(uutValueInJudgmentInst.Value);

                                times++;
                            }
                            while (times < this.TestConfiguration.MultimeterDataCollectProfile.DataCollectTimes);

                            uutValueInJudgmentInst.Value = filter.GetValue();
                        }
                        else
                        {
                            // Read multimeter value.
                            uutValueInJudgmentInst = ffTransmitter.GetFFProcessValue(Cal2.DomainModel.FoundationFieldbus.PRIMARY_VALUE.ID);
                        }

                        // This path uses the same pressure comparison and rounding as the remote
                        // FF path.
                        if (!uutValueInJudgmentInst.IsEmpty())
                        {
                            testPanel.RefValue = this.RealReferencePressure.P;

                            if (!double.IsNaN(testPanel.RefValue))
                                testPanel.RefValueString = testPanel.RefValue.ToString(String.Format("F{0}", roundDigit + 1));

                            testPanel.UUTValue = DecimalDigitsRound.RoundDouble(UnitConverter.TransferUnit(uutValueInJudgmentInst.Value, PressureUnit.Parse(uutValueInJudgmentInst.Unit.Display), uutInfo.Range.Unit), roundDigit);
                            testPanel.UUTValueString = testPanel.UUTValue.ToString(String.Format("F{0}", roundDigit));
                        } 
                    }
                    break;
                default:
                    break;
            }
            // Lowered on every normal exit from the switch, including types that read nothing.
            testPanel.IsCollectingData = false;

            #region Refresh current dpgData

            // Only the fields of the current stroke are written. The descending branch leaves
            // ascending values untouched.
            if (currStroke == TestStroke.Asc)
            {
                dpgData.AscRefValue = this.RealReferencePressure.P; //Refer to PG.
                // The reference is stored both as pressure and as its PressureToEMF equivalent,
                // whichever path produced the reading.
                dpgData.AscRefEMF = uutInfo.PressureToEMF(dpgData.AscRefValue); 
                // This takes the panel's current UUTValue, which was updated above only when a
                // non-empty reading came back.
                dpgData.AscUUTValue = testPanel.UUTValue;  //In order to easy to map the value from multimeter to dpg

                if (this.DefaultDescEqualAsc == true) //若指定采集O值与D值是一致的，那么在此构造D采集Data
                {
                    // On an ascending stroke these copies overwrite any descending values; a later
                    // descending call overwrites them again with its own data.
                    dpgData.DescRefValue = dpgData.AscRefValue;
                    dpgData.DescRefEMF = dpgData.AscRefEMF;
                    dpgData.DescUUTValue = dpgData.AscUUTValue;
                }
            }
            else
            {
                dpgData.DescRefValue = this.RealReferencePressure.P; //Refer to PG.
                dpgData.DescRefEMF = uutInfo.PressureToEMF(dpgData.DescRefValue); 
                dpgData.DescUUTValue = testPanel.UUTValue;  //In order to easy to map the value from multimeter to dpg
            }

            // Both calls run after all stroke fields for this point are set, so derived results
            // use the values just written.
            dpgData.AssignmentData();
            dpgData.Calculate();

            // Stamped with local time after calculation, marking when this point's data was
            // completed.
            dpgData.FinishTestDate = DateTime.Now;

            #endregion
        }

        /// <summary>
        /// Waits the configured collection delay in 100 ms steps, checking the program status after
        /// each step so that a pause, stop or next-point request is noticed within about 100 ms.
        /// </summary>
        private void DelayedDataCollection(TestStroke currStroke)
        {
            // The delay is in seconds and is converted to 100 ms ticks, with the cast truncating:
            // 2.5 s gives 25 ticks and 0.15 s gives 1 tick. Zero or negative delays give no wait
            // at all.
            int timeCounter = (int)(this.PJBCHCollectDelayTime * 1000 / 100);

            while (timeCounter > 0)
            {
                timeCounter--;
                Thread.Sleep(100);

                // A pause request is handed to SetPauseStatus, and the countdown then continues
                // with the remaining ticks.
                if (this.ProgramStatus == TestProgramStatus.Pausing)
                {
                    this.SetPauseStatus();
                }

                // A stop request ends the wait at once, without finishing the remaining ticks.
                if (this.ProgramStatus == TestProgramStatus.Stopping)
                {
                    return;
                }

                // Skipping to the next point first confirms the data input for the current stroke,
                // then ends the wait.
                if (this.ProgramStatus == TestProgramStatus.CalNextPoint)
                {
                    this.GoNextPointConfirmDataInput(currStroke);

                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Initialize UUT test panel.
        /// </summary>
        public override void InitializeUUTTestPanel()
        {
            // Panels are created by the base initialisation first, so multimeter assignment has
            // panels to fill.
            base.InitializeUUTTestPanel();
            SetUUTMultimeters();
        }

        /// <summary>
        /// Binds each unassigned panel to a multimeter. Panels that already have one are left
        /// alone, so calling this again only fills panels still without a device.
        /// </summary>
        public override void SetUUTMultimeters()
        {
           // When instrument recognition is enabled, this method assigns nothing.
           if (this.EnabledInstrumentReconginer == true)
                return;

            // With no configured multimeters, every panel keeps its current binding.
            if (this.AllMultimeters == null || this.AllMultimeters.Count == 0)
                return;

            for (int i = 0; i < this.UUTTestPanels.Count; ++i)
            {
                // Existing bindings are kept, which also keeps them reserved against reuse in the
                // search below.
                if ((this.UUTTestPanels[i] as ISO17025_PressureTransmitterTestPanelViewModel).WorkingMultimeter != null)
                    continue;

                // TDAP panels never receive a multimeter here.
                if (this.UUTTestPanels[i].IsTDAPDevice)
                    continue;
                PressureTransmitterInfo ptransmitterInfo = this.UUTTestPanels[i].UUTInfo as PressureTransmitterInfo;
                // With a multiplex switch in use or shown, every panel shares the first
                // multimeter, since switching selects the UUT.
                if (this.EnabledPressureMultiplexSwitch || this.IsShowPressureMultiplexSwitchPanel)
                {
                    (this.UUTTestPanels[i] as ISO17025_PressureTransmitterTestPanelViewModel).WorkingMultimeter = this.AllMultimeters[0];
                }
                else
                {
                    // General transmitters get a meter only when they produce electric-signal
                    // data; digital types always enter the search.
                    if (ptransmitterInfo.TransmitterType.UUTTypeID == SubUUTTypeConstant.P_TRANSMITTER_GENERAL)
                    {
                        if (!(this.UUTTestPanels[i] as ISO17025_PressureTransmitterTestPanelViewModel).IsElectricSignalData)
                            continue;
                    }
                        
                    // Takes the first configured meter that no panel already uses, where a match
                    // requires the same ID and the same InnerConfigID. With meters A, B, C and two
                    // fresh panels, panel 0 gets A and panel 1 gets B; when every meter is taken,
                    // the panel stays unbound.
                    foreach (ConfigurableDevice multimeter in this.AllMultimeters)
                    {
                        if (this.UUTTestPanels.FirstOrDefault(t => (t as ISO17025_PressureTransmitterTestPanelViewModel).WorkingMultimeter != null &&
                                (t as ISO17025_PressureTransmitterTestPanelViewModel).WorkingMultimeter.ID == multimeter.ID && (t as ISO17025_PressureTransmitterTestPanelViewModel).WorkingMultimeter.InnerConfigID == multimeter.InnerConfigID) == null)
                        {
                            (this.UUTTestPanels[i] as ISO17025_PressureTransmitterTestPanelViewModel).WorkingMultimeter = multimeter;
                            break;
                        }
                    }
                }  
                
            }                        
        }

        #region Overrides of PressureTestProgramBaseViewModel
        /// <summary>
        /// Create the UUTTestPanelViewModelBase
        /// </summary>
        public override UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo)
        {
           // Builds the panel with this view model as its owner but does not add it to
           // UUTTestPanels; the caller decides that.
           ISO17025_PressureTransmitterTestPanelViewModel testPanel = new ISO17025_PressureTransmitterTestPanelViewModel(uutInfo, this.TestConfiguration, this);

            return testPanel;
        }
        #endregion

        #region Methods

        /// <summary>
        /// BatchNewUUT
        /// </summary>
        protected override void BatchNewUUT()
        {
            // Opens the add-UUT dialog for the test configuration and passes the chosen UUTs on
            // only when the dialog returns true. Any exception goes to ExceptionHelper instead of
            // propagating.
            try
            {
                var vm = new Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel(this.TestConfiguration);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);

                if (dialogResult == true)
                {
                    // Process adding UUT.
                    base.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        /// <summary>
        /// Same dialog flow, but the dialog starts from the given UUT list instead of the
        /// configuration.
        /// </summary>
        protected override void BatchNewUUT(ObservableCollection<Cal2.DomainModel.UUT> uutList)
        {
            try
            {
                var vm = new Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel(uutList);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);

                if (dialogResult == true)
                {
                    // Process adding UUT.
                    base.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Supplement DUT info by New/Modify/Query UUT.
        /// </summary>
        protected override void UserPluginDUTInfoSupplement(UUTResponseMsg uutMsg)
        {
            try
            {
                // A plugin response supplies both the UUT list and its unique numbers to the
                // dialog; the result is handled exactly as in BatchNewUUT.
                var vm = new Cal2.Wpf.Modules.UUT.ViewModels.AddUUTViewModel(uutMsg.UUTList, uutMsg.UniqueNoList, true);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_UUT_AddUUTView", vm);

                if (dialogResult == true)
                {
                    // Process adding UUT.
                    base.ProcessAddingUUTList(vm.UUTList);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        /// <summary>
        /// Add uut
        /// </summary>
        public override bool AddUUT(Cal2.DomainModel.UUT uut)
        {
            // AddUUTPanel is passed to the edit dialog as its refresh handler, so the dialog can
            // create panels through the same method used below.
            RefreshUUTHandler handler = new RefreshUUTHandler(this.AddUUTPanel);
            // The dialog is limited to adding, and the UUT type cannot be changed from within a
            // test program.
            EditUUTViewModel vm = new EditUUTViewModel(uut, handler, this.TestConfiguration.Configuration,false)
            {
                Title = LanguageHelper.Instance.GetString("LANG_UUT_NEWUUT"),
                IsShowOnlyAddBtn = true,
                IsTestProgramEntry = true,
                IsEnableEditUUTType = false
            };
                
            // The dialog is shown through the module manager with this view and its window as
            // owner.
            bool? dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "EditUUTView", vm, this.View, this.MyWindow);
            if (dialogResult == true)
            {
                // A missing resolution produces only a warning; the UUT is still added. roundDigit
                // is later derived from this resolution.
                if (!vm.UUT.Resolution.HasValue) 
                    ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"),
                                               LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RESOULATIONISNULL"));
                // In single mode the edited UUT becomes one panel. In batch mode each listed UUT
                // gets its own panel, and an empty or null list adds none but still reports
                // success.
                if (!vm.IsBatchMode)
                {
                    AddUUTPanel(vm.UUT);
                }
                else
                {
                    if (vm.BatchUUTList != null && vm.BatchUUTList.Count > 0)
                    {
                        foreach (var uuts in vm.BatchUUTList)
                        {
                            AddUUTPanel(uuts);
                        }
                    }
                }
                // Returns true whenever the dialog was confirmed, even if batch mode added no
                // panels.
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Add uutPanel
        /// </summary>
        protected override void AddUUTPanel(UUTBaseInfo uut)
        {
            // The new panel is appended directly. No multimeter is assigned here;
            // SetUUTMultimeters must run afterwards for it to get one.
            ISO17025_PressureTransmitterTestPanelViewModel testPanel = new ISO17025_PressureTransmitterTestPanelViewModel(uut, this.TestConfiguration, this);
            base.UUTTestPanels.Add(testPanel);
        }
        #endregion
    }

}
