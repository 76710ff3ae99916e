/*
 * Defines the contract every data analysis follows: AnalysisData accumulates results from a list
 * of calibration records, and GetNPOIData turns those results into spreadsheet cell values.
 * TemplateFilePath names the template those cells fill and is empty by default. The search date
 * range is kept here so that output code can print it.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.UserPlugs.UserPlugsBase;
using System;
using System.Collections.Generic;

namespace Cal2.Wpf.Business.DataAnalysis
{
    public abstract class DataAnalysisBase : Cal2.Windows.Mvvm.SimpleViewModel
    {
        public abstract void AnalysisData(List<CalibrationData> dataList);

        public abstract List<NPOIValue> GetNPOIData();

        public virtual string TemplateFilePath
        {
            get
            {
                return string.Empty;
            }
        }

        private DateTime _SearchCalDateBegin;
        public DateTime SearchCalDateBegin
        {
            get { return _SearchCalDateBegin; }
            set { SetPropertyValue(ref _SearchCalDateBegin, value, "SearchCalDateBegin"); }
        }

        private DateTime _SearchCalDateEnd;
        public DateTime SearchCalDateEnd
        {
            get { return _SearchCalDateEnd; }
            set { SetPropertyValue(ref _SearchCalDateEnd, value, "SearchCalDateEnd"); }
        }
    }
}
