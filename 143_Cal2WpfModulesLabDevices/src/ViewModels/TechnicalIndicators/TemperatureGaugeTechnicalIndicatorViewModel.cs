/*
 * Edits a temperature gauge's technical indicator, a TGaugeTechnicalIndicator whose main value is
 * a TemperatureRange. After the base constructor runs, a missing indicator is created with a
 * default range of -200 to 850 °C; an existing one has its range converted to the unit in the
 * kelvin, Celsius and Fahrenheit list whose Display text matches. ValidData rejects a missing,
 * empty or non-increasing range. Writing copies the range text to NewLabDevice.Reserve1 only when
 * the gauge interface is the master measuring-range interface, then saves the structured
 * indicator. SaveCorrection also stores the corrections on the indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base.Attributes;
using Cal2.UserPlugin;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Xml;
using Cal2.DataAccess;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Core;
using System.Windows;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators
{
    /// <summary>
    ///  温度仪表技术指标适配器
    /// </summary>
    [TechnicalIndicator("ITemperatureGauge")]
    public class TemperatureGaugeTechnicalIndicatorViewModel : TechnicalIndicatorViewModelBase
    {
        #region constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        public TemperatureGaugeTechnicalIndicatorViewModel(DeviceInterfaceAttribute attr, LabDevice newLabDevice, XmlDocument technicalIndicatorDocument)
            : base(attr, newLabDevice, technicalIndicatorDocument)
        {
            //温度单位集合
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            //如果为新建器具设置温度范围
            if (TechnicalIndicator == null)
            {
                TGaugeTechnicalIndicator newItem = new TGaugeTechnicalIndicator();
                TechnicalIndicator = newItem;
                newItem.Range = new TemperatureRange(-200d, 850d, TemperatureUnit.C);
            }
            else //如果是编辑已有器具温度范围转换成默认单位
            {
                TGaugeTechnicalIndicator item = TechnicalIndicator as TGaugeTechnicalIndicator;
                // The unit is matched by its Display text against TemperatureUnitList, which must
                // already be filled earlier in the constructor.
                Unit temperatureUnit = TemperatureUnitList.FirstOrDefault(t => t.Display == item.Range.Unit.Display);
                item.Range = item.Range.ToUnit(temperatureUnit);
            }
        }
        #endregion

        #region public method
        /// <summary>
        /// 初始化温度仪表技术指标
        /// </summary>
        public override void ReadTechnicalIndicator()
        {
            // This reads only the structured indicator; unlike the constructor, it does not create
            // a default when nothing is read.
            TechnicalIndicator = ReadQuantizableTechnicalIndicator(typeof(TGaugeTechnicalIndicator)) as TGaugeTechnicalIndicator;
        }

        /// <summary>
        /// 保存温度仪表技术指标
        /// </summary>
        public override void WriteTechnicalIndicator()
        {

            // Reserve1 is only set when the base class reports ITemperatureGauge as the master
            // measuring-range interface.
            if (IsMasterMeasuringRangeInterface(typeof(ITemperatureGauge)))
                NewLabDevice.Reserve1 = (TechnicalIndicator as TGaugeTechnicalIndicator).Range.ToString();

            WriteQuantizableTechnicalIndicator(TechnicalIndicator);
        }

        /// <summary>
        /// 验证温度范围
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // A missing indicator fails validation without showing a message.
            TGaugeTechnicalIndicator TI = TechnicalIndicator as TGaugeTechnicalIndicator;

            if (TI == null) return false;

            string message = "";

            //验证范围
            if ((TI.Range == null || TI.Range.IsEmpty()) || TI.Range.Lower >= TI.Range.Upper)
            {
                // A range whose lower bound is equal to or above its upper bound fails. For
                // example, 100 to 100 fails, while -200 to 850 passes.
                message += LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_INVALID_RANGE_MSG") + "\r\n";
            }

            if (message.Length > 0)
            {
                ACalMessageBox.ShowError(message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 保存校正
        /// </summary>
        /// <param name="correctionList"></param>
        public override void SaveCorrection(ObservableCollection<CorrectionBase> correctionList)
        {
            // The base class handles the corrections first, then the same list is attached to the
            // indicator so it is saved with it.
            base.SaveCorrection(correctionList);
            (TechnicalIndicator as TGaugeTechnicalIndicator).CorrectionList = correctionList;
        }

        /// <summary>
        /// 设置温度量程
        /// </summary>
        /// <param name="range"></param>
        public void SetTemperatureRange(TemperatureRange range)
        {
            // The cast assumes an indicator already exists. The range is rebuilt from the lower
            // and upper values and unit rather than storing the passed object.
            TGaugeTechnicalIndicator ti = TechnicalIndicator as TGaugeTechnicalIndicator;
            ti.Range = new TemperatureRange(range.Lower.Value, range.Upper.Value, range.Unit);
            TechnicalIndicator = ti;
        }
        #endregion

        #region property
        /// <summary>
        /// 绑定的节点ID
        /// </summary>
        protected override string QuantizableTechnicalIndicatorNodeID
        {
            // For this device type the quantizable node identifier is the interface name itself.
            get { return "ITemperatureGauge"; }
        }

        /// <summary>
        /// 温度单位集合
        /// </summary>
        private List<Unit> _TemperatureUnitList;
        /// <summary>
        /// Units offered for the temperature range; the constructor also uses them to normalise the
        /// unit of a loaded range.
        /// </summary>
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }
        }

        /// <summary>
        /// 绑定的标准RTD类型
        /// </summary>
        private List<UUTType> _RTDGraduationTypeList;
        public List<UUTType> RTDGraduationTypeList
        {
            get { return _RTDGraduationTypeList; }
            set { SetPropertyValue(ref _RTDGraduationTypeList, value, "RTDGraduationTypeList"); }
        }
        #endregion
    }
}
