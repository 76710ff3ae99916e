/*
 * Drives a three-page wizard over the test configuration of one test program. The pages are built
 * lazily on the first read of Pages, all over the same TestConfiguration object, and the
 * constructor selects the first one. MoveNext saves the current page and advances only when that
 * save succeeds; on the last page it saves and closes with true. MovePrevious steps back without
 * saving, and Cancel closes with false. The CurrentPage setter moves the IsCurrentPage flag from
 * the old page to the new one and notifies IsOnLastPage together with CurrentPage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
    public class TestConfigurationInfoViewModel : ViewModel
    {
        //输入参数
        private TestProgramViewModelBase _TestProgram;

        private TestConfigurationInfoPageBaseViewModel _currentPage;

        private Windows.Interfaces.IDelegateCommand _moveNextCommand;

        private Windows.Interfaces.IDelegateCommand _movePreviousCommand;

        private Windows.Interfaces.IDelegateCommand _cancelCommand;

        private ReadOnlyCollection<TestConfigurationInfoPageBaseViewModel> _pages;

        /// <summary>
        /// testProgram must be non-null with a TestConfiguration, because reading Pages in the next
        /// step builds the pages from it.
        /// </summary>
        public TestConfigurationInfoViewModel(TestProgramViewModelBase testProgram)
        {
            _TestProgram = testProgram;

            // _TestProgram has to be set before this line, since Pages calls CreatePages, which
            // reads TestProgram.TestConfiguration.
            CurrentPage = Pages[0];
        }

        /// <summary>
        /// 取消
        /// </summary>
        public Windows.Interfaces.IDelegateCommand CancelCommand
        {
            get 
            {
                // Created on first read, and the same instance is returned afterwards.
                if (_cancelCommand == null)
                    _cancelCommand = new DelegateCommand(() => CancelOrder());
                return _cancelCommand;
            }
        }

        private void CancelOrder()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 后退
        /// </summary>
        public Windows.Interfaces.IDelegateCommand MovePreviousCommand
        {
            get 
            {
                if (_movePreviousCommand == null)
                    _movePreviousCommand = new DelegateCommand(() => MoveToPreviousPage(), () => CanMoveToPreviousPage);
                return _movePreviousCommand;
            }
        }

        private bool CanMoveToPreviousPage
        {
            // False on the first page (index 0) and when there is no current page (index -1).
            get { return 0 < CurrentPageIndex; }
        }

        private void MoveToPreviousPage()
        {
            if (CanMoveToPreviousPage)
                CurrentPage = Pages[CurrentPageIndex - 1];
        }

        /// <summary>
        /// 前进
        /// </summary>
        public Windows.Interfaces.IDelegateCommand MoveNextCommand
        {
            get 
            {
                if (_moveNextCommand == null)
                    _moveNextCommand = new DelegateCommand(() => MoveToNextPage(), () => CanMoveToNextPage);
                return _moveNextCommand;
            }
        }

        private bool CanMoveToNextPage
        {
            // Only checks for a current page, so the command stays enabled on the last page, where
            // it saves and closes instead of advancing.
            get { return CurrentPage != null; }
        }

        private void MoveToNextPage()
        {
            if (CanMoveToNextPage)
            {
                // With three pages, indices 0 and 1 advance, and index 2 falls to the else branch
                // and calls Save.
                if (CurrentPageIndex < Pages.Count - 1)
                {
                    if (CurrentPage.SaveCurrentPageData())
                    {
                        CurrentPage = Pages[CurrentPageIndex + 1];
                        // Runs after CurrentPage is set, so the new page is already flagged
                        // current when it loads its data; moving back does not re-initialize a
                        // page.
                        CurrentPage.InitializeCurrentPageData();
                    }
                }
                else
                {
                    Save();
                }
            }

        }

        private void Save()
        {
            // The wizard closes with true only when the last page accepts its data.
            if (!CurrentPage.SaveCurrentPageData())
                return;

            bool? result = true;

            // Raised only after the last page's save returned true.
            RaiseCloseRequest(result);
        }

        //输出参数
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        public TestProgramViewModelBase TestProgram
        {
            get{return _TestProgram;}
        }

        public TestConfigurationInfoPageBaseViewModel CurrentPage
        {
            get { return _currentPage; }
            private set
            {

                // Re-selecting the same page changes no flags and raises no notifications.
                if (value == _currentPage)
                    return;

                if (_currentPage != null)
                    _currentPage.IsCurrentPage = false;

                _currentPage = value;

                if (_currentPage != null)
                    _currentPage.IsCurrentPage = true;

                RaisePropertyChanged("CurrentPage");
                // IsOnLastPage is computed from CurrentPage, so it must be re-announced whenever
                // the page changes.
                RaisePropertyChanged("IsOnLastPage");
            }
        }

        public bool IsOnLastPage
        {
            // With three pages this is true only at index 2; with no current page the index is -1,
            // giving false.
            get { return CurrentPageIndex == Pages.Count - 1; }
        }

        public ReadOnlyCollection<TestConfigurationInfoPageBaseViewModel> Pages
        {
            get
            {
                if (_pages == null)
                    CreatePages();

                return _pages;
            }
        }

        private void CreatePages()
        {
            // The three pages all receive the same TestConfiguration reference, so edits made on
            // one page are seen by the others.
            var devicesInfoPage = new DevicesInfoPageViewModel(this.TestProgram.TestConfiguration);
            var uutInfoPage = new UUTInfoPageViewModel(this.TestProgram.TestConfiguration);
            var profileInfoPage = new ProfileInfoPageViewModel(this.TestProgram.TestConfiguration);
            var listOfPages = new List<TestConfigurationInfoPageBaseViewModel>();
            // The order of these Add calls is the wizard order: devices, then UUT, then profile.
            listOfPages.Add(devicesInfoPage);
            listOfPages.Add(uutInfoPage);
            listOfPages.Add(profileInfoPage);
            _pages = new ReadOnlyCollection<TestConfigurationInfoPageBaseViewModel>(listOfPages);
        }

        /// <summary>
        /// Returns -1 when there is no current page; IndexOf also yields -1 for a page that is not
        /// in Pages.
        /// </summary>
        private int CurrentPageIndex
        {
            get
            {
                if (CurrentPage == null)
                {
                    return -1;
                }
                return Pages.IndexOf(CurrentPage);
            }
        }

    }
}
