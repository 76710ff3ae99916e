/*
 * Adds an empty constructor to CertificateDAO and nests a holder that pairs an NPOIValue
 * dictionary and list with an integer and a sheet name.
 */
using System.Collections.Generic;
using System.Transactions;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using System.CodeDom.Compiler;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using NPOI.HSSF.Util;

namespace Cal2.DataAccess.DataClass
{
	public partial class CertificateDAO
	{
		public CertificateDAO ()
		{
		}

		public class CertificateExportProfile
		{
			public Dictionary<string, NPOIValue> MappingDict {get; set;}
			public int CycleIncrement {get; set;}
			public string InitialSheetName {get; set;}
			public List<NPOIValue> Data {get; set;}
			
			public CertificateExportProfile ()
			{
				// Both collections start empty, so entries can be added without null checks;
				// CycleIncrement stays 0 and InitialSheetName null until assigned.
				MappingDict = new Dictionary<string, NPOIValue>();
				Data = new List<NPOIValue>();
			}
		}
	}
}
