/*
 * Builds report DTOs from calibration certificates. The certificate's calibration record goes
 * through the test-record converter, then the certificate number and ID are stamped onto the
 * result; the list method does this once per certificate.
 */
using System;
using System.Collections.Generic;
using Cal2.Core;
using Cal2.Core.Extensions;
using Selbera.ACal.Dto.Reports;
using Cal2.DomainModel.Calibration;

namespace ACalAPIService.DtoConverters.TestCertificates
{
    public class TestCertificateDtoConverter
    {
        public static List<TestReport> GetDtoTestCerts(IEnumerable<Certificate> acalCerts)
        {
            var testReports = new List<TestReport>();
            acalCerts.ForEach(t => testReports.Add(GetDtoTestCert(t)));
            return testReports;
        }

        public static TestReport GetDtoTestCert(Certificate acalCert)
        {
            try
            {
                var testReport = TestRecords.TestRecordDtoConverter.GetDtoTestRecord(acalCert.CalRecord);
                testReport.CertificateNo = acalCert.CertNo;
                testReport.ID = acalCert.CertID;
                return testReport;
            }
            catch (Exception ex)
            {
                // Any failure, such as a null certificate, is logged and returned as null, so the
                // list built above may hold null reports.
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }
    }
}
