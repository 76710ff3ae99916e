/*
 * Holds the section settings for a cube-shaped model as a grid of rows by columns. Both counts
 * default to 3, so a new section describes a 3 × 3 grid until it is changed.
 */
namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using Cal2.Core.Interfaces;

    [Serializable]
    public class CubeSectionConfig : ModelSectionConfigBase
    {
        /// <summary>
        /// Nothing here enforces a range on RowNumber or ColumnNumber, so zero or negative counts
        /// are passed to SetPropertyValue like any other value.
        /// </summary>
        private int _RowNumber = 3;
        public int RowNumber
        {
            get
            {
                return _RowNumber;
            }
            set
            {
                SetPropertyValue(ref _RowNumber, value, () => this.RowNumber);
            }
        }

        private int _ColumnNumber=3;
        public int ColumnNumber
        {
            get
            {
                return _ColumnNumber;
            }
            set
            {
                SetPropertyValue(ref _ColumnNumber, value, () => this.ColumnNumber);
            }
        }

    }
}
