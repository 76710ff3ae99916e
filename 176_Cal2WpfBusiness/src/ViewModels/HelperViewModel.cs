/*
 * Holds three text properties a help view can bind to: a location description and the reasons for
 * passing or failing. The class neither loads nor checks these values; callers set them from
 * outside. Its only command is ReturnCommand.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.ViewModels
{
    public class HelperViewModel : ViewModel
    {
        public IDelegateCommand ReturnCommand { get; set; }

        public HelperViewModel()
        {
            ReturnCommand = new DelegateCommand(Return);
        }

        string _DescriptionLocation;
        /// <summary>
        /// 描述所在地区
        /// </summary>
        public string DescriptionLocation
        {
            get { return _DescriptionLocation; }
            set { SetPropertyValue(ref _DescriptionLocation, value, () => DescriptionLocation); }
        }

        string _PassDescription;
        /// <summary>
        /// 描述通过的原因
        /// </summary>
        public string PassDescription
        {
            get { return _PassDescription; }
            set { SetPropertyValue(ref _PassDescription, value, () => PassDescription); }
        }

        string _UnPassDescription;
        /// <summary>
        /// 描述未通过的原因
        /// </summary>
        public string UnPassDescription
        {
            get { return _UnPassDescription; }
            set { SetPropertyValue(ref _UnPassDescription, value, () => UnPassDescription); }
        }

        void Return()
        {
            // Always passes false, so closing through this command never reports a positive result
            // to whoever opened the view.
            RaiseCloseRequest(false);
        }
    }
}
