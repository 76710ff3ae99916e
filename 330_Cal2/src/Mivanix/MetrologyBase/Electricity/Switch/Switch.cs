/*
 * Represents a switch state as a PhysicalQuantity whose Value is 1 for on, 0 for off and -1 for
 * empty. Values created through CreateInstance or the double constructor are stored as they are.
 */
namespace Cal2.MetrologyBase.Electricity.Switch
{
    using Unit = Selbera.Domain.Unit;

    using System;
    using Cal2.Wpf.ModuleBase.Localization;
    using Selbera.Domain;
    using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;

    /// <summary>
    /// 开关
    /// </summary>
    [Serializable]
    public class Switch : PhysicalQuantity
    {
        /// <summary>
        /// Returns a new instance with Value -1 on each call.
        /// </summary>
        public static Switch Empty
        {
            get { return new Switch(-1); }
        }
        /// <summary>
        /// 构造
        /// </summary>
        public Switch() { }

        /// <summary>
        /// A null argument gives -1, true gives 1 and false gives 0.
        /// </summary>
        public Switch(bool? isOn)
        {
            if (!isOn.HasValue)
                this.Value = -1;
            else if (isOn.Value)
                this.Value = 1;
            else
                this.Value = 0;
        }

        public Switch(double value)
        {
            this.Value = value;
        }

        /// <summary>
        /// The unit is ignored because a switch value carries no unit.
        /// </summary>
        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Switch(value);
        }

        public bool IsEmpty()
        {
            return this.Value == -1;
        }

        /// <summary>
        /// Any Value other than 1 or 0, such as -1 or 2, is shown as "---".
        /// </summary>
        public override string ToString()
        {
            if (this.Value == 1)
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_ON");
            if (this.Value == 0)
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_OFF");
            return "---";
        }
    }
}
