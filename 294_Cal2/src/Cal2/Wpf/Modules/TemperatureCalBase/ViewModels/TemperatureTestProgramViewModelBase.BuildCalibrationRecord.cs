/*
 * Builds or refreshes the calibration record of a temperature DUT panel and assembles
 * per-set-point reference data from the standard test panels. BuildCalibrationRecord creates the
 * record and its calibration info once, then on each call copies task and environment data from
 * CalibrationTask, calls the set-point writers, assigns the record number, runs the record
 * calculation and derives the due date. For set points, BuildSetPointIndicatorData creates a data
 * object by reflection and fills it first with standard data, through
 * WriteStandardTestDataToSetPointData and WriteReferenceInfoToSetPointData, and then with DUT
 * data. SetIndicatorPointData stores the result in the ascending or descending slot of a round
 * trip. All of these read shared view-model state such as CurrentSetPoint, the standard panels and
 * IsAscCalibration.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Wpf.Modules.TestSolutions;
using Cal2.Util;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.DomainModel.Common;
using Cal2.Device.Base;
using System.Xml.Serialization;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    ///     温度测试程序的基类
    /// </summary>
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        /// <summary>
        /// Returns true when the record was built and false when any exception escaped, after that
        /// exception has been passed to the UI exception handler. The record and its
        /// CalibrationInfo are created only on the first call for a panel, so later calls keep
        /// fields set only at creation, such as CreateDate, and refresh the rest.
        /// </summary>
        public virtual bool BuildCalibrationRecord(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
            try
            {
                #region 构建检定记录
                // CreateDate and JJGCalibrationMode are written only when the record is new, so
                // rebuilding never moves the creation date.
                if (dutPanel.CalRecord == null)
                {
                    dutPanel.CalRecord = new CalibrationRecord();
                    dutPanel.CalRecord.CreateDate = DateTime.Now;
                    dutPanel.CalRecord.JJGCalibrationMode = IsCalibrationMode;
                }

                var cr = dutPanel.CalRecord;
                // These four fields are reassigned on every call, so the record always follows the
                // current task configuration and panel UUT info.
                cr.DataSource = CalRecordDataSource.TestProgram;
                cr.UUTConfiguration = CalibrationTask.CalConfiguration;
                cr.UUTInfo = dutPanel.UUTInfo;
                // Defaults are applied only to a new CalibrationInfo, so values edited between
                // builds, such as the certificate number or auditor, survive a rebuild.
                if (cr.CalibrationInfo == null)
                {
                    cr.CalibrationInfo = new CalibrationInfo();
                    cr.CalibrationInfo.CalibrationResult = MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;
                    // The global defaults are applied first, and the assignments below overwrite
                    // any field they also set.
                    GlobalDAO.SetCalibrationDefaultValue(cr.CalibrationInfo, CalibrationTask.CalConfiguration);
                    cr.CalibrationInfo.IsCycleCal = cr.UUTInfo.IsCycleCal;
                    cr.CalibrationInfo.CalIntervalValue = cr.UUTInfo.CalInterval == null ? null : cr.UUTInfo.CalInterval;
                    cr.CalibrationInfo.CalIntervalDateType = cr.UUTInfo.CalIntervalDateType.ID;
                    cr.CalibrationInfo.Verifier = CalibrationTask.Verifier;
                    // CalDate is read through .Value. If it has no value, an exception is thrown
                    // and the outer catch makes the method return false.
                    cr.CalibrationInfo.CalibrationDate = CalibrationTask.CalDate.Value;
                    // A date with a year below 1900, for example DateTime.MinValue with year 1, is
                    // treated as unset and replaced by the current time.
                    if (cr.CalibrationInfo.CalibrationDate.Year < 1900)
                        cr.CalibrationInfo.CalibrationDate = DateTime.Now;
                    cr.CalibrationInfo.InstallPerson = "";
                    cr.CalibrationInfo.InstallDate = null;
                    cr.CalibrationInfo.VerificationDate = null;
                    // The receive date of the linked UUT object wins. The UUTInfo's own
                    // ReceivedDate is used only when no UUT is attached.
                    cr.CalibrationInfo.ReceivedDate = cr.UUTInfo.UUT != null ? cr.UUTInfo.UUT.ReceiveDate : cr.UUTInfo.ReceivedDate;
                    cr.CalibrationInfo.CertificateNo = "";
                    cr.CalibrationInfo.Auditor = "";
                }

                // Environment values are copied on every call, so profile changes made between
                // builds reach the record.
                cr.CalibrationInfo.Temperature = CalibrationTask.CalProfile.Temperature;
                cr.CalibrationInfo.TemperatureUnit = CalibrationTask.CalProfile.TemperatureUnit;
                cr.CalibrationInfo.Humidity = CalibrationTask.CalProfile.Humidity;
                cr.CalibrationInfo.Atmosphere = CalibrationTask.CalProfile.AtmosphereValue;
                cr.CalibrationInfo.AtmosphereUnit = CalibrationTask.CalProfile.AtmosphereUnit;
                cr.CalibrationInfo.EnvitonmentTemperatureRange = CalibrationTask.CalProfile.EnvitonmentTemperatureRange;
                cr.CalibrationInfo.EnvitonmentHumidityRange = CalibrationTask.CalProfile.EnvitonmentHumidityRange;
                cr.CalibrationInfo.EnvitonmentAtmosphereRange = CalibrationTask.CalProfile.EnvitonmentAtmosphereRange;
                cr.CalibrationInfo.IsEnvironmentRange= CalibrationTask.CalProfile.IsEnvironmentRange;

                // Code and name are filled together from the first point of the first test item
                // when either one is empty. If there is no item, the item has no points, or that
                // point has no selected solution, both are left as they are.
                if (string.IsNullOrEmpty(cr.CalibrationInfo.TestSolutionCode) || string.IsNullOrEmpty(cr.CalibrationInfo.TestSolutionName))
                {
                    var p2First = CalibrationTask.CalProfile.TestItems.FirstOrDefault();
                    if (p2First != null && p2First.Points != null)
                    {
                        var p3First = p2First.Points.FirstOrDefault();
                        if (p3First != null && p3First.SelectedTestSolution != null)
                        {
                            cr.CalibrationInfo.TestSolutionCode = p3First.SelectedTestSolution.Code;
                            cr.CalibrationInfo.TestSolutionName = p3First.SelectedTestSolution.Name;
                        }
                    }
                }

                // An Unknow business type is stored as Verification. Any other value is copied
                // unchanged.
                cr.CalibrationInfo.BusinessType = (CalibrationTask.BusinessType == BusinessType.Unknow) ? BusinessType.Verification : CalibrationTask.BusinessType;
                // Only calibration items whose service condition ID matches the UUT's are kept.
                // When the list is null, the previous item config stays in place.
                if (this.CalibrationTask.CalConfiguration.CalibrationItemList != null)
                {
                    cr.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalibrationTask.CalConfiguration.CalibrationItemList.Where(t => t.ServiceCondition.ID == cr.UUTInfo.ServiceCondition.ID));
                }

                // The set-point writers run before the record number and the calculation, so
                // CalculateRecord sees the current set point's data.
                WriteCurrentSetPointDataToTestData(dutPanel, dataType);
                WriteCurrentSetPointOtherTemperatureCalDevicesToRecord(cr);

                //常规metrology的标准器
                WriteCurrentSetPointMeasurementStandardToRecord(cr);

                SnHelper.SetRecordNo(cr, null);
                #region 计算chun
                // A calculation failure is only logged. The build still succeeds, and the result
                // and due date keep their previous values.
                try
                {
                    CalibrationRecordCalculateHelper.CalculateRecord(cr);
                    // The due date is touched only once the result has left InCalibration. With
                    // Pass, an interval of 12 and a non-null interval type, DueDate becomes
                    // GetCalRecordDueDatetime(CalibrationDate, 12, type). With UnPass it is
                    // cleared to null. Any other status, or a missing interval value or type,
                    // leaves DueDate as it was.
                    if (cr.CalibrationInfo.CalibrationResult != MetrologyBase.CalibrationRecordTestItemStatus.InCalibration)
                    {
                        bool? isPassed = null;
                        if (cr.CalibrationInfo.CalibrationResult == MetrologyBase.CalibrationRecordTestItemStatus.Pass)
                            isPassed = true;
                        if (cr.CalibrationInfo.CalibrationResult == MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                            isPassed = false;
                        if (isPassed != null &&
                            (cr.CalibrationInfo.CalIntervalDateTypeObject != null && cr.CalibrationInfo.CalIntervalValue != null))
                        {
                            cr.CalibrationInfo.DueDate = null;
                            if ((bool)isPassed)
                            {
                                // The cast of CalIntervalValue to int is reached only after the
                                // null check above.
                                cr.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(cr.CalibrationInfo.CalibrationDate, (int)cr.CalibrationInfo.CalIntervalValue, cr.CalibrationInfo.CalIntervalDateTypeObject);
                            }
                        }
                    }
                }
                catch (Exception ce) { Cal2Logger.Instance.Exception(ce); }
                #endregion

                // The laboratory is looked up again on every call by the logged-in user's ID.
                // CalPlace is written only when a laboratory is found.
                cr.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                if (cr.CalibrationInfo.LabInfo != null)
                    cr.CalibrationInfo.LabInfo.CalPlace = CalibrationTask.CalProfile.CalPlace;
                cr.CalibrationInfo.ImportIndustryNorms(CalibrationTask.CalConfiguration.IndustryNorms);
                //**************计算时候允许不计算检定周期****
                if (GlobalParam.Instance.AllowNotCalculateCalibrationCycle)
                {
                    if (!cr.UUTInfo.IsCycleCal.GetValueOrDefault())
                    {
                        cr.CalibrationInfo.DueDate = null;
                        cr.CalibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.None;
                        cr.CalibrationInfo.CalIntervalValue = null;
                    }

                }
                // Audit fields and the verifier are refreshed on every build, unlike the
                // creation-time fields.
                cr.UpdateDate = DateTime.Now;
                cr.Operator = GlobalParam.Instance.LoginUser.UserName;
                cr.CalibrationInfo.Verifier = CalibrationTask.Verifier;
                if (cr.CalibrationInfo == null)
                {
                    SnHelper.SetRecordNo(cr, null);
                }
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // The exception is handled through DispatcherInvoke, so its handling runs via the
                // dispatcher rather than directly on the calling thread.
                DispatcherInvoke(() =>
                {
                    Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
                });

                return false;
            }
        }

        /// <summary>
        /// Virtual hook with an empty body here. BuildCalibrationRecord calls it with the panel and
        /// data type before writing devices and standards to the record.
        /// </summary>
        public virtual void WriteCurrentSetPointDataToTestData(TemperatureDUTTestPanel dutPanel, TestDataType dataType)
        {
        }

        /// <summary>
        /// 写入单双标准器信息到setpoint data
        /// </summary>
        /// <param name="spData"></param>
        public void WriteReferenceInfoToSetPointData(TemperatureDUTSetPointDataBase spData)
        {
            // Reference devices and reference type are written only when exactly one standard
            // panel exists. In any other case spData keeps its existing reference fields.
            if (StdTestPanelList.Count == 1)//单标准器完全一致
            {
                spData.Reference = StandardTestDataPanel.Reference;
                // The chained assignments store the electrical reference, controller and field
                // device in both the current set point and spData.
                spData.EReference = CurrentSetPoint.EReference = ElectricalReference;
                spData.TemperatureController = CurrentSetPoint.TemperatureController = WorkingTemperatureController.LabDeviceInfo;
                spData.TemperatureField = CurrentSetPoint.TemperatureField = WorkingThermostat.LabDeviceInfo;
                // Fluid and Furnace standards are classified as TC or other sensor depending on
                // IsTC, and Block maps to Block. Any other feature leaves ReferenceType unchanged.
                if ((StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.Fluid ||
                    StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.Furnace)
                    )
                {
                    if (StandardTestDataPanel.IsTC)
                    {
                        //热电偶炉 添加冷端顺序
                        spData.ReferenceType = TSetPointReferenceType.TC;
                    }
                    else
                    {
                        spData.ReferenceType = TSetPointReferenceType.OtherTemperatureSensor;
                    }
                }
                else if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.Block)
                {
                    spData.ReferenceType = TSetPointReferenceType.Block;
                }
            }
            else
            {
                //不允许多标准器的情况
            }
            // This runs in every case, including the multi-standard branch, so decimal digits
            // match whatever reference spData holds at that point.
            spData.InitializeReferenceDecimalDigits();
        }

        /// <summary>
        /// 写入标准器采集数据到SetPointData中去
        /// </summary>
        /// <param name="spData"></param>
        public void WriteStandardTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData)
        {
            // Reference info is written first because the two-reference branch copies spData's
            // reference fields into RefData1 and RefData2.
            WriteReferenceInfoToSetPointData(spData);
            // With a second reference shown, both RefData1 and RefData2 receive the same device
            // info from spData. Their samples come from different panels: RefData1 from
            // StandardTestDataPanel and RefData2 from StandardTestDataPanel2.
            if (IsShowSecondReference)
            {
                spData.RefData1.Reference = spData.Reference;
                spData.RefData1.EReference = spData.EReference;
                spData.RefData1.TemperatureController = spData.TemperatureController;
                spData.RefData1.TemperatureField = spData.TemperatureField;
                spData.RefData1.ReferenceType = spData.ReferenceType;
                spData.RefData1.InitializeReferenceDecimalDigits();

                spData.RefData2.Reference = spData.Reference;
                spData.RefData2.EReference = spData.EReference;
                spData.RefData2.TemperatureController = spData.TemperatureController;
                spData.RefData2.TemperatureField = spData.TemperatureField;
                spData.RefData2.ReferenceType = spData.ReferenceType;
                spData.RefData2.InitializeReferenceDecimalDigits();

                // Each index up to DataCount is written into the target arrays, so they must have
                // at least DataCount slots. A missing temperature becomes an empty
                // SetPointDataValue rather than being skipped.
                for (int ii = 0; ii < StandardTestDataPanel.CollectDataList.DataCount; ii++)
                {
                    var tempData = StandardTestDataPanel.CollectDataList[ii];
                    if (tempData.TemperatureValue != null)
                        spData.RefData1.RefTemperatureData[ii] = new SetPointDataValue(tempData.TemperatureValue.Value);
                    else
                        spData.RefData1.RefTemperatureData[ii] = new SetPointDataValue();

                    // The generic RefData slot is always reset to an empty value for every sample.
                    spData.RefData1.RefData[ii] = new SetPointDataValue();
                    // Electrical and cold-end values are written only for Fluid and Furnace
                    // standards. For other features those slots are not touched.
                    if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.Fluid ||
                        StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.Furnace)
                    {

                        if (StandardTestDataPanel.IsTC)//热电偶炉
                        {
                            // A thermocouple sample needs both the original electrical value and
                            // the cold-end temperature. If either is missing, for example the
                            // electrical value is present but CoolTempValue is null, both slots
                            // are set empty. This also applies when the sample is not a
                            // CollectionDataTC.
                            var tc = tempData as CollectionDataTC;
                            if (tc != null && tc.OriginalElectricalValue != null && tc.CoolTempValue != null)
                            {
                                spData.RefData1.RefElectricityData[ii] = new SetPointDataValue(tc.OriginalElectricalValue.Value);
                                spData.RefData1.CoolEndRefTemperatureData[ii] = new SetPointDataValue(tc.CoolTempValue.Value);
                            }
                            else
                            {
                                spData.RefData1.RefElectricityData[ii] = new SetPointDataValue();
                                spData.RefData1.CoolEndRefTemperatureData[ii] = new SetPointDataValue();
                            }
                        }
                        else
                        {
                            // Non-thermocouple sensors use ElectricalValue rather than the
                            // original value, and the cold-end slot is left unchanged.
                            if (tempData.ElectricalValue != null)
                            {
                                spData.RefData1.RefElectricityData[ii] = new SetPointDataValue(tempData.ElectricalValue.Value);
                            }
                            else
                            {
                                spData.RefData1.RefElectricityData[ii] = new SetPointDataValue();
                            }
                        }
                    }
                }

                // The same per-sample rules as for the first panel, applied to the second standard
                // panel and RefData2.
                for (int ii = 0; ii < StandardTestDataPanel2.CollectDataList.DataCount; ii++)
                {
                    var tempData = StandardTestDataPanel2.CollectDataList[ii];
                    if (tempData.TemperatureValue != null)
                        spData.RefData2.RefTemperatureData[ii] = new SetPointDataValue(tempData.TemperatureValue.Value);
                    else
                        spData.RefData2.RefTemperatureData[ii] = new SetPointDataValue();

                    spData.RefData2.RefData[ii] = new SetPointDataValue();
                    if ((StandardTestDataPanel2.ReferenceFeature == TemperatureReferenceFeature.Fluid ||
                        StandardTestDataPanel2.ReferenceFeature == TemperatureReferenceFeature.Furnace))
                    {

                        if (StandardTestDataPanel2.IsTC)//热电偶炉
                        {
                            var tc = tempData as CollectionDataTC;
                            if (tc != null && tc.OriginalElectricalValue != null && tc.CoolTempValue != null)
                            {
                                spData.RefData2.RefElectricityData[ii] = new SetPointDataValue(tc.OriginalElectricalValue.Value);
                                spData.RefData2.CoolEndRefTemperatureData[ii] = new SetPointDataValue(tc.CoolTempValue.Value);
                            }
                            else
                            {
                                spData.RefData2.RefElectricityData[ii] = new SetPointDataValue();
                                spData.RefData2.CoolEndRefTemperatureData[ii] = new SetPointDataValue();
                            }
                        }
                        else
                        {
                            if (tempData.ElectricalValue != null)
                            {
                                spData.RefData2.RefElectricityData[ii] = new SetPointDataValue(tempData.ElectricalValue.Value);
                            }
                            else
                            {
                                spData.RefData2.RefElectricityData[ii] = new SetPointDataValue();
                            }
                        }
                    }
                }
            }
            else
            {
                // With a single reference, the samples go straight into spData's own arrays
                // instead of RefData1 and RefData2.
                for (int ii = 0; ii < StandardTestDataPanel.CollectDataList.DataCount; ii++)
                {
                    var tempData = StandardTestDataPanel.CollectDataList[ii];
                    if (tempData.TemperatureValue != null)
                        spData.RefTemperatureData[ii] = new SetPointDataValue(tempData.TemperatureValue.Value);
                    else
                        spData.RefTemperatureData[ii] = new SetPointDataValue();

                    spData.RefData[ii] = new SetPointDataValue();
                    if (StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.Fluid ||
                        StandardTestDataPanel.ReferenceFeature == TemperatureReferenceFeature.Furnace)
                    {

                        if (StandardTestDataPanel.IsTC)//热电偶炉
                        {
                            var tc = tempData as CollectionDataTC;
                            if (tc != null && tc.OriginalElectricalValue != null && tc.CoolTempValue != null)
                            {
                                spData.RefElectricityData[ii] = new SetPointDataValue(tc.OriginalElectricalValue.Value);
                                spData.CoolEndRefTemperatureData[ii] = new SetPointDataValue(tc.CoolTempValue.Value);
                            }
                            else
                            {
                                spData.RefElectricityData[ii] = new SetPointDataValue();
                                spData.CoolEndRefTemperatureData[ii] = new SetPointDataValue();
                            }
                        }
                        else
                        {
                            if (tempData.ElectricalValue != null)
                            {
                                spData.RefElectricityData[ii] = new SetPointDataValue(tempData.ElectricalValue.Value);
                            }
                            else
                            {
                                spData.RefElectricityData[ii] = new SetPointDataValue();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 将表冷端的电值温度等添加进
        /// </summary>
        /// <param name="spData"></param>
        /// <param name="dutPanel"></param>
        public virtual void WriteDutTestDataToSetPointData(TemperatureIndicatorSetPointDataBase spData, TemperatureDUTTestPanel dutPanel)
        {
            
        }

        /// <summary>
        /// 构建一个设定点数据
        /// </summary>
        /// <returns></returns>
        public TemperatureIndicatorSetPointDataBase BuildSetPointIndicatorData(TemperatureDUTRoundTripSetPointDataBase rtspData, TemperatureDUTTestPanel dutPanel)
        {
            /*********************************************************/
            /*                      写入公用信息                      */
            /*********************************************************/
            var trip = IsAscCalibration ? SetPointDataTripType.Asc : SetPointDataTripType.Desc;
            // The round trip's SetPointDataReflectionType must derive from
            // TemperatureIndicatorSetPointDataBase and have a constructor taking the current set
            // point, test data and trip direction. Otherwise the as cast yields null and the next
            // line throws. The trip is Asc when IsAscCalibration is set and Desc otherwise.
            TemperatureIndicatorSetPointDataBase data = Activator.CreateInstance(rtspData.SetPointDataReflectionType, new object[] { CurrentSetPoint, rtspData.TestData, trip }) as TemperatureIndicatorSetPointDataBase;
            data.TestSolutionID = CurrentSetPoint.TestSolutionID;
            // The solution ID is always copied. Code and name are copied only when a solution is
            // selected.
            if (CurrentSetPoint.SelectedTestSolution != null)
            {
                data.TestSolutionCode = CurrentSetPoint.SelectedTestSolution.Code;
                data.TestSolutionName = CurrentSetPoint.SelectedTestSolution.Name;
            }
            // Standard data is written before DUT data, so the DUT hook sees the reference fields
            // and can overwrite them.
            WriteStandardTestDataToSetPointData(data);
            WriteDutTestDataToSetPointData(data, dutPanel);

            return data;
        }

        /// <summary>
        /// Stores spData in the slot for the current direction and does nothing if either argument
        /// is null.
        /// </summary>
        public void SetIndicatorPointData(TemperatureDUTRoundTripSetPointDataBase rtspData, TemperatureIndicatorSetPointDataBase spData)
        {
            if (rtspData == null || spData == null)
                return;

            if (IsAscCalibration)
                rtspData.AscSetPointData = spData;
            else
                rtspData.DescSetPointData = spData;

            // With over-temperature disabled and the trip set point changing, the opposite
            // direction slot also gets a clone. For example, on an ascending run spData goes to
            // Asc and its copy goes to Desc.
            if (!CurrentCalibrationParameter.EnableOverTemperature && IsChangingTripSetPoint)
            {
                //当修正是降程，设定值是升点的时候，表值和参考值不会变化，因此整点的检定值需要同样复制一份到升程数据那里
                var newSpData = Cal2.Util.CloneHelper.CloneSerialiableObject(spData);
                // After cloning, TestData, Reference and EReference are reassigned, so the copy
                // points to the same objects as spData instead of the ones the clone produced.
                newSpData.TestData = spData.TestData;
                newSpData.Reference = spData.Reference;
                newSpData.EReference = spData.EReference;
                if (IsAscCalibration)
                    rtspData.DescSetPointData = newSpData;
                else
                    rtspData.AscSetPointData = newSpData;
            }
        }
        /// <summary>
        /// The setter passes the backing field by ref to SetPropertyValue, together with a lambda
        /// that names this property.
        /// </summary>
        public string SetPointLineName
        {
            get { return _SetPointLineName; }
            set
            {
                SetPropertyValue(ref _SetPointLineName, value, () => SetPointLineName);
            }
        }
    }
}
