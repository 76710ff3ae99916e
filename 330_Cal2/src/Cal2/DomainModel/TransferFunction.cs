/*
 * Defines the selectable transfer functions (linear, square root and square) as fixed values, each
 * with an integer ID, an internal type name and a localized description. The static constructor
 * creates them once, and GetTransferFunctiontItems returns the three real ones in ID order 1, 2,
 * 3. ToString shows Description, and the operators compare IDs only.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
	/// <summary>
	/// 模式
	/// </summary>
	[Serializable]
	public struct TransferFunction
	{
		private int _ID;
		/// <summary>
		/// 唯一标识
		/// </summary>
		public int ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

		private String _TypeName;
		public String TypeName
		{
			get { return _TypeName; }
			set { _TypeName = value; }
		}

		private String _Desc;
		public String Description
		{
			get
			{
				// A value never given a description, such as default(TransferFunction), reports
				// the Unknow description instead of null.
				if (_Desc == null)
					_Desc = Unknow.Description;
				return _Desc;
			}
			set { _Desc = value; }
		}

		private static TransferFunction _Unknow;
		/// <summary>
		/// 未知
		/// </summary>
		public static TransferFunction Unknow
		{
			get { return _Unknow; }
		}

		private static TransferFunction _Linear;
		/// <summary>
		/// 线性
		/// </summary>
		public static TransferFunction Linear
		{
			get { return _Linear; }
		}

		private static TransferFunction _Square;
		/// <summary>
		/// 平方
		/// </summary>
		public static TransferFunction Square
		{
			get { return _Square; }
		}

		private static TransferFunction _SquareRoot;
		/// <summary>
		/// 平方根
		/// </summary>
		public static TransferFunction SquareRoot
		{
			get { return _SquareRoot; }
		}

		static TransferFunction()
		{
			// The second argument is a fixed internal name and is not localized; only the third
			// comes from LanguageHelper.
			_Unknow = new TransferFunction(0, "_Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
			_Linear = new TransferFunction(1, "Linear", LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_LINEAR"));
			_SquareRoot = new TransferFunction(2, "SquareRoot", LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_SQUAREROOT"));
			_Square = new TransferFunction(3, "Square", LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_SQUARE"));
		}
		public static List<TransferFunction> GetTransferFunctiontItems()
		{
			// Unknow is left out, and the fields are added in ID order 1, 2, 3 rather than in the
			// order the properties are declared.
			List<TransferFunction> temp = new List<TransferFunction>();
			temp.Add(_Linear);
			temp.Add(_SquareRoot);
			temp.Add(_Square);
			return temp;
		}

		private TransferFunction(int id, String typeName, String desc)
		{
			_ID = id;
			_TypeName = typeName;
			_Desc = desc;
		}
		public override string ToString()
		{
			return this.Description;
		}
		/// <summary>
		/// Equality is decided by ID; TypeName and Description are not compared.
		/// </summary>
		public static bool operator ==(TransferFunction t1, TransferFunction t2)
		{
			if (t1 != null && t2 != null)
			{
				return t1.ID == t2.ID;
			}
			else if (t1 == null && t2 == null)
				return true;
			else
				return false;
		}
		public static bool operator !=(TransferFunction t1, TransferFunction t2)
		{
			if (t1 != null && t2 != null)
				return !(t1.ID == t2.ID);
			else if (t1 == null && t2 == null)
				return false;
			else
				return true;
		}
	}
}
