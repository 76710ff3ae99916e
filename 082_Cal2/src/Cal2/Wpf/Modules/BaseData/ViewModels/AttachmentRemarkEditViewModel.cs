/*
 * Holds the remark text edited in a dialog. The constructor seeds it with the existing remark, and
 * the bound Remark property stores edits through SetPropertyValue. OKCommand runs OK, which raises
 * a close request with true.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.BaseData.ViewModels
{
    public class AttachmentRemarkEditViewModel : ViewModel
    {
        #region Properties

        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }
        private string _Remark;

        public string Remark
        {
            get { return _Remark; }
            set { SetPropertyValue(ref _Remark, value, "Remark"); }
        }
        #endregion

        #region Constructor

        public AttachmentRemarkEditViewModel(string remark)
        {
            _Remark = remark;
            this.OKCommand = new Windows.Mvvm.DelegateCommand(this.OK);
        }
        #endregion

        #region Methods

        /// <summary>
        /// OK
        /// </summary>
        public void OK()
        {
            RaiseCloseRequest(true);
        }

        #endregion
    }
}
