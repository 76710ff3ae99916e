using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using BrasaVo.Common.Utils;
using Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData;
using Cal2.DynamicDataDisplay.Interfaces;
using Microsoft.Research.DynamicDataDisplay;
using Xunit;

namespace Cal2.Tests.Drawing
{
    /// <summary>
    /// The chart data files that the plotter (314, .acd) saves, read back through the
    /// type-restricting binder as its loader sets it up. The loader itself does not run here (the
    /// plotter is WPF), so the graph is built as its save code builds it.
    /// </summary>
    public class ChartFileTests
    {
        private static byte[] Save(object graph)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, graph);
                return ms.ToArray();
            }
        }

        private static object Load(byte[] file, Type root, params Type[] extraTypes)
        {
            Type binder = typeof(BinarySerializationHelper).GetNestedType("AllowedTypesBinder", BindingFlags.NonPublic);
            BinaryFormatter formatter = new BinaryFormatter { Binder = (SerializationBinder)Activator.CreateInstance(binder, root, extraTypes) };
            return formatter.Deserialize(new MemoryStream(file));
        }

        private static object LoadPlotterFile(byte[] file)
        {
            return Load(file, typeof(IChartElementData), typeof(System.Windows.Vector), typeof(DataRect));
        }

        [Fact]
        public void APlotterFileLoadsAndOtherTypesAreRefused()
        {
            PointData point = new PointData { YValue = 1.5, TimeAt = new DateTime(2024, 1, 2), TimeLong = TimeSpan.FromSeconds(3) };
            PlotterData plotter = new PlotterData
            {
                FollowSize_Data = point,
                Lines_DataCollection = new List<IChartElementData> { new LineData { Name = "L", DataSource_DataCollection = new List<IChartElementData> { point, null } } },
                MarkLines_DataCollection = new List<IChartElementData> { new MarkLineData { MarkPoint_Data = point, MarkTextLocationShift = new System.Windows.Vector(1, 2) } },
                Viewport_Visible = new DataRect(0, 1, 2, 3),
            };

            PlotterData loaded = (PlotterData)LoadPlotterFile(Save(plotter));

            LineData line = (LineData)((List<IChartElementData>)loaded.Lines_DataCollection)[0];
            Assert.Equal(1.5, ((PointData)((List<IChartElementData>)line.DataSource_DataCollection)[0]).YValue);
            Assert.Equal(2, ((MarkLineData)((List<IChartElementData>)loaded.MarkLines_DataCollection)[0]).MarkTextLocationShift.Y);
            Assert.Equal(3, loaded.Viewport_Visible.Height);
            Assert.Throws<SerializationException>(() => LoadPlotterFile(Save(new Hashtable { { "a", 1 } })));
        }
    }
}
