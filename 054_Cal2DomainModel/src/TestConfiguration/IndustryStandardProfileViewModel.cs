/*
 * View-model state for choosing an industry-standard UUT configuration: the UUT type, the
 * candidate list, the selected entry and three template flags. Each setter goes through
 * SetPropertyValue with the property name as a string, so a rename must update that string or
 * bindings stop receiving notifications.
 */
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.TestConfiguration
{
    public class IndustryStandardProfileViewModel : SimpleViewModel
    {
        private UUTType _UUTType;
        public UUTType UUTType
        {
            get { return _UUTType; }
            set { SetPropertyValue(ref _UUTType, value, "UUTType"); }
        }

        /// <summary>
        /// Replacing the collection raises a notification for this property; adding or removing
        /// items is reported by the ObservableCollection itself.
        /// </summary>
        private ObservableCollection<UUTConfiguration> _IndustryStandardList;
        public ObservableCollection<UUTConfiguration> IndustryStandardList
        {
            get { return _IndustryStandardList; }
            set { SetPropertyValue(ref _IndustryStandardList, value, "IndustryStandardList"); }
        }

        private UUTConfiguration _SelectedIndustryStandard;
        public UUTConfiguration SelectedIndustryStandard
        {
            get { return _SelectedIndustryStandard; }
            set { SetPropertyValue(ref _SelectedIndustryStandard, value, "SelectedIndustryStandard"); }
        }

        /// <summary>
        /// These three flags are independent; nothing in this class keeps them mutually exclusive.
        /// </summary>
        private bool _IsBlankTemplateStyle;
        public bool IsBlankTemplateStyle
        {
            get { return _IsBlankTemplateStyle; }
            set { SetPropertyValue(ref _IsBlankTemplateStyle, value, "IsBlankTemplateStyle"); }
        }

        private bool _IsCustomizedGeneralTemplate;
        public bool IsCustomizedGeneralTemplate
        {
            get { return _IsCustomizedGeneralTemplate; }
            set { SetPropertyValue(ref _IsCustomizedGeneralTemplate, value, "IsCustomizedGeneralTemplate"); }
        }

        private bool _IsCustomizedBlankTemplate;
        public bool IsCustomizedBlankTemplate
        {
            get { return _IsCustomizedBlankTemplate; }
            set { SetPropertyValue(ref _IsCustomizedBlankTemplate, value, "IsCustomizedBlankTemplate"); }
        }
    }
}
