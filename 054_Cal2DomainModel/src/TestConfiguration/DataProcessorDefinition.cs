using System;
using Cal2.Core.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// Stored definition of a data processing program; only SequenceNumber is not persisted, and it
    /// raises change notifications.
    /// </summary>
    [Serializable]
    public class DataProcessorDefinition : SimpleViewModel, ISequencedObject
    {
        public DataProcessorDefinition() { }

        /// <summary>
        /// Gets or sets the CAL Program ID.
        /// </summary>
        /// <value>The program ID.</value>
        public string ProgramID { get; set; }

        /// <summary>
        /// Gets or sets the name of the CAL program.
        /// </summary>
        /// <value>The program name.</value>
        public string ProgramName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }


        /// <summary>
        /// Gets or sets the data program.
        /// </summary>
        /// <value>The data program.</value>
        public string DataProgram { get; set; }

        /// <summary>
        /// Gets or sets the create date.
        /// </summary>
        /// <value>The create date.</value>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets or sets the update date.
        /// </summary>
        /// <value>The update date.</value>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        /// <value>The operator.</value>
        public string Operator { get; set; }

        /// <summary>
        /// 是否启用,不启用的将会被检定计划过滤掉
        /// </summary>
        public bool IsEnable { get; set; }

        public bool IsDelete { get; set; }

        /// <summary>
        /// Gets or sets the sequence number.
        /// </summary>
        /// <value>The sequence number.</value>
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }
        int _SequenceNumber;


        /// <summary>
        /// 资源文件中的名称,仅用于命令保存.
        /// </summary>
        public string ResxProgramName { get; set; }

        /// <summary>
        /// 资源文件中的片段名称,仅用于命令保存.
        /// </summary>
        public string ResxDescription { get; set; }
    }
}
