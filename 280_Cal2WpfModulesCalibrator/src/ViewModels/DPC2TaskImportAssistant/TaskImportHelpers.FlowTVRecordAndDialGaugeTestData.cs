/*
 * Turns a scanned task's instrument description and its result data into calibration record
 * content for two instrument kinds: turbine and vortex flowmeters, and dial pressure gauges. For
 * flowmeters, the instrument's identity, input and output ranges, units and transfer function are
 * copied onto the record's UUT info. A record number is generated when missing, and separate test
 * data is built for the as-found and as-left result sets that are present. For dial gauges, a
 * calibration profile is derived from the configured test points and repeats. Each repeat's
 * readings are then matched to set points and appended to the test data as up-stroke and
 * down-stroke entries. Both methods expect the instrument, settings and UUT info to be the
 * specific subtypes they cast to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.ATCU;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.PCB;
using Selbera.Comm.Devices.TAU;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.DataAccess;
using System.Windows;
using Cal2.Wpf.Modules.Calibrator.Views.DPC2TaskImportAssistant;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Selbera.Comm.Devices.DPCEX;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    /// <summary>
    /// 双通道导入帮助类
    /// </summary>
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region Private Methods

        #region 创建检定数据

        #region 流量计、涡街

        /// <summary>
        /// 初始化流量标定数据
        /// </summary>
        /// <param name="task">扫描到的任务</param>
        /// <param name="calibrationRecord">检定记录</param>
        /// <param name="asLeftResultInfo">后读点信息</param>
        /// <param name="asFoundResultInfo">先读点信息</param>
        private void Initialize_FlowTV(ScanedTask task, CalibrationRecord calibrationRecord, DITResultInfo asLeftResultInfo, DITResultInfo asFoundResultInfo)
        {
            // The task's instrument must be a DITurbineFlowmeter, otherwise this cast gives null
            // and the first member access below fails. The new UUT info is assigned before
            // Initialize_CommonFlowInstrument runs, so that call receives the record already
            // holding this object.
            DITurbineFlowmeter instrumentInfo = task.Instrument as DITurbineFlowmeter;
            //仪表信息
            calibrationRecord.UUTInfo = new FLOWTachometersVortexMetersGaugeInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(320040),
                UUTClassification = UUTTypeHelper.GetUUTClassification(420),
                UUTName = instrumentInfo.Name,
                UUTID = instrumentInfo.ID.ToString("N"),
                Manufacturer = instrumentInfo.Manufacturer,
                InstallLocation = instrumentInfo.Location
            };

            //公共仪表数据
            Initialize_CommonFlowInstrument(task, calibrationRecord, asLeftResultInfo, asFoundResultInfo);

            //上下限
            double inputDownValue = instrumentInfo.InputRange.LRV;
            // Bounds and unit name are copied as they are onto the UUT info; the unit name is
            // turned back into a unit object with Unit.Parse.
            double inputUpValue = instrumentInfo.InputRange.URV;
            string inputUnit = instrumentInfo.InputRange.Unit.Name;
            (calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).InputUpValue = inputUpValue;
            (calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).InputDownValue = inputDownValue;
            (calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).InputSeletedItem = Unit.Parse(inputUnit);

            (calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).TransferFunctionSeletedItem = ConvertTransferFunction(instrumentInfo.XferFunction.FunType);

            //输出上下限
            double outputDownValue = instrumentInfo.OutputRange.LRV;
            // Unlike the input side, the output unit name is parsed as an electrical signal unit
            // through ElectricSignalUnit.Parse rather than Unit.Parse.
            double outputUpValue = instrumentInfo.OutputRange.URV;
            string outputUnit = instrumentInfo.OutputRange.Unit.Name;
            (calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).OutputUpValue = outputUpValue;
            (calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).OutputDownValue = outputDownValue;
            (calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).OutputSeletedItem = ElectricSignalUnit.Parse(outputUnit);

            //编号
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
            {
                // An existing record number is kept; a new one is generated only when it is null
                // or empty.
                SetRecordNo(calibrationRecord);
            }
            // As-found and as-left data are each built by the three-argument Initialize_FlowTV
            // overload from their own result info. A null result info leaves the matching data
            // property unchanged, so a task carrying only one result set fills only that side of
            // the record.
            if (asFoundResultInfo != null)
            {
                calibrationRecord.AsFoundData = Initialize_FlowTV(calibrationRecord, asFoundResultInfo, instrumentInfo);
            }
            if (asLeftResultInfo != null)
            {
                calibrationRecord.AsLeftData = Initialize_FlowTV(calibrationRecord, asLeftResultInfo, instrumentInfo);
            }
        }

        #endregion


        /// <summary>
        /// 初始化压力表测试数据
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="instrumentResultData"></param>
        /// <param name="instrumentInfo"></param>
        /// <returns></returns>
        internal DialPressureGauge_TestData Initialize_PressureDialGaugeTestData(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DIPressureInstrument instrumentInfo)
        {
            #region 初始化校验所需信息
            // Both lists are replaced at the start of every cycle below; within a cycle,
            // dataSource1 collects up-stroke entries and dataSource2 down-stroke entries.
            ObservableCollection<DialPressureGaugeSetPointData> dataSource1 = new ObservableCollection<DialPressureGaugeSetPointData>();
            ObservableCollection<DialPressureGaugeSetPointData> dataSource2 = new ObservableCollection<DialPressureGaugeSetPointData>();

            //是否 带压校验
            bool isTapping = (instrumentResultData.TestInfo.ProcessSetting as DITDialGaugeProcessTestSettings).TapEnable;

            //初始化校验配置文件(校验时位于界面下侧，用于配置校验)
            PressureCalibrationProfile pressureCalibrationSetting = new PressureCalibrationProfile();
            // The UUT info must be a PressureGaugeInfo here and a DialPressureGaugeInfo for the
            // test data below. The tapping flag read above requires the process settings to be
            // DITDialGaugeProcessTestSettings.
            pressureCalibrationSetting.Range = (calibrationRecord.UUTInfo as PressureGaugeInfo).Range;
            pressureCalibrationSetting.IsTapping = isTapping;
            // Points are split by sign and zero counts as a non-negative point: set values -10, 0,
            // 50, 100 give SetPointNumber 3 and NegativeSetPointNumber 1.
            pressureCalibrationSetting.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count();
            pressureCalibrationSetting.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count();

            pressureCalibrationSetting.Points = new ObservableCollection<CalibrationPointInfo>();
            //创建上下限校验点
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // One profile point per configured test point in list order, numbered from 1, with
                // its set value passed through RoundDouble45(7). The per-cycle points below use
                // the unrounded set value, which is also what readings are compared against.
                CalibrationPointInfo customPointInfo = new CalibrationPointInfo(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue.RoundDouble45(7));
                customPointInfo.SequenceNumber = i + 1;
                pressureCalibrationSetting.Points.Add(customPointInfo);
            }

            pressureCalibrationSetting.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;
            //创建校验数据
            DialPressureGauge_TestData testData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, pressureCalibrationSetting, GlobalParam.Instance.DialPressureGauge.Accuracy);

            #endregion

            // isUpDown is true for every process mode except DIStroke.Up, and the two branches
            // below differ in which stroke readings they take.
            bool isUpDown = (instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.Up ? false : true);

            ////校验循环的次数
            int cycle = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // Readings are selected by zero-based RepeatIndex while the stored CycleIndex is
            // one-based. With zero repeats, no entries are added and the returned test data holds
            // only its profile.
            for (int index = 0; index < cycle; index++)
            {
                #region 初始化测试数据

                dataSource1 = new ObservableCollection<DialPressureGaugeSetPointData>();
                dataSource2 = new ObservableCollection<DialPressureGaugeSetPointData>();

                #region 上下限数据

                DITResultProcessPointList resultProcessPointList = instrumentResultData.ResultData.ProcessPointList;
                List<DITResultProcessPoint> currentProcessPointList = resultProcessPointList.ResultPoints.Where(t => t.RepeatIndex == index).ToList();

                // In Up mode, each set point takes its up-stroke reading into data1 and its
                // down-stroke reading into data2, both from the current cycle.
                if (!isUpDown)
                {
                    for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                    {
                        CalibrationPointInfo calPointInfo = new CalibrationPointInfo();
                        calPointInfo.SequenceNumber = i + 1;
                        calPointInfo.Unit = ((DIInstrument)instrumentInfo).InputRange.Unit.Name;
                        calPointInfo.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;

                        DialPressureGaugeSetPointData data1 = new DialPressureGaugeSetPointData(testData, calPointInfo);
                        DialPressureGaugeSetPointData data2 = new DialPressureGaugeSetPointData(testData, calPointInfo);

                        // Readings are matched to a set point by exact double equality with the
                        // configured set value and by direction; if no reading matches,
                        // FirstOrDefault returns null and the set point is skipped for this cycle.
                        DITResultProcessPoint resultProcessPoint1 = currentProcessPointList.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        Initialize_ProgressPointData(resultProcessPoint1);

                        DITResultProcessPoint resultProcessPoint2 = currentProcessPointList.Where(t => t.ProcessDirection == ProcessDirection.Down && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        Initialize_ProgressPointData(resultProcessPoint2);
                        if (resultProcessPoint1 == null || resultProcessPoint2 == null)
                            continue;

                        data1.SequenceNumber = (i + 1);
                        // Up-stroke entries are numbered 1..N and down-stroke entries N+1..2N in
                        // reverse set-point order. For example, with N = 5, i = 0 gives 1 and 10,
                        // and i = 4 gives 5 and 6.
                        data2.SequenceNumber = 2 * instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count - i;

                        data1.CycleIndex = index + 1;
                        data2.CycleIndex = index + 1;
                        data1.CalibrationPoint = calPointInfo;
                        data2.CalibrationPoint = calPointInfo;

                        data1.RefValue = resultProcessPoint1.InputValue;
                        data2.RefValue = resultProcessPoint2.InputValue;
                        data1.NotTappedUUTValue = resultProcessPoint1.OutputValue;
                        data2.NotTappedUUTValue = resultProcessPoint2.OutputValue;
                        // With tapping enabled, the tapped value comes from the reading's second
                        // output. Otherwise the single output fills both the tapped and the
                        // not-tapped values.
                        if (isTapping)
                        {
                            data1.TappedUUTValue = resultProcessPoint1.OutputSecondValue;
                            data2.TappedUUTValue = resultProcessPoint2.OutputSecondValue;
                        }
                        else
                        {
                            data1.TappedUUTValue = resultProcessPoint1.OutputValue;
                            data2.TappedUUTValue = resultProcessPoint2.OutputValue;
                        }

                        dataSource1.Add(data1);
                        dataSource2.Add(data2);
                    }
                }
                else
                {
                    // In every other mode, only up-stroke readings are looked up. The same reading
                    // fills data1 and data2, so the down-stroke list repeats the up-stroke values
                    // under the descending sequence numbers.
                    for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
                    {
                        CalibrationPointInfo calPointInfo = new CalibrationPointInfo();
                        calPointInfo.SequenceNumber = i + 1;
                        calPointInfo.Unit = ((DIInstrument)instrumentInfo).InputRange.Unit.Name;
                        calPointInfo.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue;

                        DialPressureGaugeSetPointData data1 = new DialPressureGaugeSetPointData(testData, calPointInfo);
                        DialPressureGaugeSetPointData data2 = new DialPressureGaugeSetPointData(testData, calPointInfo);

                        DITResultProcessPoint resultProcessPoint1 = currentProcessPointList.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == calPointInfo.SetPoint).FirstOrDefault();
                        Initialize_ProgressPointData(resultProcessPoint1);

                        data1.SequenceNumber = (i + 1);
                        data2.SequenceNumber = 2 * instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count - i;

                        data1.CycleIndex = index + 1;
                        data2.CycleIndex = index + 1;
                        data1.CalibrationPoint = calPointInfo;
                        data2.CalibrationPoint = calPointInfo;

                        data1.RefValue = resultProcessPoint1.InputValue;
                        data2.RefValue = resultProcessPoint1.InputValue;
                        data1.NotTappedUUTValue = resultProcessPoint1.OutputValue;
                        data2.NotTappedUUTValue = resultProcessPoint1.OutputValue;
                        if (isTapping)
                        {
                            data1.TappedUUTValue = resultProcessPoint1.OutputSecondValue;
                            data2.TappedUUTValue = resultProcessPoint1.OutputSecondValue;
                        }
                        else
                        {
                            data1.TappedUUTValue = resultProcessPoint1.OutputValue;
                            data2.TappedUUTValue = resultProcessPoint1.OutputValue;
                        }

                        dataSource1.Add(data1);
                        dataSource2.Add(data2);

                    }
                }
                #endregion

                // When the mode is not Up and the record uses ISO17025, only the up-stroke list is
                // kept and the division method is OneWay. Every other combination is Symmetric and
                // keeps both lists. The method is written again each cycle, but with the same
                // value, since neither condition changes inside the loop.
                if (isUpDown && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                    for (int i = 0; i < dataSource1.Count; i++)
                    {
                        testData.SourcePressureData.Add(dataSource1[i]);
                    }
                }
                else
                {
                    testData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    for (int i = 0; i < dataSource1.Count; i++)
                    {
                        testData.SourcePressureData.Add(dataSource1[i]);
                    }
                    // dataSource2 is appended backwards so each cycle's entries run in ascending
                    // sequence numbers. With N = 3 and no skipped points, the order is 1, 2, 3 and
                    // then 4, 5, 6, with the down-stroke part covering the set points from last to
                    // first. Later cycles follow earlier ones.
                    for (int i = dataSource2.Count - 1; i > -1; i--)
                    {
                        testData.SourcePressureData.Add(dataSource2[i]);
                    }
                }



                #endregion
            }

            // The calibration record itself is only read here; the built test data is returned and
            // not stored on it.
            return testData;
        }


        #endregion

        #endregion
    }
}
