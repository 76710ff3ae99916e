using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// One set point across the UUT columns (one row of the test data grid): one entry per UUT, a
    /// NullSetPointData placeholder for a UUT without the point
    /// </summary>
    public class TemperatureSetPointDataViewModel : SimpleViewModel
    {
        private List<int> _SequenceNumberList;
        private bool _IsShowSecondRef;
        private bool _IsShowSetPointUncertaintInfo;
        private ObservableCollection<SetPointDataBase> _UUTSetPointDataList;
        private SetPointDataBase _SetPointSummaryInfo;

        /// <summary>
        /// The cycle numbers to choose from (1 to the cycle count)
        /// </summary>
        public List<int> SequenceNumberList
        {
            get { return _SequenceNumberList; }
            set { SetPropertyValue(ref _SequenceNumberList, value, () => SequenceNumberList); }
        }

        /// <summary>
        /// Whether the second reference is shown (strengthened collection mode)
        /// </summary>
        public bool IsShowSecondRef
        {
            get { return _IsShowSecondRef; }
            set { SetPropertyValue(ref _IsShowSecondRef, value, () => IsShowSecondRef); }
        }

        /// <summary>
        /// Whether the set point's uncertainty information is shown
        /// </summary>
        public bool IsShowSetPointUncertaintInfo
        {
            get { return _IsShowSetPointUncertaintInfo; }
            set { SetPropertyValue(ref _IsShowSetPointUncertaintInfo, value, () => IsShowSetPointUncertaintInfo); }
        }

        /// <summary>
        /// Each UUT's data at the point, in the order of the UUT columns
        /// </summary>
        public ObservableCollection<SetPointDataBase> UUTSetPointDataList
        {
            get { return _UUTSetPointDataList; }
            set { SetPropertyValue(ref _UUTSetPointDataList, value, () => UUTSetPointDataList); }
        }

        /// <summary>
        /// The data that stands for the point: the first valid UUT entry, else the first UUT entry
        /// </summary>
        public SetPointDataBase SetPointSummaryInfo
        {
            get { return _SetPointSummaryInfo; }
            set { SetPropertyValue(ref _SetPointSummaryInfo, value, () => SetPointSummaryInfo); }
        }

        /// <summary>
        /// The UUTs' temperature set-point data (placeholders left out)
        /// </summary>
        private IEnumerable<TemperatureSetPointDataBase> TemperatureSetPointDatas
        {
            get { return UUTSetPointDataList == null ? Enumerable.Empty<TemperatureSetPointDataBase>() : UUTSetPointDataList.OfType<TemperatureSetPointDataBase>(); }
        }

        /// <summary>
        /// After a calculation, picks the data that stands for the point again and refreshes the uncertainty display
        /// </summary>
        public void InitializeSetPointDataViewModel()
        {
            if (UUTSetPointDataList == null)
                return;
            SetPointDataBase summary = UUTSetPointDataList.FirstOrDefault(t => !(t is NullSetPointData) && t.ValidData());
            if (summary == null)
                summary = UUTSetPointDataList.FirstOrDefault(t => !(t is NullSetPointData));
            if (summary != null)
                SetPointSummaryInfo = summary;
            IsShowSetPointUncertaintInfo = UUTSetPointDataList.OfType<TemperatureDUTSetPointDataFinalResultBase>()
                .Any(t => t.Uncertainty != null && t.IsReadingErrorPassed != null);
        }

        /// <summary>
        /// The temperature and electrical references of the UUTs' data (one per device ID)
        /// </summary>
        public void GetReferences(out List<LabDevice> devices_T, out List<LabDevice> devices_E)
        {
            devices_T = new List<LabDevice>();
            devices_E = new List<LabDevice>();
            foreach (var setPointData in TemperatureSetPointDatas)
            {
                List<LabDevice> references, eReferences;
                setPointData.GetReferences(out references, out eReferences);
                AddDistinct(devices_T, references);
                AddDistinct(devices_E, eReferences);
            }
        }

        /// <summary>
        /// The other devices of the UUTs' data (one per device ID)
        /// </summary>
        public void GetOtherDevices(out List<LabDevice> devices_C, out List<LabDevice> devices_F)
        {
            devices_C = new List<LabDevice>();
            devices_F = new List<LabDevice>();
            foreach (var setPointData in TemperatureSetPointDatas)
            {
                List<LabDevice> others, otherEDevices;
                setPointData.GetOtherDevices(out others, out otherEDevices);
                AddDistinct(devices_C, others);
                AddDistinct(devices_F, otherEDevices);
            }
        }

        /// <summary>
        /// True when the references of every UUT's data are valid
        /// </summary>
        public bool IsValidReference()
        {
            return TemperatureSetPointDatas.All(t => t.IsValidReference());
        }

        /// <summary>
        /// Updates each UUT's data with the new temperature reference
        /// </summary>
        public void RefreshSetPointDatasReference(LabDevice device)
        {
            foreach (var setPointData in TemperatureSetPointDatas)
                setPointData.RefreshSetPointDatasReference(device);
        }

        /// <summary>
        /// Updates each UUT's data with the new other devices
        /// </summary>
        public void RefreshSetPointDatasOtherDevices(List<LabDevice> devices)
        {
            foreach (var setPointData in TemperatureSetPointDatas)
                setPointData.RefreshSetPointDatasOtherDevices(devices);
        }

        private static void AddDistinct(List<LabDevice> target, IEnumerable<LabDevice> devices)
        {
            if (devices == null)
                return;
            foreach (var device in devices)
            {
                if (device != null && !target.Any(t => t.DeviceID == device.DeviceID))
                    target.Add(device);
            }
        }
    }
}
