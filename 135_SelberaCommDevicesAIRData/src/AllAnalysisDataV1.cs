/*
 * Bundles a captured image, its timestamp and type with a GageAnalysis result; the only
 * constructor requires the image type.
 */
using System;

namespace Selbera.Comm.Devices.AIR.Data
{
    public class AllAnalysisDataV1
    {

        public AllAnalysisDataV1(ImageDataType imageType) 
        {
            ImageType = imageType;
        }
        public DateTime Timestamp { get; set; }
        public byte[] ImageData { get; set; }
        public ImageDataType ImageType {get; set;}
        public GageAnalysis AllAnalysisResult { get; set; }
    }
}
