using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
	[Serializable]
	public struct DataCollectorFilteringMethod
	{
		private int _ID;
		private string _TypeName;

		private static DataCollectorFilteringMethod _None = 
			new DataCollectorFilteringMethod(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
		private static DataCollectorFilteringMethod _Median = 
			new DataCollectorFilteringMethod(1, LanguageHelper.Instance.GetString("LANG_DOMAIN_FILTERINGMETHOD_MEDIAN"));
		private static DataCollectorFilteringMethod _Average = 
			new DataCollectorFilteringMethod(2, LanguageHelper.Instance.GetString("LANG_DOMAIN_FILTERINGMETHOD_AVERAGE"));

		#region ------ Static Methods ------

		public static List<DataCollectorFilteringMethod> GetAllMethods()
		{
			// None is left out of this list, so it is not offered for selection.
			return new List<DataCollectorFilteringMethod>() { _Median, _Average };
		}

		#endregion

		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		public string TypeName
		{
			get { return _TypeName; }
			set { _TypeName = value; }
		}

		#region ------ Static Properties ------

		public static DataCollectorFilteringMethod None
		{
			get { return _None; }
		}

		public static DataCollectorFilteringMethod Median
		{
			get { return _Median; }
		}

		public static DataCollectorFilteringMethod Average
		{
			get { return _Average; }
		}

		#endregion

		#region ------ Constructors ------

		/// <summary>
		/// Constructs with a specified type.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="typeName"></param>
		private DataCollectorFilteringMethod(int id, string typeName)
		{
			_ID = id;
			_TypeName = typeName;
		}

		#endregion
		#region ------ ToString ------

		/// <summary>
		/// Gets the string value of this type.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return TypeName;
		}

		#endregion

		/// <summary>
		/// Determines whether one type is equal to another type.
		/// </summary>
		/// <param name="t1"></param>
		/// <param name="t2"></param>
		/// <returns></returns>
		public static bool operator ==(DataCollectorFilteringMethod t1, DataCollectorFilteringMethod t2)
		{
			return t1.ID == t2.ID;
		}

		/// <summary>
		/// Determines whether a type is not equal to another type.
		/// </summary>
		/// <param name="t1"></param>
		/// <param name="t2"></param>
		/// <returns></returns>
		public static bool operator !=(DataCollectorFilteringMethod t1, DataCollectorFilteringMethod t2)
		{
			return t1.ID != t2.ID;
		}

		/// <summary>
		/// Determines whether the specified object is equal to this instance.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			try
			{
				DataCollectorFilteringMethod t = (DataCollectorFilteringMethod)obj;
				// A boxed value of another type, or null, fails the cast and lands in the catch.
				return this.ID == t.ID;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the hash code for this type.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Parse this instance by id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static DataCollectorFilteringMethod Parse(int id)
		{
			var list = GetAllMethods();
			return list.FirstOrDefault(t => t.ID == id);
		}
	}

}
