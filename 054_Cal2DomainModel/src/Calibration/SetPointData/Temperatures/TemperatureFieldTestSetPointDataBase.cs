/*
 * Holds the lab devices tied to one temperature-field calibration point: two temperature
 * references, one electrical reference, a temperature controller and a temperature field. Each
 * device property has a companion ID string that its setter keeps in step, and only the IDs are
 * serialized because the device fields are NonSerialized. After deserialization InitilizeReference
 * rebuilds the devices by matching those IDs against the device lists of TemperatureTestData, and
 * IsValidReference calls it when needed. The Refresh methods swap in updated device instances that
 * share a DeviceID with the ones already held.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using System;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    [Serializable]
    public abstract class TemperatureFieldTestSetPointDataBase : TemperatureSetPointDataBase
    {
        public TemperatureFieldTestSetPointDataBase(
            GeneralTemperatureTaskCalPointInfo point,
            TestDataBase testData)
        {
            // A null point or test data returns before anything is set, leaving SetPoint, TestData
            // and every device and ID at their defaults. Otherwise the device assignments go
            // through the setters, so the matching ID strings are filled as well.
            if (point == null || testData == null)
                return;
            SetPoint = point.SetPoint;
            CalibrationPoint = point;
            TestData = testData;
            Reference = point.Reference;
            Reference2 = point.Reference2;
            EReference = point.EReference;
            TemperatureController = point.TemperatureController;
            TemperatureField = point.TemperatureField;
        }

        /// <summary>
        /// Serialized key for Reference, written by the Reference setter; the device field itself
        /// is NonSerialized, so after deserialization InitilizeReference uses this ID to find the
        /// device again. ReferenceID2 and EReferenceID work the same way for their devices.
        /// </summary>
        private string _ReferenceID;
        public string ReferenceID
        {
            set
            {
                SetPropertyValue(ref _ReferenceID, value, nameof(ReferenceID));
            }
            get { return _ReferenceID; }
        }

        [NonSerialized]
        private LabDevice _Reference;
        public LabDevice Reference
        {
            get { return _Reference; }
            set
            {
                // The ID is updated before the device, and a null device stores an empty ID, which
                // InitilizeReference then treats as nothing to look up.
                ReferenceID = value != null ? value.DeviceID : "";
                SetPropertyValue(ref _Reference, value, nameof(Reference));
            }
        }

        private string _ReferenceID2;
        public string ReferenceID2
        {
            set
            {
                SetPropertyValue(ref _ReferenceID2, value, nameof(ReferenceID2));
            }
            get { return _ReferenceID2; }
        }

        [NonSerialized]
        private LabDevice _Reference2;
        public LabDevice Reference2
        {
            get { return _Reference2; }
            set
            {
                ReferenceID2 = value != null ? value.DeviceID : "";
                SetPropertyValue(ref _Reference2, value, nameof(Reference2));
            }
        }

        private string _EReferenceID;
        public string EReferenceID
        {
            set
            {
                SetPropertyValue(ref _EReferenceID, value, nameof(EReferenceID));
            }
            get { return _EReferenceID; }
        }

        [NonSerialized]
        private LabDevice _EReference;
        public LabDevice EReference
        {
            get { return _EReference; }
            set
            {
                EReferenceID = value != null ? value.DeviceID : "";
                SetPropertyValue(ref _EReference, value, nameof(EReference));
            }
        }

        /// <summary>
        /// Resolves each device from its stored ID, taking the first device with that DeviceID in
        /// the matching list of TemperatureTestData; nothing happens when TestData is another type.
        /// Each lookup is skipped when its ID is empty or its list is null. When no device matches,
        /// the property is set to null and its setter blanks the ID, so that slot is not retried on
        /// a later call.
        /// </summary>
        public void InitilizeReference()
        {
            TemperatureTestData testData = this.TestData as TemperatureTestData;
            if (testData != null)
            {
                if (testData.TemperatureReferences != null)
                {
                    if (!string.IsNullOrEmpty(ReferenceID))
                    {
                        Reference = testData.TemperatureReferences.FirstOrDefault(t => t.DeviceID == ReferenceID);
                    }

                    if (!string.IsNullOrEmpty(ReferenceID2))
                    {
                        Reference2 = testData.TemperatureReferences.FirstOrDefault(t => t.DeviceID == ReferenceID2);
                    }
                }

                if (!string.IsNullOrEmpty(EReferenceID) && testData.ElectricalReferences != null)
                {
                    EReference = testData.ElectricalReferences.FirstOrDefault(t => t.DeviceID == EReferenceID);
                }

                if (!string.IsNullOrEmpty(TemperatureControllerID) && testData.TemperatureControllers != null)
                {
                    TemperatureController = testData.TemperatureControllers.FirstOrDefault(t => t.DeviceID == TemperatureControllerID);
                }

                if (!string.IsNullOrEmpty(TemperatureFieldID) && testData.TemperatureFields != null)
                {
                    TemperatureField = testData.TemperatureFields.FirstOrDefault(t => t.DeviceID == TemperatureFieldID);
                }
            }
        }

        public override void SetReference_T(LabDevice device)
        {
            Reference = device;
        }

        /// <summary>
        /// Not an override, unlike SetReference_T and SetReference_E, so it is reachable only
        /// through this type or a subclass.
        /// </summary>
        public void SetReference_T2(LabDevice device)
        {
            Reference2 = device;
        }

        public override void SetReference_E(LabDevice device)
        {
            EReference = device;
        }

        /// <summary>
        /// Returns new lists on every call; temperature references come in the order Reference then
        /// Reference2 and null slots are left out, so devices_T holds zero, one or two devices.
        /// </summary>
        public override void GetReferences(
            out List<LabDevice> devices_T, out List<LabDevice> devices_E)
        {
            devices_T = new List<LabDevice>();
            devices_E = new List<LabDevice>();

            if (Reference != null)
                devices_T.Add(Reference);
            if (Reference2 != null)
                devices_T.Add(Reference2);
            if (EReference != null)
                devices_E.Add(EReference);
        }

        /// <summary>
        /// Same pattern as GetReferences: each list holds at most one device and is empty when that
        /// slot is null.
        /// </summary>
        public override void GetOtherDevices(
            out List<LabDevice> devices_Controller,
            out List<LabDevice> devices_Field)
        {
            devices_Controller = new List<LabDevice>();
            devices_Field = new List<LabDevice>();

            if (TemperatureController != null)
                devices_Controller.Add(TemperatureController);

            if (TemperatureField != null)
                devices_Field.Add(TemperatureField);
        }

        /// <summary>
        /// Needs both temperature references; the electrical reference is not checked. When either
        /// is missing it first tries to rebuild the devices from their IDs, so after
        /// deserialization the first call can turn a missing device into a valid one.
        /// </summary>
        public override bool IsValidReference()
        {
            if (Reference == null || Reference2 == null)
                InitilizeReference();
            return Reference != null && Reference2 != null;
        }

        /// <summary>
        /// Replaces every occupied slot whose device has the same DeviceID as the given one, so one
        /// device can refresh Reference, Reference2 and EReference at once; empty slots stay empty
        /// and a null device changes nothing.
        /// </summary>
        public override void RefreshSetPointDatasReference(LabDevice device)
        {
            if (device == null)
                return;

            if (Reference != null && Reference.DeviceID == device.DeviceID)
            {
                Reference = device;
            }
            if (Reference2 != null && Reference2.DeviceID == device.DeviceID)
            {
                Reference2 = device;
            }
            if (EReference != null && EReference.DeviceID == device.DeviceID)
            {
                EReference = device;
            }
        }

        /// <summary>
        /// For the controller and the field, takes the first device in the list with the same
        /// DeviceID as the one held, and keeps the current device when none matches or the slot is
        /// empty.
        /// </summary>
        public override void RefreshSetPointDatasOtherDevices(List<LabDevice> devices)
        {
            if (devices == null || devices.Count == 0)
                return;

            if (TemperatureController != null)
            {
                LabDevice ctr = devices.Where(t => t.DeviceID == TemperatureController.DeviceID).FirstOrDefault();
                if (ctr != null)
                    TemperatureController = ctr;
            }

            if (TemperatureField != null)
            {
                LabDevice field = devices.Where(t => t.DeviceID == TemperatureField.DeviceID).FirstOrDefault();
                if (field != null)
                    TemperatureField = field;
            }
        }

        /// <summary>
        /// Serialized key for TemperatureController, kept in step by its setter and read by
        /// InitilizeReference; TemperatureFieldID below plays the same role for TemperatureField.
        /// </summary>
        private string _TemperatureControllerID;
        public string TemperatureControllerID
        {
            get { return _TemperatureControllerID; }
            set
            {
                SetPropertyValue(ref _TemperatureControllerID, value, () => TemperatureControllerID);
            }
        }

        [NonSerialized]
        private LabDevice _TemperatureController;
        public LabDevice TemperatureController
        {
            get { return _TemperatureController; }
            set
            {
                TemperatureControllerID = value != null ? value.DeviceID : "";
                SetPropertyValue(ref _TemperatureController, value, nameof(TemperatureController));
            }
        }

        private string _TemperatureFieldID;
        public string TemperatureFieldID
        {
            get { return _TemperatureFieldID; }
            set
            {
                SetPropertyValue(ref _TemperatureFieldID, value, () => TemperatureFieldID);
            }
        }

        [NonSerialized]
        private LabDevice _TemperatureField;
        public LabDevice TemperatureField
        {
            get { return _TemperatureField; }
            set
            {
                TemperatureFieldID = value != null ? value.DeviceID : "";
                SetPropertyValue(ref _TemperatureField, value, nameof(TemperatureField));
            }
        }
    }
}
