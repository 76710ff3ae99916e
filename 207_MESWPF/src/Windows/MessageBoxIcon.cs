/*
 * Supplies the icon choices for a message dialog as lazily created shared instances, each wrapping
 * a System.Drawing.Icon from the project resources, or null. Every preset is built once on its
 * first read under its own lock and returned on each later read. Several presets wrap the same
 * resource picture: Error, Hand and Stop use the critical image, Exclamation and Warning the
 * warning image, and Information and Asterisk the info image, while None and Question hold null.
 */
using System.Drawing;

using MES.WPF.Binding;
using Selbera.UserControls.Properties;

using Icon = System.Drawing.Icon;

namespace MES.WPF.Windows
{
    /// <summary>
    /// The private constructor limits instances to the presets. Pic, however, has a public setter,
    /// so assigning it on a preset changes the picture for every later user of that preset and
    /// raises a Pic change notification.
    /// </summary>
    public class MessageBoxIcon : BindableBase
    {
        private Icon _pic;
        private MessageBoxIcon(Icon icon)
        {
            this._pic = icon;
        }
        public Icon Pic
        {
            get
            {
                return _pic;
            }
            set
            {
                this._pic = value;
                OnPropertyChanged("Pic");
            }
        }
        /// <summary>
        /// Stays null until None is first read.
        /// </summary>
        private static MessageBoxIcon _None;
        public static MessageBoxIcon None
        {
            get
            {
                lock (_lockNone)
                {
                    if (_None == null)
                    {
                        // Pic is null for this preset.
                        _None = new MessageBoxIcon(null);
                    }
                }
                return _None;
            }
        }
        /// <summary>
        /// Static initializers run before any static member is used, so this lock exists before the
        /// None getter locks on it.
        /// </summary>
        private static object _lockNone = new object();
        private static MessageBoxIcon _Error;
        public static MessageBoxIcon Error
        {
            get
            {
                lock (_lockError)
                {
                    if (_Error == null)
                    {
                        // Error, Hand and Stop are three separate instances, though each wraps the
                        // same critical resource property.
                        _Error = new MessageBoxIcon(Resources.Messagebox_Critical);
                    }
                }
                return _Error;
            }
        }
        private static object _lockError = new object();
        private static MessageBoxIcon _Hand;
        public static MessageBoxIcon Hand
        {
            get
            {
                lock (_lockHand)
                {
                    if (_Hand == null)
                    {
                        _Hand = new MessageBoxIcon(Resources.Messagebox_Critical);
                    }
                }
                return _Hand;
            }
        }
        private static object _lockHand = new object();
        private static MessageBoxIcon _Stop;
        public static MessageBoxIcon Stop
        {
            get
            {
                lock (_lockStop)
                {
                    if (_Stop == null)
                    {
                        _Stop = new MessageBoxIcon(Resources.Messagebox_Critical);
                    }
                }
                return _Stop;
            }
        }
        private static object _lockStop = new object();
        private static MessageBoxIcon _Question;
        public static MessageBoxIcon Question
        {
            get
            {
                lock (_lockQuestion)
                {
                    if (_Question == null)
                    {
                        // Question also gets a null picture, so it differs from None only as a
                        // separate instance.
                        _Question = new MessageBoxIcon(null);
                    }
                }
                return _Question;
            }
        }
        private static object _lockQuestion = new object();
        private static MessageBoxIcon _Exclamation;
        public static MessageBoxIcon Exclamation
        {
            get
            {
                lock (_lockExclamation)
                {
                    if (_Exclamation == null)
                    {
                        // Exclamation and Warning are separate instances built from the same
                        // warning resource.
                        _Exclamation = new MessageBoxIcon(Resources.Messagebox_Warning);
                    }
                }
                return _Exclamation;
            }
        }
        private static object _lockExclamation = new object();
        private static MessageBoxIcon _Warning;
        public static MessageBoxIcon Warning
        {
            get
            {
                lock (_lockWarning)
                {
                    if (_Warning == null)
                    {
                        _Warning = new MessageBoxIcon(Resources.Messagebox_Warning);
                    }
                }
                return _Warning;
            }
        }
        private static object _lockWarning = new object();
        private static MessageBoxIcon _Information;
        public static MessageBoxIcon Information
        {
            get
            {
                lock (_lockInformation)
                {
                    if (_Information == null)
                    {
                        // Information and Asterisk are separate instances built from the same info
                        // resource.
                        _Information = new MessageBoxIcon(Resources.Messagebox_Info);
                    }
                }
                return _Information;
            }
        }
        private static object _lockInformation = new object();
        private static MessageBoxIcon _Asterisk;
        public static MessageBoxIcon Asterisk
        {
            get
            {
                lock (_lockAsterisk)
                {
                    if (_Asterisk == null)
                    {
                        _Asterisk = new MessageBoxIcon(Resources.Messagebox_Info);
                    }
                }
                return _Asterisk;
            }
        }
        /// <summary>
        /// Each preset has its own lock, so first reads of different presets do not wait on each
        /// other.
        /// </summary>
        private static object _lockAsterisk = new object();
    }
}
