/*
 * Converts one imported ConST811 digital pressure gauge task and its UUT into a CalibrationRecord.
 * The method fills in accuracy, environment and interval info, loads the default UUT profile for
 * the gauge type, and builds a pressure profile from the task's set points. It also attaches a lab
 * device that it finds, or creates, from the reference serial number. For ISO17025 profiles it
 * then reads reference and gauge readings from the task's ExecuteResult dictionary, cycle by
 * cycle, as upward and downward runs for each executed phase. Each phase that remains is then
 * calculated, and its result is written to the record.
 */
using Telveria.FW.Common;
using Telveria.FW.Machine.IXVOTRA;
using Telveria.FW.Machine.Base;
using Telveria.FW.Machine.ConST811;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using UserPlugsBase;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using PressureRange = Cal2.MetrologyBase.PressureRange;
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Returns null when a step outside the inner try blocks throws, for example when
        /// CalPointsList holds fewer entries than CalPoints, so callers must handle a null record.
        /// </summary>
        private CalibrationRecord ConvertConST811DigitalPressureGaugeTaskData(ConST811DigitalPressureGaugeTaskInfo task, UUT u)
        {

            try
            {
                #region 数据导入实现

                CalibrationRecord cr = new CalibrationRecord();
                cr.UUTInfo = new DigitalPressureGaugeInfo(u);

                // udPrs is the same object as cr.UUTInfo, so the accuracy set through it ends up
                // on the record.
                DigitalPressureGaugeInfo udPrs = (cr.UUTInfo as DigitalPressureGaugeInfo);
                udPrs.Accuracy = new PressureAccuracy();
                // Any tolerance type other than FullSpan is stored as Custom with the UUT's
                // segment accuracy. In both branches AccuracyStr is rebuilt only after the
                // accuracy object is filled, so the string matches the values.
                if (u.SelectedToleranceType == AccuracyType.FullSpan)
                {
                    udPrs.Accuracy.Type = AccuracyType.FullSpan;
                    udPrs.Accuracy.FSPercent = (double)u.ToleranceSpan.Value;
                    udPrs.AccuracyStr = udPrs.Accuracy.ToString();
                }
                else
                {
                    udPrs.Accuracy.Type = AccuracyType.Custom;
                    udPrs.Accuracy.SegmentAccuracy = u.SegmentAccuracy;
                    udPrs.AccuracyStr = udPrs.Accuracy.ToString();
                }

                cr.DataSource = CalRecordDataSource.Calibrator;

                cr.CalibrationInfo = new CalibrationInfo();

                cr.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                cr.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                // The unit is taken from the default ambient temperature, not from the task, so
                // the task's temperature value is assumed to be in that unit.
                cr.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                cr.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Atmosphere value and unit come from global settings, because the task supplies
                // only temperature and humidity.
                cr.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                cr.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                // The verifier is the logged-in user, and the lab is that user's default lab.
                cr.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                var defaultLab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                cr.CalibrationInfo.LabInfo = defaultLab;
                SetRecordNo(cr, task);


                // A missing interval or interval type on the UUT carries over as null rather than
                // zero, which keeps the due date below unset.
                cr.CalibrationInfo.CalIntervalValue = u.CalInterval == null ? null : (int?)u.CalInterval.Value;
                cr.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType == null ? null : (int?)u.CalIntervalDateType.Value;
                cr.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is set only when the UUT has a calibration interval.
                if (cr.CalibrationInfo.CalIntervalValue.HasValue)
                    cr.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(cr.CalibrationInfo.CalibrationDate, cr.CalibrationInfo.CalIntervalValue.Value, cr.CalibrationInfo.CalIntervalDateTypeObject);

                // The profile goes through Init and then through the settings load, each time
                // wrapped in a fresh one-item collection. The item list is copied only after both
                // calls have run on it.
                cr.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(cr.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { cr.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { cr.UUTConfiguration }, null);
                cr.CalibrationInfo.CalibrationItemConfig = cr.UUTConfiguration.CalibrationItemList;
                // The first industry norm supplies the record's norm code and name. Every norm,
                // the first included, is also copied into the serializable list.
                if (cr.UUTConfiguration.IndustryNorms != null && cr.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    cr.CalibrationInfo.IndustryNormCode = cr.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    cr.CalibrationInfo.IndustryNormName = cr.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    cr.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var indu in cr.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm sindu = new SerializableIndustryNorm(indu);
                        cr.CalibrationInfo.IndustryNormList.Add(sindu);
                    }

                }
                cr.CalibrationInfo.BusinessType = BusinessType.Calibration;
                cr.JJGCalibrationMode = false;
                var pt = new PressureCalibrationProfile();

                // Range stays unset unless both range values and a non-empty unit are present.
                if (u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    pt.Range = new PressureRange((double)u.InputSignalLRV.Value, (double)u.InputSignalURV.Value, Unit.GetUnit(u.InputSignalUnit));
                }

                pt.IsTapping = task.Tapped == Tapping.Enable ? true : false;
                // Zero counts as a positive-side point. Example: CalPointsList [-1, 0, 5, 10]
                // gives SetPointNumber 3 and NegativeSetPointNumber 1.
                pt.SetPointNumber = task.CalPointsList.Where(t => t >= 0).Count();
                pt.NegativeSetPointNumber = task.CalPointsList.Where(t => t < 0).Count();
                pt.Points = new ObservableCollection<CalibrationPointInfo>();
                // Profile points keep list order with 1-based sequence numbers. The same
                // RoundDouble45(7) call is applied to set points in the reading loops, so profile
                // points and data rows carry matching values.
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    CalibrationPointInfo p = new CalibrationPointInfo(task.CalPointsList[i].RoundDouble45(7));
                    p.SequenceNumber = i + 1;
                    pt.Points.Add(p);
                }
                // Cycles equals task.Repeats, which is also the number of passes the reading loops
                // make per phase.
                pt.Cycles = task.Repeats;

                // Both phases are built from the same UUT info, the same profile object pt and the
                // global digital pressure gauge accuracy. Only their SourcePressureData is filled
                // separately below.
                cr.AsFoundData = new DigitalPressureGauge_TestData(cr.UUTInfo as DigitalPressureGaugeInfo, pt, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                cr.AsLeftData = new DigitalPressureGauge_TestData(cr.UUTInfo as DigitalPressureGaugeInfo, pt, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                //处理计量装置语句
                var labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    // When no lab device matches the reference serial number, one is created and
                    // saved. Name, model and manufacturer are copied from the system device with
                    // the fixed ID, and they stay empty strings if that device or its fields are
                    // missing. The new device gets a 12-month cycle.
                    if (labDevice == null)
                    {
                        string 制造商 = "";
                        string 名称 = "";
                        string 型号 = "";
                        // The same fixed ID is written to SystemDeviceID below, which links the
                        // new lab device to the system device read here.
                        var device = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");

                        if (device != null)
                        {
                            if (!string.IsNullOrEmpty(device.DeviceName))
                                名称 = device.DeviceName;

                            if (!string.IsNullOrEmpty(device.DeviceModel))
                                型号 = device.DeviceModel;

                            if (!string.IsNullOrEmpty(device.Manufacturer))
                                制造商 = device.Manufacturer;
                        }

                        var app = Application.Current as IApp;

                        labDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = 制造商,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = 名称,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = 型号,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser,
                        };
                        // Saving here means a later import with the same serial number finds this
                        // device instead of creating another.
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch
                {
                }
                

                if (labDevice != null)
                {
                    // 如果以前有建立了wt则默认选中
                    cr.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    cr.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
                }

                // Only phases marked Executed are imported; the data of any other phase is set to
                // null near the end.
                bool blFound = task.IsCalibratedAsFound == TaskExecuteState.Executed ? true : false;
                bool blLeft = task.IsCalibratedAsLeft == TaskExecuteState.Executed ? true : false;

                //as found数据是否导入  
                bool bIsExistAsFound = false;
                // Only the first entry (index 0) of cycle 1 of the upward standard series is
                // tested; a value that is empty or contains "--" counts as absent. As-found keys
                // are checked when that phase ran, and as-left keys otherwise. If neither phase
                // ran, the flag stays false.
                if (blFound)
                {
                    bIsExistAsFound = (!string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsFound{0}", 1), 0)) && !GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsFound{0}", 1), 0).Contains("--"));
                }
                else if (blLeft)
                {
                    bIsExistAsFound = (!string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsLeft{0}", 1), 0)) && !GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsLeft{0}", 1), 0).Contains("--"));
                }

                //as left数据是否导入
                bool bIsExistAsLeft = false;
                // Same test on the downward standard series, again at cycle 1 and index 0.
                if (blFound)
                {
                    bIsExistAsLeft = (!string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsFound{0}", 1), 0)) && !GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsFound{0}", 1), 0).Contains("--"));
                }
                else if (blLeft)
                {
                    bIsExistAsLeft = (!string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsLeft{0}", 1), 0)) && !GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsLeft{0}", 1), 0).Contains("--"));
                }

                // This is true when either flag is false, so downward rows are appended below only
                // when both the upward and downward first values were found.
                bool bIsExistDownData = (!bIsExistAsFound || !bIsExistAsLeft) ? true : false;

                ObservableCollection<DigitalPressureGaugeSetPointData> setListUp = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                ObservableCollection<DigitalPressureGaugeSetPointData> setListDown = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                // Readings are imported only for ISO17025 profiles. For other standard types the
                // phases keep their profile but get no SourcePressureData here.
                if (cr.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && blFound)
                {
                    for (int c = 0; c < task.Repeats; c++)
                    {
                        #region 处理AsFound
                        setListUp = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        setListDown = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        int calPoints = task.CalPoints;
                        // Each cycle covers a block of CalPoints global positions. Example:
                        // CalPoints 5 and c = 1 give p = 5..9.
                        for (int p = c * calPoints; p < c * calPoints + calPoints; p++)
                        {
                            var setpoint = new CalibrationPointInfo();
                            setpoint.SequenceNumber = p + 1;
                            setpoint.Unit = task.UUTData.InputUnitName;
                            int index = p;
                            // This reduces p to its position within the cycle (p mod CalPoints),
                            // which indexes both CalPointsList and the ExecuteResult values.
                            // Example: p = 7 with 5 points gives index 2.
                            while (index >= task.CalPoints)
                            {
                                index -= task.CalPoints;
                            }
                            setpoint.SetPoint = task.CalPointsList[index];
                            setpoint.SetPoint = setpoint.SetPoint.RoundDouble45(7);

                            if (bIsExistAsFound)
                            {
                                //加上升值
                                var STwithRV = new DigitalPressureGaugeSetPointData(cr.AsFoundData, setpoint);
                                // The upward row number restarts at 1 in each cycle. Example: with
                                // 5 points, p = 5..9 gives 1..5.
                                STwithRV.SequenceNumber = p % calPoints + 1;
                                STwithRV.CycleIndex = c + 1;
                                STwithRV.CalibrationPoint = setpoint;
                                double doubleUpStandardAsFound = double.NaN;
                                // Keys number cycles from 1, and index picks the value for this
                                // point. A value that cannot be parsed becomes NaN instead of
                                // stopping the import.
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsFound{0}", c + 1), index), out doubleUpStandardAsFound))
                                    STwithRV.RefValue = doubleUpStandardAsFound;
                                else
                                    STwithRV.RefValue = double.NaN;

                                double doubleUpReadingAsFound = double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upReadingAsFound{0}", c + 1), index), out doubleUpReadingAsFound))
                                    STwithRV.UUTValue = doubleUpReadingAsFound;
                                else
                                    STwithRV.UUTValue = double.NaN;

                                setListUp.Add(STwithRV);
                            }

                            if (bIsExistAsLeft)
                            {
                                //加下降值
                                var DR_STwithRV = new DigitalPressureGaugeSetPointData(cr.AsFoundData, setpoint);
                                // Downward rows are numbered from 2 * CalPoints down. Example:
                                // with 5 points, p = 5..9 gives 10, 9, 8, 7, 6, which places them
                                // after the upward rows 1..5.
                                DR_STwithRV.SequenceNumber = 2 * calPoints - p % calPoints;
                                DR_STwithRV.CycleIndex = c + 1;
                                DR_STwithRV.CalibrationPoint = setpoint;
                                double doubleDownStandardAsFound = double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsFound{0}", c + 1), index), out doubleDownStandardAsFound))
                                    DR_STwithRV.RefValue = doubleDownStandardAsFound;
                                else
                                    DR_STwithRV.RefValue = double.NaN;

                                double doubleDownReadingAsFound = double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downReadingAsFound{0}", c + 1), index), out doubleDownReadingAsFound))
                                    DR_STwithRV.UUTValue = doubleDownReadingAsFound;
                                else
                                    DR_STwithRV.UUTValue = double.NaN;

                                setListDown.Add(DR_STwithRV);
                            }
                        }


                        // OneWay is set at the start of every cycle and switches to Symmetric only
                        // when downward rows are appended. Rows from all cycles pile up in the
                        // same SourcePressureData.
                        cr.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < setListUp.Count; i++)
                        {
                            (cr.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(setListUp[i]);
                        }

                        if (!bIsExistDownData)
                        {
                            cr.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // setListDown is appended in reverse so that sequence numbers run
                            // upward. Example: stored 10, 9, 8, 7, 6 becomes 6, 7, 8, 9, 10, which
                            // takes the set points from highest index back to lowest.
                            for (int i = setListDown.Count - 1; i > -1; i--)
                            {
                                (cr.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(setListDown[i]);
                            }
                        }

                        #endregion
                    }
                }
                // The as-left block mirrors the as-found block, reading the AsLeft keys into
                // cr.AsLeftData.
                if (cr.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && blLeft)
                {
                    for (int c = 0; c < task.Repeats; c++)
                    {
                        #region 处理AsLeft
                        setListUp = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        setListDown = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        int calPoints = task.CalPoints;
                        for (int p = c * calPoints; p < c * calPoints + calPoints; p++)
                        {
                            var setpoint = new CalibrationPointInfo();
                            setpoint.SequenceNumber = p + 1;
                            setpoint.Unit = task.UUTData.InputUnitName;
                            int index = p;
                            while (index >= task.CalPoints)
                            {
                                index -= task.CalPoints;
                            }
                            setpoint.SetPoint = task.CalPointsList[index];
                            setpoint.SetPoint = setpoint.SetPoint.RoundDouble45(7);

                            // The upward and downward as-left rows are gated by the same two flags
                            // as the as-found rows.
                            if (bIsExistAsFound)
                            {
                                //加上升值
                                var STwithRV = new DigitalPressureGaugeSetPointData(cr.AsLeftData, setpoint);
                                STwithRV.SequenceNumber = p % calPoints + 1;
                                STwithRV.CycleIndex = c + 1;
                                STwithRV.CalibrationPoint = setpoint;
                                double doubleUpStandardAsLeft = double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upStandardAsLeft{0}", c + 1), index), out doubleUpStandardAsLeft))
                                    STwithRV.RefValue = doubleUpStandardAsLeft;
                                else
                                    STwithRV.RefValue = double.NaN;

                                double doubleUpReadingAsLeft = double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("upReadingAsLeft{0}", c + 1), index), out doubleUpReadingAsLeft))
                                    STwithRV.UUTValue = doubleUpReadingAsLeft;
                                else
                                    STwithRV.UUTValue = double.NaN;

                                setListUp.Add(STwithRV);
                            }

                            if (bIsExistAsLeft)
                            {
                                //加下降值
                                var DR_STwithRV = new DigitalPressureGaugeSetPointData(cr.AsLeftData, setpoint);
                                DR_STwithRV.SequenceNumber = 2 * calPoints - p % calPoints;
                                DR_STwithRV.CycleIndex = c + 1;
                                DR_STwithRV.CalibrationPoint = setpoint;
                                double doubleDownStandardAsLeft = double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downStandardAsLeft{0}", c + 1), index), out doubleDownStandardAsLeft))
                                    DR_STwithRV.RefValue = doubleDownStandardAsLeft;
                                else
                                    DR_STwithRV.RefValue = double.NaN;

                                double doubleDownReadingAsLeft = double.NaN;
                                if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult, string.Format("downReadingAsLeft{0}", c + 1), index), out doubleDownReadingAsLeft))
                                    DR_STwithRV.UUTValue = doubleDownReadingAsLeft;
                                else
                                    DR_STwithRV.UUTValue = double.NaN;

                                setListDown.Add(DR_STwithRV);
                            }

                        }

                        cr.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int i = 0; i < setListUp.Count; i++)
                        {
                            (cr.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(setListUp[i]);
                        }

                        // The same rule as in the as-found block applies: downward as-left rows
                        // are added only when both first values were found.
                        if (!bIsExistDownData)
                        {
                            cr.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int i = setListDown.Count - 1; i > -1; i--)
                            {
                                (cr.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(setListDown[i]);
                            }
                        }

                        #endregion
                    }
                }

                // Phases that were not executed are dropped here, after the loops, so the checks
                // below skip them.
                if (!blLeft)
                {
                    cr.AsLeftData = null;
                }

                if (!blFound)
                {
                    cr.AsFoundData = null;
                }

                try
                {
                    // Each remaining phase gets the record's UUT info before Calculate. When both
                    // phases exist, the as-left result overwrites the as-found result as the
                    // record's CalibrationResult.
                    if (cr.AsFoundData != null)
                    {
                        cr.AsFoundData.UUTInfo = cr.UUTInfo;
                        cr.AsFoundData.Calculate();
                        cr.CalibrationInfo.CalibrationResult = cr.AsFoundData.TestResult;
                    }

                    if (cr.AsLeftData != null)
                    {
                        cr.AsLeftData.UUTInfo = cr.UUTInfo;
                        cr.AsLeftData.Calculate();
                        cr.CalibrationInfo.CalibrationResult = cr.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // A calculation failure is only logged, and the record is still returned,
                    // possibly without a result.
                    Cal2Logger.Instance.Exception(ex);
                }

                return cr;
                #endregion
            }
            catch (Exception ex)
            {
                // The message is queued on the UI dispatcher with the task name, and the method
                // returns null without waiting for it.
                DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), task.TaskName + " " + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                }));
                Cal2Logger.Instance.Exception(ex);
                return null;
            }

        }

    }
}
