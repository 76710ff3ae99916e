/*
 * A view model for a temperature-humidity transmitter data program, exported through MEF under a
 * fixed name. The constructor prepares three lists for the view: the electric signal units, their
 * names in the same order, and the transfer functions. On a new record it installs
 * TemperatureHumidityTransmitterInfo as the device info before the base setup runs.
 * SetDefaultValue fills each still-empty (NaN) device reading by converting the point's set value
 * through that info's TemperatureToESV or HumidityToESV. NewTestData re-initializes the
 * temperature and humidity points of the record's as-found data and returns that data object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;

using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;

using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.ViewModels
{
    /// <summary>
    /// NonShared gives each import its own instance. The export name string is the key under which
    /// this view model is requested.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF1076_2020_Transmitter_DataProgramViewModel")]
    public class JJF1076_2020_Transmitter_DataProgramViewModel : ThermohygrometerDataProgramViewModelBase
    {
        #region 字段
        /// <summary>
        /// This holds the view key that View returns. It is assigned once, in the constructor.
        /// </summary>
        private string _View = string.Empty;
        /// <summary>
        /// These lists back the properties the view binds to. The string list is kept in the same
        /// order as the unit list.
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private List<string> _OutputSingalUnitStrList;
        private List<TransferFunction> _TransferFunctionList;
        #endregion

        #region 构造函数
        public JJF1076_2020_Transmitter_DataProgramViewModel()
        {
            _View = "Cal2UI_ThermohygrometerDataProgram_JJF1076_2020_Transmitter_DataProgramView";

            // The loop builds the name list so that entry i is the Name of the unit at index i.
            // Replacing OutputSignalUnitList later does not rebuild these names.
            OutputSignalUnitList = ElectricSignalUnit.GetUnits();
            OutputSingalUnitStrList = new List<string>();
            for (int i = 0; i < OutputSignalUnitList.Count; i++)
            {
                OutputSingalUnitStrList.Add(OutputSignalUnitList[i].Name);
            }
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 获取数据视图
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// 获取检定数据类型(反射用)
        /// </summary>
        public override Type TestDataReflectionType
        {
            // This type must match the concrete test data that SetDefaultValue and NewTestData
            // cast to.
            get { return typeof(JJF1076_2020_Transmitter_TestData); }
        }

        /// <summary>
        /// 获取或设置输出信号单位列表
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            // The literal passed to SetPropertyValue spells out the property name. It needs to
            // change along with the property name if the property is renamed.
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        /// <summary>
        /// 获取或设置输出信号单位列表
        /// </summary>
        public List<string> OutputSingalUnitStrList
        {
            get { return _OutputSingalUnitStrList; }
            set { SetPropertyValue(ref _OutputSingalUnitStrList, value, "OutputSingalUnitStrList"); }
        }

        /// <summary>
        /// 获取或设置传函列表
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }
        #endregion

        #region 重写方法

        /// <summary>
        /// 初始化检定证书
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The transmitter info is assigned before the base call, so the record already carries
            // this UUT info type while base initialization runs. The conversions in
            // SetDefaultValue cast back to this type.
            record.UUTInfo = new TemperatureHumidityTransmitterInfo();

            base.InitializeCalibrationRecord(record);

            // Because Title is set after base returns, this is the text it holds when the method
            // ends.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_NEW_TRANSMITTERRECORD");
        }

        /// <summary>
        /// 根据检定记录创建
        /// </summary>
        /// <param name="record">检定记录</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            base.CreateByCalibrationRecord(record);
            // Title is set after the base load completes, so the edit-mode text is the final
            // value.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TH_EDIT_TRANSMITTERRECORD");
        }

        /// <summary>
        /// A null testData returns at once. Otherwise the record's UUT info is copied onto the
        /// data, decimal digits are initialized, and the temperature points and then the humidity
        /// points get their defaults. After each group, only the readings that are still NaN are
        /// filled in.
        /// </summary>
        public override void SetDefaultValue(TestDataBase testData)
        {
            if (testData is null)
                return;
            var data = testData as JJF1076_2020_Transmitter_TestData;

            // The UUT info is taken from the record so that the conversions below use the
            // transmitter info attached to the calibration record.
            data.UUTInfo = base.CalRecord.UUTInfo;
            data.InitializeDecimalDigits();
            if (data != null)
            {
                // The temperature collection gets its defaults before the loop below scans its
                // readings for NaN.
                SetPointsDefualtValue(data.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint, false);
                // The ?? fallback makes a null collection loop zero times. Only NaN readings are
                // replaced, so values already entered survive repeated calls. For example, a NaN
                // reading at set point 25 becomes TemperatureToESV(25).
                foreach (var item in data.TestItemOfIndication.TemperatureBindingCollection ?? new ObservableCollection<ThermohygrometerSetPointData>())
                {
                    foreach (var uut in item.UUTReadingValues)
                    {
                        if (Double.IsNaN(uut.TemperatureValue.Value))
                        {
                            uut.TemperatureValue.Value = (data.UUTInfo as TemperatureHumidityTransmitterInfo).TemperatureToESV(item.SetPoint);
                        }
                    }
                }

                // The humidity points get their defaults next. Each humidity point fills both its
                // temperature reading and its humidity reading.
                SetPointsDefualtValue(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint, false);
                foreach (var item in data.TestItemOfIndication.HumidityBindingCollection ?? new ObservableCollection<ThermohygrometerSetPointData>())
                {
                    foreach (var uut in item.UUTReadingValues)
                    {
                        if (Double.IsNaN(uut.TemperatureValue.Value))
                        {
                            // The temperature reading is converted from item.SetPoint, exactly as
                            // for temperature points.
                            uut.TemperatureValue.Value = (data.UUTInfo as TemperatureHumidityTransmitterInfo).TemperatureToESV(item.SetPoint);
                        }
                        if (Double.IsNaN(uut.HumidityValue.Value))
                        {
                            // The humidity reading is converted from HumiditySetPoint, not
                            // SetPoint. For example, a NaN humidity reading at a humidity set
                            // point of 50 becomes HumidityToESV(50).
                            uut.HumidityValue.Value = (data.UUTInfo as TemperatureHumidityTransmitterInfo).HumidityToESV(item.HumiditySetPoint);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 执行一个新建检定记录操作
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // The dataType argument is not used. Only existing as-found data has its points
            // re-initialized, and when there is none the method returns CalRecord.AsFoundData
            // unchanged, which is null.
            if (CalRecord.AsFoundData != null)
            {
                JJF1076_2020_Transmitter_TestData data = CalRecord.AsFoundData as JJF1076_2020_Transmitter_TestData;

                // Both point collections are initialized with their matching point type,
                // temperature first and then humidity.
                InitialPoints(data.TestItemOfIndication.TemperatureBindingCollection, ThermohygroCalibrationPointType.TemperaturePoint);
                InitialPoints(data.TestItemOfIndication.HumidityBindingCollection, ThermohygroCalibrationPointType.HumidityPoint);
            }
            return CalRecord.AsFoundData;
        }
        #endregion
    }
}
