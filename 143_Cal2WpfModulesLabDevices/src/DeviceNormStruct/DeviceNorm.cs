using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.LabDevices.ViewModels;

namespace Cal2.Wpf.Modules.LabDevices.DeviceNormStruct
{
    /// <summary>
    /// One row of a lab device's technical indicators: the indicator's language key (LangPath,
    /// also its XML attribute name), its localized title, its text and the parsed numeric data
    /// (range, accuracy) where the indicator has one.
    /// </summary>
    public class DeviceNorm : global::Cal2.DomainModel.TestConfiguration.DeviceNormStruct
    {
        private readonly NewLabDeviceViewModel _labDeviceViewModel;

        public DeviceNorm(string title, string normContent, string langPath, object numericData, NewLabDeviceViewModel owner)
            : base(normContent, langPath)
        {
            Title = title;
            NumericData = numericData;
            _labDeviceViewModel = owner;
            OpenNumericDataConfigCommand = new DelegateCommand(() => _labDeviceViewModel.OpenNumericDataConfigWindow(this));
        }

        public DeviceNorm(TechnicalIndicatorViewModelBase owner, string title, string normContent, string langPath, object numericData)
            : base(normContent, langPath)
        {
            Title = title;
            NumericData = numericData;
        }

        /// <summary>
        /// The indicator's parsed value (e.g. a ReferenceAccuracy), null for a text-only one.
        /// </summary>
        public object NumericData
        {
            get { return _NumericData; }
            set { SetPropertyValue(ref _NumericData, value, () => NumericData); }
        }
        private object _NumericData;

        /// <summary>
        /// Opens the lab device's dialog that edits this row's numeric data (rows of the lab device
        /// editor only).
        /// </summary>
        public IDelegateCommand OpenNumericDataConfigCommand { get; private set; }
    }
}
