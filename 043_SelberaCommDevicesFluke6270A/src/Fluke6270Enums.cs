/*
 * Defines enumerations for combination methods and module slots.
 */
namespace Selbera.Comm.Devices.Fluke6270A;

public enum CombinationMethodType
{
		Add,
		GreaterOf,
		SumSquares
}

public enum ModuleSlot
{
		Unknown = 0,
		One,
		Two,
		Three,
		Four,
		Five,
		/// <summary>
		/// Auto is 100, so Fast is 101.
		/// </summary>
		Auto = 100,
		Fast
}
