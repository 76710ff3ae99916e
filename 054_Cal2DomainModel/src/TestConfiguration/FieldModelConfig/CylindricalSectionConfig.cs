/*
 * Holds the section settings for a cylindrical model as the list of CylindricalSectionType values
 * chosen for it.
 */
namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations.Schema;

    [Serializable]
    public class CylindricalSectionConfig : ModelSectionConfigBase
    {		
        /// <summary>
        /// Creating the collection here means a new instance starts with an empty list rather than
        /// null, though the setter still accepts null. An ObservableCollection also allows the same
        /// section type to appear more than once.
        /// </summary>
        public CylindricalSectionConfig()
        {
            CylindricalSectionTypes = new ObservableCollection<CylindricalSectionType>();
        }
        private ObservableCollection<CylindricalSectionType> _CylindricalSectionTypes;
        public ObservableCollection<CylindricalSectionType> CylindricalSectionTypes
        {
            get
            {
                return _CylindricalSectionTypes;
            }
            set
            {
                SetPropertyValue(ref _CylindricalSectionTypes, value, () => CylindricalSectionTypes);
            }
        }
    }
}
