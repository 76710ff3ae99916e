/*
 * Holds a temperature field calibration profile: the field model and its ID, the probe solution
 * list, the test solution and its subscription, raw channel configuration bytes, the centre points
 * for temperature and humidity, timing settings, chamber distances and an environment unit. Each
 * property notifies through SetPropertyValue. Assigning CollectionParameter also raises a change
 * for CollectionParameterBindingString. That property is read-only and builds localized text each
 * time it is read, from the enabled flag and the first range of the collection parameter. The test
 * solution and subscription fields are left out of binary serialization.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Selbera.Domain;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField
{
    /// <summary>
    /// Serializable: the fields marked NonSerialized below are skipped by binary serialization, and
    /// every other field is written.
    /// </summary>
    [Serializable]
    public class TempFieldCalibrationProfile : CalibrationProfileBase
    {
        /// <summary>
        /// 温度场模型ID
        /// </summary>
        private string _TempFieldModelID;
        /// <summary>
        /// 温度场模型ID
        /// </summary>
        public string TempFieldModelID
        {
            get { return _TempFieldModelID; }
            set { SetPropertyValue(ref _TempFieldModelID, value, () => TempFieldModelID); }
        }
        /// <summary>
        /// 温度场模板信息
        /// </summary>
        private FieldModel _TempFieldModel;
        /// <summary>
        /// 温度场模板信息
        /// </summary>
        public FieldModel TempFieldModel
        {
            get { return _TempFieldModel; }
            set { SetPropertyValue(ref _TempFieldModel, value, () => TempFieldModel); }
        }

        /// <summary>
        /// 探头包数量
        /// </summary>
        private ObservableCollection<TempFieldProbeSolution> _ProbeSolutionList;
        /// <summary>
        /// 探头包数量
        /// </summary>
        public ObservableCollection<TempFieldProbeSolution> ProbeSolutionList
        {
            get { return _ProbeSolutionList; }
            set { SetPropertyValue(ref _ProbeSolutionList, value, () => ProbeSolutionList); }
        }
        /// <summary>
        /// 测量方案ID
        /// </summary>
        private string _TestSolutionID;
        /// <summary>
        /// 测量方案ID
        /// </summary>
        public string TestSolutionID
        {
            get { return _TestSolutionID; }
            set { SetPropertyValue(ref _TestSolutionID, value, () => TestSolutionID); }
        }
        /// <summary>
        /// 探头配置二进制数据
        /// </summary>
        private byte[] _ChannelConfigData;
        /// <summary>
        /// 探头配置二进制数据
        /// </summary>
        public byte[] ChannelConfigData
        {
            get { return _ChannelConfigData; }
            set { SetPropertyValue(ref _ChannelConfigData, value, () => ChannelConfigData); }
        }
        /// <summary>
        /// 用来校准温度场中心点
        /// </summary>
        private string _TemperatureCenterPoint;
        /// <summary>
        /// 用来校准温度场中心点
        /// </summary>
        public string TemperatureCenterPoint
        {
            get { return _TemperatureCenterPoint; }
            set { SetPropertyValue(ref _TemperatureCenterPoint, value, () => TemperatureCenterPoint); }
        }
        /// <summary>
        /// 用来校准湿度场中心点
        /// </summary>
        private string _HumidityCenterPoint;
        /// <summary>
        /// 用来校准湿度场中心点
        /// </summary>
        public string HumidityCenterPoint
        {
            get { return _HumidityCenterPoint; }
            set { SetPropertyValue(ref _HumidityCenterPoint, value, () => HumidityCenterPoint); }
        }

        /// <summary>
        /// 测量方案
        /// </summary>
        [NonSerialized]
        private NewTestSolution _TestSolution;
        /// <summary>
        /// 测量方案
        /// </summary>
        public NewTestSolution TestSolution
        {
            // The backing field is NonSerialized, so a profile restored from binary serialization
            // has a null TestSolution even if TestSolutionID is set.
            get { return _TestSolution; }
            set { SetPropertyValue(ref _TestSolution, value, () => TestSolution); }
        }
        /// <summary>
        /// 测试方案的软件使用权
        /// </summary>
        [NonSerialized]
        private SubscribedTestSolutionDataView _SubscribedTestSolution;
        /// <summary>
        /// 测试方案的软件使用权
        /// </summary>
        public SubscribedTestSolutionDataView SubscribedTestSolution
        {
            // Also NonSerialized, so it is null after binary deserialization. Unlike most setters
            // here, it names the property with a string rather than an expression.
            get { return _SubscribedTestSolution; }
            set { SetPropertyValue(ref _SubscribedTestSolution, value, "SubscribedTestSolution"); }
        }
        /// <summary>
        /// 自动测量时的间隔,单位分钟
        /// </summary>
        private int _Interval = 30;
        /// <summary>
        /// 自动测量时的间隔,单位分钟
        /// </summary>
        public int Interval
        {
            // Defaults to 30 minutes. There is no lower bound, so 0 or negative values are stored
            // as given.
            get { return _Interval; }
            set { SetPropertyValue(ref _Interval, value, () => Interval); }
        }
        /// <summary>
        /// 重复测量的次数
        /// </summary>
        private int _Groups = 1;
        /// <summary>
        /// 重复测量的次数
        /// </summary>
        public int Groups
        {
            // Defaults to 1, and like Interval it accepts any int without a check.
            get { return _Groups; }
            set { SetPropertyValue(ref _Groups, value, () => Groups); }
        }
        /// <summary>
        /// 测量执行时间
        /// </summary>
        private DateTime _ExecuteTime;
        /// <summary>
        /// 测量执行时间
        /// </summary>
        public DateTime ExecuteTime
        {
            // Not initialized, so a new profile holds DateTime.MinValue until a time is assigned.
            get { return _ExecuteTime; }
            set { SetPropertyValue(ref _ExecuteTime, value, () => ExecuteTime); }
        }
        /// <summary>
        /// 设置到达设定点后,开始计时
        /// </summary>
        private bool _IsEnabledTimingStart;
        /// <summary>
        /// 设置到达设定点后,开始计时
        /// </summary>
        public bool IsEnabledTimingStart
        {
            get { return _IsEnabledTimingStart; }
            set { SetPropertyValue(ref _IsEnabledTimingStart, value, () => IsEnabledTimingStart); }
        }
        /// <summary>
        /// 采集参数信息
        /// </summary>
        private TempFieldCollectionParameter _CollectionParameter;
        /// <summary>
        /// 采集参数信息
        /// </summary>
        public TempFieldCollectionParameter CollectionParameter
        {
            get { return _CollectionParameter; }
            set
            {
                // The return value of SetPropertyValue gates the extra notification, so bindings
                // to the description are refreshed only when a different object is assigned.
                // Editing the flags or ranges inside the current object does not pass through here
                // and raises no description change.
                if (SetPropertyValue(ref _CollectionParameter, value, () => CollectionParameter))
                {
                    RaisePropertyChanged("CollectionParameterBindingString");
                }
            }
        }
        /// <summary>
        /// 用于设置采集参数UI绑定
        /// </summary>
        [NonSerialized]
        private string _CollectionParameterBindingString;
        /// <summary>
        /// 用于设置采集参数UI绑定
        /// </summary>
        public string CollectionParameterBindingString
        {
            // Rebuilt on every read, and the backing field only holds the last result. It is
            // NonSerialized, so there is no stored text to restore. There are three outcomes: no
            // parameter, configuration disabled, or configuration enabled.
            get
            {
                if (CollectionParameter != null)
                {
                    // Only the enabled case looks at ranges. A disabled configuration gets a fixed
                    // text whatever its ranges hold.
                    if (CollectionParameter.IsEnabledConfig)
                    {
                        // Only the first range is described, even if more exist. With holding time
                        // enabled the format receives four values (probe type name, fluctuation,
                        // unit, holding time), and without it three. If RangeCollectionParameters
                        // is null, FirstOrDefault throws instead of returning null.
                        var item = CollectionParameter.RangeCollectionParameters.FirstOrDefault();
                        // item is null when RangeCollectionParameters is empty, which is described
                        // as having no acquisition strategy.
                        if (item == null)
                            _CollectionParameterBindingString = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_NOACQUISITIONSTRATEGY");
                        else if (item.IsEnabledHoldingTime)
                            _CollectionParameterBindingString = string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_STRATEGYDESCRIPTIONWITHHOLDINGTIME"), item.ProbeNumType.Name, item.Fluctuation, item.Unit, item.HoldingTime);
                        else
                            _CollectionParameterBindingString = string.Format(Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_STRATEGYDESCRIPTIONWITHOUTHOLDINGTIME"), item.ProbeNumType.Name, item.Fluctuation, item.Unit);
                    }
                    else
                    {
                        // The disabled text uses a different resource key from the "no strategy"
                        // text shown for a null parameter or an empty range list.
                        _CollectionParameterBindingString=Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_NOENABLEACQUISITIONSTRATEGY");
                    }
                }
                else
                {
                    // A null CollectionParameter gives the same text as an enabled configuration
                    // with no ranges.
                    _CollectionParameterBindingString= Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TF_TESTCENTER_NOACQUISITIONSTRATEGY");
                }
                return _CollectionParameterBindingString;
            }
           
        }

        /// <summary>
        /// Unlike the space temperature field profile, these six distances have no clamp, so
        /// negative values are stored as given.
        /// </summary>
        private double _Front;
        /// <summary>
        /// 前
        /// </summary>
        public double Front
        {
            get { return _Front; }
            set { SetPropertyValue(ref _Front, value, () => Front); }
        }
        private double _Behind;
        /// <summary>
        /// 后
        /// </summary>
        public double Behind
        {
            get { return _Behind; }
            set { SetPropertyValue(ref _Behind, value, () => Behind); }
        }
        private double _Left;
        /// <summary>
        /// 左
        /// </summary>
        public double Left
        {
            get { return _Left; }
            set { SetPropertyValue(ref _Left, value, () => Left); }
        }
        private double _Right;
        /// <summary>
        /// 右
        /// </summary>
        public double Right
        {
            get { return _Right; }
            set { SetPropertyValue(ref _Right, value, () => Right); }
        }
        private double _Top;
        /// <summary>
        /// 上
        /// </summary>
        public double Top
        {
            get { return _Top; }
            set { SetPropertyValue(ref _Top, value, () => Top); }
        }
        private double _Bottom;
        /// <summary>
        /// 下
        /// </summary>
        public double Bottom
        {
            get { return _Bottom; }
            set { SetPropertyValue(ref _Bottom, value, () => Bottom); }
        }

        private Unit _Unit;
        /// <summary>
        /// 环境单位
        /// </summary>
        public Unit Unit
        {
            // Unit here is Selbera.Domain.Unit through the alias in the using directives, not the
            // string Unit used by the range parameters.
            get
            {
                return _Unit;
            }
            set
            {
                SetPropertyValue(ref _Unit, value, () => Unit);
            }
        }
    }
}
