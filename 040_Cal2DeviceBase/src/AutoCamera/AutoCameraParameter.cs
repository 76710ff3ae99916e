/*
 * Holds the adjustable settings for an automatic camera run as a view-model. Each property keeps
 * its value in a private field and writes it through the base class's SetPropertyValue, passing
 * the field by reference along with an expression that names the property. A new instance starts
 * with IsUpExposure false, TappingCount 1, TappingTime 3 and no ImageSavingFolder.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Base.AutoCamera
{
    public class AutoCameraParameter : ViewModel
    {
        private bool _IsUpExposure = false; private int _TappingCount = 1; private int _TappingTime = 3;
        public bool IsUpExposure
        {
            get { return _IsUpExposure; }
            set
            {
                SetPropertyValue(ref _IsUpExposure, value, () => IsUpExposure);
            }
        }

        public int TappingCount
        {
            get { return _TappingCount; }
            set
            {
                SetPropertyValue(ref _TappingCount, value, () => TappingCount);
            }
        }

        public int TappingTime
        {
            get { return _TappingTime; }
            set
            {
                SetPropertyValue(ref _TappingTime, value, () => TappingTime);
            }
        }

        private string _ImageSavingFolder;
        public string ImageSavingFolder
        {
            get { return _ImageSavingFolder; }
            set
            {
                SetPropertyValue(ref _ImageSavingFolder, value, () => ImageSavingFolder);
            }
        }
    }
}
