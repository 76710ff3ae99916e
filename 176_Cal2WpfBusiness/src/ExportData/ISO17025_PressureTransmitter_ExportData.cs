/*
 * Maps a pressure transmitter calibration record onto cells of a certificate spreadsheet template,
 * each cell given as an NPOIValue of sheet name, row, column and value. The base class calls these
 * overrides as hooks, and each builds and returns a new list, except the cover hook, which extends
 * the base class's list. Device details go to fixed positions on the info sheet. Per-set-point
 * readings are spread over one block of rows per cycle, and final results fill consecutive rows
 * from a fixed start. Typed inputs are cast with as, so a record or test data of another type
 * leaves the matching cells unwritten instead of throwing.
 */
using System.Collections.Generic;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase;


namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Supplies the pressure-transmitter cells to PressureExportDataBase by overriding its device
    /// info, test item, test data and cover hooks.
    /// </summary>
    public class ISO17025_PressureTransmitter_ExportData : PressureExportDataBase, ITelveria
    {
        #region Constructor
        public ISO17025_PressureTransmitter_ExportData()
            : base()
        {
        }
        #endregion //Constructor

        #region Private Const


        /// <summary>
        /// Row of the first per-point line in the first cycle block; later points and cycles are
        /// offset from it in GetData_TestDataInfo.
        /// </summary>
        private const int FIRSTLINE = 59;
        /// <summary>
        /// Row distance between the starts of successive cycle blocks, so a block holds at most 35
        /// point rows before reaching the next block's rows.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// First row of the final-result table; each non-null final result takes the next row down.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 24;
        #endregion


        #region protected override function
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            // If the record's device info is not a PressureTransmitterInfo, the cast gives null
            // and no device cells are written, though the cycle count below still is.
            PressureTransmitterInfo pressureTransmitterInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pressureTransmitterInfo != null)
            {
                // Device fields go down column 3 on every second row from 3 to 35; when Range,
                // OutputSignal or the power supply type is missing, the null-conditional reads
                // pass null as the value rather than throwing.
                list.Add(new NPOIValue(InfoSheetName, 3, 3, pressureTransmitterInfo.SensorType));
                list.Add(new NPOIValue(InfoSheetName, 5, 3, pressureTransmitterInfo.Range));
                list.Add(new NPOIValue(InfoSheetName, 7, 3, pressureTransmitterInfo.Range?.Down?.P));
                list.Add(new NPOIValue(InfoSheetName, 9, 3, pressureTransmitterInfo.Range?.Up?.P));
                list.Add(new NPOIValue(InfoSheetName, 11, 3, pressureTransmitterInfo.Range?.Unit));
                list.Add(new NPOIValue(InfoSheetName, 13, 3, pressureTransmitterInfo.Accuracy));
                list.Add(new NPOIValue(InfoSheetName, 15, 3, pressureTransmitterInfo.OutputSignal));
                list.Add(new NPOIValue(InfoSheetName, 17, 3, pressureTransmitterInfo.OutputSignal?.LRV));
                list.Add(new NPOIValue(InfoSheetName, 19, 3, pressureTransmitterInfo.OutputSignal?.URV));
                list.Add(new NPOIValue(InfoSheetName, 21, 3, pressureTransmitterInfo.OutputSignal?.Unit));
                list.Add(new NPOIValue(InfoSheetName, 23, 3, pressureTransmitterInfo.TransferFunction));
                list.Add(new NPOIValue(InfoSheetName, 25, 3, pressureTransmitterInfo.Resolution));
                list.Add(new NPOIValue(InfoSheetName, 27, 3, pressureTransmitterInfo.TransmitterType));
                list.Add(new NPOIValue(InfoSheetName, 29, 3, pressureTransmitterInfo.HARTProcessItem));
                list.Add(new NPOIValue(InfoSheetName, 31, 3, pressureTransmitterInfo.PressureTransimitterPowerSupplyType?.Display));
                list.Add(new NPOIValue(InfoSheetName, 33, 3, pressureTransmitterInfo.PowerSupplyValue));
                list.Add(new NPOIValue(InfoSheetName, 35, 3, pressureTransmitterInfo.PowerSupplyUnit));
                // The user field is the only device value placed outside column 3.
                list.Add(new NPOIValue(InfoSheetName, 3, 17, pressureTransmitterInfo.UserField));
            }

            // Written whenever a test profile exists, whatever the device info type.
            if (TestData != null && TestData.Profile != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 67, 3, TestData.Profile.Cycles));
            }

            return list;
        }

        /// <summary>
        /// Returns an empty list, so this hook adds no cells.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            return list;
        }



        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();

            ISO17025_PressureTransmitter_TestData pdata = testDataBase as ISO17025_PressureTransmitter_TestData;
            if (pdata != null)
            {
                // Reading-error maxima fill column 1 and hysteresis-error maxima fill column 3,
                // each on rows 2 to 4 in the order plain, pressure and percent; the overall test
                // result sits at row 2, column 5.
                list.Add(new NPOIValue(sheetName, 2, 1, pdata.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, 3, 1, pdata.MaxPressureReadingErrorStr));
                list.Add(new NPOIValue(sheetName, 4, 1, pdata.MaxReadingErrorPercentStr));
                list.Add(new NPOIValue(sheetName, 2, 3, pdata.MaxHysteresisErrorStr));
                list.Add(new NPOIValue(sheetName, 3, 3, pdata.MaxPressureHysteresisErrorStr));
                list.Add(new NPOIValue(sheetName, 4, 3, pdata.MaxHysteresisErrorPercentStr));
                list.Add(new NPOIValue(sheetName, 2, 5, pdata.TestResult));
            }

            return list;
        }


        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();

            var pdata = testDataBase as ISO17025_PressureTransmitter_TestData;

            if (pdata != null)
            {
                if ((pdata.PressureData != null) && (pdata.PressureData.Count > 0))
                {
                    for (int i = 0; i < pdata.PressureData.Count; i++)
                    {
                        RoundTripPressureTransmitterSetPointData item = pdata.PressureData[i];
                        // A null entry is skipped but still uses up its index, so its row slot
                        // stays blank and later entries keep their positions.
                        if (item == null) continue;

                        // Consecutive entries land in different cycle blocks: i % Cycles picks the
                        // block and i / Cycles is the row within it. With 3 cycles, i = 0, 1, 2 go
                        // to rows 59, 94 and 129, and i = 3, 4 go to rows 60 and 95. A Cycles of
                        // zero throws DivideByZeroException.
                        int rowN = FIRSTLINE + i / pdata.Profile.Cycles + i % pdata.Profile.Cycles * INTERVALSROWNUMBER;
                        list.Add(new NPOIValue(sheetName, rowN, 1, item.SequenceNumber));
                        list.Add(new NPOIValue(sheetName, rowN, 2, item.CalibrationPoint.BindingSetPoint));
                        list.Add(new NPOIValue(sheetName, rowN, 3, item.NominalValueString));
                        list.Add(new NPOIValue(sheetName, rowN, 4, item.AscRefValueString));
                        list.Add(new NPOIValue(sheetName, rowN, 5, item.DescRefValueString));
                        list.Add(new NPOIValue(sheetName, rowN, 6, item.AscRefEMFStr));
                        list.Add(new NPOIValue(sheetName, rowN, 7, item.DescRefEMFStr));
                        list.Add(new NPOIValue(sheetName, rowN, 8, item.AscUUTValueString));
                        list.Add(new NPOIValue(sheetName, rowN, 9, item.DescUUTValueString));
                        list.Add(new NPOIValue(sheetName, rowN, 10, item.ToleranceOfReadingString)); // MPE % Output Span
                        list.Add(new NPOIValue(sheetName, rowN, 11, item.AscReadingErrorString));
                        list.Add(new NPOIValue(sheetName, rowN, 12, item.DescReadingErrorString));
                        list.Add(new NPOIValue(sheetName, rowN, 13, item.ReadingErrorString));
                        list.Add(new NPOIValue(sheetName, rowN, 14, item.ReadingErrorPercentString));
                        list.Add(new NPOIValue(sheetName, rowN, 15, item.ToleranceOfHysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, rowN, 16, item.HysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, rowN, 17, item.HysteresisErrorPercentString));
                        list.Add(new NPOIValue(sheetName, rowN, 18, item.TARString));
                        // Column 19 gets no value, and the state goes to column 20.
                        list.Add(new NPOIValue(sheetName, rowN, 20, item.CalibrationState));

                        // Columns 21 to 26 hold the pressure-based values, tolerances and errors,
                        // beside the columns above.
                        list.Add(new NPOIValue(sheetName, rowN, 21, item.AscUUTPressureValueString)); 
                        list.Add(new NPOIValue(sheetName, rowN, 22, item.DescUUTPressureValueString)); 
                        list.Add(new NPOIValue(sheetName, rowN, 23, item.PressureToleranceOfReadingString)); 
                        list.Add(new NPOIValue(sheetName, rowN, 24, item.PressureReadingErrorString)); 
                        list.Add(new NPOIValue(sheetName, rowN, 25, item.PressureToleranceOfHysteresisErrorString)); 
                        list.Add(new NPOIValue(sheetName, rowN, 26, item.PressureHysteresisErrorString)); 
                    }
                }

                if ((pdata.PressureDataFinalResult != null) && (pdata.PressureDataFinalResult.Count > 0))
                {
                    int rowN = FINALRESULTROWNUMBER;
                    foreach (SetPointFinalResult item in pdata.PressureDataFinalResult)
                    {
                        // Unlike the per-point rows, a null result is skipped before rowN
                        // advances, so the results after it move up and no blank row is left.
                        if (item == null) continue;
                        list.Add(new NPOIValue(sheetName, rowN, 1, item.CalibrationPoint.SequenceNumber));
                        list.Add(new NPOIValue(sheetName, rowN, 2, item.CalibrationPoint.BindingSetPoint));
                        list.Add(new NPOIValue(sheetName, rowN, 3, item.MaxReadingErrorString));
                        list.Add(new NPOIValue(sheetName, rowN, 5, item.MaxReadingErrorPercentString));
                        list.Add(new NPOIValue(sheetName, rowN, 7, item.MaxHysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, rowN, 9, item.MaxHysteresisErrorPercentString));
                        // These cells are written only when an uncertainty value exists; otherwise
                        // columns 12 to 15 of the row stay empty.
                        if (item.Uncertainty?.Uncertainty != null)
                        {
                            // Column 12 gets the uncertainty value divided by K, so 0.02 with K =
                            // 2 gives 0.01; K and the undivided value follow in columns 13 and 14.
                            list.Add(new NPOIValue(sheetName, rowN, 12, item.Uncertainty.Uncertainty.Value / item.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, rowN, 13, item.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, rowN, 14, item.Uncertainty.Uncertainty.Value));
                            list.Add(new NPOIValue(sheetName, rowN, 15, item.Uncertainty.EUncertaintyString));
                        }

                        rowN++;
                    }
                }
            }

            return list;
        }


        /// <summary>
        /// Cover Page
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // Starts from the base class's cover cells and appends this device's two error results
            // to them.
            List<NPOIValue> list = base.GetCoverResultInfo(isAsLeft);

            // The same isAsLeft flag picks the test data and is passed on to each cover item, so
            // one method builds the cover for both values of the flag.
            var pdata = GetTestData(isAsLeft) as ISO17025_PressureTransmitter_TestData;
            if (pdata != null)
            {
                // The percent forms of the maximum reading and hysteresis errors fill the
                // indicator and hysteresis cover items.
                list.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, pdata.MaxReadingErrorPercentStr, isAsLeft, null)); 
                list.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, pdata.MaxHysteresisErrorPercentStr, isAsLeft, null));
            }
            return list;
        }
        #endregion
    }
}
