namespace Cal2.Wpf.Modules.TestProgramBase
{
	partial class UcChart
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.chart1 = new CalneVia.Windows.Drawing.Chart();
			this.SuspendLayout();
			// 
			// chart1
			// 
			this.chart1.AutoTraceLineTimerEnabled = false;
			this.chart1.AutoTraceLineTimerInterval = 15;
			this.chart1.AxisColor = System.Drawing.Color.Black;
			this.chart1.AxisFont = new System.Drawing.Font("Cambria", 9F);
			this.chart1.AxisWidth = 1F;
			this.chart1.BackColor = System.Drawing.Color.White;
			this.chart1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.chart1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.chart1.CaptionFont = new System.Drawing.Font("Cambria", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chart1.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.chart1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chart1.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chart1.GridCellHeight = 30;
			this.chart1.GridCellWidth = 30;
			this.chart1.GridLineColor = System.Drawing.Color.Gainsboro;
			this.chart1.GridLineVisible = true;
			this.chart1.GridLineWidth = 1F;
			this.chart1.ImportButtonVisible = false;
			this.chart1.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
			this.chart1.Language = CalneVia.Windows.Drawing.Language.English;
			this.chart1.Location = new System.Drawing.Point(0, 0);
			this.chart1.MapEnabled = true;
			this.chart1.MapSize = new System.Drawing.Size(150, 100);
			this.chart1.MapVisible = false;
			this.chart1.MouseCrossLineVisible = true;
			this.chart1.Name = "chart1";
			this.chart1.PaletteMovingSpeed = 1;
			this.chart1.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;
			this.chart1.Size = new System.Drawing.Size(538, 375);
			this.chart1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
			this.chart1.TabIndex = 0;
			this.chart1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			this.chart1.XCaption = "Time(s)";
			this.chart1.XCoordinateDirectionVertical = false;
			this.chart1.XDecimalPalces = 0;
			this.chart1.XOriginValue = 0D;
			this.chart1.XScale = 10D;
			this.chart1.XZoomScale = 2;
			this.chart1.YCaption = "Pressure";
			this.chart1.YDecimalPalces = 2;
			this.chart1.YOriginValue = 0D;
			this.chart1.YScale = 1D;
			this.chart1.YZoomScale = 2;
			// 
			// UcChart
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chart1);
			this.Name = "UcChart";
			this.Size = new System.Drawing.Size(538, 375);
			this.ResumeLayout(false);

		}

		private CalneVia.Windows.Drawing.Chart chart1;
	}
}
