/*
 * Edits the three GlobalParam settings for using the order number as the record number, and shows
 * a sample of the resulting format. The constructor copies the current values from GlobalParam,
 * and Save writes them back and persists them with GlobalParamDAO.SaveCalibrationSettings. The
 * dialog closes with true only when that call returns true.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;

namespace Cal2.Wpf.Modules.Settings.ViewModels.SerialNumberWizard
{
    public class SerialNumberAdvanceSettingsViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        private bool _IsEnableOrderNoAsRecordNo;
        public bool IsEnableOrderNoAsRecordNo
        {
            get { return _IsEnableOrderNoAsRecordNo; }
            set { if (SetPropertyValue(ref _IsEnableOrderNoAsRecordNo, value, () => IsEnableOrderNoAsRecordNo)) { } }
        }

        private int _DisplayDigits = 3;
        public int DisplayDigits
        {
            get { return _DisplayDigits; }
            set
            {
                if (SetPropertyValue(ref _DisplayDigits, value, () => DisplayDigits))
                {
                    Preview();
                }
            }
        }

        private string _Connector = "-";
        public string Connector
        {
            get { return _Connector; }
            set
            {
                if (SetPropertyValue(ref _Connector, value, () => Connector))
                {
                    Preview();
                }
            }
        }

        private string _PreviewData;
        public string PreviewData
        {
            get { return _PreviewData; }
            set { SetPropertyValue(ref _PreviewData, value, () => PreviewData); }
        }

        public SerialNumberAdvanceSettingsViewModel()
        {
            OKCommand = new DelegateCommand(Save);

            IsEnableOrderNoAsRecordNo = GlobalParam.Instance.IsEnableOrderNoAsRecordNo;
            DisplayDigits = GlobalParam.Instance.OrderNoAsRecordNoDisplayDigits;
            Connector = GlobalParam.Instance.OrderNoAsRecordNoConnector;
            // The setters call Preview only when SetPropertyValue reports a change. Loaded values
            // equal to the defaults 3 and "-" would otherwise leave PreviewData unset, so this
            // call covers that case.
            Preview();
        }

        private void Save()
        {
            try
            {
                GlobalParam.Instance.IsEnableOrderNoAsRecordNo = IsEnableOrderNoAsRecordNo;
                GlobalParam.Instance.OrderNoAsRecordNoDisplayDigits = DisplayDigits;
                GlobalParam.Instance.OrderNoAsRecordNoConnector = Connector;
                // GlobalParam is updated before saving. If the save returns false or throws, the
                // new values stay in memory and the dialog remains open.
                if (DataAccess.GlobalParamDAO.SaveCalibrationSettings())
                    RaiseCloseRequest(true);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Preview()
        {
            // Builds the sample from Connector and a "1" left-padded with zeros to DisplayDigits:
            // "-" with 3 gives "OrderNo-001". Negative digits are clamped to 0, and because
            // PadLeft never shortens, 0 or 1 gives "OrderNo-1". A null Connector formats as empty.
            PreviewData = string.Format("OrderNo{0}{1}", Connector, "1".PadLeft(Math.Max(DisplayDigits, 0), '0'));
        }
    }
}
