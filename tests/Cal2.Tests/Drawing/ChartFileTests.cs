using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using BrasaVo.Common.Utils;
using Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData;
using Cal2.DynamicDataDisplay.Interfaces;
using CalneVia.Windows.Drawing;
using Microsoft.Research.DynamicDataDisplay;
using Xunit;

namespace Cal2.Tests.Drawing
{
    /// <summary>
    /// The chart data files that the plotter (314, .acd) and the chart (346, .Cht) save, read back
    /// through the type-restricting binder as their loaders set it up. The loaders themselves do not
    /// run here (the plotter is WPF; the chart's constructor needs its resources and a display),
    /// so each graph is built as its save code builds it.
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

        private static object LoadChartFile(byte[] file)
        {
            return Load(file, typeof(Line).Assembly.GetType("CalneVia.Windows.Drawing.SerializeChart"), typeof(Color), typeof(Point), typeof(PointF), typeof(Font));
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

        [Fact]
        public void AChartFileLoadsAndOtherTypesAreRefused()
        {
            object chart = Activator.CreateInstance(typeof(Line).Assembly.GetType("CalneVia.Windows.Drawing.SerializeChart"), true);
            Line line = new Line("L") { Font = new Font(FontFamily.GenericSansSerif, 9f) };
            line.AddPoints(new[] { new PointF(1, 2) });
            ((Dictionary<string, Line>)chart.GetType().GetProperty("LineCollection").GetValue(chart)).Add("L", line);
            ((Dictionary<string, Color>)chart.GetType().GetProperty("LineColors").GetValue(chart)).Add("L", Color.Red);

            object loaded = LoadChartFile(Save(chart));

            Line loadedLine = ((Dictionary<string, Line>)loaded.GetType().GetProperty("LineCollection").GetValue(loaded))["L"];
            Assert.Equal(new PointF(1, 2), loadedLine.Points[0]);
            Assert.Equal(9f, loadedLine.Font.Size);
            Assert.Equal(Color.Red.ToArgb(), ((Dictionary<string, Color>)loaded.GetType().GetProperty("LineColors").GetValue(loaded))["L"].ToArgb());
            Assert.Throws<SerializationException>(() => LoadChartFile(Save(new Hashtable { { "a", 1 } })));
        }
    }
}
