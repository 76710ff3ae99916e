/*
 * Describes a test program record (names, description, configuration and test program text,
 * localized resource names, dates, operator, enable and delete flags) as a serializable view
 * model. Its auto-properties raise no change notifications; only SequenceNumber goes through
 * SetPropertyValue, and its NotMapped attribute keeps that display ordering out of the data
 * mapping.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Cal2.Windows.Mvvm;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel.TestConfiguration
{
    [Serializable]
    public class TestProgramDefinition : SimpleViewModel, ISequencedObject
    {
        public TestProgramDefinition()
        {
        }

        public string ProgramID { get; set; }
        public string ProgramName { get; set; }
        public string Description { get; set; }
        public string ConfigurationProgram { get; set; }
        public string TestProgram { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
        public string Operator { get; set; }
        public bool IsEnable { get; set; }
        public bool IsDelete { get; set; }
        public string ResxProgramName { get; set; }
        public string ResxDescription { get; set; }
        /// <summary>
        /// 用于DataGrid显示排序
        /// </summary>
        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }

    }
}
