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
    /// 一个检定点在各被校器具上的数据（检定数据表的一行）：每台器具一项，没有该检定点的器具为
    /// NullSetPointData 占位
    /// </summary>
    public class TemperatureSetPointDataViewModel : SimpleViewModel
    {
        private List<int> _SequenceNumberList;
        private bool _IsShowSecondRef;
        private bool _IsShowSetPointUncertaintInfo;
        private ObservableCollection<SetPointDataBase> _UUTSetPointDataList;
        private SetPointDataBase _SetPointSummaryInfo;

        /// <summary>
        /// 可选的循环序号（1 到循环次数）
        /// </summary>
        public List<int> SequenceNumberList
        {
            get { return _SequenceNumberList; }
            set { SetPropertyValue(ref _SequenceNumberList, value, () => SequenceNumberList); }
        }

        /// <summary>
        /// 是否显示第二参考（加强采集模式）
        /// </summary>
        public bool IsShowSecondRef
        {
            get { return _IsShowSecondRef; }
            set { SetPropertyValue(ref _IsShowSecondRef, value, () => IsShowSecondRef); }
        }

        /// <summary>
        /// 是否显示设定点的不确定度信息
        /// </summary>
        public bool IsShowSetPointUncertaintInfo
        {
            get { return _IsShowSetPointUncertaintInfo; }
            set { SetPropertyValue(ref _IsShowSetPointUncertaintInfo, value, () => IsShowSetPointUncertaintInfo); }
        }

        /// <summary>
        /// 各被校器具在该检定点的数据，顺序同器具列
        /// </summary>
        public ObservableCollection<SetPointDataBase> UUTSetPointDataList
        {
            get { return _UUTSetPointDataList; }
            set { SetPropertyValue(ref _UUTSetPointDataList, value, () => UUTSetPointDataList); }
        }

        /// <summary>
        /// 代表该检定点的数据：第一项有效的器具数据，没有时为第一项器具数据
        /// </summary>
        public SetPointDataBase SetPointSummaryInfo
        {
            get { return _SetPointSummaryInfo; }
            set { SetPropertyValue(ref _SetPointSummaryInfo, value, () => SetPointSummaryInfo); }
        }

        /// <summary>
        /// 各器具的温度设定点数据（不含占位项）
        /// </summary>
        private IEnumerable<TemperatureSetPointDataBase> TemperatureSetPointDatas
        {
            get { return UUTSetPointDataList == null ? Enumerable.Empty<TemperatureSetPointDataBase>() : UUTSetPointDataList.OfType<TemperatureSetPointDataBase>(); }
        }

        /// <summary>
        /// 计算后重新选出代表数据，并刷新不确定度信息的显示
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
        /// 取得各器具数据的温度参考及电测参考（按设备号去重）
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
        /// 取得各器具数据的其他设备（按设备号去重）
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
        /// 各器具数据的参考均有效时为 true
        /// </summary>
        public bool IsValidReference()
        {
            return TemperatureSetPointDatas.All(t => t.IsValidReference());
        }

        /// <summary>
        /// 按新的温度参考更新各器具的数据
        /// </summary>
        public void RefreshSetPointDatasReference(LabDevice device)
        {
            foreach (var setPointData in TemperatureSetPointDatas)
                setPointData.RefreshSetPointDatasReference(device);
        }

        /// <summary>
        /// 按新的其他设备更新各器具的数据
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
