/*
 * Base type for point-marker settings that can be saved as data and rebuilt. The static factory
 * offers a data record to each known wrapper kind in turn and loads the data into the first kind
 * that accepts it. The virtual members do nothing here and are overridden by each kind.
 */
using System.Windows;
using Selbera.DynamicDataDisplay.Controls.Interfaces;
using Selbera.DynamicDataDisplay.Controls.ElementData;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.PointMarkers;

namespace Selbera.DynamicDataDisplay.Controls.Lines.PointMarkers
{
    public class PointMarkerWrapper : IDataExportable
    {
        /// <summary>
        /// The circle kind is tried before the text kind; if neither accepts the record, the result
        /// is null.
        /// </summary>
        public static PointMarkerWrapper CreateInstanceImportData(IChartElementData chartElementData)
        {
            PointMarkerWrapper result = null;

            if (result == null)
            {
                CircleMarkerWrapper cm = new CircleMarkerWrapper();
                if (cm.CanImportData(chartElementData))
                {
                    cm.ImportData(chartElementData);
                    result = cm;
                }
            }


            if (result == null)
            {
                TextMarkerWrapper tm = new TextMarkerWrapper();
                if (tm.CanImportData(chartElementData))
                {
                    tm.ImportData(chartElementData);
                    result = tm;
                }
            }

            return result;


        }
        /// <summary>
        /// The base returns null, which the scatter line skips when it builds its composite marker.
        /// </summary>
        public virtual DependencyObject CreatePointMarker(PointsGraphBase pointsGraph)
        {
            return null;
        }

        /// <summary>
        /// 判断可否转换
        /// </summary>
        /// <param name="chartElementData"></param>
        /// <returns></returns>
        protected virtual bool CanImportData(IChartElementData chartElementData)
        {
            return false;
        }

        public virtual IChartElementData ExportData()
        {
            return null;
        }
        public virtual void ImportData(IChartElementData chartElementData)
        {
        }
    }
}
