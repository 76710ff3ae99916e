/*
 * Empty abstract base that gives every measure value the SimpleViewModel members, including
 * SetPropertyValue.
 */
using Cal2.Windows.Mvvm;
using System;

namespace Cal2.MetrologyBase.MeasureValue
{
	[Serializable]
	public abstract class MeasureValueBase : SimpleViewModel
	{
	}
}
