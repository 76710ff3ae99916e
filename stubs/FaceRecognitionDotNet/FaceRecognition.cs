// Stand-in for FaceRecognitionDotNet (the dlib face engine; no registry here serves it, nor its
// native dlib library and trained models). A face engine is a device: this one finds no face in
// any image, so it gives no locations and no encodings. Distances between encodings that the
// caller already holds are computed for real (Euclidean distance).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace FaceRecognitionDotNet
{
    /// <summary>
    /// The face engine: detection, encoding and comparison.
    /// </summary>
    public sealed class FaceRecognition : IDisposable
    {
        private FaceRecognition(string directory)
        {
            Directory = directory;
        }

        /// <summary>
        /// The folder of the model files.
        /// </summary>
        public string Directory { get; }

        /// <summary>
        /// Creates the engine over the model files of the folder.
        /// </summary>
        public static FaceRecognition Create(string directory)
        {
            if (directory == null)
            {
                throw new ArgumentNullException(nameof(directory));
            }
            return new FaceRecognition(directory);
        }

        /// <summary>
        /// Wraps a bitmap as an image for the engine.
        /// </summary>
        public static Image LoadImage(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException(nameof(bitmap));
            }
            return new Image(bitmap.Width, bitmap.Height);
        }

        /// <summary>
        /// The faces found in the image. No dlib detector is present here: none is found.
        /// </summary>
        public IEnumerable<Location> FaceLocations(Image image)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }
            return Enumerable.Empty<Location>();
        }

        /// <summary>
        /// The encodings of the faces at the locations. No dlib encoder is present here: no face
        /// is encoded.
        /// </summary>
        public IEnumerable<FaceEncoding> FaceEncodings(Image image, IEnumerable<Location> knownFaceLocation = null)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }
            return Enumerable.Empty<FaceEncoding>();
        }

        /// <summary>
        /// The Euclidean distance from each encoding to the one compared with.
        /// </summary>
        public static IEnumerable<double> FaceDistances(IEnumerable<FaceEncoding> faceEncodings, FaceEncoding faceToCompare)
        {
            if (faceEncodings == null)
            {
                throw new ArgumentNullException(nameof(faceEncodings));
            }
            if (faceToCompare == null)
            {
                throw new ArgumentNullException(nameof(faceToCompare));
            }
            return faceEncodings.Select(e => FaceDistance(e, faceToCompare)).ToList();
        }

        /// <summary>
        /// The Euclidean distance between two encodings of the same length.
        /// </summary>
        public static double FaceDistance(FaceEncoding faceEncoding, FaceEncoding faceToCompare)
        {
            double[] a = faceEncoding.GetRawEncoding();
            double[] b = faceToCompare.GetRawEncoding();
            if (a.Length != b.Length)
            {
                throw new ArgumentException("The encodings differ in length.");
            }
            double sum = 0;
            for (int i = 0; i < a.Length; i++)
            {
                double d = a[i] - b[i];
                sum += d * d;
            }
            return Math.Sqrt(sum);
        }

        /// <summary>
        /// Releases the engine.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// An image handed to the engine.
    /// </summary>
    public sealed class Image : IDisposable
    {
        internal Image(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Width in pixels.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public int Height { get; }

        /// <summary>
        /// Releases the image.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A face box in pixels, with the detector's confidence.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// Initializes a box from its edges.
        /// </summary>
        public Location(int left, int top, int right, int bottom)
            : this(left, top, right, bottom, 0)
        {
        }

        /// <summary>
        /// Initializes a box from its edges and confidence.
        /// </summary>
        public Location(int left, int top, int right, int bottom, double confidence)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            Confidence = confidence;
        }

        /// <summary>
        /// Left edge.
        /// </summary>
        public int Left { get; }

        /// <summary>
        /// Top edge.
        /// </summary>
        public int Top { get; }

        /// <summary>
        /// Right edge.
        /// </summary>
        public int Right { get; }

        /// <summary>
        /// Bottom edge.
        /// </summary>
        public int Bottom { get; }

        /// <summary>
        /// The detector's confidence.
        /// </summary>
        public double Confidence { get; }
    }

    /// <summary>
    /// The encoding of one face, a vector of numbers; serializable, so a caller can store it and
    /// read it back.
    /// </summary>
    [Serializable]
    public sealed class FaceEncoding : ISerializable, IDisposable
    {
        private readonly double[] _encoding;

        private FaceEncoding(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            _encoding = (double[])info.GetValue("_Encoding", typeof(double[]));
        }

        /// <summary>
        /// The numbers of the encoding.
        /// </summary>
        public double[] GetRawEncoding()
        {
            return (double[])_encoding.Clone();
        }

        /// <summary>
        /// Writes the numbers of the encoding.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_Encoding", _encoding);
        }

        /// <summary>
        /// Releases the encoding.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
