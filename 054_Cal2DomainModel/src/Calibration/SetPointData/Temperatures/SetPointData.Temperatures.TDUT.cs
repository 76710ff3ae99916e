/*
 * Holds the per-set-point reference data shared by temperature calibration points of a device
 * under test. This covers the temperature reference, the electrical reference, the temperature
 * controller and the temperature field, plus test solution, uncertainty and display-digit
 * settings. Each device sits in a NonSerialized field while its DeviceID is kept in a serialized
 * string, so after deserialization InitilizeReference, called directly or through
 * IsValidReference, must look the devices up again in the TestData lists. The constructor copies
 * everything from a calibration point, then classifies the reference and derives its decimal
 * digits, in that order. The Refresh methods swap in newer device instances with matching IDs, and
 * derived classes supply CalculateAverage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// Every LabDevice field here is NonSerialized, so the devices are carried across as their ID
    /// strings and must be resolved again afterwards.
    /// </summary>
    [Serializable]
    public abstract class TemperatureDUTSetPointDataBase : TemperatureSetPointDataBase
    {
        #region 辅助数据

        /// <summary>
        /// Starts as an empty list, so the getter returns a non-null list until a setter assigns
        /// null.
        /// </summary>
        private List<string> _MeasurementStandardIDList = new List<string>();

        /// <summary>
        /// 比对时使用的温度标准器ID
        /// </summary>
        public List<string> MeasurementStandardIDList
        {
            get { return _MeasurementStandardIDList; }
            set { SetPropertyValue(ref _MeasurementStandardIDList, value, () => MeasurementStandardIDList); }
        }

        /// <summary>
        /// 比对时使用的温度标准器列表
        /// </summary>
        public List<MeasurementStandardInfo> MeasurementStandardList
        {
            get { return _MeasurementStandardList; }
            set
            {
                // The ID list is rebuilt only when SetPropertyValue returns true and the new list
                // has items; assigning null or an empty list leaves the previous IDs in place.
                if (SetPropertyValue(ref _MeasurementStandardList, value, () => MeasurementStandardList))
                {
                    if (value != null && value.Count > 0)
                    {
                        // Assigning standards with IDs A and B replaces whatever IDs were held
                        // with exactly A, B in list order; duplicate IDs are kept as duplicates.
                        if (MeasurementStandardIDList == null)
                        {
                            MeasurementStandardIDList = new List<string>();
                        }
                        else
                        {
                            MeasurementStandardIDList.Clear();
                        }
                        foreach (MeasurementStandardInfo info in MeasurementStandardList)
                        {
                            MeasurementStandardIDList.Add(info.ID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 参考设备ID用于序列化
        /// </summary>
        private string _ReferenceID;
        /// <summary>
        /// Serialized handle for Reference: written by the Reference setter and read back by
        /// InitilizeReference to find the device again.
        /// </summary>
        public string ReferenceID
        {
            get { return _ReferenceID; }
            set { SetPropertyValue(ref _ReferenceID, value); }
        }

        [NonSerialized]
        private LabDevice _Reference;

        /// <summary>
        /// 测温参考
        /// </summary>
        public LabDevice Reference
        {
            get { return _Reference; }
            set
            {
                // The ID is set before the device, and a null device yields "" rather than null,
                // which InitilizeReference skips through IsNullOrEmpty.
                ReferenceID = null == value ? "" : value.DeviceID;
                SetPropertyValue(ref _Reference, value);
            }
        }

        /// <summary>
        /// 内部设置过程中使用的参考设备类型
        /// </summary>
        [NonSerialized]
        private List<MeasurementStandardInfo> _MeasurementStandardList;
        /// <summary>
        /// Unlike the list above it, the reference type is serialized; it decides which indicator
        /// InitializeReferenceDecimalDigits reads and whether ValidData demands a reference.
        /// </summary>
        private TSetPointReferenceType _ReferenceType;
        
        public TSetPointReferenceType ReferenceType
        {
            get { return _ReferenceType; }
            set { SetPropertyValue(ref _ReferenceType, value); }
        }

        /// <summary>
        /// Reads ReferenceType, so the type must be set first. A gauge supplies one value for both
        /// digit properties; any other type, including None and TCReference, reads the sensor
        /// indicator, which supplies separate values. When the indicator is missing the current
        /// digits are kept; with no reference at all they become 4 and 2, where the field default
        /// for ReferenceDecimalDigits_T is 3.
        /// </summary>
        public void InitializeReferenceDecimalDigits()
        {
            if (null != Reference)
            {
                if (ReferenceType == TSetPointReferenceType.TemperatureGauge)
                {
                    TGaugeTechnicalIndicator indi = Reference.TechnicalIndicatorManager.GetThermometerTechnicalIndicator();
                    // For a gauge whose TDecimalDigits is 3, both ReferenceDecimalDigits and
                    // ReferenceDecimalDigits_T become 3.
                    if (null != indi) ReferenceDecimalDigits = ReferenceDecimalDigits_T = indi.TDecimalDigits;
                }
                else
                {
                    TSensorTechnicalIndicator indi = Reference.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator();
                    if (null != indi)
                    {
                        ReferenceDecimalDigits = indi.DecimalDigits;
                        ReferenceDecimalDigits_T = indi.TDecimalDigits;
                    }
                }
            }
            else
            {
                ReferenceDecimalDigits = 4;
                ReferenceDecimalDigits_T = 2;
            }
        }

        /// <summary>
        /// 通过电阻温度计参考初始化电阻温度计参考类型
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="feature"></param>
        public void InitSetPointReferenceType(LabDevice reference, TemperatureReferenceFeature feature)
        {
            // The checks run in order and the first match wins: no device, then the Electrical
            // flag, then resistance, then gauge. A device reporting both IsTSensor and IsTGauge is
            // therefore typed by the sensor branch, and a feature carrying the Electrical flag
            // gives None whatever the device is.
            if (null == reference)
            {
                ReferenceType = TSetPointReferenceType.None;
            }
            else if ((feature & TemperatureReferenceFeature.Electrical) == TemperatureReferenceFeature.Electrical)
            {
                // The Electrical test masks the flag, so it matches Electrical combined with other
                // flags; the Resistance and Thermometer tests below use equality, and any other
                // feature value falls back to the device's own checks.
                ReferenceType = TSetPointReferenceType.None;
            }
            else if (feature == TemperatureReferenceFeature.Resistance || reference.IsTSensor())
            {
                // Within the sensor branch, IsTCReference picks TCReference over Resistance.
                ReferenceType = reference.IsTCReference() ? TSetPointReferenceType.TCReference : TSetPointReferenceType.Resistance;
            }
            else if (feature == TemperatureReferenceFeature.Thermometer || reference.IsTGauge())
            {
                ReferenceType = TSetPointReferenceType.TemperatureGauge;
            }
            else
            {
                ReferenceType = TSetPointReferenceType.None;
            }
        }

        /// <summary>
        /// Serialized handle of EReference, following the same ID-plus-NonSerialized-device pattern
        /// as ReferenceID.
        /// </summary>
        private string _EReferenceID;

        [NonSerialized]
        private LabDevice _EReference;
        public string EReferenceID
        {
            get { return _EReferenceID; }
            set { SetPropertyValue(ref _EReferenceID, value); }
        }

        /// <summary>
        /// 电测时的参考标准器
        /// </summary>
        public LabDevice EReference
        {
            get { return _EReference; }
            set
            {
                EReferenceID = value == null ? "" : value.DeviceID;
                SetPropertyValue(ref _EReference, value);
            }
        }

        /// <summary>
        /// Filled by the constructor: the ID always comes from the point, while name and code come
        /// only when the point has a selected test solution.
        /// </summary>
        private string _TestSolutionID;
        /// <summary>
        /// 测试方案ID
        /// </summary>
        public string TestSolutionID
        {
            get { return _TestSolutionID; }
            set { SetPropertyValue(ref _TestSolutionID, value, () => TestSolutionID); }
        }

        private string _TestSolutionCode;
        /// <summary>
        /// 测试方案Code
        /// </summary>
        public string TestSolutionCode
        {
            get { return _TestSolutionCode; }
            set { SetPropertyValue(ref _TestSolutionCode, value, () => TestSolutionCode); }
        }

        private string _TestSolutionName;
        /// <summary>
        /// 测试方案名称
        /// </summary>
        public string TestSolutionName
        {
            get { return _TestSolutionName; }
            set { SetPropertyValue(ref _TestSolutionName, value, () => TestSolutionName); }
        }

        /// <summary>
        /// TemperatureController and TemperatureField follow the same pattern: the setter writes
        /// the ID, "" for null, and InitilizeReference restores the device from TestData.
        /// </summary>
        private string _TemperatureControllerID;
        public string TemperatureControllerID
        {
            get { return _TemperatureControllerID; }
            set { SetPropertyValue(ref _TemperatureControllerID, value); }
        }

        [NonSerialized]
        private LabDevice _TemperatureController;

        public LabDevice TemperatureController
        {
            get { return _TemperatureController; }
            set
            {
                TemperatureControllerID = value == null ? "" : value.DeviceID;
                SetPropertyValue(ref _TemperatureController, value);
            }
        }

        private string _TemperatureFieldID;

        public string TemperatureFieldID
        {
            get { return _TemperatureFieldID; }
            set { SetPropertyValue(ref _TemperatureFieldID, value); }
        }

        [NonSerialized]
        private LabDevice _TemperatureField;

        public LabDevice TemperatureField
        {
            get { return _TemperatureField; }
            set
            {
                TemperatureFieldID = value == null ? "" : value.DeviceID;
                SetPropertyValue(ref _TemperatureField, value);
            }
        }

        /// <summary>
        /// 初始化参考设备，根据参考设备ID在参考标准器列表中找出一个参考设备实体
        /// </summary>
        public void InitilizeReference()
        {
            // Resolves the four devices again by their stored IDs from the matching lists of
            // TestData; if TestData is not a TemperatureTestData nothing happens. A device is
            // looked up only when its ID is non-empty and its list exists, so devices with empty
            // IDs stay as they are. For indicator set points holding both RefData1 and RefData2,
            // each looked-up device is also pushed into both, even when the lookup returned null.
            TemperatureTestData testData = TestData as TemperatureTestData;
            if (null != testData)
            {
                if (!string.IsNullOrEmpty(ReferenceID) && null != testData.TemperatureReferences)
                {
                    // FirstOrDefault can give null when the stored ID is not in the list. The
                    // stored ID is then put back, so a later call can still restore the device.
                    string storedReferenceID = ReferenceID;
                    Reference = testData.TemperatureReferences.FirstOrDefault(t => t.DeviceID == storedReferenceID);
                    if (null == Reference) ReferenceID = storedReferenceID;

                    if (this is TemperatureIndicatorSetPointDataBase)
                    {
                        TemperatureIndicatorSetPointDataBase spData = this as TemperatureIndicatorSetPointDataBase;
                        if (null != spData.RefData1 && null != spData.RefData2)
                        {
                            spData.RefData1.Reference = Reference;
                            spData.RefData2.Reference = Reference;
                        }
                    }
                }
                // The electrical reference, controller and field blocks repeat the same lookup, ID
                // restore and propagation steps.
                if (!string.IsNullOrEmpty(EReferenceID) && null != testData.ElectricalReferences)
                {
                    string storedEReferenceID = EReferenceID;
                    EReference = testData.ElectricalReferences.FirstOrDefault(t => t.DeviceID == storedEReferenceID);
                    if (null == EReference) EReferenceID = storedEReferenceID;

                    if (this is TemperatureIndicatorSetPointDataBase)
                    {
                        TemperatureIndicatorSetPointDataBase spData = this as TemperatureIndicatorSetPointDataBase;
                        if (null != spData.RefData1 && null != spData.RefData2)
                        {
                            spData.RefData1.EReference = EReference;
                            spData.RefData2.EReference = EReference;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(TemperatureControllerID) && null != testData.TemperatureControllers)
                {
                    string storedControllerID = TemperatureControllerID;
                    TemperatureController = testData.TemperatureControllers.FirstOrDefault(t => t.DeviceID == storedControllerID);
                    if (null == TemperatureController) TemperatureControllerID = storedControllerID;

                    if (this is TemperatureIndicatorSetPointDataBase)
                    {
                        TemperatureIndicatorSetPointDataBase spData = this as TemperatureIndicatorSetPointDataBase;
                        if (null != spData.RefData1 && null != spData.RefData2)
                        {
                            spData.RefData1.TemperatureController = TemperatureController;
                            spData.RefData2.TemperatureController = TemperatureController;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(TemperatureFieldID) && null != testData.TemperatureFields)
                {
                    string storedFieldID = TemperatureFieldID;
                    TemperatureField = testData.TemperatureFields.FirstOrDefault(t => t.DeviceID == storedFieldID);
                    if (null == TemperatureField) TemperatureFieldID = storedFieldID;

                    if (this is TemperatureIndicatorSetPointDataBase)
                    {
                        TemperatureIndicatorSetPointDataBase spData = this as TemperatureIndicatorSetPointDataBase;
                        if (null != spData.RefData1 && null != spData.RefData2)
                        {
                            spData.RefData1.TemperatureField = TemperatureField;
                            spData.RefData2.TemperatureField = TemperatureField;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These defaults of 4 and 3 hold until InitializeReferenceDecimalDigits or
        /// ImportCommonData overwrites them.
        /// </summary>
        private int _ReferenceDecimalDigits = 4;

        private int _ReferenceDecimalDigits_T = 3;

        public int ReferenceDecimalDigits
        {
            get { return _ReferenceDecimalDigits; }
            set { SetPropertyValue(ref _ReferenceDecimalDigits, value); }
        }

        public int ReferenceDecimalDigits_T
        {
            get { return _ReferenceDecimalDigits_T; }
            set { SetPropertyValue(ref _ReferenceDecimalDigits_T, value); }
        }

        /// <summary>
        /// 判断数据是否可用
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // A set point whose reference type is None is valid with no reference; otherwise
            // validity rests on IsValidReference, which may call InitilizeReference and so
            // reassign devices as a side effect.
            return ReferenceType == TSetPointReferenceType.None || IsValidReference();
        }

        /// <summary>
        /// Uncertainty and its model ID are stored values only; no code in this class computes or
        /// reads them.
        /// </summary>
        private SetPointUncertainty _Uncertainty;

        /// <summary>
        /// 不确定度
        /// </summary>
        public SetPointUncertainty Uncertainty
        {
            get { return _Uncertainty; }
            set { SetPropertyValue(ref _Uncertainty, value, () => this.Uncertainty); }
        }

        private string _UncertaintyModelID;

        /// <summary>
        /// 不确定度模型ID
        /// </summary>
        public string UncertaintyModelID
        {
            get { return _UncertaintyModelID; }
            set { SetPropertyValue(ref _UncertaintyModelID, value, () => UncertaintyModelID); }
        }
        #endregion

        /// <summary>
        /// 温度数据计算平均数据
        /// </summary>
        public abstract void CalculateAverage();

        /// <summary>
        /// Order matters here: TestData is set first because the reference lookup below reads its
        /// Profile, the reference must be assigned before InitSetPointReferenceType classifies it,
        /// and the type must be known before InitializeReferenceDecimalDigits picks an indicator.
        /// </summary>
        public TemperatureDUTSetPointDataBase(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
        {
            this.TestData = testData;
            this.CalibrationPoint = point;
            this.SetPoint = point.SetPoint;
            TestSolutionID = point.TestSolutionID;
            // Dates are copied only when present, so a point without them leaves the inherited
            // values untouched.
            if (point.StartTestDate.HasValue) this.StartTestDate = point.StartTestDate;
            if (point.FinishTestDate.HasValue) this.FinishTestDate = point.FinishTestDate;
            if (point.SelectedTestSolution != null)
            {
                TestSolutionName = point.SelectedTestSolution.Name;
                TestSolutionCode = point.SelectedTestSolution.Code;
            }
            // When the point carries only a ReferenceID, the device is looked up in the profile's
            // ReferenceSensors and written back into the point itself, so the point keeps the
            // resolved device too; a missing sensor list or an unknown ID leaves it null.
            if (null == point.Reference && !string.IsNullOrEmpty(point.ReferenceID))
                point.Reference = (this.TestData.Profile as TemperatureCalibrationProfile).ReferenceSensors?.FirstOrDefault(t => t.DeviceID == point.ReferenceID);
            this.Reference = point.Reference;
            this.EReference = point.EReference;
            this.TemperatureController = point.TemperatureController;
            this.TemperatureField = point.TemperatureField;
            // Uses the point's ReferenceFeature, unlike SetReference_T, which passes None.
            InitSetPointReferenceType(this.Reference, point.ReferenceFeature);
            InitializeReferenceDecimalDigits();

            // Assigned last; through its setter this also refills MeasurementStandardIDList when
            // the point's list has items.
            MeasurementStandardList = point.MeasurementStandardList;
        }

        /// <summary>
        /// Copies the reference, electrical reference, reference type and both digit counts from
        /// another DUT set point; a set point of any other type is ignored. The type is copied as
        /// is rather than recomputed, and the controller, field and test solution are left alone.
        /// </summary>
        public override void ImportCommonData(TemperatureSetPointDataBase spData)
        {
            TemperatureDUTSetPointDataBase tempData = spData as TemperatureDUTSetPointDataBase;
            if (null == tempData) return;
            this.Reference = tempData.Reference;
            this.ReferenceType = tempData.ReferenceType;
            this.ReferenceDecimalDigits = tempData.ReferenceDecimalDigits;
            this.ReferenceDecimalDigits_T = tempData.ReferenceDecimalDigits_T;
            this.EReference = tempData.EReference;
        } 
        #region 测试设备相关

        /// <summary>
        /// 点测温参考
        /// </summary>
        /// <param name="device"></param>
        public override void SetReference_T(LabDevice device)
        {
            // Passing None as the feature leaves classification to what the device itself reports
            // through IsTSensor, IsTCReference and IsTGauge, and the digits then follow the new
            // type.
            Reference = device;
            InitSetPointReferenceType(device, TemperatureReferenceFeature.None);
            InitializeReferenceDecimalDigits();
        }

        /// <summary>
        /// 点测温标准器
        /// </summary>
        /// <param name="device"></param>
        public override void SetReference_E(LabDevice device)
        {
            // Only the electrical reference changes; ReferenceType and the digits are derived from
            // the temperature reference and stay as they are.
            EReference = device;
        }

        /// <summary>
        /// 获取点的所有测温参考设备
        /// </summary>
        /// <param name="devices_T"></param>
        /// <param name="devices_E"></param>
        public override void GetReferences(out List<LabDevice> devices_T, out List<LabDevice> devices_E)
        {
            // Fresh lists on each call, holding at most one device each and empty when the
            // matching device is unset.
            devices_T = new List<LabDevice>();
            devices_E = new List<LabDevice>();
            if (null != Reference) devices_T.Add(Reference);
            if (null != EReference) devices_E.Add(EReference);
        }

        public override void GetOtherDevices(out List<LabDevice> devices_Controller, out List<LabDevice> devices_Field)
        {
            // Same pattern as GetReferences, for the controller and the field.
            devices_Controller = new List<LabDevice>();
            devices_Field = new List<LabDevice>();
            if (null != TemperatureController) devices_Controller.Add(TemperatureController);
            if (null != TemperatureField) devices_Field.Add(TemperatureField);
        }

        public override bool IsValidReference()
        {
            // A missing reference triggers a lookup by ReferenceID before the check, so a
            // deserialized set point counts as valid once its reference is found in TestData; the
            // same call also resolves the other three devices.
            if (null == Reference) InitilizeReference();

            return null != Reference;
        }

        /// <summary>
        /// 刷新正式参考标定设备
        /// </summary>
        /// <param name="device"></param>
        public override void RefreshSetPointDatasReference(LabDevice device)
        {
            // Swaps in the given instance wherever the held device has the same DeviceID, so
            // updated device data replaces the old object; a null device or a non-matching ID
            // changes nothing. Only the temperature reference has its digits recomputed, and
            // ReferenceType is kept.
            if (null != device)
            {
                if (null != Reference && (Reference.DeviceID == device.DeviceID))
                {
                    Reference = device;
                    this.InitializeReferenceDecimalDigits();
                }
                if (null != EReference && (EReference.DeviceID == device.DeviceID))
                {
                    EReference = device;
                }
            }
        }

        /// <summary>
        /// 刷新其他设备
        /// </summary>
        /// <param name="devices"></param>
        public override void RefreshSetPointDatasOtherDevices(List<LabDevice> devices)
        {
            // A null or empty list clears both devices, which also sets their IDs to ""; otherwise
            // each held device is replaced by the entry with the same DeviceID and kept unchanged
            // when none matches. A held controller with ID C1 and a list containing a newer C1
            // ends with the newer object.
            if (null == devices || devices.Count == 0)
            {
                TemperatureController = null;
                TemperatureField = null;
            }
            else
            {
                if (null != TemperatureController)
                {
                    LabDevice lab = devices.Where(t => t.DeviceID == TemperatureController.DeviceID).FirstOrDefault();
                    if (null != lab) TemperatureController = lab;
                }
                if (null != TemperatureField)
                {
                    LabDevice lab = devices.Where(t => t.DeviceID == TemperatureField.DeviceID).FirstOrDefault();
                    if (null != lab) TemperatureField = lab;
                }
            }
        }
        #endregion
    }
}
