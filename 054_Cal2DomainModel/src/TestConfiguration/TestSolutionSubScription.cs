/*
 * A plain record that links a SolutionID and a ClientID with a solution version, two XML
 * configuration strings, an optional sort position, a default flag and audit fields. It has no
 * base class and no change notification, and SortID and IsDefault may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Common;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel.TestConfiguration
{
    public class TestSolutionSubScription
    {
        public string ID { get; set; }
        public string SolutionID { get; set; }
        public string ClientID { get; set; }
        public string SolutionDeviceConfigXML { get; set; }
        public int SolutionVersion { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public string Operator { get; set; }
        public int? SortID { get; set; }
        public bool? IsDefault { get; set; }
        public int UUTClassID { get; set; }
        public string ReferenceConfigXML { get; set; }
    }
}
