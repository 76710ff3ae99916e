/*
 * Acts as an abstract common base for the per-shape section settings, so that ModelSectionConfig
 * can hold whichever shape's settings apply.
 */
namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    using System;
    using Cal2.Windows.Mvvm;

    [Serializable]
    public abstract class ModelSectionConfigBase : SimpleViewModel
    {
        protected ModelSectionConfigBase()
        {
        }
    }
}
