/*
 * Base class of bindable flags shared by the process station settings. The flags cover business
 * type, showing the cal place on the toolbar, and visibility of the appearance, insulation
 * resistance and insulation strength test items. Each property keeps a backing field and assigns
 * it through SetPropertyValue with a lambda naming the property. Every flag starts false except
 * GlobalConfigBusinessType, whose field is declared at the end of the class and starts true.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Model
{
    public class ProcessStationSettingBase : SimpleViewModel
    {
        private bool _BusinessTypeVisibility;
        private bool _IsCalPlaceDisplayOnToolbar;
        private bool _TestItemOfAppearanceVisibility;
        private bool _TestItemOfInsulationResistanceVisibility;
        private bool _TestItemOfInsulationStrengthVisibility;

        public bool BusinessTypeVisibility
        {
            get { return _BusinessTypeVisibility; }
            set { SetPropertyValue(ref _BusinessTypeVisibility, value, () => this.BusinessTypeVisibility); }
        }
        /// <summary>
        /// The getter reads a field declared further down, in the customer-configuration region;
        /// field order inside a class does not affect access in C#.
        /// </summary>
        public bool GlobalConfigBusinessType
        {
            get { return _GlobalConfigBusinessType; }
            set { SetPropertyValue(ref _GlobalConfigBusinessType, value, () => this.GlobalConfigBusinessType); }
        }
        public bool IsCalPlaceDisplayOnToolbar
        {
            get { return _IsCalPlaceDisplayOnToolbar; }
            set { SetPropertyValue(ref _IsCalPlaceDisplayOnToolbar, value, () => this.IsCalPlaceDisplayOnToolbar); }
        }

        public bool TestItemOfAppearanceVisibility
        {
            get { return _TestItemOfAppearanceVisibility; }
            set { SetPropertyValue(ref _TestItemOfAppearanceVisibility, value, () => this.TestItemOfAppearanceVisibility); }
        }
        public bool TestItemOfInsulationResistanceVisibility
        {
            get { return _TestItemOfInsulationResistanceVisibility; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistanceVisibility, value, () => this.TestItemOfInsulationResistanceVisibility); }
        }
        public bool TestItemOfInsulationStrengthVisibility
        {
            get { return _TestItemOfInsulationStrengthVisibility; }
            set { SetPropertyValue(ref _TestItemOfInsulationStrengthVisibility, value, () => this.TestItemOfInsulationStrengthVisibility); }
        }

        #region 客户配置

        /// <summary>
        /// Initialized true, unlike the other flags, so every derived setting starts with this flag
        /// on.
        /// </summary>
        private bool _GlobalConfigBusinessType = true;

        #endregion

    }
}
