/*
 * Models a measurement unit record with its type, aliases and conversion coefficient, plus a
 * static registry of all loaded units. Initialize stores the given list as the registry and then
 * rebuilds PressureUnit's cache, so it must run before any PressureUnit lookup or GetUnit call.
 * Two units are equal when Type, Name and SubType match, and GetHashCode uses the same fields.
 * Name matching in IsEquals normalizes case but keeps a leading lowercase m or p, so milli- and
 * mega-prefixed names stay distinct. UnitConverter reads Coefficient and BaseUnit from these
 * objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Xml.Serialization;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Cal2.Wpf.ModuleBase;

namespace Cal2.MetrologyBase
{
	[Serializable]
	public class Unit
	{
		private static Unit _Empty;
		private static List<Unit> _AllUnits = new List<Unit>();

        /// <summary>
        /// 用來標記相依性的屬性, 存放與此項單位相依的單位的 (ItemParameterItem)Collection.
        /// 任何Dependency資料建議使用DependencyService來操作,此Collection只是UI繫結和內部維護用
        /// </summary>
        [NonSerialized] //此屬性不需要序列化
        [XmlIgnore]
        private ICollection<Unit> _DependencyUnits;

        // 存放Base單位的欄位
        [XmlIgnore]
        private Unit _BaseUnit;

            /// <summary>
		/// 為空單位.給Pressure,Flow 的建構式使用.
		/// </summary>
		public static Unit Empty
		{
			get { return _Empty; }
		}

		/// <summary>
		/// 取代舊UnitID (資料庫欄位)
		/// </summary>
		public string NewUnitID { get; set; }

		/// <summary>
		/// 取代舊BaseUnitID (資料庫欄位)
		/// </summary>
		public string NewBaseUnitID { get; set; }

		/// <summary>
		/// 單位型態.有Pressure,Temp...
		/// </summary>
		public string Type { get; set; }

		/// <summary>
		/// 子單位型態.Gauge, Absoulte等之類的津文字.
		/// </summary>
		public string SubType { get; set; }

		/// <summary>
		/// 單位名稱.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 別名.單位的別名逗號相隔.
		/// </summary>
		public string AliasName { get; set; }

		/// <summary>
		/// 轉換係數.B-A中的移項係數
		/// </summary>
		public string Coefficient { get; set; }

		/// <summary>
		/// 是否為自訂單位
		/// </summary>
		public bool IsCustom { get; set; }

		/// <summary>
		/// 是否為已刪除單位
		/// </summary>
		public bool IsDelete { get; set; }

		/// <summary>
		/// 表示此Unit有無支援轉換. "0"為不支援轉換.
		/// </summary>
		public byte SupportConvert { get; set; }

		/// <summary>
		/// 用來標記相依性的屬性,
		/// 任何Dependency資料建議使用DependencyService來操作,此Collection只是UI繫結和內部維護用
		/// </summary>
		[XmlIgnore]
		public virtual ICollection<Unit> DependencyUnits
		{
			get
			{
				return _DependencyUnits;
			}
			set
			{
				_DependencyUnits = value;
			}
		}

		/// <summary>
		/// 目前單位的基底單位
		/// </summary>
		[XmlIgnore]
		public virtual Unit BaseUnit
		{
			get
			{
				return _BaseUnit;
			}
			set
			{
				_BaseUnit = value;
			}
		}
       

        // UnitID 只是Unit資料表中的連續編碼,用來代表某一個單位,並不適合與其他資料表做連動, 因為使用者 匯出/匯入 此資料表時仍然無法確保UnitID會保有
		public long UnitID { get; set; }

        // BaseUnitID 與 UnitID 一樣只用於查詢一個單位互相依賴的單位是哪一個單位 (Ex: psi單位的基底是PSFG單位, 則 psi.BaseUnitID為 PSFG.UnitID)
        [NotMapped]
        public Nullable<long> BaseUnitID { get; set; }

		public Unit()
		{
			DependencyUnits = new List<Unit>();
		}

		static Unit()
		{
			// The shared empty unit has UnitID -1 and null Type and SubType. PressureUnit returns
			// it when a lookup fails.
			_Empty = new Unit()
			{
				UnitID = -1,
				NewUnitID = "",
				Name = "",
				AliasName = "",
			};
		}

		public override string ToString()
		{
			return Name;
		}

		public static bool operator ==(Unit r1, Unit r2)
		{
			// The casts to object avoid recursing into this operator when testing for null. Two
			// nulls are equal, and a null and a non-null are not.
			if((object)r1 != null && (object)r2 != null)
			{
				return
					r1.Type == r2.Type &&
					r1.Name == r2.Name &&
					r1.SubType == r2.SubType;
			}
			else if ((object)r1 == null && (object)r2 == null)
				return true;
			else
				return false;
		}

		public static bool operator !=(Unit r1, Unit r2)
		{
			if ((object)r1 != null && (object)r2 != null)
				return r1.Type != r2.Type ||
					 r1.Name != r2.Name ||
					 r1.SubType != r2.SubType;
			else if ((object)r1 == null && (object)r2 == null)
				return false;
			else
				return true;
		}
       
		public override bool Equals(object obj)
		{
			if (obj is Unit)
			{
				Unit t = (Unit)obj;
				return t == this;
			}
			else
			{
				return false;
			}
		}

		public bool IsEquals(string value)
		{
			
			if(String.IsNullOrEmpty(value))
				return false;

			// Both sides go through UnitStringToUpper, so "MPA" matches a unit named MPa, while
			// "mpa" becomes "mPA" and does not.
			string temp = UnitStringToUpper(value);
			if (temp == UnitStringToUpper(Name))
				return true;

			// Aliases are compared with the same case rules as the name. A null AliasName means no
			// aliases.
			string[] aliasNames = (AliasName ?? string.Empty).Split(',');
			if (aliasNames != null && aliasNames.Length > 0)
			{
				foreach (var alias in aliasNames)
					if (UnitStringToUpper(alias) == temp) return true;
			}
			return false;
		}

		/// <summary>
		/// Upper-cases a unit string but keeps a lowercase first letter m or p, and a lone "a". For
		/// example, "mbar" gives "mBAR" while "Mbar" gives "MBAR", and "psi" gives "pSI" while
		/// "PSI" stays as it is.
		/// </summary>
		public string UnitStringToUpper(string unitString)
		{
			if (String.IsNullOrEmpty(unitString))
				return string.Empty;
			else if (unitString.Length == 1)
			{
				if (unitString == "a")
					return unitString;
				else
					return unitString.ToUpper();
			}
			else if (unitString[0] == 'm')
				return "m" + unitString.ToUpper().Substring(1);
			else if (unitString[0] == 'p')
				return "p" + unitString.ToUpper().Substring(1);
			else
				return unitString.ToUpper();
		}

		/// <summary>
		/// Mirrors UnitStringToUpper: it lower-cases but keeps a leading uppercase M or P and a
		/// lone "A", so "MPa" gives "Mpa".
		/// </summary>
		public string UnitStringToLower(string unitString)
		{
			if (String.IsNullOrEmpty(unitString))
				return string.Empty;
			else if (unitString.Length == 1)
			{
				if (unitString == "A")
					return unitString;
				else
					return unitString.ToLower();
			}
			else if (unitString[0] == 'M')
				return "M" + unitString.ToLower().Substring(1);
			else if (unitString[0] == 'P')
				return "P" + unitString.ToLower().Substring(1);
			else
				return unitString.ToLower();
		}

		public override int GetHashCode()
		{
			// Based on the same fields as ==.
			unchecked
			{
				int hash = 17;
				hash = hash * 31 + (Type == null ? 0 : Type.GetHashCode());
				hash = hash * 31 + (Name == null ? 0 : Name.GetHashCode());
				hash = hash * 31 + (SubType == null ? 0 : SubType.GetHashCode());
				return hash;
			}
		}

		public static bool IsEmpty(Unit unit)
		{
			// This has a side effect: a unit with a positive UnitID and no NewUnitID gets the ID
			// copied into NewUnitID. For example, UnitID 5 becomes "5" and the unit is not empty,
			// while Empty itself (ID -1, "") stays empty.
			if (unit.UnitID > 0 && String.IsNullOrEmpty(unit.NewUnitID))
				unit.NewUnitID = unit.UnitID.ToString();
			return String.IsNullOrEmpty(unit.NewUnitID);
		}

		public static void Initialize(List<Unit> units)
		{
			// The registry keeps the caller's list object itself, so later changes to that list,
			// including Clear, show through here.
			_AllUnits = units;
			PressureUnit.Initialize(); 
		}

        public static void Clear()
        {
            // Empties the registry list but not PressureUnit's cache, which holds its own list
            // until PressureUnit.Initialize runs again.
            _AllUnits.Clear();
        }

		//All Units
		public static List<Unit> AllUnits
		{
			get
			{
				return _AllUnits;
			}
		}

		public static Unit GetUnit(string name)
		{
			// A null or empty name matches nothing, since IsEquals rejects empty strings, so the
			// method returns null.
			var temp = string.IsNullOrEmpty(name) ? string.Empty : name;
			// The name is first normalized by the Selbera pressure parser, then matched against the
			// loaded units. Returns null when nothing matches.
			Selbera.Domain.Unit unit = Selbera.Domain.Mechanics.PressureUnit.Parse(temp);
			if (!unit.IsEmpty())
				temp = unit.Display;

			foreach (Unit result in _AllUnits)
			{
				if (result.IsEquals(temp))
					return result;
			}
			return null;
		}

		public static List<Unit> GetPressureUnits()
		{
			// Type is compared case-sensitively with "Pressure", while the temperature and flow
			// helpers use "TEMP" and "FLOW". Deleted units are left out.
			var pressureUnits = _AllUnits.Where(t => !t.IsDelete && t.Type.Equals("Pressure"));
			return SortPressureUnits(pressureUnits);
		}

		public static List<Unit> SortPressureUnits(IEnumerable<Unit> pressureUnits)
		{
			if (pressureUnits != null && pressureUnits.Count() > 0)
			{
				List<Unit> result = pressureUnits.ToList();
				// Each preferred unit found is removed wherever it occurs and reinserted once at
				// index 0. The second insert lands ahead of the first, giving psi, bar, then the
				// rest, or MPa, kPa in the other branch. The preferred units come from
				// PressureUnit's cache, so nothing is moved while that cache is still empty;
				// GetPressureUnitValues re-sorts the filled cache.
				if (ACalProductInfo.Company == CompanyName.NORTADEX)
				{
					if (result.RemoveAll(t => t == PressureUnit.kPa) > 0)
					{
						result.Insert(0, PressureUnit.kPa);
					}
					if (result.RemoveAll(t => t == PressureUnit.MPa) > 0)
					{
						result.Insert(0, PressureUnit.MPa);
					}
				}
				else
				{
					if (result.RemoveAll(t => t == PressureUnit.bar) > 0)
					{
						result.Insert(0, PressureUnit.bar);
					}
					if (result.RemoveAll(t => t == PressureUnit.psi) > 0)
					{
						result.Insert(0, PressureUnit.psi);
					}
				}
			    return result;				
			}

		    return new List<Unit>();
		}

		
		public static List<Unit> GetTemperatureUnits()
		{
			var tempUnits = _AllUnits.Where(t => !t.IsDelete && t.Type.Equals("TEMP"));
			return tempUnits.ToList();
		}

		public static List<Unit> GetFlowUnits()
		{
			var flowUnits = _AllUnits.Where(t => !t.IsDelete && t.Type.Equals("FLOW"));
			return flowUnits.ToList();
		}

        public static Unit GetUnitByID(string unitID)
        {
            // Exact, case-sensitive match on NewUnitID. Returns null when no registered unit has
            // it.
            return AllUnits.FirstOrDefault(t => t.NewUnitID == unitID);
        }
	}
}
