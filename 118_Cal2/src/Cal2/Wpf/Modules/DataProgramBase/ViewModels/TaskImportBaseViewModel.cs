/*
 * Holds four bindable string properties, each setter handing its field, the new value and its own
 * name to SetPropertyValue, and sets the picture path once at construction from the product's
 * company.
 */
using System;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels
{
    public class TaskImportBaseViewModel : ViewModel
    {
        private string _SoftwarePicture;
        public string SoftwarePicture
        {
            get { return _SoftwarePicture; }
            // The name string must match the property's name, since it is the only name
            // SetPropertyValue receives.
            set { SetPropertyValue(ref _SoftwarePicture, value, "SoftwarePicture"); }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { SetPropertyValue(ref _Name, value, "Name"); }
        }

        private string _SN;
        public string SN
        {
            get { return _SN; }
            set { SetPropertyValue(ref _SN, value, "SN"); }
        }

        private string _Version;
        public string Version
        {
            get { return _Version; }
            set { SetPropertyValue(ref _Version, value, "Version"); }
        }


        public TaskImportBaseViewModel()
        {
            // The company name fills {0}, giving a jpg under skin/Loading in the ACal assembly.
            string path = @"pack://application:,,,/ACal;component/skin/Loading/{0}.jpg";
            CompanyName company = ACalProductInfo.Company;
            // Writing the field directly bypasses SetPropertyValue during construction.
            this._SoftwarePicture = string.Format(path, company.ToString());
        }        
    }
}
