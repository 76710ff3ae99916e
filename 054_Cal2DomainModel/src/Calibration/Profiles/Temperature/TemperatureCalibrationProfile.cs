/*
 * Holds a temperature calibration profile: its list of test items, how set points are divided
 * between up and down trips, which down-trip end points are excluded, and the test solution it
 * uses. Points live inside the items. Lookups by type, by point InnerID or by string ID walk
 * TestItems in list order, and all but the lookup by type consider only enabled items. Three
 * ToTaskProfile methods rebuild the profile-level lists of reference sensors, measurement
 * standards and other devices from the enabled items' points. Two ToTaskSetPoint methods resolve
 * each point's stored IDs back to objects in the first two lists. Changing the division method or
 * either exclusion flag raises CalSettingParmeterChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TCalSettings;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    [Serializable]
    public class TemperatureCalibrationProfile : CalibrationProfileBase
    {
        /// <summary>
        /// Only the ID is serialized with the profile. The two test-solution objects below are
        /// marked NonSerialized, so they are null after binary deserialization.
        /// </summary>
        string _TestSolutionID;
        [NonSerialized]
        NewTestSolution _TestSolution;
        [NonSerialized]
        SubscribedTestSolutionDataView _SubscribedTestSolution;
        /// <summary>
        /// Set to true by the PointDivisionMethod setter and both exclusion-flag setters; nothing
        /// in this class sets it back to false.
        /// </summary>
        bool _CalSettingParmeterChanged;
        /// <summary>
        /// These three lists stay null until the matching ToTaskProfile method runs or a caller
        /// assigns them.
        /// </summary>
        List<LabDevice> _ReferenceSensors;
        List<MeasurementStandardInfo> _MeasurementStandardList;
        List<LabDevice> _OtherDeviceList;
        /// <summary>
        /// A new profile starts in advanced mode, with one-way point division and no down-trip
        /// exclusions.
        /// </summary>
        bool _IsAdvancedConfigMode = true;
        CalibrationPointDivisionMethod _PointDivisionMethod = CalibrationPointDivisionMethod.OneWay;
        bool _EnabledExcludeDownTripLowerPoint = false;
        bool _EnabledExcludeDownTripUpperPoint = false;
        /// <summary>
        /// Starts empty, so most methods can iterate it directly; several still check for null in
        /// case a caller assigns null.
        /// </summary>
        List<TemperatureCalibrationItem> _TestItems = new List<TemperatureCalibrationItem>();

        /// <summary>
        /// Cycles is inherited from CalibrationProfileBase; a new profile starts with 4.
        /// </summary>
        public TemperatureCalibrationProfile()
        {
            Cycles = 4;
        }

        public bool IsAdvancedConfigMode
        {
            get { return _IsAdvancedConfigMode; }
            set { SetPropertyValue<bool>(ref _IsAdvancedConfigMode, value, () => IsAdvancedConfigMode); }
        }

        /// <summary>
        /// 保存在書面檔的測試方案ID
        /// </summary>
        public string TestSolutionID
        {
            get { return _TestSolutionID; }
            set { SetPropertyValue(ref _TestSolutionID, value, () => TestSolutionID); }
        }

        /// <summary>
        /// 校正時所運用的測試方案
        /// </summary>
        public NewTestSolution TestSolution
        {
            get { return _TestSolution; }
            set { SetPropertyValue(ref _TestSolution, value, () => TestSolution); }
        }

        /// <summary>
        /// 使用服務功能中暫存的測試方案
        /// </summary>
        public SubscribedTestSolutionDataView SubscribedTestSolution
        {
            get { return _SubscribedTestSolution; }
            set { SetPropertyValue(ref _SubscribedTestSolution, value, "SubscribedTestSolution"); }
        }

        /// <summary>
        /// 設點方式(採在首側,正反行程或是反正行程分別給予設點)
        /// </summary>
        public CalibrationPointDivisionMethod PointDivisionMethod
        {
            get { return _PointDivisionMethod; }
            // Marks the calibration parameters as changed only when SetPropertyValue returns true;
            // the two exclusion setters below follow the same pattern.
            set { if (SetPropertyValue(ref _PointDivisionMethod, value, "PointDivisionMethod")) { CalSettingParmeterChanged = true; } }
        }

        /// <summary>
        /// 下行程忽略最低溫點
        /// </summary>
        public bool EnabledExcludeDownTripLowerPoint
        {
            get { return _EnabledExcludeDownTripLowerPoint; }
            set { if (SetPropertyValue(ref _EnabledExcludeDownTripLowerPoint, value, () => EnabledExcludeDownTripLowerPoint)) { CalSettingParmeterChanged = true; } }
        }

        /// <summary>
        /// 下行程忽略最高溫點
        /// </summary>
        public bool EnabledExcludeDownTripUpperPoint
        {
            get { return _EnabledExcludeDownTripUpperPoint; }
            set { if (SetPropertyValue(ref _EnabledExcludeDownTripUpperPoint, value, () => EnabledExcludeDownTripUpperPoint)) { CalSettingParmeterChanged = true; } }
        }

        /// <summary>
        /// 校正項目參數(設點、循環、群組、...etc)是否有變動(用於重新計算校正的工時)。
        /// </summary>
        public bool CalSettingParmeterChanged
        {
            get { return _CalSettingParmeterChanged; }
            set { SetPropertyValue(ref _CalSettingParmeterChanged, value, () => CalSettingParmeterChanged); }
        }

        /// <summary>
        /// 各校正測試項目
        /// </summary>
        public List<TemperatureCalibrationItem> TestItems
        {
            get { return _TestItems; }
            set { SetPropertyValue(ref _TestItems, value, () => TestItems); }
        }

        /// <summary>
        /// UI繫結用的Items，由於TeletransmissionSignal的類別不需要UI控制項
        /// </summary>
        public List<TemperatureCalibrationItem> BindingTestItems
        {
            // Builds a new list on every read, so adding or removing entries in the result does
            // not touch TestItems, although the item objects are shared. Disabled items are still
            // included; only TeletransmissionSignal items are left out.
            get { return new List<TemperatureCalibrationItem>(TestItems.Where(t => t.Type != TemperatureCalibrationItemType.TeletransmissionSignal)); }
        }

        /// <summary>
        /// 取得指定類型的測試項目配置
        /// </summary>
        /// <param name="type">測試項目類型</param>
        /// <returns>測試項目配置</returns>
        public TemperatureCalibrationItem GetTestItem(TemperatureCalibrationItemType type)
        {
            // Returns the first item of that type whether or not it is enabled, or null if there
            // is none.
            return TestItems.FirstOrDefault(t => t.Type == type);
        }

        /// <summary>
        /// 取得指定點的測試項目配置
        /// </summary>
        /// <param name="point">設點</param>
        /// <returns>測試項目配置</returns>
        public TemperatureCalibrationItem GetTestItem(GeneralTemperatureTaskCalPointInfo point)
        {
            // Searches only enabled items, so a point that belongs to a disabled item yields null.
            // Each stored point's InnerID must be non-null, because Equals is called on it.
            foreach (var item in TestItems)
            {
                if (item.IsEnable)
                {
                    foreach (var pointInfo in item.Points)
                    {
                        if (pointInfo.InnerID.Equals(point.InnerID))
                            return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 設定指定類型的測試項目配置
        /// </summary>
        /// <param name="item">測試項目配置</param>
        public void SetTestItem(TemperatureCalibrationItem item)
        {
            // Replaces by Type: the first existing item of the same type is removed and the new
            // one is appended, so a replaced type moves to the end. For example, with [Indicator,
            // Switch], setting a new Indicator gives [Switch, Indicator], which changes what
            // GetLastSetPoint returns. Only the first match is removed.
            TemperatureCalibrationItem localItem = TestItems.FirstOrDefault(t => t.Type == item.Type);
            if (localItem != null)
            {
                TestItems.Remove(localItem);
            }
            TestItems.Add(item);
        }

        /// <summary>
        /// 取得新增最新的一個設點(搜尋的SubCalPointInfo，其所屬的CalPointInfo不可以被取消)
        /// </summary>
        public GeneralTemperatureTaskCalPointInfo GetLastSetPoint()
        {
            if (TestItems == null)
                return null;
            // Picks the last enabled item that is not TeletransmissionSignal, in list order, and
            // returns that item's last point. If that item has no points, the result is null even
            // when earlier items have points. For example, [Indicator with 3 points, Switch with 0
            // points, both enabled] returns null.
            TemperatureCalibrationItem item = TestItems.LastOrDefault(t => t.IsEnable && t.Type != TemperatureCalibrationItemType.TeletransmissionSignal);
            if (item != null)
                return item.Points.LastOrDefault();

            return null;
        }

        /// <summary>
        /// 取得指定ID的測試點配置
        /// </summary>
        public GeneralTemperatureTaskCalPointInfo GetSetPoint(string innerID)
        {
            // Same search as GetTestItem by point, but it returns the point itself. A null innerID
            // matches nothing, so the method returns null.
            foreach (var item in TestItems)
            {
                if (item.IsEnable)
                {
                    foreach (var point in item.Points)
                    {
                        if (point.InnerID.Equals(innerID))
                            return point;
                    }
                }
            }
            return null;
        }

        public void UpdateAllTestItemUnit(string unit)
        {
            // Disabled items keep their old unit, so an item enabled later can hold points in a
            // different unit.
            foreach (var item in TestItems)
            {
                if (item.IsEnable)
                {
                    foreach (var point in item.Points)
                    {
                        point.Unit = unit;
                    }
                }
            }
        }

        /// <summary>
        /// 參考溫度計列表(匯總於各項目設點的溫度計)
        /// </summary>
        public List<LabDevice> ReferenceSensors
        {
            get
            {
                return _ReferenceSensors;
            }
            set
            {
                SetPropertyValue<List<LabDevice>>(ref _ReferenceSensors, value, () => ReferenceSensors);
            }
        }

        /// <summary>
        /// 重置參考溫度計列表(匯總於各項目設點的溫度計)
        /// database retrieval後需進行委派
        /// </summary>
        public virtual void UpdateReferenceToTaskProfile()
        {
            // The list is replaced before the scan, so it ends up empty rather than null when
            // TestItems is null or no point has a reference.
            ReferenceSensors = new List<LabDevice>();

            if (TestItems != null)
            {
                foreach (var item in TestItems)
                {
                    if (item.IsEnable)
                    {
                        // All serves only as a loop here; the lambda always returns true, so every
                        // point is visited.
                        item.Points.All((cpInfo) =>
                        {
                            if (cpInfo.Reference != null)
                            {
                                // Devices are de-duplicated by DeviceID, and the first one found
                                // is kept. Reference, Reference2 and EReference all feed the same
                                // list, so a device used in two roles appears once.
                                LabDevice refLB = ReferenceSensors.FirstOrDefault(t => t.DeviceID == cpInfo.Reference.DeviceID);
                                if (refLB == null)
                                    ReferenceSensors.Add(cpInfo.Reference);
                            }

                            if (cpInfo.Reference2 != null)
                            {
                                LabDevice refLB = ReferenceSensors.FirstOrDefault(t => t.DeviceID == cpInfo.Reference2.DeviceID);
                                if (refLB == null)
                                    ReferenceSensors.Add(cpInfo.Reference2);
                            }

                            if (cpInfo.EReference != null)
                            {
                                LabDevice refLB = ReferenceSensors.FirstOrDefault(t => t.DeviceID == cpInfo.EReference.DeviceID);
                                if (refLB == null)
                                    ReferenceSensors.Add(cpInfo.EReference);
                            }
                            return true;
                        });

                    }
                }
            }
        }

        /// <summary>
        /// 更新參考溫度計以選擇[設點]的參考溫度計
        /// loop update the target reference sensor ID is original ID.
        /// </summary>
        public virtual void UpdateReferenceToTaskSetPoint()
        {
            // Points are resolved against the current ReferenceSensors, so that list must be
            // filled first.
            if (TestItems != null)
            {
                foreach (var item in TestItems)
                {
                    if (item.IsEnable)
                    {
                        item.Points.All((cpInfo) =>
                        {
                            // Nothing changes on a point when ReferenceSensors is null. Otherwise
                            // each non-empty ReferenceID or ReferenceID2 is looked up by DeviceID,
                            // and an ID missing from the list sets that reference to null. An
                            // empty ID leaves the current reference untouched, and EReference is
                            // not resolved here.
                            if (ReferenceSensors != null)
                            {
                                if (!string.IsNullOrEmpty(cpInfo.ReferenceID))
                                    cpInfo.Reference = ReferenceSensors.FirstOrDefault(t => t.DeviceID == cpInfo.ReferenceID);

                                if (!string.IsNullOrEmpty(cpInfo.ReferenceID2))
                                    cpInfo.Reference2 = ReferenceSensors.FirstOrDefault(t => t.DeviceID == cpInfo.ReferenceID2);
                            }
                            return true;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 計測標準集合列表(匯總於各項目設點的量測標準)
        /// </summary>
        public List<MeasurementStandardInfo> MeasurementStandardList
        {
            get
            {
                return _MeasurementStandardList;
            }
            set
            {
                SetPropertyValue<List<MeasurementStandardInfo>>(ref _MeasurementStandardList, value, () => MeasurementStandardList);
            }
        }

        /// <summary>
        /// 重置計測標準集合列表(匯總於各項目設點的量測標準)
        /// database retrieval後需進行委派
        /// </summary>
        public virtual void UpdateMeasurementStandardToTaskProfile()
        {
            // As with reference sensors, the list is replaced first, and standards are
            // de-duplicated by ID with the first occurrence kept.
            MeasurementStandardList = new List<MeasurementStandardInfo>();

            if (TestItems != null)
            {
                foreach (var item in TestItems)
                {
                    if (item.IsEnable)
                    {
                        item.Points.All((cpInfo) =>
                        {
                            if (cpInfo.MeasurementStandardList != null)
                            {
                                foreach (MeasurementStandardInfo msi in cpInfo.MeasurementStandardList)
                                {
                                    if (!MeasurementStandardList.Any(t => t.ID == msi.ID))
                                    {
                                        MeasurementStandardList.Add(msi);
                                    }
                                }
                            }

                            return true;
                        });

                    }
                }
            }
        }

        /// <summary>
        /// 更新計測標準以選擇[設點]的量測標準
        /// </summary>
        public virtual void UpdateMeasurementStandardToTaskSetPoint()
        {
            if (TestItems != null)
            {
                foreach (var item in TestItems)
                {
                    if (item.IsEnable)
                    {
                        item.Points.All((cpInfo) =>
                        {
                            // Points are skipped when the profile list is null or empty, or when
                            // the point has no IDs. Otherwise each ID is looked up in
                            // MeasurementStandardList. Unknown IDs are dropped, and matches are
                            // appended in the order of MeasurementStandardIDList.
                            if (MeasurementStandardList != null && MeasurementStandardList.Count > 0)
                            {
                                if (cpInfo.MeasurementStandardIDList != null && cpInfo.MeasurementStandardIDList.Count > 0)
                                {
                                    // The point's list is created only when missing, so matches
                                    // are added after any entries it already holds.
                                    if (cpInfo.MeasurementStandardList == null)
                                    {
                                        cpInfo.MeasurementStandardList = new List<MeasurementStandardInfo>();
                                    }

                                    foreach (string msiID in cpInfo.MeasurementStandardIDList)
                                    {
                                        MeasurementStandardInfo msi = MeasurementStandardList.FirstOrDefault(t => t.ID == msiID);
                                        if (msi != null)
                                        {
                                            cpInfo.MeasurementStandardList.Add(msi);
                                        }
                                    }
                                }
                            }
                            return true;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// 其他溫度控制的列表
        /// </summary>
        public List<LabDevice> OtherDeviceList
        {
            get
            {
                return _OtherDeviceList;
            }
            set
            {
                SetPropertyValue<List<LabDevice>>(ref _OtherDeviceList, value, () => OtherDeviceList);
            }
        }

        /// <summary>
        /// 重置控制溫度設備列表(匯總於各項目設點的控制溫度設備)
        /// database retrieval後需進行委派
        /// </summary>
        public virtual void UpdateOtherDeviceToTaskProfile()
        {
            // TemperatureController and TemperatureField devices go into one list, de-duplicated
            // by DeviceID with the first occurrence kept. The list is replaced first, so it is
            // empty rather than null when nothing is found.
            OtherDeviceList = new List<LabDevice>();

            if (TestItems != null)
            {
                foreach (var item in TestItems)
                {
                    if (item.IsEnable)
                    {
                        item.Points.All((cpInfo) =>
                        {
                            if (cpInfo.TemperatureController != null)
                            {
                                LabDevice refLB = OtherDeviceList.FirstOrDefault(t => t.DeviceID == cpInfo.TemperatureController.DeviceID);
                                if (refLB == null)
                                    OtherDeviceList.Add(cpInfo.TemperatureController);
                            }

                            if (cpInfo.TemperatureField != null)
                            {
                                LabDevice refLB = OtherDeviceList.FirstOrDefault(t => t.DeviceID == cpInfo.TemperatureField.DeviceID);
                                if (refLB == null)
                                    OtherDeviceList.Add(cpInfo.TemperatureField);
                            }
                            return true;
                        });

                    }
                }
            }
        }
    }
}
