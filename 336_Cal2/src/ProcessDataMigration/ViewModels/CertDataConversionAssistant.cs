/*
 * Fetches Certificate objects for the UUT types in
 * RecordDataConversionAssistant.RTDAndTCUUTTypeList: it first queries certificate data views with
 * that list, then passes the views to CertificateDAO.
 */
using System.Collections.ObjectModel;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;

namespace ProcessDataMigration.ViewModels
{
    public class CertDataConversionAssistant
    {
        public CertDataConversionAssistant()
        {
        }

        private static ObservableCollection<CertificateDataView> GetCertificateViewDatas
        {
            get
            {
                return CertificateDataViewDAO.GetDataByUUTType(RecordDataConversionAssistant.RTDAndTCUUTTypeList);
            }
        }

        public static ObservableCollection<Certificate> GetCertificateDatas
        {
            get
            {
                // Every read of this property runs both queries again, because no result is
                // cached.
                return CertificateDAO.GetCertificateByCertificateDataViewList(GetCertificateViewDatas);
            }
        }
    }
}
