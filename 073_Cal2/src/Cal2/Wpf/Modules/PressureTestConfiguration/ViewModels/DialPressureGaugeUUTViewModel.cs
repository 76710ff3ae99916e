/*
 * Supplies the dial-pressure-gauge parts of the UUT list screen. InitUUTCardList builds one card
 * for each gauge in the test configuration, numbered from 1, and always ends the list with an add
 * card that holds a blank gauge. GetCardEditViewModel, GetCardView and InitUUT give the base class
 * a gauge-specific edit dialog, a card, or a new gauge built from the configuration.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.Wpf.ModuleBase;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Util;

using UUTBase = Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo;
using UUT = Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DataAccess.DataClass;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels
{
	public class DialPressureGaugeUUTViewModel : UUTInfoBaseViewModel
	{
		public DialPressureGaugeUUTViewModel(TestProgramConfiguration testConfiguration)
			: base(testConfiguration)
		{
		}

		public override void InitUUTCardList()
		{
			var uutList = TestConfiguration.UUTObjects;

			// The card list is rebuilt on each call, so earlier cards are discarded rather than
			// merged.
			UUTCardList = new ObservableCollection<UUTCardViewModel>();
			if (uutList != null)
			{
				for (int i = 0; i < uutList.Count; i++)
				{
					UUTCardViewModel card = new DialPressureGaugeCardViewModel(uutList[i] as DialPressureGaugeInfo);
					card.IsAdd = false;
					// Titles are 1-based positions: the third gauge is titled "3".
					card.Title = (i + 1).ToString();
					UUTCardList.Add(card);
				}
			}
			// The add card comes after all gauge cards and is still added when the configuration
			// holds no UUT objects.
			DialPressureGaugeCardViewModel addcard = new DialPressureGaugeCardViewModel(new DialPressureGaugeInfo());
			addcard.IsAdd = true;
			UUTCardList.Add(addcard);
		}

		public override UUTCardEditViewModel GetCardEditViewModel(UUTBase.UUTBaseInfo newuut)
		{
			DialPressureGaugeInfo uut = newuut as DialPressureGaugeInfo;
			// The configuration is passed so the edit dialog can load its accuracy-type list from
			// it.
			DialPressureGaugeCardEditViewModel editvm = new DialPressureGaugeCardEditViewModel(uut, TestConfiguration.Configuration);
			editvm.Title = LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_DIALPRESSUREGAUGE");
			return editvm;
		}

		public override UUTCardViewModel GetCardView(UUTBase.UUTBaseInfo newuut)
		{
			return new DialPressureGaugeCardViewModel(newuut as DialPressureGaugeInfo);
		}

		public override UUTBase.UUTBaseInfo InitUUT()
		{
			// New gauges start from the configuration and have their factory number cleared to an
			// empty string.
			var uutInfo = DialPressureGaugeInfo.CreateInstance(TestConfiguration.Configuration);
			uutInfo.FactoryNo = String.Empty;
			return uutInfo;
		}

	}
}
