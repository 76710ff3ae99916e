/*
 * Defines a temperature-scan test point: an inherited temperature set point and unit, a humidity
 * set point, flags for which data to collect, whether humidity is displayed, the probe test
 * solution IDs and a task status. BindingString exposes ToString as display text. The humidity
 * setter refreshes BindingString and the humidity input text. UpdateSetPoint commits typed texts
 * back to the numbers only when both parse. NewCopy builds a separate point carrying the settings
 * and input texts, but not the status or the subscribed solution object.
 */
using System;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField
{
    /// <summary>
    /// 温度扫描测试点
    /// </summary>
    [Serializable()]
    public class TempFieldCalibrationPointInfo : Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo
    {
        /// <summary>
        /// Computed on each read. In this class only the HumiditySetPoint setter raises a change
        /// notice for it.
        /// </summary>
        public string BindingString
        {
            get
            {
                return ToString();
            }
        }

        private double _HumiditySetPoint;
        /// <summary>
        /// 湿度设置点
        /// </summary>
        public double HumiditySetPoint
        {
            get
            {
                return this._HumiditySetPoint;
            }
            set
            {
                this.SetPropertyValue<double>(ref this._HumiditySetPoint, value, "HumiditySetPoint");
                // Unlike NaN handling elsewhere, NaN is not blanked here; it is written in the
                // current culture's NaN form.
                this.BindingHumiditySetPoint = value.ToString();
                // The display text includes the humidity value, so bindings are told to re-read
                // it.
                RaisePropertyChanged("BindingString");
            }
        }
        
        /// <summary>
        /// Read-only and always "%RH"; ToString writes the same literal rather than reading this
        /// field.
        /// </summary>
        private string _HumidityUnit = "%RH";
        /// <summary>
        /// 湿度单位
        /// </summary>
        public string HumidityUnit
        {
            get{
                return _HumidityUnit;
            }
        }

        private string _BindingHumiditySetPoint;
        /// <summary>
        /// 绑定文本，用于输入
        /// </summary>
        public string BindingHumiditySetPoint
        {
            get
            {
                return this._BindingHumiditySetPoint;
            }
            set
            {
                this.SetPropertyValue<string>(ref this._BindingHumiditySetPoint, value, "BindingHumiditySetPoint");
            }
        }

        /// <summary>
        /// By default temperature data is collected, humidity data is not, and humidity is
        /// displayed.
        /// </summary>
        private bool _IsCollectTemperatureData=true;
        /// <summary>
        /// 测试温度
        /// </summary>
        public bool IsCollectTemperatureData
        {
            get
            {
                return this._IsCollectTemperatureData;
            }
            set
            {
                this.SetPropertyValue<bool>(ref this._IsCollectTemperatureData, value, "IsCollectTemperatureData");
            }
        }

        private bool _IsCollectHumidityData;
        /// <summary>
        /// 测试湿度
        /// </summary>
        public bool IsCollectHumidityData
        {
            get
            {
                return this._IsCollectHumidityData;
            }
            set
            {
                this.SetPropertyValue<bool>(ref this._IsCollectHumidityData, value, "IsCollectHumidityData");
            }
        }

        private bool _IsShowHumidity=true;
        /// <summary>
        /// 是否需要显示湿度
        /// </summary>
        public bool IsShowHumidity
        {
            get
            {
                return this._IsShowHumidity;
            }
            set
            {
                this.SetPropertyValue<bool>(ref this._IsShowHumidity, value, "IsShowHumidity");
            }
        }

        private string _TestSolutionID;
        /// <summary>
        /// 探头测试方案编号
        /// </summary>
        public string TestSolutionID
        {
            get
            {
                return this._TestSolutionID;
            }
            set
            {
                this.SetPropertyValue<string>(ref this._TestSolutionID, value, "TestSolutionID");
            }
        }

        
        /// <summary>
        /// New points start Pending; NewCopy does not copy this value, so copies also start
        /// Pending.
        /// </summary>
        private TemperatureCalTaskStatus _Status=TemperatureCalTaskStatus.Pending;
        /// <summary>
        /// 调校任务状态
        /// </summary>
        public TemperatureCalTaskStatus Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                this.SetPropertyValue<TemperatureCalTaskStatus>(ref this._Status, value, "Status");
            }
        }

        /// <summary>
        /// Not serialized and not copied by NewCopy; only TestSolutionID is carried across.
        /// </summary>
        [NonSerialized]
        private SubscribedTestSolutionDataView _SubscribedTestSolution;
        /// <summary>
        /// 所选的探头测试方案信息
        /// </summary>
        public SubscribedTestSolutionDataView SubscribedTestSolution
        {
            get
            {
                return this._SubscribedTestSolution;
            }
            set
            {
                this.SetPropertyValue<SubscribedTestSolutionDataView>(ref this._SubscribedTestSolution, value, "SubscribedTestSolution");
            }
        }


        /// <summary>
        /// Starts empty; NewCopy gives the copy its own collection.
        /// </summary>
        private ObservableCollection<string> _ProbeSolutionIDList = new ObservableCollection<string>();
        /// <summary>
        /// 探头方案ID
        /// </summary>
        public ObservableCollection<string> ProbeSolutionIDList
        {
            get
            {
                return _ProbeSolutionIDList;
            }
            set
            {
                SetPropertyValue(ref _ProbeSolutionIDList, value, () => ProbeSolutionIDList);
            }
        }


        /// <summary>
        /// IsShowHumidity keeps its default of true with this overload.
        /// </summary>
        public TempFieldCalibrationPointInfo(Temperature t,double humiditySetPoint)
        {
            this.SetPoint = t.Value;
            this.Unit = t.Unit.Display;
            HumiditySetPoint = humiditySetPoint;
        }
        public TempFieldCalibrationPointInfo(Temperature t, double humiditySetPoint,bool isShowHumidity)
        {
            this.SetPoint = t.Value;
            this.Unit = t.Unit.Display;
            HumiditySetPoint = humiditySetPoint;
            IsShowHumidity = isShowHumidity;
        }
        /// <summary>
        /// Same rule as the other calibration point: both texts must parse or nothing changes. The
        /// &amp;&amp; skips the humidity parse when the temperature text is invalid, which is why
        /// humiditySp is initialised.
        /// </summary>
        public bool UpdateSetPoint()
        {
            double sp;
            double humiditySp=double.NaN;

            var flag = double.TryParse(BindingSetPoint, out sp) && double.TryParse(BindingHumiditySetPoint, out humiditySp);

            if (flag)
            {
                SetPoint = sp;
                HumiditySetPoint = humiditySp;
            }

            return flag; ;
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <returns></returns>
        public virtual TempFieldCalibrationPointInfo NewCopy()
        {
            // The temperature is rebuilt by parsing the stored Unit text, so Unit must hold text
            // that Unit.Parse accepts.
            TempFieldCalibrationPointInfo ret = new TempFieldCalibrationPointInfo(new Temperature( this.SetPoint,Selbera.Domain.Unit.Parse(this.Unit)),this.HumiditySetPoint,this.IsShowHumidity);
            ret.IsCollectHumidityData = this.IsCollectHumidityData;
            ret.IsCollectTemperatureData = this.IsCollectTemperatureData;
            // Copied after construction, so text the user has typed but not committed overrides
            // the text the constructor produced from the numbers.
            ret.BindingSetPoint = this.BindingSetPoint;
            ret.BindingHumiditySetPoint = this.BindingHumiditySetPoint;
            ret.TestSolutionID = this.TestSolutionID;
            // A null list becomes an empty one. Otherwise the strings are copied into a new
            // collection, so adding to the copy's list leaves the original unchanged.
            if (ProbeSolutionIDList == null)
                ret.ProbeSolutionIDList = new ObservableCollection<string>();
            else
                ret.ProbeSolutionIDList=new ObservableCollection<string>(ProbeSolutionIDList);
            return ret;
        }
        public override string ToString()
        {
            // With SetPoint 25, Unit "°C" and HumiditySetPoint 60 this gives "25°C,60%RH"; with
            // IsShowHumidity false it gives "25°C".
            if (IsShowHumidity)
            {
                return String.Format("{0}{1},{2}%RH", SetPoint,Unit, HumiditySetPoint);
            }
            else
            {
                return String.Format("{0}{1}", SetPoint, Unit);
            }
        }
        
    }
}
