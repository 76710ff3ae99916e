/*
 * A serializable base settings type that holds only the certificate wording, as a notifying
 * property shared by derived calibration settings.
 */
using System;

namespace Cal2.DomainModel.Calibration
{
    [Serializable]
    public class CalibrationSetting : Cal2.Windows.Mvvm.SimpleViewModel
    {
        private string _WordsOfCertificate;
        public string WordsOfCertificate
        {
            get { return _WordsOfCertificate; }
            set { SetPropertyValue(ref _WordsOfCertificate, value, () => WordsOfCertificate); }
        }
    }
}
