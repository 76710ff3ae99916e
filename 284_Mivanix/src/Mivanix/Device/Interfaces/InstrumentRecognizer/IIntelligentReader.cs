/*
 * Controls an instrument reader's recognition session. It covers the reading mode, read-only views
 * of the DUT region, recognition areas and scale arcs, test status, image quality and refresh
 * settings, meter type, focus point and scale index, plus a standby call. Two events report
 * cleared DUT info and changes to the scale-arc selection.
 */
using System;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Base.AutoCamera;
using System.Collections.ObjectModel;

namespace Cal2.Device.Interfaces.InstrumentRecognizer
{
    public interface IIntelligentReader
    {
        ReadingModeOfIntelligentRecognizer ReadingMode { get; set; }
        RecognizeDUTRegion RecognizeDUTRegion { get; }
        /// <summary>
        /// Both collections are ReadOnlyCollection, so callers can enumerate areas and arcs but
        /// cannot add or remove them through this interface.
        /// </summary>
        ReadOnlyCollection<RecognizeAreaInfo> RecognizeAreas { get; }
        ReadOnlyCollection<RecognizeScalArc> RecognizeScalArcs { get; }
        void SetTestStatus(AIRTestStatus airStatus);
        /// <summary>
        /// 是否自动改变图片质量，即识别时（包括回传图片），自动降图片质量，从而加快速度
        /// </summary>
        bool IsAutoChangeImageQuality { get; set; }
        /// <summary>
        /// Image quality is a plain int here, and the contract sets no range for it;
        /// SetImageQuality reports acceptance as a bool.
        /// </summary>
        int GetImageQuality();
        bool SetImageQuality(int imageQuality);
        /// <summary>
        /// 指定图像的刷新频率和质量
        /// </summary>
        /// <param name="refreshRate">刷新频率</param>
        /// <param name="quality">图像质量</param>
        void SpecifyImageRefreshRateAndQuality(int refreshRate, int quality, bool isForce = false);
        /// <summary>
        /// 设置DUT目表类型
        /// </summary>
        /// <param name="meterType">DUT目表类型</param>
        bool SetRecognizeMeterType(MeterType meterType);
        /// <summary>
        /// 设置AIR对焦位置
        /// </summary>
        bool SetRecognizeFocus(int x, int y);
        /// <summary>
        /// 获取指针式表当前的档位
        /// </summary>
        string GetRecognizeScalIndex();
        /// <summary>
        /// 设置指针式表的档位
        /// </summary>
        bool SetRecognizeScalIndex(string scalIndex);
        /// <summary>
        /// 设置识别器为空闲状态（只接受目标物请求）
        /// </summary>
        bool SetStandby();
        event EventHandler<AIRDUTInfoEventArgs> OnDutInfoClear;
        event EventHandler<AIRSelectScalArcEventArgs> OnSelectScalArcChanged;
    }
}
