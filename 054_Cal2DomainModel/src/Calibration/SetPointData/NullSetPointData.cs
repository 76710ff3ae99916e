/*
 * Provides a shared, empty SetPointDataBase instance, Null, for use where no real set point data
 * exists.
 */
namespace Cal2.DomainModel.Calibration.SetPointData
{
	using Cal2.DomainModel.Calibration.Profiles;
	using Cal2.DomainModel.Calibration.TestData;
	using Cal2.MetrologyBase;
	using Cal2.Windows.Mvvm;

	public class NullSetPointData : SetPointDataBase
	{
		public static readonly NullSetPointData Null = new NullSetPointData();

		public NullSetPointData() : base() { }
	}

}
