// The image classes of PresentationCore that the login's user list names (UserHelper.Initialize
// saves each user's e-signature through an encoder; User.ESignaturePicture reads it as a
// BitmapImage), with those members, so that the login's set-up (GlobalDAO.Initialize) runs under
// Mono. No image is decoded or encoded here: those members throw, as WPF's imaging is absent;
// a user without an e-signature (the factory database's admin) never reaches them. A pressure
// transmitter's power supply kinds (PressureTransmitterSupplyType, which New Instrument's dialog
// lists) each hold their wiring picture, a BitmapImage of a resource URI: the URI is kept, and
// nothing is read from it (WPF reads it when the picture is shown).
using System.Collections.Generic;
using System.IO;

namespace System.Windows.Media.Imaging
{
    /// <summary>WPF's image read from a stream between BeginInit and EndInit.</summary>
    public class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        /// <summary>WPF's image of the resource or file at the URI.</summary>
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        /// <summary>The URI the image is read from.</summary>
        public Uri UriSource { get; set; }

        /// <summary>The stream the image is read from.</summary>
        public Stream StreamSource { get; set; }

        public void BeginInit()
        {
        }

        /// <summary>WPF decodes the stream here; without WPF's imaging, it cannot.</summary>
        public void EndInit()
        {
            throw new NotSupportedException("Decoding an image needs WPF's imaging.");
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BitmapImage();
        }
    }

    /// <summary>One frame of an encoder's image.</summary>
    public abstract class BitmapFrame : BitmapSource
    {
        public static BitmapFrame Create(BitmapSource source)
        {
            throw new NotSupportedException("Framing an image needs WPF's imaging.");
        }
    }

    /// <summary>WPF's image encoder: the frames it writes and the stream it saves them to.</summary>
    public abstract class BitmapEncoder : System.Windows.Threading.DispatcherObject
    {
        private readonly List<BitmapFrame> frames = new List<BitmapFrame>();

        public IList<BitmapFrame> Frames
        {
            get { return frames; }
        }

        public void Save(Stream stream)
        {
            throw new NotSupportedException("Encoding an image needs WPF's imaging.");
        }
    }

    public sealed class BmpBitmapEncoder : BitmapEncoder
    {
    }

    public sealed class GifBitmapEncoder : BitmapEncoder
    {
    }

    public sealed class JpegBitmapEncoder : BitmapEncoder
    {
    }

    public sealed class PngBitmapEncoder : BitmapEncoder
    {
    }
}
