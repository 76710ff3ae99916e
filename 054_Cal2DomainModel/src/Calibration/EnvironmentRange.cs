/*
 * Stores an environmental range as a Down and an Up bound and converts it to and from text.
 * ToString and GetAverage both format with GetDecimal, which uses the larger decimal count of the
 * two bounds. ConvertToUpDown fills the bounds from a bracketed pair split on a tilde, and
 * Standardization rounds the bounds and keeps Down at or below Up.
 */
using System.Linq;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration
{
    [System.Serializable]
    public class EnvironmentRange : SimpleViewModel
    {
        private double _Up = 0;
        public double Up
        {
            get { return _Up; }
            set { SetPropertyValue(ref _Up, value, "Up"); }
        }

        private double _Down = 0;
        public double Down
        {
            get { return _Down; }
            set { SetPropertyValue(ref _Down, value, "Down"); }
        }

        public EnvironmentRange()
        { }

        public EnvironmentRange(double up, double down)
        {
            this.Up = up;
            this.Down = down;
        }
        public override string ToString()
        {
            int dec = GetDecimal();
            // Produces "(Down, separator, Up)", where the separator is localised text; with Down
            // 20 and Up 25.5 both bounds are written with one decimal.
            return string.Format("({0}{1}{2})", Down.ToString(string.Format("f{0}", dec)), Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_PROFILE_ENVIRONMENTRANGESTRING"), Up.ToString(string.Format("f{0}", dec)));
        }

        /// <summary>
        /// Counts the digits after '.' in each bound's default string and keeps the larger count,
        /// so Down 20 and Up 25.5 give max(0, 1) = 1. The starting value of 1 is returned only when
        /// an exception is logged.
        /// </summary>
        private int GetDecimal()
        {

            int dec = 1;
            try
            {

                var decDown = this.Down.ToString().Contains('.') ? this.Down.ToString().Split('.').LastOrDefault().Length : 0;
                var decUp = this.Up.ToString().Contains('.') ? this.Up.ToString().Split('.').LastOrDefault().Length : 0;
                dec = System.Math.Max(decDown, decUp);
                return dec;

            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return dec;
            }
        }

        /// <summary>
        /// 依測試項目設定的幾位小數去呈現資料
        /// 計算後取平均只到環境要求小數位
        /// </summary>
        public string GetAverage()
        {
            double avg;
            int dec = GetDecimal();
            // For Down 20.1 and Up 25.5 the midpoint is 22.8 and the decimal count is 1, giving
            // "22.8"; a NaN midpoint returns "0".
            avg = (Up + Down) / 2;
            if (!double.IsNaN(avg))
                return avg.ToString(string.Format("f{0}", dec));
            else
                return "0";
        }

        public void Standardization()
        {
            this.Down = System.Math.Round(this.Down, 2);
            this.Up = System.Math.Round(this.Up, 2);
            // Reversed bounds collapse to one value: Down 30 and Up 25 both become 25.
            if (this.Down > this.Up)
            {
                this.Down = this.Up;
            }
        }
       
        public EnvironmentRange ConvertToUpDown(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Replace("(", "");
                str = str.Replace(")", "");
                // The ASCII tilde is replaced by the full-width one so that either separator
                // splits the text. At least two parts are needed, and any parts after the second
                // are ignored.
                str = str.Replace('~', '～');
                string[] temp = str.Split('～');
                if (temp != null && temp.Count() > 1)
                {
                    double down;
                    // A failed parse leaves 0 in the variable, and that 0 is then assigned to the
                    // bound; only a parsed NaN is skipped. The method changes and returns this
                    // instance.
                    double.TryParse(temp[0], out down);
                    double up;
                    double.TryParse(temp[1], out up);
                    if (!double.IsNaN(down)) this.Down = down;
                    if (!double.IsNaN(up)) this.Up = up;
                    return this;
                }
                else return null;
            }
            else return null;         
        }
    }
}
