using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    /// <summary>
    /// An IPv4 address edited as four parts; ToString joins them with dots.
    /// </summary>
    public class IpAddressInfo : SimpleViewModel
    {
        private string _Part1;
        private string _Part2;
        private string _Part3;
        private string _Part4;
        private bool _IsPart1Focused;

        public string Part1
        {
            get { return _Part1; }
            set { SetPropertyValue(ref _Part1, value, () => Part1); }
        }

        public string Part2
        {
            get { return _Part2; }
            set { SetPropertyValue(ref _Part2, value, () => Part2); }
        }

        public string Part3
        {
            get { return _Part3; }
            set { SetPropertyValue(ref _Part3, value, () => Part3); }
        }

        public string Part4
        {
            get { return _Part4; }
            set { SetPropertyValue(ref _Part4, value, () => Part4); }
        }

        /// <summary>
        /// Whether the editor puts the caret in the first part.
        /// </summary>
        public bool IsPart1Focused
        {
            get { return _IsPart1Focused; }
            set { SetPropertyValue(ref _IsPart1Focused, value, () => IsPart1Focused); }
        }

        /// <summary>
        /// True when the four parts make a valid IPv4 address.
        /// </summary>
        public bool IsFormatCorrect()
        {
            return IPAddressValidateHelper.IsValidIPv4(ToString());
        }

        public override string ToString()
        {
            return string.Join(".", Part1, Part2, Part3, Part4);
        }
    }
}
