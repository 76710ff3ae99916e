/*
 * Describes one pressure range group: its range, working medium, measuring device and the IDs of
 * the reference devices chosen for it. A fixed ID marks the default group, which
 * CreateDefaultGroup builds and IsDefaultGroup recognises. GetCurrentGroupReferences narrows a
 * device list to the devices whose IDs the group holds.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
namespace Cal2.DomainModel.TestConfiguration
{
    public class UsingPressureReferenceGroup : SimpleViewModel
    {
        public const string DEFAULTGROUPID = "B323D997740F44DC872215AC379F6BA9";
        private string _ID;
        /// <summary>
        /// 量程组ID
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { SetPropertyValue(ref _ID, value, "ID"); }
        }
        private PressureRange _Range;
        /// <summary>
        /// 测量范围
        /// </summary>
        public PressureRange Range
        {
            get { return _Range; }
            set { SetPropertyValue(ref _Range, value, "Range"); }
        }
        private string _WorkMedium;
        /// <summary>
        /// 工作介质
        /// </summary>
        public string WorkMedium
        {
            get { return _WorkMedium; }
            set { SetPropertyValue(ref _WorkMedium, value, "WorkMedium"); }
        }
        private string _MeasurementReferenceDeviceID;
        /// <summary>
        /// 量程组配置的测量仪表设备id
        /// </summary>
        public string MeasurementReferenceDeviceID
        {
            get { return _MeasurementReferenceDeviceID; }
            set { SetPropertyValue(ref _MeasurementReferenceDeviceID, value, "MeasurementReferenceDeviceID"); }
        }
        /// <summary>
        /// Starts as an empty collection, so a new group, the default one included, selects no
        /// references until IDs are added.
        /// </summary>
        private ObservableCollection<string> _UsingReferenceIDs = new ObservableCollection<string>();
        public ObservableCollection<string> UsingReferenceIDs
        {
            get { return _UsingReferenceIDs; }
            set { SetPropertyValue(ref _UsingReferenceIDs, value, "UsingReferenceIDs"); }
        }
        public bool IsDefaultGroup
        {
            get
            {
                // An exact, case-sensitive string match, so an ID that differs only in letter case
                // is not the default.
                return this.ID == DEFAULTGROUPID;
            }
        }
        public static UsingPressureReferenceGroup CreateDefaultGroup()
        {
            // Sets Range to PressureRange.Empty, the medium to WorkMediumHelper.Air, and the
            // device ID to an empty string rather than null.
            return new UsingPressureReferenceGroup() { ID = DEFAULTGROUPID, Range = PressureRange.Empty, WorkMedium = WorkMediumHelper.Air, MeasurementReferenceDeviceID = "" };
        }
        public ObservableCollection<ConfigurableDevice> GetCurrentGroupReferences(ObservableCollection<ConfigurableDevice> usingReferences)
        {
            if (usingReferences != null)
            {
                // Keeps the order of usingReferences and returns a new collection that holds the
                // same device objects. A device with no LabDeviceInfo has a null DeviceID and is
                // kept only if UsingReferenceIDs holds null. For example, IDs {"A"} with devices A
                // and B gives just A.
                return new ObservableCollection<ConfigurableDevice>(usingReferences.Where(t => this.UsingReferenceIDs.Contains(t.LabDeviceInfo?.DeviceID)));
            }
            else
            {
                // A null input returns an empty collection rather than null.
                return new ObservableCollection<ConfigurableDevice>();
            }
        }
    }
}
