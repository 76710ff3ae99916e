/*
 * Solution device contract for an instrument recognizer. It can start recognition, read either a
 * bare value or a full RecognizeResult, save a captured image, set camera parameters and the
 * target object, and clear that object. ReadValue and ReadResult share the same optional
 * arguments: Preview mode, one collection per recognition, and no set point.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Interfaces.Base;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 智能读数仪接口，
    /// </summary>
    [DeviceInterfaceAttribute(3000, "IInstrumentRecognizer", "Instrument Recognizer", "LANG_DEVICE_INTERFACES_INSTRUMENT_RECOGNIZER", 100, "Pressure", "LANG_DEVICE_INTERFACES_GROUP_PRESSURE", "LANG_LABDEVICE_TECHNICALINDICATOR_NO1,LANG_LABDEVICE_TECHNICALINDICATOR_NO2,LANG_LABDEVICE_TECHNICALINDICATOR_NO3", "PRESSURE:6750,Instrument Recognizer,LANG_SOLUTIONDEVICE_ARGUMENT_INSTRUMENTRECOGNIZER", "TEMPERATURE:6700,Instrument Recognizer,LANG_SOLUTIONDEVICE_ARGUMENT_INSTRUMENTRECOGNIZER", "ELECTRICAL:6710,Instrument Recognizer,LANG_SOLUTIONDEVICE_ARGUMENT_INSTRUMENTRECOGNIZER", "PROCESS:6750,Instrument Recognizer,LANG_SOLUTIONDEVICE_ARGUMENT_INSTRUMENTRECOGNIZER")]
    public interface IInstrumentRecognizer : ISolutionDevice
    {
        int Count { get; }
        byte[] ShowingMapData { get; }
        byte[] ValueMapData { get; }
        bool IsStartReading { get;}
        void StartRecognizer();
        /// <summary>
        /// 智能读数结果
        /// </summary>
        /// <param name="collectCount">每次识别连续采集次数</param>
        double ReadValue(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Preview, int collectCount = 1,
                double? setPoint = null);
        /// <summary>
        /// Takes the same defaults as ReadValue but returns a RecognizeResult object instead of a
        /// double; because setPoint is nullable, leaving it out passes null.
        /// </summary>
        RecognizeResult ReadResult(ReadingModeOfIntelligentRecognizer readingMode = ReadingModeOfIntelligentRecognizer.Preview, int collectCount = 1,
                double? setPoint = null);
        /// <summary>
        /// 拍照并保存图像
        /// </summary>
        void SaveCaptureImage(string filePath);

        /// <summary>
        /// SetCameraParameter and SetTargetObjectInfo return void; only ClearObjectInfo reports
        /// success as a bool.
        /// </summary>
        void SetCameraParameter(AutoCameraParameter parameter);
        void SetTargetObjectInfo(AutoReaderDutInfo meterInfo);
        bool ClearObjectInfo();
    }

}
