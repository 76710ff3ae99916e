/*
 * Defines content models that ModalDialogViewModel can show in its content area. All derive from
 * an empty abstract base, so the question-dialog factories accept any of them. TextBlockViewModel
 * wraps one string, and the other classes carry text, numeric values, units and preformatted
 * strings that raise change notification for a bound view.
 */
namespace Cal2.Wpf.ModuleBase.Views
{
    using Cal2.Windows.Mvvm;

    /// <summary>
    /// 文本类
    /// </summary>
    public abstract class ModalDialogContentViewModelBase : ViewModel
    {
    }

    public class TextBlockViewModel : ModalDialogContentViewModelBase
    {
        public TextBlockViewModel(string text)
        {
            // Assigns through the property, so the initial text goes through SetPropertyValue like
            // any later update.
            this.Text = text;
        }

        private string _Text;
        
        public string Text
        {
            get { return _Text; }
            set { SetPropertyValue(ref _Text, value, () => Text); }
        }
    }

    /// <summary>
    /// Data holder: nothing here computes from Value, Unit or IsAsc; they are only stored and
    /// announced to bindings.
    /// </summary>
    public class NoElectricContactActionViewModel : ModalDialogContentViewModelBase
    {
        private string _ContentText;

        public string ContentText
        {
            get { return _ContentText; }
            set { SetPropertyValue(ref _ContentText, value, () => ContentText); }
        }

        private double _Value;

        public double Value
        {
            get { return _Value; }
            set { SetPropertyValue(ref _Value, value, () => Value); }
        }


        private string _Unit;

        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => Unit); }
        }

        private bool _IsAsc;

        public bool IsAsc
        {
            get { return _IsAsc; }
            set { SetPropertyValue(ref _IsAsc, value, () => IsAsc); }
        }
    }

    /// <summary>
    /// The string properties carry preformatted reference temperature and deviation texts, while
    /// Value, Unit and Decimals are stored beside them as raw data.
    /// </summary>
    public class SecondControlTempMessageBoxViewModel : ModalDialogContentViewModelBase
    {
        private string _RefTemperatureString;

        public string RefTemperatureString
        {
            get { return _RefTemperatureString; }
            set { SetPropertyValue(ref _RefTemperatureString, value, () => RefTemperatureString); }
        }


        private string _ControlDeviationString;

        public string ControlDeviationString
        {
            get { return _ControlDeviationString; }
            set { SetPropertyValue(ref _ControlDeviationString, value, () => ControlDeviationString); }
        }


        private string _ToleranceOfControlDeviationString;

        public string ToleranceOfControlDeviationString
        {
            get { return _ToleranceOfControlDeviationString; }
            set { SetPropertyValue(ref _ToleranceOfControlDeviationString, value, () => ToleranceOfControlDeviationString); }
        }

        private string _ContentText;

        public string ContentText
        {
            get { return _ContentText; }
            set { SetPropertyValue(ref _ContentText, value, () => ContentText); }
        }

        private double _Value;

        public double Value
        {
            get { return _Value; }
            set { SetPropertyValue(ref _Value, value, () => Value); }
        }

        private string _Unit;

        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => Unit); }
        }

        private int _Decimals;

        public int Decimals
        {
            get { return _Decimals; }
            set { SetPropertyValue(ref _Decimals, value, () => Decimals); }
        }

        /// <summary>
        /// Maps Decimals to a .NET custom numeric format: 0 gives "0", 1 gives "0.0", 2 gives
        /// "0.00", and any other value, including negatives, gives three places; for example,
        /// 12.3456 with Decimals 2 formats as "12.35".
        /// </summary>
        private string NumStringFormat 
        {
            get 
            {
                switch(Decimals){
                    case 0:
                        return "0";
                    case 1:
                        return "0.0";
                    case 2:
                        return "0.00";
                    default:
                        return "0.000";
                }
            }
        
        }
    }

    /// <summary>
    /// 内容提示类
    /// </summary>
    public class ContentModalDialogContentViewModel : ModalDialogContentViewModelBase
    {
        /// <summary>
        /// Holds any object, unlike TextBlockViewModel's string, for dialog content that is not
        /// plain text.
        /// </summary>
        private object _Content;

        public object Content
        {
            get { return _Content; }
            set { SetPropertyValue(ref _Content, value, () => Content); }
        }
    }
}
