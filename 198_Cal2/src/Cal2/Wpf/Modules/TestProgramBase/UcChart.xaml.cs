/*
 * Wraps a WinForms chart of pressure over time. Init puts the origin 45 pixels in from the left
 * and bottom and drops all lines.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cal2.Wpf.ModuleBase.Messaging;

namespace Cal2.Wpf.Modules.TestProgramBase
{
	public partial class UcChart : UserControl
	{
		public UcChart()
		{
			InitializeComponent();

		}
		public void Init()
		{
			chart1.Palette.OriginLocation = new Point(45, chart1.Palette.Height - 45);
			chart1.Lines.Clear();

		}
		public void Clear()
		{ 
			chart1.Lines.Clear();
		}
		/// <summary>
		/// Redraws after every single point.
		/// </summary>
		public void AppendPoints(string line, PointF p)
		{
			chart1.AppendPoints(line, p);

			chart1.Refresh();
		}

		/// <summary>
		/// Appends all the points before a single redraw, then calls FullScreen.
		/// </summary>
		public void AppendPoints(string line, List<PointF> pList)
		{
			for (int i = 0; i < pList.Count; i++)
				chart1.AppendPoints(line, pList[i]);
			chart1.Refresh();
			chart1.FullScreen();
		}

	}
}
