/*
 * Top of a three-level tree of results: this object holds one box per acquisition board, and each
 * box holds one object per channel. The constructor takes the
 * ChannelCollectDifferenceCalibrationItem from CalibrationItemProfile, copies its tolerance, and
 * builds the boxes. Calculate runs every box and passes only when every box passes. The object
 * also tracks a single electrical reference device, stored both as a device and as its ID. The
 * device field is not serialized, so after loading, IsValidReference and InitilizeReference look
 * the device up again by ID in the test data's ElectricalReferences. Temperature references and
 * other devices are not used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    #region 通道集电极电位差SetPointData

    [Serializable]
    public class ChannelCollectDifferenceSetPointData : TemperatureSetPointDataBase
    {
        /// <summary>
        /// With a null point or null test data the object stays empty: no reference, no tolerance
        /// and no boxes.
        /// </summary>
        public ChannelCollectDifferenceSetPointData(GeneralTemperatureTaskCalPointInfo point,TestDataBase testData)
        {
            if (point == null || testData == null) return;
            CalibrationPoint = point;
            TestData = testData;
            // The reference is taken from the point before the profile check, so it is kept even
            // when no boxes can be built.
            EReference = point.EReference;

            ChannelCollectDifferenceCalibrationItem item = CalibrationItemProfile as ChannelCollectDifferenceCalibrationItem;
            // If the profile is not a ChannelCollectDifferenceCalibrationItem, construction stops
            // here. BoxSetPointDatas stays empty and ToleranceValue keeps its default.
            if (item == null) return;

            ToleranceValue = item.ElectricalTolerance;

            foreach (ParasiticPotentialDataAcquisitionBoardInfo boardInfo in item.DataAcquisitionBoardInfo)
            {
                // Each box receives the same point, test data and item. The test data is passed
                // through the TestData property that was just assigned.
                ChannelCollectDifferenceBoxSetPointData boxSetPointData = new ChannelCollectDifferenceBoxSetPointData(point, TestData, boardInfo, item);
                BoxSetPointDatas.Add(boxSetPointData);
            }
        }

        /// <summary>
        /// Identifies this data as the channel-collect-difference item type for the temperature
        /// base class.
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType
        {
            get { return TemperatureCalibrationItemType.ChannelCollectDifference; }
        }

        ObservableCollection<ChannelCollectDifferenceBoxSetPointData> _BoxSetPointDatas = new ObservableCollection<ChannelCollectDifferenceBoxSetPointData>();
        public ObservableCollection<ChannelCollectDifferenceBoxSetPointData> BoxSetPointDatas
        {
            get { return _BoxSetPointDatas; }
            set { SetPropertyValue(ref _BoxSetPointDatas, value, () => this.BoxSetPointDatas); }
        }

        /// <summary>
        /// Kept in step by the EReference setter. This ID is what remains of the reference after
        /// deserialization.
        /// </summary>
        string _EReferenceID;
        public string EReferenceID
        {
            get { return _EReferenceID; }
            set { SetPropertyValue(ref _EReferenceID, value, "EReferenceID"); }
        }
        /// <summary>
        /// Not serialized, so it comes back null after loading; InitilizeReference then restores it
        /// from EReferenceID.
        /// </summary>
        [NonSerialized]
        private LabDevice _EReference;
        public LabDevice EReference
        {
            get { return _EReference; }
            set
            {
                // Assigning null blanks the ID as well. After that, InitilizeReference has nothing
                // to look up.
                EReferenceID = value != null ? value.DeviceID : "";
                SetPropertyValue(ref _EReference, value, "EReference");
            }
        }

        string _ChannelCollectDifferenceValueMaxStr;
        public string ChannelCollectDifferenceValueMaxStr
        {
            get { return _ChannelCollectDifferenceValueMaxStr; }
            set { SetPropertyValue(ref _ChannelCollectDifferenceValueMaxStr, value, () => this.ChannelCollectDifferenceValueMaxStr); }
        }

        PhysicalQuantity _ToleranceValue = new PhysicalQuantity();
        public PhysicalQuantity ToleranceValue
        {
            get { return _ToleranceValue; }
            set
            {
                if (double.IsNaN(value.Value)) ToleranceValueStr = "";
                else ToleranceValueStr = value.ToString();
                SetPropertyValue(ref _ToleranceValue, value, () => this.ToleranceValue);
            }
        }

        string _ToleranceValueStr;
        public string ToleranceValueStr
        {
            get { return _ToleranceValueStr; }
            set { SetPropertyValue(ref _ToleranceValueStr, value, () => this.ToleranceValueStr); }
        }

        /// <summary>
        /// Stays false until DataCalculate succeeds for every box.
        /// </summary>
        bool _IsPassed = false;
        public bool IsPassed
        {
            get { return _IsPassed; }
            set { SetPropertyValue(ref _IsPassed, value, () => this.IsPassed); }
        }

        /// <summary>
        /// The digit count that the parameterless SetDataDecimalDigits pushes down to every box and
        /// channel.
        /// </summary>
        int _DecimalDigits = 4;
        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set
            {
                SetPropertyValue(ref _DecimalDigits, value, () => this.DecimalDigits);
            }
        }

        public override bool ValidData()
        {
            // False for a null box list. An empty list counts as valid.
            return BoxSetPointDatas != null && BoxSetPointDatas.All(t => t.ValidData());
        }

        public override void AssignmentData()
        {
            // Walks every non-null box, which in turn parses each channel's entered text.
            if (BoxSetPointDatas != null)
            {                
                foreach (ChannelCollectDifferenceBoxSetPointData data in BoxSetPointDatas)
                {
                    if (data != null)
                    {
                        data.AssignmentData();
                    }
                }
            }
        }

        public override void ClearTestData()
        {
            // Resets the shared flags and clears every box's readings and results. IsPassed at
            // this level is left as it is.
            Passed = IsValidData = null;

            if (BoxSetPointDatas != null)
            {
                foreach (ChannelCollectDifferenceBoxSetPointData data in BoxSetPointDatas)
                {
                    if (data != null)
                    {
                        data.ClearTestData();
                    }
                }
            }
            ClearResultData();
        }

        public override void ClearResultData()
        {
            // Clears only the per-channel averages inside each box.
            if (BoxSetPointDatas != null)
            {
                foreach (ChannelCollectDifferenceBoxSetPointData data in BoxSetPointDatas)
                {
                    if (data != null)
                    {
                        data.ClearResultData();
                    }
                }
            }
        }

        /// <summary>
        /// Uses this object's DecimalDigits as the single source for all boxes and their channels.
        /// </summary>
        public override void SetDataDecimalDigits()
        {
            if (BoxSetPointDatas != null)
            {
                foreach (ChannelCollectDifferenceBoxSetPointData data in BoxSetPointDatas)
                {
                    if (data != null)
                    {
                        data.SetDataDecimalDigits(this.DecimalDigits);
                    }
                }            
            }
        }

        public override bool Calculate()
        {
            // Calculation is delegated to DataCalculate so it can also be called directly.
            return DataCalculate();
        }

        public bool DataCalculate()
        {
            // Every box is calculated even after one has failed, so all channel averages are
            // refreshed. With no boxes, the result is true and IsPassed becomes true.
            bool result = BoxSetPointDatas != null;
            if (result)
            {
                foreach (ChannelCollectDifferenceBoxSetPointData data in BoxSetPointDatas)
                {
                    if (data == null || !data.Calculate()) result = false;
                }

                // IsPassed changes only when every box computed. Otherwise it keeps its previous
                // value.
                if (result)
                {
                    // For example, with two boxes whose differences are 0.1 and 0.4 against a
                    // tolerance of 0.3, the second box fails, so the whole item fails.
                    IsPassed = BoxSetPointDatas.All(t => t.IsPassed);
                    
                }
            }
            return result;
        }

        /// <summary>
        /// There is no temperature reference for this item, so the device is ignored.
        /// </summary>
        public override void SetReference_T(LabDevice device) { }

        public override void SetReference_E(LabDevice device)
        {
            EReference = device;
        }
        public override void GetReferences(out List<LabDevice> devices_T, out List<LabDevice> devices_E)
        {
            // The temperature list is always empty. The electrical list holds at most the one
            // reference.
            devices_T = new List<LabDevice>();
            devices_E = new List<LabDevice>();

            if (EReference != null) devices_E.Add(EReference);
        }

        public override void GetOtherDevices(out List<LabDevice> devices_Controller, out List<LabDevice> devices_Field)
        {
            // No controller or field devices take part in this item.
            devices_Controller = new List<LabDevice>();
            devices_Field = new List<LabDevice>();
        }
        public override bool IsValidReference()
        {
            // Restores a reference lost through deserialization before reporting whether one is
            // present.
            if (EReference == null) InitilizeReference();
            return EReference != null;
        }



        public override void RefreshSetPointDatasReference(LabDevice device)
        {
            if (device == null) return;
            // Swaps in the given device object only when it has the same DeviceID as the current
            // reference. A different device, or a missing reference, leaves the reference
            // unchanged.
            if ((this.EReference != null) && (this.EReference.DeviceID == device.DeviceID))
            {
                this.EReference = device;
            }
        }

        public override void RefreshSetPointDatasOtherDevices(List<LabDevice> devices) { }

        public void InitilizeReference()
        {
            // The lookup needs TemperatureTestData with a non-null ElectricalReferences list and a
            // non-empty EReferenceID.
            TemperatureTestData testData = this.TestData as TemperatureTestData;

            if (testData != null)
            {
                if (!string.IsNullOrEmpty(EReferenceID) && testData.ElectricalReferences != null)
                {
                    // If no device matches, EReference becomes null, and its setter then blanks
                    // EReferenceID, so later calls cannot retry the lookup.
                    this.EReference = testData.ElectricalReferences.FirstOrDefault(t => t.DeviceID == EReferenceID);
                }
            }
        }
    }
    #endregion
}
