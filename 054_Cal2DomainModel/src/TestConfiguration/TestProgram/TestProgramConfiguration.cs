/*
 * Carries the settings for one test program run as a bindable object: UUT configuration and type,
 * the chosen test solution and references, calibration records and profiles, plus station, work
 * medium and vent options. Only properties backed by a field raise change notification through
 * SetPropertyValue. The auto-properties change silently, so bound views are not told when they are
 * reassigned. The constructor creates only UUTObjects, and every other collection starts null
 * until a caller assigns it. UUTClassification is derived on every read from UUTType and falls
 * back to the pressure-instrument classification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;

using Cal2.Core;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;
using Cal2.Windows.Mvvm;


namespace Cal2.DomainModel.TestConfiguration.TestProgram
{
    public class TestProgramConfiguration : ViewModel
    {
        public TestProgramConfiguration()
        {
            // UUTObjects is the one collection ready right after construction. Callers that add to
            // UsingReferences, CalibrationRecords or the station collections must assign those
            // first.
            this.UUTObjects = new ObservableCollection<UUTBaseInfo>();
        }

        /// <summary>
        /// UUT配置信息
        /// </summary>
        public UUTConfiguration Configuration
        {
            // Configuration, TestSolution and Profile are plain auto-properties holding references
            // supplied by the caller; they start null and change without notification.
            get;
            set;
        }

        /// <summary>
        /// 迁移前测试软件对应的测试方案ID
        /// </summary>
        public string SubscribedTestSolutionID
        {
            get;
            set;
        }

        /// <summary>
        /// 测试软件测试方案
        /// </summary>
        public NewTestSolution TestSolution
        {
            get;
            set;
        }

        /// <summary>
        /// 测试方案中的参考器
        /// </summary>
        public ObservableCollection<ConfigurableDevice> UsingReferences
        {
            get;
            set;
        }

        public ObservableCollection<UsingPressureReferenceGroup> UsingReferenceGroups
        {
            get;
            set;
        }

        /// <summary>
        /// 测量模型
        /// </summary>
        public List<string> UsingMeasurementStandards
        {
            // A List rather than an ObservableCollection, so bound views are not told when
            // standard names are added or removed.
            get;
            set;
        }

        /// <summary>
        /// Unlike MeasurementReferenceDeviceID below, changes to this flag are announced to
        /// bindings.
        /// </summary>
        private bool _IsUsingSpecifiedReference;

        /// <summary>
        /// 是否指定参考器
        /// </summary>
        public bool IsUsingSpecifiedReference
        {
            get
            {
                return _IsUsingSpecifiedReference;
            }
            set
            {
                SetPropertyValue(ref _IsUsingSpecifiedReference, value, () => IsUsingSpecifiedReference);
            }
        }

        /// <summary>
        /// 测量参考器ID
        /// </summary>
        public string MeasurementReferenceDeviceID
        {
            get;
            set;
        }

        /// <summary>
        /// 是否添加内部模块信息
        /// </summary>
        public bool IsAddInnerModuleInfo
        {
            get;
            set;
        }

        public UUTClassification UUTClassification
        {
            // Read-only and computed on each access. Because UUTType is an auto-property,
            // replacing it raises no change notification for this value.
            get
            {
                // A configured type decides by its ClassID. Without one, the result is the
                // classification for PRESSURE_INSTRUMENTS, so pressure instruments are the
                // default.
                if (UUTType != null)
                {
                    return UUTTypeHelper.GetUUTClassification(UUTType.ClassID);
                }
                else
                {
                    return
                        UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                }
            }
        }

        /// <summary>
        /// UUT类型
        /// </summary>
        public UUTType UUTType
        {
            get;
            set;
        }

        /// <summary>
        /// UUT校准记录
        /// </summary>
        public ObservableCollection<CalibrationRecord> CalibrationRecords
        {
            get;
            set;
        }

        public ObservableCollection<UUTBaseInfo> UUTObjects
        {
            get;
            set;
        }

        public CalibrationProfileBase Profile
        {
            get;
            set;
        }

        /// <summary>
        /// Explicit values 1 to 6 fix each entry's number, and there is no member with value 0.
        /// </summary>
        public enum TestProgramCallEntry
        {
            UUTType = 1,
            DataCenter = 2,
            UUT = 3,
            MyUUTTestQueue = 4,
            UUTSchedule = 5,
            MyShortcut = 6
        }

        /// <summary>
        /// Defaults to 0, which is none of the TestProgramCallEntry members, until a caller assigns
        /// it; nothing in this class reads it.
        /// </summary>
        public TestProgramCallEntry CallEntry
        {
            get;
            set;
        }

        private string _WorkMedium;

        /// <summary>
        /// 工作介质
        /// </summary>
        public string WorkMedium
        {
            get
            {
                return this._WorkMedium;
            }
            set
            {
                this.SetPropertyValue(ref this._WorkMedium, value, () => this.WorkMedium);
            }
        }

        private bool _SettingWorkMediumBeforeCal;

        /// <summary>
        /// 校准前是否设置工作介质
        /// </summary>
        public bool SettingWorkMediumBeforeCal
        {
            get
            {
                return this._SettingWorkMediumBeforeCal;
            }
            set
            {
                this.SetPropertyValue(ref this._SettingWorkMediumBeforeCal, value, () => this.SettingWorkMediumBeforeCal);
            }
        }

        /// <summary>
        /// Starts true, so a new configuration uses the traditional model unless a caller turns it
        /// off.
        /// </summary>
        private bool _UsingTraditionalModel = true;

        public bool UsingTraditionalModel
        {
            get
            {
                return this._UsingTraditionalModel;
            }
            set
            {
                this.SetPropertyValue(ref this._UsingTraditionalModel, value, () => this.UsingTraditionalModel);
            }
        }

        /// <summary>
        /// Starts at 3. Nothing here ties it to the number of items in PressureStationInfomation,
        /// so callers must keep the two consistent.
        /// </summary>
        private int _StationNumber = 3;

        public int StationNumber
        {
            get
            {
                return this._StationNumber;
            }
            set
            {
                this.SetPropertyValue(ref this._StationNumber, value, () => this.StationNumber);
            }
        }

        /// <summary>
        /// Starts null. Replacing the collection is announced through SetPropertyValue, while
        /// adding or removing items is reported by the ObservableCollection itself.
        /// </summary>
        private ObservableCollection<PressureStationInfo> _PressureStationInfomation;

        public ObservableCollection<PressureStationInfo> PressureStationInfomation
        {
            get
            {
                return this._PressureStationInfomation;
            }
            set
            {
                this.SetPropertyValue(ref this._PressureStationInfomation, value, () => this.PressureStationInfomation);
            }
        }

        /// <summary>
        /// Stations are laid out horizontally until another LayoutMethod is chosen.
        /// </summary>
        private LayoutMethod _StationLayoutMethod = LayoutMethod.Horizontal;

        public LayoutMethod StationLayoutMethod
        {
            get
            {
                return this._StationLayoutMethod;
            }
            set
            {
                this.SetPropertyValue(ref this._StationLayoutMethod, value, () => this.StationLayoutMethod);
            }
        }

        private ObservableCollection<StationChannelConfigForMultiChannelSwitch> _StationChannelConfigsForMultiChannelSwitch;

        /// <summary>
        /// The only NotMapped property in this class, so it alone is left out of persistence
        /// mapping.
        /// </summary>
        [NotMapped]
        public ObservableCollection<StationChannelConfigForMultiChannelSwitch> StationChannelConfigsForMultiChannelSwitch
        {
            get
            {
                return this._StationChannelConfigsForMultiChannelSwitch;
            }
            set
            {
                this.SetPropertyValue(ref this._StationChannelConfigsForMultiChannelSwitch, value, () => this.StationChannelConfigsForMultiChannelSwitch);
            }
        }

        /// <summary>
        /// Starts at -1 rather than the int default of 0.
        /// </summary>
        private int _SolenoidValvePortId = -1;

        public int SolenoidValvePortId
        {
            get
            {
                return this._SolenoidValvePortId;
            }
            set
            {
                this.SetPropertyValue(ref this._SolenoidValvePortId, value, () => this.SolenoidValvePortId);
            }
        }

        /// <summary>
        /// This profile and the three below it start null; each is a separate object assigned by
        /// the caller and announced when replaced.
        /// </summary>
        private BlowdownProfile _BlowdownProfile;

        public BlowdownProfile BlowdownProfile
        {
            get
            {
                return this._BlowdownProfile;
            }
            set
            {
                this.SetPropertyValue(ref this._BlowdownProfile, value, () => this.BlowdownProfile);
            }
        }

        private MultimeterDataCollectProfile _MultimeterDataCollectProfile;

        public MultimeterDataCollectProfile MultimeterDataCollectProfile
        {
            get
            {
                return this._MultimeterDataCollectProfile;
            }
            set
            {
                this.SetPropertyValue(ref this._MultimeterDataCollectProfile, value, () => this.MultimeterDataCollectProfile);
            }
        }

        private PressureControlRateProfile _PressureControlRateProfile;

        public PressureControlRateProfile PressureControlRateProfile
        {
            get
            {
                return this._PressureControlRateProfile;
            }
            set
            {
                this.SetPropertyValue(ref this._PressureControlRateProfile, value, () => this.PressureControlRateProfile);
            }
        }

        private IntegratedTapperProfile _IntegratedTapperProfile;

        public IntegratedTapperProfile IntegratedTapperProfile
        {
            get
            {
                return this._IntegratedTapperProfile;
            }
            set
            {
                this.SetPropertyValue(ref this._IntegratedTapperProfile, value, () => this.IntegratedTapperProfile);
            }
        }

        private bool _SilentModeEnabled;

        public bool SilentModeEnabled
        {
            get
            {
                return this._SilentModeEnabled;
            }
            set
            {
                this.SetPropertyValue(ref this._SilentModeEnabled, value, () => this.SilentModeEnabled);
            }
        }

        /// <summary>
        /// Starts at VentControlDevice.Sth, so venting uses that device until another is chosen.
        /// </summary>
        private VentControlDevice _VentControlDevice = VentControlDevice.Sth;

        /// <summary>
        /// 放空控制设备
        /// </summary>
        public VentControlDevice VentControlDevice
        {
            get
            {
                return this._VentControlDevice;
            }
            set
            {
                this.SetPropertyValue(ref this._VentControlDevice, value, () => this.VentControlDevice);
            }
        }
    }
}
