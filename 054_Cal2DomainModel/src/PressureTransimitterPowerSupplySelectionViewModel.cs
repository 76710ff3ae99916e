/*
 * Holds the currently chosen pressure transmitter supply type together with the list of choices
 * offered. SelectionChangedCommand is bound to SelectionChanged, which stores the picked type and
 * then raises a close request with true, so a single pick both records the choice and ends the
 * selection.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;

namespace Cal2.DomainModel
{
    public class PressureTransimitterPowerSupplySelectionViewModel:ViewModel
    {
        private PressureTransmitterSupplyType _SelectedSupplyType;
        public PressureTransmitterSupplyType SelectedSupplyType
        {
            get { return _SelectedSupplyType; }
            // This setter names the property through an expression, while SupplyTypeList below
            // passes the name as a string.
            set { SetPropertyValue(ref _SelectedSupplyType, value, () => SelectedSupplyType); }
        }

        private List<PressureTransmitterSupplyType> _SupplyTypeList;
        public List<PressureTransmitterSupplyType> SupplyTypeList
        {
            get { return _SupplyTypeList; }
            set { SetPropertyValue(ref _SupplyTypeList, value, "SupplyTypeList"); }
        }

        #region Commands

        public IDelegateCommand SelectionChangedCommand { get; private set; }

        #endregion

        #region Private Fields

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion // Private Fields

        public PressureTransimitterPowerSupplySelectionViewModel(PressureTransmitterSupplyType selectedSupplyType, List<PressureTransmitterSupplyType> supplyTypeList)
        {
            // The command is created before the two properties are assigned, so it already exists
            // when their change notifications go out.
            SelectionChangedCommand = new DelegateCommand<PressureTransmitterSupplyType>(SelectionChanged);
            this.SelectedSupplyType = selectedSupplyType;
            this.SupplyTypeList = supplyTypeList;
        }

        private void SelectionChanged(PressureTransmitterSupplyType type)
        {
            SelectedSupplyType = type;
            // SelectedSupplyType is assigned first, so the new value is already stored when the
            // close request is raised.
            RaiseCloseRequest(true);
        }
    }
}
