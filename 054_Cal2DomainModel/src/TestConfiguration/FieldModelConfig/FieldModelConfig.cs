/*
 * Serves as a concrete base for field model settings. It adds nothing to SimpleViewModel, and
 * ConceptualFieldModelConfig extends it.
 */
namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    using System;
    using Cal2.Windows.Mvvm;

    [Serializable]
    public class FieldModelConfig : SimpleViewModel
    {
        public FieldModelConfig()
        {
        }
    }
}
