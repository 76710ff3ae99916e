/*
 * Backs a dialog with three check boxes for choosing template business types. The OK command turns
 * the checked boxes into BusinessTypeList, in the fixed order Verification, Calibration, Test. It
 * closes the dialog only when at least one box is checked; otherwise it shows an information
 * message and stays open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UUTProfiles.ViewModels
{
    public class SelectCustomTemplateTypeViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        private bool _IsSelecteVerification = false;
        public bool IsSelecteVerification
        {
            get
            {
                return _IsSelecteVerification;
            }
            set
            {
                this.SetPropertyValue(ref this._IsSelecteVerification, value, "IsSelecteVerification");
            }
        }

        private bool _IsSelecteCalibration = false;
        public bool IsSelecteCalibration
        {
            get
            {
                return _IsSelecteCalibration;
            }
            set
            {
                this.SetPropertyValue(ref this._IsSelecteCalibration, value, "IsSelecteCalibration");
            }
        }

        private bool _IsSelecteTest = false;
        public bool IsSelecteTest
        {
            get
            {
                return _IsSelecteTest;
            }
            set
            {
                this.SetPropertyValue(ref this._IsSelecteTest, value, "IsSelecteTest");
            }
        }

        /// <summary>
        /// Null until OK first runs. The setter stores the value without calling SetPropertyValue,
        /// unlike the check box properties.
        /// </summary>
        private List<BusinessType> _BusinessTypeList = null;
        public List<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set
            {
                _BusinessTypeList = value;
            }
        }

        public IDelegateCommand OKCommand
        {
            get;
            private set;
        }

        public SelectCustomTemplateTypeViewModel()
        {
            this.OKCommand = new DelegateCommand(OK);
        }

        private void OK()
        {
            // A new list is built on every OK, so a failed attempt leaves an empty list rather
            // than null, and each new attempt replaces the earlier result.
            BusinessTypeList = new List<BusinessType>();
            if (IsSelecteVerification)
                BusinessTypeList.Add(BusinessType.Verification);
            if (IsSelecteCalibration)
                BusinessTypeList.Add(BusinessType.Calibration);
            if (IsSelecteTest)
                BusinessTypeList.Add(BusinessType.Test);

            // With no box checked, the message text comes from two localized keys, and the return
            // keeps the dialog open.
            if (BusinessTypeList.Count < 1)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_TEMPLATESETTING_SELECTATLEASTONETEMPLATETYPE"));
                return;
            }

            // Reached only with one to three entries in BusinessTypeList.
            RaiseCloseRequest(true);
        }
    }
}
