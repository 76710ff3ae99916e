/*
 * Backs a dialog that shows a list of reading images and lets the user resize them, with each
 * command wired to one of the methods below. The width moves in steps of 20 between the two
 * constants. It starts at the minimum, so 20 presses take it from 400 to 800. OK ends the dialog
 * by passing true to the base class close request.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using System.Collections.Generic;

namespace Cal2.Wpf.Modules.TestProgramBase.Camera
{
    public class ShowReadingImageViewModel : ViewModel
    {
        public const double ImageMaxWidth = 800;//设备读数图像最大宽度
        public const double ImageMinWidth = 400;//设备读数图像最小宽度
        /// <summary>
        /// The width starts at the lower bound, so at first only the widen command has an effect.
        /// </summary>
        private double _ImageWidth = ImageMinWidth;

        private List<ImageOfReading> _ImageInfoList;

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand AddCameraWidthCommand { get; private set; }
        public IDelegateCommand DecreaseCameraWidthCommand { get; private set; }

        public double ImageWidth
        {
            get { return _ImageWidth; }
            set { SetPropertyValue(ref _ImageWidth, value, "ImageWidth");}
        }

        public List<ImageOfReading> ImageInfoList
        {
            get { return _ImageInfoList; }
            set { SetPropertyValue(ref _ImageInfoList, value, () => ImageInfoList); }
        }

        public ShowReadingImageViewModel(List<ImageOfReading> images)
        {
            OKCommand = new DelegateCommand(OK);
            AddCameraWidthCommand = new DelegateCommand(AddCameraWidth);
            DecreaseCameraWidthCommand = new DelegateCommand(DecreaseCameraWidth);
            ImageInfoList = images;
        }

        public void AddCameraWidth()
        {
            // The bound is checked before the step is added. From any multiple of 20 starting at
            // 400, the width stops at exactly 800.
            if (ImageWidth < ImageMaxWidth)
            {
                ImageWidth += 20;
            }
        }

        public void DecreaseCameraWidth()
        {
            // This mirrors the widen step: from 400 plus a multiple of 20, shrinking stops at
            // exactly 400.
            if (ImageWidth > ImageMinWidth)
            {
                ImageWidth -= 20;
            }
        }

        public void OK()
        {
            RaiseCloseRequest(true);
        }
    }
}
