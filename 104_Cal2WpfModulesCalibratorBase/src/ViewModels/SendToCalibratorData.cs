/*
 * Generic view-model that pairs one item of type T with a nullable send status, storing both
 * through SimpleViewModel.SetPropertyValue.
 */
using Cal2.Windows.Mvvm;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.CalibratorBase.ViewModels
{
    public class SendToCalibratorData<T> : SimpleViewModel
    {
        /// <summary>
        /// The constructor assigns through the Data property, so the initial value takes the same
        /// path as later changes.
        /// </summary>
        public SendToCalibratorData(T data)
        {
            Data = data;
        }

        private T _Data;
        public T Data
        {
            get { return _Data; }
            set
            {
                SetPropertyValue<T>(ref _Data, value, () => Data);
            }
        }

        /// <summary>
        /// Null is the default until something sets the status, giving a third, unset state beside
        /// true and false.
        /// </summary>
        private bool? _SendToCalibratorStatus;
        public bool? SendToCalibratorStatus
        {
            get { return _SendToCalibratorStatus; }
            set
            {
                SetPropertyValue<bool?>(ref _SendToCalibratorStatus, value, () => SendToCalibratorStatus);
            }
        }
    }
}
