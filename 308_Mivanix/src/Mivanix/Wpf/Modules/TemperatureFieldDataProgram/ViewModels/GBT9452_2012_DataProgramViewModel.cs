/*
 * Backs the editing window for GBT9452_2012 test records. View names the window to open, and
 * TestDataReflectionType reports GBT9452_2012_TestData as the record's data type.
 * InitializeCalibrationRecord (new record) and CreateByCalibrationRecord (existing record) each
 * run the base version first and then set Title. The edit path also fills in a missing test
 * configuration, a default business type and the industry norm fields. InitializeData hands the
 * data back unchanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Wpf.Modules.TemperatureFieldDataProgram.Views;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;

namespace Cal2.Wpf.Modules.TemperatureFieldDataProgram.ViewModels
{
    /// <summary>
    /// NonShared makes the MEF container build a new view model for each import, so Title and
    /// record state are not shared between open windows.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModelAttribute("Cal2DataProgram_GBT9452_2012_DataProgramViewModel")]
    public class GBT9452_2012_DataProgramViewModel : TempfieldDataProgramViewModelBase
	{
        public override string View
        {
            get
            {
                return _View;
            }
        }

        private string _View = string.Empty;
        private string _title = string.Empty;

        public string Title
        {
            get { return _title; }
            // The literal "Title" given to SetPropertyValue has to stay equal to the property name
            // if the property is renamed.
            set { SetPropertyValue<String>(ref _title, value, "Title"); }
        }

        /// <summary>
        /// 测试数据类型
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(GBT9452_2012_TestData); }
        }

        public GBT9452_2012_DataProgramViewModel()
		{
            // This key equals the ExportUIVisualizerAttribute string on
            // GBT9452_2012_DataProgramView, which is how View resolves to that window; the two
            // strings must change together.
            _View = "Cal2UI_PressureDataProgram_GBT8452_2012_DataProgramView";
		}

        /// <summary>
        /// 从新初始化校准记录信息记录时调用
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_THERMALTREATMENTFURNACE");
        }

        /// <summary>
        /// 通过已知校准记录创建
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // The steps below read CalRecord rather than the record argument, so they depend on
            // the state the base call leaves behind.
            base.CreateByCalibrationRecord(record);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_THERMALTREATMENTFURNACE");

            // A record without a test configuration gets one that lists only this record and
            // reuses its UUTConfiguration and current UUT type. Its profile comes from TestData,
            // or is an empty CalibrationProfileBase when there is no test data. UUTConfiguration
            // must not be null at this point.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                if (CalRecord.TestData != null)
                    CalRecord.TestConfiguration.Profile = CalRecord.TestData.Profile;
                else
                    CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // Only Unknow is replaced; a business type that is already set is kept.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            // With a list of two norms, say, the code and name of the first one are copied; a null
            // or empty list leaves the existing code and name untouched.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
        }

        /// <summary>
        /// 初始化测试数据
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // Returns the object it was given; initialAllInfo has no effect for this standard.
            return data;
        }
	}
}
