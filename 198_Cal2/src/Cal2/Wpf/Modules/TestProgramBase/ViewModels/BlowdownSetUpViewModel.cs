/*
 * View model for a blowdown setup dialog that edits a BlowdownProfile. The OK and Cancel commands
 * set Execute to true or false and then call CloseDelegateMethod. The Execute setter copies its
 * value into BlowdownProfile.Enable, so both BlowdownProfile and CloseDelegateMethod must be
 * assigned before either command runs. Otherwise the command's exception is only logged and the
 * dialog stays open.
 */
using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using System;

namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public class BlowdownSetUpViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }


        public BlowdownCloseDelegateCommand CloseDelegateMethod { get; set; }


        private BlowdownProfile _BlowdownProfile;
        public BlowdownProfile BlowdownProfile
        {
            get { return _BlowdownProfile; }
            set { SetPropertyValue(ref _BlowdownProfile, value, () => BlowdownProfile); }
        }

       
        private bool _Execute;
        public bool Execute
        {
            get { return _Execute; }
            set { SetPropertyValue(ref _Execute, value, () => Execute);
            // Keeps the profile's Enable in step with Execute, so the caller can read the choice
            // from the profile alone after the dialog closes.
            BlowdownProfile.Enable = value;
            }
        }

        public BlowdownSetUpViewModel()
            : base()
        {
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
        }        

        /// <summary>
        /// Because Execute is set before closing, a failure inside its setter skips the close call.
        /// </summary>
        public void OK()
        {
            try
            {
                Execute = true;
                this.CloseDelegateMethod();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        public void Cancel()
        {
            try
            {
                Execute = false;
                this.CloseDelegateMethod();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }            
        }
    }
}
