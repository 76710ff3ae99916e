/*
 * Holds the parasitic potential results for one calibration point as a list of boxes, each holding
 * its channels, and rolls them up into a point-level maximum and verdict. The constructor reads
 * the calibration item from the point's profile and builds one box per configured acquisition
 * board. Entry, clearing and digit changes flow down from point to box to channel, while Calculate
 * flows back up: channels give their maxima to boxes, and boxes give theirs to the point. The
 * electrical reference device is kept both as an object and by its ID, and the ID is used to find
 * the device again when the object is missing.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public class ParasiticPotentialSetPointData : TemperatureSetPointDataBase
    {
        /// <summary>
        /// With a null point or test data the constructor returns early, leaving an empty box list
        /// and default tolerance. ValidData then returns true, and DataCalculate returns false for
        /// the empty list.
        /// </summary>
        public ParasiticPotentialSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData)
        {
            if (point == null || testData == null)
                return;
            this.CalibrationPoint = point;
            this.TestData = testData;
            // Setting the reference also records its device ID through the EReference setter.
            EReference = point.EReference;

            // The item comes from the base class profile; any other item type leaves the point
            // with no boxes and the default tolerance.
            ParasiticPotentialCalibrationItem calItem = this.CalibrationItemProfile as ParasiticPotentialCalibrationItem;
            if (calItem == null)
                return;

            // Each box and channel is also given the item's tolerance, and each level compares its
            // own maximum against it.
            this.ToleranceValue = calItem.ElectricalTolerance;

            // One box per board entry, in configuration order; each box builds its channels from
            // the board's channel names.
            foreach (ParasiticPotentialDataAcquisitionBoardInfo item in calItem.BoxsInfo)
            {
                ParasiticPotentialBoxSetPointData data = new ParasiticPotentialBoxSetPointData(point, this.TestData, item, calItem);
                this.BoxSetPointDatas.Add(data);
            }
        }

        /// <summary>
        /// 测温类型
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            // Identifies this point to the temperature base class as the parasitic potential
            // measurement type.
            get { return TemperatureCalibrationItemType.ParasiticPotential; }
        }

        #region Properties

        private ObservableCollection<ParasiticPotentialBoxSetPointData> _BoxSetPointDatas = new ObservableCollection<ParasiticPotentialBoxSetPointData>();
        /// <summary>
        /// 每箱测试数据
        /// </summary>
        public ObservableCollection<ParasiticPotentialBoxSetPointData> BoxSetPointDatas
        {
            get { return _BoxSetPointDatas; }
            set { SetPropertyValue(ref _BoxSetPointDatas, value, () => BoxSetPointDatas); }
        }

        /// <summary>
        /// The serialized counterpart of EReference, which InitilizeReference uses to find the
        /// device again.
        /// </summary>
        private string _EReferenceID;
        public string EReferenceID
        {
            get { return _EReferenceID; }
            set { SetPropertyValue(ref _EReferenceID, value, "EReferenceID"); }
        }

        /// <summary>
        /// E源
        /// </summary>
        [NonSerialized]
        private LabDevice _EReference;
        /// <summary>
        /// The backing device field is marked NonSerialized, so after deserialization only
        /// EReferenceID survives and the object must be looked up again.
        /// </summary>
        public LabDevice EReference
        {
            get { return _EReference; }
            set
            {
                // The ID is written before the device is stored; a null device clears the ID to an
                // empty string.
                EReferenceID = (value != null) ? value.DeviceID : "";
                SetPropertyValue(ref _EReference, value, "EReference");
            }
        }

        /// <summary>
        /// Names of the boxes whose maximum equals the point maximum; it holds several names when
        /// boxes tie.
        /// </summary>
        private List<string> _BoxsName = new List<string>();
        /// <summary>
        /// 箱体名称
        /// </summary>
        public List<string> BoxsName
        {
            get { return _BoxsName; }
            set { SetPropertyValue(ref _BoxsName, value, () => BoxsName); }
        }


        /// <summary>
        /// 寄生电位测试数据
        /// </summary>
        private double _ParasiticPotentialDataMax;
        public double ParasiticPotentialDataMax
        {
            get { return _ParasiticPotentialDataMax; }
            set
            {
                if (double.IsNaN(value))
                    this.ParasiticPotentialDataMaxString = "";
                else
                    this.ParasiticPotentialDataMaxString = DecimalDigitsRound.Round(value, this.DecimalDigits);
                SetPropertyValue(ref _ParasiticPotentialDataMax, value, () => this.ParasiticPotentialDataMax);
            }
        }

        /// <summary>
        /// 寄生电位测试数据
        /// </summary>
        private string _ParasiticPotentialDataMaxString;
        public string ParasiticPotentialDataMaxString
        {
            get { return _ParasiticPotentialDataMaxString; }
            set { SetPropertyValue(ref _ParasiticPotentialDataMaxString, value, () => this.ParasiticPotentialDataMaxString); }
        }


        private PhysicalQuantity _ToleranceValue = new PhysicalQuantity();
        /// <summary>
        /// 误差允许值
        /// </summary>
        public PhysicalQuantity ToleranceValue
        {
            get { return _ToleranceValue; }
            set
            {
                if (double.IsNaN(value.Value))
                    this.ToleranceValueStr = "";
                else
                    this.ToleranceValueStr = value.ToString();
                SetPropertyValue(ref _ToleranceValue, value, () => this.ToleranceValue);
            }
        }

        private string _ToleranceValueStr;
        public string ToleranceValueStr
        {
            get { return _ToleranceValueStr; }
            set { SetPropertyValue(ref _ToleranceValueStr, value, () => this.ToleranceValueStr); }
        }

        private bool _IsParasiticPotentialPassed = true;
        /// <summary>
        /// 确认数据是否合格
        /// </summary>
        public bool IsParasiticPotentialPassed
        {
            get { return _IsParasiticPotentialPassed; }
            set { SetPropertyValue(ref _IsParasiticPotentialPassed, value, "IsParasiticPotentialPassed"); }
        }

        /// <summary>
        /// SetDataDecimalDigits takes this count as its source and pushes it down to boxes and
        /// channels.
        /// </summary>
        private int _DecimalDigits = 4;
        /// <summary>
        /// 数据保留小数位
        /// </summary>
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set { SetPropertyValue(ref _DecimalDigits, value, () => this.DecimalDigits); }
        }

        #endregion

        #region Public Method
        public override bool ValidData()
        {
            // A null box list is invalid; otherwise every box must report all its channels free of
            // NaN readings.
            return BoxSetPointDatas != null && BoxSetPointDatas.All(t => t.ValidData());
        }

        public override void AssignmentData()
        {
            if (BoxSetPointDatas != null)
            {
                foreach (ParasiticPotentialBoxSetPointData relayChannels in BoxSetPointDatas)
                {
                    if(relayChannels != null)
                    {
                        relayChannels.AssignmentData();
                    }
                }
            }
        }

        public override void ClearTestData()
        {
            // Both flags return to unset before the boxes clear their data.
            this.Passed = this.IsValidData = null;

            if (BoxSetPointDatas != null)
            {
                foreach (ParasiticPotentialBoxSetPointData data in BoxSetPointDatas)
                {
                    if (data != null)
                    {
                        data.ClearTestData();
                    }
                }
            }

            ClearResultData();
        }

        /// <summary>
        /// 清除计算结果
        /// </summary>
        public override void ClearResultData()
        {
            // Only the boxes' channel results are cleared; the point's own maximum and box names
            // remain until the next successful calculation.
            if (BoxSetPointDatas != null)
            {
                foreach (ParasiticPotentialBoxSetPointData data in BoxSetPointDatas)
                {
                    if (data != null)
                    {
                        data.ClearResultData();
                    }
                }
            }
        }

        /// <summary>
        /// 设置数据小数位
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            // Takes no argument: the point's current DecimalDigits is the value handed down.
            if (BoxSetPointDatas != null)
            {
                foreach (ParasiticPotentialBoxSetPointData relayChannels in BoxSetPointDatas)
                {
                    if (relayChannels != null)
                    {
                        relayChannels.SetDataDecimalDigits(DecimalDigits);
                    }
                }
            }
        }

        #endregion
        #region 计算算法

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            return DataCalculate();
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public bool DataCalculate()
        {
            bool allSuccess = BoxSetPointDatas != null && BoxSetPointDatas.Count > 0;
            if (allSuccess)
            {
                // All boxes are calculated even after one fails, so each box still refreshes its
                // channels.
                foreach (ParasiticPotentialBoxSetPointData band in BoxSetPointDatas)
                {
                    if (band == null || !band.Calculate())
                        allSuccess = false;
                }
                if (allSuccess)
                {
                    // A box that fails returns false, so every box here has a numeric maximum.
                    // The empty list is stopped above.
                    this.ParasiticPotentialDataMax = BoxSetPointDatas.Max(t => t.ParasiticPotentialDataMax);
                    // Example: boxes at 0.30 and 0.45 with a tolerance of 0.5 give a maximum of
                    // 0.45 and a pass, and BoxsName then holds only the second box.
                    this.IsParasiticPotentialPassed = this.ParasiticPotentialDataMax <= this.ToleranceValue.Value;
                    this.BoxsName = BoxSetPointDatas.Where(box => box.ParasiticPotentialDataMax == ParasiticPotentialDataMax).Select(t => t.BoxName).ToList();
                }
            }
            // On failure, the maximum, verdict and box names keep their earlier values.
            return allSuccess;
        }
        #endregion

        /// <summary>
        /// This point holds no temperature reference, so the device passed in is not stored.
        /// </summary>
        public override void SetReference_T(LabDevice device)
        {

        }
        public override void SetReference_E(LabDevice device)
        {
            EReference = device;
        }

        /// <summary>
        /// The temperature list is always empty, and the electrical list holds the single reference
        /// when one is set.
        /// </summary>
        public override void GetReferences(out List<LabDevice> devices_T, out List<LabDevice> devices_E)
        {
            devices_T = new List<LabDevice>();
            devices_E = new List<LabDevice>();
            if (EReference != null)
                devices_E.Add(EReference);
        }

        public override void GetOtherDevices(out List<LabDevice> devices_Controller, out List<LabDevice> devices_Field)
        {
            devices_Controller = new List<LabDevice>();
            devices_Field = new List<LabDevice>();
        }

        /// <summary>
        /// A missing reference triggers a lookup by ID before the check, which covers a point
        /// restored from serialized data.
        /// </summary>
        public override bool IsValidReference()
        {
            if (EReference == null)
                InitilizeReference();
            return (EReference != null);
        }

        public override void RefreshSetPointDatasReference(LabDevice device)
        {
            if (device == null)
                return;

            // Only a device with the same ID replaces the stored one, so refreshing with an
            // unrelated device changes nothing.
            if (EReference != null && EReference.DeviceID == device.DeviceID)
            {
                EReference = device;
            }
        }

        public override void RefreshSetPointDatasOtherDevices(List<LabDevice> devices)
        {
            return;
        }

        public void InitilizeReference()
        {
            // The lookup needs temperature test data, a stored ID and an electrical reference
            // list; otherwise nothing changes.
            TemperatureTestData testData = this.TestData as TemperatureTestData;
            if (testData != null)
            {
                if (!string.IsNullOrEmpty(this.EReferenceID) && testData.ElectricalReferences != null)
                {
                    // If no device matches, FirstOrDefault gives null and the EReference setter
                    // then clears EReferenceID, so later calls have no ID to search with.
                    this.EReference = testData.ElectricalReferences.FirstOrDefault(t => t.DeviceID == this.EReferenceID);
                }
            }
        }
    }
}
