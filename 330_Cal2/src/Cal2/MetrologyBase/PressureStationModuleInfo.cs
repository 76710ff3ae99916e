/*
 * Extends SwitchableModuleInfo with two kinds of switchable pressure module. Control modules are
 * described by physical position, range index and an auto-switching flag; measure modules are
 * described by a position string. Both build their display text from their own fields plus the
 * inherited Range, and both override Equals to compare the fields that identify a selection.
 * Properties here write their fields directly rather than through SetPropertyValue.
 */
using System;
using System.Text;
using Cal2.Core;
using System.Xml.Serialization;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    public class SwitchableControlModuleInfo : SwitchableModuleInfo
    {
        /// <summary>
        /// 可切换压力控制类模块的物理位置
        /// </summary>
        private PressureModulePosition _Position;
        public PressureModulePosition Position
        {
            get
            {
                return _Position;
            }

            set
            {
                _Position = value;
            }
        }
        /// <summary>
        /// Starts at 1 and is stored as given, with no range check.
        /// </summary>
        private int _RangeIndex = 1;
        /// <summary>
        /// 压力量程索引
        /// </summary>
        public int RangeIndex
        {
            get
            {
                return _RangeIndex;
            }

            set
            {
                _RangeIndex = value;
            }
        }
        private bool _IsAuto = false;
        /// <summary>
        /// 自动切换使能
        /// </summary>
        public bool IsAuto
        {
            get
            {
                return _IsAuto;
            }

            set
            {
                _IsAuto = value;
            }
        }
        public override string ToString()
        {
            // A null or empty range falls back to the base text.
            if(Range != null && !Range.IsEmpty())
            {
                // The text is built as a position prefix, then Auto: if enabled, then the range.
                // For example, ExternalA with IsAuto gives ExtA - Auto: followed by the range
                // text. A position not listed in the switch gets no prefix.
                string strMode = IsAuto ? "Auto:" : string.Empty;
                switch(Position)
                {
                    case PressureModulePosition.InternalHigh:
                        strMode = "IntH - " + strMode;
                        break;
                    case PressureModulePosition.InternalLow:
                        strMode = "IntL - " + strMode;
                        break;
                    case PressureModulePosition.ExternalA:
                        strMode = "ExtA - " + strMode;
                        break;
                    case PressureModulePosition.ExternalB:
                        strMode = "ExtB - " + strMode;
                        break;
                }
                return strMode + Range.ToString();
            }
            
            return base.ToString();
        }
        /// <summary>
        /// Two control modules match when position, range index, auto flag and range are all equal.
        /// The other's Range must be non-null, so an instance with a null Range is not equal even
        /// to itself. SerialNumber is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SwitchableControlModuleInfo)
            {
                SwitchableControlModuleInfo info = (SwitchableControlModuleInfo)obj;
                return info.Position == Position &&
                       info.RangeIndex == RangeIndex &&
                       info.IsAuto == IsAuto &&
                       info.Range != null && info.Range.Equals(Range);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
    public class SwitchableMeasureModuleInfo : SwitchableModuleInfo
    {
        /// <summary>
        /// 可切换压力控制类模块的物理通路位置
        /// </summary>
        private string _Position;
        public string Position
        {
            get
            {
                return _Position;
            }

            set
            {
                _Position = value;
            }
        }

        /// <summary>
        /// Position must be set before this is called, because it is read without a null check.
        /// AUTO and FAST, matched case-sensitively, map to their localized labels; any other value
        /// gets the fixed label followed by the position. A non-empty range is appended after a
        /// colon.
        /// </summary>
        public override string ToString()
        {
            string strMode = string.Empty;
            if (Position.Equals("AUTO"))
                strMode = LanguageHelper.Instance.GetString("LANG_LABDEVICE_MEASURETYPE_AUTO");
            else if (Position.Equals("FAST"))
                strMode = LanguageHelper.Instance.GetString("LANG_LABDEVICE_MEASURETYPE_FAST");
            else
                strMode = LanguageHelper.Instance.GetString("LANG_LABDEVICE_MEASURETYPE_FIXED") + Position.ToString();
            if (Range != null && !Range.IsEmpty())
            {
                return strMode + ":" + Range.ToString();
            }
            
            return strMode;
        }

        /// <summary>
        /// Measure modules match on the position string and the inherited SerialNumber only; Range
        /// is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SwitchableMeasureModuleInfo)
            {
                SwitchableMeasureModuleInfo info = (SwitchableMeasureModuleInfo)obj;
                return info.Position == Position &&
                    info.SerialNumber == SerialNumber;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
