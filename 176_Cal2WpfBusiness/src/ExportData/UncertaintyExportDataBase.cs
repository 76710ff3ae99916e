/*
 * Stores an uncertainty evaluation record for derived export classes and returns an empty list of
 * NPOIValue entries, which overriding classes can fill.
 */
using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.SpreadSheet.CertificateTemplate;

namespace Cal2.Wpf.Business.ExportData
{
    public class UncertaintyExportDataBase
    {
        protected UncertaintyEvaluationRecord UncertaintyRecord { get; set; }

        public virtual List<NPOIValue> GetNPOIData(UncertaintyEvaluationRecord record)
        {   
           
                var list = new List<NPOIValue>();
                // A null record returns the empty list and keeps the previously stored record.
                if (record == null) return list;

                UncertaintyRecord = record;

                return list;
        }
    }
}
