/*
 * Abstract base for each wizard page. It holds the UUT the page edits, a flag marking the page on
 * screen, and the entry mode and profile the wizard hands down; subclasses add a display name and
 * an IsValid check.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Proxies;
using Cal2.DomainModel.TestConfiguration;
using Cal2.SpaceModel;
using Cal2.Windows.Mvvm;
using System.ComponentModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    public abstract class UUTInfoViewModelBase : ViewModel
    {
        private bool _isCurrentPage;
        private DomainModel.UUT _UUT;

        public abstract string DisplayName { get; }

        /// <summary>
        /// UUTWizardViewModel calls this through CanMoveToNextPage before leaving the page, and an
        /// override may also write into the UUT.
        /// </summary>
        internal abstract bool IsValid();
        public bool IsTestProgramEntry { get; set; }
        public UUTConfiguration UUTProfile { get; set; }

        protected UUTInfoViewModelBase(DomainModel.UUT uut)
        {
            _UUT = uut;
        }

        public DomainModel.UUT UUT
        {
            get { return _UUT; }
            set { SetPropertyValue(ref _UUT, value, () => this.UUT); }
        }
        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set { SetPropertyValue(ref _isCurrentPage, value, () => this.IsCurrentPage); }
        }
    }
}
