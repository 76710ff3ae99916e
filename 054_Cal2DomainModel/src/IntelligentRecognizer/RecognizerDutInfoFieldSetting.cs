/*
 * Describes how one RecognizerDutInfoField takes part in intelligent recognition: whether it
 * participates, and what to do when a result is missing or results differ.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.IntelligentRecognizer
{
	[Serializable]
	public class RecognizerDutInfoFieldSetting : SimpleViewModel
	{
		private RecognizerDutInfoField _Field;
		public RecognizerDutInfoField Field
		{
			get
			{
				return _Field;
			}
			set
			{
				SetPropertyValue(ref _Field, value, () => Field);
			}
		}

		/// <summary>
		/// Starts true, so a default or newly appended field participates until it is configured
		/// otherwise.
		/// </summary>
		private bool _IsParticipateRecognize = true;
		public bool IsParticipateRecognize
		{
			get
			{
				return _IsParticipateRecognize;
			}
			set
			{
				SetPropertyValue(ref _IsParticipateRecognize, value, () => IsParticipateRecognize);
			}
		}

		/// <summary>
		/// The default actions are Ignore for a missing result and UseAverage for differing
		/// results, and deserialized text replaces them.
		/// </summary>
		private FieldNoResultAction _NoResultAction = FieldNoResultAction.Ignore;
		public FieldNoResultAction NoResultAction
		{
			get
			{
				return _NoResultAction;
			}
			set
			{
				SetPropertyValue(ref _NoResultAction, value, () => NoResultAction);
			}
		}

		private FieldDifferentResultAction _DifferentResultAction = FieldDifferentResultAction.UseAverage;
		public FieldDifferentResultAction DifferentResultAction
		{
			get
			{
				return _DifferentResultAction;
			}
			set
			{
				SetPropertyValue(ref _DifferentResultAction, value, () => DifferentResultAction);
			}
		}
	}
}
