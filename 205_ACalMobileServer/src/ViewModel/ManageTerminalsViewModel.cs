using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;

namespace ACalMobileServer.ViewModel
{
    /// <summary>
    /// The mobile terminals registered with the API service (the terminal window's list); a
    /// terminal is enabled or disabled in its edit window.
    /// </summary>
    public class ManageTerminalsViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        public ManageTerminalsViewModel()
            : base(false)
        {
            try
            {
                RefreshCommand = new DelegateCommand(RefreshData);
                EditCommand = new DelegateCommand<MapAppClientInfo>(EditItem);
                RefreshData();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Reads the list again.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// Opens the edit window for the given terminal (or the selected one).
        /// </summary>
        public IDelegateCommand EditCommand { get; private set; }

        private ObservableCollection<MapAppClientInfo> _Terminals;
        public ObservableCollection<MapAppClientInfo> Terminals
        {
            get { return _Terminals; }
            set { SetPropertyValue(ref _Terminals, value, "Terminals"); }
        }

        private MapAppClientInfo _SelectedTerminal;
        public MapAppClientInfo SelectedTerminal
        {
            get { return _SelectedTerminal; }
            set { SetPropertyValue(ref _SelectedTerminal, value, "SelectedTerminal"); }
        }

        private void EditItem(MapAppClientInfo item)
        {
            if (item == null)
                item = SelectedTerminal;
            if (item == null)
                return;

            var window = new EditTerminalWindow(item);
            window.ShowDialog();
            RefreshData();
        }

        private void RefreshData()
        {
            var terminals = new ObservableCollection<MapAppClientInfo>(MapAppInfoDAO.ListAll());
            for (int i = 0; i < terminals.Count; i++)
            {
                terminals[i].SequenceNumber = i + 1;
            }
            Terminals = terminals;
        }
    }
}
