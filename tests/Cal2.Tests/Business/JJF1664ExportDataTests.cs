/*
 * Exposes the protected test data builder of the JJF1664-2017 export. It feeds the builder one set
 * point with one channel at calibration point 100 and four cycle entries, matching the profile's
 * four cycles. The check groups the written cells by row and column and expects no group with more
 * than one value, so a cycle block overlapping the average table would fail.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.ProcessNew.SetPointData.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.ExportData;
using Xunit;

namespace Cal2.Tests.Business
{
    /// <summary>
    /// The record sheet of a digital temperature display (JJF1664-2017): the cycle blocks and the
    /// average table below them must not share cells.
    /// </summary>
    public class JJF1664ExportDataTests
    {
        private class Export : JJF1664_2017_ExportData
        {
            public List<NPOIValue> TestDataInfo(TestDataBase testData, string sheetName)
            {
                return GetData_TestDataInfo(testData, sheetName);
            }
        }

        [Fact]
        public void FourCyclesDoNotOverwriteTheAverageTable()
        {
            Pro_JJF1664_2017_TestData testData = new Pro_JJF1664_2017_TestData
            {
                Profile = new Pro_Display_CalibrationProfile { ChannelsCount = 1, Cycles = 4 }
            };
            Pro_Display_ChannelData channel = new Pro_Display_ChannelData
            {
                CalibrationPoint = new CalibrationPointInfo(100),
                SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>()
            };
            // One entry per cycle; four entries match Cycles = 4, so the fourth block, the one
            // nearest the table, is actually written.
            for (int k = 0; k < 4; k++)
            {
                channel.SetPointDataList.Add(new Pro_Display_SingleCyclePointData(testData));
            }
            Pro_Display_SetPointData setPoint = new Pro_Display_SetPointData
            {
                SequenceNumber = 1,
                ChannelDataList = new ObservableCollection<Pro_SetPointData_Base> { channel }
            };
            // The set point list is assigned after the channel is filled, so the builder sees all
            // four cycles.
            testData.SetPointDatas = new ObservableCollection<ProMultichannel_SetPointData_Base> { setPoint };

            List<NPOIValue> values = new Export().TestDataInfo(testData, "Data1");

            // Without this, an empty list would pass the overlap check trivially.
            Assert.NotEmpty(values);
            Assert.Empty(values.GroupBy(v => new { v.Row, v.Column }).Where(g => g.Count() > 1).Select(g => g.Key));
        }
    }
}
