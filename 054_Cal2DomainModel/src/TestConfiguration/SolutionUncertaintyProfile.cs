/*
 * Stores whether uncertainty is automatic together with an observable list of
 * SingleUncertaintyConfig entries, and can turn itself into Base64 text through binary
 * serialization. The list starts empty rather than null. SetCollectionSequence passes that same
 * list object to SequencingService.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Core.Services;
using System.Linq.Expressions;
using Cal2.Util;
using System.IO;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.TestConfiguration
{
    [Serializable]
    public class SolutionUncertaintyProfile : SimpleViewModel
    {
        private bool _IsAutoUncertainty;
        private ObservableCollection<SingleUncertaintyConfig> _UncertaintyConfigs = new ObservableCollection<SingleUncertaintyConfig>();

        public SolutionUncertaintyProfile() { }

        public bool IsAutoUncertainty { get { return _IsAutoUncertainty; } set { SetPropertyValue(ref _IsAutoUncertainty, value, "IsAutoUncertainty"); } }

        public ObservableCollection<SingleUncertaintyConfig> UncertaintyConfigs { get { return _UncertaintyConfigs; } set { SetPropertyValue(ref _UncertaintyConfigs, value, "UncertaintyConfigs"); } }

        public string Serialize()
        {
            // Returns "" when the serializer gives no stream or an empty one, and otherwise the
            // Base64 of the stream's buffer. The configs' sequence numbers are not carried in this
            // text.
            using (MemoryStream storeStream = SerializerFactory.BinarySerialize(this))
            {
                if (storeStream == null || storeStream.Length == 0) return "";
                else return Convert.ToBase64String(storeStream.GetBuffer());
            }
        }

        public void SetCollectionSequence()
        {
           SequencingService.SetCollectionSequence<SingleUncertaintyConfig>(UncertaintyConfigs);
        }
    }
}
