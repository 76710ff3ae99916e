/*
 * Wraps a face-recognition library behind one engine that detects faces, turns them into encodings
 * and compares them. The constructor finds the model folder under the application base directory
 * and checks that it holds the needed model files before creating the recognizer. Extract returns
 * face encodings as a JSON array, and Compare reads two such strings back and scores them by their
 * closest pair. Both dispose every encoding they create.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Cal2.Device.Base.FaceRecognition;
using Cal2.Device.Interfaces.Others;
using FaceRecognitionDotNet;
using Newtonsoft.Json;

namespace Cal2.Device.FaceRecognition
{
    public sealed class DlibFaceEngine : IFaceEngine
    {
        private readonly FaceRecognitionDotNet.FaceRecognition _FaceRecognition;

        /// <summary>
        /// Fails fast: a missing folder or model file throws here, so the recognizer is never built
        /// with partial models.
        /// </summary>
        public DlibFaceEngine()
        {
            var modelDirectory = GetModelPath();
            if (!HasRequiredModels(modelDirectory, out var missingFile))
            {
                throw new ArgumentException("Missing model file: " + missingFile);
            }
            if (string.IsNullOrWhiteSpace(modelDirectory))
                throw new ArgumentException("modelDirectory is required.", nameof(modelDirectory));

            if (!Directory.Exists(modelDirectory))
                throw new DirectoryNotFoundException(modelDirectory);

            _FaceRecognition = FaceRecognitionDotNet.FaceRecognition.Create(modelDirectory);
            // Compare treats a distance at or below this value as a match.
            DefaultMatchThreshold = 0.4f; 
        }

        IList<FaceDetection> IFaceDetector.Detect(Bitmap bitmap)
        {
            if (bitmap == null) throw new ArgumentNullException(nameof(bitmap));

            using (var img = FaceRecognitionDotNet.FaceRecognition.LoadImage(bitmap))
            {
                // Each location is copied into a FaceDetection, keeping the detector's confidence.
                var locs = _FaceRecognition.FaceLocations(img).ToArray();

                var res = new List<FaceDetection>(locs.Length);
                foreach (var l in locs)
                {
                    res.Add(new FaceDetection(l.Left, l.Top, l.Right, l.Bottom, l.Confidence));
                }

                return res;
            }
        }

        string IFaceEmbedder.Extract(Bitmap bitmap, IList<FaceDetection> faceDetections = null)
        {
            if (bitmap == null) throw new ArgumentNullException(nameof(bitmap));

            using (var img = FaceRecognitionDotNet.FaceRecognition.LoadImage(bitmap))
            {
                FaceRecognitionDotNet.Location[] locations;

                // With no detections given, faces are found again on this image. Given detections
                // keep only their box and lose their confidence.
                if (faceDetections == null)
                {
                    locations = _FaceRecognition.FaceLocations(img).ToArray();
                }
                else
                {
                    locations = faceDetections
                        .Select(d => new FaceRecognitionDotNet.Location(d.Left, d.Top, d.Right, d.Bottom))
                        .ToArray();
                }

                // One encoding per location. With no faces the result is an empty array, which
                // serializes as "[]".
                var encs = _FaceRecognition
                    .FaceEncodings(img, locations)
                    .ToArray();

                try
                {
                    return JsonConvert.SerializeObject(encs);
                }
                finally
                {
                    foreach (var e in encs) e?.Dispose();
                }
            }
        }

        public float DefaultMatchThreshold { get; private set; }

        /// <summary>
        /// Never throws. Null, empty or unreadable input and any failure give NaN and no match.
        /// </summary>
        FaceMatchResult IFaceComparer.Compare(string first, string second)
        {
            FaceRecognitionDotNet.FaceEncoding[] encs1 = null;
            FaceRecognitionDotNet.FaceEncoding[] encs2 = null;
            try
            {
                // Encoding values are read as doubles rather than decimals.
                var settings = new JsonSerializerSettings
                {
                    FloatParseHandling = FloatParseHandling.Double
                };

                encs1 = JsonConvert.DeserializeObject<FaceRecognitionDotNet.FaceEncoding[]>(first, settings);
                encs2 = JsonConvert.DeserializeObject<FaceRecognitionDotNet.FaceEncoding[]>(second, settings);

                if (encs1 == null || encs2 == null)
                    return new FaceMatchResult(double.NaN, false);

                var list1 = encs1.ToList();
                var list2 = encs2.ToList();

                if (list1.Count == 0 || list2.Count == 0)
                    return new FaceMatchResult(double.NaN, false);

                // Starts high so that the first distance found always replaces it.
                double bestDist = double.MaxValue;

                // Scores every encoding in the second set against all of the first and keeps the
                // smallest distance. For example, distances of 0.55 and 0.38 give 0.38, which is
                // at or below 0.4 and so a match.
                foreach (var e2 in list2)
                {
                    var dists = FaceRecognitionDotNet.FaceRecognition.FaceDistances(list1, e2);
                    foreach (var d in dists)
                    {
                        if (d < bestDist)
                            bestDist = d;
                    }
                }

                var isMatch = bestDist <= DefaultMatchThreshold;
                return new FaceMatchResult(bestDist, isMatch);
            }
            catch (Exception)
            {
                return new FaceMatchResult(double.NaN, false);
            }
            finally
            {
                // The encodings may be only partly deserialized when an exception occurs, so each
                // array is checked for null before disposal.
                if (encs1 != null) foreach (var e in encs1) e?.Dispose();
                if (encs2 != null) foreach (var e in encs2) e?.Dispose();
            }
        }

        public void Dispose()
        {
            _FaceRecognition?.Dispose();
        }

        /// <summary>
        /// Checks the files in the listed order and reports only the first one missing. A blank
        /// directory is reported as "model directory".
        /// </summary>
        private bool HasRequiredModels(string modelDirectory, out string missingFile)
        {
            missingFile = null;

            if (string.IsNullOrWhiteSpace(modelDirectory))
            {
                missingFile = "model directory";
                return false;
            }

            var required = new[]
            {
                "shape_predictor_5_face_landmarks.dat",
                "mmod_human_face_detector.dat",
                "dlib_face_recognition_resnet_model_v1.dat"
            };

            foreach (var file in required)
            {
                var path = Path.Combine(modelDirectory, file);
                if (!File.Exists(path))
                {
                    missingFile = file;
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Resolves to Configs/DlibModel/Model under the application base directory, without
        /// checking that it exists.
        /// </summary>
        private string GetModelPath()
        {
            var baseDir = AppContext.BaseDirectory;

            var modelPath = Path.Combine(
                baseDir,
                "Configs",
                "DlibModel",
                "Model"
            );

            return modelPath;
        }
    }
}
