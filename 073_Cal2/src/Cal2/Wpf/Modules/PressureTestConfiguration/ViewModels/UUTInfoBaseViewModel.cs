/*
 * Abstract base for a page that lists UUT cards and lets the user add, edit and remove them
 * through dialogs shown by an imported IUIVisualizer. New cards are always inserted just before
 * the last entry of UUTCardList, and a count of one is treated as having no real cards. Add and
 * Edit open the subclass's edit view model as a modal dialog, and only a true result changes the
 * list or the card. Add also writes the accepted UUT's bytes to a per-type file, and GetFromXML
 * reads that file back. Cards that raise CloseRequest are removed, and the remaining cards are
 * renumbered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using System.IO;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public abstract class UUTInfoBaseViewModel : ViewModel
    {
        /// <summary>
        /// Filled in by MEF composition after construction, so it is still null while the
        /// constructor runs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }

        private UUTCardViewModel _SelectedItem;

        public UUTCardViewModel SelectedItem
        {
            get { return _SelectedItem; }
            set { SetPropertyValue(ref _SelectedItem, value, "SelectedItem"); }
        }
        private bool CanAdd
        {
            // The Add command is enabled only while the selected card is the adding entry.
            get { return SelectedItem != null && SelectedItem.IsAdd; }
        }

        private int _SelectedIndex;
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set { SetPropertyValue(ref _SelectedIndex, value, "SelectedIndex"); }
        }

        private ObservableCollection<UUTCardViewModel> _UUTCardList;
        public ObservableCollection<UUTCardViewModel> UUTCardList
        {
            get { return _UUTCardList; }
            set { SetPropertyValue(ref _UUTCardList, value, "UUTCardList"); }
        }

        TestProgramConfiguration _TestConfiguration;
        public TestProgramConfiguration TestConfiguration
        {
            get { return _TestConfiguration; }
            set { _TestConfiguration = value; }
        }

        public UUTInfoBaseViewModel(TestProgramConfiguration testConfiguration)
            : base()
        {
            TestConfiguration = testConfiguration;
            // Called from the base constructor, before any derived constructor body runs, so an
            // override can rely only on TestConfiguration and on field initializers.
            InitUUTCardList();
            DoubleEditCommand = new DelegateCommand(Edit);
            AddCommand = new DelegateCommand(Add, () => CanAdd);
        }

        public abstract void InitUUTCardList();

        private void Add()
        {
            UUTBaseInfo uut = InitUUT();
            // InitUUT may return null; otherwise FactoryNo is cleared so the new record starts
            // without one.
            if (uut!=null)
                uut.FactoryNo = string.Empty;
            UUTCardEditViewModel cardEditViewModel = GetCardEditViewModel(uut);
            var result = _uiVisualizer.ShowDialog(cardEditViewModel.View, cardEditViewModel);
            // ShowDialog returns bool?, and only an explicit true is accepted; false or null takes
            // the else branch.
            if (result.HasValue && result.Value)
            {
                UUTCardViewModel uutCard = GetCardView(cardEditViewModel.UUT);
                uutCard.IsAdd = false;
                // Titled from the count before insertion. For example, with [card 1, card 2, last
                // entry] the count is 3, so the new card is titled "3" and inserted at index 2.
                uutCard.Title = UUTCardList.Count.ToString();
                uutCard.CloseRequest += new EventHandler<CloseRequestEventArgs>(uutCard_CloseRequest);
                UUTCardList.Insert(UUTCardList.Count - 1, uutCard);
                // Writes the accepted UUT to the file for its type; the bool result is not used
                // here.
                SaveToXML(cardEditViewModel.UUT);
                // After the insert, index Count - 2 holds the card just added.
                SelectedItem = UUTCardList[UUTCardList.Count - 2];
            }
            else
            {
                // On cancel, a count of one means no real cards exist, so the selection is
                // cleared; otherwise the first card is selected.
                if (UUTCardList.Count == 1)
                {
                    SelectedItem = null; SelectedIndex = -1;
                }
                else
                {
                    SelectedItem = UUTCardList[0];
                    SelectedIndex = 0;
                }
            }
        }

        public void AddSearchUUT(Cal2.DomainModel.UUT searchUUT)
        {
            // InitUUT must return non-null here, since ParseUUT is called on it. This path opens
            // no dialog and writes no file.
            UUTBaseInfo uut = InitUUT();
            uut.ParseUUT(searchUUT);
            uut.UUT = searchUUT;
            UUTCardViewModel uutCard = GetCardView(uut);
            uutCard.IsAdd = false;
            uutCard.Title = UUTCardList.Count.ToString();
            uutCard.CloseRequest += new EventHandler<CloseRequestEventArgs>(uutCard_CloseRequest);
            UUTCardList.Insert(UUTCardList.Count - 1, uutCard);
        }

        public void uutCard_CloseRequest(object sender, CloseRequestEventArgs e)
        {
            UUTCardViewModel uutCard = (UUTCardViewModel)sender;
            UUTCardList.Remove(uutCard);
            // Renumbers every entry, including the last one, as 1..n. For example, removing card
            // "2" from four entries leaves titles "1", "2" and "3".
            for (int i = 0; i < UUTCardList.Count; i++)
            {
                UUTCardList[i].Title = (i + 1).ToString();
            }
            SelectedItem = UUTCardList.Count == 1 ? null : UUTCardList[0];
        }

        private void Edit()
        {
            // Editing an empty selection or the adding entry starts Add instead.
            if (SelectedItem == null || SelectedItem.IsAdd)
            {
                Add();
            }
            else
            {
                // The dialog works on a copy, so cancelling leaves the card's UUT unchanged; on
                // true the copy replaces it. Edits are not written to the file.
                UUTBaseInfo uut = SelectedItem.CloneUUT();
                UUTCardEditViewModel cardEditViewModel = GetCardEditViewModel(uut);
                var result = _uiVisualizer.ShowDialog(cardEditViewModel.View, cardEditViewModel);
                if (result.HasValue && result.Value)
                {
                    SelectedItem.UUT = uut;
                }
            }
        }

        public abstract UUTCardEditViewModel GetCardEditViewModel(UUTBaseInfo newuut);
        
        public virtual UUTCardViewModel GetCardView(UUTBaseInfo newuut)
        {
            return new UUTCardViewModel(newuut);
        }

        public abstract UUTBaseInfo InitUUT();

        /// <summary>
        /// Writes the raw BuildInfo bytes to
        /// UserConfigPath\UserData\UUT\&lt;UUTTypeID&gt;\UUTBase.dat and creates the folder if
        /// needed. FileMode.Create overwrites, so each type keeps only the last UUT saved. Any
        /// exception, including a null UUTType, returns false.
        /// </summary>
        public virtual bool SaveToXML(UUTBaseInfo uut)
        {
            byte[] bytes;
            try
            {
                string path = Cal2FileSystem.Instance.UserConfigPath + "\\UserData" + "\\UUT" + "\\" + uut.UUTType.UUTTypeID;
                if (!Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                string path1 = path + "\\UUTBase.dat";
                using (FileStream fs = new FileStream(path1, FileMode.Create))
                {
                    bytes = uut.BuildInfo();
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Flush();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the file for TestConfiguration's UUT type and rebuilds a UUTBaseInfo from its
        /// bytes with LoadUUTInfo. It creates the folder if it is missing. It returns null when the
        /// file is absent or when any exception occurs.
        /// </summary>
        public virtual UUTBaseInfo GetFromXML(UUTBaseInfo uut)
        {
            FileStream fs;
            byte[] bytes;
            try
            {
                string path = Cal2FileSystem.Instance.UserConfigPath + "\\UserData" + "\\UUT" + "\\" + TestConfiguration.UUTType.UUTTypeID;
                if (!Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                string path1 = path + "\\UUTBase.dat";
                if (File.Exists(path1))
                {
                    using (fs = new FileStream(path1, FileMode.Open))
                    {
                        BinaryReader br = new BinaryReader(fs);
                        // The whole file is read in one call, with its length cast to int.
                        bytes = br.ReadBytes((int)fs.Length);
                        return UUTBaseInfo.LoadUUTInfo(bytes);
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
