/*
 * A text box for positive numbers: key presses other than digits, '.', '-' and backspace are
 * dropped, and on leaving the box any text that does not parse, or parses to zero or less, is
 * replaced by "1". Value parses the text on each read.
 */
using System;
using System.Windows.Forms;

namespace CalneVia.Windows.Drawing
{
    class NumericBox : TextBox
    {
        private double _Value = 0;
        private string _ValidChars = "1234567890.-";

        public NumericBox()
            : base()
        {
            this.KeyPress += new KeyPressEventHandler(NumericBox_KeyPress);
            this.Leave += new EventHandler(NumericBox_Leave);
        }

        /// <summary>
        /// A '-' can be typed, but a negative value is reset to 1 here.
        /// </summary>
        private void NumericBox_Leave(object sender, EventArgs e)
        {
            double value;
            if (!double.TryParse(this.Text, out value))
            {
                this.Text = "1";
            }
            else
            {
                if (value <= 0)
                    this.Text = "1";
            }
        }

        /// <summary>
        /// Gets or sets the value in the control.
        /// </summary>
        public double Value
        {
            // Returns 0 when the text does not parse; TryParse also overwrites _Value on every
            // read.
            get
            {
                if (double.TryParse(this.Text, out _Value))
                {
                    return _Value;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                this.Text = value.ToString();
            }
        }

        private void NumericBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled stops the character from reaching the box; code 8 is backspace.
            if ((_ValidChars.IndexOf(e.KeyChar) < 0) && ((byte)e.KeyChar != 8))
            {
                e.Handled = true;
            }
        }
    }
}
