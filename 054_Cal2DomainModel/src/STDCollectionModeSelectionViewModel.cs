/*
 * Backs a dialog that offers a list of collection modes and closes as soon as one is picked, so
 * choosing a mode is itself the confirmation.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel
{
    public class STDCollectionModeSelectionViewModel : ViewModel
    {
        private STDCollectionMode _SelectedCollectionMode;
        private List<STDCollectionMode> _CollectionModes;

        public STDCollectionMode SelectedCollectionMode
        {
            get { return _SelectedCollectionMode; }
            set
            {
                // Close only runs when SetPropertyValue reports a change; picking the mode that is
                // already selected leaves the dialog open.
                if (SetPropertyValue(ref _SelectedCollectionMode, value, () => SelectedCollectionMode))
                {
                    Close();
                }
            }
        }
        public List<STDCollectionMode> CollectionModes
        {
            get { return _CollectionModes; }
            set { SetPropertyValue(ref _CollectionModes, value, () => CollectionModes); }
        }

        public IDelegateCommand SelectionChangedCommand { get; private set; }

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public STDCollectionModeSelectionViewModel(STDCollectionMode selectedCollectionMode, List<STDCollectionMode> collectionModes)
        {
            // This assignment goes through the closing setter, so if SetPropertyValue counts the
            // starting mode as a change from the unset field, a close request is raised during
            // construction.
            SelectedCollectionMode = selectedCollectionMode;
            CollectionModes = collectionModes;
        }

        private void Close()
        {
            RaiseCloseRequest(true);
        }
    }
}
