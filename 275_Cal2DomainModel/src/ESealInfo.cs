using System.ComponentModel;
using System.Windows.Media.Imaging;

using Cal2.Core.Extensions;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The electronic seals of a laboratory as edited in the laboratory dialog: the laboratory's
    /// seal, one seal per business type and whether the business-type seals are used.
    /// </summary>
    public class ESealInfo : INotifyPropertyChanged
    {
        public ESealInfo()
        {
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }

        public BitmapImage ESealPicture { get { return this.GetBackingValue(() => ESealPicture); } set { this.SetBackingValue(() => ESealPicture, value); } }

        public BitmapImage VerificationSealPicture { get { return this.GetBackingValue(() => VerificationSealPicture); } set { this.SetBackingValue(() => VerificationSealPicture, value); } }

        public BitmapImage TestSealPicture { get { return this.GetBackingValue(() => TestSealPicture); } set { this.SetBackingValue(() => TestSealPicture, value); } }

        public BitmapImage CalibrationSealPicture { get { return this.GetBackingValue(() => CalibrationSealPicture); } set { this.SetBackingValue(() => CalibrationSealPicture, value); } }

        public bool IsEnableBusinessTypeSeal { get { return this.GetBackingValue(() => IsEnableBusinessTypeSeal); } set { this.SetBackingValue(() => IsEnableBusinessTypeSeal, value); } }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
