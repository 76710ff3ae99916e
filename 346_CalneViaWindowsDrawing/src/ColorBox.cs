/*
 * A color picker control made of an owner-drawn drop-down list and a button that opens the
 * standard color dialog. The constructor fills the list with the named colors found on Color by
 * reflection, then a fixed palette of custom colors, and selects the first entry. Each list entry
 * is drawn as a swatch followed by a name, or by an RGB text for unnamed colors. Picking from the
 * list or from the dialog updates the current color and raises SelectedItemChanged. Setting Color
 * from code first appends an unknown color, then selects it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing
{
    [DefaultEvent("SelectedItemChanged")]
    internal class ColorBox : UserControl
    {
        public event SelectedColorChangedHandler SelectedItemChanged;

        private System.ComponentModel.IContainer components = null;
        private ComboBox cboColor;
        private Button btnColor;

        public ColorBox()
        {
            InitializeComponent();
            this._WebColors = this.GetWebColors();
            // _Colors and cboColor.Items are appended together, in the same order, everywhere in
            // this control. This keeps a combo box item index valid as an index into _Colors,
            // which the draw handler relies on.
            for (int i = 0; i < _WebColors.Length; i++)
            {
                _Colors.Add(_WebColors[i]);
                cboColor.Items.Add(_WebColors[i]);
            }
            for (int i = 0; i < _CustomColors.Length; i++)
            {
                _Colors.Add(_CustomColors[i]);
                cboColor.Items.Add(_CustomColors[i]);
            }
            // Moving the selection from -1 to 0 raises SelectedIndexChanged, so _CurrentColor
            // starts as the first list entry rather than the Transparent field default.
            cboColor.SelectedIndex = 0;
            this.FontChanged += new EventHandler(ColorBox_FontChanged);
        }

        /// <summary>
        /// Keeps the button square and flush against the right edge of the combo box when the font
        /// changes, since the combo height can change with it.
        /// </summary>
        void ColorBox_FontChanged(object sender, EventArgs e)
        {
            this.cboColor.Font = this.Font;
            this.btnColor.Left = cboColor.Left + cboColor.Width;
            this.btnColor.Height = cboColor.Height;
            this.btnColor.Width = cboColor.Height;
        }

        /// <summary>
        /// Reads each public property of Color whose type is Color and takes its static value,
        /// which yields the named colors such as Red; the order is whatever reflection returns.
        /// </summary>
        private Color[] GetWebColors()
        {
            List<Color> TempColors = new List<Color>();
            Type type = typeof(Color);
            PropertyInfo[] info = type.GetProperties();

            for (int i = 0; i < info.Length; i++)
            {
                if (info[i].PropertyType == typeof(Color))
                {
                    TempColors.Add((Color)(info[i].GetValue(null, null)));
                }
            }
            Color[] colors = TempColors.ToArray();
            return colors;
        }

        private Color _CurrentColor = Color.Transparent;
        public Color Color
        {
            get
            {
                return _CurrentColor;
            }
            set
            {
                // Contains uses Color equality, which also compares whether a color is named.
                // FromArgb(255,0,0) is therefore not matched to Red and gets its own entry in both
                // lists.
                if (!this.cboColor.Items.Contains(value))
                {
                    this._Colors.Add(value);
                    cboColor.Items.Add(value);
                }
                this.cboColor.SelectedItem = value;
                this._CurrentColor = value;
                cboColor.Refresh();
            }
        }
        private string _CurrentColorName = "Transparent";

        private List<Color> _Colors = new List<Color>();
        private Color[] _WebColors = null;
        private Color[] _CustomColors = 
        {
                    Color.White,Color.FromArgb(255,192,192),Color.FromArgb(255,224,192),
                    Color.FromArgb(255,255,192),Color.FromArgb(192,255,192),Color.FromArgb(192,255,255),
                    Color.FromArgb(192,192,255),Color.FromArgb(255,192,255),Color.FromArgb(224,224,224),
                    Color.FromArgb(255,128,128),Color.FromArgb(255,192,128),Color.FromArgb(255,255,128),
                    Color.FromArgb(128,255,128),Color.FromArgb(128,255,255),Color.FromArgb(128,128,255),
                    Color.FromArgb(255,128,255),Color.Silver,Color.Red,Color.FromArgb(255,128,0),Color.Yellow,
                    Color.Lime,Color.Cyan,Color.Blue,Color.Fuchsia,Color.Gray,Color.FromArgb(192,0,0),
                    Color.FromArgb(192,64,0), Color.FromArgb(192,192,0),Color.FromArgb(0,192,0),
                    Color.FromArgb(0,192,192),Color.FromArgb(0,0,192),Color.FromArgb(192,0,192),
                    Color.FromArgb(64,64,64),Color.Maroon,Color.FromArgb(128,64,0),Color.Olive,
                    Color.Green, Color.Teal,Color.Navy,Color.Purple,Color.Black,Color.FromArgb(64,0,0),
                    Color.FromArgb(128,64,64), Color.FromArgb(64,64,0), Color.FromArgb(0,64,0),
                    Color.FromArgb(0,64,64), Color.FromArgb(0,0,64), Color.FromArgb(64,0,64)
               };


        /// <summary>
        /// Draws one entry as a black-framed swatch 1.62 times as wide as it is high, with the name
        /// to its right. With 22-pixel bounds the swatch is 18 high and 29.16 wide, and the text
        /// starts 5 pixels past it.
        /// </summary>
        private void cboColor_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to paint, so nothing is drawn in that case.
            if (e.Index >= 0)
            {
                Graphics g = e.Graphics;
                e.DrawBackground();
                //绘制颜色
                RectangleF rect1 = new RectangleF(e.Bounds.X + 2, e.Bounds.Y + 2, (e.Bounds.Height - 4) * 1.62f, e.Bounds.Height - 4);
                RectangleF rect2 = new RectangleF(rect1.X + rect1.Width + 5, e.Bounds.Y + 2, cboColor.Width, cboColor.Font.GetHeight());
                StringFormat strfmt = new StringFormat();
                strfmt.Alignment = StringAlignment.Near;
                using (Brush brush = new SolidBrush(_Colors[e.Index]))
                {
                    g.FillRectangle(brush, rect1);
                    g.DrawRectangle(Pens.Black, rect1.X, rect1.Y, rect1.Width, rect1.Height);
                    //绘制颜色名
                    string colorName = _Colors[e.Index].Name;

                    // A named color reports its name, while an unnamed color reports its ARGB
                    // value in hex, which starts with FF when the color is opaque.
                    // FromArgb(255,192,192) is therefore shown as RGB(255,192,192).
                    if (_Colors[e.Index].Name.ToUpper().Substring(0, 2) == "FF")
                    {
                        colorName = "RGB(" + _Colors[e.Index].R + "," + _Colors[e.Index].G + "," + _Colors[e.Index].B + ")";
                    }
                    g.DrawString(colorName, cboColor.Font, new SolidBrush(Color.Black), rect2, strfmt);
                    e.DrawFocusRectangle();
                }
            }
        }

        private void cboColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            this._CurrentColor = (Color)(cboColor.SelectedItem);
            this._CurrentColorName = this._CurrentColor.Name;

            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(sender, e);
            }
            this.Refresh();
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            ColorDialog cd = new ColorDialog();
            if (cd.ShowDialog() == DialogResult.OK)
            {
                Color selectedColor = cd.Color;
                // A dialog color not yet in the list is appended to both lists before it is
                // selected, which keeps their indexes aligned.
                if (!cboColor.Items.Contains(selectedColor))
                {
                    this._Colors.Add(selectedColor);
                    cboColor.Items.Add(selectedColor);
                }
                cboColor.SelectedItem = selectedColor;

                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(sender, e);
                }
                cboColor.Refresh();
            }
            cd.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 257-pixel combo box with a 22-pixel square button at its right. Equal minimum
        /// and maximum heights pin the control at 22 pixels high.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorBox));
            this.cboColor = new System.Windows.Forms.ComboBox();
            this.btnColor = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cboColor
            // 
            this.cboColor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.cboColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboColor.FormattingEnabled = true;
            this.cboColor.Location = new System.Drawing.Point(0, 0);
            this.cboColor.Name = "cboColor";
            this.cboColor.Size = new System.Drawing.Size(257, 22);
            this.cboColor.TabIndex = 5;
            this.cboColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cboColor_DrawItem);
            this.cboColor.SelectedIndexChanged += new System.EventHandler(this.cboColor_SelectedIndexChanged);
            // 
            // btnColor
            // 
            this.btnColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btnColor.Image = ((System.Drawing.Image)(resources.GetObject("btnColor.Image")));
            this.btnColor.Location = new System.Drawing.Point(257, 0);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new System.Drawing.Size(22, 22);
            this.btnColor.TabIndex = 6;
            this.btnColor.UseVisualStyleBackColor = true;
            this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // ColorBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.btnColor);
            this.Controls.Add(this.cboColor);
            this.MaximumSize = new System.Drawing.Size(1024, 22);
            this.MinimumSize = new System.Drawing.Size(0, 22);
            this.Name = "ColorBox";
            this.Size = new System.Drawing.Size(281, 22);
            this.ResumeLayout(false);
        }
    }
}
