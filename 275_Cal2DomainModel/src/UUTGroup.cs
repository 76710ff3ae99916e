/*
 * Names the ways the unit list can be grouped and sorted; each group pairs a numeric ID with a
 * sort key and a group key. The static constructor builds five shared groups with IDs 10 to 50
 * from the string constants. The constants are compile-time values, so the constructor can use
 * them even though they are declared below it. Further instances can be created directly with the
 * public constructor.
 */
using System;

namespace Cal2.DomainModel {
   [Serializable]
	public class UUTGroup {
		int _ID;
		public int ID {
			get { return _ID; }
			set { _ID = value; }
		}

		string _SortName;
		public string SortName {
			get { return _SortName; }
			set { _SortName = value; }
		}

		string _GroupName;
		public string GroupName {
			get { return _GroupName; }
			set { _GroupName = value; }
		}

		/// <param name="id"></param>
		/// <param name="sortName"></param>
		/// <param name="groupName"></param>
		public UUTGroup(int id, string sortName, string groupName) {
			_ID = id;
			_SortName = sortName;
			_GroupName = groupName;
		}

		/// <summary>
		/// Runs once, before the first access to any static member. The five backing fields have no
		/// initializers of their own, so this is the only place they are set; the IDs go 10, 20,
		/// 30, 40, 50 in the order created here.
		/// </summary>
		static UUTGroup() {
			_UUTTypeGroup = new UUTGroup(10, UUTTypeSortName, UUTTypeGroupName);
			_CategoryGroup = new UUTGroup(20, CategorySortName, CategoryGroupName);
			_CustomerGroup = new UUTGroup(30, CustomerSortName, CustomerGroupName);
			_InputSignalGroup = new UUTGroup(40, InputSignalSortName, InputSignalGroupName);
			_ToleranceGroup = new UUTGroup(50, ToleranceSortName, ToleranceGroupName);
		}

		public const string UUTTypeSortName = "UUTTypeSortName";
		public const string UUTTypeGroupName = "UUTTypeGroupName";
		public const string CategorySortName = "CategorySortName";
		public const string CategoryGroupName = "CategoryGroupName";
		public const string CustomerSortName = "CustomerSortName";
		public const string CustomerGroupName = "CustomerGroupName";

		public const string InputSignalSortName = "InputSignalSortName";
		public const string InputSignalGroupName = "InputSignalGroupName";

		public const string ToleranceSortName = "ToleranceSortName";
		public const string ToleranceGroupName = "ToleranceGroupName";

		/// <summary>
		/// Neither this constant nor SequenceNumberSortName is used by the five shared groups; they
		/// are available only for callers to use directly.
		/// </summary>
		public const string OneGroupName = "UUTGroupName";

		public const string SequenceNumberSortName = "SequenceNumber";
		static UUTGroup _UUTTypeGroup;
		public static UUTGroup UUTTypeGroup {
			get { return _UUTTypeGroup; }
		}
		static UUTGroup _CategoryGroup;
		public static UUTGroup CategoryGroup {
			get { return _CategoryGroup; }
		}
		static UUTGroup _CustomerGroup;
		public static UUTGroup CustomerGroup {
			get { return _CustomerGroup; }
		}

		static UUTGroup _InputSignalGroup;
		public static UUTGroup InputSignalGroup {
			get { return _InputSignalGroup; }
		}
		static UUTGroup _ToleranceGroup;
		public static UUTGroup ToleranceGroup {
			get { return _ToleranceGroup; }
		}
	}
}
