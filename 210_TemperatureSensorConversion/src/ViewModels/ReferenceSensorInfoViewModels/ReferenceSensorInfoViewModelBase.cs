/*
 * Base class for the reference sensor parameter view models. It holds the technical indicator that
 * derived constructors create and their text setters update, plus an assignable command. Replacing
 * SensorTechnicalIndicator raises a change notification; setting the command does not.
 */
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace TemperatureSensorConversion.ViewModels.ReferenceSensorInfoViewModels
{
    /// <summary>
    /// 感測器技術參數ViewModel基礎型別
    /// </summary>
    public class ReferenceSensorInfoViewModelBase : ViewModel
    {
        /// <summary>
        /// 感測器參數變更指令
        /// </summary>
        public IDelegateCommand SensorInfoChangedCommand
        {
            // This is a plain auto-property; nothing in this class invokes the command.
            get;
            set;
        }

        /// <summary>
        /// 感測器參數
        /// </summary>
        private TSensorTechnicalIndicator _SensorTechnicalIndicator;
        public TSensorTechnicalIndicator SensorTechnicalIndicator
        {
            get
            {
                return _SensorTechnicalIndicator;
            }
            set
            {
                SetPropertyValue(ref _SensorTechnicalIndicator, value, "SensorTechnicalIndicator");
            }
        }

    }

}
