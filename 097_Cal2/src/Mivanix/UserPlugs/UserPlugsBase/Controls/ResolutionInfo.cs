/*
 * A bindable pair of a Diameter label and its Resolution value; each setter goes through
 * SetPropertyValue with the property name, so bound views are told when either value changes.
 */
using System;
using Cal2.Windows.Mvvm;

namespace Cal2.UserPlugs.UserPlugsBase.Controls
{
    public class ResolutionInfo : SimpleViewModel
    {

        private String _Diameter;
        public String Diameter
        {
            get { return _Diameter; }
            set { this.SetPropertyValue(ref _Diameter, value, "Diameter"); }
        }

        private double _Resolution;
        public double Resolution
        {
            get { return _Resolution; }
            set { this.SetPropertyValue(ref _Resolution, value, "Resolution"); }
        }


    }
}
