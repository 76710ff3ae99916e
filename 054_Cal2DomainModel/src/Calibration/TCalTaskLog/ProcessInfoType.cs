/*
 * Defines a small fixed set of log-entry kinds, each an ID byte plus a display name, and a WPF
 * converter that paints an entry red when its kind is an error. The five kinds are built once in
 * the static constructor and exposed through read-only static properties. GetProcessInfoTypes and
 * Parse look them up from those five. Equality and hashing use only the ID, so two values with the
 * same ID but different names compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;

namespace Cal2.DomainModel.Calibration.TCalTaskLog
{ 
    /// <summary>
    /// Can be used directly in XAML as a markup extension; ProvideValue hands out a fresh converter
    /// each time, and the converter keeps no state.
    /// </summary>
    [ValueConversion(typeof(ProcessInfoType),typeof(Brush))]
    public class InfoTypeToBrushConverter :MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Black is the fallback for null, for values of any other type and for kinds that are
            // not errors; only kinds whose IsError is true turn red.
            var brush = Brushes.Black;
            if (value != null && value is ProcessInfoType && ((ProcessInfoType)value).IsError)
            {
                brush = Brushes.Red;
            }
            return brush;
        }

        /// <summary>
        /// One-way only: converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new InfoTypeToBrushConverter();
        }
    }

    [Serializable()]
    public struct ProcessInfoType
    {
        private byte _ID;
        private string _Name;

        public byte ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// 是否是错误信息
        /// </summary>
        public bool IsError
        {
            get
            {
                // Only IDs 40 and 50 count, which are the Error and CommError kinds built in the
                // static constructor; a kind created with any other ID is never an error.
                return ID == 40 || ID == 50;
            }
        }

        private static ProcessInfoType _General;

        public static ProcessInfoType General
        {
            get { return ProcessInfoType._General; }
        }

        private static ProcessInfoType _ChartPoint;

        public static ProcessInfoType ChartPoint
        {
            get { return ProcessInfoType._ChartPoint; }
        }

        private static ProcessInfoType _ChannelData;

        public static ProcessInfoType ChannelData
        {
            get { return ProcessInfoType._ChannelData; }
        }

        private static ProcessInfoType _Error;

        public static ProcessInfoType Error
        {
            get { return ProcessInfoType._Error; }
        }

        private static ProcessInfoType _CommError;

        public static ProcessInfoType CommError
        {
            get { return ProcessInfoType._CommError; }
        }

        public ProcessInfoType(byte id, string name)
        {
            _ID = id;
            _Name = name;
        }

        /// <summary>
        /// Runs before the first access to any static member, so General through CommError are
        /// already filled in when they are read.
        /// </summary>
        static ProcessInfoType()
        {
            _General = new ProcessInfoType(10, "普通");
            _ChartPoint = new ProcessInfoType(20, "曲线点");
            _ChannelData = new ProcessInfoType(30, "通道数据");
            _Error = new ProcessInfoType(40, "错误");
            _CommError = new ProcessInfoType(50, "数据错误");
        }


        /// <summary>
        /// Builds a new list on each call, so callers may change it without touching the static
        /// kinds; the order follows ascending ID.
        /// </summary>
        public static List<ProcessInfoType> GetProcessInfoTypes()
        {
            return new List<ProcessInfoType> { _General, _ChartPoint, _ChannelData, _Error, _CommError };
        }

        public static ProcessInfoType Parse(byte id)
        {
            // An unknown ID yields default(ProcessInfoType), with ID 0 and a null Name, instead of
            // an exception. For example, Parse(40) returns Error and Parse(41) returns the default
            // value.
            return GetProcessInfoTypes().FirstOrDefault(t => t.ID == id);
        }

        #region 操作符重载

        /// <summary>
        /// Compares IDs only; Name plays no part.
        /// </summary>
        public static bool operator ==(ProcessInfoType p1, ProcessInfoType p2)
        {
            return p1.ID == p2.ID;
        }

        public static bool operator !=(ProcessInfoType p1, ProcessInfoType p2)
        {
            return p1.ID != p2.ID;
        }

        #endregion 操作符重载

        #region 扩展方法

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing throws for null or for an object that is not a ProcessInfoType, and the
                // catch turns either case into false.
                var data = (ProcessInfoType) obj;
                return (this.ID == data.ID);
            }
            catch
            {
                return false;
            }

        }

        public override int GetHashCode()
        {
            // The byte ID widens to int, which matches Equals because Equals also looks at the ID
            // alone.
            return this.ID;
        }

        #endregion
    }

}
