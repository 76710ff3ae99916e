/*
 * Represents one reference-device test panel. It ties a reference LabDevice to its test program
 * view model, that program's calibration task, and a list of readings sized from the task's
 * profile. The constructor copies the reference digit counts from the program's solution view
 * model before building the list, so the readings round with them. The data acquisition channel
 * changes only through SetChannelInfo and ClearChannlInfo, and each change refreshes the text
 * bound for display. IsNeedConfigChannel is set once at construction from reference.IsTSensor().
 */
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Domain;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain
{
    /// <summary>
    /// 测试面板数据实体
    /// </summary>
    public class ThermohygrometerREFTestPanel : Windows.Mvvm.ViewModel
    {
        /// <summary>
        /// Stays false when the reference is null.
        /// </summary>
        private bool _IsNeedConfigChannel = false;
        #region 字段属性

        private LabDevice _Reference;

        /// <summary>
        /// 参考器
        /// </summary>
        public LabDevice Reference
        {
            get { return _Reference; }
            set { SetPropertyValue(ref _Reference, value, "Reference"); }
        }

        private ThermohygrometerTestProgramViewModelBase _TestProgramVM;

        /// <summary>
        /// 程序数据实体
        /// </summary>
        public ThermohygrometerTestProgramViewModelBase TestProgramVM
        {
            get { return _TestProgramVM; }
            set { SetPropertyValue(ref _TestProgramVM, value, () => TestProgramVM); }
        }

        /// <summary>
        /// Copied from the program at construction. InitializeCollectDataList reads its CalProfile,
        /// so it has to be set before that call.
        /// </summary>
        private ThermohygrometerCalTask _CalTask;

        /// <summary>
        /// 校准任务
        /// </summary>
        public ThermohygrometerCalTask CalTask
        {
            get { return _CalTask; }
            set { SetPropertyValue(ref _CalTask, value, "CalTask"); }
        }
        private CalibrationRecord _CalRecord;

        public CalibrationRecord CalRecord
        {
            get { return _CalRecord; }
            set { SetPropertyValue(ref _CalRecord, value, "CalRecord"); }
        }
        /// <summary>
        /// InitializeCollectDataList replaces this whole list, raising one change for the property
        /// rather than one per item.
        /// </summary>
        private TestCollectionDataMuster _CollectDataList;

        /// <summary>
        /// 当前测试面板编号的所有测试数据
        /// </summary>
        public TestCollectionDataMuster CollectDataList
        {
            get { return _CollectDataList; }
            set { SetPropertyValue(ref _CollectDataList, value, "CollectDataList"); }
        }

        public bool IsNeedConfigChannel
        {
            get
            {
                return this._IsNeedConfigChannel;
            }
            set
            {
                SetPropertyValue(ref _IsNeedConfigChannel, value, "IsNeedConfigChannel");
            }
        }

        private DataAcquisitionChannelInfoBase _ChannelInfo;

        /// <summary>
        /// 参考器使用的数据采集卡通道信息
        /// 不一定所有测试面板的数据采集卡都在同一个通道，比如电桥3的数据采集卡通道为SeebeckT_25,SeebeckT_26;电桥2的数据采集卡的通道为SeebeckT1,SeebeckT24
        /// </summary>
        public DataAcquisitionChannelInfoBase ChannelInfo
        {
            get { return _ChannelInfo; }
            // Because the setter is protected, outside code changes the channel only through
            // SetChannelInfo or ClearChannlInfo.
            protected set
            {
                // The text is refreshed only when SetPropertyValue reports a change. A null
                // channel shows "/", and any other channel shows its Description.
                if (SetPropertyValue(ref _ChannelInfo,value,()=>ChannelInfo))
                {
                    this.BindingChannelText = value == null ? "/" : value.Description;
                }
            }
        }

        private string _BindingChannelText;

        public string BindingChannelText
        {
            get { return _BindingChannelText; }
            set { SetPropertyValue(ref _BindingChannelText, value, "BindingChannelText"); }
        }

        /// <summary>
        /// 界面显示相对参考参数湿度，采用的是测试方案中配置的小数位数
        /// </summary>
        private int _RefHumidityDigits;
        /// <summary>
        /// Passed to the reading list as the humidity digit count when the list is built. Changing
        /// it later does not change the items already created.
        /// </summary>
        public int RefHumidityDigits
        {
            get { return _RefHumidityDigits; }
            set { SetPropertyValue(ref _RefHumidityDigits, value, "RefHumidityDigits"); }
        }
        /// <summary>
        /// 界面显示相对参考参数温度，采用的是测试方案中配置的小数位数
        /// </summary>
        private int _RefTemperatureDigits;
        public int RefTemperatureDigits
        {
            get { return _RefTemperatureDigits; }
            set { SetPropertyValue(ref _RefTemperatureDigits, value, "RefTemperatureDigits"); }
        }
        #endregion
        public ThermohygrometerREFTestPanel(ThermohygrometerTestProgramViewModelBase testProgram, LabDevice reference)
        {
            // The calibration task and digit counts are assigned first because
            // InitializeCollectDataList reads them. A null testProgram throws on the next line.
            this.TestProgramVM = testProgram;
            this.CalTask = testProgram.CalibrationTask;
            this.Reference = reference;
            this.RefTemperatureDigits = testProgram.SolutionViewModel.RefTemperatureDigits;
            this.RefHumidityDigits = testProgram.SolutionViewModel.RefHumidityDigits;
            this.InitializeCollectDataList();
            this.IsNeedConfigChannel = reference != null && reference.IsTSensor();
        }
        /// <summary>
        /// 初始化采集数据
        /// </summary>
        public void InitializeCollectDataList()
        {
            // One reading is created per ReadingTimes; a value of 5 gives items 1 to 5. Units are
            // parsed from the profile's set-point unit strings. Calling this again discards every
            // reading already collected.
            this.CollectDataList = new TestCollectionDataMuster(CalTask.CalProfile.ReadingTimes, RefTemperatureDigits, RefHumidityDigits,
                    Selbera.Domain.Unit.Parse(CalTask.CalProfile.SetPointTemperatureUnit), Unit.Parse(CalTask.CalProfile.SetPointHumidityUnit));
        }

        /// <summary>
        /// 设置面板使用的参考器采集卡数据流通道
        /// </summary>
        /// <param name="channel">所在数据采集卡的通道</param>
        public void SetChannelInfo(DataAcquisitionChannelInfoBase channel)
        {
            // Raises the BindingChannelText update through the ChannelInfo setter when the channel
            // differs from the current one.
            this.ChannelInfo = channel;
        }

        /// <summary>
        /// 清除通道数据
        /// </summary>
        public void ClearChannlInfo()
        {
            // Setting null makes BindingChannelText show "/" if a channel was assigned before.
            this.ChannelInfo = null;
        }
    }
}
