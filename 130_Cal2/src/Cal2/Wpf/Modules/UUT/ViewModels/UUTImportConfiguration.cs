/*
 * Options for an import: the chosen file path, which number setting acts as the main serial
 * number, and three switches for whether an entry is still imported when its customer, accuracy or
 * category information is not found. The constructor turns all three switches on and picks the
 * main number from the global number settings. Every setter goes through SetPropertyValue, so
 * bound views are notified of changes.
 */
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// 被检表导入配置
    /// </summary>
    public class UUTImportConfiguration : ViewModel
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public UUTImportConfiguration()
        {
            // All three switches start as true, so by default an entry is imported even when the
            // matching information is not found.
            IsImportWhileAccuracyNotExist = true;
            IsImportWhileCategoryNotExist = true;
            IsImportWhileCustomNotExist = true;
            // The six checks run in this fixed order, and each later match overwrites an earlier
            // one, so the last setting with IsMajor wins. For example, if both FactoryNoSetting
            // and DUTNoSetting are major, MajorSerialNumber ends as DUTNoSetting. If none is major
            // it stays null, which keeps the import view model's OK command disabled.
            if (GlobalParam.Instance.FactoryNoSetting.IsMajor) MajorSerialNumber = GlobalParam.Instance.FactoryNoSetting;
            if (GlobalParam.Instance.SampleNoSetting.IsMajor) MajorSerialNumber = GlobalParam.Instance.SampleNoSetting;
            if (GlobalParam.Instance.ConsignationNoSetting.IsMajor) MajorSerialNumber = GlobalParam.Instance.ConsignationNoSetting;
            if (GlobalParam.Instance.DUTNoSetting.IsMajor) MajorSerialNumber = GlobalParam.Instance.DUTNoSetting;
            if (GlobalParam.Instance.ReserveNoOneSetting.IsMajor) MajorSerialNumber = GlobalParam.Instance.ReserveNoOneSetting;
            if (GlobalParam.Instance.ReserveNoTwoSetting.IsMajor) MajorSerialNumber = GlobalParam.Instance.ReserveNoTwoSetting;
        }

        /// <summary>
        /// Excel被检表文件
        /// </summary>
        private string _UUTImportFile;
        /// <summary>
        /// Excel被检表文件
        /// </summary>
        public string UUTImportFile
        {
            get { return _UUTImportFile; }
            set { this.SetPropertyValue(ref _UUTImportFile, value, "UUTImportFile"); }
        }

        /// <summary>
        /// 主编号
        /// </summary>
        private NumberSetting _MajorSerialNumber;
        /// <summary>
        /// 主编号
        /// </summary>
        public NumberSetting MajorSerialNumber
        {
            get { return _MajorSerialNumber; }
            set { this.SetPropertyValue(ref _MajorSerialNumber, value, "MajorSerialNumber"); }
        }

        /// <summary>
        /// 是否导入被检表客户，如果没有找到相应的信息
        /// </summary>
        private bool _IsImportWhileCustomNotExist;
        /// <summary>
        /// 是否导入被检表客户，如果没有找到相应的信息
        /// </summary>
        public bool IsImportWhileCustomNotExist
        {
            get { return _IsImportWhileCustomNotExist; }
            set { this.SetPropertyValue(ref _IsImportWhileCustomNotExist, value, "IsImportWhileCustomNotExist", true); }
        }

        /// <summary>
        /// 是否导入被检表准确度，如果没有找到相应的信息
        /// </summary>
        private bool _IsImportWhileAccuracyNotExist;
        /// <summary>
        /// 是否导入被检表准确度，如果没有找到相应的信息
        /// </summary>
        public bool IsImportWhileAccuracyNotExist
        {
            get { return _IsImportWhileAccuracyNotExist; }
            set { this.SetPropertyValue(ref _IsImportWhileAccuracyNotExist, value, "IsImportWhileAccuracyNotExist", true); }
        }

        /// <summary>
        /// 是否导入被检表种类(在AD4300中设置过)，如果没有找到相应的信息
        /// </summary>
        private bool _IsImportWhileCategoryNotExist;
        /// <summary>
        /// 是否导入被检表种类(在AD4300中设置过)，如果没有找到相应的信息
        /// </summary>
        public bool IsImportWhileCategoryNotExist
        {
            get { return _IsImportWhileCategoryNotExist; }
            set { this.SetPropertyValue(ref _IsImportWhileCategoryNotExist, value, "IsImportWhileCategoryNotExist", true); }
        }
    }
}
