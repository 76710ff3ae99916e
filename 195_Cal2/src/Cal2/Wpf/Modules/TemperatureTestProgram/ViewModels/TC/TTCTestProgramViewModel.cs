/*
 * Four MEF-exported, non-shared view models drive thermocouple test programs. Each is tied to its
 * own test-data type and to a pair of view names. WriteCurrentSetPointDataToTestData finds the
 * result record whose calibration point matches the base class's CurrentSetPoint, syncing from the
 * task's calibration profile once if none matches. It takes the round-trip entry at
 * CurrentGroupIndex (1-based), builds indicator data from it, puts that data on the panel and
 * records it. WriteDutTestDataToSetPointData copies the panel's collected readings into the
 * set-point arrays by position, and only the first two classes then add compensating-cable info.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.TestProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.TemperatureTestProgram.ViewModels.TC
{
    /// <summary>
    ///  铜-康铜热电偶
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2Temperature_TTCTestProgramViewModelTCTestProgramVM")]
    public class TTCTestProgramViewModel : TCTestProgramViewModelBase
    {
        #region TestProgramViewModelBase members

        /// <summary>
        /// The name of the user control that displays this program. The cheap-metal and noble-metal
        /// classes return the same names, while the standard-armoured class uses the STC controls.
        /// </summary>
        public override string View { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl"; } }

        public override string ListView { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl_ListView"; } }

        /// <summary>
        /// This is the same type that WriteCurrentSetPointDataToTestData casts dutPanel.TestData
        /// to, so the two must agree or the method returns without writing.
        /// </summary>
        public override System.Type TestDataReflectionType { get { return typeof(JJG368_2000_TestData); } }

        /// <summary>
        /// 数据击中当前检定点外，还设置back读数以及计算值
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // dutPanel is used before any null check, so callers must pass a panel. Test data of
            // any other type makes the method a no-op.
            var td = dutPanel.TestData as JJG368_2000_TestData;
            if (td == null) return;
            //检定点数据
            TemperatureDUTSetPointDataFinalResultBase finalResult = td.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            if (finalResult == null)
            {
                // No result matched the current point by InnerID, so the item's set points are
                // synced from the task's calibration profile and the lookup runs once more. If it
                // still finds nothing, the guard below returns.
                td.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                finalResult = td.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            }
            // CurrentGroupIndex is 1-based. With 2 round-trip entries, group 2 reads index 1,
            // while group 3 fails the Count check and returns before indexing.
            if (finalResult == null || finalResult.RoundTripSetPointData == null || finalResult.RoundTripSetPointData.Count < this.CurrentGroupIndex) return;
            //3.11，往返测量下一个位置
            TemperatureDUTRoundTripSetPointDataBase roundTripSpData = finalResult.RoundTripSetPointData[this.CurrentGroupIndex - 1];
            // One spData instance is both stored as the panel's current data and passed with its
            // round-trip entry to the base helper, so both places refer to the same object. The
            // record call for the given dataType comes last.
            var spData = this.BuildSetPointIndicatorData(roundTripSpData, dutPanel);
            dutPanel.CurrentSetPointData = spData;
            base.SetIndicatorPointData(roundTripSpData, spData);
            // Recording happens only after the panel's current data and the base linkage are set
            // for this point and group.
            dutPanel.SetCalRecordData(dataType);
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Nothing is written if the set-point data is not TTC data, the panel is null or it
            // has no collected list.
            var ttcSpData = spData as TTCSetPointData;
            if (ttcSpData == null || dutPanel == null || dutPanel.CollectDataList == null) return;
            // Reading i is written into slot i of UUTData, UUTElectricityData and
            // CoolEndUUTTemperatureData, so each array must hold at least DataCount entries.
            for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
            {
                var dutReading = dutPanel.CollectDataList[i] as CollectionDataTC;
                // Readings that are not thermocouple collections are skipped and their slots keep
                // their previous values.
                if (dutReading == null) continue;
                ttcSpData.UUTData[i].Value = Double.NaN;//不保存温度读数
                // A null electrical or cold-end value leaves that slot unchanged, so only the
                // temperature slot is overwritten for every thermocouple reading.
                if (dutReading.OriginalElectricalValue != null) ttcSpData.UUTElectricityData[i].Value = dutReading.OriginalElectricalValue.Value;
                if (dutReading.CoolTempValue != null) ttcSpData.CoolEndUUTTemperatureData[i].Value = dutReading.CoolTempValue.Value;
            }
            // Runs once after all readings are copied, adding compensating-cable info to the whole
            // set-point record.
            base.SetCheapMetalTCCompensatingCableInfo(ttcSpData);
        }

        #endregion
    }

    /// <summary>
    ///  廉金属热电偶
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2Temperature_CheapMetalTCTestProgramVM")]
    public class CheapMetalTCTestProgramViewModel : TCTestProgramViewModelBase
    {
        #region TestProgramViewModelBase members

        public override string View { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl"; } }

        public override string ListView { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl_ListView"; } }

        /// <summary>
        /// Pairs this program with JJG351_1996 test data, the type the cast below expects.
        /// </summary>
        public override System.Type TestDataReflectionType { get { return typeof(JJG351_1996_TestData); } }

        /// <summary>
        /// 数据击中当前检定点外，还设置back读数以及计算值
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Works the same way as the TTC version, except that only JJG351_1996 test data is
            // accepted and anything else returns silently.
            var td = dutPanel.TestData as JJG351_1996_TestData;
            if (td == null) return;
            //检定点数据
            TemperatureDUTSetPointDataFinalResultBase finalResult = td.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            if (finalResult == null)
            {
                td.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                finalResult = td.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            }
            // The same 1-based group check: the round-trip list must hold at least
            // CurrentGroupIndex entries before the entry at CurrentGroupIndex - 1 is read.
            if (finalResult == null || finalResult.RoundTripSetPointData == null || finalResult.RoundTripSetPointData.Count < this.CurrentGroupIndex) return;
            //3.11，往返测量下一个位置
            TemperatureDUTRoundTripSetPointDataBase roundTripSpData = finalResult.RoundTripSetPointData[this.CurrentGroupIndex - 1];
            var spData = this.BuildSetPointIndicatorData(roundTripSpData, dutPanel);
            dutPanel.CurrentSetPointData = spData;
            base.SetIndicatorPointData(roundTripSpData, spData);
            dutPanel.SetCalRecordData(dataType);
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Only CheapMetalTCSetPointData is filled. Any other set-point type, a null panel or a
            // missing collection list ends the call at once.
            var ttcSpData = spData as CheapMetalTCSetPointData;
            if (ttcSpData == null || dutPanel == null || dutPanel.CollectDataList == null) return;
            for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
            {
                var dutReading = dutPanel.CollectDataList[i] as CollectionDataTC;
                if (dutReading == null) continue;
                ttcSpData.UUTData[i].Value = Double.NaN;//不保存温度读数
                if (dutReading.OriginalElectricalValue != null) ttcSpData.UUTElectricityData[i].Value = dutReading.OriginalElectricalValue.Value;
                if (dutReading.CoolTempValue != null) ttcSpData.CoolEndUUTTemperatureData[i].Value = dutReading.CoolTempValue.Value;
            }
            // As in the TTC class, cable info is applied after the loop to the cheap-metal
            // set-point data.
            base.SetCheapMetalTCCompensatingCableInfo(ttcSpData);
        }

        #endregion
    }

    /// <summary>
    ///  标准铠装
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2Temperature_STDSTCTestProgramViewModel")]
    public class STDSTCTestProgramViewModel : TCTestProgramViewModelBase
    {
        #region TestProgramViewModelBase members

        /// <summary>
        /// This class alone uses the STC user control and list view, while the other three share
        /// the TC controls.
        /// </summary>
        public override string View { get { return "Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl"; } }

        public override string ListView { get { return "Cal2UI_TemperatureTestProgram_General_STC_TestProgramUserControl_ListView"; } }

        /// <summary>
        /// JJG75_1995 test data is what the cast in WriteCurrentSetPointDataToTestData expects.
        /// </summary>
        public override System.Type TestDataReflectionType { get { return typeof(JJG75_1995_TestData); } }

        /// <summary>
        /// 数据击中当前检定点外，还设置back读数以及计算值
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Panel test data of any other type leaves the panel's current set-point data
            // untouched.
            var td = dutPanel.TestData as JJG75_1995_TestData;
            if (td == null) return;
            //检定点数据
            TemperatureDUTSetPointDataFinalResultBase finalResult = td.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            if (finalResult == null)
            {
                td.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                finalResult = td.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            }
            // The call returns early if no result exists after syncing, if it has no round-trip
            // list, or if the list is shorter than the 1-based group index.
            if (finalResult == null || finalResult.RoundTripSetPointData == null || finalResult.RoundTripSetPointData.Count < this.CurrentGroupIndex) return;
            //3.11，往返测量下一个位置
            TemperatureDUTRoundTripSetPointDataBase roundTripSpData = finalResult.RoundTripSetPointData[this.CurrentGroupIndex - 1];
            var spData = this.BuildSetPointIndicatorData(roundTripSpData, dutPanel);
            dutPanel.CurrentSetPointData = spData;
            base.SetIndicatorPointData(roundTripSpData, spData);
            dutPanel.SetCalRecordData(dataType);
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Writes only to STDSTCSetPointData. Unlike the TTC and cheap-metal versions, no
            // compensating-cable info is set after the loop.
            var ttcSpData = spData as STDSTCSetPointData;
            if (ttcSpData == null || dutPanel == null || dutPanel.CollectDataList == null) return;
            for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
            {
                // Positions holding anything other than a thermocouple collection are skipped,
                // leaving those slots as they were.
                var dutReading = dutPanel.CollectDataList[i] as CollectionDataTC;
                if (dutReading == null) continue;
                ttcSpData.UUTData[i].Value = Double.NaN;//不保存温度读数
                if (dutReading.OriginalElectricalValue != null) ttcSpData.UUTElectricityData[i].Value = dutReading.OriginalElectricalValue.Value;
                if (dutReading.CoolTempValue != null) ttcSpData.CoolEndUUTTemperatureData[i].Value = dutReading.CoolTempValue.Value;
            }
        }

        #endregion
    }

    /// <summary>
    ///  贵金属热电偶
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared), ExportViewModel("Cal2Temperature_NobleMetalTCTestProgramVM")]
    public class NobleMetalTCTestProgramViewModel : TCTestProgramViewModelBase
    {
        #region TestProgramViewModelBase members

        public override string View { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl"; } }

        public override string ListView { get { return "Cal2UI_TemperatureTestProgram_General_TC_TestProgramUserControl_ListView"; } }

        /// <summary>
        /// Binds this program to JJG141_2013 test data while reusing the general TC controls.
        /// </summary>
        public override System.Type TestDataReflectionType { get { return typeof(JJG141_2013_TestData); } }

        /// <summary>
        /// 数据击中当前检定点外，还设置back读数以及计算值
        /// </summary>
        public override void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            // Same flow as the other classes, but restricted to JJG141_2013 test data.
            var td = dutPanel.TestData as JJG141_2013_TestData;
            if (td == null) return;
            //检定点数据
            TemperatureDUTSetPointDataFinalResultBase finalResult = td.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            if (finalResult == null)
            {
                td.TestItemOfIndicator.SyncCalibrationItemProfile(dutPanel.CalTask.CalProfile);
                finalResult = td.TestItemOfIndicator.SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.InnerID == this.CurrentSetPoint.InnerID);
            }
            // If the result or its round-trip list is missing, or the group index exceeds the list
            // length, nothing is built or recorded.
            if (finalResult == null || finalResult.RoundTripSetPointData == null || finalResult.RoundTripSetPointData.Count < this.CurrentGroupIndex) return;
            //3.11，往返测量下一个位置
            TemperatureDUTRoundTripSetPointDataBase roundTripSpData = finalResult.RoundTripSetPointData[this.CurrentGroupIndex - 1];
            var spData = this.BuildSetPointIndicatorData(roundTripSpData, dutPanel);
            dutPanel.CurrentSetPointData = spData;
            base.SetIndicatorPointData(roundTripSpData, spData);
            dutPanel.SetCalRecordData(dataType);
        }

        public override void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            // Fills NobleMetalTCSetPointData only. No compensating-cable info is set here,
            // matching the standard-armoured class.
            var ttcSpData = spData as NobleMetalTCSetPointData;
            if (ttcSpData == null || dutPanel == null || dutPanel.CollectDataList == null) return;
            for (int i = 0; i < dutPanel.CollectDataList.DataCount; i++)
            {
                var dutReading = dutPanel.CollectDataList[i] as CollectionDataTC;
                if (dutReading == null) continue;
                ttcSpData.UUTData[i].Value = Double.NaN;//不保存温度读数
                if (dutReading.OriginalElectricalValue != null) ttcSpData.UUTElectricityData[i].Value = dutReading.OriginalElectricalValue.Value;
                // Cold-end temperature is copied per reading only when present, beside the
                // electrical value, while the temperature reading itself is not kept.
                if (dutReading.CoolTempValue != null) ttcSpData.CoolEndUUTTemperatureData[i].Value = dutReading.CoolTempValue.Value;
            }
        }

        #endregion
    }
}
