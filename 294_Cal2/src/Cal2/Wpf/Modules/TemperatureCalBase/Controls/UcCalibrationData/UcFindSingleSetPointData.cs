/*
 * Shows the round-trip measurement data for one set point and one cycle. A change to
 * SetPointDatas, CycleIndex or SetPointId reruns the lookup. The lookup finds the point's final
 * result by InnerID and places the entry at CycleIndex in Content. When any input is missing,
 * nothing matches, the index is out of range or the lookup throws, Content becomes
 * NullSetPointData.Null, so the view always shows some data object.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Controls.UcCalibrationData
{
    /// <summary>
    /// 查找指定测量点及循环次数测量数据的内容控件。
    /// </summary>
    public class UcFindSingleSetPointData : ContentControl
    {
        #region Static Fields

        /// <summary>
        /// <see cref="SetPointDatas"/>的依赖属性。
        /// </summary>
        public static readonly DependencyProperty SetPointDatasProperty =
            DependencyProperty.Register("SetPointDatas", typeof(IEnumerable), typeof(UcFindSingleSetPointData),
                new PropertyMetadata(null, RefreshCallback));

        /// <summary>
        /// <see cref="CycleIndex"/>的依赖属性。
        /// </summary>
        public static readonly DependencyProperty CycleIndexProperty =
            DependencyProperty.Register("CycleIndex", typeof(int), typeof(UcFindSingleSetPointData),
                new PropertyMetadata(-1, RefreshCallback));

        /// <summary>
        /// <see cref="SetPointId"/>的依赖属性。
        /// </summary>
        public static readonly DependencyProperty SetPointIdProperty =
            DependencyProperty.Register("SetPointId", typeof(string), typeof(UcFindSingleSetPointData),
                new PropertyMetadata(string.Empty, RefreshCallback));

        #endregion

        #region Instance Properties

        /// <summary>
        /// 获取或设置测量点数据的集合。
        /// </summary>
        /// <value>多点测量数据的集合。</value>
        public IEnumerable SetPointDatas
        {
            get { return (IEnumerable) GetValue(SetPointDatasProperty); }
            set { SetValue(SetPointDatasProperty, value); }
        }
        
        /// <summary>
        /// 获取或设置循环次数。
        /// </summary>
        /// <value>循环次数的序号。</value>
        public int CycleIndex
        {
            get { return (int) GetValue(CycleIndexProperty); }
            set { SetValue(CycleIndexProperty, value); }
        }

        /// <summary>
        /// 获取或设置测量点的唯一标识。
        /// </summary>
        /// <value>测量点唯一标识。</value>
        public string SetPointId
        {
            get { return (string) GetValue(SetPointIdProperty); }
            set { SetValue(SetPointIdProperty, value); }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Shared change callback for all three properties, so the lookup runs again after any one
        /// of them is set.
        /// </summary>
        private static void RefreshCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uc = d as UcFindSingleSetPointData;
            if(uc==null)
                return;

            try
            {
                // CycleIndex defaults to -1 and SetPointId to empty, so no lookup runs until both
                // have been set.
                if (uc.SetPointDatas != null && uc.CycleIndex > -1 && !string.IsNullOrEmpty(uc.SetPointId))
                {
                    // OfType lets a non-generic collection of mixed items be searched, since only
                    // SetPointDataBase entries can match.
                    var datas = uc.SetPointDatas.OfType<object>();
                    if (datas != null)
                    {
                        var obj = datas.FirstOrDefault(t =>
                        {
                            var setPointData = t as SetPointDataBase;
                            // If CalibrationPoint is null, an exception is thrown here and caught
                            // below, giving the placeholder.
                            return setPointData != null && setPointData.CalibrationPoint.InnerID == uc.SetPointId;
                        });

                        var finalResult = obj as TemperatureDUTSetPointDataFinalResultBase;
                        // Count > CycleIndex keeps the index in range; for example, 2 round trips
                        // allow CycleIndex 0 or 1.
                        if (finalResult != null && finalResult.RoundTripSetPointData != null &&
                            finalResult.RoundTripSetPointData.Count > uc.CycleIndex)
                        {

                            // Return skips the fallback assignment below.
                            uc.Content = finalResult.RoundTripSetPointData[uc.CycleIndex];
                            return;
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached after any failed check or swallowed exception, replacing whatever Content
            // held before.
            uc.Content = NullSetPointData.Null;
        }

        #endregion
    }
}
