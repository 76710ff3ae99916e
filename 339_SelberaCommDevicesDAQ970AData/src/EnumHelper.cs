/*
 * Extension that turns an enum value into display text: the DescriptionAttribute text on its field
 * if there is one, otherwise the member name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Selbera.Comm.Devices.DAQ970A.Data
{
	public static class EnumHelper
	{
		public static string GetDescription(this Enum value)
		{
			FieldInfo field = value.GetType().GetField(value.ToString());
			object[] attributes = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
			if (attributes.Length > 0)
			{
				return ((DescriptionAttribute)attributes[0]).Description;
			}
			else return value.ToString();
		}
	}
}
