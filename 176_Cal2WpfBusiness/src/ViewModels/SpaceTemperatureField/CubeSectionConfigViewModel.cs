/*
 * Holds the editable row and column counts of a cube-shaped model section, with change
 * notification through SetPropertyValue; ModelSectionConfigViewModelBase copies these to and from
 * CubeSectionConfig.
 */
namespace Cal2.Wpf.Business.ViewModels.SpaceTemperatureField
{
    public class CubeSectionConfigViewModel : ModelSectionConfigViewModelBase
    {
        /// <summary>
        /// A new view model starts with a 3 by 3 grid until values are copied in from a stored
        /// config.
        /// </summary>
        private int _RowNumber = 3;
        public int RowNumber
        {
            get { return _RowNumber; }
            set
            {
                SetPropertyValue(ref _RowNumber, value, () => RowNumber);
            }
        }

        private int _ColumnNumber = 3;
        public int ColumnNumber
        {
            get { return _ColumnNumber; }
            set
            {
                SetPropertyValue(ref _ColumnNumber, value, () => ColumnNumber);
            }
        }
    }
}
